/*
 * View model for one page image in a list, holding its file path and its selection state. Each
 * property raises a change notification through the base class only when its value really changes,
 * and the path property writes every read and every change to the console.
 */
using ImageToPDFLib.ViewModel;
using System;

namespace PdfSplitAndMergeWPF.Model
{
    public class PageModel : BaseViewModel
    {
        private bool _isSelected;
        private string _imageFileFullPath;

        public PageModel(string filename)
        {
            ImageFileFullPath = filename;
        }

        /// <summary>
        /// Indicates if the item is currently selected or not.
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                // Comparing first means that setting the same value again raises no notification,
                // so bindings do not refresh for no change.
                if (value != _isSelected)
                {
                    _isSelected = value;
                    NotifyPropertyChanged("IsSelected");
                }
            }
        }

        public virtual string ImageFileFullPath
        {
            get
            {
                // Every read, including each one a binding makes, writes a console line, so output
                // grows as the UI refreshes.
                Console.WriteLine("GETTER called: ImageFileFullPath: " + _imageFileFullPath);
                return _imageFileFullPath;
            }
            set
            {
                if (value != _imageFileFullPath)
                {
                    _imageFileFullPath = value;
                    Console.WriteLine("ImageFileFullPath: " + _imageFileFullPath);
                    NotifyPropertyChanged("ImageFileFullPath");
                }
            }
        }
    }
}
