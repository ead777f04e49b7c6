/*
 * Exposes an IGeometryDef through IXtGeometryDefBridge, passing reads straight through and writing
 * geometry type and spatial reference by casting to IGeometryDefEdit.
 */
using ESRI.ArcGIS.Geodatabase;

using SoldeVik.IxdaVan.Core;


namespace IxdaVan {
	internal sealed class GeometryDefBridge : IXtGeometryDefBridge {
		private readonly IGeometryDef geometryDef;


		public GeometryDefBridge(IGeometryDef sourceGeometryDef) {
			geometryDef = sourceGeometryDef;
		}

		public int AvgNumPoints {
			get {
				return geometryDef.AvgNumPoints;
			}
		}

		public XtGeometryType GeometryType {
			get {
				return geometryDef.GeometryType.ToXtGeometryType();
			}
			set {
				((IGeometryDefEdit)geometryDef).GeometryType = value.ToEsriGeometryType();
			}
		}

		public int GridCount {
			get {
				return geometryDef.GridCount;
			}
		}

		public double GetGridSize(int index) {
			return geometryDef.get_GridSize(index);
		}

		public bool HasM {
			get {
				return geometryDef.HasM;
			}
		}

		public bool HasZ {
			get {
				return geometryDef.HasZ;
			}
		}

		/// <summary>
		/// Each get wraps the current spatial reference in a new bridge; setting null clears it, as
		/// does a bridge whose original object is not an ISpatialReference.
		/// </summary>
		public IXtSpatialReferenceBridge SpatialReference {
			get {
				return new SpatialReferenceBridge(geometryDef.SpatialReference);
			}
			set {
				((IGeometryDefEdit)geometryDef).SpatialReference = value == null ? null : value.OriginalObject as ESRI.ArcGIS.Geometry.ISpatialReference;
			}
		}
	}
}
