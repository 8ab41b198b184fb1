namespace PdfSplitAndMergeWPF.Resources
{
    public class Strings2
    {
        public static string ApplicationName = "IxtaNor";
    }
}
