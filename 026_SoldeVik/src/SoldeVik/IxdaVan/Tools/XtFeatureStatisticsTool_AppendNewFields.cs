/*
 * Computes the feature statistics a user picks and appends them as new fields on the input layer's
 * own feature class. ConstructParameters builds three parameters: the input layer, the statistics
 * selection and a derived output. UpdateParameters narrows the offered statistics and copies the
 * chosen ones into the output schema as extra fields. ValidateParameterInternal checks that the
 * input can take new fields and that the chosen names are usable, and Execute passes the layer,
 * selection state and checked field descriptions to FeatureStatisticsExecutor. Every method finds
 * parameters by the names "FeatureLayer", "statistics" and "OutTable", so these must stay
 * identical throughout.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Forms;

using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Tools.Properties;
using SoldeVik.IxdaVan.Tools.Customization;
using SoldeVik.IxdaVan.Core.Validation;

using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.GeoAnalyst;

using SoldeVik.Common.Converters;

using SoldeVik.Utils;
using IxdaVan;


namespace SoldeVik.IxdaVan.Tools
{
	/// <summary>
	/// A class implementing a SoldeVik tool.
	/// </summary>
	internal sealed class XtFeatureStatisticsTool_AppendNewFields : XtBaseTool
	{
		#region constructors

        /// <summary>
        /// Cached answer for background execution; it starts as true and is kept between calls, so
        /// a failed lookup returns whatever an earlier call stored.
        /// </summary>
        private bool? _canBeExecutedInBackground = true;

		/// <summary>
		/// Initializes a new instance of the <see cref="XtFeatureStatisticsTool_AppendNewFields"/> class.
		/// </summary>
		public XtFeatureStatisticsTool_AppendNewFields() : base("Append new fields", Resources.LocalizedText313)
		{

		}

		/// <summary>
		/// returns true if the tool can be executed in the background, false otherwise
		/// </summary>
		/// <param name="parameters"></param>
		/// <returns></returns>
		public override bool CanBeExecutedInBackground(IXtParameters parameters)
		{
			// Any exception, such as a missing parameter, a null layer or a failed cast, is
			// swallowed and the cached value is returned.
			try
			{
				// While an edit session is active the tool must run in the foreground.
				if (NullableFlagChecks.IsEditInProgress())
				{
					_canBeExecutedInBackground = false;
					return _canBeExecutedInBackground.Value;
				}

                IWorkspace workspace = (((XtFeatureLayerParameter)parameters["FeatureLayer"]).FeatureLayer.FeatureClass as IDataset).Workspace;
                // Background execution is allowed only when the input's workspace is neither a
                // personal geodatabase nor a shapefile folder.
                _canBeExecutedInBackground = !workspace.IsPersonalGdbWorkspace() && !workspace.IsShapefileWorkspace();
			}
			catch { }
			return _canBeExecutedInBackground.GetValueOrDefault();
		}

		#endregion constructors

		#region IXtTool Members

		/// <summary>
		/// Build the tool's parameters.
		/// </summary>
		/// <returns>an array of parameters</returns>
		public override IXtParameters ConstructParameters()
		{
			// The input accepts line, multipatch, point and polygon layers.
			XtFeatureLayerParameter p1 = new XtFeatureLayerParameter("InTable", "FeatureLayer", XtParameterType.Required, XtParameterDirection.Input) { SupportedGeometryTypes = XtGeometryType.esriLineGeometry | XtGeometryType.esriMultiPatchGeometry | XtGeometryType.esriPointGeometry | XtGeometryType.esriPolygonGeometry };
			
			// Every FeatureStatistics value is offered at first; UpdateParameters later trims the
			// list once the layer and output type are known.
			XtParametersParameter<FeatureStatistics> p2 = new XtParametersParameter<FeatureStatistics>("InTable", "statistics", XtParameterType.Required, XtFeatureStatisticsTool.GetFeatureStatisticsDescriptions(true), Enum.GetValues(typeof(FeatureStatistics)).Cast<FeatureStatistics>());
			p2.AddDependency(p1);

			// The derived output clones the input's schema with no extra fields; UpdateParameters
			// fills AdditionalFields from the current selection.
			XtFeatureClassParameter p3 = new XtFeatureClassParameter("InTable", "OutTable", XtParameterType.DerivedOutput, XtParameterDirection.Output)
			{
				GpParameterEdit = { Schema = new GPFeatureSchemaClass 
					{ 
						CloneDependency = true, 
						ExtentRule = esriGPSchemaExtentType.esriGPSchemaExtentAsSpecified, 
						FeatureTypeRule = esriGPSchemaFeatureType.esriGPSchemaFeatureAsSpecified, 
						FieldsRule = esriGPSchemaFieldsType.esriGPSchemaFieldsNone, 
						GeometryTypeRule = esriGPSchemaGeometryType.esriGPSchemaGeometryAsSpecified
					} 
				}
			};
			p3.AddDependency(p1);

			IXtParameters p = new XtParameters();
			p.Add(p1);
			p.Add(p2);
			p.Add(p3);

			return p;
		}

		/// <summary>
		/// Returns the same three parameters in their construction order.
		/// </summary>
		public override IXtParameters FilterParameters(IXtParameters parameters)
		{
			IXtParameters p = new XtParameters();
			p.Add(parameters["FeatureLayer"]);
			p.Add(parameters["statistics"]);
			p.Add(parameters["OutTable"]);
			return p;
		}

		public override void UpdateParameters(IXtParameters parameters, XtGpEnvManager gpEnvManager = null)
		{
			base.UpdateParameters(parameters, gpEnvManager);

			XtFeatureLayerParameter p1 = (XtFeatureLayerParameter)parameters["FeatureLayer"];

			XtGeometryType geometryType = p1.ShapeType;

			XtParametersParameter<FeatureStatistics> p2 = (XtParametersParameter<FeatureStatistics>)parameters["statistics"];
			IEnumerable<FeatureStatistics> availableKeys = XtFeatureStatisticsTool.GetFeatureStatistics(FeatureStatisticsOutputType.AppendedFeatures);
			// With no layer chosen, every statistic valid for appended output is offered; with a
			// layer, only those also valid for its geometry type are offered.
			p2.AvailableKeys = (!p1.IsEmpty ? availableKeys.Intersect(XtFeatureStatisticsTool.GetFeatureStatistics(geometryType)) : availableKeys);
			// Called after AvailableKeys changes so the current selection is checked against the
			// narrowed list.
			p2.MakeValueValid();

			// update out table geometry type
			XtFeatureClassParameter p3 = (XtFeatureClassParameter)parameters["OutTable"];
			XtGpUtilities.UpdateSchemaGeometryType(p3, geometryType);
			IGPFeatureSchema schema = p3.GpParameter3.Schema as IGPFeatureSchema;

			// If the output's schema is not a feature schema, its fields are left as they are.
			if (schema == null)
			{
				return;
			}

			// there will be fixed fields that need to allocated with the correct value in the Execute part
			schema.AdditionalFields = null;

			IDictionary<FeatureStatistics, string> selectedFeatureStatistics = p2.SelectedParameters;
			// One field is built per selected statistic, named with the text the user entered;
			// with nothing selected AdditionalFields stays null.
			if (selectedFeatureStatistics.Count > 0)
			{
				IFieldsEdit fields = new FieldsClass();
				foreach (var featureStatistic in selectedFeatureStatistics)
				{
					fields.AddField(XtFeatureStatisticsTool.ConstructField(featureStatistic.Key, featureStatistic.Value));
				}
				schema.AdditionalFields = (IFields)fields;
			}
		}

		/// <summary>
		/// Checks run only when an input layer is set and exposes a feature class; otherwise the
		/// result is returned unchanged.
		/// </summary>
		protected override IXtValidationResult ValidateParameterInternal(IXtValidationResult result, IXtParameter param, IXtParameters parameters, XtGpEnvManager gpEnvManager = null, bool invokedFromGpTool = false)
		{
			#region input table

			XtFeatureLayerParameter p1 = (XtFeatureLayerParameter)parameters["FeatureLayer"];
			if (!p1.IsEmpty)
			{
				IFeatureClass o1 = p1.GpParameter.FeatureClass;
				if (o1 != null)
				{
					switch (param.Name)
					{
						#region FeatureLayer

						case "FeatureLayer":

							// Annotation is rejected both by the feature type and by the layer
							// type, and either case ends validation at once.
							if (o1.FeatureType == esriFeatureType.esriFTAnnotation)
							{
								result.AddError(Resources.LocalizedText53, XtErrorType.Unspecified);
								return result;
							}
							else
							{
								IXtLayer layer = p1.Layer;
								if (layer != null && layer.LayerType == XtLayerType.esriAnnotationTable)
								{
									result.AddError(Resources.LocalizedText53, XtErrorType.Unspecified);
									return result;
								}

								IDataset inputDataset = (IDataset)o1;

								// Read-only, being edited and multiple locks are tested in that
								// order, and only the first failing condition is reported.
								if (inputDataset.IsReadOnly())
								{
									result.AddError(Resources.ResourceText083, XtErrorType.Unspecified);
								}
								else if (inputDataset.IsBeingEdited())
								{
									result.AddError(Resources.LocalizedText045, XtErrorType.Unspecified);
								}
								else if (inputDataset.HasMultipleLocks())
								{
									result.AddError(Resources.LocalizedText489, XtErrorType.Unspecified);
								}
								else
								{
									bool canAddField;
									// When the workspace cannot say whether it can add fields, no
									// error is added.
									if (inputDataset.Workspace.TryGetCanAddField(out canAddField))
									{
										if (!canAddField)
										{
											result.AddError(Resources.LocalizedString256, XtErrorType.Unspecified);
										}
									}
								}
							}

							// warn if table is empty
							XtParameterValidator.WarnIfNoRecords(result, param as IXtDataSourceParameter);
							break;

						#endregion FeatureLayer

						#region Statistics

						case "statistics":

							XtParametersParameter<FeatureStatistics> p2 = (XtParametersParameter<FeatureStatistics>)param;

							ITable sourceTable = null;
							if (!p1.IsEmpty)
							{
								IDisplayTable idt = (IDisplayTable)p1.FeatureLayer;
								sourceTable = (idt == null ? null : idt.DisplayTable.GetSourceTable());
							}

							// The chosen field names are checked as output names against the
							// layer's source table, reached through its display table.
							return XtParameterValidator.ValidateParametersParameter(p2, (sourceTable == null ? null : XtAoFactory.Instance.ConstructXtTable(sourceTable)), null, null, ValidationDatasetType.Output);

						#endregion Statistics
					}
				}
			}

			#endregion input table

			return result;
		}

		/// <summary>
		/// Runs the tool with the given arguments.
		/// </summary>
		/// <param name="parameters"></param>
		public override void Execute(IXtParameters parameters, TrackCancelHelper tracker = null, XtGpEnvManager gpEnvManager = null, IGPMessages gpMessages = null)
		{
			XtFeatureLayerParameter o1p1 = (XtFeatureLayerParameter)parameters["FeatureLayer"];
			IFeatureLayer o1 = o1p1.FeatureLayer;

			// Only selected features are processed when the environment allows it and the layer
			// has a selection; otherwise all features are used.
			bool hasSelection = (o1p1.CanUseSelectedObjects(gpEnvManager) && o1 != null && o1.HasSelection());

			ParameterStatistics.WriteFeatureLayerInput(o1p1, this.Name);
			ParameterStatistics.WriteFeatureLayerInputCount(o1p1, this.Name, hasSelection);

			XtFeatureClassParameter p3 = (XtFeatureClassParameter)parameters["OutTable"];

			ParameterStatistics.WriteFeatureClassInput(p3, this.Name);

			XtParametersParameter<FeatureStatistics> p2 = (XtParametersParameter<FeatureStatistics>)parameters["statistics"];

			ParameterStatistics.WriteSelectedParameterNames(this.Name, p2);

			XtFeatureStatisticsTool tool = XtSingleton<XtFeatureStatisticsTool>.Instance;

			// Customizations are applied to the shared statistics tool before its
			// DirectionCalculationMethod is read below.
			XtToolCustomizer.Apply(tool);

			FeatureStatisticsExecutor executor = new FeatureStatisticsExecutor();

			// Field descriptions come from GetFixedFieldsDescriptions, so the names are already
			// checked against the target table; a cancel handle is passed only when a tracker was
			// supplied.
			executor.Execute(o1, hasSelection, null, null, GetFixedFieldsDescriptions(p2.SelectedParameters, (ITable)o1.FeatureClass), FeatureStatisticsOutputType.AppendedFeatures, XtSingleton<XtFeatureStatisticsTool>.Instance.DirectionCalculationMethod, false, tracker == null ? null : tracker.TrackCancel);
		}

		/// <summary>
		/// Pairs each selected statistic with its checked field description by position. For
		/// example, selections {A: "len", B: "area"} produce descriptions [len, area], and the
		/// result maps A to the first checked entry and B to the second. This depends on Keys and
		/// the Select enumerating the dictionary in the same order, and on Validate returning
		/// entries in input order and length.
		/// </summary>
		private static IDictionary<FeatureStatisticsParameterEnum, FieldNameValidator.FieldDescription> GetFixedFieldsDescriptions(IDictionary<FeatureStatistics, string> fieldNames, ITable table)
		{
			var allValues = fieldNames.Keys.ToArray();
			var fieldNamesDescriptions = fieldNames.Select(fieldName => new FieldNameValidator.FieldDescription(fieldName.Value, XtFeatureStatisticsTool.GetFieldType(fieldName.Key).ToEsriFieldType())).ToArray();
			var validateResult = FieldNameValidator.Validate(fieldNamesDescriptions, null, table);
			// The FeatureStatistics key is cast to FeatureStatisticsParameterEnum by its
			// underlying numeric value.
			var result = Enumerable.Range(0, fieldNamesDescriptions.Length).ToDictionary(index => (FeatureStatisticsParameterEnum) allValues[index], index => validateResult.FixedFieldsDescriptions[index]);
			return result;
		}
		#endregion IXtTool Members
	}
}
