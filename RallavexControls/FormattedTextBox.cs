using System.Windows.Controls;

namespace RallavexControls
{
    /// <summary>
    /// The editor of the overlay text.
    /// </summary>
    public class FormattedTextBox : TextBox
    {
        /// <summary>
        /// Inserts the text at the caret, in place of the selection, and leaves the caret after it.
        /// </summary>
        public void InsertString(string text)
        {
            int caretIndex = SelectionStart + text.Length;
            SelectedText = text;
            Select(caretIndex, 0);
        }
    }
}
