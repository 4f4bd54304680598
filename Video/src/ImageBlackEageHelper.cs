/*
 * Locates the item in a photo taken on a black cloth. It takes the bounding box of every pixel
 * whose R+G+B sum, which runs from 0 to 765, is above a threshold. That box is then either drawn
 * in red on the image or used to crop it.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace Video {
  /// <summary>
  /// 物品跟踪：物品放在黑色台布上拍照，比黑色边缘亮的区域即物品所在区域
  /// </summary>
  public static class ImageBlackEageHelper {
    /// <summary>
    /// 裁剪物品区域时使用的阈值，与采集窗口标记物品时使用的阈值相同
    /// </summary>
    private const int DefaultThreshold = 250;

    /// <summary>
    /// 在图像上用矩形框标出物品区域
    /// </summary>
    /// <param name="image">图像</param>
    /// <param name="threshold">像素 R+G+B 大于此值时不属于黑色台布</param>
    public static void SignImage(Bitmap image, int threshold) {
      Rectangle area = GetSignArea(image, threshold);
      if (area.IsEmpty)
        return;
      using (Graphics g = Graphics.FromImage(image))
      using (Pen pen = new Pen(Color.Red, 3)) {
        // Draws onto the bitmap that was passed in; no copy is made.
        g.DrawRectangle(pen, area);
      }
    }

    /// <summary>
    /// 从图像中裁出物品区域，没有物品时返回原图像
    /// </summary>
    public static Bitmap GetSignAreaImage(Bitmap image) {
      Rectangle area = GetSignArea(image, DefaultThreshold);
      // With no bright pixel the same instance comes back, so the result and the input may be one
      // object.
      return area.IsEmpty ? image : image.Clone(area, image.PixelFormat);
    }

    /// <summary>
    /// 亮于阈值的像素的外接矩形
    /// </summary>
    private static Rectangle GetSignArea(Bitmap image, int threshold) {
      // Locking as 24bpp gives three bytes per pixel whatever the source format; each row is
      // Stride bytes and may be padded, hence y*Stride + x*3.
      BitmapData data = image.LockBits(new Rectangle(Point.Empty, image.Size), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
      byte[] bytes = new byte[data.Stride * data.Height];
      Marshal.Copy(data.Scan0, bytes, 0, bytes.Length);
      image.UnlockBits(data);
      int left = image.Width, top = image.Height, right = -1, bottom = -1;
      for (int y = 0; y < image.Height; y++) {
        for (int x = 0; x < image.Width; x++) {
          int i = y * data.Stride + x * 3;
          if (bytes[i] + bytes[i + 1] + bytes[i + 2] > threshold) {
            if (x < left) left = x;
            if (x > right) right = x;
            if (y < top) top = y;
            if (y > bottom) bottom = y;
          }
        }
      }
      // right and bottom are inclusive, hence +1: one bright pixel at (5,7) gives a 1x1 rectangle
      // there.
      return right < 0 ? Rectangle.Empty : Rectangle.FromLTRB(left, top, right + 1, bottom + 1);
    }
  }
}
