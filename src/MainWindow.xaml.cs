/*
 * Code-behind that forwards window events to the view model taken from the window's resources.
 * Activation refreshes the paste state, closing saves the window placement and settings, and the
 * arrow keys in the image view step through the selection.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using PdfSplitAndMergeWPF.Misc;
using PdfSplitAndMergeWPF.ViewModel;

namespace PdfSplitAndMergeWPF
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        private readonly MainWindowViewModel mainWindowViewModel;

        public MainWindow()
        {
            InitializeComponent();
            // The view model is looked up by key after InitializeComponent, which is when the XAML
            // resources exist.
            mainWindowViewModel = (MainWindowViewModel)FindResource("MainWindowViewModel");
            UserInfoHelper.Instance.Init(taskbarIcon, statusBarTextBlock);
        }

        private void Window_Activated(object sender, System.EventArgs e)
        {
            mainWindowViewModel.RefreshCanPaste();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Placement is saved before the other settings on each close, and the close is never
            // cancelled here.
            mainWindowViewModel.SaveMainWindowSizeAndPosition();
            mainWindowViewModel.SaveSettings();
        }

        /// <summary>
        /// Runs before the command, so that a value still being typed reaches the view model.
        /// </summary>
        private void ButtonStartBatch_Click(object sender, RoutedEventArgs e)
        {
            fileListView.UpdateBindings();
        }

        private void ButtonBuyNow_Click(object sender, RoutedEventArgs e)
        {
            FreewareHelper.BuyNow();
        }

        /// <summary>
        /// Clicking gives the image view keyboard focus, which it needs to receive the arrow keys
        /// handled below.
        /// </summary>
        private void ImageView_MouseDown(object sender, MouseButtonEventArgs e)
        {
            ((UIElement)sender).Focus();
        }

        private void ImageView_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Left)
            {
                mainWindowViewModel.SelectPrevious();
            }
            else if (e.Key == Key.Right)
            {
                mainWindowViewModel.SelectNext();
            }
        }
    }
}
