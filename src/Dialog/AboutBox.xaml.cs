/*
 * About dialog that puts the product name and the running assembly's version into a label, closes
 * when its button is clicked and opens the product web page from its hyperlink. If the shell
 * cannot open the page, a per-user Chrome install is tried next, and a warning is shown only when
 * both attempts throw.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Windows;
using System.Windows.Navigation;
using PdfSplitAndMergeWPF.Resources;

namespace PdfSplitAndMergeWPF.Dialog
{
    /// <summary>
    /// Interaction logic for AboutBox.xaml
    /// </summary>
    public partial class AboutBox : Window
    {
        public AboutBox()
        {
            InitializeComponent();

            // Version.ToString() gives all four components, major.minor.build.revision, of the
            // executing assembly's version.
            String version = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            labelProductName.Content = "IxtaNor " + version;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void button1_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // The handler does not read the hyperlink's NavigateUri from e; this fixed address is
            // the one that is opened.
            String url = "http://www.rallavex.example";

            try
            {
                // Passing a URL to Process.Start asks the shell to open it in the default browser;
                // an exception here leads to the fallback below.
                Process.Start(url);
            }
            catch (Exception ex)
            {
                // fallback
                try
                {
                    // %userprofile% is expanded to the current user's profile folder, which gives
                    // the path of a per-user Chrome installation.
                    String chromePath = Environment.ExpandEnvironmentVariables("%userprofile%\\AppData\\Local\\Google\\Chrome\\Application\\chrome.exe");
                    Process.Start(chromePath, url);
                }
                catch (Exception ex2)
                {
                    MessageBox.Show(Strings.ErrorOpeningLink, Strings.Error, MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
        }
    }
}
