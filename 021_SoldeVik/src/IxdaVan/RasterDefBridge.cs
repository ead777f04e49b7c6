/*
 * Exposes an ArcGIS raster definition through the IXtRasterDefBridge interface by passing its
 * properties through directly.
 */
namespace IxdaVan {

	using System;

	using ESRI.ArcGIS.Geodatabase;

	using SoldeVik.IxdaVan.Core;

	internal sealed class RasterDefBridge : IXtRasterDefBridge {
		private readonly IRasterDef _rasterDef;

		public RasterDefBridge(IRasterDef rasterDef){
			if (rasterDef == null)
				throw new ArgumentNullException("rasterDef");
			_rasterDef = rasterDef;
		}

		public string Description {
			get {
				return this._rasterDef.Description;
			}
		}

		public bool IsManaged {
			get {
				return this._rasterDef.IsManaged;
			}
		}

		public object OriginalObject {
			get {
				return _rasterDef;
			}
		}

		public IXtSpatialReferenceBridge SpatialReference {
			get {
                var sr = this._rasterDef.SpatialReference;
				// A null spatial reference stays null. Otherwise it is wrapped in a new bridge on
				// each read.
				return sr == null ? null : new SpatialReferenceBridge(sr);
			}
		}
	}
}
