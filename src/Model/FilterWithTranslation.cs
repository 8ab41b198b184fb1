/*
 * Pairs a FreeImage resampling filter with its display text, so a list of filters can be shown by
 * label while code reads the filter value. The private setters mean that only the constructor sets
 * either property.
 */
using FreeImageAPI;
using PdfSplitAndMergeWPF.Resources;

namespace PdfSplitAndMergeWPF.Model
{
    public class FilterWithTranslation
    {
        private FREE_IMAGE_FILTER _filter;
        private string _translation;

        public FilterWithTranslation(FREE_IMAGE_FILTER filter, string translation)
        {
            Filter = filter;
            Translation = translation;
        }

        public FREE_IMAGE_FILTER Filter
        {
            get { return _filter; }
            private set { _filter = value; }
        }

        public string Translation
        {
            get { return _translation; }
            private set { _translation = value; }
        }
    }
}
