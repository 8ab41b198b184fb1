namespace PdfSplitAndMergeWPF.Enum
{
    /// <summary>
    /// Rotation chosen for the whole batch; the values are the integers stored in the settings.
    /// </summary>
    public enum RotationType
    {
        Rotate90 = 0,
        Rotate180 = 1,
        Rotate270 = 2,
        RotateFree = 3
    }
}
