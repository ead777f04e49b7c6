/*
 * COM-visible IUnknown interface for pushing layer metadata updates. Only the IntPtr overload
 * reaches COM, and the object overload stays managed-only.
 */
using System;
using System.Runtime.InteropServices;

namespace MetadataEditor.Toolbar.Extensions
{
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComVisible(true)]
    [Guid("6c360c91-44dc-4cfb-a699-e709ef0419e4")]
    public interface IMetadataSynchronizer
    {
        void UpdateLayersMetadata(IntPtr layer);

        [ComVisible(false)]
        void UpdateLayersMetadata(object layer);
    }
}
