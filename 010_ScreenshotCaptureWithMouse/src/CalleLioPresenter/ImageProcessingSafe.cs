using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace CalleLioPresenter
{
    /// <summary>
    /// Turns a captured frame into the JPEG bytes that are sent.
    /// </summary>
    public class ImageProcessingSafe
    {
        public byte[] ToJpeg(Bitmap frame)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                frame.Save(stream, ImageFormat.Jpeg);
                return stream.ToArray();
            }
        }
    }
}
