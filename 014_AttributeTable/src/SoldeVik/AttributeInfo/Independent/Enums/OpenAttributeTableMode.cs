/*
 * COM-visible choice of where an attribute table opens; Unknown is -1, below every real mode.
 */
using System.Runtime.InteropServices;

namespace SoldeVik.AttributeInfo.Independent.Enums
{
    [ComVisible(true)]
    [Guid("9AA8F94C-0E0F-4872-8AA5-AB573FCEB2D5")]
    public enum OpenAttributeTableMode
    {
        Unknown = -1,
        ArcMapAttributeTable = 0,
        StandaloneWindow = 1,
        StandaloneDockableWindow = 2,
        LastUsedWindow = 3,
        LastUsedDockableWindow = 4,
    }
}
