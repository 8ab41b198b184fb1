using System;
using System.IO;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using PdfSplitAndMergeWPF.Model;

namespace ImageToPDFLib.Model
{
    /// <summary>
    /// One image of the list. Its size and its EXIF orientation are read once, when it is added.
    /// </summary>
    public class ImageModel : PageModel
    {
        private const int ExifOrientationTag = 0x0112;

        private readonly bool _isSpecialFile;
        private readonly long _fileLength;
        private readonly System.Drawing.Size _imageSize;
        private Rotation _imageRotation;

        public ImageModel(string filename, bool isSpecialFile)
            : base(filename)
        {
            _isSpecialFile = isSpecialFile;
            _fileLength = new FileInfo(filename).Length;
            using (FileStream stream = File.OpenRead(filename))
            using (System.Drawing.Image image = System.Drawing.Image.FromStream(stream, false, false))
            {
                _imageSize = image.Size;
                if (image.PropertyIdList.Contains(ExifOrientationTag))
                {
                    // EXIF orientation 6, 3 and 8: the picture must be turned 90, 180 or 270
                    // degrees clockwise to stand upright.
                    switch (BitConverter.ToUInt16(image.GetPropertyItem(ExifOrientationTag).Value, 0))
                    {
                        case 6: _imageRotation = Rotation.Rotate90; break;
                        case 3: _imageRotation = Rotation.Rotate180; break;
                        case 8: _imageRotation = Rotation.Rotate270; break;
                    }
                }
            }
        }

        public string Filename
        {
            get { return Path.GetFileName(ImageFileFullPath); }
        }

        public long FileLength
        {
            get { return _fileLength; }
        }

        public long PixelCount
        {
            get { return (long)_imageSize.Width * _imageSize.Height; }
        }

        public System.Drawing.Size ImageSize
        {
            get { return _imageSize; }
        }

        public bool IsSpecialFile
        {
            get { return _isSpecialFile; }
        }

        /// <summary>
        /// The clockwise turn that the output gets.
        /// </summary>
        public Rotation ImageRotation
        {
            get { return _imageRotation; }
            set
            {
                if (value != _imageRotation)
                {
                    _imageRotation = value;
                    NotifyPropertyChanged("ImageRotation");
                }
            }
        }

        public void RotateLeft()
        {
            ImageRotation = (Rotation)(((int)ImageRotation + 3) % 4);
        }

        public void RotateRight()
        {
            ImageRotation = (Rotation)(((int)ImageRotation + 1) % 4);
        }

        /// <summary>
        /// A new System.Drawing image of the file; the caller disposes it.
        /// </summary>
        public System.Drawing.Image Image
        {
            get { return System.Drawing.Image.FromFile(ImageFileFullPath); }
        }

        /// <summary>
        /// The file for the image view, read whole at once and past WPF's image cache, so that the
        /// file is not held open and a rewritten file shows anew.
        /// </summary>
        public ImageSource ImageSource
        {
            get
            {
                BitmapImage bitmap = new BitmapImage();
                bitmap.BeginInit();
                bitmap.CacheOption = BitmapCacheOption.OnLoad;
                bitmap.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
                bitmap.UriSource = new Uri(ImageFileFullPath);
                bitmap.EndInit();
                bitmap.Freeze();
                return bitmap;
            }
        }
    }
}
