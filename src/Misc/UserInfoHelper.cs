/*
 * Process-wide singleton, created on first access, that sends user messages to a taskbar icon's
 * balloon tips and to a status bar text block. Init must supply both controls first. Until then,
 * balloon calls do nothing and status text goes to the console. Long balloon messages are cut to a
 * fixed length before they are shown.
 */
using Hardcodet.Wpf.TaskbarNotification;
using PdfSplitAndMergeWPF.Resources;
using System.Windows.Controls;

namespace PdfSplitAndMergeWPF.Misc
{
    internal class UserInfoHelper
    {
        private static UserInfoHelper instance;
        private TaskbarIcon notifyIcon;
        private TextBlock statusBarTextBlock;

        private UserInfoHelper() { }

        public static UserInfoHelper Instance
        {
            get 
            {
                if (instance == null) 
                {
                    instance = new UserInfoHelper();
                }

                return instance;
            }
        }

        /// <summary>
        /// Calling Init again replaces both targets, and passing null for either one turns that
        /// output off again.
        /// </summary>
        public void Init(TaskbarIcon notifyIcon, TextBlock statusBarTextBlock)
        {
            this.notifyIcon = notifyIcon;
            this.statusBarTextBlock = statusBarTextBlock;
        }

        public void ShowBalloonTip(string title, string message, BalloonIcon balloonIcon = BalloonIcon.Info)
        {
            if (notifyIcon != null)
            {
                // For example, a 300-character message keeps its first 250 characters plus
                // "[...]", 255 in all. Exactly 250 characters also gets the suffix because the
                // test is >=. A null message throws here once an icon is set.
                if (message.Length >= 250)
                {
                    message = message.Substring(0, 250) + "[...]";
                }

                notifyIcon.ShowBalloonTip(title, message, balloonIcon);
            }            
        }

        public void ShowBalloonTip(string message, BalloonIcon balloonIcon = BalloonIcon.Info)
        {
            // Same as the overload above, but the title is always the localized application name.
            string title = Strings.ApplicationName;

            if (notifyIcon != null)
            {
                if (message.Length >= 250)
                {
                    message = message.Substring(0, 250) + "[...]";
                }

                notifyIcon.ShowBalloonTip(title, message, balloonIcon);
            }         
        }

        public void ShowStatusBarText(string message)
        {
            if (statusBarTextBlock != null)
            {
                statusBarTextBlock.Text = message;
            }
            else
            {
                // Without a text block, the message is lost, and only this note reaches the
                // console.
                System.Console.WriteLine("UserInformationHelper not correctly initialized: statusBarTextBlock is null.");
            }
        }
    }
}
