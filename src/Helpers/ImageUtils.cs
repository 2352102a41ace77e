/*
 * Scales bitmaps: PreserveRatio picks a size whose longer side equals the target, and ResizeImage
 * stretches the source onto a new bitmap of that size.
 */
using System;
using System.Linq;
using System.Drawing;

namespace NetStat.Helpers
{
    public class ImageUtils
    {
        public static Bitmap ResizeImage(Bitmap original, Size newSize)
        {
            var bitmap = new Bitmap(newSize.Width, newSize.Height);
            using (var graphics = Graphics.FromImage(bitmap))
            {
                graphics.DrawImage(original, new Rectangle(Point.Empty, newSize));
            }
            return bitmap;
        }

        public static Size PreserveRatio(int sourceW, int sourceH, int targetSize)
        {
            var maxPart = Math.Max(sourceW, sourceH);

            // Multiplying before dividing keeps integer precision; 800x600 with target 200 gives
            // 200*800/800=200 by 200*600/800=150.
            var targetW = targetSize * sourceW / maxPart;
            var targetH = targetSize * sourceH / maxPart;

            return new Size(targetW, targetH);
        }
    }
}
