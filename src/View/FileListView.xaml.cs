/*
 * Code-behind for a list view of files that passes user actions to a MainWindowViewModel looked up
 * from the control's resources. Selection changes are mirrored into the view model's per-item
 * selection flags. Dropped files are added, Delete removes an image while the image view is
 * active, and a double-click opens the selected image. Clicking a column header clears the
 * selection, flips or resets the sort direction, moves the sort arrow adorner to that header and
 * asks the view model to sort by the key named in the header's Tag.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using ImageToPDFLib.Model;
using ImageToPDFLib.UI;
using PdfSplitAndMergeWPF.ViewModel;

namespace PdfSplitAndMergeWPF.View
{
    /// <summary>
    /// Interaction logic for FileListView.xaml
    /// </summary>
    public partial class FileListView : UserControl
    {
        public FileListView()
        {
            InitializeComponent();
            // Looked up after InitializeComponent so the XAML resources are loaded; FindResource
            // throws if no resource has this key.
            mainWindowViewModel = (MainWindowViewModel)this.FindResource("MainWindowViewModel");
        }

        private MainWindowViewModel mainWindowViewModel;

        private void listView1_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            mainWindowViewModel.OpenSelectedImage();
        }

        private void listView1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Console.WriteLine("listView1.SelectedIndex = " + listView1.SelectedIndex);
            Selector selector = sender as Selector;
            // ListView derives from ListBox, so this keeps the newly selected item visible in
            // listView1.
            if (selector is ListBox) {
                (selector as ListBox).ScrollIntoView(selector.SelectedItem);
            }
            // Items added to the selection are flagged true and removed ones false, so the view
            // model's flags follow multi-selection changes item by item.
            foreach (object addItem in e.AddedItems) 
            {
                mainWindowViewModel.ChangeIsSelectedProperty(addItem, true);
            }
            foreach (object removeItem in e.RemovedItems) 
            {
                mainWindowViewModel.ChangeIsSelectedProperty(removeItem, false);
            }
        }

        private void listView1_Drop(object sender, DragEventArgs e)
        {
            if(e.Data.GetDataPresent(DataFormats.FileDrop)) {
                // FileDrop data is an array of the full paths of the dropped items.
                string[] droppedFilesArray = (string[])e.Data.GetData(DataFormats.FileDrop);
                mainWindowViewModel.AddFiles(droppedFilesArray, false);
            }
        }

        private void listView1_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            // Delete acts on key release, and only while the image view is current.
            if (mainWindowViewModel.CurrentViewIsImageView)
            {
                if (e.Key == Key.Delete)
                {
                    mainWindowViewModel.RemoveImage();
                }
            }
        }

        private void listView1_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void listView1_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void listView1_SizeChanged(object sender, SizeChangedEventArgs e)
        {
        }

        #region Grid Header
        
        private GridViewColumnHeader currentSortColumn;
        private SortAdorner currentAdorner;

        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            // manually unSelect the ListView selected item.
            listView1.SelectedItem = null;
            // Selection is cleared in both the control and the view model before the list is
            // reordered.
            mainWindowViewModel.UnselectAll();


            GridViewColumnHeader header = sender as GridViewColumnHeader;
            string sortBy = header.Tag as string;

            // removed the previous adorner from the selected column,
            // if we had previously selected it.
            if (currentSortColumn != null) {
                // The previous arrow is removed from its own header's layer first; otherwise each
                // click would leave another arrow drawn.
                AdornerLayer.GetAdornerLayer(currentSortColumn).Remove(currentAdorner);
            }

            // set the default sort direction as ascending
            ListSortDirection dir = ListSortDirection.Ascending;

            // otherwise, invertes the sort direction.
            if (currentSortColumn == header && currentAdorner.Direction == ListSortDirection.Ascending) {
                // Reached only on a repeat click of the same header whose arrow is ascending, so
                // three clicks on one column sort ascending, descending, ascending, and switching
                // columns restarts at ascending.
                dir = ListSortDirection.Descending;
            }

            // update the column and create the adorner.
            currentSortColumn = header;
            // A new adorner is built each time because the direction is passed only through its
            // constructor.
            currentAdorner = new SortAdorner(currentSortColumn, dir);
            currentAdorner.SnapsToDevicePixels = true;

            AdornerLayer.GetAdornerLayer(currentSortColumn).Add(currentAdorner);
            

            // The Tag is matched ignoring case; a Tag matching none of the three keys still moves
            // the arrow but leaves the order unchanged.
            if (sortBy.Equals("Filename", StringComparison.CurrentCultureIgnoreCase)) {
                mainWindowViewModel.SortImagesBy((image) => {
                    return image.Filename;
                }, dir);

            } else if (sortBy.Equals("FileSize", StringComparison.CurrentCultureIgnoreCase)) {
                mainWindowViewModel.SortImagesBy((image) => {
                    return image.FileLength;
                }, dir);

            } else if (sortBy.Equals("Resolution", StringComparison.CurrentCultureIgnoreCase)) {
                mainWindowViewModel.SortImagesBy((image) => {
                    return image.PixelCount;
                }, dir);

            }
        }
        #endregion

        /// <summary>
        /// Updates bindings after FileListView UI is loaded.
        /// </summary>
        internal void UpdateBindings()
        {
            // Only the nested image options view's bindings are refreshed here.
            imageOptionsView.UpdateBindings();
        }

    }
}
