using System.Windows.Controls;

namespace PdfSplitAndMergeWPF.Util
{
    public class ControlHelper
    {
        /// <summary>
        /// Inserts the text at the caret, in place of the selection, and leaves the caret after it.
        /// A null text box is left alone.
        /// </summary>
        public static void InsertStringIntoTextBox(TextBox textBox, string text)
        {
            if (textBox == null)
            {
                return;
            }
            int caretIndex = textBox.SelectionStart + text.Length;
            textBox.SelectedText = text;
            textBox.Select(caretIndex, 0);
        }
    }
}
