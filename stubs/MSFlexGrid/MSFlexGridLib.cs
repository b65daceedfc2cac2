// Stand-in for the MSFlexGrid type library enums (MSFlexGridLib): only the values the code uses.
namespace MSFlexGridLib
{
    public enum AlignmentSettings
    {
        flexAlignCenterCenter = 4,
    }

    public enum AllowUserResizeSettings
    {
        flexResizeNone = 0,
        flexResizeColumns = 1,
    }
}
