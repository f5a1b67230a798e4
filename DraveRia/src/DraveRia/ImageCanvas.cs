using System;
using System.IO;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace DraveRia
{
    /// <summary>
    /// The admin panels' attendee preview (imPreviewCanvas). JoinerPreviewer sends its Width and
    /// Height as the wanted preview size and hands each received picture (JPEG/PNG bytes) to
    /// Render, from its data thread; a null stream clears the preview.
    /// </summary>
    public class ImageCanvas : Image
    {
        public void Init()
        {
            Stretch = Stretch.Uniform;
            Source = null;
        }

        /// <summary>
        /// Decodes the picture at once (the stream is reused for the next one) and shows it on
        /// the UI thread.
        /// </summary>
        public void Render(ref MemoryStream stream)
        {
            BitmapImage picture = null;
            if (stream != null)
            {
                picture = new BitmapImage();
                picture.BeginInit();
                picture.CacheOption = BitmapCacheOption.OnLoad;
                picture.StreamSource = stream;
                picture.EndInit();
                picture.Freeze();
            }
            Dispatcher.BeginInvoke(new Action(() => Source = picture));
        }
    }
}
