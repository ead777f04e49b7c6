/*
 * When a non-empty geometry is selected, this restructures an attribute table so that each row's
 * geometry becomes the part lying outside that geometry. MakeOperator picks the clipping operator.
 * That operator's constructor reads BufferDistance and BufferUnits once, so both must be set
 * before MakeOperator runs. The constructor projects the selected geometry into the table's
 * spatial reference, optionally with a widened XY tolerance. TopologicalTransform then projects
 * each row geometry, returns null when it is fully covered, and otherwise subtracts the overlap,
 * retrying in a fallback spatial reference if the first subtraction throws.
 */
using System;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Common;
using SoldeVik.Common.Converters;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Logging;


namespace IxdaVan
{
	internal class GeometryTableRestructurer : TableRestructurer
	{
		private readonly IGeometry selectedGeometry;

		private double bufferDistance;

		private esriUnits bufferUnits;

		public double BufferDistance
		{
			get
			{
				return this.bufferDistance;
			}
			set
			{
				this.bufferDistance = value;
			}
		}

		public esriUnits BufferUnits
		{
			get
			{
				return this.bufferUnits;
			}
			set
			{
				this.bufferUnits = value;
			}
		}

		public GeometryTableRestructurer(IAttributeTable inputTable, IGeometry selectedFeature, bool selectedOnly, IQueryFilter filter) : base(inputTable, false, selectedOnly, filter)
		{
			this.selectedGeometry = selectedFeature;
		}

		/// <summary>
		/// A null or empty selection falls back to the base operator, so rows pass through without
		/// any clipping.
		/// </summary>
		protected override AttributeTableProcessor.RowOperator MakeOperator(ICursor inputCursor)
		{
			if (!GeometryUtils.IsNullOrEmpty(this.selectedGeometry))
			{
				return new GeometryTableRestructurer.ProjectionOperator(this);
			}
			return base.MakeOperator(inputCursor);
		}

		private class ProjectionOperator : TableRestructurer.ConverterOperator
		{
			private readonly ISpatialReference fallbackSpatialReference;

			private readonly IGeometry clipGeometry;

			private readonly ISpatialReference projectedSpatialReference;

			public ProjectionOperator(GeometryTableRestructurer converter) : base(converter)
			{
				this.projectedSpatialReference = ((IGeoDataset)converter.Table).SpatialReference;
				this.fallbackSpatialReference = SpatialReferences.NAD83;
				double bufferDistance = converter.BufferDistance;
				esriUnits bufferUnits = converter.BufferUnits;
				// A buffer applies only when the distance is positive and the units fall inside
				// the enum range.
				if (bufferDistance > 0 && bufferUnits >= esriUnits.esriUnknownUnits && bufferUnits < esriUnits.esriUnitsLast)
				{
					// With esriUnknownUnits the distance is used as-is in the table's units, so a
					// distance of 5 becomes an XY tolerance of 5.
					this.projectedSpatialReference = WithXYTolerance(this.projectedSpatialReference, (bufferUnits != esriUnits.esriUnknownUnits ? SoldeVik.Utils.AL.UnitConverter.ConvertUnits(bufferDistance, bufferUnits, (ISpatialReferenceInfo)this.projectedSpatialReference) : bufferDistance));
					// The inherited spatial reference is replaced with the tolerance-adjusted one.
					this._spatialReference = this.projectedSpatialReference;
					// The fallback always converts the distance into its own units, whatever the
					// buffer units are.
					this.fallbackSpatialReference = WithXYTolerance(this.fallbackSpatialReference, SoldeVik.Utils.AL.UnitConverter.ConvertUnits(bufferDistance, bufferUnits, (ISpatialReferenceInfo)this.fallbackSpatialReference));
				}
				// The clip shape is projected and simplified once here, and every row is then
				// tested against that same shape.
				IGeometry geometry = GeometryUtils.CloneAndProject<IGeometry>(converter.selectedGeometry, this.projectedSpatialReference);
				AttributeTableProcessor.SimplifyGeometry(geometry as ITopologicalOperator, true);
				this.clipGeometry = geometry;
			}

			/// <summary>
			/// The reference is cloned, so the table's reference or the shared NAD83 instance is
			/// not altered when the tolerance is set. Unless XYToleranceValid reports 3, the
			/// tolerance is first reset to its minimum and then its default before the requested
			/// value is assigned.
			/// </summary>
			private static ISpatialReference WithXYTolerance(ISpatialReference spatialReference, double tolerance)
			{
				spatialReference = ((IClone)spatialReference).Clone() as ISpatialReference;
				ISpatialReferenceTolerance spatialReferenceTolerance = spatialReference as ISpatialReferenceTolerance;
				if (spatialReferenceTolerance != null)
				{
					if ((int)spatialReferenceTolerance.XYToleranceValid != 3)
					{
						spatialReferenceTolerance.SetMinimumXYTolerance();
						spatialReferenceTolerance.SetDefaultXYTolerance();
					}
					spatialReferenceTolerance.XYTolerance = tolerance;
				}
				return spatialReference;
			}

			protected override IGeometry TopologicalTransform(IGeometry geometry)
			{
				// If the clip geometry cannot answer relational queries, every row geometry is
				// returned unchanged.
				IRelationalOperator relationalOperator = this.clipGeometry as IRelationalOperator;
				if (relationalOperator == null)
				{
					return geometry;
				}
				if (GeometryUtils.IsNullOrEmpty(geometry))
				{
					return null;
				}
				IGeometry projected = GeometryUtils.CloneAndProject<IGeometry>(geometry, this.projectedSpatialReference);
				if (projected.IsEmpty)
				{
					Logger.Info(StringLookup.Decrypt("", 60891), new object[0]);
					return null;
				}
				AttributeTableProcessor.SimplifyGeometry(projected as ITopologicalOperator, true);
				if (projected.IsEmpty)
				{
					Logger.Info(StringLookup.Decrypt("", 58541), new object[0]);
					return null;
				}
				// A geometry lying wholly inside the selection has nothing left after subtraction,
				// so null is returned.
				if (relationalOperator.Contains(projected))
				{
					return null;
				}
				// A point that is not contained is returned unchanged in its original spatial
				// reference, not the projected copy.
				if (geometry.GeometryType == esriGeometryType.esriGeometryPoint)
				{
					return geometry;
				}
				IEnvelope envelope = projected.Envelope;
				if (envelope.IsEmpty)
				{
					return null;
				}
				// A zero-area envelope, such as that of a horizontal line from (0,0) to (10,0), is
				// grown by one unit on each side to (-1,-1)–(11,1), so the clip still has area.
				if (envelope.Width == 0 || envelope.Height == 0)
				{
					envelope.Expand(1, 1, false);
				}
				IGeometry clipped = new PolygonClass()
				{
					SpatialReference = this.projectedSpatialReference
				};
				bool usesClipGeometry = false;
				try
				{
					((ITopologicalOperator)this.clipGeometry).QueryClipped(envelope, clipped);
					AttributeTableProcessor.SimplifyGeometry(clipped as ITopologicalOperator, true);
				}
				catch (COMException exception)
				{
					// For this error code the row is returned unchanged.
					if ((exception.ErrorCode & 65535) == 513)
					{
						return geometry;
					}
					// Only this one HRESULT falls back to the whole clip geometry; every other
					// code is rethrown.
					if (exception.ErrorCode != -2147467259)
					{
						throw;
					}
					usesClipGeometry = true;
					clipped = this.clipGeometry;
				}
				IGeometry difference;
				try
				{
					// The result is the projected row geometry minus its overlap with the local
					// clip area.
					IGeometry intersection = ((ITopologicalOperator)clipped).Intersect(projected, projected.Dimension);
					AttributeTableProcessor.SimplifyGeometry(intersection as ITopologicalOperator, true);
					difference = ((ITopologicalOperator)projected).Difference(intersection);
				}
				catch (COMException exception)
				{
					// For this error code, no retry is attempted and the failure is wrapped and
					// thrown.
					if ((exception.ErrorCode & 65535) == 616)
					{
						throw new SoldeVikAggregateException(exception.Message, exception);
					}
					// When clipped is the stored clipGeometry, it is projected as a new geometry
					// so the field keeps its spatial reference for later rows.
					if (usesClipGeometry)
					{
						clipped = GeometryUtils.CloneAndProject<IGeometry>(clipped, this.fallbackSpatialReference);
					}
					else
					{
						clipped.Project(this.fallbackSpatialReference);
					}
					AttributeTableProcessor.SimplifyGeometry(clipped as ITopologicalOperator, true);
					projected.Project(this.fallbackSpatialReference);
					AttributeTableProcessor.SimplifyGeometry(projected as ITopologicalOperator, true);
					IGeometry intersection = ((ITopologicalOperator)clipped).Intersect(projected, projected.Dimension);
					AttributeTableProcessor.SimplifyGeometry(intersection as ITopologicalOperator, true);
					difference = ((ITopologicalOperator)projected).Difference(intersection);
				}
				// The result is in the projected or fallback spatial reference, not the input's.
				return difference;
			}
		}
	}
}
