/*
 * Wraps an ArcObjects IQueryFilter. Subfields, the where clause and AddField pass straight
 * through. Output spatial references are converted between native ISpatialReference and
 * IXtSpatialReference in both directions, and NativeFilter returns the wrapped filter.
 */
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

using SoldeVik.IxdaVan.Core;

namespace IxdaVan
{
	internal sealed class QueryFilterBridge
	{
		private readonly IQueryFilter _queryFilter;

		public QueryFilterBridge(IQueryFilter queryFilter)
		{
			_queryFilter = queryFilter;
		}

		public object NativeFilter
		{
			get
			{
				return _queryFilter;
			}
		}

		public string SubFields
		{
			get
			{
				return _queryFilter.SubFields;
			}
			set
			{
				_queryFilter.SubFields = value;
			}
		}

		public string WhereClause
		{
			get
			{
				return _queryFilter.WhereClause;
			}
			set
			{
				_queryFilter.WhereClause = value;
			}
		}

		public void AddField(string subField)
		{
			_queryFilter.AddField(subField);
		}

		public IXtSpatialReference GetOutputSpatialReference(string fieldName)
		{
			// Each call builds a new SpatialReferenceBridge and XtSpatialReference around whatever
			// the native filter returns for that field.
			return XtSpatialReference.Create(new SpatialReferenceBridge(_queryFilter.get_OutputSpatialReference(fieldName)));
		}

		public void SetOutputSpatialReference(string fieldName, IXtSpatialReference outputSpatialReference)
		{
			_queryFilter.set_OutputSpatialReference(fieldName, (ISpatialReference)outputSpatialReference.OriginalObject);
		}
	}
}
