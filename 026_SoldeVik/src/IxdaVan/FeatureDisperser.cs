/*
 * Spreads apart point features on layers that are being edited and gathers their new positions
 * into an UpdateGeometryOperation. The runner, pattern, tolerance and radius are fixed at
 * construction. DisperseLayers and DisperseDocument set the shared _operation, build
 * DisperseParameters for each layer and pass them to Disperse, which runs the runner and copies
 * its output into that operation. Only DisperseDocument pushes the operation onto the document's
 * undo stack.
 */
namespace IxdaVan
{
	using System.Collections;
	using System.Collections.Generic;
	using ESRI.ArcGIS.Carto;
	using ESRI.ArcGIS.ArcMapUI;
	using ESRI.ArcGIS.Geometry;
	using ESRI.ArcGIS.Geodatabase;
	using SoldeVik.Common.Converters;
	using SoldeVik.Utils.AL;
	using SoldeVik.Utils.Configurator.Configs;
	using SoldeVik.IxdaVan.Core;
	using SoldeVik.IxdaVan.Tools.Interactive;

	internal sealed class FeatureDisperser
	{
		/// <summary>
		/// Each public method sets this before calling Disperse, and Disperse writes into whichever
		/// operation was set last.
		/// </summary>
		private UpdateGeometryOperation _operation;

		private readonly IDispersePointsRunner _runner;

		private readonly DispersePattern _pattern;

		private readonly double _tolerance;

		private readonly Units _toleranceUnits;

		private readonly double _radius;

		private readonly Units _radiusUnits;

		public FeatureDisperser(DisperseMethod method, DispersePattern pattern, double tolerance, Units toleranceType, double radius, Units radiusType)
		{
			_pattern = pattern;
			// The runner is chosen once: DisperseMethod.Default gives a DispersePointsTask, and
			// every other method value gives a DispersePointsClusterer.
			_runner = method == DisperseMethod.Default ? new DispersePointsTask() : (IDispersePointsRunner)new DispersePointsClusterer();
			_tolerance = tolerance;
			_toleranceUnits = toleranceType;
			_radius = radius;
			_radiusUnits = radiusType;
		}

		public void DisperseLayers(IEnumerable<IFeatureLayer> layers, UpdateGeometryOperation mOper)
		{
			_operation = mOper;
			var mHelp = new TrackCancelHelper(null);
			foreach (var layer in layers)
			{
				var edit = (layer.FeatureClass as IDataset).Workspace as IWorkspaceEdit;

				// Layers whose workspace is not in an edit session are skipped, so no geometry is
				// collected for them.
				if (edit == null || !edit.IsBeingEdited())
					continue;

				var featureClass = layer.FeatureClass;
				var spatialReference = (featureClass as IGeoDataset).SpatialReference;

				var fields = featureClass.Fields;

				// Tolerance and radius are converted through this layer's own spatial reference,
				// so the same configured distance can become a different map distance on each
				// layer; OutputPoints starts empty for the runner to fill.
				var tool = new DisperseParameters
				{
					InputLayer = layer,
					OIDFieldIndex = fields.FindField(featureClass.OIDFieldName),
					RealTolerance = UnitConverter.ConvertUnits(_tolerance, _toleranceUnits, spatialReference),
					RealDisperseRadius = UnitConverter.ConvertUnits(_radius, _radiusUnits, spatialReference),
					Pattern = _pattern,
					UseSelectedFeatures = true,
					OutputPoints = new Dictionary<int, IGeometry>()
				};

				Disperse(tool, mHelp);
			}
		}

		public void DisperseDocument(IMxDocument doc)
		{
			var selectedLayers = LayerExtensions.GetFeatureLayers(doc, XtGeometryType.Point);

			_operation = new UpdateGeometryOperation(doc, BriteTra.Properties.Resources.Text02);
			var mHelp = new TrackCancelHelper(null);

			foreach (var layer in selectedLayers)
			{
				var edit = (layer.FeatureClass as IDataset).Workspace as IWorkspaceEdit;

				if (edit == null || !edit.IsBeingEdited())
					continue;

				var featureClass = layer.FeatureClass;
				var spatialReference = (featureClass as IGeoDataset).SpatialReference;

				var fields = featureClass.Fields;

				var tool = new DisperseParameters
				{
					InputLayer = layer,
					OIDFieldIndex = fields.FindField(featureClass.OIDFieldName),
					RealTolerance = UnitConverter.ConvertUnits(_tolerance, _toleranceUnits, spatialReference),
					RealDisperseRadius = UnitConverter.ConvertUnits(_radius, _radiusUnits, spatialReference),
					Pattern = _pattern,
					UseSelectedFeatures = true,
					OutputPoints = new Dictionary<int, IGeometry>()
				};

				Disperse(tool, mHelp);
			}

			// Only a non-empty operation is pushed, so a run that moved nothing adds no undo step.
			if (!_operation.IsEmpty)
				doc.OperationStack.Do(_operation);
		}

		private void Disperse(DisperseParameters tool, TrackCancelHelper mHelp)
		{
			// When the runner reports false, its output is ignored and nothing is added to the
			// operation.
			if (!_runner.Run(tool, mHelp))
				return;

			var featureClass = tool.InputLayer.FeatureClass;
			var dict = tool.OutputPoints;

			// OutputPoints maps each object ID to its new geometry, and each pair becomes one
			// update on this feature class.
			foreach (var oid in dict.Keys)
			{
				_operation.Add(featureClass, oid, dict[oid]);
			}
		}
	}
}
