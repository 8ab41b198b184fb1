/*
 * Opens the product's purchase page through the shell's default handler for web links.
 */
using System.Diagnostics;
using System.Windows;

namespace PdfSplitAndMergeWPF.Misc
{
    public class FreewareHelper
    {
        public static void BuyNow()
        {
            Process.Start("https://www.regnow.com/checkout/cart/add/PRODUCT_ID-3");
        }
    }
}
