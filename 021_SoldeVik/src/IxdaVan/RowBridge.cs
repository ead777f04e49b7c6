/*
 * Adapts an ArcObjects IRow to IXtRowBridge. Fields and Table return new wrapper objects on each
 * access. Geometry values that are read get wrapped, while other reads and all writes pass through
 * unchanged.
 */
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

using System;
using SoldeVik.IxdaVan.Core;


namespace IxdaVan {
	internal sealed class RowBridge : IXtRowBridge {
		private readonly IRow _row;

		public RowBridge(IRow row) {
			_row = row;
		}

		public object Row {
			get {
				return _row;
			}
		}

		public IXtFields Fields {
			get {
				return XtAoFactory.Instance.ConstructXtFields(_row.Fields);
			}
		}

		public bool HasOID {
			get {
				return _row.HasOID;
			}
		}

		public int OID {
			get {
				return _row.OID;
			}
		}

		public IXtTable Table {
			get {
				return new XtTableWrapper(new EsriTableBridge(_row.Table));
			}
		}

		public void Delete() {
			_row.Delete();
		}

		public object get_Value(int Index) {
			object value = _row.get_Value(Index);
			// An IGeometry value comes back as an XtGeometry over an EsriGeometryBridge; a string
			// or DBNull is returned as is.
			return (value is IGeometry) ? XtGeometry.CreateXtGeometry(new EsriGeometryBridge(value as IGeometry)) : value;
		}

		public void set_Value(int Index, object Value) {
			_row.set_Value(Index, Value);
		}

		public void Store() {
			_row.Store();
		}
	}
}
