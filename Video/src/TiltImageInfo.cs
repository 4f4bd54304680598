using System;
using System.Collections.Generic;
using System.Drawing;

namespace Video {
  /// <summary>
  /// 取得する画像の傾き情報保持用
  /// </summary>
  public struct TiltImageInfo {
    /// <summary>
    /// 画像の傾きを矯正した後のSIcの枠座標
    /// </summary>
    public Rectangle Box { get; set; }

    /// <summary>
    /// 画像の傾き
    /// </summary>
    public Double TiltAngle { get; set; }

    /// <summary>
    /// 部品検査画像を反転する場合はTrue
    /// </summary>
    public Boolean IsInvert { get; set; }

    /// <summary>
    /// 画像傾き補正が成功した場合にTrueが入る
    /// </summary>
    public bool Success { get; set; }

    /// <summary>
    /// カメラの画像の四隅の座標
    /// </summary>
    public List<Point> Vertex { get; set; }

    /// <summary>
    /// エラーメッセージ
    /// </summary>
    public string Message { get; set; }

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public TiltImageInfo(bool sucess = false) : this() {
      // The this() chain zeroes all backing fields first, so setters can be called in this struct
      // constructor.
      this.Success = sucess;
      // A bare new TiltImageInfo() skips this constructor, leaving Message null, not empty.
      this.Message = string.Empty;
      this.Box = new Rectangle();
      this.TiltAngle = 0;
      this.IsInvert = false;
      // Vertex stays null here, so callers must check it before reading corners.
      this.Vertex = null;
    }
  }
}
