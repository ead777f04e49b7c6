/*
 * COM-visible, IUnknown-based interface with one method that updates history for an ArcGIS layer.
 */
namespace MetadataEditor.Toolbar.Extensions;

using ESRI.ArcGIS.Carto;
using System.Runtime.InteropServices;

[ComVisible(true)]
[Guid("41a06c3b-3fd7-4533-bf1f-bb46dd448e18")]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
public interface IDataHistory
{
    void UpdateLayerHistory(ILayer layer);
}
