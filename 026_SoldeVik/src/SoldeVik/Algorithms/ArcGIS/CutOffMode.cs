/*
 * Two cut-off modes numbered from one, so zero names no member.
 */
namespace SoldeVik.Algorithms.ArcGIS
{
    public enum CutOffMode
    {
        Absolute = 1,
        Relative = 2,
    }
}
