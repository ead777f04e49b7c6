/*
 * Sets up a geoprocessing tool that takes two polyline-or-polygon feature layers and writes a
 * point feature layer by passing its parameter values to the CreateIntersectionPointsExecutor.
 * GetParameters builds four parameter objects and keeps them in fields, and DoExecute reads those
 * same fields, so GetParameters must run before DoExecute. Any exception from the executor is
 * logged and reported as a geoprocessing error instead of being rethrown.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using ObriNo.UI.Controls;

using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Geometry;

using SoldeVik.Geoprocessing.Base;
using SoldeVik.Geoprocessing.Base.Parameters;
using SoldeVik.Geoprocessing.Properties;
using SoldeVik.Utils.AL;
using SoldeVik.Utils.Logging;

namespace SoldeVik.Geoprocessing
{
	/// <summary>
	/// The fixed Guid and ProgId identify the class to COM, and the component category registers it
	/// as a geoprocessing function.
	/// </summary>
	[Guid(@"d0c8b773-3f35-4265-9524-089e7958a612")]
	[ClassInterface(ClassInterfaceType.None)]
	[ProgId(@"SoldeVik.GpCreateIntersectionPointsFunction")]
	[ComVisible(true)]
	[ComponentCategory(ComCatIDs.CMD_GPFunctionX)]
	public sealed class GpCreateIntersectionPointsFunction : SoldeVikGPFunctionBase
	{
		/// <summary>
		/// Each of these four fields is null until GetParameters assigns it.
		/// </summary>
		private SoldeVikGPFeatureLayerParameter _inputFeaturesParameter;
		private SoldeVikGPFeatureLayerParameter _overlayFeaturesParameter;
		private SoldeVikGPFeatureLayerParameter _outputFeaturesParameter;
		private SoldeVikGPBooleanParameter _removeDuplicatesParameter;

		#region SoldeVikGPFunctionBase

		public override String Name => @"CreateIntersectionPoints";

		public override String DisplayName => Resources.ToolDisplayNameCreateIntersectionPoints;

		public override String Category => Resources.SoldeVikHotSpotClusteringFunctionCategory;

		public override Int32 HelpContext => 31003;

		/// <summary>
		/// Copies the current parameter values and environment settings into one executor, then
		/// runs it once.
		/// </summary>
		public override void DoExecute(ITrackCancel trackCancel, IGPEnvironmentManager envMgr, IGPMessages message)
		{
			var exec = new BriteTra.Executors.CreateIntersectionPointsExecutor
			{
				AddToTheMap = ((IGeoProcessorSettings)envMgr).AddOutputsToMap,
				InputLayer = _inputFeaturesParameter.FeatureLayer,
				OutputLayerName = _outputFeaturesParameter.LayerName,
				OutputStorage = _outputFeaturesParameter.OutputStorage,
				OverlayLayer = _overlayFeaturesParameter.FeatureLayer,
				RemoveDuplicates = _removeDuplicatesParameter.Value,
				ProgressViewer = new UI.GpProgressViewer(trackCancel),
				Document = ArcGisUtils.ArcMapDocument
			};

			try
			{
				// All errors surface through the catch below, so a failed run ends with an error
				// message and not an unhandled exception.
				exec.Execute();
			}
			catch (Exception ex)
			{
				Logger.Error(ex);
				// The error is added with code 0, and the exception's own message is inserted into
				// the localized text.
				message.AddError(0, String.Format(Resources.ExceptionEncounteredErrorMessage, ex.Message));
			}
		}

		protected override IList<SoldeVikGPParameterBase> GetParameters()
		{
			// Both input parameters accept only polyline or polygon layers.
			_inputFeaturesParameter = new SoldeVikGPFeatureLayerParameter(@"Lines", Resources.ToolParameterSourceLayerDescription);
			_inputFeaturesParameter.AddFilter(esriGeometryType.esriGeometryPolyline);
			_inputFeaturesParameter.AddFilter(esriGeometryType.esriGeometryPolygon);

			_overlayFeaturesParameter = new SoldeVikGPFeatureLayerParameter(@"Overlay Lines", Resources.ToolParameterOverlayLayerDescription);
			_overlayFeaturesParameter.AddFilter(esriGeometryType.esriGeometryPolyline);
			_overlayFeaturesParameter.AddFilter(esriGeometryType.esriGeometryPolygon);

			_outputFeaturesParameter = new SoldeVikGPFeatureLayerParameter(@"Output", Resources.ToolParameterOutputFeatureLayerDescription);
			// The output is an output-direction parameter filtered to point geometry.
			_outputFeaturesParameter.Direction = esriGPParameterDirection.esriGPParameterDirectionOutput;
			_outputFeaturesParameter.AddFilter(esriGeometryType.esriGeometryPoint);

			_removeDuplicatesParameter = new SoldeVikGPBooleanParameter(@"REMOVE_DUPLICATES", Resources.ToolParameterRemoveDuplicatesDescription, true);

			// These are the same objects DoExecute reads later.
			List<SoldeVikGPParameterBase> parameters = new List<SoldeVikGPParameterBase>();
			parameters.Add(_inputFeaturesParameter);
			parameters.Add(_overlayFeaturesParameter);
			parameters.Add(_outputFeaturesParameter);
			parameters.Add(_removeDuplicatesParameter);
			return parameters;
		}

		#endregion
	}
}
