/*
 * Checks the image sizing helpers: PreserveRatio fits the longer side to the limit and scales the
 * shorter side by the same factor, and ResizeImage returns a bitmap of the requested size.
 */
using NetStat.Helpers;
using System.Drawing;
using Xunit;

namespace NetStat.Tests
{
    public class ImageUtilsTests
    {
        [Theory]
        [InlineData(800, 600, 200, 150)]
        [InlineData(600, 800, 150, 200)]
        public void PreserveRatioScalesTheLongerSide(int width, int height, int targetW, int targetH)
        {
            // For 800x600 with limit 200, the factor is 0.25, giving 200x150.
            Assert.Equal(new Size(targetW, targetH), ImageUtils.PreserveRatio(width, height, 200));
        }

        [Fact]
        public void ResizeImageGivesTheNewSize()
        {
            using (Bitmap original = new Bitmap(100, 50))
            using (Bitmap resized = ImageUtils.ResizeImage(original, new Size(40, 20)))
            {
                Assert.Equal(new Size(40, 20), resized.Size);
            }
        }
    }
}
