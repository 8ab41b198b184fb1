/*
 * Holds the image-conversion options (output format, JPEG and PNG settings, resizing, flips, color
 * adjustments, a watermark image and a text overlay) and raises a change notification for each
 * property. Most setters react to a real change by saving that one value through a new Settings
 * object. The text style and the four alignment selections are written only by SaveSettings.
 * LoadFromSettings restores from a Settings instance. LoadFromFile and SaveToFile run the whole
 * class through XmlSerializer; the XmlIgnore list selections travel as plain int or enum mirrors
 * and are matched back to list entries after loading. The constructor fills the choice lists and
 * selects their first entries, and the load methods index those lists, so they depend on it having
 * run.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Xml.Serialization;
using ImageToPDFLib;
using ImageToPDFLib.ViewModel;
using PdfSplitAndMergeWPF.Model;
using PdfSplitAndMergeWPF.Properties;
using PdfSplitAndMergeWPF.Resources;
using WatermarkCreator.Model;

namespace PdfSplitAndMergeWPF.ViewModel
{
    /// <summary>
    /// XmlSerializer builds instances through the public parameterless constructor and writes every
    /// public read/write property not marked XmlIgnore, so any new property of that kind also
    /// becomes part of saved option files.
    /// </summary>
    [Serializable]
    public class ImageOptionsViewModel : BaseViewModel
    {
        #region Private Members

        /// <summary>
        /// Serialized as a whole object through SelectedImageFileFormat, unlike the PNG compression
        /// and alignment selections, which travel as int or enum mirrors.
        /// </summary>
        private ImageFileFormatWithTranslation _selectedImageFileFormat;
        /// <summary>
        /// Kept within 1..100 by its setter; the default 0 remains until a valid value is assigned,
        /// since the constructor does not set it.
        /// </summary>
        private int _jpegQuality;
        private bool _keepExifData;
        /// <summary>
        /// Read only through a getter that tries to create the folder whenever it is missing.
        /// </summary>
        private string _destinationPath;
        private bool _rotateFlip;
        private bool _flipHorizontal;
        private bool _flipVertical;
        private bool _onlyResizeIfSmaller;
        private bool _overwriteExistingFiles;
        /// <summary>
        /// The width and height flags may both be on, but either one and the percent flag are kept
        /// mutually exclusive by their setters.
        /// </summary>
        private bool _newWidthIsChecked;
        private bool _newHeightIsChecked;
        private int _newWidth;
        private int _newHeight;
        private bool _newResolutionPercentIsChecked;
        private int _newResolutionPercent;
        /// <summary>
        /// Each change is mirrored into the PngCompression int, which is the value that goes to
        /// XML.
        /// </summary>
        private PngCompressionWithTranslation _selectedPngCompression;
        private bool _resize;
        private bool _adjustColors;
        private double _brightness;
        private double _contrast;
        private double _gamma;
        private bool _applyText;
        /// <summary>
        /// Replaced as a whole object; its setter saves nothing to Settings, and only SaveSettings
        /// stores its fields.
        /// </summary>
        private RallavexFormattedText _formattedText;
        private bool _applyWatermark;
        /// <summary>
        /// Entries of HorizontalAlignments/VerticalAlignments, mirrored into the
        /// HorizontalAlignment and VerticalAlignment enum properties for XML.
        /// </summary>
        private HorizontalAlignmentWithTranslation _selectedHorizontalAlignment;
        private VerticalAlignmentWithTranslation _selectedVerticalAlignment;
        private string _watermarkImage;
        private int _manualWatermarkOffsetX;
        private int _manualWatermarkOffsetY;
        /// <summary>
        /// Clamped to 0..100 by its setter.
        /// </summary>
        private int _watermarkOpacity;
        /// <summary>
        /// Percent scale, clamped only from below at 0.
        /// </summary>
        private int _watermarkSize;
        /// <summary>
        /// The text overlay shares the watermark's choice lists but keeps its own selection and
        /// mirror.
        /// </summary>
        private HorizontalAlignmentWithTranslation _selectedTextHorizontalAlignment;
        private VerticalAlignmentWithTranslation _selectedTextVerticalAlignment;
        private int _manualTextOffsetX;
        private int _manualTextOffsetY;
        /// <summary>
        /// Clamped to 0..100 by its setter, like the watermark opacity.
        /// </summary>
        private int _textOpacity;
        #endregion

        /// <summary>
        /// Runs for every new instance, including the temporary one XmlSerializer creates in
        /// LoadFromFile, so the default folder creation and the DestinationPath save below happen
        /// there too.
        /// </summary>
        public ImageOptionsViewModel()
        {
            // Default compression is the starting PNG compression until settings or a file supply
            // another. SelectedPngCompression is left unset here.
            PngCompression = (int)Enum.PngCompression.DefaultCompression;
            // The lists must be filled before the Selected* assignments below, which index entry 0
            // of them.
            PngCompressions = PngCompressionWithTranslation.GetAllValues();
            HorizontalAlignments = HorizontalAlignmentWithTranslation.GetAllValues();
            VerticalAlignments = VerticalAlignmentWithTranslation.GetAllValues();
            // Gives SaveSettings and bindings a non-null style object until LoadFromSettings or
            // LoadFromFile replaces it.
            FormattedText = new RallavexFormattedText
            {
                Text = string.Empty,
                FontFamily = "Arial",
                FontSize = 18,
                FontWeight = FontWeights.Normal,
                FontStyle = FontStyles.Normal,
                Alignment = TextAlignment.Left,
                ForegroundColor = System.Windows.Media.Colors.Black,
                Underline = false
            };
            // Goes through the DestinationPath setter, so the default path is also saved to
            // Settings.
            SetDestinationPathToDefault();
            // Selecting the first entries also sets the serializable enum mirrors, so an instance
            // written to XML before any user choice still carries these values.
            SelectedHorizontalAlignment = HorizontalAlignments[0];
            SelectedVerticalAlignment = VerticalAlignments[0];
            SelectedTextHorizontalAlignment = HorizontalAlignments[0];
            SelectedTextVerticalAlignment = VerticalAlignments[0];
        }

        /// <summary>
        /// Copies stored options into this instance through the public setters, so each one
        /// notifies and saves back to Settings only when it differs from the current value.
        /// </summary>
        internal void LoadFromSettings(Settings settings)
        {
            JpegQuality = settings.JpegQuality;
            OverwriteExistingFiles = settings.OverwriteExistingFiles;
            // Order decides the resize mode: when the stored width flag and percent flag are both
            // true, setting NewResolutionPercentIsChecked after the width and height flags clears
            // them again, so the percent mode wins.
            NewWidthIsChecked = settings.NewWidthIsChecked;
            NewHeightIsChecked = settings.NewHeightIsChecked;
            NewResolutionPercentIsChecked = settings.NewResolutionPercentIsChecked;
            NewWidth = settings.NewWidth;
            NewHeight = settings.NewHeight;
            NewResolutionPercent = settings.NewResolutionPercent;
            KeepExifData = settings.KeepExifData;
            RotateFlip = settings.RotateFlip;
            FlipHorizontal = settings.FlipHorizontal;
            FlipVertical = settings.FlipVertical;
            OnlyResizeIfSmaller = settings.OnlyResizeIfSmaller;
            AdjustColors = settings.AdjustColors;
            Brightness = settings.Brightness;
            Contrast = settings.Contrast;
            Gamma = settings.Gamma;
            ApplyWatermark = settings.ApplyWatermark;
            WatermarkImage = settings.WatermarkImage;
            ManualWatermarkOffsetX = settings.ManualWatermarkOffsetX;
            ManualWatermarkOffsetY = settings.ManualWatermarkOffsetY;
            WatermarkOpacity = settings.WatermarkOpacity;
            WatermarkSize = settings.WatermarkSize;
            Resize = settings.Resize;
            ApplyText = settings.ApplyText;
            ManualTextOffsetX = settings.ManualTextOffsetX;
            ManualTextOffsetY = settings.ManualTextOffsetY;
            TextOpacity = settings.TextOpacity;
            // Settings hold the paragraph alignment as an int, which is cast back to the WPF
            // TextAlignment; Left is the starting value.
            TextAlignment textAlignment = TextAlignment.Left;
            try
            {
                textAlignment = (TextAlignment)settings.TextAlignment;
            }
            catch (Exception e)
            {
                NLogger.Instance.Log("Error parsing enum value [" + settings.TextAlignment + "]" + e.Message, LogType.Error);
                NLogger.Instance.Log(e.StackTrace, LogType.Trace);
            }
            // The style is rebuilt from separate stored fields. Bold and italic are stored as
            // flags, so only Bold/Normal and Italic/Normal survive a round trip; for example a
            // SemiBold weight saved by SaveSettings comes back as Normal. The stored color is
            // copied into a WPF color channel by channel.
            FormattedText = new RallavexFormattedText
            {
                Alignment = textAlignment,
                FontFamily = settings.TextFontFamily,
                FontSize = settings.TextFontSize,
                FontStyle = settings.TextIsItalic ? FontStyles.Italic : FontStyles.Normal,
                FontWeight = settings.TextIsBold ? FontWeights.Bold : FontWeights.Normal,
                ForegroundColor = System.Windows.Media.Color.FromArgb(settings.TextForegroundColor.A, settings.TextForegroundColor.R, settings.TextForegroundColor.G, settings.TextForegroundColor.B),
                Text = settings.TextOverlayText,
                Underline = settings.TextUnderline
            };

            // List selections are restored last; each of these methods first selects entry 0, so a
            // stored value with no matching entry falls back to it.
            CheckDestinationPath(settings);
            LoadCompressionsFromSettings(settings);
            LoadWatermarkHorizontalAlignmentsFromSettings(settings);
            LoadWatermarkVerticalAlignmentsFromSettings(settings);
            LoadTextHorizontalAlignmentsFromSettings(settings);
            LoadTextVerticalAlignmentsFromSettings(settings);
        }

        /// <summary>
        /// A null or empty stored folder falls back to the default folder under Documents;
        /// otherwise the stored folder is used.
        /// </summary>
        private void CheckDestinationPath(Settings settings)
        {
            if (string.IsNullOrEmpty(settings.DestinationPath))
            {
                SetDestinationPathToDefault();
                return;
            }

            // A stored non-empty path is used even when it no longer exists. The folder is
            // recreated here; when its drive is gone or it may not be written, the path is kept.
            DestinationPath = settings.DestinationPath;
            if (!Directory.Exists(DestinationPath))
            {
                try
                {
                    // Only IOException and UnauthorizedAccessException are swallowed; any other
                    // exception from CreateDirectory leaves this method and LoadFromSettings.
                    Directory.CreateDirectory(DestinationPath);
                }
                catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
                {
                    // The DestinationPath getter has already logged and shown this error.
                }
            }
        }

        /// <summary>
        /// Builds the path from the user's Personal (Documents) folder and the resource folder name
        /// and creates it if needed. A CreateDirectory failure here is not caught and reaches the
        /// caller, the constructor included.
        /// </summary>
        private void SetDestinationPathToDefault()
        {
            var myDocumentsFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            var defaultDirectory = Path.Combine(myDocumentsFolderPath, Strings.DocumentsFolderName);
            if (!Directory.Exists(defaultDirectory))
            {
                Directory.CreateDirectory(defaultDirectory);
            }
            DestinationPath = defaultDirectory;
        }

        /// <summary>
        /// Reads an XML option file into a temporary instance and copies its values over this one
        /// through the setters, so bindings are notified and changed values are saved to Settings.
        /// A missing file or malformed XML throws out of this method; a null result leaves this
        /// instance as it was.
        /// </summary>
        public void LoadFromFile(string filename)
        {
            var xs = new XmlSerializer(typeof(ImageOptionsViewModel));
            using (var reader = new FileStream(filename, FileMode.Open))
            {
                // XmlSerializer assigns each element of the temporary object through its setters,
                // so that object's own Settings saves also run while it is read.
                var imageOptionsViewModel = (ImageOptionsViewModel)xs.Deserialize(reader);
                if (imageOptionsViewModel != null)
                {
                    // The file's folder replaces the current one even if it does not exist; later
                    // reads of the getter try to create it.
                    DestinationPath = imageOptionsViewModel.DestinationPath;
                    FlipHorizontal = imageOptionsViewModel.FlipHorizontal;
                    FlipVertical = imageOptionsViewModel.FlipVertical;
                    OnlyResizeIfSmaller = imageOptionsViewModel.OnlyResizeIfSmaller;
                    RotateFlip = imageOptionsViewModel.RotateFlip;
                    SelectedImageFileFormat = imageOptionsViewModel.SelectedImageFileFormat;
                    // The int is copied before the lookup below, which matches the list entries
                    // against it.
                    PngCompression = imageOptionsViewModel.PngCompression;
                    JpegQuality = imageOptionsViewModel.JpegQuality;
                    KeepExifData = imageOptionsViewModel.KeepExifData;
                    NewHeight = imageOptionsViewModel.NewHeight;
                    NewHeightIsChecked = imageOptionsViewModel.NewHeightIsChecked;
                    NewWidth = imageOptionsViewModel.NewWidth;
                    NewWidthIsChecked = imageOptionsViewModel.NewWidthIsChecked;
                    NewResolutionPercent = imageOptionsViewModel.NewResolutionPercent;
                    NewResolutionPercentIsChecked = imageOptionsViewModel.NewResolutionPercentIsChecked;
                    OverwriteExistingFiles = imageOptionsViewModel.OverwriteExistingFiles;
                    AdjustColors = imageOptionsViewModel.AdjustColors;
                    Gamma = imageOptionsViewModel.Gamma;
                    Brightness = imageOptionsViewModel.Brightness;
                    Contrast = imageOptionsViewModel.Contrast;
                    ApplyText = imageOptionsViewModel.ApplyText;
                    ApplyWatermark = imageOptionsViewModel.ApplyWatermark;
                    WatermarkImage = imageOptionsViewModel.WatermarkImage;
                    ManualWatermarkOffsetX = imageOptionsViewModel.ManualWatermarkOffsetX;
                    ManualWatermarkOffsetY = imageOptionsViewModel.ManualWatermarkOffsetY;
                    WatermarkOpacity = imageOptionsViewModel.WatermarkOpacity;
                    WatermarkSize = imageOptionsViewModel.WatermarkSize;
                    Resize = imageOptionsViewModel.Resize;
                    ManualTextOffsetX = imageOptionsViewModel.ManualTextOffsetX;
                    ManualTextOffsetY = imageOptionsViewModel.ManualTextOffsetY;
                    TextOpacity = imageOptionsViewModel.TextOpacity;
                    // The file's style object replaces the current one. Its setter saves nothing,
                    // so Settings keep the previous style until SaveSettings runs.
                    FormattedText = imageOptionsViewModel.FormattedText;

                    // Maps the stored int back to a list entry. Example: a value equal to the
                    // compression of PngCompressions[2] selects that entry. With no match the
                    // previous selection stays while PngCompression keeps the file's value, and
                    // there is no fallback to entry 0 here.
                    for (var i = 0; i < PngCompressions.Count; i++)
                    {
                        if (((int)PngCompressions[i].PngCompression) == PngCompression)
                        {
                            SelectedPngCompression = PngCompressions[i];
                            break;
                        }
                    }
                    // The alignments come from the file's enum mirrors and fall back to entry 0
                    // when nothing matches. An element missing from the file leaves the temporary
                    // object's constructor default, the first entry's value.
                    LoadWatermarkHorizontalAlignmentsFromObject(imageOptionsViewModel);
                    LoadWatermarkVerticalAlignmentsFromObject(imageOptionsViewModel);
                    LoadTextHorizontalAlignmentsFromObject(imageOptionsViewModel);
                    LoadTextVerticalAlignmentsFromObject(imageOptionsViewModel);
                }
            }
        }

        /// <summary>
        /// Writes every serializable property of this instance as XML; FileMode.Create replaces any
        /// existing file of that name.
        /// </summary>
        public void SaveToFile(string filename)
        {
            var xs = new XmlSerializer(typeof(ImageOptionsViewModel));
            using (var writer = new FileStream(filename, FileMode.Create))
            {
                // Serializing reads DestinationPath through its getter, which may create the
                // folder or show an error box while the file is written.
                xs.Serialize(writer, this);
            }
        }

        #region Save/Load Properties

        /// <summary>
        /// PNG compression value which will be used over the SelectedPngCompression object property
        /// </summary>
        public int PngCompression { get; set; }

        /// <summary>
        /// Current selected output image file format
        /// </summary>
        public ImageFileFormatWithTranslation SelectedImageFileFormat
        {
            get { return _selectedImageFileFormat; }
            set
            {
                if (_selectedImageFileFormat == value)
                {
                    return;
                }

                _selectedImageFileFormat = value;
                // Saves the chosen format as an int. A changed value must be non-null, because it
                // is dereferenced here.
                new Settings
                {
                    ImageFileFormat =
                        (int)_selectedImageFileFormat.ImageFileFormat
                }.Save();
                NotifyPropertyChanged("SelectedImageFileFormat");
            }
        }

        /// <summary>
        /// JpegQuality from 1 to 100
        /// </summary>
        public int JpegQuality
        {
            get { return _jpegQuality; }
            set
            {
                if (value != _jpegQuality)
                {
                    // Values outside 1..100 are dropped and the field keeps its old value, yet the
                    // notification still fires so a bound control shows the kept value again.
                    // Example: with 85 stored, setting 150 or 0 leaves 85.
                    if (value > 0 && value <= 100)
                    {
                        _jpegQuality = value;
                        new Settings { JpegQuality = _jpegQuality }.Save();
                    }
                    NotifyPropertyChanged("JpegQuality");
                }
            }
        }

        /// <summary>
        /// Pattern shared by the plain option setters: an unchanged value returns early with no
        /// save and no notification; otherwise the field is stored, a Settings object carrying only
        /// this value is saved, and the change is notified.
        /// </summary>
        public bool KeepExifData
        {
            get { return _keepExifData; }
            set
            {
                if (value != _keepExifData)
                {
                    _keepExifData = value;
                    new Settings { KeepExifData = _keepExifData }.Save();
                    NotifyPropertyChanged("KeepExifData");
                }
            }
        }

        public string DestinationPath
        {
            get
            {
                // Each read checks the folder and tries to create it when missing. On failure it
                // logs, shows an error box naming the path and still returns the path, so a caller
                // can receive a folder that does not exist. A null path also ends in the catch,
                // since CreateDirectory rejects null.
                if (!Directory.Exists(_destinationPath))
                {
                    try
                    {
                        Directory.CreateDirectory(_destinationPath);
                    }
                    catch (Exception e)
                    {
                        NLogger.Instance.Log("An error occured: " + e.Message, LogType.Error);
                        NLogger.Instance.Log(e.StackTrace, LogType.Trace);
                        MessageBox.Show(string.Format(Strings.ErrorCreatingDestinationPath, _destinationPath) + "\r\n\r\n" + e.Message, Strings.Error, MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }
                return _destinationPath;
            }
            set
            {
                // The setter does not touch the disk; folder creation happens only on reads.
                if (value != _destinationPath)
                {
                    _destinationPath = value;
                    new Settings { DestinationPath = _destinationPath }.Save();
                    NotifyPropertyChanged("DestinationPath");
                }
            }
        }

        public bool RotateFlip
        {
            get { return _rotateFlip; }
            set
            {
                if (value != _rotateFlip)
                {
                    _rotateFlip = value;
                    new Settings { RotateFlip = _rotateFlip }.Save();
                    NotifyPropertyChanged("RotateFlip");
                }
            }
        }

        public bool FlipHorizontal
        {
            get { return _flipHorizontal; }
            set
            {
                if (value != _flipHorizontal)
                {
                    _flipHorizontal = value;
                    new Settings { FlipHorizontal = _flipHorizontal }.Save();
                    NotifyPropertyChanged("FlipHorizontal");
                }
            }
        }

        public bool FlipVertical
        {
            get { return _flipVertical; }
            set
            {
                if (value != _flipVertical)
                {
                    _flipVertical = value;
                    new Settings { FlipVertical = _flipVertical }.Save();
                    NotifyPropertyChanged("FlipVertical");
                }
            }
        }

        public bool OnlyResizeIfSmaller
        {
            get { return _onlyResizeIfSmaller; }
            set
            {
                if (value != _onlyResizeIfSmaller)
                {
                    _onlyResizeIfSmaller = value;
                    new Settings { OnlyResizeIfSmaller = _onlyResizeIfSmaller }.Save();
                    NotifyPropertyChanged("OnlyResizeIfSmaller");
                }
            }
        }

        public bool OverwriteExistingFiles
        {
            get { return _overwriteExistingFiles; }
            set
            {
                if (value != _overwriteExistingFiles)
                {
                    _overwriteExistingFiles = value;
                    new Settings { OverwriteExistingFiles = _overwriteExistingFiles }.Save();
                    NotifyPropertyChanged("OverwriteExistingFiles");
                }
            }
        }

        public bool NewWidthIsChecked
        {
            get { return _newWidthIsChecked; }
            set
            {
                if (value != _newWidthIsChecked)
                {
                    _newWidthIsChecked = value;
                    new Settings { NewWidthIsChecked = _newWidthIsChecked }.Save();
                    // Checking a fixed width turns the percent mode off; unchecking changes no
                    // other flag. The field is assigned before the cross call, so the percent
                    // setter, receiving false, does not clear anything or call back here.
                    if (_newWidthIsChecked)
                    {
                        NewResolutionPercentIsChecked = false;
                    }
                    NotifyPropertyChanged("NewWidthIsChecked");
                }
            }
        }

        /// <summary>
        /// Same rule as NewWidthIsChecked: checking a fixed height turns the percent mode off.
        /// </summary>
        public bool NewHeightIsChecked
        {
            get { return _newHeightIsChecked; }
            set
            {
                if (value != _newHeightIsChecked)
                {
                    _newHeightIsChecked = value;
                    new Settings { NewHeightIsChecked = _newHeightIsChecked }.Save();
                    if (_newHeightIsChecked)
                    {
                        NewResolutionPercentIsChecked = false;
                    }
                    NotifyPropertyChanged("NewHeightIsChecked");
                }
            }
        }

        /// <summary>
        /// No range check here or in NewHeight; zero and negative sizes are stored and saved as
        /// given.
        /// </summary>
        public int NewWidth
        {
            get { return _newWidth; }
            set
            {
                if (value != _newWidth)
                {
                    _newWidth = value;
                    new Settings { NewWidth = _newWidth }.Save();
                    NotifyPropertyChanged("NewWidth");
                }
            }
        }

        public int NewHeight
        {
            get { return _newHeight; }
            set
            {
                if (value != _newHeight)
                {
                    _newHeight = value;
                    new Settings { NewHeight = _newHeight }.Save();
                    NotifyPropertyChanged("NewHeight");
                }
            }
        }

        public bool NewResolutionPercentIsChecked
        {
            get { return _newResolutionPercentIsChecked; }
            set
            {
                if (value != _newResolutionPercentIsChecked)
                {
                    _newResolutionPercentIsChecked = value;
                    new Settings { NewResolutionPercentIsChecked = _newResolutionPercentIsChecked }.Save();
                    // Turning the percent mode on clears both fixed-size flags, and each of those
                    // setters saves its own false. They only touch this flag when set to true, so
                    // the calls do not recurse.
                    if (_newResolutionPercentIsChecked)
                    {
                        NewWidthIsChecked = false;
                        NewHeightIsChecked = false;
                    }
                    NotifyPropertyChanged("NewResolutionPercentIsChecked");
                }
            }
        }

        /// <summary>
        /// No range check; the percentage is saved as given.
        /// </summary>
        public int NewResolutionPercent
        {
            get { return _newResolutionPercent; }
            set
            {
                if (value != _newResolutionPercent)
                {
                    _newResolutionPercent = value;
                    new Settings { NewResolutionPercent = _newResolutionPercent }.Save();
                    NotifyPropertyChanged("NewResolutionPercent");
                }
            }
        }

        /// <summary>
        /// Selects the entry whose compression, as an int, equals the stored one. Entry 0 is
        /// selected first so an unmatched value falls back to it; that first assignment may itself
        /// save entry 0's value before a later match replaces it. The list must not be empty.
        /// </summary>
        internal void LoadCompressionsFromSettings(Settings settings)
        {
            SelectedPngCompression = PngCompressions[0];
            for (var i = 0; i < PngCompressions.Count; i++)
            {
                if (((int)PngCompressions[i].PngCompression) == settings.PngCompression)
                {
                    SelectedPngCompression = PngCompressions[i];
                    return;
                }
            }
        }

        /// <summary>
        /// Same lookup for the watermark's horizontal alignment, comparing the entries as ints with
        /// the stored setting.
        /// </summary>
        internal void LoadWatermarkHorizontalAlignmentsFromSettings(Settings settings)
        {
            SelectedHorizontalAlignment = HorizontalAlignments[0];
            for (var i = 0; i < HorizontalAlignments.Count; i++)
            {
                if (((int)HorizontalAlignments[i].HorizontalAlignment) == settings.WatermarkHorizontalAlignment)
                {
                    SelectedHorizontalAlignment = HorizontalAlignments[i];
                    return;
                }
            }
        }

        /// <summary>
        /// Used by LoadFromFile: compares enum values with the deserialized object's
        /// HorizontalAlignment mirror and falls back to entry 0.
        /// </summary>
        internal void LoadWatermarkHorizontalAlignmentsFromObject(ImageOptionsViewModel source)
        {
            SelectedHorizontalAlignment = HorizontalAlignments[0];
            for (var i = 0; i < HorizontalAlignments.Count; i++)
            {
                if (HorizontalAlignments[i].HorizontalAlignment == source.HorizontalAlignment)
                {
                    SelectedHorizontalAlignment = HorizontalAlignments[i];
                    return;
                }
            }
        }

        /// <summary>
        /// Same int lookup for the watermark's vertical alignment.
        /// </summary>
        internal void LoadWatermarkVerticalAlignmentsFromSettings(Settings settings)
        {
            SelectedVerticalAlignment = VerticalAlignments[0];
            for (var i = 0; i < VerticalAlignments.Count; i++)
            {
                if (((int)VerticalAlignments[i].VerticalAlignment) == settings.WatermarkVerticalAlignment)
                {
                    SelectedVerticalAlignment = VerticalAlignments[i];
                    return;
                }
            }
        }

        /// <summary>
        /// Enum lookup against the deserialized object's VerticalAlignment mirror, falling back to
        /// entry 0.
        /// </summary>
        internal void LoadWatermarkVerticalAlignmentsFromObject(ImageOptionsViewModel source)
        {
            SelectedVerticalAlignment = VerticalAlignments[0];
            for (var i = 0; i < VerticalAlignments.Count; i++)
            {
                if (VerticalAlignments[i].VerticalAlignment == source.VerticalAlignment)
                {
                    SelectedVerticalAlignment = VerticalAlignments[i];
                    return;
                }
            }
        }
        #endregion

        #region none serialized properties
        /// <summary>
        /// List PNG compressions where each value knows a translation for his value as well
        /// </summary>
        [XmlIgnore]
        public ObservableCollection<PngCompressionWithTranslation> PngCompressions { get; private set; }

        /// <summary>
        /// Current selected PNG compression
        /// </summary>
        [XmlIgnore]
        public PngCompressionWithTranslation SelectedPngCompression
        {
            get { return _selectedPngCompression; }
            set
            {
                if (_selectedPngCompression == value)
                {
                    return;
                }

                // A changed value must be non-null. The int is refreshed right after the save, so
                // the XML mirror follows each selection made through this setter.
                _selectedPngCompression = value;
                new Settings { PngCompression = (int)_selectedPngCompression.PngCompression }.Save();
                PngCompression = (int)_selectedPngCompression.PngCompression;
                NotifyPropertyChanged("SelectedPngCompression");
            }
        }

        /// <summary>
        /// Saved and notified only; no other option in this class changes when this flag does.
        /// </summary>
        public bool Resize
        {
            get { return _resize; }
            set
            {
                if (value != _resize)
                {
                    _resize = value;
                    new Settings { Resize = _resize }.Save();
                    NotifyPropertyChanged("Resize");
                }
            }
        }

        public bool AdjustColors
        {
            get { return _adjustColors; }
            set
            {
                if (value != _adjustColors)
                {
                    _adjustColors = value;
                    new Settings { AdjustColors = _adjustColors }.Save();
                    NotifyPropertyChanged("AdjustColors");
                }
            }
        }

        /// <summary>
        /// Compared with !=, so any different double, however small the step, causes a save and a
        /// notification.
        /// </summary>
        public double Brightness
        {
            get { return _brightness; }
            set
            {
                if (value != _brightness)
                {
                    _brightness = value;
                    new Settings { Brightness = _brightness }.Save();
                    NotifyPropertyChanged("Brightness");
                }
            }
        }

        public double Contrast
        {
            get { return _contrast; }
            set
            {
                if (value != _contrast)
                {
                    _contrast = value;
                    new Settings { Contrast = _contrast }.Save();
                    NotifyPropertyChanged("Contrast");
                }
            }
        }

        /// <summary>
        /// No range is enforced for gamma here, nor for brightness or contrast.
        /// </summary>
        public double Gamma
        {
            get { return _gamma; }
            set
            {
                if (value != _gamma)
                {
                    _gamma = value;
                    new Settings { Gamma = _gamma }.Save();
                    NotifyPropertyChanged("Gamma");
                }
            }
        }

        /// <summary>
        /// Apply Text overlay. Must be enabled to use the Watermark Text
        /// </summary>
        public bool ApplyText
        {
            get { return _applyText; }
            set
            {
                if (value != _applyText)
                {
                    _applyText = value;
                    new Settings { ApplyText = _applyText }.Save();
                    NotifyPropertyChanged("ApplyText");
                }
            }
        }

        public RallavexFormattedText FormattedText
        {
            get
            {
                return _formattedText;
            }
            set
            {
                // Edits inside the current object, such as a new Text, do not pass through here
                // and raise no FormattedText notification from this class; only assigning a
                // different object does.
                if (_formattedText == value)
                {
                    return;
                }

                _formattedText = value;
                NotifyPropertyChanged("FormattedText");
            }
        }

        /// <summary>
        /// Independent of ApplyText in this class; both overlays can be on at once.
        /// </summary>
        public bool ApplyWatermark
        {
            get { return _applyWatermark; }
            set
            {
                if (value != _applyWatermark)
                {
                    _applyWatermark = value;
                    new Settings { ApplyWatermark = _applyWatermark }.Save();
                    NotifyPropertyChanged("ApplyWatermark");
                }
            }
        }

        /// <summary>
        /// List of watermark horizontal alignments where each value knows a translation for his value as well
        /// </summary>
        [XmlIgnore]
        public ObservableCollection<HorizontalAlignmentWithTranslation> HorizontalAlignments { get; private set; }

        /// <summary>
        /// Current selected HorizontalAlignment
        /// </summary>
        [XmlIgnore]
        public HorizontalAlignmentWithTranslation SelectedHorizontalAlignment
        {
            get { return _selectedHorizontalAlignment; }
            set
            {
                if (_selectedHorizontalAlignment != value)
                {
                    // A changed value must be non-null. Only the enum mirror goes to XML; nothing
                    // is saved to Settings here, and SaveSettings stores the selection.
                    _selectedHorizontalAlignment = value;
                    HorizontalAlignment = _selectedHorizontalAlignment.HorizontalAlignment;
                    NotifyPropertyChanged("SelectedHorizontalAlignment");
                }
            }
        }
        /// <summary>
        /// Serialize-able version of SelectedHorizontalAlignment
        /// </summary>
        public HorizontalAlignment HorizontalAlignment { get; set; }


        /// <summary>
        /// List of watermark vertical alignments where each value knows a translation for his value as well
        /// </summary>
        [XmlIgnore]
        public ObservableCollection<VerticalAlignmentWithTranslation> VerticalAlignments { get; private set; }

        /// <summary>
        /// Current selected VerticalAlignment
        /// </summary>
        [XmlIgnore]
        public VerticalAlignmentWithTranslation SelectedVerticalAlignment
        {
            get { return _selectedVerticalAlignment; }
            set
            {
                if (_selectedVerticalAlignment != value)
                {
                    // Same as the horizontal selection: must be non-null when it changes, mirrored
                    // for XML, saved only by SaveSettings.
                    _selectedVerticalAlignment = value;
                    VerticalAlignment = _selectedVerticalAlignment.VerticalAlignment;
                    NotifyPropertyChanged("SelectedVerticalAlignment");
                }
            }
        }
        /// <summary>
        /// Serialize-able version of SelectedVerticalAlignment
        /// </summary>
        public VerticalAlignment VerticalAlignment { get; set; }


        /// <summary>
        /// String property to save and load from file. Sets the location of the watermark image.
        /// </summary>
        public string WatermarkImage
        {
            get { return _watermarkImage; }
            set
            {
                if (_watermarkImage != value)
                {
                    _watermarkImage = value;
                    new Settings { WatermarkImage = _watermarkImage }.Save();
                    NotifyPropertyChanged("WatermarkImage");
                    // The preview depends on the path, so WatermarkImageSource is notified too and
                    // gets rebuilt on its next read.
                    NotifyPropertyChanged("WatermarkImageSource");
                }
            }
        }

        /// <summary>
        /// System.Windows.Media.ImageSource object to show the watermark image
        /// </summary>
        [XmlIgnore]
        public System.Windows.Media.ImageSource WatermarkImageSource
        {
            get
            {
                // Each read builds a fresh BitmapImage.
                System.Windows.Media.Imaging.BitmapImage myBitmapImage = null;
                try
                {
                    myBitmapImage = new System.Windows.Media.Imaging.BitmapImage();
                    myBitmapImage.BeginInit();
                    // OnLoad makes EndInit decode the whole file at once, so the file is read
                    // during this getter.
                    myBitmapImage.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
                    // The path must form an absolute URI: null throws ArgumentNullException and a
                    // relative path UriFormatException; these, and an IOException for a missing
                    // file, make the getter return null. Other exceptions leave the getter.
                    myBitmapImage.UriSource = new Uri(WatermarkImage);
                    myBitmapImage.EndInit();
                }
                catch (NotSupportedException)
                {
                    // The BitmapImage is still returned after the warning.
                    MessageBox.Show("File format of " + WatermarkImage + " is not supported", "Information", MessageBoxButton.OK, MessageBoxImage.Warning);
                }
                catch (Exception e) when (e is ArgumentNullException || e is UriFormatException || e is IOException)
                {
                    // No watermark image is chosen yet, or its file is gone: nothing is shown.
                    myBitmapImage = null;
                }
                return myBitmapImage;
            }
        }

        /// <summary>
        /// Manual watermark x offset in the image.
        /// Only needed when this value is beeing calculated manually instead of the predefined alignment value.
        /// </summary>
        public int ManualWatermarkOffsetX
        {
            get { return _manualWatermarkOffsetX; }
            set
            {
                if (value != _manualWatermarkOffsetX)
                {
                    // Saved as given; negative offsets are accepted, and the same holds for the Y
                    // offset.
                    _manualWatermarkOffsetX = value;
                    new Settings { ManualWatermarkOffsetX = _manualWatermarkOffsetX }.Save();
                    NotifyPropertyChanged("ManualWatermarkOffsetX");
                }
            }
        }

        /// <summary>
        /// Manual watermark y offset in the image.
        /// Only needed when this value is beeing calculated manually instead of the predefined alignment value.
        /// </summary>
        public int ManualWatermarkOffsetY
        {
            get { return _manualWatermarkOffsetY; }
            set
            {
                if (value != _manualWatermarkOffsetY)
                {
                    _manualWatermarkOffsetY = value;
                    new Settings { ManualWatermarkOffsetY = _manualWatermarkOffsetY }.Save();
                    NotifyPropertyChanged("ManualWatermarkOffsetY");
                }
            }
        }

        /// <summary>
        /// The watermark image opacity from 0 to 100
        /// </summary>
        public int WatermarkOpacity
        {
            get { return _watermarkOpacity; }
            set
            {
                if (value != _watermarkOpacity)
                {
                    // Clamped before saving: -10 becomes 0, 120 becomes 100, 40 stays 40. The
                    // change check compares the raw value, so setting 120 a second time still
                    // saves and notifies.
                    if (value < 0) { _watermarkOpacity = 0; }
                    else if (value >= 100) { _watermarkOpacity = 100; }
                    else { _watermarkOpacity = value; }
                    new Settings { WatermarkOpacity = _watermarkOpacity }.Save();
                    NotifyPropertyChanged("WatermarkOpacity");
                    // The mask color is derived from the opacity, so it is notified as well.
                    NotifyPropertyChanged("WatermarkOpacityMaskColor");
                }
            }
        }

        /// <summary>
        /// The Opacity mask for the watermark
        /// </summary>
        [XmlIgnore]
        public System.Windows.Media.Color WatermarkOpacityMaskColor
        {
            get
            {
                // Maps 0..100 to one gray byte used for all four channels. The float literal 2.55f
                // widened to double is just under 2.55 and the cast truncates, so 50 gives 127 and
                // 100 gives 254.
                var color = (byte)(WatermarkOpacity * (double)2.55f);
                return System.Windows.Media.Color.FromArgb(color, color, color, color);
            }
        }

        /// <summary>
        /// The scale of the watermark applied printed on the image
        /// e.g. 100% is WatermarkSize == 100, 50% is WatermarkSize == 50 etc.
        /// </summary>
        public int WatermarkSize
        {
            get { return _watermarkSize; }
            set
            {
                if (value != _watermarkSize)
                {
                    // Only negatives are clamped, to 0; larger values are kept, so 250 means a
                    // 250% scale.
                    if (value < 0) { _watermarkSize = 0; } else { _watermarkSize = value; }
                    new Settings { WatermarkSize = _watermarkSize }.Save();
                    NotifyPropertyChanged("WatermarkSize");
                }
            }
        }

        /// <summary>
        /// Current selected horizontal alignment of the text overlay
        /// </summary>
        [XmlIgnore]
        public HorizontalAlignmentWithTranslation SelectedTextHorizontalAlignment
        {
            get { return _selectedTextHorizontalAlignment; }
            set
            {
                if (_selectedTextHorizontalAlignment != value)
                {
                    _selectedTextHorizontalAlignment = value;
                    // A changed value must be non-null; the enum mirror goes to XML, and
                    // SaveSettings stores the selection.
                    TextHorizontalAlignment = _selectedTextHorizontalAlignment.HorizontalAlignment;
                    NotifyPropertyChanged("SelectedTextHorizontalAlignment");
                }
            }
        }
        /// <summary>
        /// Serialize-able version of SelectedTextHorizontalAlignment
        /// </summary>
        public HorizontalAlignment TextHorizontalAlignment { get; set; }


        /// <summary>
        /// Current selected vertical alignment of the text overlay
        /// </summary>
        [XmlIgnore]
        public VerticalAlignmentWithTranslation SelectedTextVerticalAlignment
        {
            get { return _selectedTextVerticalAlignment; }
            set
            {
                if (_selectedTextVerticalAlignment != value)
                {
                    _selectedTextVerticalAlignment = value;
                    // Same as the text horizontal selection: must be non-null when it changes,
                    // mirrored for XML, saved only by SaveSettings.
                    TextVerticalAlignment = _selectedTextVerticalAlignment.VerticalAlignment;
                    NotifyPropertyChanged("SelectedTextVerticalAlignment");
                }
            }
        }
        /// <summary>
        /// Serialize-able version of SelectedTextVerticalAlignment
        /// </summary>
        public VerticalAlignment TextVerticalAlignment { get; set; }


        /// <summary>
        /// Manual text x offset in the image.
        /// Only needed when this value is beeing calculated manually instead of the predefined alignment value.
        /// </summary>
        public int ManualTextOffsetX
        {
            get { return _manualTextOffsetX; }
            set
            {
                if (value != _manualTextOffsetX)
                {
                    // Saved as given, with no range check, as is the Y offset.
                    _manualTextOffsetX = value;
                    new Settings { ManualTextOffsetX = _manualTextOffsetX }.Save();
                    NotifyPropertyChanged("ManualTextOffsetX");
                }
            }
        }

        /// <summary>
        /// Manual text y offset in the image.
        /// Only needed when this value is beeing calculated manually instead of the predefined alignment value.
        /// </summary>
        public int ManualTextOffsetY
        {
            get { return _manualTextOffsetY; }
            set
            {
                if (value != _manualTextOffsetY)
                {
                    _manualTextOffsetY = value;
                    new Settings { ManualTextOffsetY = _manualTextOffsetY }.Save();
                    NotifyPropertyChanged("ManualTextOffsetY");
                }
            }
        }

        /// <summary>
        /// The text image opacity from 0 to 100
        /// </summary>
        public int TextOpacity
        {
            get { return _textOpacity; }
            set
            {
                if (value != _textOpacity)
                {
                    // Same clamp as WatermarkOpacity: below 0 becomes 0, 100 and above become 100.
                    if (value < 0) { _textOpacity = 0; }
                    else if (value >= 100) { _textOpacity = 100; }
                    else { _textOpacity = value; }
                    new Settings { TextOpacity = _textOpacity }.Save();
                    NotifyPropertyChanged("TextOpacity");
                    // TextOpacityMaskColor depends on this value, so it is notified too.
                    NotifyPropertyChanged("TextOpacityMaskColor");
                }
            }
        }

        /// <summary>
        /// The Opacity mask for the text overlay
        /// </summary>
        [XmlIgnore]
        public System.Windows.Media.Color TextOpacityMaskColor
        {
            get
            {
                // Same mapping as WatermarkOpacityMaskColor: 50 gives 127, 100 gives 254.
                var color = (byte)(TextOpacity * (double)2.55f);
                return System.Windows.Media.Color.FromArgb(color, color, color, color);
            }
        }

        /// <summary>
        /// Loads the text horizontal alignment from settings.
        /// </summary>
        internal void LoadTextHorizontalAlignmentsFromSettings(Settings settings)
        {
            // Entry 0 first, then the entry whose int equals the stored text alignment; the list
            // must not be empty.
            SelectedTextHorizontalAlignment = HorizontalAlignments[0];
            for (var i = 0; i < HorizontalAlignments.Count; i++)
            {
                if (((int)HorizontalAlignments[i].HorizontalAlignment) == settings.TextHorizontalAlignment)
                {
                    SelectedTextHorizontalAlignment = HorizontalAlignments[i];
                    return;
                }
            }
        }

        /// <summary>
        /// Loads the text horizontal alignment from an object.
        /// </summary>
        internal void LoadTextHorizontalAlignmentsFromObject(ImageOptionsViewModel source)
        {
            // Enum lookup against the deserialized object's TextHorizontalAlignment mirror,
            // falling back to entry 0.
            SelectedTextHorizontalAlignment = HorizontalAlignments[0];
            for (var i = 0; i < HorizontalAlignments.Count; i++)
            {
                if (HorizontalAlignments[i].HorizontalAlignment == source.TextHorizontalAlignment)
                {
                    SelectedTextHorizontalAlignment = HorizontalAlignments[i];
                    return;
                }
            }
        }

        /// <summary>
        /// Loads the text vertical alignment from settings.
        /// </summary>
        internal void LoadTextVerticalAlignmentsFromSettings(Settings settings)
        {
            // Entry 0 first, then the entry whose int equals the stored vertical text alignment.
            SelectedTextVerticalAlignment = VerticalAlignments[0];
            for (var i = 0; i < VerticalAlignments.Count; i++)
            {
                if (((int)VerticalAlignments[i].VerticalAlignment) == settings.TextVerticalAlignment)
                {
                    SelectedTextVerticalAlignment = VerticalAlignments[i];
                    return;
                }
            }
        }

        /// <summary>
        /// Loads the text vertical alignment from an object.
        /// </summary>
        internal void LoadTextVerticalAlignmentsFromObject(ImageOptionsViewModel source)
        {
            // Enum lookup against the deserialized object's TextVerticalAlignment mirror, falling
            // back to entry 0.
            SelectedTextVerticalAlignment = VerticalAlignments[0];
            for (var i = 0; i < VerticalAlignments.Count; i++)
            {
                if (VerticalAlignments[i].VerticalAlignment == source.TextVerticalAlignment)
                {
                    SelectedTextVerticalAlignment = VerticalAlignments[i];
                    return;
                }
            }
        }

        /// <summary>
        /// Save all settings manually so they will be loaded on the next application start
        /// </summary>
        internal void SaveSettings()
        {
            // Writes the text style and all four alignment selections in one Settings object,
            // since none of them is saved when it changes. FormattedText and the four selections
            // must be non-null.
            new Settings
            {
                // Only an exact Italic style and an exact Bold weight are saved as true. The WPF
                // color goes back to the stored color channel by channel, the reverse of
                // LoadFromSettings.
                TextOverlayText = FormattedText.Text,
                TextFontFamily = FormattedText.FontFamily,
                TextFontSize = FormattedText.FontSize,
                TextUnderline = FormattedText.Underline,
                TextAlignment = (int)FormattedText.Alignment,
                TextIsItalic = FormattedText.FontStyle == FontStyles.Italic,
                TextIsBold = FormattedText.FontWeight == FontWeights.Bold,
                TextForegroundColor = System.Drawing.Color.FromArgb(FormattedText.ForegroundColor.A, FormattedText.ForegroundColor.R, FormattedText.ForegroundColor.G, FormattedText.ForegroundColor.B),
                WatermarkHorizontalAlignment = (int)SelectedHorizontalAlignment.HorizontalAlignment,
                WatermarkVerticalAlignment = (int)SelectedVerticalAlignment.VerticalAlignment,
                TextHorizontalAlignment = (int)SelectedTextHorizontalAlignment.HorizontalAlignment,
                TextVerticalAlignment = (int)SelectedTextVerticalAlignment.VerticalAlignment
            }.Save();
        }
        #endregion
    }
}
