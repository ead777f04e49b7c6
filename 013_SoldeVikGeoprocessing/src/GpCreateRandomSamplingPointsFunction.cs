/*
 * Sets up a geoprocessing tool that fills in and runs a CreateRandomSamplingPointsExecutor. The
 * tool takes an output workspace or feature dataset, a new feature class name, a point count with
 * a unit (total, percentage or max per feature), an optional extent, an optional reference layer,
 * an optional constraining layer and an optional minimum distance. GetParameters creates the
 * parameter objects and keeps them in fields. UpdateMessages checks values while they are being
 * edited and puts an error on the parameter at fault. DoExecute repeats the key checks, works out
 * selection and map settings, and runs the executor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

using ObriNo.UI.Controls;

using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Carto;
using SoldeVik.Geoprocessing.Base;
using SoldeVik.Geoprocessing.Base.Parameters;
using SoldeVik.Geoprocessing.Properties;
using SoldeVik.Utils.AL;
using BriteTra.Executors;
using PointNumberUnits = BriteTra.Executors.CreateRandomSamplingPointsExecutor.PointNumberUnits;

namespace SoldeVik.Geoprocessing
{
	[Guid(@"0bfb9283-262d-4b04-80db-8ec34ae92549")]
	[ClassInterface(ClassInterfaceType.None)]
	[ProgId(@"SoldeVik.GpCreateRandomSamplingPointsFunction")]
	[ComVisible(true)]
	[ComponentCategory(ComCatIDs.CMD_GPFunctionX)]
	public sealed class GpCreateRandomSamplingPointsFunction : SoldeVikGPFunctionBase
	{
		/// <summary>
		/// These strings are both the stored values and the shown labels of the units collection.
		/// ParsePtNumberUnits compares against them without regard to case, and TOTAL maps to
		/// PointNumberUnits.All.
		/// </summary>
		public const string PointNumberUnits_Total = @"TOTAL";
		public const string PointNumberUnits_Percentage = @"PERCENTAGE";
		public const string PointNumberUnits_MaxPerFeature = @"MAX_PER_FEATURE";

		/// <summary>
		/// The fields are set in GetParameters, and UpdateMessages and DoExecute read them, so
		/// GetParameters must have run first.
		/// </summary>
		private SoldeVikGPDatasetParameter _outputStorageParameter;
		private SoldeVikGPStringParameter _outputFeatureClassNameParameter;
		private SoldeVikGPDoubleParameter _numberOfPointsParameter;
		private SoldeVikGPCollectionParameter _unitsParameter;
		private SoldeVikGExtentParameter _extentFilterParameter;
		private SoldeVikGPFeatureLayerParameter _referenceDatasetParameter;
		private SoldeVikGPFeatureLayerParameter _extentMaskParameter;
		private SoldeVikGPLinearUnitParameter _minAllowedDistanceParameter;
		private SoldeVikGPFeatureLayerParameter _outputPointsParameter;

		#region SoldeVikGPFunctionBase

		public override string Name => @"RandomSamplingPoints";

		public override string DisplayName => Resources.ToolDisplayNameCreateRandomSamplingPoints;

		public override string Category => Resources.SoldeVikHotSpotClusteringFunctionCategory;

		public override int HelpContext => 31005;

		protected override IList<SoldeVikGPParameterBase> GetParameters()
		{
			// Storage may be a file-system, local-database or remote-database workspace, or a
			// feature dataset. DoExecute rejects any other kind of dataset.
			_outputStorageParameter = new SoldeVikGPDatasetParameter(@"Output Storage", Resources.ToolParameterOutputStorageLocationDescription);
			_outputStorageParameter.Direction = esriGPParameterDirection.esriGPParameterDirectionInput;
			_outputStorageParameter.ParameterType = esriGPParameterType.esriGPParameterTypeRequired;
			_outputStorageParameter.AddWorkspaceTypeFilter(esriWorkspaceType.esriFileSystemWorkspace);
			_outputStorageParameter.AddWorkspaceTypeFilter(esriWorkspaceType.esriLocalDatabaseWorkspace);
			_outputStorageParameter.AddWorkspaceTypeFilter(esriWorkspaceType.esriRemoteDatabaseWorkspace);
			_outputStorageParameter.AddDatasetTypeFilter(esriDatasetType.esriDTFeatureDataset);

			_outputFeatureClassNameParameter = new SoldeVikGPStringParameter(@"Output String", Resources.ToolParameterOutputFeatureClassNameDescription);
			_outputFeatureClassNameParameter.Direction = esriGPParameterDirection.esriGPParameterDirectionInput;
			_outputFeatureClassNameParameter.ParameterType = esriGPParameterType.esriGPParameterTypeRequired;

			_numberOfPointsParameter = new SoldeVikGPDoubleParameter(@"Number of Points", Resources.ToolParameterNumberOfPointsDesciption, false, 0.0, false);
			_numberOfPointsParameter.Direction = esriGPParameterDirection.esriGPParameterDirectionInput;
			_numberOfPointsParameter.ParameterType = esriGPParameterType.esriGPParameterTypeRequired;
			// The default count is 100. DoExecute rejects counts of zero or below, and in
			// percentage mode both methods reject counts above 100.
			_numberOfPointsParameter.Value = 100.0;

			_unitsParameter = new SoldeVikGPCollectionParameter(@"Points Per Unit", Resources.ToolParameterPeriUnitDescription);
			_unitsParameter.Direction = esriGPParameterDirection.esriGPParameterDirectionInput;
			_unitsParameter.ParameterType = esriGPParameterType.esriGPParameterTypeRequired;
			_unitsParameter.AddValue(PointNumberUnits_Total, PointNumberUnits_Total);
			_unitsParameter.AddValue(PointNumberUnits_Percentage, PointNumberUnits_Percentage);
			_unitsParameter.AddValue(PointNumberUnits_MaxPerFeature, PointNumberUnits_MaxPerFeature);
			// The units parameter starts at TOTAL.
			_unitsParameter.Value = PointNumberUnits_Total;

			_extentFilterParameter = new SoldeVikGExtentParameter(@"Output Extent", Resources.ToolParameterOutputExtentDescription);
			_extentFilterParameter.Direction = esriGPParameterDirection.esriGPParameterDirectionInput;
			_extentFilterParameter.ParameterType = esriGPParameterType.esriGPParameterTypeOptional;

			_referenceDatasetParameter = new SoldeVikGPFeatureLayerParameter(@"Reference Feature Layer", Resources.ToolParameterReferenceDescription);
			_referenceDatasetParameter.Direction = esriGPParameterDirection.esriGPParameterDirectionInput;
			_referenceDatasetParameter.ParameterType = esriGPParameterType.esriGPParameterTypeOptional;
			_referenceDatasetParameter.AddFilter(esriGeometryType.esriGeometryPoint);
			_referenceDatasetParameter.AddFilter(esriGeometryType.esriGeometryPolyline);
			_referenceDatasetParameter.AddFilter(esriGeometryType.esriGeometryPolygon);

			_extentMaskParameter = new SoldeVikGPFeatureLayerParameter(@"Constraining Feature Layer", Resources.ToolParameterConstrainingLayerDescription);
			_extentMaskParameter.Direction = esriGPParameterDirection.esriGPParameterDirectionInput;
			_extentMaskParameter.ParameterType = esriGPParameterType.esriGPParameterTypeOptional;
			_extentMaskParameter.AddFilter(esriGeometryType.esriGeometryPoint);
			_extentMaskParameter.AddFilter(esriGeometryType.esriGeometryPolyline);
			_extentMaskParameter.AddFilter(esriGeometryType.esriGeometryPolygon);

			_minAllowedDistanceParameter = new SoldeVikGPLinearUnitParameter(@"Minimum Distance", Resources.ToolParameterMinimumAllowedDistanceDescription);
			_minAllowedDistanceParameter.Direction = esriGPParameterDirection.esriGPParameterDirectionInput;
			_minAllowedDistanceParameter.ParameterType = esriGPParameterType.esriGPParameterTypeOptional;

			// This numeric domain is set on the underlying GP parameter. It allows an empty value
			// and has an inclusive lower limit of 0, so 0 is accepted and negative distances fall
			// outside the domain.
			IGPParameterEdit pParamEdit = (IGPParameterEdit)_minAllowedDistanceParameter.GpParameter;
			GPNumericDomainClass pLinearDomain = new GPNumericDomainClass()
			{
				AllowEmpty = true,
				LowLimit = 0.0,
				LowLimitInclusive = true
			};
			pParamEdit.Domain = pLinearDomain;

			_outputPointsParameter = new SoldeVikGPFeatureLayerParameter(@"Output Feature Class", Resources.ToolParametersOutputPointsDescription);
			_outputPointsParameter.Direction = esriGPParameterDirection.esriGPParameterDirectionOutput;
			// The output layer is a derived parameter that depends on the storage and name
			// parameters, so no value is entered for it directly.
			_outputPointsParameter.ParameterType = esriGPParameterType.esriGPParameterTypeDerived;
			_outputPointsParameter.AddDependency(_outputStorageParameter);
			_outputPointsParameter.AddDependency(_outputFeatureClassNameParameter);

			List<SoldeVikGPParameterBase> parameters = new List<SoldeVikGPParameterBase>();
			parameters.Add(_outputStorageParameter);
			parameters.Add(_outputFeatureClassNameParameter);
			parameters.Add(_numberOfPointsParameter);
			parameters.Add(_unitsParameter);
			parameters.Add(_extentFilterParameter);
			parameters.Add(_referenceDatasetParameter);
			parameters.Add(_extentMaskParameter);
			parameters.Add(_minAllowedDistanceParameter);
			parameters.Add(_outputPointsParameter);

			return parameters;
		}

		/// <summary>
		/// The base validation runs first. Each ReplaceError then uses a parameter's Index and code
		/// 0, so it overwrites the message already there for that parameter. Where a later check
		/// hits the same parameter, the later message wins.
		/// </summary>
		public override void UpdateMessages(IArray paramvalues, IGPEnvironmentManager pEnvMgr, IGPMessages messages)
		{
			base.UpdateMessages(paramvalues, pEnvMgr, messages);

			IGPValue value = _outputStorageParameter.UnpackValue(paramvalues);
			// The name check runs only once a storage location is set, because the duplicate test
			// needs a workspace to search.
			if (!value.IsEmpty())
			{
				IGPValue value2 = _outputFeatureClassNameParameter.UnpackValue(paramvalues);
				if (!value2.IsEmpty())
				{
					String name = ((IGPString)value2).Value.Trim();
					// A name made only of whitespace trims to length 0 and is flagged as invalid.
					if (name.Length == 0)
					{
						messages.ReplaceError(_outputFeatureClassNameParameter.Index, 0, Resources.ToolParameterInvalidOutputFeatureClassNameMessage);
					}
					else
					{
						// A feature dataset is not a workspace, so its owning workspace is used.
						// The name is then checked against the feature classes already in that
						// workspace.
						IDataset tempDataset = _gpUtilities.OpenDataset(value);
						IWorkspace tempWorkspace = tempDataset as IWorkspace;
						if (tempWorkspace == null)
						{
							// If it's not a WS, it is a FDS and we get the WS from it..
							IFeatureDataset fds = tempDataset as IFeatureDataset;
							if (fds != null)
								tempWorkspace = fds.Workspace;
						}
						// If the storage is neither a workspace nor a feature dataset,
						// tempWorkspace stays null and no duplicate check is made.
						if (tempWorkspace != null && DatasetUtils.NameExists(tempWorkspace, esriDatasetType.esriDTFeatureClass, name))
						{
							messages.ReplaceError(_outputFeatureClassNameParameter.Index, 0, Resources.ToolParameterDuplicateOutputFeatureClassNameMessage);
						}
					}
				}
			}

			IGPValue ptNumberUnitsValue = _unitsParameter.UnpackValue(paramvalues);
			if (ptNumberUnitsValue.IsEmpty())
			{
				messages.ReplaceError(_unitsParameter.Index, 0, Resources.ToolParameterInvalidPointNumberUnitsMessage);
			}
			else
			{
				PointNumberUnits units = ParsePtNumberUnits(((IGPString)ptNumberUnitsValue).Value);
				if (!Enum.IsDefined(typeof(PointNumberUnits), units))
				{
					messages.ReplaceError(_unitsParameter.Index, 0, Resources.ToolParameterInvalidPointNumberUnitsMessage);
				}
				else
				{
					IGPValue refValue = _referenceDatasetParameter.UnpackValue(paramvalues);
					if (!refValue.IsEmpty())
					{
						// A reference layer that cannot be decoded, or one that is invalid, skips
						// the compatibility checks below.
						IFeatureLayer refLayer = (IFeatureLayer)_gpUtilities.DecodeLayer(refValue);
						if (refLayer != null && refLayer.Valid)
						{
							esriGeometryType refType = GetFeatureLayerShapeType(refLayer);
							// With point reference data, MaxPerFeature is flagged. With polygon or
							// polyline reference data, Percentage and TOTAL (All) are flagged, so
							// only MaxPerFeature passes for them.
							if (refType == esriGeometryType.esriGeometryPoint)
							{
								if (units == PointNumberUnits.MaxPerFeature)
									messages.ReplaceError(_unitsParameter.Index, 0, String.Format(Resources.ToolParameterValueIncompatibleWithInputMessage, PointNumberUnits_MaxPerFeature));
							}
							else if (refType == esriGeometryType.esriGeometryPolygon || refType == esriGeometryType.esriGeometryPolyline)
							{
								if (units == PointNumberUnits.Percentage || units == PointNumberUnits.All)
									messages.ReplaceError(_unitsParameter.Index, 0, String.Format(Resources.ToolParameterValueNotSuitableForRefDataTypeMessage, PointNumberUnits_MaxPerFeature));
							}
						}
					}

					// The 100 limit applies only in percentage mode. For example, 150 percent is
					// flagged, 100 is accepted, and 150 as a total is not checked here.
					if (units == PointNumberUnits.Percentage)
					{
						IGPValue numberOfPointsValue = _numberOfPointsParameter.UnpackValue(paramvalues);
						if (!numberOfPointsValue.IsEmpty())
						{
							if (((IGPDouble)numberOfPointsValue).Value > 100.0)
							{
								messages.ReplaceError(_numberOfPointsParameter.Index, 0, Resources.ToolParameterPercentageOutOfRangeMessage);
							}
						}
					}
				}
			}

			IGPValue minDistanceValue = _minAllowedDistanceParameter.UnpackValue(paramvalues);
			if (!minDistanceValue.IsEmpty())
			{
				IGPLinearUnit distValue = (IGPLinearUnit)minDistanceValue;
				// A positive distance with unknown units is flagged. A distance of 0 with unknown
				// units passes this check.
				if (distValue.Value > 0.0 && distValue.Units == esriUnits.esriUnknownUnits)
				{
					messages.ReplaceError(_minAllowedDistanceParameter.Index, 0, Resources.ToolParameterFeatureLayerNeedsLinearUnitMessage);
				}
			}
		}

		/// <summary>
		/// Each failed check adds an error with code 0 and returns before the executor is built, so
		/// nothing is written.
		/// </summary>
		public override void DoExecute(ITrackCancel trackCancel, IGPEnvironmentManager envMgr, IGPMessages message)
		{
			IDataset outputStorage = _outputStorageParameter.Dataset;
			IWorkspace wsOutputStorage = outputStorage as IWorkspace;
			// Storage that is not a workspace must be a feature dataset. Any other dataset stops
			// the run here.
			if (wsOutputStorage == null)
			{
				if (!(outputStorage is IFeatureDataset))
				{
					message.AddError(0, Resources.ToolParameterStorageMustBeWorkspaceOrFeatureDatasetMessage);
					return;
				}
			}

			String outputClassName = _outputFeatureClassNameParameter.Value;
			// The trimmed name is assigned back, so the executor gets the trimmed form. For
			// example, " Pts " becomes "Pts", and null or blank stops the run.
			if (outputClassName == null || (outputClassName = outputClassName.Trim()).Length == 0)
			{
				message.AddError(0, Resources.ToolParameterInvalidOutputFeatureClassNameMessage);
				return;
			}

			double numberPoints = _numberOfPointsParameter.Value;
			// Only counts above zero pass, so a fractional value such as 0.5 still gets through
			// this check.
			if (numberPoints <= 0.0)
			{
				message.AddError(0, Resources.ToolParameterPointCountAtLeastOneInvalid);
				return;
			}

			PointNumberUnits units = ParsePtNumberUnits(_unitsParameter.Value);
			if (!Enum.IsDefined(typeof(PointNumberUnits), units))
			{
				message.AddError(0, Resources.ToolParameterInvalidPointNumberUnitsMessage);
				return;
			}

			// Unlike UpdateMessages, this check does not depend on whether a reference layer is
			// set.
			if (units == PointNumberUnits.Percentage && numberPoints > 100.0)
			{
				message.AddError(0, Resources.ToolParameterPercentageOutOfRangeMessage);
				return;
			}

			IEnvelope outputExtent = _extentFilterParameter.Value;
			IFeatureLayer constrainingLayer = _extentMaskParameter.FeatureLayer;

			// The flag is true only when the constraining layer exists, is valid, and has at least
			// one selected feature. A missing optional layer gives false.
			bool processMaskSelection = ProcessSelectedFeatures(constrainingLayer);
			double minAllowedDistance = _minAllowedDistanceParameter.Value;
			esriUnits minAllowedDistanceUnits = _minAllowedDistanceParameter.Units;

			IFeatureLayer referenceLayer = _referenceDatasetParameter.FeatureLayer;
			bool processRefSelection = ProcessSelectedFeatures(referenceLayer);

			IApplication app = null;
			IMap pMap = null;
			bool addToMap = false;
			// The application, map and add-to-map flag are filled only when running inside the
			// application. Outside it they stay null, null and false. Adding to the map also needs
			// both the environment setting and CanAddToMap.
			if (_gpUtilities.InApplication())
			{
				app = ArcGisUtils.ArcMapApplication;
				pMap = _gpUtilities.GetMap();
				addToMap = ((IGeoProcessorSettings)envMgr).AddOutputsToMap && _gpUtilities.CanAddToMap();
			}

			// ShowProgress is false, and progress and cancellation go through the trackCancel
			// passed to Execute.
			var exec = new CreateRandomSamplingPointsExecutor()
			{
				AddOutputPointFeatureClassToMap = addToMap,
				Application = app,
				ConstrainingExtent = outputExtent,
				ConstrainingLayer = constrainingLayer,
				Map = pMap,
				MinAllowedDistanceUnits = minAllowedDistanceUnits,
				MinAllowedDistanceValue = minAllowedDistance,
				OutputFeatureClassName = outputClassName,
				OutputStorage = outputStorage,
				PointNumberUnit = units,
				PointNumberValue = numberPoints,
				ProcessSelectedFeaturesFromConstrainingLayer = processMaskSelection,
				ProcessSelectedFeaturesFromReferenceLayer = processRefSelection,
				ReferenceLayer = referenceLayer,
				ShowProgress = false
			};
			// Exceptions are reported using only their message text, with error code 0.
			try
			{
				exec.Execute(trackCancel);
			}
			catch (Exception ex)
			{
				message.AddError(0, ex.Message);
			}
		}

		#endregion

		/// <summary>
		/// Returns esriGeometryNull for a null or invalid layer. Otherwise it reads
		/// IFeatureLayer2.ShapeType first. If that interface is missing, it reads the display
		/// feature class of an IGeoFeatureLayer, and failing that, the layer's FeatureClass.
		/// </summary>
		static esriGeometryType GetFeatureLayerShapeType(IFeatureLayer featLayer)
		{
			esriGeometryType geomType = esriGeometryType.esriGeometryNull;

			if (featLayer != null && featLayer.Valid)
			{
				IFeatureLayer2 featLayer2 = featLayer as IFeatureLayer2;
				if (featLayer2 != null)
				{
					geomType = featLayer2.ShapeType;
				}
				else
				{
					IGeoFeatureLayer geoFeatLayer = featLayer as IGeoFeatureLayer;
					if (geoFeatLayer == null)
					{
						geomType = featLayer.FeatureClass.ShapeType;
					}
					else
					{
						geomType = geoFeatLayer.DisplayFeatureClass.ShapeType;
					}
				}
			}
			return geomType;
		}

		/// <summary>
		/// Uses an invariant, case-insensitive comparison, so "percentage" gives Percentage. Null
		/// or any unrecognized text gives Undefined.
		/// </summary>
		static PointNumberUnits ParsePtNumberUnits(String ptNumberUnits)
		{
			if (string.Equals(ptNumberUnits, PointNumberUnits_Total, StringComparison.InvariantCultureIgnoreCase))
			{
				return PointNumberUnits.All;
			}
			else if (string.Equals(ptNumberUnits, PointNumberUnits_Percentage, StringComparison.InvariantCultureIgnoreCase))
			{
				return PointNumberUnits.Percentage;
			}
			else if (string.Equals(ptNumberUnits, PointNumberUnits_MaxPerFeature, StringComparison.InvariantCultureIgnoreCase))
			{
				return PointNumberUnits.MaxPerFeature;
			}

			return PointNumberUnits.Undefined;
		}

		/// <summary>
		/// Returns true only when the layer is non-null, valid, supports IFeatureSelection, has a
		/// selection set, and that set holds at least one feature. Every other case gives false.
		/// </summary>
		static bool ProcessSelectedFeatures(IFeatureLayer pLayer)
		{
			if (pLayer != null && pLayer.Valid)
			{
				IFeatureSelection pFeatureSel = pLayer as IFeatureSelection;
				if (pFeatureSel != null)
				{
					ISelectionSet pSelectionSet = pFeatureSel.SelectionSet;
					if (pSelectionSet != null)
					{
						return pSelectionSet.Count > 0;
					}
				}
			}
			return false;
		}
	}
}
