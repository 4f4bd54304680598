using System.Drawing;

namespace Video {
  /// <summary>
  /// ビデオキャプチャーデバイスから画像を取得した時に発火するイベント
  /// </summary>
  /// <param name="mainImage">メインとなる画像</param>
  /// <param name="subImage">サブ画像</param>
  /// <param name="memo">画像取得後に何か追記する場合に使ってください</param>
  /// <param name="cutSize">画像傾き補正する場合に検査に利用したいVONの大きさ</param>
  public delegate void CameraPictureGetEventHandler(Image mainImage, Image subImage, string memo, System.Drawing.Size cutSize);
}
