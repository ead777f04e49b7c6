/*
 * Groups the rows of an input table view by chosen fields and writes aggregated field values to a
 * new table. ConstructParameters builds four linked parameters: input view, output table, group-by
 * fields and aggregation fields. UpdateParameters fills in a default output path and publishes the
 * expected output schema, and ValidateParameterInternal hands checks to XtAggregateUITool. Execute
 * reads the same parameters, records usage statistics, checks whether the output may be
 * overwritten, parses the output path and passes everything to AggregateExecutor.
 * CanBeExecutedInBackground decides background execution from the edit state and workspace types,
 * keeping its last answer in a field.
 */
#region

using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using SoldeVik.Common.Converters;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Core.Validation;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools.Aggregate;
using SoldeVik.IxdaVan.Tools.Customization;
using SoldeVik.IxdaVan.Tools.Properties;
using SoldeVik.Utils.AL;
using IxdaVan;

#endregion

namespace SoldeVik.IxdaVan.Tools {
	[XtCustomizableTool(XtCustomizableToolAttribute.Group.Components, IsHidden = true)]
	public class XtAggregate2TableTool : XtBaseTool {
		/// <summary>
		/// Field types offered for grouping; Blob and OID are left out here, though aggregation
		/// accepts them.
		/// </summary>
		protected readonly static IEnumerable<XtFieldType> GroupByFieldTypes = new[] {
			XtFieldType.SmallInteger,
			XtFieldType.Integer,
			XtFieldType.Single,
			XtFieldType.Double,
			XtFieldType.String,
			XtFieldType.Date
		};

		/// <summary>
		/// Field types offered for aggregation, a superset of GroupByFieldTypes that adds Blob and
		/// OID.
		/// </summary>
		protected readonly static IEnumerable<XtFieldType> AggregationFieldTypes = new[] {
			XtFieldType.SmallInteger,
			XtFieldType.Integer,
			XtFieldType.Single,
			XtFieldType.Double,
			XtFieldType.String,
			XtFieldType.Date,
			XtFieldType.Blob,
			XtFieldType.OID
		};

		/// <summary>
		/// Last answer of CanBeExecutedInBackground. It starts as true and is only ever assigned
		/// true or false, so a call that assigns nothing returns the previous call's answer.
		/// </summary>
		bool? _canBeExecutedInBackground = true;
       
        /// <summary>
        /// Public constructor that registers the tool under its own name and a localized category.
        /// </summary>
        public XtAggregate2TableTool(): base("XtAggregate2TableTool", Resources.LocalizedText313) {
		}

        /// <summary>
        /// Lets derived tools supply their own name and category.
        /// </summary>
        protected  XtAggregate2TableTool(string name, string category) : base(name, category)
        {
        }
        /// <summary>
        /// Checks run in order: an edit in progress gives false, an input table in a personal
        /// geodatabase gives false, and an unset flag gives true. Otherwise the answer is false
        /// only when the output path resolves to a personal geodatabase workspace.
        /// </summary>
        public override bool CanBeExecutedInBackground(IXtParameters parameters) {
			try {
				if(NullableFlagChecks.IsEditInProgress()) {
					_canBeExecutedInBackground = false;
					return _canBeExecutedInBackground.Value;
				}

				// A missing parameter or one of another type throws here; the catch below then
				// returns the cached answer.
				var viewParameter = (XtTableViewParameter)parameters["InDataset"];
				var table = viewParameter.GpParameter.Table;
				if(table != null) {
					// Inputs whose attribute table is not an IDataset skip the personal
					// geodatabase check.
					var dataset = (table.AttributeTable) as IDataset;
					if(dataset != null && dataset.Workspace.IsPersonalGdbWorkspace()) {
						_canBeExecutedInBackground = false;
						return _canBeExecutedInBackground.Value;
					}
				}
				if(NullableFlagChecks.IsFlagNotSet()) {
					_canBeExecutedInBackground = true;
					return _canBeExecutedInBackground.Value;
				}

				string name;
				IWorkspace workspace;
		        IFeatureDataset featureDataset;
                // Splits the output path text into a table name, a workspace and an optional
                // feature dataset.
                XtGpUtilities.ParseTableOrFeatureClassPath(
                    ((XtTableParameter)parameters["OutputTable"]).ValueAsText,out name, out workspace,
				    out featureDataset);

				// When no workspace resolves, the field is not updated, so the earlier answer is
				// kept.
				if(workspace != null) {
					_canBeExecutedInBackground = !workspace.IsPersonalGdbWorkspace();
				}
			} catch {}
			return _canBeExecutedInBackground.GetValueOrDefault();
		}

		public override IXtParameters ConstructParameters() {
			var inDatasetParameter = new XtTableViewParameter(Name, "InDataset", XtParameterType.Required,
			                                                  XtParameterDirection.Input, false);

			// The output schema clones its dependency but keeps only the object-ID field from it;
			// the aggregated fields are added later by UpdateParameters.
			var outTableParameter = new XtTableParameter(Name, "OutputTable", XtParameterType.Required,
			                                             XtParameterDirection.Output) {
				GpParameterEdit = {
					Schema = new GPTableSchemaClass {
						CloneDependency = true,
						FieldsRule = esriGPSchemaFieldsType.esriGPSchemaFieldsFirstDependencyFIDsOnly,
					}
				}
			};

			outTableParameter.AddDependency(inDatasetParameter);

			var groupByFieldsParameter = new XtFieldsParameter(Name, "GroupByFields", XtParameterType.Required,
			                                                   XtParameterDirection.Input);

			groupByFieldsParameter.AddFilters(GroupByFieldTypes);
			groupByFieldsParameter.AddDependency(inDatasetParameter);

			var aggregationParameter = new XtParameterizedFieldsParameter<AggregationType>(Name, "AggregationFields",
			                                                    XtParameterType.Optional, XtParameterDirection.Input);
			aggregationParameter.AddFilters(AggregationFieldTypes);
			aggregationParameter.AddDependency(inDatasetParameter);
			// The aggregation parameter depends on the group-by parameter as well as on the input
			// dataset.
			aggregationParameter.AddDependency(groupByFieldsParameter, true);

			// Exactly four parameters; UpdateParameters only refreshes group-by selections when
			// the collection has this count.
			return new XtParameters { inDatasetParameter, outTableParameter, groupByFieldsParameter, aggregationParameter };
		}

		/// <summary>
		/// Rebuilds a collection holding the same four parameters, looked up by name.
		/// </summary>
		public override IXtParameters FilterParameters(IXtParameters parameters) {
			var filtered = new XtParameters();
			filtered.Add(parameters["InDataset"]);
			filtered.Add(parameters["OutputTable"]);
			filtered.Add(parameters["GroupByFields"]);
			filtered.Add(parameters["AggregationFields"]);

			return filtered;
		}

		public override void Execute(IXtParameters parameters, TrackCancelHelper tracker = null, XtGpEnvManager gpEnvManager = null, IGPMessages gpMessages = null)
                                    {
			var inDatasetParameter = (XtTableViewParameter)parameters["InDataset"];
			var pInDataset = inDatasetParameter.GpParameter.Table;
			// The selection is used only when the environment allows it and the input actually has
			// selected rows.
			var useSelection = inDatasetParameter.CanUseSelectedObjects(gpEnvManager) && inDatasetParameter.HasSelectedObjects;
			var pInTable = pInDataset;

			ParameterStatistics.WriteTableViewInput(inDatasetParameter, Name);
			ParameterStatistics.WriteTableViewCount(inDatasetParameter, Name, useSelection);
			
			var groupByFieldsParameter = (XtFieldsParameter)parameters["GroupByFields"];
            var groupByFields = groupByFieldsParameter.SelectedFields;
		    // A null field selection is recorded as a count of zero.
		    var fieldsCount = groupByFields != null ? groupByFields.Count() : 0;

            StatisticsRegistry.SetValue(Name, StatisticsPropertyType.GroupByFieldsCount, (object)fieldsCount);
            var aggregationParameter =  (XtParameterizedFieldsParameter<AggregationType>)parameters["AggregationFields"];

            // Rows with no chosen aggregation default to First, matching GenerateAggregationInfo,
            // and Distinct lists each method once.
            var aggregationTypes =
                aggregationParameter.SelectedParameterizedFields.Select(
                    f => f.Item2.HasValue ? f.Item2.GetValueOrDefault() : AggregationType.First).Distinct();
            // For selections Sum, Sum and none, the recorded string is " Sum; First;".
            StatisticsRegistry.SetValue(Name, StatisticsPropertyType.AggregationMethods , string.Join(string.Empty, aggregationTypes.Select(a => string.Format(" {0};", a))));

		    StatisticsRegistry.SetValue(Name, StatisticsPropertyType.GeometryAggregation, GeometryAggregationType.None);

			var outTableParameter = (XtTableParameter)parameters["OutputTable"];

			ParameterStatistics.WriteTableOutput(outTableParameter, Name);

			var outTableString = outTableParameter.GpParameter.GpValue.GetAsText();
			// Overwriting is allowed when no environment manager is given or the environment
			// permits it. If OverwriteDataset returns false, an error naming the output is
			// reported and nothing is written, with the message chosen by whether the input is a
			// feature layer.
			if(!XtGpUtilities.OverwriteDataset(outTableParameter.GpParameter.GpValue, gpEnvManager == null || gpEnvManager.OverwriteOutput)) {
				ReportErrorMessage(
					string.Format(
						pInTable is IFeatureLayer
							? Resources.LocalizedString334
							: Resources.LocalizedString414, outTableString),
					gpMessages);
				return;
			}

			string outTableName;
			IWorkspace outWorkspace;
			IFeatureDataset outFeatureDataset;
            XtGpUtilities.ParseTableOrFeatureClassPath(outTableString, out outTableName, out outWorkspace, out outFeatureDataset);
			// Output goes into the feature dataset when the path names one, otherwise into the
			// workspace. No geometry aggregation is requested because the output is a plain table.
			var aggregateParameters = new AggregateExecutor.Parameters {
				InputTable = pInTable,
				UseSelection = useSelection,
				GroupByFields = groupByFields,
				AggregationInfo = GenerateAggregationInfo(aggregationParameter),
				GeometryAggregation = GeometryAggregationType.None,
				OutputStorage = outFeatureDataset ?? (object) outWorkspace,
				OutputDatasetName = outTableName,
			};

			var aggregateExecutor = new AggregateExecutor(aggregateParameters);
			// The tracker's cancel handle is passed through, or null when no tracker is given.
			aggregateExecutor.Execute(tracker != null ? tracker.TrackCancel : null);
		}

		/// <summary>
		/// Only the input, output and aggregation parameters have checks; GroupByFields and any
		/// other name return the result unchanged.
		/// </summary>
		protected override IXtValidationResult ValidateParameterInternal(IXtValidationResult result, IXtParameter param, IXtParameters parameters, XtGpEnvManager gpEnvManager = null, bool invokedFromGpTool = false) {
			switch(param.Name) {
                case "InDataset":
                    return XtAggregateUITool.ValidateInputDataset(result, param, invokedFromGpTool);
				case "OutputTable":
					return XtAggregateUITool.ValidateOutputTable(this, result, param, parameters, invokedFromGpTool);
				case "AggregationFields":
					return XtAggregateUITool.ValidateAggregation(result, param);
			}
			return result;
		}

		public override void UpdateParameters(IXtParameters parameters, XtGpEnvManager gpEnvManager = null) {
			base.UpdateParameters(parameters, gpEnvManager);

			var inDatasetParameter = (XtTableViewParameter)parameters["InDataset"];

			var outTableParameter = (XtTableParameter)parameters["OutputTable"];
			// The default output name is generated before the path is parsed, so the parse below
			// sees that default when the user has given no output.
			XtGpUtilities.GenerateDefaultOutputValue(gpEnvManager == null ? null : gpEnvManager.AoRef, Resources.defaultTableName, outTableParameter, 
				inDatasetParameter, false, false, false);
			XtGpUtilities.UpdateOutputFileExtension(outTableParameter, XtDatasetType.None);

			IWorkspace outWorkspace;
            IFeatureDataset outFeatureDataset;
			string outputTableName;
            XtGpUtilities.ParseTableOrFeatureClassPath(outTableParameter.ValueAsText, out outputTableName, out outWorkspace, out outFeatureDataset);

			var groupByFieldsParameter = ((XtFieldsParameter) parameters["GroupByFields"]);
			var groupByFields = groupByFieldsParameter.SelectedFields;

			// Refreshes the group-by selection only for the four-parameter collection this tool
			// builds.
			if(parameters.Count == 4) {
				UpdateSelectedGroupByFields(inDatasetParameter, groupByFieldsParameter);
			}

			// The output schema is published only when the output path resolves to a workspace;
			// otherwise the schema already set is left as it was.
			if(outWorkspace != null) {
				var aggregationParameter = (XtParameterizedFieldsParameter<AggregationType>)parameters["AggregationFields"];
				var aggregationFieldsPairs = aggregationParameter.SelectedParameterizedFields;
				// The aggregated schema fields depend on the target workspace, the group-by fields
				// and each field's chosen aggregation.
				var aggregationSchemaFields =
                    AggregateExecutor.GetSchemaFields(XtDatasetType.Table,
                                                      XtAoFactory.Instance.ConstructXtWorkspace(outWorkspace),
                                                      groupByFields,
                                                      aggregationFieldsPairs).Bridge.
                        OriginalObject as IFields;
				var schema = new GPTableSchemaClass();
				schema.AdditionalFields = aggregationSchemaFields;
				outTableParameter.GpParameter3.Schema = schema;
			}

			// Tells the aggregation parameter that the output is a table and where it goes, with a
			// null workspace when the path does not resolve.
			var outputDatasetParameter = parameters["AggregationFields"] as IXtOutputProperties;
			if(outputDatasetParameter != null) {
				outputDatasetParameter.OutputDatasetType = XtDatasetType.Table;
				outputDatasetParameter.OutputWorkspace = outWorkspace != null ? XtAoFactory.Instance.ConstructXtWorkspace(outWorkspace) : null;
			}
		}

		/// <summary>
		/// Does nothing unless the input is set, not empty and backed by a table.
		/// </summary>
		private void UpdateSelectedGroupByFields(XtTableViewParameter inDatasetParameter, XtFieldsParameter groupByFieldsParameter) {
            if( inDatasetParameter != null && ! inDatasetParameter.IsEmpty && inDatasetParameter.GpParameter.Table != null ) {
				XtAggregateFeaturesTool.UpdateSelectedGroupByFields(inDatasetParameter.Fields, groupByFieldsParameter);
			}
		}

        /// <summary>
        /// Returns the input's dataset type, or null when the input parameter is missing, of
        /// another type or empty.
        /// </summary>
        public virtual XtDatasetType? GetOutputDatasetType(IXtParameters parameters) {
            var inDatasetParameter = parameters["InDataset"] as XtTableViewParameter;

            return inDatasetParameter != null &&
                   !inDatasetParameter.IsEmpty
                       ? inDatasetParameter.DatasetType
                       : (XtDatasetType?)null;
        }

	    /// <summary>
	    /// Groups selections by field name, keyed by the first field object of each name, and turns
	    /// every selection into an output name, an alias and a method. For example, Population
	    /// chosen with Sum and again with Max gives one key with two entries.
	    /// </summary>
	    private IDictionary<IXtField, IEnumerable<AggregateExecutor.FieldAggregationInfo>> GenerateAggregationInfo(XtParameterizedFieldsParameter<AggregationType> aggregationParameter)
        {
	        return aggregationParameter.SelectedParameterizedFields
	            .GroupBy(t => t.Item1.Name)
	            .ToDictionary(g => g.First().Item1,
	                          g =>
	                          g.Select(
	                              t => {
	                                  // The raw, possibly null aggregation type is passed here,
	                                  // while the stored Aggregation falls back to First.
	                                  var newNameAndAlias = AggregateExecutor.GetNewNameAndAlias(t.Item1, t.Item2);
	                                  return
	                                      new AggregateExecutor.FieldAggregationInfo {
	                                          Aggregation = t.Item2.HasValue ? t.Item2.GetValueOrDefault() : AggregationType.First,
	                                          OutputName = newNameAndAlias.Item1,
	                                          OutputAlias = newNameAndAlias.Item2
	                                      };
	                              }));
	    }
	}
}
