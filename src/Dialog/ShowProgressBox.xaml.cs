using System.Windows;

namespace PdfSplitAndMergeWPF.Dialog
{
    /// <summary>
    /// Interaction logic for ShowProgressBox.xaml
    /// </summary>
    public partial class ShowProgressBox : Window
    {
        /// <summary>
        /// Window with an empty grid; construction only loads the XAML.
        /// </summary>
        public ShowProgressBox()
        {
            InitializeComponent();
        }
    }
}
