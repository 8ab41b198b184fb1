// Stand-in for Hardcodet.Wpf.TaskbarNotification: only the members that IxtaNor uses. The balloon
// tip is handed on to System.Windows.Forms.NotifyIcon and shows in the tray under the program's
// icon.
using System.Drawing;
using System.Reflection;
using System.Windows;
using System.Windows.Forms;

namespace Hardcodet.Wpf.TaskbarNotification
{
    public enum BalloonIcon
    {
        None,
        Info,
        Warning,
        Error
    }

    /// <summary>
    /// A tray icon that a window holds; it appears with the first balloon tip and is removed when
    /// the program ends.
    /// </summary>
    public class TaskbarIcon : FrameworkElement
    {
        private NotifyIcon notifyIcon;

        public void ShowBalloonTip(string title, string message, BalloonIcon icon)
        {
            if (notifyIcon == null)
            {
                notifyIcon = new NotifyIcon();
                notifyIcon.Icon = Icon.ExtractAssociatedIcon(Assembly.GetEntryAssembly().Location);
                notifyIcon.Text = title;
                Dispatcher.ShutdownStarted += (sender, e) => notifyIcon.Dispose();
            }
            notifyIcon.Visible = true;
            notifyIcon.ShowBalloonTip(5000, title, message, (ToolTipIcon)icon);
        }
    }
}
