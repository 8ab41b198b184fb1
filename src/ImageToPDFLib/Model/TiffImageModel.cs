using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using PdfSplitAndMergeWPF.Util;

namespace ImageToPDFLib.Model
{
    /// <summary>
    /// One page of a TIFF file. FreeImage loads only the first page of a file, so the page is
    /// written to a file of its own, which the page is then processed from.
    /// </summary>
    public class TiffImageModel : ImageModel
    {
        public TiffImageModel(string filename, int pageIndex, int pageCount)
            : base(ExtractPage(filename, pageIndex, pageCount), false)
        {
        }

        /// <summary>
        /// Writes the page as PNG into a new folder under the temp folder. Its name holds the
        /// source's name and, in a file of several pages, the page number, so that the outputs of
        /// the pages don't overwrite each other.
        /// </summary>
        private static string ExtractPage(string filename, int pageIndex, int pageCount)
        {
            string folder = Path.Combine(AppDataHelper.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            string pageName = Path.GetFileNameWithoutExtension(filename);
            if (pageCount > 1)
            {
                pageName += "_" + (pageIndex + 1);
            }
            string pagePath = Path.Combine(folder, pageName + ".png");
            using (Bitmap tiff = new Bitmap(filename))
            {
                tiff.SelectActiveFrame(FrameDimension.Page, pageIndex);
                tiff.Save(pagePath, ImageFormat.Png);
            }
            return pagePath;
        }
    }
}
