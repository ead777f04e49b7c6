/*
 * Wraps a raster-definition bridge in the public IXtRasterDef interface and passes each property
 * through to it.
 */
namespace SoldeVik.IxdaVan.Core {
	using System;

	public class XtRasterDef : IXtRasterDef {

		private IXtRasterDefBridge xRasterDef;

		public XtRasterDef(IXtRasterDefBridge rasterDefBridge) {
			if (rasterDefBridge == null)
				throw new ArgumentNullException("rasterDefBridge");
			this.xRasterDef = rasterDefBridge;
		}

		public string Description {
			get {
				return this.xRasterDef.Description;
			}
		}

		public bool IsManaged {
			get {
				return this.xRasterDef.IsManaged;
			}
		}

		public object OriginalObject {
			get {
				return this.xRasterDef.OriginalObject;
			}
		}

		public IXtSpatialReference SpatialReference {
			get {
				IXtSpatialReferenceBridge sr = this.xRasterDef.SpatialReference;
				// A null bridge spatial reference maps to null. Otherwise
				// XtSpatialReference.Create builds a new wrapper on each read.
				return sr == null ? null : XtSpatialReference.Create(sr);
			}
		}
	}
}
