/*
 * Pairs an ImageFileFormat value with a display label. Both properties can be changed after
 * construction, and neither one raises a change notification.
 */
using PdfSplitAndMergeWPF.Enum;

namespace PdfSplitAndMergeWPF.Model
{
    public class ImageFileFormatWithTranslation
    {
        private ImageFileFormat _imageFileFormat;
        private string _translation;

        /// <summary>
        /// The parameterless form starts at BMP with an empty label, so a new instance never holds
        /// a null Translation.
        /// </summary>
        public ImageFileFormatWithTranslation()
        {
            ImageFileFormat = ImageFileFormat.BMP;
            Translation = string.Empty;
        }

        public ImageFileFormatWithTranslation(ImageFileFormat imageFileFormat, string translation)
        {
            ImageFileFormat = imageFileFormat;
            Translation = translation;
        }

        public ImageFileFormat ImageFileFormat
        {
            get { return _imageFileFormat; }
            set { _imageFileFormat = value; }
        }

        public string Translation
        {
            get { return _translation; }
            set { _translation = value; }
        }
    }
}
