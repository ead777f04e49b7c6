/*
 * Puts one parameter form in front of two zonal-statistics tools, a singleton Extract tool and a
 * singleton Append tool, and delegates every call to whichever one is currently held in _mainTool.
 * The RasterStatisticsOutput value chooses between them: Feature makes the Append tool the main
 * one and Tables makes the Extract tool the main one. SwapTools exchanges the two tools and
 * rebuilds _parameters from the incoming tool, copying the text values across. ConstructParameters
 * must run first, because SwapTools reads _parameters. The seven Config objects keep each
 * statistic's on/off flag and output field name between sessions through SaveParametersState and
 * LoadParametersState.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using SoldeVik.Common.Converters;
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
	[XtCustomizableTool(XtCustomizableToolAttribute.Group.Components, IsHidden = true)]
	public class XtExtractRasterZonalStatisticsUITool : XtBaseTool
	{
		/// <summary>
		/// Parameter set that SwapTools copies values from; set by ConstructParameters and replaced
		/// by each swap.
		/// </summary>
		private IXtParameters _parameters;

		/// <summary>
		/// Tool that receives Execute, UpdateParameters and the other delegated calls; it starts as
		/// the Extract tool.
		/// </summary>
		private IXtTool _mainTool = XtSingleton<XtExtractRasterZonalStatisticsTool>.Instance;

		/// <summary>
		/// Idle tool that SwapTools exchanges with _mainTool, so the two fields always hold one
		/// Extract and one Append instance.
		/// </summary>
		private IXtTool _otherTool = XtSingleton<XtAppendRasterZonalStatisticsTool>.Instance;

		/// <summary>
		/// Saved output mode, Feature by default; LoadParametersState swaps tools when it is
		/// Feature.
		/// </summary>
		[XtCustomizableProperty(RasterStatisticsOutputType.Feature)]
		public RasterStatisticsOutputType RasterStatisticsOutput { get; set; }

		[XtCustomizableProperty(null)]
		public XtExtractRasterZonalStatisticsUITool.CountConfig Count { get; set; }

		[XtCustomizableProperty(null)]
		public XtExtractRasterZonalStatisticsUITool.MinConfig Min { get; set; }

		[XtCustomizableProperty(null)]
		public XtExtractRasterZonalStatisticsUITool.MaxConfig Max { get; set; }

		[XtCustomizableProperty(null)]
		public XtExtractRasterZonalStatisticsUITool.RangeConfig Range { get; set; }

		[XtCustomizableProperty(null)]
		public XtExtractRasterZonalStatisticsUITool.SumConfig Sum { get; set; }

		[XtCustomizableProperty(null)]
		public XtExtractRasterZonalStatisticsUITool.MeanConfig Mean { get; set; }

		[XtCustomizableProperty(null)]
		public XtExtractRasterZonalStatisticsUITool.StDevConfig StDev { get; set; }

		public XtExtractRasterZonalStatisticsUITool() : base("ExtractRasterZonalStatisticsUI", SoldeVik.IxdaVan.Tools.Properties.Resources.LocalizedText303)
		{
		}

		public override bool CanBeExecutedInBackground(IXtParameters parameters)
		{
			return this._mainTool.CanBeExecutedInBackground(parameters);
		}

		/// <summary>
		/// Always builds from the Extract singleton, whichever tool is main at the time, and keeps
		/// the result so a later SwapTools can copy its values.
		/// </summary>
		public override IXtParameters ConstructParameters()
		{
			this._parameters = XtSingleton<XtExtractRasterZonalStatisticsTool>.Instance.ConstructParameters();
			return this._parameters;
		}

		public override void UpdateParameters(IXtParameters parameters, XtGpEnvManager gpEnvManager)
		{
			// Keeps _mainTool in step with the chosen mode: Feature leaves the Append tool in
			// _mainTool and Tables leaves the Extract tool there; each branch swaps only when the
			// wrong tool is active, so repeated calls don't flip back and forth.
			XtEnumValueParameter<RasterStatisticsOutputType> xtEnumValueParameter = (XtEnumValueParameter<RasterStatisticsOutputType>)parameters["RasterStatisticsOutput"];
			switch (xtEnumValueParameter.Value)
			{
			case RasterStatisticsOutputType.Feature:
			{
				XtExtractRasterZonalStatisticsTool xtExtractRasterZonalStatisticsTool = this._mainTool as XtExtractRasterZonalStatisticsTool;
				if (xtExtractRasterZonalStatisticsTool != null)
				{
					this.SwapTools();
				}
				break;
			}
			case RasterStatisticsOutputType.Tables:
				if (!(this._mainTool is XtExtractRasterZonalStatisticsTool))
				{
					this.SwapTools();
				}
				break;
			}
			// With the Append tool active, an "OutputWorkspace" feature-layer parameter bound to
			// InputWorkspaceFeatures is inserted at index 4 of the passed collection. After the
			// insert, index 4 holds a feature-layer parameter and no longer a table, so later
			// passes don't insert it again.
			if (this._otherTool is XtExtractRasterZonalStatisticsTool && parameters[4] is XtTableParameter)
			{
				XtFeatureLayerParameter xtFeatureLayerParameter = (XtFeatureLayerParameter)parameters["InputWorkspaceFeatures"];
				XtFeatureLayerParameter xtFeatureLayerParameter2 = new XtFeatureLayerParameter(this.Name, "OutputWorkspace", XtParameterType.Required, XtParameterDirection.Input);
				xtFeatureLayerParameter2.AddDependency(xtFeatureLayerParameter, false);
				xtFeatureLayerParameter2.GpParameterEdit.Schema = new GPFeatureSchemaClass
				{
					CloneDependency = true
				};
				parameters.Insert(4, xtFeatureLayerParameter2);
			}
			// The statistics table is editable only in Tables mode; any exception from the lookup
			// or cast is ignored, and the enabled state then stays as it was.
			try
			{
				XtTableParameter obj = (XtTableParameter)parameters["OutputStatisticsTable"];
				bool enabled2 = xtEnumValueParameter.Value == RasterStatisticsOutputType.Tables;
				obj.Enabled = enabled2;
			}
			catch
			{
			}
			// Delegates last, so the tool selected above applies its own updates to the adjusted
			// collection.
			this._mainTool.UpdateParameters(parameters, gpEnvManager);
		}

		protected override IXtValidationResult ValidateParameterInternal(IXtValidationResult result, IXtParameter param, IXtParameters parameters, XtGpEnvManager gpEnvManager = null, bool invokedFromGpTool = false)
		{
			// Dispatches on parameter name; names not listed pass through with the incoming result
			// unchanged.
			switch (param.Name)
			{
			case "InputRaster":
				result.AddError(XtExtractRasterZonalStatisticsUITool.ValidateInputRaster(param, parameters), XtErrorType.Error);
				break;
			case "InputWorkspaceFeatures":
			{
				XtEnumValueParameter<RasterStatisticsOutputType> xtEnumValueParameter = (XtEnumValueParameter<RasterStatisticsOutputType>)parameters["RasterStatisticsOutput"];
				// The source kind passed on follows the output mode, and ValidateInputFeatures
				// checks write access only for Feature.
				result.AddError(XtExtractRasterZonalStatisticsUITool.ValidateInputFeatures(param, parameters, (xtEnumValueParameter.Value == RasterStatisticsOutputType.Feature) ? global::IxdaVan.ZonalStatisticsTool.OutputSourceKind.Feature : global::IxdaVan.ZonalStatisticsTool.OutputSourceKind.Table), XtErrorType.Error);
				XtParameterValidator.WarnIfNoRecords(result, param as IXtDataSourceParameter);
				break;
			}
			case "Statistics":
				// Returns the result of ValidateStatistics in place of the incoming result, so
				// anything already recorded in it is dropped for this parameter.
				return XtExtractRasterZonalStatisticsUITool.ValidateStatistics(param, parameters);
			case "OutputStatisticsTable":
			{
				ValidateOutputDataset(result, param, parameters);
				IXtDataSourceParameter xtDataSourceParameter = param as IXtDataSourceParameter;
				XtParameterValidator.ErrorIfDatasetNameIsTooLong(result, xtDataSourceParameter);
				if (!invokedFromGpTool)
				{
					// The existing-dataset notice is skipped when called from the geoprocessing
					// tool, and it is passed the runner's OverwriteOutput setting.
					XtParameterValidator.NotifyIfDatasetExists(result, xtDataSourceParameter, XtSingleton<global::IxdaVan.GpToolRunner>.Instance.OverwriteOutput);
				}
				break;
			}
			case "ZoneIDField":
				result.AddError(XtExtractRasterZonalStatisticsUITool.ValidateZoneIdField(param, parameters), XtErrorType.Error);
				break;
			}
			return result;
		}

		public override void Execute(IXtParameters parameters, TrackCancelHelper tracker = null, XtGpEnvManager gpEnvManager = null, IGPMessages gpMessages = null)
		{
			this._mainTool.Execute(parameters, tracker, gpEnvManager, gpMessages);
		}

		/// <summary>
		/// Gives the tool chosen by the last swap, so callers reach Extract or Append directly.
		/// </summary>
		public override IXtTool GetRealTool(IXtParameters parameters)
		{
			return this._mainTool;
		}

		public override void SaveParametersState(IXtParameters parameters)
		{
			base.SaveParametersState(parameters);
			this.RasterStatisticsOutput = ((XtEnumValueParameter<RasterStatisticsOutputType>)parameters["RasterStatisticsOutput"]).Value;
			IDictionary<StatisticsParameters, string> selectedParameters = ((XtParametersParameter<StatisticsParameters>)parameters["Statistics"]).SelectedParameters;
			// For each statistic, the config is created if missing and Add records whether the
			// statistic is selected. FieldName is overwritten only when selected, so a name the
			// user typed survives deselection: if Min was renamed "MinElev" and then unticked, Add
			// becomes false and FieldName stays "MinElev".
			this.Count = (this.Count ?? new XtExtractRasterZonalStatisticsUITool.CountConfig());
			this.Count.Add = selectedParameters.TryGetValue(StatisticsParameters.Val_Count, out string fieldName);
			if (this.Count.Add)
			{
				this.Count.FieldName = fieldName;
			}
			this.Min = (this.Min ?? new XtExtractRasterZonalStatisticsUITool.MinConfig());
			this.Min.Add = selectedParameters.TryGetValue(StatisticsParameters.Val_Min, out fieldName);
			if (this.Min.Add)
			{
				this.Min.FieldName = fieldName;
			}
			this.Max = (this.Max ?? new XtExtractRasterZonalStatisticsUITool.MaxConfig());
			this.Max.Add = selectedParameters.TryGetValue(StatisticsParameters.Val_Max, out fieldName);
			if (this.Max.Add)
			{
				this.Max.FieldName = fieldName;
			}
			this.Range = (this.Range ?? new XtExtractRasterZonalStatisticsUITool.RangeConfig());
			this.Range.Add = selectedParameters.TryGetValue(StatisticsParameters.Val_Range, out fieldName);
			if (this.Range.Add)
			{
				this.Range.FieldName = fieldName;
			}
			this.Sum = (this.Sum ?? new XtExtractRasterZonalStatisticsUITool.SumConfig());
			this.Sum.Add = selectedParameters.TryGetValue(StatisticsParameters.Val_Sum, out fieldName);
			if (this.Sum.Add)
			{
				this.Sum.FieldName = fieldName;
			}
			this.Mean = (this.Mean ?? new XtExtractRasterZonalStatisticsUITool.MeanConfig());
			this.Mean.Add = selectedParameters.TryGetValue(StatisticsParameters.Val_Mean, out fieldName);
			if (this.Mean.Add)
			{
				this.Mean.FieldName = fieldName;
			}
			this.StDev = (this.StDev ?? new XtExtractRasterZonalStatisticsUITool.StDevConfig());
			this.StDev.Add = selectedParameters.TryGetValue(StatisticsParameters.Val_StdDev, out fieldName);
			if (this.StDev.Add)
			{
				this.StDev.FieldName = fieldName;
			}
		}

		public override void LoadParametersState(IXtParameters parameters)
		{
			base.LoadParametersState(parameters);
			XtEnumValueParameter<RasterStatisticsOutputType> xtEnumValueParameter = (XtEnumValueParameter<RasterStatisticsOutputType>)parameters["RasterStatisticsOutput"];
			// Swaps once without checking the current tool, so on a tool whose main is still
			// Extract a saved Feature mode leaves Append as main.
			xtEnumValueParameter.Value = this.RasterStatisticsOutput;
			if (xtEnumValueParameter.Value == RasterStatisticsOutputType.Feature)
			{
				this.SwapTools();
			}
			XtParametersParameter<StatisticsParameters> xtParametersParameter = (XtParametersParameter<StatisticsParameters>)parameters["Statistics"];
			IDictionary<StatisticsParameters, XtParameterDescription> descriptions = xtParametersParameter.Descriptions;
			// Pushes each saved field name into the matching description as its default. This
			// reads all seven configs and indexes Descriptions by all seven keys, so every config
			// must be non-null and every key present.
			using (IEnumerator<KeyValuePair<StatisticsParameters, string>> enumerator = new Dictionary<StatisticsParameters, string>
			{
				{
					StatisticsParameters.Val_Count,
					this.Count.FieldName
				},
				{
					StatisticsParameters.Val_Min,
					this.Min.FieldName
				},
				{
					StatisticsParameters.Val_Max,
					this.Max.FieldName
				},
				{
					StatisticsParameters.Val_Mean,
					this.Mean.FieldName
				},
				{
					StatisticsParameters.Val_Range,
					this.Range.FieldName
				},
				{
					StatisticsParameters.Val_StdDev,
					this.StDev.FieldName
				},
				{
					StatisticsParameters.Val_Sum,
					this.Sum.FieldName
				}
			}.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					KeyValuePair<StatisticsParameters, string> keyValuePair = enumerator.Current;
					descriptions[keyValuePair.Key].DefaultFieldName = keyValuePair.Value;
				}
			}
			XtParametersParameter<StatisticsParameters> xtParametersParameter2 = xtParametersParameter;
			Dictionary<StatisticsParameters, bool> dictionary = new Dictionary<StatisticsParameters, bool>();
			dictionary.Add(StatisticsParameters.Val_Count, this.Count.Add);
			dictionary.Add(StatisticsParameters.Val_Min, this.Min.Add);
			dictionary.Add(StatisticsParameters.Val_Max, this.Max.Add);
			dictionary.Add(StatisticsParameters.Val_Mean, this.Mean.Add);
			dictionary.Add(StatisticsParameters.Val_Range, this.Range.Add);
			dictionary.Add(StatisticsParameters.Val_StdDev, this.StDev.Add);
			dictionary.Add(StatisticsParameters.Val_Sum, this.Sum.Add);
			// Selects exactly those statistics whose saved Add flag is true.
			xtParametersParameter2.SelectedParametersKeys = from p in dictionary.Where((KeyValuePair<StatisticsParameters, bool> p) => p.Value)
			select p.Key;
		}

		private void SwapTools()
		{
			// Builds a fresh set from the idle tool and copies each value over by name as text. A
			// parameter that is missing in the new set, or that rejects the text, is skipped
			// silently.
			IXtParameters xtParameters = this._otherTool.ConstructParameters();
			foreach (IXtParameter xtParameter in this._parameters)
			{
				try
				{
					xtParameters[xtParameter.Name].ValueAsText = xtParameter.ValueAsText;
				}
				catch
				{
				}
			}
			this._parameters = xtParameters;
			IXtTool mainTool = this._mainTool;
			this._mainTool = this._otherTool;
			this._otherTool = mainTool;
		}

		public static string ValidateInputRaster(IXtParameter param, IXtParameters parameters)
		{
			// An empty or null value passes, and so does a value that yields a raster dataset or
			// is a raster data element; any other value is rejected.
			IGPValue gpValue = parameters["InputRaster"].GpParameter.GpValue;
			if ((gpValue != null && !gpValue.IsEmpty()) && (XtGpUtilities.ExtractRasterDataset(gpValue) == null && !(gpValue is IDERasterDataset)))
			{
				return Resources.Text31;
			}
			return string.Empty;
		}

		public static string ValidateInputFeatures(IXtParameter param, IXtParameters parameters, global::IxdaVan.ZonalStatisticsTool.OutputSourceKind outputOptions)
		{
			// Only Feature output writes into the input's own table, so only then are write
			// access, edit session, locks, edit rights and field-adding rights checked, in that
			// order, each returning the first message that applies.
			if (outputOptions == global::IxdaVan.ZonalStatisticsTool.OutputSourceKind.Feature)
			{
				IDataset tableOrWorkspace = XtCalculateGeometryTool.GetTableOrWorkspace((XtFeatureLayerParameter)param);
				if (tableOrWorkspace != null)
				{
					if (DatasetUtils.IsReadOnly(tableOrWorkspace))
					{
						return Resources.ResourceText083;
					}
					if (DatasetUtils.IsBeingEdited(tableOrWorkspace))
					{
						return Resources.LocalizedText045;
					}
					if (DatasetUtils.HasMultipleLocks(tableOrWorkspace))
					{
						return Resources.LocalizedText489;
					}
					// Uses the dataset itself when it is a workspace, otherwise its containing
					// workspace.
					IWorkspace workspace = tableOrWorkspace as IWorkspace ?? tableOrWorkspace.Workspace;
					// A failure while probing edit rights is swallowed, so validation goes on to
					// the add-field check.
					try
					{
						bool value;
						if (workspace.TryGetCanEdit(out value) && !value)
						{
							return Resources.LocalizedString246;
						}
					}
					catch
					{
					}
					try
					{
						bool value;
						if (workspace.TryGetCanAddField(out value) && !value)
						{
							return Resources.LocalizedString256;
						}
					}
					catch
					{
					}
				}
			}
			return string.Empty;
		}

		public static string ValidateZoneIdField(IXtParameter param, IXtParameters parameters)
		{
			XtFeatureLayerParameter xtFeatureLayerParameter = (XtFeatureLayerParameter)parameters["InputWorkspaceFeatures"];
			XtFieldParameter xtFieldParameter = (XtFieldParameter)parameters["ZoneIDField"];
			// Checks only when both the layer and the field are filled in and the layer reports
			// fields; a name not found (Find below zero) gives the error.
			if (!xtFeatureLayerParameter.IsEmpty && !xtFieldParameter.IsEmpty)
			{
				string selectedFieldName = xtFieldParameter.SelectedFieldName;
				IXtFields fields = xtFeatureLayerParameter.Fields;
				if (fields != null && !string.IsNullOrEmpty(selectedFieldName) && fields.Find(selectedFieldName) < 0)
				{
					return Resources.LocalizedText264;
				}
			}
			return string.Empty;
		}

		public static IXtValidationResult ValidateStatistics(IXtParameter param, IXtParameters parameters)
		{
			// With no layer, or with an empty input, there is nothing to check against and success
			// is returned.
			IXtLayer layer = ((XtFeatureLayerParameter)parameters["InputWorkspaceFeatures"]).Layer;
			if (layer != null)
			{
				XtParametersParameter<StatisticsParameters> xtParametersParameter = (XtParametersParameter<StatisticsParameters>)param;
				XtFeatureLayerParameter xtFeatureLayerParameter = (XtFeatureLayerParameter)parameters["InputWorkspaceFeatures"];
				if (xtFeatureLayerParameter.IsEmpty)
				{
					return XtValidationResultUtils.Success();
				}
				ITable table2 = null;
				if (!xtFeatureLayerParameter.IsEmpty)
				{
					table2 = TableUtils.GetSourceTable(((IDisplayTable)xtFeatureLayerParameter.FeatureLayer).DisplayTable);
				}
				// In Tables mode each statistic description is editable both in the dialog and as
				// a parameter; otherwise in the dialog only. The flag is set on every description
				// before validating.
				bool flag = ((XtEnumValueParameter<RasterStatisticsOutputType>)parameters["RasterStatisticsOutput"]).Value == RasterStatisticsOutputType.Tables;
				XtParameterEditingType xtParameterEditingType = XtParameterEditingType.Dialog;
				if (flag)
				{
					xtParameterEditingType |= XtParameterEditingType.Parameter;
				}
				foreach (StatisticsParameters key in xtParametersParameter.Descriptions.Keys)
				{
					xtParametersParameter.Descriptions[key].EditingTypes = xtParameterEditingType;
				}
				XtParametersParameter<StatisticsParameters> xtParametersParameter2 = xtParametersParameter;
				bool flag2 = table2 != null;
				// Validates the chosen statistics against the source table behind the layer's
				// display table, or against null when no table is found, and passes on the
				// Tables-mode flag.
				return XtParameterValidator.ValidateParametersParameter(xtParametersParameter2, flag2 ? XtAoFactory.Instance.ConstructXtTable(table2) : null, null, null, ValidationDatasetType.Table, null, flag);
			}
			return XtValidationResultUtils.Success();
		}

		public static void ValidateOutputDataset(IXtValidationResult result, IXtParameter param, IXtParameters parameters)
		{
			// An invalid table name is a blocking error and returns early, so the
			// input-versus-output check runs only for a valid name.
			if (!XtGpUtilities.CheckTableName(param))
			{
				result.AddError(string.Format(Resources.LocalizedString324, param.ValueAsText), XtErrorType.Blocking);
				return;
			}
			if (!XtGpUtilities.ValidateInputNotOutput(parameters["InputWorkspaceFeatures"], param))
			{
				result.AddError(Resources.LocalizedText209, XtErrorType.Error);
			}
		}

		/// <summary>
		/// Saved state for one statistic; this class and the six after it differ only in the
		/// default field name given by their attribute, and Add defaults to false.
		/// </summary>
		public sealed class CountConfig
		{
			[XtCustomizableProperty(false)]
			public bool Add { get; set; }

			[XtCustomizableProperty("Count_Val")]
			public string FieldName { get; set; }
		}

		public sealed class MinConfig
		{
			[XtCustomizableProperty(false)]
			public bool Add { get; set; }

			[XtCustomizableProperty("Min_Val")]
			public string FieldName { get; set; }
		}

		public sealed class MaxConfig
		{
			[XtCustomizableProperty(false)]
			public bool Add { get; set; }

			[XtCustomizableProperty("Max_Val")]
			public string FieldName { get; set; }
		}

		public sealed class RangeConfig
		{
			[XtCustomizableProperty(false)]
			public bool Add { get; set; }

			[XtCustomizableProperty("Range_Val")]
			public string FieldName { get; set; }
		}

		public sealed class SumConfig
		{
			[XtCustomizableProperty(false)]
			public bool Add { get; set; }

			[XtCustomizableProperty("Sum_Val")]
			public string FieldName { get; set; }
		}

		public sealed class MeanConfig
		{
			[XtCustomizableProperty(false)]
			public bool Add { get; set; }

			[XtCustomizableProperty("Mean_Val")]
			public string FieldName { get; set; }
		}

		public sealed class StDevConfig
		{
			[XtCustomizableProperty(false)]
			public bool Add { get; set; }

			[XtCustomizableProperty("StDev_Val")]
			public string FieldName { get; set; }
		}
	}
}
