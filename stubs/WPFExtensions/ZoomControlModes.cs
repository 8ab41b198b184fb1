// Stand-in for WPFExtensions.Controls: only the zoom modes that IxtaNor sets.
namespace WPFExtensions.Controls
{
    public enum ZoomControlModes
    {
        Fill,
        Custom
    }
}
