/*
 * Imports a KML file into a feature class and, when asked, writes an output layer file as well.
 * ConstructParameters builds the parameter set and UpdateParameters keeps it consistent as the
 * user edits. ValidateParameterInternal checks single parameters. Execute reads the final values,
 * turns them into KmlImportOptions and runs KmlImporter, then sets the derived layer parameter
 * from the result. SaveParametersState copies the chosen options into the customizable properties
 * at the end of the class, and LoadParametersState writes them back into a fresh parameter set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geoprocessing;
using SoldeVik.Common.Converters;
using SoldeVik.Utils.AL;
using SoldeVik.Utils.Configurator;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Core.Validation;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools.Customization;
using SoldeVik.IxdaVan.Tools.Properties;
using IxdaVan;
using BriteTra.Executors.Kml.ImportFromKml;

namespace SoldeVik.IxdaVan.Tools
{
    [XtCustomizableTool(XtCustomizableToolAttribute.Group.Components, IsHidden = true)]
    public sealed class XtImportFromKmlTool : XtBaseTool
    {
        public const string ToolNameToGenerateDefaultPath = "ImportFromKML";

        #region local classes

        /// <summary>
        /// Stores the fixed-field choices between sessions. SaveParametersState fills it from the
        /// FixedFieldNames and AddAdditionalAttributes parameters, and LoadParametersState turns it
        /// back into selected keys and default field names.
        /// </summary>
        public sealed class AttributesConfig
        {
            [XtCustomizableProperty(true)]
            public bool AddName { get; set; }

            [XtCustomizableProperty("Name")]
            public string NameFieldName { get; set; }

            [XtCustomizableProperty(true)]
            public bool AddDescription { get; set; }

            [XtCustomizableProperty("Descr")]
            public string DescriptionFieldName { get; set; }

            [XtCustomizableProperty(false)]
            public bool AddAdditionalAttributes { get; set; }
        }

        #endregion

        #region attributes
        /// <summary>
        /// Holds the last answer of CanBeExecutedInBackground. It starts as true and is returned
        /// unchanged when the workspace check below throws.
        /// </summary>
        private bool? _canBeExecutedInBackground = true;
        #endregion

        #region constructors

        public XtImportFromKmlTool()
            : base("ImportFromKML", Resources.LocalizedText253)
        {
            _videoId = "6178672871001";
        }

        #endregion

        #region public members

        #region overrides

        /// <summary>
        /// Checks three cases in order. If an edit is in progress the answer is false. If the flag
        /// is not set the answer is true. Otherwise the answer depends on the output workspace,
        /// which must not be a personal geodatabase.
        /// </summary>
        public override bool CanBeExecutedInBackground(IXtParameters parameters)
        {
            if (NullableFlagChecks.IsEditInProgress())
            {
                _canBeExecutedInBackground = false;
                return _canBeExecutedInBackground.Value;
            }
            if (NullableFlagChecks.IsFlagNotSet())
            {
                _canBeExecutedInBackground = true;
                return _canBeExecutedInBackground.Value;
            }
            try
            {
                // The cast or the parameter lookup can throw, for example before an output is
                // chosen. The empty catch then keeps whatever value the field already held.
                var param = (SoldeVikGPFeatureClassParameter)parameters[Parameters.OutputFeatureVectorDataset].GpParameter;
                _canBeExecutedInBackground = !param.Workspace.IsPersonalGdbWorkspace();
            }
            catch
            {
            }
            // The field is never null after the constructor, so the fallback to false only guards
            // the nullable type.
            return _canBeExecutedInBackground ?? false;
        }

        /// <summary>
        /// Builds every parameter and wires their dependencies. The output dataset, output file and
        /// fixed field names follow the input file, and the derived layer follows the output
        /// dataset.
        /// </summary>
        public override IXtParameters ConstructParameters()
		{
			var filePath = new XtFileParameter(Name, Parameters.InputFile, XtParameterType.Required, XtParameterDirection.Input);
			filePath.AddFilter(Resources.ResourceString40, new[] { ".kml", "UNREADABLE_EXTENSION_A" });

			var outputDataset = new XtFeatureClassParameter(Name, Parameters.OutputFeatureVectorDataset, XtParameterType.Required, XtParameterDirection.Output);
		    outputDataset.AddDependency(filePath, true);

		    var outputFile = new XtFileParameter(Name, Parameters.OutputFile, XtParameterType.Optional, XtParameterDirection.Output) {
				DesiredExtension = "UNREADABLE_EXTENSION_B"
			};
		    outputFile.AddFilter(Resources.LocalizedText1010, new[] { "UNREADABLE_EXTENSION_B" });
		    outputFile.AddDependency(filePath, true);

		    // Gives the default output field name for each fixed KML attribute. It must hold a key
		    // for every KmlFixedParameterType value, or the ToDictionary below throws
		    // KeyNotFoundException while the parameters are built.
		    var serviceFieldsPointToDescription = new Dictionary<KmlFixedParameterType, string> {
								 { KmlFixedParameterType.Name, "Name" },
								 { KmlFixedParameterType.Description, "Descr" },
							 };

		    // Creates one text-field description for each enum value. Display name and description
		    // come from the enum member, and the default field name comes from the map above.
		    var fixedParameters = new XtParametersParameter<KmlFixedParameterType>(Name, Parameters.FixedFieldNames, XtParameterType.Optional, Enum.GetValues(typeof(KmlFixedParameterType)).Cast<KmlFixedParameterType>()
		        .ToDictionary(parameter => parameter, parameter => new XtParameterDescription {
		            DisplayName = ReflectionUtils.GetEnumDisplayName(parameter),
		            Description = ReflectionUtils.GetEnumDescription(parameter),
		            DefaultFieldName = serviceFieldsPointToDescription[parameter],
		            FieldType = XtFieldType.Text,
		            EditingTypes = XtParameterEditingType.FullName
		        }));

            // A service field is reserved only if its Owner includes all three flags. For example,
            // a field owned by point datasets alone fails the check (Owner & owner) == owner and
            // stays usable as a name.
            var owner = AttributeFieldOwner.PointDataset | AttributeFieldOwner.PolylineDataset | AttributeFieldOwner.PolygonDataset;
		    fixedParameters.ReservedFieldNames = ServiceField.ServiceFields.Where(f => (f.Owner & owner) == owner)
		        .Select(f => f.FieldName).ToList();
		    // Gives the output parameter an empty feature schema. UpdateParameters later fills its
		    // AdditionalFields with the selected fixed fields.
		    outputDataset.GpParameterEdit.Schema = new GPFeatureSchemaClass();
		    fixedParameters.AddDependency(outputDataset, needReset: false);

            var layer = new XtMultipleLayerParameter(Name, Parameters.Layer, XtParameterType.Derived, XtParameterDirection.Output);

            layer.AddDependency(outputDataset, needReset: false);

            var extent = new XtExtentParameter(Name, Parameters.Extent, XtParameterType.Optional, XtParameterDirection.Input);

            var importVisiblePlacemarksOnly = new XtEnumValueParameter<KmlImportPlacemarksType>(Name, Parameters.ImportPlacemarks, XtParameterType.Optional, XtParameterDirection.Input);

            var keepZ = new XtEnumValueParameter<KeepZType>(Name, Parameters.KeepZ, XtParameterType.Optional, XtParameterDirection.Input);

            var outputDatasetType = new XtEnumValueParameter<KmlSplitOutputType>(Name, Parameters.OutputDatasetType, XtParameterType.Optional, XtParameterDirection.Input);

            var additionalAttributes = new XtEnumValueParameter<KmlAddAdditionalAttributesType>(Name, Parameters.AddAdditionalAttributes, XtParameterType.Optional, XtParameterDirection.Input);

            var parameters = new XtParameters {
                filePath,
                outputDataset, 
                outputFile,
                fixedParameters,
                additionalAttributes,
                keepZ,
                importVisiblePlacemarksOnly,
                outputDatasetType,
                extent,
                layer
            };
            
            return parameters;
        }

        /// <summary>
        /// Collects the options from the parameters and records usage statistics. It then runs the
        /// importer and fills the derived layer parameter. Either the layer file path or the
        /// flattened result layers go into it, plus any result table.
        /// </summary>
        public override void Execute(IXtParameters parameters, TrackCancelHelper tracker = null, XtGpEnvManager gpEnvManager = null, IGPMessages gpMessages = null)
        {
            IDataset outputStorage;
            string outputDatasetBasename;

            var inputFileName = ((XtFileParameter)parameters[Parameters.InputFile]).FullName;

            var param = (XtFeatureClassParameter)parameters[Parameters.OutputFeatureVectorDataset];
            var gpParameterEdit = param.GpParameter;
            // With a feature dataset chosen, the new classes go inside it. Otherwise they go
            // straight into the workspace. The as-cast gives null if the workspace is not an
            // IDataset.
            outputStorage = gpParameterEdit.FeatureDataset ?? gpParameterEdit.Workspace as IDataset;
            outputDatasetBasename = gpParameterEdit.FeatureClassName;

            ParameterStatistics.WriteFeatureClassInput(param, Name);

            var filePath = (XtFileParameter)parameters[Parameters.OutputFile];

            var importVisiblePlacemarksOnly = ((XtEnumValueParameter<KmlImportPlacemarksType>)parameters[Parameters.ImportPlacemarks]).Value == KmlImportPlacemarksType.VisibleOnly;
            var extent = ((XtExtentParameter)parameters[Parameters.Extent]).Value;
            var useExtent = !GeometryUtils.IsNullOrEmpty(extent);

            var attributes = new List<AttributeField>();


            // Name is added before Description, so the common attributes keep that order whenever
            // both are selected.
            if (((XtParametersParameter<KmlFixedParameterType>)parameters[Parameters.FixedFieldNames]).SelectedParameters.ContainsKey(KmlFixedParameterType.Name))
            {
                var nameField = AttributeField.NameField;
                nameField.FieldName = ((XtParametersParameter<KmlFixedParameterType>)parameters[Parameters.FixedFieldNames]).SelectedParameters[KmlFixedParameterType.Name];
                attributes.Add(nameField);
            }
            if (((XtParametersParameter<KmlFixedParameterType>)parameters[Parameters.FixedFieldNames]).SelectedParameters.ContainsKey(KmlFixedParameterType.Description))
            {
                var descrField = AttributeField.DescriptionField;
                descrField.FieldName = ((XtParametersParameter<KmlFixedParameterType>)parameters[Parameters.FixedFieldNames]).SelectedParameters[KmlFixedParameterType.Description];
                attributes.Add(descrField);
            }

            var additionalAttributesType = ((XtEnumValueParameter<KmlAddAdditionalAttributesType>)parameters[Parameters.AddAdditionalAttributes]).Value;

            IDictionary<string, List<AttributeField>> splittedAttributes = null;

            var outputDatasetType = ((XtEnumValueParameter<KmlSplitOutputType>)parameters[Parameters.OutputDatasetType]).Value;
            // Extra KML attributes are read only when they are to be added to the output.
            // Otherwise splittedAttributes stays null and only the fixed fields are written.
            if (additionalAttributesType == KmlAddAdditionalAttributesType.AddToOutputClass)
            {
                var outputWorkspace = ((XtFeatureClassParameter)parameters[Parameters.OutputFeatureVectorDataset]).Workspace;
                if (outputDatasetType == KmlSplitOutputType.SingleDataset)
                {
                    // UpdateFields runs before AddRange. This way the extra names are checked
                    // against the fixed fields alone and renamed where they clash or are invalid,
                    // and only then merged into the common list.
                    var additionalAttributesForSingleDataset = KmlParser.ReadFields(inputFileName);
                    UpdateFields(attributes, additionalAttributesForSingleDataset, outputWorkspace);
                    attributes.AddRange(additionalAttributesForSingleDataset);
                }
                else if (outputDatasetType == KmlSplitOutputType.SeparateDatasets)
                {
                    // Each container gets its own attribute list. Each list is checked against the
                    // same common fields, but not against the lists of other containers.
                    splittedAttributes = KmlParser.ReadFieldsByContainer(inputFileName);

                    foreach (var additionalAttributesForEachDataset in splittedAttributes.Values)
                    {
                        UpdateFields(attributes, additionalAttributesForEachDataset, outputWorkspace);
                    }
                }
            }

            var splitByFolders = outputDatasetType == KmlSplitOutputType.SeparateDatasets;

            var keepZ = ((XtEnumValueParameter<KeepZType>)parameters[Parameters.KeepZ]).Value == KeepZType.KeepZ;


            var importer = new KmlImportOptions {
                InputFileName = inputFileName,
                OutputStorage = outputStorage,
                OutputLayer = filePath.FullName,
                OutputDatasetBasename = outputDatasetBasename,
                CreateSpatialIndex = true,
                CommonAttributes = attributes,
                SplittedAttributes = splittedAttributes,
                SplitByFolders = splitByFolders,
                KeepZCoordinate = keepZ,
                AddToCurrentMap = false,
                WithinDataframe = useExtent,
                DataFrame = extent,
                ImportVisiblePlacemarksOnly = importVisiblePlacemarksOnly,
            };

            // These values are recorded before the import runs, so they are written even if the
            // import later throws.
            StatisticsRegistry.SetValue(Name, StatisticsPropertyType.CreateOutputLayer, !String.IsNullOrEmpty(filePath.FullName));
            StatisticsRegistry.SetValue(Name, StatisticsPropertyType.Attributes, (object)attributes.Count);
            StatisticsRegistry.SetValue(Name, StatisticsPropertyType.KeepAdditionalAttributes, additionalAttributesType == KmlAddAdditionalAttributesType.AddToOutputClass);
            StatisticsRegistry.SetValue(Name, StatisticsPropertyType.VisiblePlacemarksOnly, importVisiblePlacemarksOnly);
            StatisticsRegistry.SetValue(Name, StatisticsPropertyType.SplitByFolders, outputDatasetType == KmlSplitOutputType.SeparateDatasets);
            StatisticsRegistry.SetValue(Name, StatisticsPropertyType.KeepZ, keepZ);
            StatisticsRegistry.SetValue(Name, StatisticsPropertyType.UseExtent, useExtent);

            var trackCancel = tracker != null ? tracker.TrackCancel : null;

            // The using block disposes the importer once the result has been read and the output
            // parameters have been set.
            using (var kmlImporter = new KmlImporter(importer))
            {
                var result = kmlImporter.Import(trackCancel);

                StatisticsRegistry.SetValue(Name, StatisticsPropertyType.InputDataCount, (object)result.InputFeaturesCount);

                // An empty import only raises a warning. Execution goes on and still sets the
                // output parameters.
                if (kmlImporter.FeatureCount == 0)
                {
                    ReportWarningMessage(Resources.LocalizedText0410, gpMessages);
                }

                var param1 = parameters[Parameters.Layer].GpParameter;

                var dataElement = param1.GpValue;
                // Clears the values left from any earlier run, so the layer parameter holds only
                // this run's outputs.
                dataElement.Empty();
                var multiValue = (IGPMultiValue)dataElement;

                // When an output layer file is given, its path is stored as the file parameter's
                // value and the layers are not added to the multivalue. Any result table below is
                // added in both cases.
                if (!String.IsNullOrEmpty(filePath.FullName))
                {
                    //of type file
                    filePath.GpParameter.GpValue = (IGPValue)XtGpUtilities.GpUtilities.MakeDataElement(filePath.FullName,
                        filePath.GpParameter.DataType, new DEBrowseOptionsClass {
                            ExpandType =
                                esriDEExpandType.esriDEExpandTypeNone,
                            RetrieveFullProperties = true,
                            RetrieveMetadata = true
                        });
                }
                else
                {
                    //of multiple layer type
                    foreach (var standaloneTable in FlattenLayer(result.Layer))
                    {
                        // Cancellation is checked once per leaf layer. If cancel is requested
                        // mid-loop, an exception is thrown and the layer parameter is left partly
                        // filled.
                        if (trackCancel != null && !trackCancel.Continue())
                        {
                            throw new OperationCanceledException();
                        }
                        var d1 = XtGpUtilities.GpUtilities.MakeGPValueFromObject(standaloneTable);
                        multiValue.AddValue(d1);
                    }
                }

                // A table in the result is wrapped in a StandaloneTableClass so that it can be
                // turned into a GP value and added next to the layers.
                if (result.Table != null)
                {
                    var d1 = XtGpUtilities.GpUtilities.MakeGPValueFromObject(new StandaloneTableClass {
                        Table =
                            result.Table
                    });
                    multiValue.AddValue(d1);
                }

                // Assigns the filled element back so the parameter picks up the values added
                // through the multivalue cast.
                param1.GpValue = dataElement;
            }
        }

        /// <summary>
        /// Gives the extra attributes valid field names in the output workspace and renames them in
        /// place. Their FieldName properties change, but the common attributes do not.
        /// </summary>
        private static void UpdateFields(IReadOnlyList<AttributeField> commonAttributes,
            IReadOnlyList<AttributeField> additionalAttributes, IXtWorkspace outputWorkspace)
        {
            var fields = XtAoFactory.Instance.ConstructFeatureClassXtFields();
            fields.Add(commonAttributes.Select(a => XtAoFactory.Instance.ConstructXtField(a.FieldName, XtFieldType.Text)));
            // The count is taken after the common fields are added. It therefore covers any fields
            // the factory list already holds plus the common ones, which is the number of
            // validation results to skip.
            var numberOfLastTypesFields =
                fields.Count;
            fields.Add(additionalAttributes.Select(a => XtAoFactory.Instance.ConstructXtField(a.FieldName, XtFieldType.Text)));
            // Example: with 2 fields already counted and extra attributes a and b, Validate
            // returns 4 results. Skip(2) leaves the results for a and b.
            var validationResults =
                fields.Validate(outputWorkspace, null, numberOfLastTypesFields).Skip(numberOfLastTypesFields);

            // Zip pairs each remaining result with its extra attribute in order and stops at the
            // shorter sequence. Each attribute then takes the name of its validated field.
            foreach (var result in validationResults.Zip(additionalAttributes, (validationResult, additionalAttribute) => new { additionalAttribute, validField = validationResult.ValidField.Name}))
            {
                result.additionalAttribute.FieldName = result.validField;
            }
        }

        /// <summary>
        /// Walks composite layers depth-first and in index order, yielding only leaf layers. A null
        /// layer or an empty group yields nothing.
        /// </summary>
        private static IEnumerable<ILayer> FlattenLayer(ILayer layer)
        {
            if (layer != null)
            {
                var group = layer as ICompositeLayer;
                if (group != null)
                {
                    var cnt = group.Count;
                    for (var i = 0; i < cnt; i++)
                    {
                        foreach (var item in FlattenLayer(group.Layer[i]))
                        {
                            yield return item;
                        }
                    }
                }
                else
                {
                    yield return layer;
                }
            }
        }

        /// <summary>
        /// Validates one parameter at a time by its name. Parameters not listed here return the
        /// incoming result unchanged.
        /// </summary>
        protected override IXtValidationResult ValidateParameterInternal(IXtValidationResult result, IXtParameter param, IXtParameters parameters, XtGpEnvManager gpEnvManager = null, bool invokedFromGpTool = false)
        {
            switch (param.Name)
            {
                case Parameters.OutputFeatureVectorDataset:
                    result.AddError(ValidateOutputDataset(param, parameters));
                    var out1 = param as IXtDataSourceParameter;
                    XtParameterValidator.ErrorIfDatasetNameIsTooLong(result, out1);
                    // The existence notice depends on the runner's overwrite setting. It is
                    // skipped when the tool itself invokes validation, and only the name-length
                    // check applies then.
                    if (invokedFromGpTool)
                    {
                        break;
                    }
                    XtParameterValidator.NotifyIfDatasetExists(result, out1, XtSingleton<GpToolRunner>.Instance.OverwriteOutput);
                    break;
                case Parameters.OutputFile:
                    var out2 = param as IXtFileParameter;
                    XtParameterValidator.ErrorIfDatasetNameIsTooLong(result, out2);
                    if (invokedFromGpTool)
                    {
                        break;
                    }
                    XtParameterValidator.NotifyIfDatasetExists(result, out2, XtSingleton<GpToolRunner>.Instance.OverwriteOutput);
                    break;
                case Parameters.FixedFieldNames:
                    // Field names are not checked until an input file is chosen.
                    if (String.IsNullOrEmpty(((XtFileParameter)parameters[Parameters.InputFile]).FullName))
                    {
                        break;
                    }
                    var param3 = (XtParametersParameter<KmlFixedParameterType>)param;
                    var workspace = ((XtBaseParameter<SoldeVikGPFeatureClassParameter>)(XtFeatureClassParameter)parameters[Parameters.OutputFeatureVectorDataset]).GpParameter.Workspace;
                    // Checks the selected field names against the output workspace when one is
                    // set. With no workspace, null is passed and the check runs without it.
                    return XtParameterValidator.ValidateParametersParameter(param3, null, workspace == null ? null : XtAoFactory.Instance.ConstructXtWorkspace(workspace), null);
                case Parameters.Extent:
                    var extentParameter = ((XtExtentParameter)param);
                    var xtEnvelope = extentParameter.Extent;
                    // An empty or missing extent means the full file is imported, so there is
                    // nothing to check.
                    if (xtEnvelope == null || xtEnvelope.IsEmpty)
                    {
                        break;
                    }
                    var envelope = GpUtils.ExtractEnvelope(((XtBaseParameter<SoldeVikGPExtentParameter>)extentParameter).GpParameter.GpValue, out var type);
                    // Only a literally entered extent is checked. Other extent kinds pass without
                    // this check.
                    if (type != esriGPExtentEnum.esriGPExtentValue)
                    {
                        break;
                    }
                    result.AddError(XtGpUtilities.ValidateExtent(envelope));
                    break;
            }
            return result;
        }

        /// <summary>
        /// After the base update, it derives a default output from the input file and fixes the
        /// output extensions. It then makes the field-name selection valid and turns the selected
        /// names into schema fields.
        /// </summary>
        public override void UpdateParameters(IXtParameters parameters, XtGpEnvManager gpEnvManager = null)
        {
            base.UpdateParameters(parameters, gpEnvManager);
            var param = (XtFileParameter)parameters[Parameters.InputFile];
            var param2 = (XtFeatureClassParameter)parameters[Parameters.OutputFeatureVectorDataset];
            XtGpUtilities.GenerateDefaultOutputValue(gpEnvManager?.AoRef,
                "KMLImport", param2, param);

            XtGpUtilities.UpdateOutputFileExtension(param2, XtDatasetType.FeatureClass);
            XtGpUtilities.UpdateOutputFileExtension((XtFileParameter)parameters[Parameters.OutputFile], XtDatasetType.FeatureClass);
            var paramParameters = (XtParametersParameter<KmlFixedParameterType>)parameters[Parameters.FixedFieldNames];
            // This runs before SelectedParameters is read, so the schema below is built from
            // corrected names.
            paramParameters.MakeValueValid();
            var selectedParameters = paramParameters.SelectedParameters;
            var gpFeatureSchema = (IGPFeatureSchema)param2.GpParameter3.Schema;
            var fields = (IFieldsEdit)new FieldsClass();
            // Each selected fixed field becomes a nullable, editable string field whose name and
            // alias are both the chosen name.
            foreach (var kvp in selectedParameters)
            {
                var fclass = (IFieldEdit)new FieldClass();
                fclass.AliasName = kvp.Value;
                fclass.Editable = true;
                fclass.IsNullable = true;
                fclass.Name = kvp.Value;
                fclass.Required = false;
                fclass.Type = esriFieldType.esriFieldTypeString;
                fields.AddField(fclass);
            }
            // Replaces the additional fields on every call. A field that is no longer selected
            // drops out of the schema.
            gpFeatureSchema.AdditionalFields = fields;
        }

        /// <summary>
        /// Writes the current parameter values into the customizable properties so that
        /// LoadParametersState can restore them later.
        /// </summary>
        public override void SaveParametersState(IXtParameters parameters)
        {
            base.SaveParametersState(parameters);
            var includeZParameter = (XtEnumValueParameter<KeepZType>)parameters[Parameters.KeepZ];
            IncludeZCoordinate = includeZParameter.Value == KeepZType.KeepZ;

            var importVisiblePlacemarksOnlyParameter = (XtEnumValueParameter<KmlImportPlacemarksType>)parameters[Parameters.ImportPlacemarks];
            ImportVisiblePlacemarksOnly = importVisiblePlacemarksOnlyParameter.Value == KmlImportPlacemarksType.VisibleOnly;

            var splitOutputParameter = (XtEnumValueParameter<KmlSplitOutputType>)parameters[Parameters.OutputDatasetType];
            SplitOutput = splitOutputParameter.Value == KmlSplitOutputType.SeparateDatasets;
            // Creates the config on first save, so a later load finds it non-null.
            if (Attributes == null)
            {
                Attributes = new AttributesConfig();
            }
            var attributesCharacteristicsParameters = ((XtParametersParameter<KmlFixedParameterType>)parameters[Parameters.FixedFieldNames]).SelectedParameters;
            // A field name is stored only while its field is selected. Once unselected, the
            // previously saved name is kept for the next time it is picked.
            Attributes.AddName = attributesCharacteristicsParameters.TryGetValue(KmlFixedParameterType.Name, out var attributeName);
            if (Attributes.AddName)
            {
                Attributes.NameFieldName = attributeName;
            }
            Attributes.AddDescription = attributesCharacteristicsParameters.TryGetValue(KmlFixedParameterType.Description, out var attributeDescription);
            if (Attributes.AddDescription)
            {
                Attributes.DescriptionFieldName = attributeDescription;
            }
            var additionalAttributesParameter = (XtEnumValueParameter<KmlAddAdditionalAttributesType>)parameters[Parameters.AddAdditionalAttributes];
            Attributes.AddAdditionalAttributes = additionalAttributesParameter.Value == KmlAddAdditionalAttributesType.AddToOutputClass;
        }

        /// <summary>
        /// Restores the Z, placemark and split options every time. Field settings are restored only
        /// when a saved config exists.
        /// </summary>
        public override void LoadParametersState(IXtParameters parameters)
        {
            base.LoadParametersState(parameters);

            var includeZParameter = (XtEnumValueParameter<KeepZType>)parameters[Parameters.KeepZ];
            includeZParameter.Value = IncludeZCoordinate ? KeepZType.KeepZ : KeepZType.DoNotKeepZ;

            var importVisiblePlacemarksOnlyParameter = (XtEnumValueParameter<KmlImportPlacemarksType>)parameters[Parameters.ImportPlacemarks];
            importVisiblePlacemarksOnlyParameter.Value = ImportVisiblePlacemarksOnly ? KmlImportPlacemarksType.VisibleOnly : KmlImportPlacemarksType.All;

            var splitOutputParameter = (XtEnumValueParameter<KmlSplitOutputType>)parameters[Parameters.OutputDatasetType];
            splitOutputParameter.Value = SplitOutput
                    ? KmlSplitOutputType.SeparateDatasets
                    : KmlSplitOutputType.SingleDataset;

            // With no saved config, the field-name parameter and the additional-attributes option
            // keep the defaults they were built with.
            if (Attributes == null)
            {
                return;
            }
            var attributesCharacteristicsParameters = ((XtParametersParameter<KmlFixedParameterType>)parameters[Parameters.FixedFieldNames]);
            var attributesDescriptions = attributesCharacteristicsParameters.Descriptions;
                
            var defaultFieldNames = new Dictionary<KmlFixedParameterType, string>
            {
                { KmlFixedParameterType.Name, Attributes.NameFieldName },
                { KmlFixedParameterType.Description, Attributes.DescriptionFieldName },
            };

            // Default names are set for both fields even when a field is unselected, so that
            // picking it again shows the saved name.
            foreach (var item in defaultFieldNames)
            {
                attributesDescriptions[item.Key].DefaultFieldName = item.Value;
            }

            var attributesToAdd = new Dictionary<KmlFixedParameterType, bool>
            {
                {KmlFixedParameterType.Name, Attributes.AddName},
                {KmlFixedParameterType.Description, Attributes.AddDescription},
            };

            // Only the fields flagged as added are selected. For example, AddName true and
            // AddDescription false selects Name alone.
            attributesCharacteristicsParameters.SelectedParametersKeys =
                attributesToAdd.Where(p => p.Value).Select(p => p.Key);

            var additionalAttributesParameter = (XtEnumValueParameter<KmlAddAdditionalAttributesType>)parameters[Parameters.AddAdditionalAttributes];
            additionalAttributesParameter.Value = Attributes.AddAdditionalAttributes
                    ? KmlAddAdditionalAttributesType.AddToOutputClass
                    : KmlAddAdditionalAttributesType.IgnoreInputAttributes;
        }

        #endregion

        #region private members

        private string ValidateOutputDataset(IXtParameter param, IXtParameters parameters)
		{
			return String.Empty;
		}

        #endregion

        #endregion

        #region properties
        /// <summary>
        /// These properties hold the options between sessions. SaveParametersState sets them and
        /// LoadParametersState reads them.
        /// </summary>
        [XtCustomizableProperty(false)]
        public bool IncludeZCoordinate { get; set; }

        [XtCustomizableProperty(false)]
        public bool ImportVisiblePlacemarksOnly { get; set; }

        [XtCustomizableProperty(false)]
        public bool SplitOutput { get; set; }

        [XtCustomizableProperty(null)]
        public AttributesConfig Attributes { get; set; }
        #endregion
    }
}
