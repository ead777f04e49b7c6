/*
 * COM-visible IUnknown interface with two flags: Enabled and ShowMapLogicMessage.
 */
using System.Runtime.InteropServices;

namespace SoldeVik.MultipleLayouts.Configuration
{
    [Guid("d2283612-92e5-4451-9379-3d7f21a02dcf")]
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IMultipleLayoutsConfig
    {
        bool Enabled { get; set; }

        bool ShowMapLogicMessage { get; set; }
    }
}
