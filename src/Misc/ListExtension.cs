/*
 * Adds an in-place, ascending bubble sort to any non-generic IList. Every item must implement
 * IComparable, or the cast throws.
 */
using System;
using System.Collections;

namespace PdfSplitAndMergeWPF.Misc
{
    public static class ListExtension
    {
        public static void BubbleSort(this IList o)
        {
            for (int i = o.Count - 1; i >= 0; i--)
                for (int j = 1; j <= i; j++)
                {
                    object o1 = o[j - 1];
                    object o2 = o[j];
                    if (((IComparable)o1).CompareTo(o2) > 0)
                    {
                        // Remove followed by Insert at j moves o1 one place to the right, past o2.
                        // Each outer pass carries the largest remaining item to index i.
                        o.Remove(o1);
                        o.Insert(j, o1);
                    }
                }
        }
    }
}
