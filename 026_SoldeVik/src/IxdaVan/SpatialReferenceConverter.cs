/*
 * Stores a spatial reference as an ESRI spatial reference string and rebuilds the wrapper from it.
 * FromRegistry unwraps IXtSpatialReference to its OriginalObject and exports it; ToRegistry parses
 * the string through a factory and wraps the result with XtAoFactory.
 */
namespace IxdaVan {
	using System.Runtime.InteropServices;
	using ESRI.ArcGIS.Geometry;
	using Microsoft.Win32;
	using SoldeVik.Utils;
	using SoldeVik.IxdaVan.Core;
	using SoldeVik.IxdaVan.Tools.Customization;

	internal sealed class SpatialReferenceConverter : IRegistryValueConverter {
		public RegistryValue FromRegistry( object value ) {
			string text = string.Empty;

			// Any other value, or a wrapper whose OriginalObject lacks the export interface, is
			// stored as an empty string, which ToRegistry returns as null.
			if ( value is IXtSpatialReference xtSr && xtSr.OriginalObject is IESRISpatialReferenceGEN esriSpatialReference ) {
				esriSpatialReference.ExportToESRISpatialReference( out string esriSrString, out _ );
				text = esriSrString;
			} 

			return new RegistryValue { Value = text, Kind = RegistryValueKind.String };
		}

		public object ToRegistry( RegistryValue registryValue ) {
			var text = registryValue.Value as string;
			if ( string.IsNullOrEmpty( text ) )
				return null;

			try {
				var srFactory = SoldeVik.Utils.AL.SpatialReference.CreateFactory();
				srFactory.CreateESRISpatialReference( text, out ISpatialReference spatialReference, out _ );

				return XtAoFactory.Instance.ConstructXtSpatialReference( spatialReference );
			} catch ( COMException ) {
				return null;
			}
		}
	}
}
