/*
 * Pairs a PngCompression level with its localized label and builds the list of all four levels for
 * a selection control. Unlike the filter pair, both properties can be set after construction, and
 * they raise no change notification.
 */
using System.Collections.ObjectModel;
using PdfSplitAndMergeWPF.Enum;
using PdfSplitAndMergeWPF.Resources;

namespace PdfSplitAndMergeWPF.Model
{
    public class PngCompressionWithTranslation
    {
        private PngCompression _pngCompression;
        private string _translation;

        public PngCompressionWithTranslation(PngCompression pngCompression, string translation)
        {
            // Fields are assigned directly, which bypasses the public setters. Those setters hold
            // no logic, so the result is the same.
            _pngCompression = pngCompression;
            _translation = translation;
        }

        public PngCompression PngCompression
        {
            get { return _pngCompression; }
            set { _pngCompression = value; }
        }

        public string Translation
        {
            get { return _translation; }
            set { _translation = value; }
        }

        public static ObservableCollection<PngCompressionWithTranslation> GetAllValues()
        {
            // Builds a new collection on each call, in the order DefaultCompression, BestSpeed,
            // BestCompression, NoCompression. This is not the order of the compression strength.
            // The default level is first, so a control that picks the first item starts on it.
            return new ObservableCollection<PngCompressionWithTranslation>
                       {
                           new PngCompressionWithTranslation(PngCompression.DefaultCompression,
                                                             
                                                             Strings.PngCompressionDefaultCompression),
                           new PngCompressionWithTranslation(PngCompression.BestSpeed, Strings.PngCompressionBestSpeed),
                           new PngCompressionWithTranslation(PngCompression.BestCompression,
                                                             Strings.PngCompressionBestCompression),
                           new PngCompressionWithTranslation(PngCompression.NoCompression,
                                                             Strings.PngCompressionNoCompression)
                       };
        }
    }
}
