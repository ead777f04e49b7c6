/*
 * Smooth converter for polyline feature classes. It hands each row to an operator that builds
 * PolylineSmoother instances when Algorithm is B-spline, and to the Bezier operator for any other
 * algorithm.
 */
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.Common.Converters.Smooth;
using SoldeVik.IxdaVan.Core.Enums;

namespace IxdaVan
{
	internal class PolylineSmoothConverter : SmoothConverter
	{
		private string errorFlagFieldName = StringLookup.Decrypt("", 61473);
		public PolylineSmoothConverter(IAttributeTable attributeTable, bool useSelection, IQueryFilter filter = null) : base(attributeTable, useSelection, filter)
		{
		}
		protected override AttributeTableProcessor.RowOperator MakeOperator(ICursor inputCursor)
		{
			while (Algorithm != 0)
			{
				if (Algorithm == SmoothingAlgorithm.BSpline)
				{
					return new PolylineBSplineOper(this, errorFlagFieldName);
				}
				break;
			}
			while (true)
			{
				return new BezierSmoothConverterOper(this, errorFlagFieldName);
			}
		}
		protected class PolylineBSplineOper : BSplineSmoothConverterOper
		{
			public PolylineBSplineOper(SmoothConverter sc, string errorFlagFieldName) : base(sc, errorFlagFieldName)
			{
			}
			public override global::IxdaVan.IGeometrySmoother GetSmoother()
			{
				// A new smoother is built for every row, using the level of detail the operator
				// copied when it was constructed.
				return new global::IxdaVan.PolylineSmoother(_levelOfDetail);
			}
		}
	}
}
