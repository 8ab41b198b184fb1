namespace ImageToPDFLib
{
    public class Enumerations
    {
        /// <summary>
        /// The view the main window shows.
        /// </summary>
        public enum EView
        {
            PageView,
            ImageView,
            FileListView
        }
    }
}
