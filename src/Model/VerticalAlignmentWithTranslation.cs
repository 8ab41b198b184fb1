/*
 * Pairs a WPF VerticalAlignment with its localized label, so vertical alignment choices can fill a
 * bound list, and builds the list of all four values.
 */
using System.Collections.ObjectModel;
using System.Windows;
using PdfSplitAndMergeWPF.Resources;

namespace PdfSplitAndMergeWPF.Model
{
    public class VerticalAlignmentWithTranslation
    {
        public VerticalAlignmentWithTranslation(VerticalAlignment pVerticalAlignment, string pTranslation)
        {
            VerticalAlignment = pVerticalAlignment;
            Translation = pTranslation;
        }

        /// <summary>
        /// Plain auto-properties with public setters, and no change notification reaches bound
        /// controls.
        /// </summary>
        public VerticalAlignment VerticalAlignment {get; set;}
        public string Translation {get; set;}

        /// <summary>
        /// Gets all VerticalAlignments with translation.
        /// </summary>
        public static ObservableCollection<VerticalAlignmentWithTranslation> GetAllValues()
        {
            // Builds a new collection per call, ordered Top, Center, Bottom, Stretch, and reads
            // each label from Strings at that moment.
            return new ObservableCollection<VerticalAlignmentWithTranslation>
            {
                new VerticalAlignmentWithTranslation(VerticalAlignment.Top, Strings.VerticalAlignmentTop),
                new VerticalAlignmentWithTranslation(VerticalAlignment.Center, Strings.VerticalAlignmentCenter),
                new VerticalAlignmentWithTranslation(VerticalAlignment.Bottom, Strings.VerticalAlignmentBottom),
                new VerticalAlignmentWithTranslation(VerticalAlignment.Stretch, Strings.VerticalAlignmentStretch)
            };
        }
    }
}
