using System.IO;
using System.Windows.Media.Imaging;

namespace NetStat.Helpers
{
    class Converters
    {
        /// <summary>
        /// Decodes stored image bytes (PNG, JPEG...) into an image that WPF can show.
        /// </summary>
        public static BitmapImage ByteArrayToBitmapImageConverter(byte[] data)
        {
            BitmapImage image = new BitmapImage();
            using (MemoryStream stream = new MemoryStream(data))
            {
                image.BeginInit();
                // OnLoad reads the whole stream now, so it can be closed here.
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.StreamSource = stream;
                image.EndInit();
            }
            image.Freeze();
            return image;
        }
    }
}
