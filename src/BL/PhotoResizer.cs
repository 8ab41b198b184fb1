/*
 * Resizes and transforms a batch of images with FreeImage and saves each one in a chosen format,
 * under a name built from a pattern. ProcessAsync stores the images and the destination in fields,
 * opens a modal progress dialog and starts a BackgroundWorker whose DoWork runs Process. Process
 * loops over the images, picks the output format and extension, builds each destination path and
 * calls ProcessImage, counting successes and reporting progress between images. ProcessImage loads
 * the file, then rescales, rotates, flips, adjusts colours, overlays a watermark and text, and
 * saves; a null result stops the whole batch. Each FreeImage call that returns a new bitmap goes
 * through ReplaceBitmap, so the previous bitmap is unloaded.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using FreeImageAPI;
using ImageToPDFLib;
using ImageToPDFLib.Dialog;
using ImageToPDFLib.Model;
using PdfSplitAndMergeWPF.Converter.BLConverter;
using PdfSplitAndMergeWPF.Misc;
using PdfSplitAndMergeWPF.Resources;
using PdfSplitAndMergeWPF.Util;
using ImageUtilities = ImageToPDFLib.ImageUtilities;
using PdfSplitAndMergeWPF.Enum;
using PngCompression = PdfSplitAndMergeWPF.Enum.PngCompression;
using WatermarkCreator.Model;

namespace PdfSplitAndMergeWPF.BL
{
    /// <summary>
    /// An instance holds the settings and the state of one batch at a time; the public properties
    /// are read while processing runs, so they should be set before ProcessAsync or Process is
    /// called.
    /// </summary>
    internal class PhotoResizer
    {
        /// <summary>
        /// Created only by ProcessAsync; when Process is called directly it stays null, which is
        /// why every dialog update checks for null first.
        /// </summary>
        private ProgressDialog progressDialog;
        /// <summary>
        /// Replaced on each ProcessAsync call; Process reads it to check for cancellation and
        /// report progress, and skips both when it is null.
        /// </summary>
        private BackgroundWorker backgroundWorker;
        /// <summary>
        /// Reset and incremented by Process on the worker thread, then read by the completion
        /// handler to build the balloon message.
        /// </summary>
        private int successfullyConvertedCounter;

        /// <summary>
        /// Set by ProcessAsync and read by DoWork, because RunWorkerAsync is started without an
        /// argument.
        /// </summary>
        private SafeObservable<ImageModel> _images;
        private string _destinationPath;


        public bool OverwriteExistingFiles { get; set; }

        public ImageFileFormat ImageFileFormat { get; set; }

        public bool KeepExifData { get; set; }

        public double RotationAngle { get; set; }

        public bool FlipHorizontal { get; set; }

        public bool FlipVertical { get; set; }

        public FREE_IMAGE_FILTER Filter { get; set; }

        public int Quality { get; set; }

        public PngCompression PngCompression { get; set; }

        /// <summary>
        /// Passed to RenameHelper for every image; it has a private setter, so it is fixed once the
        /// constructor has run.
        /// </summary>
        public string DestinationFilenamePattern { get; private set; }

        /// <summary>
        /// When true, an image is rescaled only if the target is smaller in either dimension or a
        /// percentage below 100 is set; otherwise it is always rescaled.
        /// </summary>
        public bool OnlyResizeIfSmaller { get; set; }

        /// <summary>
        /// Any value other than 100 overrides the width and height: both come from the source size
        /// scaled by this percentage.
        /// </summary>
        public int NewResolutionPercent { get; set; }

        /// <summary>
        /// A width or height of 0 is derived from the other one using the source aspect ratio; both
        /// 0 keep the source size.
        /// </summary>
        private int _width;

        private int _height;

        public double Brightness { get; set; }

        public double Contrast { get; set; }

        public double Gamma { get; set; }

        public bool ApplyWatermark { get; set; }

        public HorizontalAlignment HorizontalAlignment { get; set; }

        public VerticalAlignment VerticalAlignment { get; set; }

        public string WatermarkImage { get; set; }

        public int WatermarkManualOffsetX { get; set; }

        public int WatermarkManualOffsetY { get; set; }

        /// <summary>
        /// Percent from 0 to 100; values below 100 lower the watermark's alpha channel, and 100
        /// leaves it unchanged.
        /// </summary>
        public int WatermarkOpacity { get; set; }

        /// <summary>
        /// Percent scale applied to the watermark before it is aligned; 100 means no scaling.
        /// </summary>
        public int WatermarkSize { get; set; }

        public RallavexFormattedText FormattedText { get; set; }

        public bool ApplyText { get; set; }

        public HorizontalAlignment TextHorizontalAlignment { get; set; }

        public VerticalAlignment TextVerticalAlignment { get; set; }

        public string TextImage { get; set; }

        public int TextManualOffsetX { get; set; }

        public int TextManualOffsetY { get; set; }

        public int TextOpacity { get; set; }

        /// <summary>
        /// Only the filter, the EXIF flag, the filename pattern and the target size come from the
        /// caller; every other setting starts at a value that leaves the image unchanged.
        /// </summary>
        public PhotoResizer(FREE_IMAGE_FILTER filter, bool keepExifData, string destinationFilenamePattern, int width, int height)
        {
            Filter = filter;
            KeepExifData = keepExifData;
            RotationAngle = 0;
            FlipHorizontal = false;
            FlipVertical = false;
            Quality = 100;
            PngCompression = PngCompression.DefaultCompression;
            DestinationFilenamePattern = destinationFilenamePattern;
            NewResolutionPercent = 100;
            _width = width;
            _height = height;

            // Brightness 0, contrast 0 and gamma 1.0 make the AdjustColors call in ProcessImage a
            // no-op unless they are changed.
            Brightness = 0;
            Contrast = 0;
            Gamma = 1.0;
            ApplyWatermark = false;
            HorizontalAlignment = HorizontalAlignment.Center;
            VerticalAlignment = VerticalAlignment.Center;
            WatermarkImage = string.Empty;
            WatermarkOpacity = 100;
            WatermarkSize = 100;


            ApplyText = false;
            TextHorizontalAlignment = HorizontalAlignment.Center;
            TextVerticalAlignment = VerticalAlignment.Center;
            TextImage = string.Empty;
            TextOpacity = 100;
        }

        /// <summary>
        /// Asynchronous process all images
        /// </summary>
        /// <param name="images">The images to be processed</param>
        /// <param name="destinationPath">The destination path where the processed images should be saved</param>
        public BackgroundWorker ProcessAsync(SafeObservable<ImageModel> images, string destinationPath, bool overwriteExistingFiles, ImageFileFormat imageFileFormat)
        {
            try
            {
                // A running worker is only asked to cancel, not awaited; the field is then pointed
                // at a new worker.
                if (backgroundWorker != null)
                {
                    if (backgroundWorker.IsBusy)
                    {
                        backgroundWorker.CancelAsync();
                    }
                }

                // Stored in fields so the DoWork handler can pass them to Process.
                _images = images;
                _destinationPath = destinationPath;
                OverwriteExistingFiles = overwriteExistingFiles;
                ImageFileFormat = imageFileFormat;

                bool showProgressDialog = true;

                if (showProgressDialog)
                {
                    progressDialog =
                        new ProgressDialog(
                            new System.Windows.Interop.WindowInteropHelper(Application.Current.MainWindow).Handle);
                    progressDialog.Title = Strings.GeneratingPDFDocument;
                    progressDialog.CancelMessage = "Please wait...";
                    // Process reports the number of images done rather than a percentage, so the
                    // maximum is the image count and the dialog shows completed images out of the
                    // total.
                    progressDialog.Maximum = (uint)images.Count;
                    progressDialog.Value = 0;
                    progressDialog.Line1 = Strings.ConvertingFiles;
                    progressDialog.Line3 = "";


                    // Modal with a time estimate and no minimize button, owned by the main window
                    // handle taken above.
                    progressDialog.ShowDialog(ProgressDialog.PROGDLG.Modal, ProgressDialog.PROGDLG.AutoTime,
                        ProgressDialog.PROGDLG.NoMinimize);
                }


                //Construct Workbench
                backgroundWorker = new BackgroundWorker();
                // DoWork runs Process on a pool thread; ProgressChanged and the completion handler
                // update the dialog and notify the user.
                backgroundWorker.DoWork += backgroundWorker_DoWork;
                backgroundWorker.ProgressChanged += backgroundWorker_ProgressChanged;
                backgroundWorker.WorkerReportsProgress = true;
                backgroundWorker.WorkerSupportsCancellation = true;
                backgroundWorker.RunWorkerAsync();
                backgroundWorker.RunWorkerCompleted += backgroundWorker_RunWorkerCompleted;

                return backgroundWorker;
            }
            catch (Exception e)
            {
                NLogger.Instance.Log("An error occured: " + e.Message, LogType.Error);
                NLogger.Instance.Log(e.StackTrace, LogType.Trace);
                MessageBox.Show(PdfSplitAndMergeWPF.Resources.Strings.ErrorOccured + ": " + e.Message, PdfSplitAndMergeWPF.Resources.Strings.Error, MessageBoxButton.OK, MessageBoxImage.Error);
                return null;
            }
        }

        private void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // Exceptions are caught here and shown to the user, so the worker still completes
                // normally and the completion handler runs.
                Process(_images, _destinationPath);
            }
            catch (Exception ex)
            {
                NLogger.Instance.Log("An error occured: " + ex.Message, LogType.Error);
                NLogger.Instance.Log(ex.StackTrace, LogType.Trace);
                MessageBox.Show(PdfSplitAndMergeWPF.Resources.Strings.ErrorOccured + ": " + ex.Message, PdfSplitAndMergeWPF.Resources.Strings.Error, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // Closing goes through the dispatcher because the dialog belongs to the UI thread.
                Action showCompletedAction = new Action(() => { if (progressDialog != null) progressDialog.CloseDialog(); });

                // No balloon appears when nothing was saved; exactly one saved file gets the
                // singular message instead of the formatted count.
                if (successfullyConvertedCounter > 0)
                {
                    string balloonTipMessage = string.Format(PdfSplitAndMergeWPF.Resources.Strings.FilesSuccessfullyProcessed, successfullyConvertedCounter);
                    if (successfullyConvertedCounter == 1)
                    {
                        balloonTipMessage = PdfSplitAndMergeWPF.Resources.Strings.OneFileSuccessfullyProcessed;
                    }
                    UserInfoHelper.Instance.ShowBalloonTip(balloonTipMessage, Hardcodet.Wpf.TaskbarNotification.BalloonIcon.Info);
                }

                // Queued rather than invoked, so the handler does not wait for the dialog to close
                // before activating the main window.
                Application.Current.Dispatcher.BeginInvoke(showCompletedAction);

                Application.Current.MainWindow.Activate();
            }
            catch (Exception ex)
            {
                NLogger.Instance.Log("An error occured: " + ex.Message, LogType.Error);
                NLogger.Instance.Log(ex.StackTrace, LogType.Trace);
                MessageBox.Show(PdfSplitAndMergeWPF.Resources.Strings.ErrorOccured + ": " + ex.Message, PdfSplitAndMergeWPF.Resources.Strings.Error, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void backgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Value carries the count from ReportProgress in Process, for example 3 after the
            // third image, not a percentage.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (progressDialog != null)
                {
                    progressDialog.Value = (uint)e.ProgressPercentage;
                    // The dialog's cancel state is only polled here, so a user cancel takes effect
                    // after the next reported image.
                    if (progressDialog.HasUserCancelled)
                    {
                        backgroundWorker.CancelAsync();
                    }
                }
            }));
        }

        /// <summary>
        /// Runs synchronously on the calling thread; ProcessAsync calls it from the worker. The
        /// counter and the progress dialog are shared with the async path, and cancellation is
        /// checked only between images, so the current image is always finished first.
        /// </summary>
        public void Process(SafeObservable<ImageModel> images, string destinationPath)
        {
            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();

            int imageCounter = 0;


            // Reset per run, so the completion message counts only files saved by this run.
            successfullyConvertedCounter = 0;

            foreach (var image in images)
            {
                if (progressDialog != null)
                {
                    // Only the filename line is set here, queued to the UI thread because this
                    // loop runs on the worker.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        progressDialog.Line2 = image.Filename;
                    }));
                }

                string extension = string.Empty;
                // JPEG is the fallback when the format is not one of the four cases below; the
                // extension then stays empty.
                var imageFormat = FREE_IMAGE_FORMAT.FIF_JPEG;
                switch (ImageFileFormat)
                {
                    case ImageFileFormat.JPEG:
                        imageFormat = FREE_IMAGE_FORMAT.FIF_JPEG;
                        extension = ".jpg";
                        break;
                    case ImageFileFormat.PNG:
                        imageFormat = FREE_IMAGE_FORMAT.FIF_PNG;
                        extension = ".png";
                        break;
                    case ImageFileFormat.BMP:
                        imageFormat = FREE_IMAGE_FORMAT.FIF_BMP;
                        extension = ".bmp";
                        break;
                    case ImageFileFormat.GIF:
                        imageFormat = FREE_IMAGE_FORMAT.FIF_GIF;
                        extension = ".gif";
                        break;
                }

                // The sequence number passed to the pattern starts at 1, so the first image gets
                // 1, the second 2, and so on.
                var destfilename = RenameHelper.GenerateDestinationFilename(Path.GetFileNameWithoutExtension(image.ImageFileFullPath), extension, DestinationFilenamePattern, imageCounter + 1);

                var destFilePath = Path.Combine(destinationPath, destfilename);

                // When the pattern yields an empty name, the image is skipped but still counted
                // for progress.
                if (destFilePath != null && !string.IsNullOrEmpty(destfilename))
                {
                    bool? result = ProcessImage(_width, _height, image, destFilePath, imageFormat, Quality, Filter, KeepExifData);
                    // Null means the user chose Cancel at the overwrite prompt, so the rest of the
                    // batch is abandoned without a final progress report.
                    if (result == null)
                    {
                        return;
                    }

                    if (result == true)
                    {
                        successfullyConvertedCounter++;
                    }
                }

                // Increments for skipped and failed images too, so progress always reaches the
                // image count on a full run.
                imageCounter++;
                if (backgroundWorker != null)
                {
                    // Checked after each image, so cancelling leaves the files saved so far in
                    // place.
                    if (backgroundWorker.CancellationPending)
                    {
                        return;
                    }
                    // Reports the number of images done; the progress handler shows it directly
                    // against a maximum of images.Count.
                    backgroundWorker.ReportProgress(imageCounter);
                }
            }

            stopwatch.Stop();
            Console.WriteLine("Process took " + (stopwatch.ElapsedMilliseconds/1000.0) + "s");
        }

        public bool? ProcessImage(int width, int height, ImageModel source, string destFilename, FREE_IMAGE_FORMAT imageFormat, int quality, FREE_IMAGE_FILTER filter, bool keepExifData)
        {
            // A missing side is derived from the source aspect ratio: a 4000x3000 source has ratio
            // 1.333, so height 600 with width 0 gives width 800, and width 800 with height 0 gives
            // height 600.
            double ratio = (double)source.ImageSize.Width / source.ImageSize.Height;
            if (width == 0 && height == 0)
            {
                width = source.ImageSize.Width;
                height = source.ImageSize.Height;
            }
            else if (width == 0)
            {
                width = (int)(ratio * height);
            }
            else if (height == 0)
            {
                height = (int)(width / ratio);
            }

            // First Resize
            var dib = FreeImage.LoadEx(source.ImageFileFullPath);

            // With OnlyResizeIfSmaller set, a 1000x800 source and a 1200x960 target at 100 percent
            // skip rescaling, so the image keeps 1000x800; a 900x720 target is smaller and is
            // rescaled.
            if (!OnlyResizeIfSmaller || NewResolutionPercent < 100 || (width < source.ImageSize.Width || height < source.ImageSize.Height))
            {
                if (NewResolutionPercent != 100)
                {
                    // The percentage overrides the width and height worked out above: 50 percent
                    // of a 4000x3000 source gives 2000x1500.
                    width = (int)(source.ImageSize.Width * NewResolutionPercent * 0.01);
                    height = (int)(source.ImageSize.Height * NewResolutionPercent * 0.01);
                }

                // The FIBITMAP returned by Rescale replaces dib, and the earlier bitmap is
                // unloaded.
                dib = ReplaceBitmap(dib, FreeImage.Rescale(dib, width, height, filter));
            }

            // Rotation according to exif code
            if (source.ImageRotation != Rotation.Rotate0)
            {
                // The EXIF orientation is applied before the flips and the user angle, so those
                // settings act on the upright image; the flags on Rotate0 or any other value leave
                // the bitmap as loaded.
                switch (source.ImageRotation)
                {
                    case Rotation.Rotate90:
                        dib = ReplaceBitmap(dib, FreeImage.Rotate(dib, -90));
                        break;
                    case Rotation.Rotate180:
                        dib = ReplaceBitmap(dib, FreeImage.Rotate(dib, -180));
                        break;
                    case Rotation.Rotate270:
                        dib = ReplaceBitmap(dib, FreeImage.Rotate(dib, -270));
                        break;
                }
            }

            // The flips change the bitmap in place and return no new bitmap, so they need no
            // ReplaceBitmap.
            if (FlipHorizontal)
            {
                FreeImage.FlipHorizontal(dib);
            }

            if (FlipVertical)
            {
                FreeImage.FlipVertical(dib);
            }

            // The user angle is applied after the flips and negated in the same way as the EXIF
            // rotations.
            if (RotationAngle != 0)
            {
                dib = ReplaceBitmap(dib, FreeImage.Rotate(dib, -RotationAngle));
            }


            // ALTER IMAGE Parameters
            bool invert = false;
            // Applied after all geometry changes and before the overlays, so the watermark and the
            // text keep their own colours.
            FreeImage.AdjustColors(dib, Brightness, Contrast, Gamma, invert);

            // Watermark image on top of dib
            if (ApplyWatermark)
            {
                // The image watermark is fitted into the picture (fitIntoDestination true), unlike
                // the text overlay.
                dib = ProcessApplyWatermark(dib, WatermarkImage, HorizontalAlignment, VerticalAlignment, true, WatermarkManualOffsetX, WatermarkManualOffsetY, WatermarkOpacity, WatermarkSize);
            }

            uint finalWidth = FreeImage.GetWidth(dib);
            uint finalHeight = FreeImage.GetHeight(dib);

            // The size placeholders are filled with the final dimensions after resize and
            // rotation, so a name reflects the saved size; the brace check skips the replacements
            // when no placeholder can be present.
            if (destFilename.Contains("{") && destFilename.Contains("}"))
            {
                destFilename = destFilename.Replace(Resources.Definitions.WidthPlaceholder, finalWidth.ToString());
                destFilename = destFilename.Replace(Resources.Definitions.HeightPlaceholder, finalHeight.ToString());
            }

            if (ApplyText)
            {
                if (Application.Current != null)
                {
                    // Invoke is synchronous, so the dib assigned inside the lambda is updated
                    // before the existing-file check below reads it; without an application the
                    // overlay runs on the current thread.
                    Application.Current.Dispatcher.Invoke(() =>
                        {
                            dib = ProcessApplyTextOverlay(dib, destFilename, finalWidth, finalHeight);
                        });
                }
                else
                {
                    dib = ProcessApplyTextOverlay(dib, destFilename, finalWidth, finalHeight);
                }
            }

            bool ret = false;
            // The prompt appears only for an existing file when overwriting is off; the progress
            // dialog is closed first so the message box is not hidden behind it.
            if (File.Exists(destFilename) && !OverwriteExistingFiles)
            {
                if (progressDialog != null)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        progressDialog.CloseDialog();
                        
                    }));
                }

                MessageBoxResult askOverwriteExistingFile = MessageBox.Show(String.Format(Strings.AskOverwriteExistingFile, destFilename), Strings.question, MessageBoxButton.YesNoCancel, MessageBoxImage.Question);
                // No skips this file only: the bitmap is unloaded and false lets Process continue
                // with the next image.
                if (askOverwriteExistingFile == MessageBoxResult.No)
                {
                    FreeImage.Unload(dib);
                    return false;
                }
                else if (askOverwriteExistingFile == MessageBoxResult.Cancel)
                {
                    // Cancel unloads the bitmap and returns null, which makes Process stop the
                    // whole batch.
                    FreeImage.Unload(dib);
                    return null;
                }
                else if (askOverwriteExistingFile != MessageBoxResult.Cancel)
                {
                    // Yes falls through to the save below, after reopening the progress dialog
                    // that was closed for the prompt.
                    if (progressDialog != null)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            progressDialog.ShowDialog();
                        }));
                    }
                }
            }

            switch (imageFormat)
            {
                case FREE_IMAGE_FORMAT.FIF_JPEG:
                    // Bitmaps deeper than 24 bits, such as 32-bit images with alpha, are converted
                    // to 24 bits before saving as JPEG.
                    if (FreeImage.GetBPP(dib) > 24)
                    {
                        dib = ReplaceBitmap(dib, FreeImage.ConvertTo24Bits(dib));
                    }
                    if (!keepExifData)
                    {
                        // The baseline save flag is added into the same int that carries the
                        // quality, and that combined value is passed as the save flags.
                        quality += (int)FREE_IMAGE_SAVE_FLAGS.JPEG_BASELINE;
                    }
                    ret = FreeImage.Save(imageFormat, dib, destFilename, quality);
                    break;
                case FREE_IMAGE_FORMAT.FIF_PNG:
                    {
                        var converter = new PngCompressionToFreeImageSaveFlagConverter();
                        // The PngCompression setting is mapped to FreeImage save flags by the
                        // converter; JPEG quality does not apply to PNG.
                        ret = FreeImage.Save(imageFormat, dib, destFilename, converter.Convert(PngCompression));
                        break;
                    }
                case FREE_IMAGE_FORMAT.FIF_BMP:
                    ret = FreeImage.Save(imageFormat, dib, destFilename, FREE_IMAGE_SAVE_FLAGS.DEFAULT);
                    break;
                case FREE_IMAGE_FORMAT.FIF_GIF:
                    if (FreeImage.GetBPP(dib) > 24)
                    {
                        dib = ReplaceBitmap(dib, FreeImage.ConvertTo24Bits(dib));
                    }
                    // After the 24-bit step, anything above 8 bits is reduced to an 8-bit palette
                    // with the Wu quantizer, so the GIF is saved from a palettized bitmap.
                    if (FreeImage.GetBPP(dib) > 8)
                    {
                        dib = ReplaceBitmap(dib, FreeImage.ColorQuantize(dib, FREE_IMAGE_QUANTIZE.FIQ_WUQUANT));
                    }
                    ret = FreeImage.Save(imageFormat, dib, destFilename, FREE_IMAGE_SAVE_FLAGS.DEFAULT);
                    break;
            }

            Console.WriteLine(source.ImageFileFullPath + " result: " + ret);
            // The bitmap is unloaded on every path that reaches the save step, whether or not the
            // save succeeded.
            if (!dib.IsNull)
            {
                FreeImage.Unload(dib);
            }
            dib.SetNull();
            // True only when the file was saved; the prompt returns false or null before this.
            return ret;
        }

        /// <summary>
        /// Renders the text to a temporary PNG and composites it like a watermark. The formatted
        /// text is copied first, so the placeholder replacement for one image does not change the
        /// shared FormattedText used for the next image. With no formatted text the bitmap is
        /// returned unchanged.
        /// </summary>
        private FIBITMAP ProcessApplyTextOverlay(FIBITMAP dib, string filename, uint width, uint height)
        {
            if (FormattedText == null)
            {
                return dib;
            }

            // Create Wartermark Image based on Text
            var tmpText = new RallavexFormattedText
                              {
                                  Alignment = FormattedText.Alignment,
                                  FontFamily = FormattedText.FontFamily,
                                  FontSize = FormattedText.FontSize,
                                  FontStyle = FormattedText.FontStyle,
                                  FontWeight = FormattedText.FontWeight,
                                  ForegroundColor = FormattedText.ForegroundColor,
                                  Text = FormattedText.Text,
                                  Underline = FormattedText.Underline
                              };

            // A random file name in the app's temp folder, with the extension forced to .png,
            // keeps concurrent renders from colliding.
            string pngText = Path.Combine(AppDataHelper.GetTempPath(), Path.GetFileNameWithoutExtension(Path.GetRandomFileName()) + ".png");

            // Width and height here are the final image dimensions, and the filename placeholder
            // gets only the file name of the destination path, without its folder.
            if (tmpText.Text.Contains("{") && tmpText.Text.Contains("}"))
            {
                tmpText.Text = tmpText.Text.Replace(Resources.Definitions.WidthPlaceholder, width.ToString());
                tmpText.Text = tmpText.Text.Replace(Resources.Definitions.HeightPlaceholder, height.ToString());
                tmpText.Text = tmpText.Text.Replace(Resources.Definitions.FilenamePlaceholder, Path.GetFileName(filename));
            }

            TextRenderer.CreateImageFile(tmpText, pngText);

            // fitIntoDestination is false for text, so a text image larger than the picture is not
            // scaled down first; the temp file is deleted once it has been composited.
            dib = ProcessApplyWatermark(dib, pngText, TextHorizontalAlignment, TextVerticalAlignment, false, TextManualOffsetX, TextManualOffsetY, TextOpacity);
            File.Delete(pngText);


            return dib;
        }

        /// <summary>
        /// Builds a watermark layer the size of dib and composites it over dib. The watermark is
        /// converted to 32 bits, faded, scaled, optionally fitted into dib, then padded on each
        /// side so that after padding it covers dib at the chosen alignment and offset. Parts
        /// pushed past an edge by the manual offset are cropped. It returns dib unchanged if the
        /// file is missing or the padded watermark has no area.
        /// </summary>
        static private FIBITMAP ProcessApplyWatermark(FIBITMAP dib, string watermarkImage, HorizontalAlignment horizontalAlignment, VerticalAlignment verticalAlignment, bool fitIntoDestination, int manualOffsetX = 0, int manualOffsetY = 0, int opacity = 100, int watermarkSize = 100)
        {

            // A missing file, including an empty path, returns the image untouched.
            if (!File.Exists(watermarkImage))
            {
                return dib;
            }

            // Load Watermark to FIBITMAP

            var watermark = FreeImage.LoadEx(watermarkImage);


            // Handle Opacity
            // Fix Colors of 32BPP (24 + Alphachannel)
            uint watermarkBpp = FreeImage.GetBPP(watermark);
            // Converted to 32 bits so it has an alpha channel that the opacity and transparent
            // padding steps below can act on.
            if (watermarkBpp != 32)
            {
                watermark = ReplaceBitmap(watermark, FreeImage.ConvertTo32Bits(watermark));
            }

            // check because default value: 100
            if (opacity < 100 && opacity >= 0)
            {
                // create a lookup table for reducing the alpha channel according to the opacity
                    byte[] lookUpTable = new byte[256];
                    // Opacity is turned into a brightness change on the alpha channel only:
                    // opacity 60 gives brightness -40, which lowers every alpha value and makes
                    // the watermark more see-through.
                    FreeImage.GetAdjustColorsLookupTable(lookUpTable, -(100 - opacity), 0, 1, false);
                    FreeImage.AdjustCurve(watermark, lookUpTable, FREE_IMAGE_COLOR_CHANNEL.FICC_ALPHA);
            }

            // mark background as transparent
            FreeImage.SetTransparent(watermark, true);

            // scale watermark if desired
            if (watermarkSize != 100 && watermarkSize >= 0)
            {
                // Scales both sides by the percentage: a 400x200 watermark at 50 percent becomes
                // 200x100.
                int newWatermarkWidth = (int)(FreeImage.GetWidth(watermark) * watermarkSize * 0.01);
                int newWatermarkHeight = (int)(FreeImage.GetHeight(watermark) * watermarkSize * 0.01);
                watermark = ReplaceBitmap(watermark, FreeImage.Rescale(watermark, newWatermarkWidth, newWatermarkHeight, FREE_IMAGE_FILTER.FILTER_BICUBIC));
            }


            int watermarkWidth = (int)FreeImage.GetWidth(watermark);
            int watermarkHeight = (int)FreeImage.GetHeight(watermark);
            int dibWidth = (int)FreeImage.GetWidth(dib);
            int dibHeight = (int)FreeImage.GetHeight(dib);



            // scale Wartermark if larger than background image
            if (fitIntoDestination)
            {
                // Only a watermark that exceeds dib in either dimension is shrunk, keeping its
                // proportions.
                if (watermarkWidth > dibWidth || watermarkHeight > dibHeight)
                {
                    watermark = FitWatermarkIntoDestination(watermark, dibWidth, dibHeight);
                    watermarkWidth = (int)FreeImage.GetWidth(watermark);
                    watermarkHeight = (int)FreeImage.GetHeight(watermark);
                }
            }

            // Prevent negative numbers
            int differenceWidth = dibWidth - watermarkWidth;
            // Leftover space per axis, clamped at 0: on an 800x600 image with a 200x100 watermark
            // it is 600 across and 500 down.
            if (differenceWidth < 0)
            {
                differenceWidth = 0;
            }
            int differenceHeight = dibHeight - watermarkHeight;
            if (differenceHeight < 0)
            {
                differenceHeight = 0;
            }


            // Image alignment

            int padding_left = 0;
            int padding_right = 0;
            int padding_top = 0;
            int padding_bottom = 0;

            // With 600 leftover, Center gives 300 on each side, Left 0 and 600, Right 600 and 0;
            // Stretch pads nothing and relies on the final rescale to fill the image.
            switch (horizontalAlignment)
            {
                case HorizontalAlignment.Center:
                    // Image should be aligned center (horiztonal)
                    padding_left = (int)(differenceWidth * 0.5);
                    padding_right = (int)(differenceWidth * 0.5);
                    break;
                case HorizontalAlignment.Left:
                    // Image should be pushed to left and padded to right
                    padding_left = 0;
                    padding_right = differenceWidth;
                    break;
                case HorizontalAlignment.Right:
                    // Image should be pushed to right and padded to left
                    padding_left = differenceWidth;
                    padding_right = 0;
                    break;
                case HorizontalAlignment.Stretch:
                    // Image should be strechted horizontaly (thats what happens)
                    padding_left = 0;
                    padding_right = 0;
                    break;
            }

            // Manual offset
            padding_left += manualOffsetX;
            // Positive X moves the watermark right: Center with offset 50 gives 350 left and 250
            // right. An offset of -400 gives left -100, so the 100 columns that would fall off the
            // left edge are cropped and the left padding becomes 0.
            if (padding_left < 0)
            {
                watermark = ReplaceBitmap(watermark, FreeImage.Copy(watermark, System.Math.Abs(padding_left), watermarkHeight, watermarkWidth, 0));
                padding_left = 0;
            }

            // The right side takes the opposite change of the same offset; if it goes negative,
            // that many columns are cropped from the right edge of the watermark.
            padding_right -= manualOffsetX;
            if (padding_right < 0)
            {
                watermark = ReplaceBitmap(watermark, FreeImage.Copy(watermark, 0, watermarkHeight, watermarkWidth - System.Math.Abs(padding_right), 0));
                padding_right = 0;
            }

            // Top and Bottom put all leftover space on the opposite side, and Center splits it:
            // 500 leftover gives 250 and 250.
            switch (verticalAlignment)
            {
                case VerticalAlignment.Bottom:
                    // Image should be pushed down and padded top
                    padding_top = differenceHeight;
                    padding_bottom = 0;
                    break;
                case VerticalAlignment.Center:
                    // Image should be aligned center vertical
                    padding_top = (int)(differenceHeight * 0.5);
                    padding_bottom = (int)(differenceHeight * 0.5);
                    break;
                case VerticalAlignment.Stretch:
                    // Image should be stretched (nothing to do, as the image is scaled to match background size)
                    padding_top = 0;
                    padding_bottom = 0;
                    break;
                case VerticalAlignment.Top:
                    // Image should be pushed top and padded bottom
                    padding_top = 0;
                    padding_bottom = differenceHeight;
                    break;
            }

            // Manual offset (vertical)
            watermarkWidth = (int)FreeImage.GetWidth(watermark);
            watermarkHeight = (int)FreeImage.GetHeight(watermark);

            // Positive Y adds to the bottom padding and takes from the top, so the watermark moves
            // up; padding that goes negative on either side crops that many rows from the
            // watermark.
            padding_bottom += manualOffsetY;
            if (padding_bottom < 0)
            {
                watermark = ReplaceBitmap(watermark, FreeImage.Copy(watermark, 0, watermarkHeight - System.Math.Abs(padding_bottom), watermarkWidth, 0));
                padding_bottom = 0;
            }

            padding_top -= manualOffsetY;
            if (padding_top < 0)
            {
                watermark = ReplaceBitmap(watermark, FreeImage.Copy(watermark, 0, System.Math.Abs(padding_top), watermarkWidth, watermarkHeight));
                padding_top = 0;
            }

            watermarkWidth = (int)FreeImage.GetWidth(watermark);
            watermarkHeight = (int)FreeImage.GetHeight(watermark);

            // Apply Alignment and manual offset
            var enlargeColor = new RGBQUAD(System.Drawing.Color.FromArgb(0, 0, 0, 0));
            // Pads with fully transparent black, so the added margins hide nothing of the image
            // underneath.
            watermark = ReplaceBitmap(watermark, FreeImage.EnlargeCanvas<RGBQUAD>(watermark, padding_left, padding_top, padding_right,
                                                         padding_bottom, enlargeColor,
                                                         FREE_IMAGE_COLOR_OPTIONS.FICO_RGBA));

            // Mark enlarged background as transparent
            FreeImage.SetTransparent(watermark, true);


            // Update Dimensions if modified
            watermarkWidth = (int)FreeImage.GetWidth(watermark);
            watermarkHeight = (int)FreeImage.GetHeight(watermark);

            // if Width or height is zero, pass back base image without composing
            if (watermarkWidth > 0 && watermarkHeight > 0)
            {

                // Resize Wartermark
                if (watermarkWidth != dibWidth || watermarkHeight != dibHeight)
                {
                    // Center with an odd leftover, such as 601 split into 300 and 300, leaves the
                    // layer one pixel short; this rescale makes the layer exactly dib's size, and
                    // for Stretch it enlarges the unpadded watermark to the full image.
                    watermark = ReplaceBitmap(watermark, FreeImage.Rescale(watermark, dibWidth, dibHeight, FREE_IMAGE_FILTER.FILTER_BICUBIC));
                }

                // A 32-bit dib is reduced to 24 bits so it acts as an opaque background; the
                // watermark supplies the only alpha for Composite.
                if (FreeImage.GetBPP(dib) == 32)
                {
                    dib = ReplaceBitmap(dib, FreeImage.ConvertTo24Bits(dib));
                }

                // Compose final Image
                dib = ReplaceBitmap(dib, FreeImage.Composite(watermark, false, null, dib));
            }

            // The watermark layer is freed on every path, including the one that skipped
            // compositing.
            if (!watermark.IsNull)
            {
                FreeImage.Unload(watermark);
            }
            watermark.SetNull();

            return dib;
        }


        /// <summary>
        /// Unloads a bitmap that a FreeImage call has replaced by the bitmap it returned.
        /// </summary>
        private static FIBITMAP ReplaceBitmap(FIBITMAP replaced, FIBITMAP result)
        {
            // The result argument has already been computed from the replaced bitmap before this
            // call, so unloading the source here is done only after it is no longer needed.
            FreeImage.Unload(replaced);
            return result;
        }

        /// <summary>
        /// Scales down proportionally to fit inside destWidth by destHeight. Returns the same
        /// bitmap if it already fits; otherwise the given bitmap is unloaded.
        /// </summary>
        public static FIBITMAP FitWatermarkIntoDestination(FIBITMAP watermark, int destWidth, int destHeight)
        {
            int watermarkWidth = (int)FreeImage.GetWidth(watermark);
            int watermarkHeight = (int)FreeImage.GetHeight(watermark);

            // Sizes equal to the destination count as fitting, so a watermark exactly the size of
            // the image is not rescaled.
            if (watermarkWidth <= destWidth && watermarkHeight <= destHeight)
            {
                return watermark;
            }

            // The size returned by GeometricAlgorithms for the destination and the watermark
            // becomes the new watermark size.
            var size = GeometricAlgorithms.EquallyTransformLargerRectIntoSmallerRect(new System.Drawing.Size(destWidth, destHeight), new System.Drawing.Size(watermarkWidth, watermarkHeight));
            return ReplaceBitmap(watermark, FreeImage.Rescale(watermark, size.Width, size.Height, FREE_IMAGE_FILTER.FILTER_BICUBIC));
        }

        /// <summary>
        /// Resizes and saves with System.Drawing instead of FreeImage, using the same aspect-ratio
        /// rules for a missing width or height as ProcessImage. It applies none of the rotation,
        /// colour or overlay settings, and it disposes source.Image when done, so the caller must
        /// not use that image afterwards.
        /// </summary>
        public void ProcessImageDotNet(int width, int height, ImageModel source, string destFilename, int quality)
        {
            System.Drawing.Image img = source.Image;
            double ratio = (double)source.ImageSize.Width / source.ImageSize.Height;
            if (width == 0 && height == 0)
            {
                width = source.ImageSize.Width;
                height = source.ImageSize.Height;
            }
            else if (width == 0)
            {
                width = (int)(ratio * height);
            }
            else if (height == 0)
            {
                height = (int)(width / ratio);
            }

            System.Drawing.Bitmap converted = ImageUtilities.ResizeImage(img, width, height);


            // Copies every EXIF property item from the source onto the resized bitmap, so the
            // saved JPEG or PNG keeps the original metadata.
            if (KeepExifData)
            {
                foreach (System.Drawing.Imaging.PropertyItem propertyItem in img.PropertyItems)
                {
                    converted.SetPropertyItem(propertyItem);
                }
            }

            switch (ImageFileFormat)
            {
                case ImageFileFormat.JPEG:
                    ImageUtilities.SaveJpeg(destFilename, converted, quality);
                    break;
                case ImageFileFormat.PNG:
                    converted.Save(destFilename, System.Drawing.Imaging.ImageFormat.Png);
                    break;
                case ImageFileFormat.BMP:
                    break;
                case ImageFileFormat.GIF:
                    break;
            }

            // Both the resized bitmap and the source image are disposed, whatever format was
            // chosen.
            converted.Dispose();
            img.Dispose();
        }
    }
}
