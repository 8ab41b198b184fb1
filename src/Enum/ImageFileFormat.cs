namespace PdfSplitAndMergeWPF.Enum
{
    /// <summary>
    /// Output file format. The values are the positions in the format list that MainWindowViewModel
    /// builds, and the integers stored in the settings.
    /// </summary>
    public enum ImageFileFormat
    {
        JPEG = 0,
        PNG = 1,
        BMP = 2,
        GIF = 3
    }
}
