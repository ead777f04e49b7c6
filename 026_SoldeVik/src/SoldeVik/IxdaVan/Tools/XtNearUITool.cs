/*
 * Puts three near-analysis tools behind one dialog. The parameter set is the add-fields tool's
 * set, plus a NearType choice and parameters borrowed from the spider-diagram and new-table tools.
 * GetRealTool turns that choice into one of the three singleton tools, and parameter updates and
 * validation are passed to that tool. SaveParametersState copies dialog values into the
 * customizable config properties, and LoadParametersState pushes them back. Load reads every
 * config object, so a null one there throws. IsConfirmationNeeded tests whether the existing path
 * field is too short for the longest near-layer source path.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Design;
using System.Linq;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Core.Validation;
using SoldeVik.IxdaVan.Tools.Customization;
using SoldeVik.IxdaVan.Tools.Properties;

namespace SoldeVik.IxdaVan.Tools
{
	#region Tool

	[XtCustomizableTool(XtCustomizableToolAttribute.Group.Components, IsHidden = true)]
	public class XtNearUITool : XtBaseTool
	{
		#region Internals

		#region Sub-Classes

		/// <summary>
		/// A null Value means no search radius was given; SaveParametersState then stores
		/// Units.Unknown with it.
		/// </summary>
		public sealed class SearchRadiusConfig
		{
			[XtCustomizableProperty]
			public double? Value { get; set; }
			[XtCustomizableProperty]
			public Units Units { get; set; }
		}

		/// <summary>
		/// Pairs a flag with a field name. Add records whether the output was selected, and
		/// FieldName keeps the last name saved while it was selected.
		/// </summary>
		public sealed class DistanceConfig
		{
			[XtCustomizableProperty(true)]
			public bool Add { get; set; }
			[XtCustomizableProperty(NearDistanceDefaultFieldName)]
			public string FieldName { get; set; }
		}

		public sealed class FidConfig
		{
			[XtCustomizableProperty(true)]
			public bool Add { get; set; }
			[XtCustomizableProperty(NearIDDefaultFieldName)]
			public string FieldName { get; set; }
		}

		public sealed class InputIdConfig
		{
			[XtCustomizableProperty(true)]
			public bool Add { get; set; }
			[XtCustomizableProperty(InputIDDefaultFieldName)]
			public string FieldName { get; set; }
		}

		public sealed class DatasetPathConfig
		{
			[XtCustomizableProperty(true)]
			public bool Add { get; set; }
			[XtCustomizableProperty(DatasetPathDefaultFieldName)]
			public string FieldName { get; set; }
		}

		/// <summary>
		/// Both axes are saved in one block, which runs only when NearestPointX is an available
		/// key; the availability of NearestPointY is not checked.
		/// </summary>
		public sealed class NearestPointConfig
		{
			[XtCustomizableProperty(true)]
			public bool AddX { get; set; }
			[XtCustomizableProperty(PointXDefaultFieldName)]
			public string XFieldName { get; set; }
			[XtCustomizableProperty(true)]
			public bool AddY { get; set; }
			[XtCustomizableProperty(PointYDefaultFieldName)]
			public string YFieldName { get; set; }
		}

		/// <summary>
		/// Saved under the same rule as NearestPointConfig: the Y values are written only when
		/// InputPointX is an available key.
		/// </summary>
		public sealed class InputPointConfig
		{
			[XtCustomizableProperty(true)]
			public bool AddInputX { get; set; }
			[XtCustomizableProperty(InputXDefaultFieldName)]
			public string InputXFieldName { get; set; }
			[XtCustomizableProperty(true)]
			public bool AddInputY { get; set; }
			[XtCustomizableProperty(InputYDefaultFieldName)]
			public string InputYFieldName { get; set; }
		}

		public sealed class AngleConfig
		{
			[XtCustomizableProperty(true)]
			public bool Add { get; set; }
			[XtCustomizableProperty(AngleDefaultFieldName)]
			public string FieldName { get; set; }
		}

		/// <summary>
		/// Holds two separate outputs, distance along the line and line side, each saved from its
		/// own NearParameter key.
		/// </summary>
		public sealed class DistanceAlongLineConfig
		{
			[XtCustomizableProperty(true)]
			public bool AddDistanceAlong { get; set; }
			[XtCustomizableProperty(DistanceAlongDefaultFieldName)]
			public string DistanceAlongFieldName { get; set; }

			[XtCustomizableProperty(true)]
			public bool AddLineSide { get; set; }
			[XtCustomizableProperty(LineSideDefaultFieldName)]
			public string LineSideFieldName { get; set; }
		}

		#endregion

		#region Constants

		public const string ToolNameToGenerateDefaultPath = "Near";

		/// <summary>
		/// These names also reach the dialog through ParametersDefaultFieldNames, which
		/// LoadParametersState copies into the field descriptions.
		/// </summary>
		private const string NearDistanceDefaultFieldName = "NearDist";
		private const string DistanceAlongDefaultFieldName = "DistAlong";
		private const string NearIDDefaultFieldName = "NearID";
		private const string DatasetPathDefaultFieldName = "NearFCPath";
		private const string PointXDefaultFieldName = "NearX";
		private const string PointYDefaultFieldName = "NearY";
		private const string AngleDefaultFieldName = "NearAngle";
		private const string LineSideDefaultFieldName = "LineSide";
		private const string InputIDDefaultFieldName = "InputID";
		private const string InputXDefaultFieldName = "InputX";
		private const string InputYDefaultFieldName = "InputY";

		#endregion

		#region Constructors

		public XtNearUITool()
			: base(XtpeResources.XtNearUIToolName, Resources.LocalizedText293)
		{
		}

		#endregion

		#region Fields

		/// <summary>
		/// The three tools are shared singletons, and GetRealTool hands them out directly, so they
		/// are the same instances every other user of XtSingleton gets.
		/// </summary>
		private readonly XtNearTool _nearAddTool = XtSingleton<XtNearTool>.Instance;
		private readonly XtNearDirectionTool _nearSpiderDiagramTool = XtSingleton<XtNearDirectionTool>.Instance;
		private readonly XtNearNewTableTool _nearNewTableTool = XtSingleton<XtNearNewTableTool>.Instance;

		/// <summary>
		/// Saved as 0 when the dialog value is empty; LoadParametersState turns 0 back into null.
		/// </summary>
		[XtCustomizableProperty(1)]
		public int? NearFeaturesCount { get; set; }
		[XtCustomizableProperty]
		public SearchRadiusConfig SearchRadius { get; set; }
		[XtCustomizableProperty]
		public DistanceConfig Distance { get; set; }
		[XtCustomizableProperty]
		public FidConfig Fid { get; set; }
		[XtCustomizableProperty]
		public InputIdConfig InputId { get; set; }
		[XtCustomizableProperty]
		public DatasetPathConfig DatasetPath { get; set; }
		[XtCustomizableProperty]
		public NearestPointConfig NearestPoint { get; set; }
		[XtCustomizableProperty]
		public InputPointConfig InputPoint { get; set; }
		[XtCustomizableProperty]
		public AngleConfig Angle { get; set; }
		[XtCustomizableProperty]
		public DistanceAlongLineConfig DistanceAlongLine { get; set; }

		/// <summary>
		/// Covers all eleven NearParameter outputs. On load, each name is applied only to keys that
		/// already have a description.
		/// </summary>
		public static readonly Dictionary<NearParameter, string> ParametersDefaultFieldNames = new Dictionary<NearParameter, string>
			{
				{ NearParameter.Distance, NearDistanceDefaultFieldName },
				{ NearParameter.DistanceAlongLine, DistanceAlongDefaultFieldName },
				{ NearParameter.Fid, NearIDDefaultFieldName },
				{ NearParameter.DatasetPath, DatasetPathDefaultFieldName },
				{ NearParameter.NearestPointX, PointXDefaultFieldName },
				{ NearParameter.NearestPointY, PointYDefaultFieldName },
				{ NearParameter.Angle, AngleDefaultFieldName },
				{ NearParameter.LineSide, LineSideDefaultFieldName },
				{ NearParameter.InputId, InputIDDefaultFieldName },
				{ NearParameter.InputPointX, InputXDefaultFieldName },
				{ NearParameter.InputPointY, InputYDefaultFieldName }
			};

		/// <summary>
		/// Fid and InputId are Int, LineSide is Short, DatasetPath is String, and every other
		/// output is Double.
		/// </summary>
		public static readonly Dictionary<NearParameter, XtFieldType> ParametersFieldTypes = new Dictionary<NearParameter, XtFieldType>
			{
				{ NearParameter.Distance, XtFieldType.Double },
				{ NearParameter.DistanceAlongLine, XtFieldType.Double },
				{ NearParameter.Fid, XtFieldType.Int },
				{ NearParameter.DatasetPath, XtFieldType.String },
				{ NearParameter.NearestPointX, XtFieldType.Double },
				{ NearParameter.NearestPointY, XtFieldType.Double },
				{ NearParameter.Angle, XtFieldType.Double },
				{ NearParameter.LineSide, XtFieldType.Short },
				{ NearParameter.InputId, XtFieldType.Int },
				{ NearParameter.InputPointX, XtFieldType.Double },
				{ NearParameter.InputPointY, XtFieldType.Double }
			};

		#endregion

		#region Methods

		#region Query

		/// <summary>
		/// Returns true only when the selected dataset-path field exists on the source table as a
		/// string field shorter than the longest near-layer data source path. The out value is null
		/// when DatasetPath is not selected.
		/// </summary>
		public bool IsConfirmationNeeded(IXtParameters parameters, out string datasetPathFieldName)
		{
			var table = parameters[XtConstants.ParameterName.FeatureLayer].As<XtFeatureLayerParameter>().FeatureLayer.DisplayTable.GetSourceTable();
			var nearLayers = parameters[XtConstants.ParameterName.NearLayers].As<XtFeatureLayersParameter>().Layers.ToList();
			parameters[XtConstants.ParameterName.SelectedParameters].As<XtParametersParameter<NearParameter>>().SelectedParameters.TryGetValue(NearParameter.DatasetPath, out datasetPathFieldName);

			// No table, no near layers or no selected path field means there is nothing to check.
			if (table == null || nearLayers.Count <= 0 || String.IsNullOrEmpty(datasetPathFieldName))
				return false;

			// The empty string is appended so Max always has an element and cannot throw on an
			// empty sequence. It yields 0 when no layer has a path, for example when all paths are
			// null or empty.
			var maxNearLayerPath = nearLayers
				.Select(layer => (layer.OriginalObject as ESRI.ArcGIS.Carto.IFeatureLayer).GetDataSourcePath())
				.Where(path => !String.IsNullOrEmpty(path))
				.Concat(new[] { String.Empty })
				.Max(path => path.Length);

			if (maxNearLayerPath == 0)
				return false;

			// FindField returns -1 when the field is absent, and then no confirmation is needed.
			var pathFieldIndex = table.FindField(datasetPathFieldName);
				
			if (pathFieldIndex < 0)
				return false;

			var pathField = table.Fields.Field[pathFieldIndex];

			// Example: with paths of lengths 40 and 75 and a string field of length 50, the result
			// is true because 50 < 75. A field of any non-string type gives false.
			return pathField.Type == esriFieldType.esriFieldTypeString && pathField.Length < maxNearLayerPath;
		}

		#endregion

		/// <summary>
		/// Always asks the add-fields tool, whatever NearType is selected.
		/// </summary>
		public override bool CanBeExecutedInBackground(IXtParameters parameters)
		{
			return _nearAddTool.CanBeExecutedInBackground(parameters);
		}

		/// <summary>
		/// Order matters here. The add tool's set is the base; NearType drives the feature layer,
		/// and each borrowed parameter is made to depend on the feature layer, so a change of type
		/// flows through to them.
		/// </summary>
		public override IXtParameters ConstructParameters()
		{
			var parameters = _nearAddTool.ConstructParameters();
			// New dialogs start in Add mode, which GetRealTool maps to the add-fields tool.
			var nearType = new XtEnumValueParameter<NearOutputType>(Name, XtConstants.ParameterName.NearType) { Value = NearOutputType.Add };

			parameters.Add(nearType);

			var featureLayerParameter = parameters[XtConstants.ParameterName.FeatureLayer];

			featureLayerParameter.AddDependency(nearType);

			var spiderDiagramParameters = _nearSpiderDiagramTool.ConstructParameters();
			var allowOverlapSpaceParameter = spiderDiagramParameters[XtConstants.ParameterName.AllowOverlapSpace];

			allowOverlapSpaceParameter.AddDependency(featureLayerParameter);
			parameters.Add(allowOverlapSpaceParameter);

			var tableParameters = _nearNewTableTool.ConstructParameters();
			var newTablePathParameter = tableParameters[XtConstants.ParameterName.NewTablePath];

			newTablePathParameter.AddDependency(featureLayerParameter);
			parameters.Add(newTablePathParameter);

			// The add tool's own SelectedParameters is swapped for the spider tool's. Its
			// AvailableKeys is then replaced with GetAdditionalFields, so the swapped parameter
			// offers the shared list of extra fields.
			var addFieldParameter = spiderDiagramParameters[XtConstants.ParameterName.SelectedParameters];

			addFieldParameter.AddDependency(featureLayerParameter);
			parameters.Remove(parameters[XtConstants.ParameterName.SelectedParameters]);
			parameters.Add(addFieldParameter);
			parameters[XtConstants.ParameterName.SelectedParameters].As<XtParametersParameter<NearParameter>>().AvailableKeys = XtNearBaseTool.GetAdditionalFields();
			// Added without a dependency on the feature layer, unlike the other borrowed
			// parameters.
			parameters.Add(spiderDiagramParameters[XtConstants.ParameterName.MaxNearFeaturesCount]);

			return parameters;
		}

		/// <summary>
		/// A NearType value outside the three known cases throws ArgumentOutOfRangeException.
		/// </summary>
		public override IXtTool GetRealTool(IXtParameters parameters)
		{
			switch (parameters[XtConstants.ParameterName.NearType].As<XtEnumValueParameter<NearOutputType>>().Value)
			{
				case NearOutputType.Add: return _nearAddTool;
				case NearOutputType.Spider: return _nearSpiderDiagramTool;
				case NearOutputType.Table: return _nearNewTableTool;
				default: throw new ArgumentOutOfRangeException();
			}
		}

		/// <summary>
		/// The real tool updates first, and the enabled states are set after it, so they override
		/// whatever that tool set.
		/// </summary>
		public override void UpdateParameters(IXtParameters parameters, XtGpEnvManager gpEnvManager = null)
		{
			var realTool = GetRealTool(parameters);
			var nearType = parameters[XtConstants.ParameterName.NearType].As<XtEnumValueParameter<NearOutputType>>();
			var spiderMaxNearFeaturesCount = parameters[XtConstants.ParameterName.MaxNearFeaturesCount].As<XtIntValueParameter>();

			realTool.UpdateParameters(parameters);

			// If any lookup in this block throws, the exception is swallowed and the remaining
			// lines in the block are skipped. MaxNearFeaturesCount below is still toggled.
			try
			{
				parameters[XtConstants.ParameterName.AllowOverlapSpace].Enabled = nearType.Value == NearOutputType.Spider;
				parameters[XtConstants.ParameterName.NewTablePath].Enabled = nearType.Value == NearOutputType.Table;
				parameters[XtConstants.ParameterName.UpdateOverlappingFeatures].Enabled = nearType.Value == NearOutputType.Add;
			}
			catch { }

			// The near-feature count is disabled only in Add mode.
			spiderMaxNearFeaturesCount.Enabled = nearType.Value != NearOutputType.Add;
		}

		#region Validation

		/// <summary>
		/// Validation goes through the chosen tool, which must derive from XtNearBaseTool or the
		/// cast fails.
		/// </summary>
		protected override IXtValidationResult ValidateParameterInternal(IXtValidationResult result, IXtParameter param, IXtParameters parameters, XtGpEnvManager gpEnvManager = null, bool invokedFromGpTool = false)
		{
			return GetRealTool(parameters).As<XtNearBaseTool>().ValidateParameter(result, param, parameters, gpEnvManager, invokedFromGpTool);
		}

		#endregion

		/// <summary>
		/// Returns, in this order, InputId, InputPointX and InputPointY for each whose flag is set.
		/// A null InputId or InputPoint config throws.
		/// </summary>
		public List<NearParameter> GetAdditionalParameters()
		{
			var additional = new List<NearParameter>();

			if (InputId.Add)
				additional.Add(NearParameter.InputId);

			if (InputPoint.AddInputX)
				additional.Add(NearParameter.InputPointX);

			if (InputPoint.AddInputY)
				additional.Add(NearParameter.InputPointY);

			return additional;
		}

		public override void SaveParametersState(IXtParameters parameters)
		{
			var nearCount = parameters[XtConstants.ParameterName.MaxNearFeaturesCount].As<XtIntValueParameter>().Value;

			// An empty count is stored as 0, for example null gives 0.
			NearFeaturesCount = nearCount.HasValue ? (int)nearCount.GetValueOrDefault() : 0;

			// The config is created on first save so its values can be written.
			if (SearchRadius == null)
				SearchRadius = new SearchRadiusConfig();

			var searchRadiusParam = parameters[XtConstants.ParameterName.SearchRadius].As<XtLengthValueParameter>();
			var searchRadius = searchRadiusParam.Value;

			if (!searchRadius.HasValue)
			{
				SearchRadius.Value = null;
				SearchRadius.Units = Units.Unknown;
			}
			else
			{
				SearchRadius.Value = searchRadiusParam.Value;
				SearchRadius.Units = searchRadiusParam.XtUnits;
			}

			string addedFieldName;
			var selectedParams = parameters[XtConstants.ParameterName.SelectedParameters].As<XtParametersParameter<NearParameter>>();
			var availableParams = selectedParams.AvailableKeys.ToList();
			var selectedParamsFieldNames = selectedParams.SelectedParameters;

			// Each block runs only for keys the parameter offers. The assignment inside the if
			// stores whether the key was selected, and the name is copied only then. Example: if
			// Distance is deselected, Add becomes false and FieldName keeps its earlier value.
			if (availableParams.Contains(NearParameter.Distance))
			{
				if (Distance == null)
					Distance = new DistanceConfig();

				if (Distance.Add = selectedParamsFieldNames.TryGetValue(NearParameter.Distance, out addedFieldName))
					Distance.FieldName = addedFieldName;
			}

			if (availableParams.Contains(NearParameter.Fid))
			{
				if (Fid == null)
					Fid = new FidConfig();

				if (Fid.Add = selectedParamsFieldNames.TryGetValue(NearParameter.Fid, out addedFieldName))
					Fid.FieldName = addedFieldName;
			}

			if (availableParams.Contains(NearParameter.InputId))
			{
				if (InputId == null)
					InputId = new InputIdConfig();

				if (InputId.Add = selectedParamsFieldNames.TryGetValue(NearParameter.InputId, out addedFieldName))
					InputId.FieldName = addedFieldName;
			}


			if (availableParams.Contains(NearParameter.DatasetPath))
			{
				if (DatasetPath == null)
					DatasetPath = new DatasetPathConfig();

				if (DatasetPath.Add = selectedParamsFieldNames.TryGetValue(NearParameter.DatasetPath, out addedFieldName))
					DatasetPath.FieldName = addedFieldName;
			}


			// The Y entry is saved here as well, even though only X availability is tested.
			if (availableParams.Contains(NearParameter.NearestPointX))
			{
				if (NearestPoint == null)
					NearestPoint = new NearestPointConfig();

				if (NearestPoint.AddX = selectedParamsFieldNames.TryGetValue(NearParameter.NearestPointX, out addedFieldName))
					NearestPoint.XFieldName = addedFieldName;

				if (NearestPoint.AddY = selectedParamsFieldNames.TryGetValue(NearParameter.NearestPointY, out addedFieldName))
					NearestPoint.YFieldName = addedFieldName;
			}

			if (availableParams.Contains(NearParameter.InputPointX))
			{
				if (InputPoint == null)
					InputPoint = new InputPointConfig();

				if (InputPoint.AddInputX = selectedParamsFieldNames.TryGetValue(NearParameter.InputPointX, out addedFieldName))
					InputPoint.InputXFieldName = addedFieldName;

				if (InputPoint.AddInputY = selectedParamsFieldNames.TryGetValue(NearParameter.InputPointY, out addedFieldName))
					InputPoint.InputYFieldName = addedFieldName;
			}

			if (availableParams.Contains(NearParameter.Angle))
			{
				if (Angle == null)
					Angle = new AngleConfig();

				if (Angle.Add = selectedParamsFieldNames.TryGetValue(NearParameter.Angle, out addedFieldName))
					Angle.FieldName = addedFieldName;
			}

			// LineSide is saved together with DistanceAlongLine and depends only on the latter's
			// availability.
			if (availableParams.Contains(NearParameter.DistanceAlongLine))
			{
				if (DistanceAlongLine == null)
					DistanceAlongLine = new DistanceAlongLineConfig();

				if (DistanceAlongLine.AddDistanceAlong = selectedParamsFieldNames.TryGetValue(NearParameter.DistanceAlongLine, out addedFieldName))
					DistanceAlongLine.DistanceAlongFieldName = addedFieldName;

				if (DistanceAlongLine.AddLineSide = selectedParamsFieldNames.TryGetValue(NearParameter.LineSide, out addedFieldName))
					DistanceAlongLine.LineSideFieldName = addedFieldName;
			}
		}

		public override void LoadParametersState(IXtParameters parameters)
		{
			// The base state is loaded first, so the values restored below take precedence over
			// it.
			base.LoadParametersState(parameters);

			// A null count leaves the parameter as the base load set it. A stored 0 clears the
			// parameter to null, and for example 3 restores 3.
			if (NearFeaturesCount != null)
			{
				var maxNearFeaturesCount = parameters[XtConstants.ParameterName.MaxNearFeaturesCount].As<XtIntValueParameter>();

				maxNearFeaturesCount.Value = NearFeaturesCount != 0 ? NearFeaturesCount : null;
			}

			// Units are set before Value.
			if (SearchRadius != null)
			{
				var searchRadiusParam = parameters[XtConstants.ParameterName.SearchRadius].As<XtLengthValueParameter>();

				searchRadiusParam.XtUnits = SearchRadius.Units;
				searchRadiusParam.Value = SearchRadius.Value;
			}

			var selectedParams = parameters[XtConstants.ParameterName.SelectedParameters].As<XtParametersParameter<NearParameter>>();
			var addedFieldDescriptions = selectedParams.Descriptions;

			// Restores the default field names shown for each output present in the descriptions.
			foreach (var paramFieldName in ParametersDefaultFieldNames)
				if (addedFieldDescriptions.ContainsKey(paramFieldName.Key))
					addedFieldDescriptions[paramFieldName.Key].DefaultFieldName = paramFieldName.Value;

			// Builds the selected keys from the saved flags in this fixed order, keeping only
			// those that are true. For example, if only Distance and Angle are set, the keys are
			// Distance then Angle. The Where and Select run lazily, but the flags are read when
			// the dictionary is built here, so a null config throws now.
			selectedParams.SelectedParametersKeys = new Dictionary<NearParameter, bool>
				{
					{ NearParameter.Distance, Distance.Add },
					{ NearParameter.Fid, Fid.Add },
					{ NearParameter.InputId, InputId.Add },
					{ NearParameter.DatasetPath, DatasetPath.Add },
					{ NearParameter.NearestPointX, NearestPoint.AddX },
					{ NearParameter.NearestPointY, NearestPoint.AddY },
					{ NearParameter.InputPointX, InputPoint.AddInputX },
					{ NearParameter.InputPointY, InputPoint.AddInputY },
					{ NearParameter.Angle, Angle.Add },
					{ NearParameter.DistanceAlongLine, DistanceAlongLine.AddDistanceAlong },
					{ NearParameter.LineSide, DistanceAlongLine.AddLineSide }
				}.Where(p => p.Value).Select(p => p.Key);
		}

		#endregion

		#endregion
	}

	#endregion
}
