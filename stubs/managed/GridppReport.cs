// Stand-in for the Grid++Report COM interop type grproLib.GridppReport (Windows only).
// PosDataExchange creates one per instance and uses no member, so a plain class suffices.
namespace grproLib
{
    public class GridppReport
    {
    }
}
