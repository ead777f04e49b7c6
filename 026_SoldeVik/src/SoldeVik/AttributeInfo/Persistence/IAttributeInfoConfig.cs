/*
 * COM-visible IUnknown interface holding two attribute settings: the default way tables open and
 * the feature image drawing mode.
 */
using System.Runtime.InteropServices;
using SoldeVik.AttributeInfo.Independent.Enums;

namespace SoldeVik.AttributeInfo.Persistence
{
    [Guid("0b53cce2-ddd3-47b4-8435-f89a37565ad7")]
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAttributeInfoConfig
    {
        OpenAttributeTableModeStub DefaultOpenTableMode { get; set; }

        DrawFeatureImageModeStub DrawFeatureImageMode { get; set; }
    }
}
