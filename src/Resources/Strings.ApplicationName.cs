/*
 * Holds the application name as a plain, reassignable static field.
 */
namespace PdfSplitAndMergeWPF.Resources
{
    public partial class Strings
    {
        public static string ApplicationName = "IxtaNor";
    }
}
