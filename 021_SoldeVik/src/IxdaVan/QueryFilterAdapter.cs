/*
 * Implements IXtQueryFilter by forwarding every property and method to an IXtQueryFilterBridge.
 * Subfields, the where clause and each field's output spatial reference are read from and written
 * to the wrapped native filter.
 */
using ESRI.ArcGIS.Geometry;

using SoldeVik.IxdaVan.Core;


namespace IxdaVan {
	internal sealed class QueryFilterAdapter : IXtQueryFilter {
		private readonly IXtQueryFilterBridge _bridge;

		public QueryFilterAdapter(IXtQueryFilterBridge bridge) {
			_bridge = bridge;
		}

		public IXtQueryFilterBridge Bridge {
			get {
				return _bridge;
			}
		}

		public string SubFields {
			get {
				return _bridge.SubFields;
			}
			set {
				_bridge.SubFields = value;
			}
		}

		public string WhereClause {
			get {
				return _bridge.WhereClause;
			}
			set {
				_bridge.WhereClause = value;
			}
		}

		public void AddField(string subField) {
			_bridge.AddField(subField);
		}

		/// <summary>
		/// This get_/set_ pair stands for the indexed OutputSpatialReference property, keyed by
		/// field name.
		/// </summary>
		public IXtSpatialReference get_OutputSpatialReference(string fieldName) {
			return _bridge.get_OutputSpatialReference(fieldName);
		}

		public void set_OutputSpatialReference(string fieldName, IXtSpatialReference outputSpatialReference) {
			_bridge.set_OutputSpatialReference(fieldName, outputSpatialReference);
		}
	}
}
