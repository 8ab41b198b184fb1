/*
 * Pairs a WPF HorizontalAlignment with its localized label, so alignment choices can be offered in
 * a bound list, and builds the list of all four choices.
 */
using System.Collections.ObjectModel;
using System.Windows;
using PdfSplitAndMergeWPF.Resources;

namespace PdfSplitAndMergeWPF.Model
{
    public class HorizontalAlignmentWithTranslation
    {
        public HorizontalAlignmentWithTranslation(HorizontalAlignment pHorizontalAlignment, string pTranslation)
        {
            HorizontalAlignment = pHorizontalAlignment;
            Translation = pTranslation;
        }

        /// <summary>
        /// Both properties are publicly settable but raise no change notification, so a bound
        /// control does not see later edits.
        /// </summary>
        public HorizontalAlignment HorizontalAlignment {get; set;}
        public string Translation {get; set;}

        /// <summary>
        /// Gets all HorizontalAlignments with translation.
        /// </summary>
        public static ObservableCollection<HorizontalAlignmentWithTranslation> GetAllValues()
        {
            // Builds a new collection on every call, with Left, Center, Right and Stretch in that
            // order. The labels are read from Strings at the time of the call, so callers do not
            // share instances.
            return new ObservableCollection<HorizontalAlignmentWithTranslation>
            {
                new HorizontalAlignmentWithTranslation(HorizontalAlignment.Left, Strings.HorizontalAlignmentLeft),
                new HorizontalAlignmentWithTranslation(HorizontalAlignment.Center, Strings.HorizontalAlignmentCenter),
                new HorizontalAlignmentWithTranslation(HorizontalAlignment.Right, Strings.HorizontalAlignmentRight),
                new HorizontalAlignmentWithTranslation(HorizontalAlignment.Stretch, Strings.HorizontalAlignmentStrech)
            };
        }
    }
}
