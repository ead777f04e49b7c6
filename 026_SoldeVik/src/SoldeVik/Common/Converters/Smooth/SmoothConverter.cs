/*
 * Base converter for smoothing features, holding the algorithm and level of detail that its row
 * operators read. SmoothConverterOper smooths each row's geometry in place, writes it as the
 * output shape and copies the mapped attributes, while subclasses choose the smoother. The Bezier
 * operator sets its smoother's flag from the output workspace type. The B-spline operator captures
 * the level of detail when it is constructed.
 */
using System;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.IxdaVan.Core.Enums;
using IxdaVan;

namespace SoldeVik.Common.Converters.Smooth
{
	public abstract class SmoothConverter : FeatureRestructurer
	{
		#region Properties

		private SmoothingAlgorithm m_algorithm;
		private int m_levelOfDetail;
		
		public SmoothingAlgorithm Algorithm
		{
			get { return m_algorithm; }
			set{ m_algorithm = value; }
		}

		public int LevelOfDetail
		{
			get { return m_levelOfDetail; }
			set{ m_levelOfDetail = value; }
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="SmoothConverter"/> class.
		/// </summary>
		/// <param name="attributeTable">The <see cref="IAttributeTable"/> representing the feature class being smoothed.</param>
		/// <param name="useSelection">if set to <c>true</c> [use selection].</param>
		/// <param name="filter">An optional <see cref="IQueryFilter"/> used to select the features being smoothed.</param>
		public SmoothConverter(IAttributeTable attributeTable, bool useSelection, IQueryFilter filter = null)
			: base(attributeTable, useSelection, filter) {}
		#endregion

		#region SmoothConverterOper class
		
		public abstract class SmoothConverterOper : FeatureRestructurer.FeatureRestructurerOper, global::IxdaVan.ISmootherProvider
		{
			protected SmoothConverter _smoothConverter;

			public SmoothConverterOper(SmoothConverter sc, 
				string errorFlagFieldName)
				: base(sc)
			{
				_smoothConverter = sc;
				// The error flag field name is stored on the topology error handler inherited from
				// the base operator.
				_topologyErrorHandler.arsp = errorFlagFieldName;
			}

			public abstract global::IxdaVan.IGeometrySmoother GetSmoother();
			protected override bool ProcessRow(IRow row, TrackCancelHelper tracker)
			{
				// Rows without a geometry return false and are neither smoothed nor written;
				// otherwise Smooth must run before WriteShape because it changes _geometry in
				// place.
				while (null != _geometry)
				{
					GetSmoother().Smooth(_geometry);
					WriteShape(_geometry);
					FillAttributes(_smoothConverter.FieldMapping, row);
					return true;
				}
				return false;
			}
		}
		#endregion

		#region BezierSmoothConverterOper class

		protected class BezierSmoothConverterOper : SmoothConverterOper
		{
			private bool forceInMemory_;

			public BezierSmoothConverterOper(SmoothConverter sc, 
				string errorFlagFieldName)
				: base(sc, errorFlagFieldName)
			{
				var dataset = _smoothConverter.GetOutputDataset();
				// The flag becomes true only for a non-null output dataset in a file system
				// workspace; in every other case it stays false.
				while (null != dataset &&
					   dataset.Workspace.Type == esriWorkspaceType.esriFileSystemWorkspace)
				{
					forceInMemory_ = true;
					break;
				}
			}

			public override global::IxdaVan.IGeometrySmoother GetSmoother()
			{
				return new global::IxdaVan.BezierSmoother(forceInMemory_);
			}
		}

		#endregion

		#region BSplineSmoothConverterOper class

		protected abstract class BSplineSmoothConverterOper : SmoothConverterOper
		{
			protected readonly double _levelOfDetail;

			public BSplineSmoothConverterOper(SmoothConverter sc, 
				string errorFlagFieldName) 
				: base(sc, errorFlagFieldName)
			{
				// Read once here, so later changes to LevelOfDetail do not reach this operator;
				// AbstractGeometrySmoother multiplies it by 0.01, so 40 becomes 0.4.
				_levelOfDetail = sc.LevelOfDetail;
			}
		}
		#endregion
	}
}
