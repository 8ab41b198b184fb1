using System.Globalization;
using System.Windows;

namespace PdfSplitAndMergeWPF
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// The name of the UI culture, e.g. "de-DE".
        /// </summary>
        public static string CurrentLanguage
        {
            get { return CultureInfo.CurrentUICulture.Name; }
        }
    }
}
