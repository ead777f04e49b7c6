/*
 * Copies features from an input feature class into the output feature class, converting shapes
 * when the two shape types differ. MakeOperator chooses a row operator by comparing the input and
 * output shape types. For each row, DoOperate sets the current id and passes a copy of the shape
 * to ProcessGeometry. ProcessGeometry calls SaveGeometry zero or more times, and each call writes
 * the id, if an id field is present, and the shape into the row buffer, then inserts one row. One
 * input feature can therefore give several output rows that share the same id.
 */
using System;
using System.Globalization;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using IxdaVan;

namespace SoldeVik.Common.Converters
{
	/// <summary>
	/// Класс, выполняющий конвертацию геометрии типа Features
	/// </summary>
	public partial class FeaturesConverter : CursorCreatorConverter<SelectionInputCursorCreator>
	{
		public FeaturesConverter(IAttributeTable attribTable, Boolean useSelection, IQueryFilter filter) : base(attribTable, false, filter)
		{
			// The selection flag goes to the cursor creator, not through the base constructor,
			// which is always passed false.
			Creator.UseSelection = useSelection;
		}

		protected sealed class EqualTypesTransferConverterOper : TransferConverterOper
		{
			public EqualTypesTransferConverterOper(FeaturesConverter converter) : base(converter)
			{
			}

			protected override void ProcessGeometry(IGeometry geometry)
			{
				SaveGeometry(geometry);
			}
		}

		protected abstract partial class TransferConverterOper : AttributeTableOutput.RowWriter
		{
			private readonly Int32 idFieldIndex;

			private readonly Boolean useObjectId;

			private readonly esriFieldType idFieldType;

			/// <summary>
			/// Holds the id of the row being processed; every row saved for that input feature gets
			/// this value.
			/// </summary>
			private Int32 currentId;

			protected void SaveGeometry(IGeometry geometry)
			{
				IGeometry arg = geometry;
				// A negative idFieldIndex means no id field is written.
				if (idFieldIndex >= 0)
				{
					SetRowValue(idFieldIndex, GetIdValue(currentId, idFieldType));
				}
				WriteShape(arg);
				base.Cursor.InsertRow(base.RowBuffer);
			}

			private static Object GetIdValue(Int32 featureId, esriFieldType fieldType)
			{
				// The id is converted to the field's type. For example, 42 becomes 42.0 for Double
				// and "42" for String. Any other field type throws NotSupportedException.
				switch (fieldType)
				{
					case esriFieldType.esriFieldTypeDouble:
						return (Double) featureId;
					case esriFieldType.esriFieldTypeInteger:
						return featureId;
					case esriFieldType.esriFieldTypeSingle:
						return (Single) featureId;
					case esriFieldType.esriFieldTypeString:
						return featureId.ToString(CultureInfo.InvariantCulture);
					default:
						throw new NotSupportedException();
				}
			}

			protected abstract void ProcessGeometry(IGeometry geometry);

			protected override void DoOperate(IRow row, TrackCancelHelper tracker)
			{
				// With useObjectId the source OID is used. Otherwise a counter is incremented on
				// each row, so ids are consecutive in cursor order.
				if (useObjectId)
				{
					currentId = row.OID;
				}
				else
				{
					currentId++;
				}
				// ShapeCopy is passed on so conversions never work on the feature's own shape.
				ProcessGeometry(((IFeature) row).ShapeCopy);
			}

			protected override String DoDescription(Int64 count)
			{
				return String.Format(Common.Properties.Resources.TextResource28, count);
			}
		}

		protected sealed class ToMultipointsTransferConverterOper : TransferConverterOper
		{
			public ToMultipointsTransferConverterOper(FeaturesConverter converter) : base(converter)
			{
			}

			protected override void ProcessGeometry(IGeometry geometry)
			{
				IMultipoint multipoint = null;
				IPointCollection pointCollection = geometry as IPointCollection;
				// The loop body runs at most once because pointCollection is set to null. A
				// geometry that is not a point collection writes no row.
				while (pointCollection != null)
				{
					if (multipoint == null)
					{
						multipoint = new MultipointClass
						{
							SpatialReference = geometry.SpatialReference
						};
					}
					((IPointCollection) multipoint).SetPointCollection(pointCollection);
					pointCollection = null;
				}
				if (multipoint != null)
				{
					SaveGeometry(multipoint);
				}
			}
		}

		protected sealed class ToPointsTransferConverterOper : TransferConverterOper
		{
			public ToPointsTransferConverterOper(FeaturesConverter converter) : base(converter)
			{
			}

			protected override void ProcessGeometry(IGeometry geometry)
			{
				IPoint point = null;
				IPointCollection pointCollection = geometry as IPointCollection;
				// Each vertex becomes its own output row. A polyline with 5 vertices writes 5
				// point rows, all with the same id.
				while (pointCollection != null)
				{
					MultipointClass multipointClass = new MultipointClass
					{
						SpatialReference = geometry.SpatialReference
					};
					((IPointCollection) multipointClass).SetPointCollection(pointCollection);
					IEnumVertex enumVertices = ((IPointCollection) multipointClass).EnumVertices;
					enumVertices.Reset();
					// Only the point is used; the part and vertex indices returned by Next are
					// discarded.
					enumVertices.Next(out point, out Int32 UnsetA, out Int32 Unset2);
					while (point != null)
					{
						SaveGeometry(point);
						enumVertices.Next(out point, out UnsetA, out Unset2);
					}
					pointCollection = null;
				}
			}
		}

		public string IdFieldName
		{
			get;
			set;
		}

		public IFeatureClass OutputFeatureClass
		{
			set
			{
				((AttributeTableOutput) this).OutputTable = value as ITable;
			}
			get
			{
				return ((AttributeTableOutput) this).OutputTable as IFeatureClass;
			}
		}

		protected override AttributeTableProcessor.RowOperator MakeOperator(ICursor inputCursor)
		{
			// The input table must be a feature class for this cast.
			esriGeometryType shapeType = ((IFeatureClass) ((AttributeTableProcessor) this).Table).ShapeType;
			esriGeometryType shapeType2 = OutputFeatureClass.ShapeType;
			// Equal shape types copy shapes unchanged. Otherwise only point, multipoint and
			// polyline outputs are handled, and any other output type throws.
			if (shapeType == shapeType2)
			{
				return new EqualTypesTransferConverterOper(this);
			}
			switch (shapeType2)
			{
				case esriGeometryType.esriGeometryPoint:
					return new ToPointsTransferConverterOper(this);
				case esriGeometryType.esriGeometryMultipoint:
					return new ToMultipointsTransferConverterOper(this);
				case esriGeometryType.esriGeometryPolyline:
					return new ToPolylinesTransferConverterOper(this);
				default:
					throw new NotSupportedException();
			}
		}

		protected sealed class ToPolylinesTransferConverterOper : TransferConverterOper
		{
			public ToPolylinesTransferConverterOper(FeaturesConverter converter) : base(converter)
			{
			}

			protected override void ProcessGeometry(IGeometry geometry)
			{
				// Boundary gives the outline of the shape; for a polygon input, this is a polyline
				// along its rings.
				SaveGeometry(((ITopologicalOperator) geometry).Boundary);
			}
		}
	}
}
