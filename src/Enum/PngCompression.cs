namespace PdfSplitAndMergeWPF.Enum
{
    /// <summary>
    /// PNG compression, as zlib levels.
    /// </summary>
    public enum PngCompression
    {
        NoCompression = 0,
        BestSpeed = 1,
        DefaultCompression = 6,
        BestCompression = 9
    }
}
