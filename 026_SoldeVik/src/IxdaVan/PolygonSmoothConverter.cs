/*
 * Smooth converter for polygon feature classes that picks the row operator from Algorithm. The
 * B-spline value gets an operator that produces PolygonSmoother instances, and every other value
 * gets the Bezier operator.
 */
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.Common.Converters.Smooth;
using SoldeVik.IxdaVan.Core.Enums;

namespace IxdaVan
{
	internal class PolygonSmoothConverter : SmoothConverter
	{
		private string errorFlagFieldName = StringLookup.Decrypt("", 62160);
		public PolygonSmoothConverter(IAttributeTable attributeTable, bool useSelection, IQueryFilter filter = null) : base(attributeTable, useSelection, filter)
		{
		}
		protected override AttributeTableProcessor.RowOperator MakeOperator(ICursor inputCursor)
		{
			while (Algorithm != 0)
			{
				if (Algorithm == SmoothingAlgorithm.BSpline)
				{
					return new PolygonBSplineOper(this, errorFlagFieldName);
				}
				break;
			}
			while (true)
			{
				return new BezierSmoothConverterOper(this, errorFlagFieldName);
			}
		}
		protected class PolygonBSplineOper : BSplineSmoothConverterOper
		{
			public PolygonBSplineOper(SmoothConverter sc, string errorFlagFieldName) : base(sc, errorFlagFieldName)
			{
			}
			public override global::IxdaVan.IGeometrySmoother GetSmoother()
			{
				// ProcessRow asks for a smoother on each row, so every row gets a new
				// PolygonSmoother built from the level of detail captured with the operator.
				return new global::IxdaVan.PolygonSmoother(_levelOfDetail);
			}
		}
	}
}
