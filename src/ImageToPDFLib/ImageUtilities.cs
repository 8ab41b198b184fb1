/*
 * Static helpers for image files and bitmaps. They tell supported and TIFF files apart by
 * extension, scale an image into a new bitmap, and save a bitmap as JPEG at a chosen quality. The
 * helpers share no state, so each call stands alone.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;

namespace ImageToPDFLib
{
    public class ImageUtilities
    {
        /// <summary>
        /// The formats that the Add dialog offers.
        /// </summary>
        private static readonly string[] SupportedExtensions = { ".jpg", ".jpeg", ".bmp", ".gif", ".tif", ".tiff", ".png" };

        public static bool CheckFileFormat(string filename)
        {
            // The extension is lowered first, so "Photo.JPG" passes; a name without an extension
            // yields an empty string and fails.
            return SupportedExtensions.Contains(Path.GetExtension(filename).ToLowerInvariant());
        }

        public static bool IsTifImage(string filename)
        {
            string extension = Path.GetExtension(filename).ToLowerInvariant();
            return extension == ".tif" || extension == ".tiff";
        }

        /// <summary>
        /// Draws the image at high quality into a new bitmap of the given size.
        /// </summary>
        public static Bitmap ResizeImage(Image image, int width, int height)
        {
            // The output size is taken as given, so keeping the aspect ratio is up to the caller;
            // the source DPI is copied onto the result.
            Bitmap result = new Bitmap(width, height);
            result.SetResolution(image.HorizontalResolution, image.VerticalResolution);
            using (Graphics graphics = Graphics.FromImage(result))
            {
                graphics.CompositingQuality = CompositingQuality.HighQuality;
                graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                graphics.SmoothingMode = SmoothingMode.HighQuality;
                graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
                graphics.DrawImage(image, 0, 0, width, height);
            }
            return result;
        }

        /// <summary>
        /// Saves the bitmap through the JPEG encoder at the given quality (0 to 100).
        /// </summary>
        public static void SaveJpeg(string path, Bitmap image, int quality)
        {
            // First throws if no installed encoder has the JPEG format ID.
            ImageCodecInfo jpegEncoder = ImageCodecInfo.GetImageEncoders().First(codec => codec.FormatID == ImageFormat.Jpeg.Guid);
            using (EncoderParameters parameters = new EncoderParameters(1))
            {
                // The quality value is passed as a long, the type this encoder parameter takes.
                parameters.Param[0] = new EncoderParameter(Encoder.Quality, (long)quality);
                image.Save(path, jpegEncoder, parameters);
            }
        }
    }
}
