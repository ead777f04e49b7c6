/*
 * COM import of an IUnknown-based interface identified by its GUID, whose only member returns the
 * geoprocessing model, marshaled back as an interface.
 */
using System.Runtime.InteropServices;

namespace SoldeVik.IxdaVan.Tools
{
	[ComImport]
	[Guid("ABE9DAF6-69DD-4B6A-848B-857369170187")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IGPVariableManagerImpl
	{
		ESRI.ArcGIS.Geoprocessing.IMdModel Model
		{
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}
	}
}
