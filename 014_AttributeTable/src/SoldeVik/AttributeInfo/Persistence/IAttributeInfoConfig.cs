/*
 * COM-visible IUnknown interface with a fixed GUID that holds the default table-open mode and the
 * feature-image drawing mode.
 */
using System.Runtime.InteropServices;
using SoldeVik.AttributeInfo.Independent.Enums;

namespace SoldeVik.AttributeInfo.Persistence
{
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("0b53cce2-ddd3-47b4-8435-f89a37565ad7")]
    public interface IAttributeInfoConfig
    {
        OpenAttributeTableMode DefaultOpenTableMode { get; set; }
        DrawFeatureImageMode DrawFeatureImageMode { get; set; }
    }
}
