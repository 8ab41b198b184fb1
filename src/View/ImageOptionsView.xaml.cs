/*
 * Code-behind for an options panel whose up-down controls hold image settings such as size,
 * resolution percent, rotation, JPEG quality, brightness, contrast and gamma, and whose text boxes
 * can be filled from placeholders. UpdateBindings shifts keyboard focus so that values still being
 * typed are committed, then pushes every up-down Value into its bound source. The preview click
 * handler calls it before the preview runs. Context-menu handlers hand a placeholder string to
 * InsertString, which finds the TextBox the menu was opened on, while the overlay handlers write
 * straight into formattedTextBox.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Windows.Controls;
using Microsoft.Windows.Controls.Primitives;
using PdfSplitAndMergeWPF.Resources;
using PdfSplitAndMergeWPF.Util;
using UserControl = System.Windows.Controls.UserControl;

namespace PdfSplitAndMergeWPF.View
{
  /// <summary>
  /// Interaction logic for ImageOptionsView.xaml
  /// </summary>
  public partial class ImageOptionsView : UserControl
  {
    public ImageOptionsView()
    {
      InitializeComponent();

    }

    /// <summary>
    /// Must run on the UI thread before bound values are read, since the view model only sees what
    /// the UpdateSource calls below push. The focus moves come first: each focused up-down loses
    /// focus, which gives it the chance to take its typed text into Value before its source is
    /// updated.
    /// </summary>
    internal void UpdateBindings()
    {
      // Moving focus to a neighbouring control and back makes the focused control lose and then
      // regain focus. For example, with the height box focused, width takes focus and then height
      // gets it back.
      if (intUpDownNewHeight.IsKeyboardFocused)
      {
        intUpDownNewWidth.Focus();
        intUpDownNewHeight.Focus();
      }
      if (intUpDownNewWidth.IsKeyboardFocused)
      {
        intUpDownNewHeight.Focus();
        intUpDownNewWidth.Focus();
      }

      if (integerUpDownNewResolutionPercent.IsKeyboardFocused)
      {
        intUpDownNewHeight.Focus();
        integerUpDownNewResolutionPercent.Focus();
      }
      // Rotation is tested three ways, so focus held inside the control's inner parts also counts.
      // Focus goes to the rotation check box and is not handed back.
      if (intUpDownRotation.IsKeyboardFocused || intUpDownRotation.IsFocused || intUpDownRotation.IsKeyboardFocusWithin)
      {
        checkBoxRotation.Focus();
      }
      if (intUpDownJpegQuality.IsKeyboardFocused)
      {
        intUpDownNewHeight.Focus();
        intUpDownJpegQuality.Focus();
      }
      // When the Colors tab is selected, the preview button takes focus before the brightness,
      // contrast and gamma checks below run.
      if (tabItemColors.IsSelected)
      {
        buttonPreview.Focus();
      }
      // The colour boxes use the same lose-and-regain pair as the size boxes, each paired with a
      // neighbouring colour box.
      if (doubleUpDownBrightness.IsKeyboardFocused || doubleUpDownBrightness.IsFocused || doubleUpDownBrightness.IsKeyboardFocusWithin)
      {
        doubleUpDownContrast.Focus();
        doubleUpDownBrightness.Focus();
      }
      if (doubleUpDownContrast.IsKeyboardFocused || doubleUpDownContrast.IsFocused || doubleUpDownContrast.IsKeyboardFocusWithin)
      {
        doubleUpDownGamma.Focus();
        doubleUpDownContrast.Focus();
      }
      if (doubleUpDownGamma.IsKeyboardFocused || doubleUpDownGamma.IsFocused || doubleUpDownGamma.IsKeyboardFocusWithin)
      {
        doubleUpDownContrast.Focus();
        doubleUpDownGamma.Focus();
      }


      // Whatever happened above, focus ends on the destination-path button, so none of the
      // up-downs keeps focus while their sources are updated.
      buttonOpenDestinationPath.Focus();

      // Each control's Value binding is pushed explicitly. The generic argument, int? or double?,
      // selects the ValueProperty of the matching UpDownBase type, so it has to agree with the
      // control's value type.
      intUpDownNewHeight.GetBindingExpression(UpDownBase<int?>.ValueProperty).UpdateSource();
      intUpDownNewWidth.GetBindingExpression(UpDownBase<int?>.ValueProperty).UpdateSource();
      intUpDownJpegQuality.GetBindingExpression(UpDownBase<int?>.ValueProperty).UpdateSource();
      intUpDownRotation.GetBindingExpression(UpDownBase<int?>.ValueProperty).UpdateSource();
      integerUpDownNewResolutionPercent.GetBindingExpression(UpDownBase<int?>.ValueProperty).UpdateSource();
      doubleUpDownBrightness.GetBindingExpression(UpDownBase<double?>.ValueProperty).UpdateSource();
      doubleUpDownContrast.GetBindingExpression(UpDownBase<double?>.ValueProperty).UpdateSource();
      doubleUpDownGamma.GetBindingExpression(UpDownBase<double?>.ValueProperty).UpdateSource();
    }

    #region Context menu

    private void MenuItemInsertFilename_Click(object sender, RoutedEventArgs e)
    {
      InsertString(sender, Definitions.FilenamePlaceholder);
    }

    private void MenuItemInsertWidth_Click(object sender, RoutedEventArgs e)
    {
      InsertString(sender, Definitions.WidthPlaceholder);
    }

    private void MenuItemInsertHeight_Click(object sender, RoutedEventArgs e)
    {
      InsertString(sender, Definitions.HeightPlaceholder);
    }
    private void MenuItemInsertTitle_Click(object sender, RoutedEventArgs e)
    {
      InsertString(sender, Definitions.TitlePlaceholder);
    }

    private void MenuItemInsertAuthor_Click(object sender, RoutedEventArgs e)
    {
      InsertString(sender, Definitions.AuthorPlaceholder);
    }

    private void MenuItemInsertSubjectTitle_Click(object sender, RoutedEventArgs e)
    {
      InsertString(sender, Definitions.SubjectPlaceholder);
    }

    private void MenuItemInsertKeywords_Click(object sender, RoutedEventArgs e)
    {
      InsertString(sender, Definitions.KeywordsPlaceholder);
    }

    private void MenuItemInsertCreator_Click(object sender, RoutedEventArgs e)
    {
      InsertString(sender, Definitions.CreatorPlaceholder);
    }

    private void MenuItemInsertProducer_Click(object sender, RoutedEventArgs e)
    {
      InsertString(sender, Definitions.ProducerPlaceholder);
    }

    private void MenuItemInsertCreationDate_Click(object sender, RoutedEventArgs e)
    {
      InsertString(sender, Definitions.CreationDate);
    }

    private void MenuItemInsertCreationDateLong_Click(object sender, RoutedEventArgs e)
    {
      InsertString(sender, Definitions.CreationDateLong);
    }

    private void MenuItemInsertModificationDate_Click(object sender, RoutedEventArgs e)
    {
      InsertString(sender, Definitions.ModificationDate);
    }

    private void MenuItemInsertModificationDateLong_Click(object sender, RoutedEventArgs e)
    {
      InsertString(sender, Definitions.ModificationDateLong);
    }

    private void MenuItemInsertCurrentDate_Click(object sender, RoutedEventArgs e)
    {
      InsertString(sender, Definitions.CurrentDate);
    }

    private void MenuItemInsertCurrentDateLong_Click(object sender, RoutedEventArgs e)
    {
      InsertString(sender, Definitions.CurrentDateLong);
    }
    /// <summary>
    /// Inserts the placeholder into the TextBox that opened the context menu. Nested items such as
    /// the Numbering entries have a MenuItem as Parent, so the ContextMenu is looked up above them.
    /// </summary>
    private static void InsertString(object sender, string stringToInsert)
    {
      // Any sender other than a MenuItem inserts nothing.
      if (sender is MenuItem)
      {
        MenuItem menuItem = sender as MenuItem;
        while (menuItem.Parent is MenuItem)
        {
          menuItem = (MenuItem)menuItem.Parent;
        }
        // If the topmost MenuItem sits in something other than a ContextMenu, nothing is inserted.
        if (menuItem.Parent is ContextMenu)
        {
          ContextMenu contextMenu = menuItem.Parent as ContextMenu;
          // PlacementTarget is the element the menu was opened on; a target that is not a TextBox
          // gives null here.
          TextBox textBox = contextMenu.PlacementTarget as TextBox;
          ControlHelper.InsertStringIntoTextBox(textBox, stringToInsert);
        }
      }
    }
    #endregion


    #region Numbering

    private void MenuItemInsertNumbering1_Click(object sender, RoutedEventArgs e)
    {
      // Numbering items sit under a parent MenuItem, which InsertString climbs past to reach the
      // ContextMenu.
      InsertString(sender, Definitions.CounterOneDigit);
    }

    private void MenuItemInsertNumbering2_Click(object sender, RoutedEventArgs e)
    {
      InsertString(sender, Definitions.CounterTwoDigits);
    }

    private void MenuItemInsertNumbering3_Click(object sender, RoutedEventArgs e)
    {
      InsertString(sender, Definitions.CounterThreeDigits);
    }

    private void MenuItemInsertNumbering4_Click(object sender, RoutedEventArgs e)
    {
      InsertString(sender, Definitions.CounterFourDigits);
    }
    #endregion

    private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      
    }

    private void Image_ImageFailed(object sender, ExceptionRoutedEventArgs e)
    {

    }

    #region Watermark

    /// <summary>
    /// Runs before the preview command, so that a value still being typed reaches the view model.
    /// </summary>
    private void buttonPreview2_Click(object sender, RoutedEventArgs e)
    {
      UpdateBindings();
    }

    private void CheckBox_Checked(object sender, RoutedEventArgs e)
    {
      
    }
    #endregion

    #region Overlay

    private void MenuItemInsertFilenameOverlay_Click(object sender, RoutedEventArgs e)
    {
      // Overlay items do not look up the menu's target; they always insert into formattedTextBox.
      formattedTextBox.InsertString(Definitions.FilenamePlaceholder);
    }

    private void MenuItemInsertWidthOverlay_Click(object sender, RoutedEventArgs e)
    {
      formattedTextBox.InsertString(Definitions.WidthPlaceholder);
    }

    private void MenuItemInsertHeightOverlay_Click(object sender, RoutedEventArgs e)
    {
      formattedTextBox.InsertString(Definitions.HeightPlaceholder);
    }
    #endregion
  }
}
