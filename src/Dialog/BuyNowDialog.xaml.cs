using System.Windows;

namespace PdfSplitAndMergeWPF.Dialog
{
    /// <summary>
    /// Interaction logic for BuyNowDialog.xaml
    /// </summary>
    public partial class BuyNowDialog : Window
    {
        /// <summary>
        /// Window whose only content is an image; construction only loads the XAML.
        /// </summary>
        public BuyNowDialog()
        {
            InitializeComponent();
        }
    }
}
