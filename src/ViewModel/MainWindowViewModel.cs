/*
 * Drives the main window of an image batch tool. It holds the list of loaded images and their
 * selection, the window geometry and the processing options, and exposes them as bindable
 * properties and RelayCommands. Files reach Images through AddFiles, AddFile and Paste, with
 * directories walked recursively; they can be reordered, removed, rotated and sorted here. Process
 * or ShowPreview copies the current option values into a BL.PhotoResizer to convert the whole list
 * or render one temporary preview. Selection is kept twice, as the _imagesSelectedIndex field and
 * as each ImageModel's IsSelected flag; the ImagesSelectedIndex setter keeps the two in step,
 * while several methods write the field directly.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using ImageToPDFLib;
using ImageToPDFLib.MVVM;
using ImageToPDFLib.ViewModel;
using PdfSplitAndMergeWPF.Dialog;
using PdfSplitAndMergeWPF.Misc;
using PdfSplitAndMergeWPF.Model;
using WPFExtensions.Controls;
using Microsoft.Win32;
using ImageToPDFLib.Model;
using Orientation = System.Windows.Controls.Orientation;

namespace PdfSplitAndMergeWPF.ViewModel
{
    /// <summary>
    /// Every change notification here is raised by property name as a string, so a renamed property
    /// must have its NotifyPropertyChanged strings renamed too, or listeners keep reading the old
    /// name.
    /// </summary>
    public class MainWindowViewModel : BaseViewModel
    {
        /// <summary>
        /// Main window geometry, filled from Properties.Settings by
        /// RestoreMainWindowSizeAndPosition and written back by SaveMainWindowSizeAndPosition; when
        /// the stored position is out of range, Left and Top keep their default of 0.
        /// </summary>
        private double _mainWindowWidth;
        private double _mainWindowHeight;
        private double _mainWindowLeft;
        private double _mainWindowTop;
        private WindowState _mainWindowState;
        private Enumerations.EView _currentView;
        private string _fileSizeInfoText;
        private bool _tabHomeSelected;
        private bool _tabFileListViewSelected;
        private bool _controlsEnabled;
        private bool _progressBarIsVisible;
        private double _progressBarValue;
        private double _progressBarMaximum;
        private RelayCommand _commandLoad;
        private RelayCommand _commandSaveMetadata;
        private RelayCommand _commandResetSettingsToDefault;
        private RelayCommand _commandDonate;
        private RelayCommand _commandAbout;
        private RelayCommand _commandGeneratePDF;
        private RelayCommand _commandAddFiles;
        private RelayCommand _commandPaste;
        private RelayCommand _switchWithPreviousPageCommand;
        private RelayCommand _switchWithNextPageCommand;
        private RelayCommand _removeImageCommand;
        private RelayCommand _removeAllImagesCommand;
        private RelayCommand _rotateLeftCommand;
        private RelayCommand _rotateRightCommand;
        private RelayCommand _commandChooseDestinationPath;
        private RelayCommand _commandOpenDestinationPath;
        private RelayCommand _commandChooseWatermarkImage;
        private bool _adjustJpegQuality;
        private string _filename;
        private bool _renameIsChecked;
        /// <summary>
        /// Link opened by Donate; Init picks one of two values depending on whether
        /// App.CurrentLanguage starts with "de".
        /// </summary>
        private string donateLink;
        private Orientation _imageViewOrientation;
        private RelayCommand _commandShowPreview;
        /// <summary>
        /// When true and preview is not null, SelectedImage returns preview instead of the first
        /// flagged list item. ShowPreview sets it after a successful render and HidePreview clears
        /// it; the preview model itself is kept until the next render.
        /// </summary>
        private bool isShowPreview;
        private ImageModel preview;
        /// <summary>
        /// Timer of the latest preview. ShowPreview stops the previous timer before creating a new
        /// one, and the Tick handler stops whichever timer fired, so each timer hides the preview
        /// at most once.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer previewTimer;
        private ZoomControlModes _selectedImageZoomControlMode;
        /// <summary>
        /// Holds the resize, color, watermark, text, format and destination options. Process and
        /// ShowPreview read them when building a resizer, and it loads and saves itself from
        /// settings and XML job files.
        /// </summary>
        public ImageOptionsViewModel ImageOptionsViewModel { get; set; }

        /// <summary>
        /// Like the other plain setters in this class, it stores and notifies only when the value
        /// differs, so writing back the same value raises no event.
        /// </summary>
        public double MainWindowWidth
        {
            get { return this._mainWindowWidth; }
            set
            {
                if (value != this._mainWindowWidth)
                {
                    this._mainWindowWidth = value;
                    this.NotifyPropertyChanged("MainWindowWidth");
                }
            }
        }

        public double MainWindowHeight
        {
            get { return this._mainWindowHeight; }
            set
            {
                if (value != this._mainWindowHeight)
                {
                    this._mainWindowHeight = value;
                    this.NotifyPropertyChanged("MainWindowHeight");
                }
            }
        }

        public double MainWindowLeft
        {
            get { return this._mainWindowLeft; }
            set
            {
                if (value != this._mainWindowLeft)
                {
                    this._mainWindowLeft = value;
                    this.NotifyPropertyChanged("MainWindowLeft");
                }
            }
        }

        public double MainWindowTop
        {
            get { return this._mainWindowTop; }
            set
            {
                if (value != this._mainWindowTop)
                {
                    this._mainWindowTop = value;
                    this.NotifyPropertyChanged("MainWindowTop");
                }
            }
        }

        public WindowState MainWindowState
        {
            get { return this._mainWindowState; }
            set
            {
                if (value != this._mainWindowState)
                {
                    this._mainWindowState = value;
                    this.NotifyPropertyChanged("MainWindowState");
                }
            }
        }


        /// <summary>
        /// ImageOptionsViewModel must be created before Init runs, because Init loads settings into
        /// it and assigns its SelectedImageFileFormat.
        /// </summary>
        public MainWindowViewModel()
        {
            ImageOptionsViewModel = new ImageOptionsViewModel();
            Init();

        }

        /// <summary>
        /// Reads the persisted options in a fixed order: window geometry, image options, the JPEG
        /// quality flag, rotation, the filename pattern, then the format and filter lists. Many
        /// properties assigned here save to Properties.Settings in their setters, so any assigned
        /// value that differs from the field's default is written straight back to the settings it
        /// came from.
        /// </summary>
        private void Init()
        {
            this.MainWindowTitle = Resources.Strings.ApplicationName;
            this.ParentHandle = IntPtr.Zero;
            // Images must exist before any selection or hint property is read, since
            // ImagesSelectedIndex, HintLabelIsVisible and RefreshFilenamePreview all index or
            // count it.
            this.Images = new SafeObservable<ImageModel>();

            this.CurrentView = Enumerations.EView.PageView;
            // One settings instance serves all reads below; the window geometry is read through a
            // separate instance inside RestoreMainWindowSizeAndPosition.
            Properties.Settings settings = new Properties.Settings();

            this.RestoreMainWindowSizeAndPosition();

            ImageOptionsViewModel.LoadFromSettings(settings);
            this.AdjustJpegQuality = settings.AdjustJpegQuality;
            
            RotationAngle = settings.RotationAngle;
            RotationIsChecked = settings.RotationIsChecked;
            // Stored rotation numbers map 0 to Rotate90, 1 to Rotate180, 2 to Rotate270 and 3 to
            // RotateFree; any other stored number, for instance 7, falls back to Rotate90.
            switch (settings.RotationType)
            {
                case 0:
                    RotationType = Enum.RotationType.Rotate90;
                    break;
                case 1:
                    RotationType = Enum.RotationType.Rotate180;
                    break;
                case 2:
                    RotationType = Enum.RotationType.Rotate270;
                    break;
                case 3:
                    RotationType = Enum.RotationType.RotateFree;
                    break;
                default:
                    RotationType = Enum.RotationType.Rotate90;
                    break;
            }

            // The progress bar starts hidden at 0, with a maximum of 100.
            this.ProgressBarValue = 0.0;
            this.ProgressBarIsVisible = false;
            this.ProgressBarMaximum = 100;
            // The Filename setter saves the pattern and calls RefreshFilenamePreview; with the
            // selection still at -1, the preview text comes out empty.
            Filename = settings.Filename;
            RenameIsChecked = settings.Rename;

            // Raised so that listeners re-read the selection-dependent values, which at this point
            // are -1, empty or null.
            this.NotifyPropertyChanged("ImagesSelectedIndex");
            this.NotifyPropertyChanged("SelectedImages");
            this.NotifyPropertyChanged("SelectedImage");
            this.NotifyPropertyChanged("CanShowPreview");
            // ImageViewOrientation raises no change notification, so this value is only seen by
            // readers that query it after construction.
            ImageViewOrientation = Orientation.Horizontal;

            // Both links start with their default values and are replaced as a pair when the UI
            // language starts with "de", for example "de-DE" or "de-AT".
            WebLink = "www.imageresizer.example";
            donateLink = "https://www.paypal.com/cgi-bin/webscr?cmd=_s-xclick&hosted_button_id=YOUR_BUTTON_ID";
            if (App.CurrentLanguage.StartsWith("de"))
            {
                WebLink = "www.imageresizer-de.example";
                donateLink = "https://www.paypal.com/cgi-bin/webscr?cmd=_s-xclick&hosted_button_id=YOUR_BUTTON_ID_DE";
            }

            // The order of this list matters, because Load and ResetSettingsToDefault pick entries
            // by position: JPEG at 0, PNG at 1, BMP at 2 and GIF at 3.
            this.ImageFileFormats = new System.Collections.ObjectModel.ObservableCollection<ImageFileFormatWithTranslation>();
            this.ImageFileFormats.Add(new ImageFileFormatWithTranslation(Enum.ImageFileFormat.JPEG, "JPEG Format"));
            this.ImageFileFormats.Add(new ImageFileFormatWithTranslation(Enum.ImageFileFormat.PNG, "PNG Format"));
            this.ImageFileFormats.Add(new ImageFileFormatWithTranslation(Enum.ImageFileFormat.BMP, "BMP Format"));
            this.ImageFileFormats.Add(new ImageFileFormatWithTranslation(Enum.ImageFileFormat.GIF, "GIF Format"));
            // JPEG is the fallback. The loop then replaces it with the entry whose format number
            // equals the stored setting and stops at the first match, so an unknown stored number
            // leaves JPEG selected.
            this.ImageOptionsViewModel.SelectedImageFileFormat = this.ImageFileFormats[0];
            for (int i = 0; i < this.ImageFileFormats.Count; i++)
            {
                if ((int)this.ImageFileFormats[i].ImageFileFormat == settings.ImageFileFormat)
                {
                    this.ImageOptionsViewModel.SelectedImageFileFormat = this.ImageFileFormats[i];
                    break;
                }
            }
            // Filters are built last, after the format list; SelectedFilter saves the chosen
            // filter back to settings in its setter.
            this.InitFilters(settings);
        }

        /// <summary>
        /// Size and state are taken as stored. The position is restored only when both stored
        /// coordinates lie within -10000 to 10000, and it is then pulled back onto the primary
        /// screen. Any exception falls back to a normal 1200 by 700 window at 0,0, and the error is
        /// logged.
        /// </summary>
        private void RestoreMainWindowSizeAndPosition()
        {
            Properties.Settings settings = new Properties.Settings();
            try
            {
                this.MainWindowWidth = settings.MainWindowWidth;
                this.MainWindowHeight = settings.MainWindowHeight;
                // The stored number follows WindowState's own values, 0 Normal, 1 Minimized and 2
                // Maximized; any other number gives Normal.
                switch (settings.MainWindowState)
                {
                    case 0:
                        this.MainWindowState = WindowState.Normal;
                        break;
                    case 1:
                        this.MainWindowState = WindowState.Minimized;
                        break;
                    case 2:
                        this.MainWindowState = WindowState.Maximized;
                        break;
                    default:
                        this.MainWindowState = WindowState.Normal;
                        break;
                }

                if (settings.MainWindowLeft >= -10000
                    && settings.MainWindowLeft <= 10000
                    && settings.MainWindowTop >= -10000
                    && settings.MainWindowTop <= 10000)
                {
                    this.MainWindowLeft = settings.MainWindowLeft;
                    this.MainWindowTop = settings.MainWindowTop;

                    // Only the primary screen is measured. A window stored further right than the
                    // primary screen's width allows is moved back onto it.
                    double screenWidth = SystemParameters.PrimaryScreenWidth;
                    double screenHeight = SystemParameters.PrimaryScreenHeight;

                    // Right and bottom edges are clamped first and left and top second, so the
                    // top-left corner wins when the window is larger than the screen. Example:
                    // width 1200, stored left 1500 and screen width 1920 give 1500 + 1200 > 1920,
                    // so left becomes 720; with width 2000 it would become -80, and the check
                    // below turns that into 0.
                    if (MainWindowLeft + this.MainWindowWidth > screenWidth)
                    {
                        MainWindowLeft = screenWidth - MainWindowWidth;
                    }
                    if (MainWindowTop + this.MainWindowHeight > screenHeight)
                    {
                        MainWindowTop = screenHeight - MainWindowHeight;
                    }
                    if (MainWindowLeft < 0)
                    {
                        MainWindowLeft = 0;
                    }
                    if (MainWindowTop < 0)
                    {
                        MainWindowTop = 0;
                    }
                }
            }
            catch (Exception ex)
            {
                // The fallback values below replace whatever was assigned before the exception,
                // including a size that was read correctly.
                NLogger.Instance.Log("An error occured while restoring window size and position: " + ex.Message, LogType.Error);
                NLogger.Instance.Log(ex.StackTrace, LogType.Debug);

                this.MainWindowLeft = 0;
                this.MainWindowTop = 0;
                this.MainWindowState = WindowState.Normal;
                this.MainWindowHeight = 700;
                this.MainWindowWidth = 1200;
            }
        }

        /// <summary>
        /// Saves the size and the position of the main window to the application settings.
        /// </summary>
        
        internal void SaveMainWindowSizeAndPosition()
        {
            // The window state is stored as its WindowState number (0 Normal, 1 Minimized, 2
            // Maximized), which is the mapping RestoreMainWindowSizeAndPosition reads back.
            Properties.Settings settings = new Properties.Settings
            {
                MainWindowWidth = this.MainWindowWidth,
                MainWindowHeight = this.MainWindowHeight,
                MainWindowState = (int)this.MainWindowState,
                MainWindowLeft = this.MainWindowLeft,
                MainWindowTop = this.MainWindowTop
            };
            settings.Save(); 
        }

        /// <summary>
        /// Builds the resize filter list in a fixed order with Bicubic first, then selects the
        /// entry whose FREE_IMAGE_FILTER number equals the stored setting, keeping Bicubic when
        /// nothing matches.
        /// </summary>
        private void InitFilters(Properties.Settings settings)
        {
            this.Filter = new System.Collections.ObjectModel.ObservableCollection<FilterWithTranslation>();
            this.Filter.Add(new FilterWithTranslation(FreeImageAPI.FREE_IMAGE_FILTER.FILTER_BICUBIC, "Bicubic (Default)"));
            this.Filter.Add(new FilterWithTranslation(FreeImageAPI.FREE_IMAGE_FILTER.FILTER_BILINEAR, "Bilinear"));
            this.Filter.Add(new FilterWithTranslation(FreeImageAPI.FREE_IMAGE_FILTER.FILTER_BOX, "Box"));
            this.Filter.Add(new FilterWithTranslation(FreeImageAPI.FREE_IMAGE_FILTER.FILTER_BSPLINE, "B-Spline"));
            this.Filter.Add(new FilterWithTranslation(FreeImageAPI.FREE_IMAGE_FILTER.FILTER_CATMULLROM, "Catmull-Rom"));
            this.Filter.Add(new FilterWithTranslation(FreeImageAPI.FREE_IMAGE_FILTER.FILTER_LANCZOS3, "Lanczos3"));
            
            // Assigning SelectedFilter saves the filter to settings each time. During start-up the
            // Bicubic fallback may therefore be saved first, and the stored filter saved again
            // once the loop finds it; a stored Bicubic matches the same object and is not saved
            // twice.
            this.SelectedFilter = this.Filter[0];
            for (int i = 0; i < this.Filter.Count; i++)
            {
                if ((int)this.Filter[i].Filter == settings.Filter)
                {
                    this.SelectedFilter = this.Filter[i];
                    break;
                }
            }
        }

        /// <summary>
        /// Changing the view clears FileSizeInfoText and raises every view-dependent name,
        /// including tab and hint flags that are computed elsewhere; setting the same view again
        /// does nothing.
        /// </summary>
        public Enumerations.EView CurrentView
        {
            get { return this._currentView; }
            set
            {
                if (value != this._currentView)
                {
                    this._currentView = value;
                    this.FileSizeInfoText = string.Empty;
                    this.NotifyPropertyChanged("CurrentView");
                    this.NotifyPropertyChanged("CurrentViewIsImageView");
                    this.NotifyPropertyChanged("CurrentViewIsPDFOptions");
                    this.NotifyPropertyChanged("TabPDFOptionsSelected");
                    this.NotifyPropertyChanged("TabPageNumberingSelected");
                    this.NotifyPropertyChanged("TabHomeSelected");
                    this.NotifyPropertyChanged("TabFileListViewSelected");
                    this.NotifyPropertyChanged("TabPageLayoutSelected");
                    this.NotifyPropertyChanged("HintLabelIsVisible");
                    this.NotifyPropertyChanged("CanOptimizeFileSize");
                    this.NotifyPropertyChanged("CanCancelOptimization");
                }
            }
        }

        public string MainWindowTitle { get; set; }

        public string FileSizeInfoText
        {
            get { return this._fileSizeInfoText; }
            set
            {
                if (value != this._fileSizeInfoText)
                {
                    this._fileSizeInfoText = value;
                    this.NotifyPropertyChanged("FileSizeInfoText");
                }
            }
        }

        /// <summary>
        /// Setting false has no effect; only true switches the view, so unchecking from the view
        /// never changes CurrentView.
        /// </summary>
        public bool CurrentViewIsImageView
        {
            get { return CurrentView == Enumerations.EView.ImageView; }
            set
            {
                if (value && !CurrentViewIsImageView)
                {
                    CurrentView = Enumerations.EView.ImageView;
                }
            }
        }

        /// <summary>
        /// Selecting the home tab switches to ImageView. Deselecting it only stores false and
        /// leaves CurrentView as it is, so another tab's setter has to pick the next view.
        /// </summary>
        public bool TabHomeSelected
        {
            get { return this._tabHomeSelected; }
            set
            {
                if (value != this._tabHomeSelected)
                {
                    this._tabHomeSelected = value;
                    if (value)
                    {
                        this.CurrentView = Enumerations.EView.ImageView;
                    }
                    this.NotifyPropertyChanged("TabHomeSelected");
                }
            }
        }

        /// <summary>
        /// Same rule as TabHomeSelected, with FileListView as the target view.
        /// </summary>
        public bool TabFileListViewSelected
        {
            get { return this._tabFileListViewSelected; }
            set
            {
                if (value != this._tabFileListViewSelected)
                {
                    this._tabFileListViewSelected = value;
                    if (value)
                    {
                        this.CurrentView = Enumerations.EView.FileListView;
                    }
                    this.NotifyPropertyChanged("TabFileListViewSelected");
                }
            }
        }

        public bool ControlsEnabled
        {
            get { return this._controlsEnabled; }
            set
            {
                if (value != this._controlsEnabled)
                {
                    this._controlsEnabled = value;
                    this.NotifyPropertyChanged("ControlsEnabled");
                }
            }
        }

        /// <summary>
        /// Computed from Images and CurrentView with no backing field. It only updates where
        /// HintLabelIsVisible is raised by name: in CurrentView, AddFile, RemoveImage and
        /// AskRemoveAllImages.
        /// </summary>
        public bool HintLabelIsVisible
        {
            get
            {
                return Images.Count == 0 && (CurrentViewIsImageView || CurrentView == Enumerations.EView.FileListView);
            }
        }

        public bool ProgressBarIsVisible
        {
            get { return this._progressBarIsVisible; }
            set
            {
                if (value != this._progressBarIsVisible)
                {
                    this._progressBarIsVisible = value;
                    this.NotifyPropertyChanged("ProgressBarIsVisible");
                }
            }
        }

        public double ProgressBarValue
        {
            get { return this._progressBarValue; }
            set
            {
                if (value != this._progressBarValue)
                {
                    this._progressBarValue = value;
                    this.NotifyPropertyChanged("ProgressBarValue");
                }
            }
        }

        public double ProgressBarMaximum
        {
            get { return this._progressBarMaximum; }
            set
            {
                if (value != this._progressBarMaximum)
                {
                    this._progressBarMaximum = value;
                    this.NotifyPropertyChanged("ProgressBarMaximum");
                }
            }
        }

        /// <summary>
        /// -1 means no image is selected. Several methods write this field directly to skip the
        /// side effects of the ImagesSelectedIndex setter.
        /// </summary>
        private int _imagesSelectedIndex = -1;
        /// <summary>
        /// Changing the index moves the IsSelected flag from the old item to the new one, but only
        /// those two items are touched; other items flagged through ChangeIsSelectedProperty keep
        /// their flags. Example: going from 2 to 5 clears Images[2].IsSelected and sets
        /// Images[5].IsSelected; going to -1 only clears the old item.
        /// </summary>
        public int ImagesSelectedIndex
        {
            get { return this._imagesSelectedIndex; }
            set
            {
                if (value != this._imagesSelectedIndex)
                {
                    // Any visible preview is dropped first, so SelectedImage returns the newly
                    // selected item when it is re-read below.
                    this.HidePreview();
                    // Both indices are range-checked, because the stored index may point past the
                    // end after items were removed.
                    if (this._imagesSelectedIndex >= 0 && this._imagesSelectedIndex < this.Images.Count)
                    {
                        Images[this._imagesSelectedIndex].IsSelected = false;
                    }

                    this._imagesSelectedIndex = value;
                    if (this._imagesSelectedIndex >= 0 && this._imagesSelectedIndex < this.Images.Count)
                    {                         
                        Images[this._imagesSelectedIndex].IsSelected = true;
                    }
                    // Setting Custom first guarantees that Fill is a change, since the setter
                    // ignores equal values. Without it, a selection change while already in Fill
                    // mode would raise no SelectedImageZoomControlMode notification.
                    this.SelectedImageZoomControlMode = WPFExtensions.Controls.ZoomControlModes.Custom;
                    this.SelectedImageZoomControlMode = WPFExtensions.Controls.ZoomControlModes.Fill;
                    // The filename preview depends on the selected item's name, size and position,
                    // so it is rebuilt before the notifications go out.
                    RefreshFilenamePreview();
                    this.NotifyPropertyChanged("ImagesSelectedIndex");
                    this.NotifyPropertyChanged("SelectedImages");
                    this.NotifyPropertyChanged("SelectedImage");
                    this.NotifyPropertyChanged("CanShowPreview");
                }
            }
        }

        private bool generatePreview = true;
        /// <summary>
        /// Loaded images in output order. The position in this list gives the 1-based number used
        /// by RefreshFilenamePreview and the order handed to ProcessAsync.
        /// </summary>
        public SafeObservable<ImageModel> Images { get; set; }
        #region CommandLoad
        /// <summary>
        /// Like every command here, it is created on first read and cached, so all readers share
        /// one RelayCommand. The second lambda is its can-execute test and reads the Can property
        /// each time it is asked.
        /// </summary>
        public ICommand CommandLoad
        {
            get
            {
                if (this._commandLoad == null)
                {
                    this._commandLoad = new RelayCommand(param => this.Load(), param => this.CanLoad);
                }

                return this._commandLoad;
            }
        }

        /// <summary>
        /// Loads a job file of options chosen in an open dialog; a cancelled dialog leaves
        /// everything unchanged. LoadFromFile replaces the option values, including
        /// SelectedImageFileFormat.
        /// </summary>
        private void Load()
        {
            
            Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog();
            dialog.AddExtension = true;
            dialog.DefaultExt = "xml";
            dialog.Filter = PdfSplitAndMergeWPF.Resources.Strings.JobFiles + "|*.xml";
            Nullable<bool> dialogResult = dialog.ShowDialog();
            if (dialogResult.HasValue)
            {
                if (dialogResult.Value == true)
                {
                    this.ImageOptionsViewModel.LoadFromFile(dialog.FileName);

                    // After loading, the selected format is replaced by the entry of
                    // ImageFileFormats at the position Init gave that format, so the selection is
                    // one of the list's own objects. An unlisted format keeps the loaded object.
                    switch(ImageOptionsViewModel.SelectedImageFileFormat.ImageFileFormat)
                    {
                        case Enum.ImageFileFormat.JPEG:
                            this.ImageOptionsViewModel.SelectedImageFileFormat = this.ImageFileFormats[0];
                            break;
                        case Enum.ImageFileFormat.PNG:
                            this.ImageOptionsViewModel.SelectedImageFileFormat = this.ImageFileFormats[1];
                            break;
                        case Enum.ImageFileFormat.BMP:
                            this.ImageOptionsViewModel.SelectedImageFileFormat = this.ImageFileFormats[2];
                            break;
                        case Enum.ImageFileFormat.GIF:
                            this.ImageOptionsViewModel.SelectedImageFileFormat = this.ImageFileFormats[3];
                            break;
                        default: break;
                    }
                }
            }
        }

        /// <summary>
        /// Always true, like the other constant Can properties in this class, so these commands are
        /// never disabled by their can-execute test.
        /// </summary>
        public bool CanLoad
        {
            get
            {
                return true;
            }
        }
        #endregion CommandLoad
        #region CommandSaveMetadata
        public ICommand CommandSave
        {
            get
            {
                if (this._commandSaveMetadata == null)
                {
                    this._commandSaveMetadata = new RelayCommand(param => this.AskSave(), param => this.CanSaveMetadata);
                }

                return this._commandSaveMetadata;
            }
        }

        /// <summary>
        /// Writes the current options to an XML job file chosen in a save dialog. The dialog adds
        /// the .xml extension when the user types none, and nothing is written on cancel.
        /// </summary>
        private void AskSave()
        {
            Microsoft.Win32.SaveFileDialog dialog = new Microsoft.Win32.SaveFileDialog();
            dialog.AddExtension = true;
            dialog.DefaultExt = "xml";
            dialog.Filter = PdfSplitAndMergeWPF.Resources.Strings.JobFiles + "|*.xml";
            Nullable<bool> dialogResult = dialog.ShowDialog();
            if (dialogResult.HasValue)
            {
                if (dialogResult.Value == true)
                {
                    string filename = dialog.FileName;
                    this.ImageOptionsViewModel.SaveToFile(filename);
                }
            }
        }

        public bool CanSaveMetadata
        {
            get
            {
                return true;
            }
        }
        #endregion CommandSaveMetadata
        #region CommandResetSettingsToDefault
        public ICommand CommandResetSettingsToDefault
        {
            get
            {
                if (this._commandResetSettingsToDefault == null)
                {
                    this._commandResetSettingsToDefault = new RelayCommand(param => this.ResetSettingsToDefault(), param => this.CanResetSettingsToDefault);
                }

                return this._commandResetSettingsToDefault;
            }
        }

        public bool CanResetSettingsToDefault
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Resets the shared default settings and reapplies them through the property setters,
        /// several of which save again through their own settings instances. Rotation type and
        /// filter are set directly to Rotate90 and the first filter (Bicubic) rather than read from
        /// the defaults.
        /// </summary>
        public void ResetSettingsToDefault()
        {
            PdfSplitAndMergeWPF.Properties.Settings.Default.Reset();
            
            this.AdjustJpegQuality = PdfSplitAndMergeWPF.Properties.Settings.Default.AdjustJpegQuality;            
            this.ImageOptionsViewModel.LoadFromSettings(PdfSplitAndMergeWPF.Properties.Settings.Default);

            
            this.RotationAngle = PdfSplitAndMergeWPF.Properties.Settings.Default.RotationAngle;
            this.RotationIsChecked = PdfSplitAndMergeWPF.Properties.Settings.Default.RotationIsChecked;
            RotationType = Enum.RotationType.Rotate90;

            // The stored format number is used directly as a position in ImageFileFormats.
            this.ImageOptionsViewModel.SelectedImageFileFormat = ImageFileFormats[PdfSplitAndMergeWPF.Properties.Settings.Default.ImageFileFormat];
            Filename = PdfSplitAndMergeWPF.Properties.Settings.Default.Filename;
            RenameIsChecked = PdfSplitAndMergeWPF.Properties.Settings.Default.Rename;
            SelectedFilter = Filter[0];

            // PNG compression goes back to the first entry of the options' own compression list.
            this.ImageOptionsViewModel.SelectedPngCompression = this.ImageOptionsViewModel.PngCompressions[0];
            
            // Same selection notifications as at the end of Init, although the selection itself
            // does not change here.
            this.NotifyPropertyChanged("ImagesSelectedIndex");
            this.NotifyPropertyChanged("SelectedImages");
            this.NotifyPropertyChanged("SelectedImage");
            this.NotifyPropertyChanged("CanShowPreview");
        }
        #endregion CommandResetSettingsToDefault
        #region CommandDonate
        public ICommand CommandDonate
        {
            get
            {
                if (this._commandDonate == null)
                {
                    this._commandDonate = new RelayCommand(param => this.Donate(), param => this.CanDonate);
                }

                return this._commandDonate;
            }
        }

        public bool CanDonate
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// First tries the shell's default handler for the link, then a browser executable under
        /// the user's local application data folder with the link as its argument. A warning is
        /// shown only if both attempts throw, and no error is logged.
        /// </summary>
        public void Donate()
        {
            try
            {
                System.Diagnostics.Process.Start(this.donateLink);
            }
            catch (Exception)
            {
                try
                {
                    // %userprofile% is expanded at call time, so the path follows the current
                    // user's profile folder.
                    string chromePath = Environment.ExpandEnvironmentVariables(@"%userprofile%\AppData\Local\Google\Chrome\Application\chrome.exe");
                    System.Diagnostics.Process.Start(chromePath, this.donateLink);
                }
                catch (Exception)
                {
                    MessageBox.Show(PdfSplitAndMergeWPF.Resources.Strings.ErrorOpeningLink, PdfSplitAndMergeWPF.Resources.Strings.Error, MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
        }
        #endregion CommandDonate
        #region CommandAbout
        public ICommand CommandAbout
        {
            get
            {
                if (this._commandAbout == null)
                {
                    this._commandAbout = new RelayCommand(param => this.About(), param => this.CanAbout);
                }

                return this._commandAbout;
            }
        }

        public bool CanAbout
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Shown modally with the main window as its owner, so the call returns only when the box
        /// is closed.
        /// </summary>
        public void About()
        {
            AboutBox about = new AboutBox();
            about.Owner = System.Windows.Application.Current.MainWindow;
            about.ShowDialog();
        }
        #endregion CommandAbout
        #region CommandGeneratePDF
        public ICommand CommandGeneratePDF
        {
            get
            {
                if (this._commandGeneratePDF == null)
                {
                    this._commandGeneratePDF = new RelayCommand(param => this.Process(), param => this.CanGeneratePDF);
                }

                return this._commandGeneratePDF;
            }
        }

        /// <summary>
        /// Converts every image in Images into DestinationPath. Each option is passed only when its
        /// group switch is on; otherwise a neutral value is used: width and height 0, resolution
        /// 100 percent, brightness and contrast 0, gamma 1, no rotation and no flips. ShowPreview
        /// builds the same resizer for one image, so the two mappings must be kept in step for the
        /// preview to match the output.
        /// </summary>
        private void Process()
        {
            double rotationAngle = 0;
            // Rotation applies only when both the rotate/flip group and the rotation box are on.
            // Example: Rotate180 gives 180 and RotateFree with RotationAngle 45 gives 45; with
            // either switch off, the angle stays 0.
            if(this.ImageOptionsViewModel.RotateFlip && RotationIsChecked)
            {
                switch(RotationType)
                {
                    case Enum.RotationType.Rotate90: rotationAngle = 90; break;
                    case Enum.RotationType.Rotate180: rotationAngle = 180; break;
                    case Enum.RotationType.Rotate270: rotationAngle = 270; break;
                    case Enum.RotationType.RotateFree: rotationAngle = RotationAngle; break;
                    default: break;
                }
            }

            // Example: with Resize on, NewWidthIsChecked on at 800 and NewHeightIsChecked off, the
            // resizer gets width 800 and height 0. The rename pattern is passed only when
            // RenameIsChecked is set, and null otherwise.
            BL.PhotoResizer resizer = new BL.PhotoResizer(SelectedFilter.Filter,
                                                    this.ImageOptionsViewModel.KeepExifData,
                                                    RenameIsChecked ? Filename : null,
                                                    (this.ImageOptionsViewModel.Resize && this.ImageOptionsViewModel.NewWidthIsChecked ? this.ImageOptionsViewModel.NewWidth : 0),
                                                    (this.ImageOptionsViewModel.Resize && this.ImageOptionsViewModel.NewHeightIsChecked ? this.ImageOptionsViewModel.NewHeight : 0))
                                                    {
                                                        // Rotate and flip
                                                        RotationAngle = rotationAngle,
                                                        FlipHorizontal = this.ImageOptionsViewModel.RotateFlip ? this.ImageOptionsViewModel.FlipHorizontal : false,
                                                        FlipVertical = this.ImageOptionsViewModel.RotateFlip ? this.ImageOptionsViewModel.FlipVertical : false,
                        
                                                        // Resizing
                                                        OnlyResizeIfSmaller = this.ImageOptionsViewModel.OnlyResizeIfSmaller,

                                                        // JPEG Quality
                                                        Quality = this.ImageOptionsViewModel.JpegQuality,

                                                        // PNG Compression
                                                        PngCompression = this.ImageOptionsViewModel.SelectedPngCompression.PngCompression,

                                                        // Resolution
                                                        NewResolutionPercent = (this.ImageOptionsViewModel.Resize && this.ImageOptionsViewModel.NewResolutionPercentIsChecked ? this.ImageOptionsViewModel.NewResolutionPercent : 100),

                                                        // Colors
                                                        Brightness = (this.ImageOptionsViewModel.AdjustColors ? this.ImageOptionsViewModel.Brightness : 0),
                                                        Contrast = (this.ImageOptionsViewModel.AdjustColors ? this.ImageOptionsViewModel.Contrast : 0),
                                                        Gamma = (this.ImageOptionsViewModel.AdjustColors ? this.ImageOptionsViewModel.Gamma : 1),

                                                        // Watermark
                                                        ApplyWatermark = this.ImageOptionsViewModel.ApplyWatermark,
                                                        HorizontalAlignment = this.ImageOptionsViewModel.SelectedHorizontalAlignment.HorizontalAlignment,
                                                        VerticalAlignment = this.ImageOptionsViewModel.SelectedVerticalAlignment.VerticalAlignment,
                                                        WatermarkImage = this.ImageOptionsViewModel.WatermarkImage,
                                                        WatermarkManualOffsetX = this.ImageOptionsViewModel.ManualWatermarkOffsetX,
                                                        WatermarkManualOffsetY = this.ImageOptionsViewModel.ManualWatermarkOffsetY,
                                                        WatermarkOpacity = this.ImageOptionsViewModel.WatermarkOpacity,
                                                        WatermarkSize = this.ImageOptionsViewModel.WatermarkSize
                                                    };

            // A missing destination folder is created here; if creation fails with an I/O or
            // access error, nothing is processed.
            if (!Directory.Exists(this.ImageOptionsViewModel.DestinationPath))
            {
                try
                {
                    Directory.CreateDirectory(this.ImageOptionsViewModel.DestinationPath);
                }
                catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
                {
                    // The DestinationPath getter has already logged and shown this error, and
                    // nothing can be written there.
                    return;
                }
            }

            // Text is applied only when it is enabled and FormattedText holds non-empty text;
            // otherwise the resizer's text properties are left unset.
            if (this.ImageOptionsViewModel.ApplyText
                && this.ImageOptionsViewModel.FormattedText != null
                && !String.IsNullOrEmpty(this.ImageOptionsViewModel.FormattedText.Text))
            {
                resizer.ApplyText = true;
                
                resizer.TextHorizontalAlignment = this.ImageOptionsViewModel.SelectedTextHorizontalAlignment.HorizontalAlignment;
                resizer.TextVerticalAlignment = this.ImageOptionsViewModel.SelectedTextVerticalAlignment.VerticalAlignment;
                resizer.TextImage = null;
                resizer.TextManualOffsetX = this.ImageOptionsViewModel.ManualTextOffsetX;
                resizer.TextManualOffsetY = this.ImageOptionsViewModel.ManualTextOffsetY;
                resizer.TextOpacity = this.ImageOptionsViewModel.TextOpacity;
                resizer.FormattedText = this.ImageOptionsViewModel.FormattedText;
            }

            // The whole Images collection is passed together with the destination, the overwrite
            // flag and the selected output format.
            resizer.ProcessAsync(Images, this.ImageOptionsViewModel.DestinationPath, this.ImageOptionsViewModel.OverwriteExistingFiles, this.ImageOptionsViewModel.SelectedImageFileFormat.ImageFileFormat);
        }

        /// <summary>
        /// Enabled only with a non-empty destination and at least one image; whether the folder
        /// exists is handled in Process.
        /// </summary>
        public bool CanGeneratePDF
        {
            get
            {
                return (!String.IsNullOrEmpty(this.ImageOptionsViewModel.DestinationPath) && this.Images.Count > 0); 
            }
        }
        #endregion CommandGeneratePDF
        #region CommandAddFiles

        public ICommand CommandAddFiles
        {
            get
            {
                if (this._commandAddFiles == null)
                {
                    this._commandAddFiles = new RelayCommand(param => this.AddFiles(), param => this.CanAddFiles);
                }

                return this._commandAddFiles;
            }
        }

        public bool CanAddFiles
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Lets the user pick several image files and adds them with messages on, so each
        /// unsupported file shows a warning. The dialog filter lists jpg, jpeg, bmp, gif, tif, tiff
        /// and png, but AddFile still checks each file with ImageUtilities.CheckFileFormat.
        /// </summary>
        public void AddFiles()
        {
            if(CanAddFiles)
            { 
                OpenFileDialog dialog = new OpenFileDialog();
                dialog.Multiselect = true;
                dialog.Filter = "Image files|*.jpg;*.jpeg;*.bmp;*.gif;*.tif;*.tiff;*.png";
                Nullable<bool> dialogResult = dialog.ShowDialog();
                if (dialogResult.HasValue)
                {
                    if (dialogResult.Value == true)
                    {
                        this.AddFiles(dialog.FileNames, false);
                    }
                }
            }
        }

        /// <summary>
        /// Adds the entries in the given order, each a file or a directory. silentMode decides
        /// whether unsupported files show a message; directory contents are always added silently.
        /// </summary>
        public void AddFiles(string[] files, bool silentMode)
        {
            foreach(string file in files)
            {
                this.AddFile(file, silentMode);
            }
        }
        #endregion CommandAddFiles
        #region CommandPaste
        /// <summary>
        /// Clipboard contents change without any notification here, so callers raise CanPaste
        /// through this method when the paste state should be re-read.
        /// </summary>
        public void RefreshCanPaste()
        {
            this.NotifyPropertyChanged("CanPaste");
        }

        public ICommand CommandPaste
        {
            get
            {
                if (this._commandPaste == null)
                {
                    this._commandPaste = new RelayCommand(param => this.Paste(), param => this.CanPaste);
                }

                return this._commandPaste;
            }
        }

        /// <summary>
        /// Clipboard access can throw, for example while another process holds the clipboard; any
        /// exception counts as nothing to paste.
        /// </summary>
        public bool CanPaste
        {
            get
            {
                bool canPaste = false;
                try
                {
                    canPaste = Clipboard.ContainsFileDropList();
                }
                catch(Exception)
                { }
                return canPaste;
            }
        }

        /// <summary>
        /// Pastes files copied in the shell. The file drop list is read as string[] and added with
        /// messages on, so folders are walked and unsupported files are reported. Errors are logged
        /// and shown.
        /// </summary>
        public void Paste()
        {
            try
            {
                if (this.CanPaste)
                {
                    // The clipboard is checked again inside the try block, since its content can
                    // change between the two reads.
                    if (Clipboard.ContainsFileDropList())
                    {
                        string[] files = (string[])Clipboard.GetData(DataFormats.FileDrop);
                        this.AddFiles(files, false);
                    }
                }
            }
            catch (Exception ex)
            {
                NLogger.Instance.Log("An error occured: " + ex.Message, LogType.Error);
                NLogger.Instance.Log(ex.StackTrace, LogType.Debug);
                MessageBox.Show(PdfSplitAndMergeWPF.Resources.Strings.ErrorOccured + ": " + ex.Message, PdfSplitAndMergeWPF.Resources.Strings.Error, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        #endregion CommandPaste

        public ICommand SwitchWithPreviousPageCommand
        {
            get
            {
                if (this._switchWithPreviousPageCommand == null)
                {
                    this._switchWithPreviousPageCommand = new RelayCommand(param => this.SwitchWithPreviousPage(), param => this.CanSwitchWithPreviousPage);
                }

                return this._switchWithPreviousPageCommand;
            }
        }

        /// <summary>
        /// True for any index from 1 upward; -1 and 0 both give false.
        /// </summary>
        public bool CanSwitchWithPreviousPage
        {
            get
            {
              
                    return ImagesSelectedIndex > 0;
              
            }
        }

        /// <summary>
        /// Swaps the selected image with the one before it by removing and reinserting it. Example:
        /// with 5 images and index 3, the item at 3 moves to 2, the former item at 2 moves to 3,
        /// and the index becomes 2.
        /// </summary>
        public void SwitchWithPreviousPage()
        {
            try
            {
                if (CanSwitchWithPreviousPage)
                {
                    int idx = ImagesSelectedIndex;

                    ImageModel page = Images[idx];
                    
                    Images.RemoveAt(idx);
                    Images.Insert(idx-1, page);
                    NotifyPropertyChanged("Files");

                    // The field is written directly because the moved item keeps its IsSelected
                    // flag. Going through the setter would also hide a visible preview and reset
                    // the zoom.
                    this._imagesSelectedIndex = idx-1;
                    RefreshFilenamePreview();
                    this.NotifyPropertyChanged("ImagesSelectedIndex");
                    this.NotifyPropertyChanged("SelectedImages");
                    this.NotifyPropertyChanged("SelectedImage");
                    this.NotifyPropertyChanged("CanShowPreview");
                }
            }
            catch (Exception ex)
            {
                NLogger.Instance.Log("An error occured: " + ex.Message, LogType.Error);
                NLogger.Instance.Log(ex.StackTrace, LogType.Debug);
                MessageBox.Show(PdfSplitAndMergeWPF.Resources.Strings.ErrorOccured + ": " + ex.Message, PdfSplitAndMergeWPF.Resources.Strings.Error, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        public ICommand SwitchWithNextPageCommand
        {
            get
            {
                if (this._switchWithNextPageCommand == null)
                {
                    this._switchWithNextPageCommand = new RelayCommand(param => this.SwitchWithNextPage(), param => this.CanSwitchWithNextPage);
                }

                return this._switchWithNextPageCommand;
            }
        }

        /// <summary>
        /// Example: with 4 images, indices 0 to 2 can move down; index 3 is the last item and -1
        /// means none, so both give false.
        /// </summary>
        public bool CanSwitchWithNextPage
        {
            get
            {
                return ImagesSelectedIndex >= 0 && ImagesSelectedIndex < Images.Count - 1;
            }
        }

        /// <summary>
        /// Mirror of SwitchWithPreviousPage: moves the selected item one place later, and the index
        /// follows it.
        /// </summary>
        public void SwitchWithNextPage()
        {
            try
            {
                if (CanSwitchWithNextPage)
                {
                    int idx = ImagesSelectedIndex;
                                        
                    ImageModel page = Images[idx];
                    
                    Images.RemoveAt(idx);
                    Images.Insert(idx + 1, page);
                    NotifyPropertyChanged("Files");

                    this._imagesSelectedIndex = idx+1;                    
                    RefreshFilenamePreview();
                    this.NotifyPropertyChanged("ImagesSelectedIndex");
                    this.NotifyPropertyChanged("SelectedImages");
                    this.NotifyPropertyChanged("SelectedImage");
                    this.NotifyPropertyChanged("CanShowPreview");
                }
            }
            catch (Exception ex)
            {
                NLogger.Instance.Log("An error occured: " + ex.Message, LogType.Error);
                NLogger.Instance.Log(ex.StackTrace, LogType.Debug);
                MessageBox.Show(PdfSplitAndMergeWPF.Resources.Strings.ErrorOccured + ": " + ex.Message, PdfSplitAndMergeWPF.Resources.Strings.Error, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        #region RemoveImageCommand
        public ICommand RemoveImageCommand
        {
            get
            {
                if (this._removeImageCommand == null)
                {
                    this._removeImageCommand = new RelayCommand(param => this.RemoveImage(), param => this.CanRemoveImage);
                }

                return this._removeImageCommand;
            }
        }

        public bool CanRemoveImage
        {
            get
            {
                return ImagesSelectedIndex >= 0 && Images.Count > 0;
            }
        }

        /// <summary>
        /// Removes one image and then selects the image that took its place, else the new last
        /// image, else nothing.
        /// </summary>
        public void RemoveImage()
        {
            try
            {
                if (CanRemoveImage)
                {
                    try
                    {
                        // idx is captured before the removal. The removed item is the first in
                        // list order whose IsSelected is set. Example: with 4 images and index 3,
                        // idx 3 is no longer below the new count of 3, so index 2 becomes
                        // selected.
                        int idx = ImagesSelectedIndex;
                        if (SelectedImages.Count() > 0)
                        {
                            ImageModel page = SelectedImages.First();
                            Images.Remove(page);
                        }
                        // After removal the same index now points at the following image, so that
                        // image becomes selected; the stored index is cleared first, so that the
                        // setter does not take it for the current selection. If the last image
                        // was removed, the new last image is selected instead, and if the list is
                        // empty the selection becomes -1.
                        if (idx < Images.Count)
                        {
                            // select idx
                            this._imagesSelectedIndex = -1;
                            this.ImagesSelectedIndex = idx;
                        }
                        else if (Images.Count > 0)
                        {
                            // select last
                            this.ImagesSelectedIndex = Images.Count - 1;
                        }
                        else if (Images.Count == 0)
                        {
                            // unselect
                            this.ImagesSelectedIndex = -1;
                        }
                    }
                    catch (Exception)
                    {
                    }

                    // The hint is raised even if the inner block failed, because the list may have
                    // changed before the failure.
                    this.NotifyPropertyChanged("HintLabelIsVisible");
                }
            }
            catch (Exception ex)
            {
                NLogger.Instance.Log("An error occured: " + ex.Message, LogType.Error);
                NLogger.Instance.Log(ex.StackTrace, LogType.Debug);
                MessageBox.Show(PdfSplitAndMergeWPF.Resources.Strings.ErrorOccured + ": " + ex.Message, PdfSplitAndMergeWPF.Resources.Strings.Error, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        #endregion RemoveImageCommand
        #region RemoveAllImagesCommand
        public ICommand RemoveAllImagesCommand
        {
            get
            {
                if (this._removeAllImagesCommand == null)
                {
                    this._removeAllImagesCommand = new RelayCommand(param => this.AskRemoveAllImages(), param => this.CanRemoveAllImages);
                }

                return this._removeAllImagesCommand;
            }
        }

        public bool CanRemoveAllImages
        {
            get
            {
                return this.Images.Count > 0;
            }
        }

        /// <summary>
        /// Asks for confirmation and empties the list on Yes. The index field is reset to -1
        /// directly, so no selection notifications are raised and HidePreview is not called.
        /// </summary>
        public void AskRemoveAllImages()
        {
            try
            {
                if (CanRemoveAllImages)
                {
                    MessageBoxResult result
                        = MessageBox.Show(PdfSplitAndMergeWPF.Resources.Strings.AskRemoveAllImages, PdfSplitAndMergeWPF.Resources.Strings.question, MessageBoxButton.YesNo, MessageBoxImage.Question);
                    if (result == MessageBoxResult.Yes)
                    {
                        Images.Clear();
                        this._imagesSelectedIndex = -1;
                        this.NotifyPropertyChanged("HintLabelIsVisible");
                    }
                }
            }
            catch (Exception ex)
            {
                NLogger.Instance.Log("An error occured: " + ex.Message, LogType.Error);
                NLogger.Instance.Log(ex.StackTrace, LogType.Debug);
                MessageBox.Show(PdfSplitAndMergeWPF.Resources.Strings.ErrorOccured + ": " + ex.Message, PdfSplitAndMergeWPF.Resources.Strings.Error, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        #endregion RemoveAllImagesCommand

        #region RotateLeft
        public ICommand RotateLeftCommand
        {
            get
            {
                if (this._rotateLeftCommand == null)
                {
                    this._rotateLeftCommand = new RelayCommand(param => this.RotateLeft(), param => this.CanRotateLeft);
                }

                return this._rotateLeftCommand;
            }
        }

        /// <summary>
        /// Same test as CanRotateRight.
        /// </summary>
        public bool CanRotateLeft
        {
            get
            {
                return (ImagesSelectedIndex > -1 && Images.Count > 0);
            }
        }

        /// <summary>
        /// Rotates the selected item in place, then re-raises SelectedImage and CanShowPreview so
        /// the shown image is read again.
        /// </summary>
        public void RotateLeft()
        {
            try
            {
                if (CanRotateLeft)
                {
                    Images[ImagesSelectedIndex].RotateLeft();
                    this.RefreshPreview();
                }
            }
            catch (Exception ex)
            {
                NLogger.Instance.Log("An error occured: " + ex.Message, LogType.Error);
                NLogger.Instance.Log(ex.StackTrace, LogType.Debug);
                MessageBox.Show(PdfSplitAndMergeWPF.Resources.Strings.ErrorOccured + ": " + ex.Message, PdfSplitAndMergeWPF.Resources.Strings.Error, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        #endregion
        #region RotateRight
        public ICommand RotateRightCommand
        {
            get
            {
                if (this._rotateRightCommand == null)
                {
                    this._rotateRightCommand = new RelayCommand(param => this.RotateRight(), param => this.CanRotateRight);
                }

                return this._rotateRightCommand;
            }
        }

        public bool CanRotateRight
        {
            get
            {
                return (ImagesSelectedIndex > -1 && Images.Count > 0);
            }
        }

        public void RotateRight()
        {
            try
            {
                if (CanRotateRight)
                {
                    Images[ImagesSelectedIndex].RotateRight();
                    this.RefreshPreview();
                }
            }
            catch (Exception ex)
            {
                NLogger.Instance.Log("An error occured: " + ex.Message, LogType.Error);
                NLogger.Instance.Log(ex.StackTrace, LogType.Debug);
                MessageBox.Show(PdfSplitAndMergeWPF.Resources.Strings.ErrorOccured + ": " + ex.Message, PdfSplitAndMergeWPF.Resources.Strings.Error, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        #endregion
        /// <summary>
        /// Re-raises only the names that depend on the selected image's content; the selection
        /// itself is unchanged.
        /// </summary>
        private void RefreshPreview()
        {
            this.NotifyPropertyChanged("SelectedImage");
            this.NotifyPropertyChanged("CanShowPreview");
        }
        #region ChooseDestinationPath
        public ICommand CommandChooseDestinationPath
        {
            get
            {
                if (this._commandChooseDestinationPath == null)
                {
                    this._commandChooseDestinationPath = new RelayCommand(param => this.ChooseDestinationPath(), param => this.CanChooseDestinationPath);
                }

                return this._commandChooseDestinationPath;
            }
        }

        public bool CanChooseDestinationPath
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Uses the Windows Forms folder browser, rooted at the desktop and opened on the current
        /// destination. On OK the new path goes into the options and is saved to settings at once;
        /// cancel leaves both unchanged.
        /// </summary>
        public void ChooseDestinationPath()
        {
            NLogger.Instance.Log("MainWindowsViewModel.ChooseDestinationPath() called.", LogType.Debug);
            try
            {
                System.Windows.Forms.FolderBrowserDialog browseDestinationFolderDialog = new System.Windows.Forms.FolderBrowserDialog();

                browseDestinationFolderDialog.RootFolder = System.Environment.SpecialFolder.Desktop;
                browseDestinationFolderDialog.SelectedPath = this.ImageOptionsViewModel.DestinationPath;
                browseDestinationFolderDialog.ShowNewFolderButton = true;
                browseDestinationFolderDialog.Description = PdfSplitAndMergeWPF.Resources.Strings.CurrentOutputPath + ": " + this.ImageOptionsViewModel.DestinationPath;

                System.Windows.Forms.DialogResult browseDestinationFolderDialogResult = browseDestinationFolderDialog.ShowDialog();
                if (browseDestinationFolderDialogResult == System.Windows.Forms.DialogResult.OK)
                {
                    this.ImageOptionsViewModel.DestinationPath = browseDestinationFolderDialog.SelectedPath;

                    PdfSplitAndMergeWPF.Properties.Settings settings = new PdfSplitAndMergeWPF.Properties.Settings();
                    settings.DestinationPath = this.ImageOptionsViewModel.DestinationPath;
                    settings.Save();
                }

                // Reached on OK and on cancel alike, so on cancel the unchanged path is logged.
                NLogger.Instance.Log("New destination path has been selected: " + this.ImageOptionsViewModel.DestinationPath, LogType.Info);
            }
            catch (Exception ex)
            {
                NLogger.Instance.Log("An error occured: " + ex.Message, LogType.Error);
                NLogger.Instance.Log(ex.StackTrace, LogType.Debug);                
                MessageBox.Show(PdfSplitAndMergeWPF.Resources.Strings.ErrorOccured + ": " + ex.Message, PdfSplitAndMergeWPF.Resources.Strings.Error, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        #endregion ChooseDestinationPath
        #region OpenDestinationPath
        public ICommand CommandOpenDestinationPath
        {
            get
            {
                if (this._commandOpenDestinationPath == null)
                {
                    this._commandOpenDestinationPath = new RelayCommand(param => this.OpenDestinationPath(), param => this.CanOpenDestinationPath);
                }

                return this._commandOpenDestinationPath;
            }
        }

        public bool CanOpenDestinationPath
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Opens the folder through the shell only when it exists; a missing folder does nothing
        /// and shows no message.
        /// </summary>
        public void OpenDestinationPath()
        {
            try
            {
                if (Directory.Exists(ImageOptionsViewModel.DestinationPath))
                {
                    System.Diagnostics.Process.Start(ImageOptionsViewModel.DestinationPath);
                }
            }
            catch (Exception ex)
            {
                NLogger.Instance.Log(string.Format(PdfSplitAndMergeWPF.Resources.Strings.ErrorOpeningDestinationPath, ImageOptionsViewModel.DestinationPath) + ex.Message, LogType.Error);
                NLogger.Instance.Log(ex.StackTrace, LogType.Debug);
                MessageBox.Show(string.Format(Resources.Strings.ErrorOpeningDestinationPath, ImageOptionsViewModel.DestinationPath) + "\r\n\r\n" + ex.Message, PdfSplitAndMergeWPF.Resources.Strings.Error, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        #endregion OpenDestinationPath
        #region ChooseWatermarkImage
        public ICommand CommandChooseWatermarkImage
        {
            get
            {
                if (this._commandChooseWatermarkImage == null)
                {
                    this._commandChooseWatermarkImage = new RelayCommand(param => this.ChooseWatermarkImage(), param => this.CanChooseWatermarkImage);
                }

                return this._commandChooseWatermarkImage;
            }
        }

        public bool CanChooseWatermarkImage
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Stores the chosen file path as the watermark image; cancel keeps the previous value.
        /// </summary>
        public void ChooseWatermarkImage()
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Multiselect = false;
            dialog.Filter = "Image files|*.jpg;*.jpeg;*.bmp;*.gif;*.tif;*.tiff;*.png";
            Nullable<bool> dialogResult = dialog.ShowDialog();
            if (dialogResult.HasValue)
            {
                if (dialogResult.Value == true)
                {
                    this.ImageOptionsViewModel.WatermarkImage = dialog.FileName;
                }
            }
        }
        #endregion ChooseWatermarkImage

        /// <summary>
        /// Like RotationAngle, RotationIsChecked, RotationType, SelectedFilter, Filename and
        /// RenameIsChecked, this setter saves at once through a fresh Properties.Settings instance,
        /// so each change is persisted without a separate save.
        /// </summary>
        public bool AdjustJpegQuality
        {
            get { return _adjustJpegQuality; }
            set
            {
                if(value != _adjustJpegQuality)
                {
                    _adjustJpegQuality = value;
                    Properties.Settings settings = new Properties.Settings();
                    settings.AdjustJpegQuality = _adjustJpegQuality;
                    settings.Save();
                    this.NotifyPropertyChanged("AdjustJpegQuality");
                }
            }
        }

        /// <summary>
        /// Rename pattern. A change is saved and the filename preview is rebuilt for the current
        /// selection, so each edit of the pattern updates the preview.
        /// </summary>
        public string Filename
        {
            get { return _filename; }
            set
            {
                if (value != _filename)
                {
                    _filename = value;

                    Properties.Settings settings = new Properties.Settings();
                    settings.Filename = this._filename;
                    settings.Save();

                    this.RefreshFilenamePreview();

                    this.NotifyPropertyChanged("Filename");
                    
                }
            }
        }

        public bool RenameIsChecked
        {
            get { return _renameIsChecked; }
            set
            {
                if(_renameIsChecked != value)
                {
                    _renameIsChecked = value;

                    Properties.Settings settings = new Properties.Settings();
                    settings.Rename = this._renameIsChecked;
                    settings.Save();
                    this.NotifyPropertyChanged("RenameIsChecked");
                }
            }
        }

        /// <summary>
        /// Adds one path. A directory adds its subdirectories first and then its files, all
        /// silently. Example: a folder holding sub\b.png, a.jpg and notes.txt adds b.png, then
        /// a.jpg, and skips notes.txt without a message. A supported file becomes the only selected
        /// item; a TIFF becomes one entry per page.
        /// </summary>
        private void AddFile(string filename, bool silentMode = false)
        {
            // File size information is cleared as soon as the list is about to change.
            this.FileSizeInfoText = string.Empty;
            if (Directory.Exists(filename))
            {
                string[] dirs = Directory.GetDirectories(filename);
                this.AddFiles(dirs, true);
                string[] files = Directory.GetFiles(filename);
                this.AddFiles(files, true);
                return;
            }

            if (ImageUtilities.CheckFileFormat(filename))
            {
                // Clearing every flag first makes the new item the only selected one, even after a
                // multi-selection.
                DeselectAll();
                
                // TIFF files are opened with System.Drawing to count their pages. Each page
                // becomes a TiffImageModel that carries its page index and the page count.
                if(ImageUtilities.IsTifImage(filename))
                {
                    System.Drawing.Bitmap tif = new System.Drawing.Bitmap(filename);
                    try
                    {
                        int count = tif.GetFrameCount(System.Drawing.Imaging.FrameDimension.Page);
                        for (int idx = 0; idx < count; idx++)
                        {
                            // Each page is flagged and then made the current index, which clears
                            // the flag of the page added before it. Example: a 3-page file added
                            // to 2 images lands at indices 2, 3 and 4, and only index 4 ends up
                            // selected.
                            TiffImageModel tiffPage = new TiffImageModel(filename, idx, count);
                            tiffPage.IsSelected = true;
                            this.Images.Add(tiffPage);
                            this.ImagesSelectedIndex = this.Images.Count - 1;
                        }
                    }
                    finally
                    {
                        // The bitmap is only used to count the frames and is disposed once the
                        // pages are added, or when a page fails.
                        tif.Dispose();
                    }
                }
                else
                { 
                   

                    // Other images are added through DoAdd and selected the same way as a TIFF
                    // page.
                    ImageModel newModel = new ImageModel(filename, false);
                    newModel.IsSelected = true;
                    this.Images.DoAdd(newModel);
                    this.ImagesSelectedIndex = this.Images.Count - 1;
                }
                // ImagesSorted and HintLabelIsVisible are raised once per added file, not once per
                // TIFF page.
                this.NotifyPropertyChanged("ImagesSorted");
                this.NotifyPropertyChanged("HintLabelIsVisible");
            }
            else
            {
                // Unsupported files show a warning only outside silent mode, so directory walks
                // skip them quietly.
                if (silentMode == false)
                {
                    string msg = string.Format(PdfSplitAndMergeWPF.Resources.Strings.FileFormatNotSupported, filename);
                    MessageBox.Show(msg, PdfSplitAndMergeWPF.Resources.Strings.Information, MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
        }

        /// <summary>
        /// Clears only the IsSelected flags; _imagesSelectedIndex is left as it is, and AddFile
        /// then replaces it.
        /// </summary>
        private void DeselectAll()
        {
            foreach (ImageModel image in this.Images)
            {
                image.IsSelected = false;
            }
        }


        public IntPtr ParentHandle { get; set; }

        public string WebLink { get; set; }

        /// <summary>
        /// Moves the selection one item down by writing the field and the two flags directly, so no
        /// notification is raised and a visible preview stays. At the last item, or with an empty
        /// list, nothing happens.
        /// </summary>
        internal void SelectNext()
        {
            // If the index is -1, this selects the first image.
            if (ImagesSelectedIndex < this.Images.Count - 1)
            {
                int idx = this.ImagesSelectedIndex;
                if (idx >= 0)
                {
                    this.Images[idx].IsSelected = false;
                }
                this.Images[idx + 1].IsSelected = true;
                this._imagesSelectedIndex = idx + 1;
            }
        }

        /// <summary>
        /// Counterpart of SelectNext. At index 0 or -1 nothing happens; otherwise the flags and the
        /// field move one item up without notifications.
        /// </summary>
        internal void SelectPrevious()
        {
            if (ImagesSelectedIndex > 0)
            {
                int idx = this.ImagesSelectedIndex;
                this.Images[idx].IsSelected = false;
                this.Images[idx - 1].IsSelected = true;
                this._imagesSelectedIndex = idx - 1;
            }
        }

        /// <summary>
        /// Raises no notification; Init sets it once.
        /// </summary>
        public Orientation ImageViewOrientation
        {
            get { return this._imageViewOrientation; }
            set
            {
                this._imageViewOrientation = value;
            }
        }

        /// <summary>
        /// Opens the selected image's file with its associated program; a path that no longer
        /// exists is skipped without a message.
        /// </summary>
        internal void OpenSelectedImage()
        {
            // With no selection nothing is opened.
            if (ImagesSelectedIndex < 0)
            {
                return;
            }
            string path = Images[ImagesSelectedIndex].ImageFileFullPath;
            if(File.Exists(path))
            {
                System.Diagnostics.Process.Start(path);
            }
        }

        /// <summary>
        /// Copies a selection change from the view onto the matching item, found by reference.
        /// Items not in Images are ignored, but the selection names are raised in every case.
        /// ImagesSelectedIndex is not changed, so several items can be flagged while the index
        /// names one of them or none.
        /// </summary>
        internal void ChangeIsSelectedProperty(object item, bool isSelected)
        {
            ImageModel document = item as ImageModel;
            if (document != null)
            {
                IEnumerable<ImageModel> matches = this.Images.Where(doc => doc == document);
                if (matches.Count() > 0)
                {
                    matches.First().IsSelected = isSelected;
                }
            }
            this.NotifyPropertyChanged("ImagesSelectedIndex");
            this.NotifyPropertyChanged("SelectedImages");
            this.NotifyPropertyChanged("SelectedImage");
            this.NotifyPropertyChanged("CanRemoveImage");
            this.NotifyPropertyChanged("CanShowPreview");
        }

        /// <summary>
        /// A lazy query over the flags that is re-evaluated at each enumeration, so each Count()
        /// and First() call walks the list again.
        /// </summary>
        public IEnumerable<ImageModel> SelectedImages
        {
            get
            {
                return this.Images.Where(doc => doc.IsSelected);
            }
        }

        #region CommandShowPreview
        public ICommand CommandShowPreview
        {
            get
            {
                if (this._commandShowPreview == null)
                {
                    this._commandShowPreview = new RelayCommand(param => this.ShowPreview(), param => this.CanShowPreview);
                }

                return this._commandShowPreview;
            }
        }

        /// <summary>
        /// Also true while a preview is shown, because SelectedImage then returns the preview
        /// model.
        /// </summary>
        public bool CanShowPreview
        {
            get
            {
                return (this.SelectedImage != null);
            }
        }

        /// <summary>
        /// Renders the first selected image with the current options into a temporary file and
        /// shows it for five seconds in place of the selection. The resizer mirrors the one in
        /// Process, with overwriting off and JPEG as the output format. Nothing changes when
        /// rendering fails or produces no file.
        /// </summary>
        public void ShowPreview()
        {
            // Cleared first so that SelectedImage below returns the list's selected item;
            // otherwise an earlier preview would be rendered again.
            isShowPreview = false;
            string sourceFilename = this.SelectedImage.Filename;
            string path = Util.AppDataHelper.GetTempPath();
            // The temp file keeps the source's extension, so photo.png gives preview.png. An
            // existing file of that name is deleted, so the File.Exists check below only finds a
            // file written by this render.
            string destinationFilename = Path.Combine(path, "preview" + Path.GetExtension(sourceFilename));
            if(File.Exists(destinationFilename))
            {
                File.Delete(destinationFilename);
            }

            
            double rotationAngle = 0;
            if (this.ImageOptionsViewModel.RotateFlip && RotationIsChecked)
            {
                switch (RotationType)
                {
                    case Enum.RotationType.Rotate90: rotationAngle = 90; break;
                    case Enum.RotationType.Rotate180: rotationAngle = 180; break;
                    case Enum.RotationType.Rotate270: rotationAngle = 270; break;
                    case Enum.RotationType.RotateFree: rotationAngle = RotationAngle; break;
                    default: break;
                }
            }

            BL.PhotoResizer resizer = new BL.PhotoResizer(SelectedFilter.Filter,
                                                    this.ImageOptionsViewModel.KeepExifData,
                                                    RenameIsChecked ? Filename : null,
                                                    (this.ImageOptionsViewModel.Resize && this.ImageOptionsViewModel.NewWidthIsChecked ? this.ImageOptionsViewModel.NewWidth : 0),
                                                    (this.ImageOptionsViewModel.Resize && this.ImageOptionsViewModel.NewHeightIsChecked ? this.ImageOptionsViewModel.NewHeight : 0))
            {
                // Rotate and flip
                RotationAngle = rotationAngle,
                FlipHorizontal = this.ImageOptionsViewModel.RotateFlip ? this.ImageOptionsViewModel.FlipHorizontal : false,
                FlipVertical = this.ImageOptionsViewModel.RotateFlip ? this.ImageOptionsViewModel.FlipVertical : false,
                // Resizing
                OnlyResizeIfSmaller = this.ImageOptionsViewModel.OnlyResizeIfSmaller,
                // JPEG Quality
                Quality = this.ImageOptionsViewModel.JpegQuality,
                // PNG Compression
                PngCompression = this.ImageOptionsViewModel.SelectedPngCompression.PngCompression,
                // Resolution
                NewResolutionPercent = (this.ImageOptionsViewModel.Resize && this.ImageOptionsViewModel.NewResolutionPercentIsChecked ? this.ImageOptionsViewModel.NewResolutionPercent : 100),
                // Colors
                Brightness = (this.ImageOptionsViewModel.AdjustColors ? this.ImageOptionsViewModel.Brightness : 0),
                Contrast = (this.ImageOptionsViewModel.AdjustColors ? this.ImageOptionsViewModel.Contrast : 0),
                Gamma = (this.ImageOptionsViewModel.AdjustColors ? this.ImageOptionsViewModel.Gamma : 1),
                // Preview
                OverwriteExistingFiles = false,
                ImageFileFormat = Enum.ImageFileFormat.JPEG,
                ApplyWatermark = this.ImageOptionsViewModel.ApplyWatermark,
                HorizontalAlignment = this.ImageOptionsViewModel.SelectedHorizontalAlignment.HorizontalAlignment,
                VerticalAlignment = this.ImageOptionsViewModel.SelectedVerticalAlignment.VerticalAlignment,
                WatermarkImage = this.ImageOptionsViewModel.WatermarkImage,
                WatermarkManualOffsetX = this.ImageOptionsViewModel.ManualWatermarkOffsetX,
                WatermarkManualOffsetY = this.ImageOptionsViewModel.ManualWatermarkOffsetY,
                WatermarkOpacity = this.ImageOptionsViewModel.WatermarkOpacity,
                WatermarkSize = this.ImageOptionsViewModel.WatermarkSize
            };

            SafeObservable<ImageModel> images = new SafeObservable<ImageModel>();
            images.Add(SelectedImage);

            if (this.ImageOptionsViewModel.ApplyText
                && this.ImageOptionsViewModel.FormattedText != null
                && !String.IsNullOrEmpty(this.ImageOptionsViewModel.FormattedText.Text))
            {
                resizer.ApplyText = true;

                resizer.TextHorizontalAlignment = this.ImageOptionsViewModel.SelectedTextHorizontalAlignment.HorizontalAlignment;
                resizer.TextVerticalAlignment = this.ImageOptionsViewModel.SelectedTextVerticalAlignment.VerticalAlignment;
                resizer.TextImage = null;
                resizer.TextManualOffsetX = this.ImageOptionsViewModel.ManualTextOffsetX;
                resizer.TextManualOffsetY = this.ImageOptionsViewModel.ManualTextOffsetY;
                resizer.TextOpacity = this.ImageOptionsViewModel.TextOpacity;
                resizer.FormattedText = this.ImageOptionsViewModel.FormattedText;
            }

            // The width and height passed here follow the same rules as in the resizer's
            // constructor. The result is nullable, and only true followed by an existing file
            // counts as success.
            System.Nullable<bool> resultProcessing = resizer.ProcessImage((this.ImageOptionsViewModel.Resize && this.ImageOptionsViewModel.NewWidthIsChecked ? this.ImageOptionsViewModel.NewWidth : 0), (this.ImageOptionsViewModel.Resize && this.ImageOptionsViewModel.NewHeightIsChecked ? this.ImageOptionsViewModel.NewHeight : 0), this.SelectedImage, destinationFilename, FreeImageAPI.FREE_IMAGE_FORMAT.FIF_JPEG, 100, this.SelectedFilter.Filter, this.ImageOptionsViewModel.KeepExifData);    
            if(resultProcessing.HasValue)
            {
                if(resultProcessing.Value == true)
                {
                    if(File.Exists(destinationFilename))
                    {
                        // The preview model replaces the selection until HidePreview runs, either
                        // on the timer tick or on a selection change through ImagesSelectedIndex.
                        preview = new ImageModel(destinationFilename, this.SelectedImage.IsSpecialFile);
                        isShowPreview = true;
                        this.NotifyPropertyChanged("SelectedImage");
                        this.NotifyPropertyChanged("CanShowPreview");

                        // hide preview after X seconds; the timer of an earlier preview is stopped,
                        // so it cannot hide this one early.
                        if (previewTimer != null)
                        {
                            previewTimer.Stop();
                        }
                        previewTimer = new System.Windows.Threading.DispatcherTimer();
                        // The preview stays visible for 5000 ms.
                        previewTimer.Interval = TimeSpan.FromMilliseconds(5000);
                        previewTimer.Tick += new EventHandler(previewTimer_Tick);
                        previewTimer.Start();
                    }
                }
            }                        
        }

        /// <summary>
        /// Stops the timer that fired, so it ticks only once, then hides the preview.
        /// </summary>
        void previewTimer_Tick(object sender, EventArgs e)
        {
            System.Windows.Threading.DispatcherTimer timer = (System.Windows.Threading.DispatcherTimer)sender;
            timer.Stop();
            HidePreview();
        }

        /// <summary>
        /// preview keeps its last model, but with the flag cleared, SelectedImage ignores it.
        /// </summary>
        private void HidePreview()
        {
            isShowPreview = false;
            this.NotifyPropertyChanged("SelectedImage");
            this.NotifyPropertyChanged("CanShowPreview");
        }
        #endregion CommandShowPreview

        /// <summary>
        /// Returns the preview while one is shown, otherwise the first flagged item in list order,
        /// or null when nothing is flagged. That is why the preview and rotation methods re-raise
        /// this name.
        /// </summary>
        public ImageModel SelectedImage
        {
            get
            {
                ImageModel selectedImage = null;

                if(isShowPreview && preview != null)
                {
                    selectedImage = preview;
                }
                else 
                {
                    IEnumerable<ImageModel> selectedImages = this.SelectedImages;
                    if (selectedImages.Count() > 0)
                    {
                        selectedImage = selectedImages.First();
                    }
                }

                return selectedImage;
            }
        }

        /// <summary>
        /// Clears every flag, then goes through the ImagesSelectedIndex setter, so a preview is
        /// hidden and the selection names are raised; when the index was already -1, the setter
        /// does nothing more.
        /// </summary>
        public void UnselectAll()
        {
            foreach(ImageModel page in Images)
            {
                page.IsSelected = false;
            }
            this.ImagesSelectedIndex = -1;
        }

        /// <summary>
        /// Reorders Images by a key with LINQ's stable sort and refills the same collection, so
        /// listeners see a clear followed by one add per item. _imagesSelectedIndex is not updated:
        /// the IsSelected flags move with their items, while the index keeps its number.
        /// </summary>
        public void SortImagesBy<T>(Func<ImageModel, T> sortingFunction, ListSortDirection sortDirection)
        {
            if(sortDirection == ListSortDirection.Ascending)
            {
                List<ImageModel> resultList = this.Images.OrderBy(sortingFunction).ToList();
                this.Images.Clear();
                foreach(ImageModel model in resultList)
                {
                    this.Images.Add(model);
                }
            }
            else
            {
                List<ImageModel> resultList = this.Images.OrderByDescending(sortingFunction).ToList();
                this.Images.Clear();
                foreach (ImageModel model in resultList)
                {
                    this.Images.Add(model);
                }
            }
        }

        public bool IsCommercial { get; set; }

        /// <summary>
        /// ImagesSelectedIndex sets Custom and then Fill, so each selection change raises this
        /// property.
        /// </summary>
        public ZoomControlModes SelectedImageZoomControlMode
        {
            get
            {
                return this._selectedImageZoomControlMode;
            }
            set
            {
                if (value != this._selectedImageZoomControlMode)
                {
                    this._selectedImageZoomControlMode = value;
                    this.NotifyPropertyChanged("SelectedImageZoomControlMode");
                }
            }
        }

        #region RotationAngle
        int _rotationAngle;
        /// <summary>
        /// Free rotation angle, used by Process and ShowPreview only when RotationType is
        /// RotateFree; it is saved to settings on each change.
        /// </summary>
        public int RotationAngle
        {
            get
            {
                return _rotationAngle;
            }
            set
            {
                if(_rotationAngle != value)
                {
                    _rotationAngle = value;
                    PdfSplitAndMergeWPF.Properties.Settings settings = new PdfSplitAndMergeWPF.Properties.Settings();
                    settings.RotationAngle = _rotationAngle;
                    settings.Save();
                    NotifyPropertyChanged("RotationAngle");
                }
            }
        }

        bool _rotationIsChecked;
        public bool RotationIsChecked
        {
            get
            {
                return _rotationIsChecked;
            }
            set
            {
                if(_rotationIsChecked != value)
                {
                    _rotationIsChecked = value;
                    PdfSplitAndMergeWPF.Properties.Settings settings = new PdfSplitAndMergeWPF.Properties.Settings();
                    settings.RotationIsChecked = _rotationIsChecked;
                    settings.Save();
                    NotifyPropertyChanged("RotationIsChecked");
                }
            }
        }
        #endregion RotationAngle
        #region ImageFileFormat
        public System.Collections.ObjectModel.ObservableCollection<ImageFileFormatWithTranslation> ImageFileFormats { get; private set; }
        
        #endregion ImageFileFormat

        public System.Collections.ObjectModel.ObservableCollection<FilterWithTranslation> Filter { get; private set; }
        private FilterWithTranslation _selectedFilter;
        public FilterWithTranslation SelectedFilter
        {
            get
            {
                return this._selectedFilter;
            }
            set
            {
                if(value != this._selectedFilter)
                {
                    this._selectedFilter = value;

                    PdfSplitAndMergeWPF.Properties.Settings settings = new PdfSplitAndMergeWPF.Properties.Settings();
                    settings.Filter = (int)this._selectedFilter.Filter;
                    settings.Save();

                    this.NotifyPropertyChanged("SelectedFilter");
                }
            }
        }

        #region RotationType
        private Enum.RotationType _rotationType;
        /// <summary>
        /// Saved as its enum number, the same number Init maps back. The setter also raises the
        /// four Rotate names, so each bool view of the type is re-read.
        /// </summary>
        public Enum.RotationType RotationType
        {
            get 
            {
                return _rotationType;
            }
            set

            {
                if(value != _rotationType)
                {
                    _rotationType = value;
                    PdfSplitAndMergeWPF.Properties.Settings settings = new PdfSplitAndMergeWPF.Properties.Settings();
                    settings.RotationType = (int)_rotationType;
                    settings.Save();
                    NotifyPropertyChanged("RotationType");
                    NotifyPropertyChanged("Rotate90");
                    NotifyPropertyChanged("Rotate180");
                    NotifyPropertyChanged("Rotate270");
                    NotifyPropertyChanged("RotateFree");
                }
            }
        }
        /// <summary>
        /// Only true selects; false is ignored, so unchecking one option never clears the rotation
        /// type, which stays until another option is set.
        /// </summary>
        public bool Rotate90
        {
            get
            {
                return RotationType == Enum.RotationType.Rotate90;
            }
            set
            {
                if(value)
                {
                    RotationType = Enum.RotationType.Rotate90;
                }
            }
        }
        public bool Rotate180
        {
            get
            {
                return RotationType == Enum.RotationType.Rotate180;
            }
            set
            {
                if (value)
                {
                    RotationType = Enum.RotationType.Rotate180;
                }
            }
        }

        public bool Rotate270
        {
            get
            {
                return RotationType == Enum.RotationType.Rotate270;
            }
            set
            {
                if (value)
                {
                    RotationType = Enum.RotationType.Rotate270;
                }
            }
        }

        public bool RotateFree
        {
            get
            {
                return RotationType == Enum.RotationType.RotateFree;
            }
            set
            {
                if (value)
                {
                    RotationType = Enum.RotationType.RotateFree;
                }
            }
        }
        #endregion RotationType
        #region FilenamePreview
        private string _filenamePreview;
        /// <summary>
        /// Display text built by RefreshFilenamePreview; it is empty when nothing is selected.
        /// </summary>
        public string FilenamePreview
        {
            get
            {
                return _filenamePreview;
            }
            set
            {
                if(value != _filenamePreview)
                {
                    _filenamePreview = value;
                    this.NotifyPropertyChanged("FilenamePreview");
                }
            }
        }

        /// <summary>
        /// Builds the name the selected image would get with the current pattern and output format.
        /// It passes the base name without extension, the extension of the selected format, the
        /// pattern and the image's 1-based position in Images.
        /// </summary>
        void RefreshFilenamePreview()
        {
            string filename = string.Empty;
            // With no selection, or an index past the end, the preview becomes empty.
            if(ImagesSelectedIndex >= 0 && ImagesSelectedIndex < Images.Count)                        
            {
                string ext = string.Empty;
                // Unlisted formats give no extension.
                switch(this.ImageOptionsViewModel.SelectedImageFileFormat.ImageFileFormat)
                {
                    case Enum.ImageFileFormat.JPEG: ext = ".jpg"; break;
                    case Enum.ImageFileFormat.BMP: ext = ".bmp"; break;
                    case Enum.ImageFileFormat.GIF: ext = ".gif"; break;
                    case Enum.ImageFileFormat.PNG: ext = ".png"; break;
                    default: break;
                }
                ImageModel image = Images[ImagesSelectedIndex];
                
                // Example: the third image gets number 3, since the index is 0-based and the
                // helper receives index + 1.
                filename = RenameHelper.GenerateDestinationFilename(Path.GetFileNameWithoutExtension(image.ImageFileFullPath), ext, Filename, ImagesSelectedIndex + 1);
                // Size placeholders are replaced only when the generated name still contains both
                // braces. The values come from the source image's ImageSize, not from the resized
                // size.
                if (filename.Contains("{") &&
                    filename.Contains("}"))
                {
                    filename = filename.Replace(Resources.Definitions.WidthPlaceholder, image.ImageSize.Width.ToString());
                    filename = filename.Replace(Resources.Definitions.HeightPlaceholder, image.ImageSize.Height.ToString());
                }
                // Doubles each underscore, so my_photo becomes my__photo. WPF access-key text
                // shows a doubled underscore as a single underscore instead of treating it as a
                // mnemonic marker.
                filename = filename.Replace("_", "__");
                // The localized prefix is added after the doubling, so underscores in the prefix
                // are left as they are.
                filename = Resources.Strings.FilenamePreview + filename;
            }
            this.FilenamePreview = filename;
        }


        #endregion FilenamePreview

        /// <summary>
        /// Only the options view model saves here; the values kept by this class's own setters are
        /// already saved as they change.
        /// </summary>
        internal void SaveSettings()
        {
            this.ImageOptionsViewModel.SaveSettings();
        }
    }    
}
