/*
 * Turns graphic elements from one or more graphics layers into features of a new feature class, as
 * a tool with declared parameters. ConstructParameters builds the parameter set. UpdateParameters
 * fills in a default output path and sets the output geometry type from the chosen graphics type.
 * ValidateParameterInternal checks the output name and the two optional field names against each
 * other. Execute reads the parameters, records statistics, resolves the output location and hands
 * everything to Graphics2ShapesExecutor. SaveParametersState and LoadParametersState copy
 * parameter values to and from the customizable properties in matching order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geoprocessing;
using SoldeVik.Utils;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Core.Validation;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools.Customization;
using SoldeVik.IxdaVan.Tools.Properties;
using IxdaVan;

namespace SoldeVik.IxdaVan.Tools
{
    /// <summary>Converts graphics to shapes.</summary>
    [XtCustomizableTool(XtCustomizableToolAttribute.Group.Components, IsHidden = true)]
    public sealed class XtGraphics2ShapesTool : XtBaseTool
    {
        #region Parameter names

        /// <summary>
        /// These names are the keys every method uses to look parameters up in the IXtParameters
        /// collection, so each must match the name given when the parameter is built in
        /// ConstructParameters.
        /// </summary>
        public const string InputGraphicsParamName = "in_graphics";
        public const string GraphicsTypeParamName = "graphics_type";
        public const string OutFeatureClassParamName = "out_feature_class";
        public const string SpatialReferenceParamName = "spatial_ref";
        public const string IdFieldParamName = "id_field_name";
        public const string TextFieldParamName = "text_field_name";
        public const string DeleteGraphicsParamName = "delete_graphics";

        #endregion

        #region Variables

        /// <summary>
        /// Prefix of the generated output name when no single named layer is selected; the graphics
        /// type name is appended to it later.
        /// </summary>
        private const string DefaultOutputDatasetName = "Graphics_";

        #endregion

        /// <summary>Initializes a new instance of the <see cref="XtGraphics2ShapesTool"/> class.</summary>
        public XtGraphics2ShapesTool() : base("GraphicsToShapesPro_lcs", Resources.LocalizedText263)
        {

        }

        /// <summary>
        /// Execution is always kept in the foreground, whatever the parameter values.
        /// </summary>
        public override bool CanBeExecutedInBackground(IXtParameters parameters)
        {
            return false;
        }

        public override bool IsGpTool
        {
            get { return false; }
        }

        public override IXtParameters ConstructParameters()
        {
            IXtParameters parameters = new XtParameters();

            // Parameters are added in a fixed order; later parameters take dependencies on the
            // output feature class parameter, so it must be created before the id and text field
            // parameters.
            XtGraphicsLayersParameter graphicsLayerParam = new XtGraphicsLayersParameter(Name, InputGraphicsParamName,
                       XtParameterType.Required, XtParameterDirection.Input);
            parameters.Add(graphicsLayerParam);

            XtEnumValueParameter<GraphicsType> graphicsTypeParam = new XtEnumValueParameter<GraphicsType>(Name,
                       GraphicsTypeParamName, XtParameterType.Required, XtParameterDirection.Input);
            parameters.Add(graphicsTypeParam);

            XtFeatureClassParameter outFeatureClassParam = new XtFeatureClassParameter(Name, OutFeatureClassParamName,
                XtParameterType.Required, XtParameterDirection.Output);
            // The schema clones its dependency, and UpdateParameters later overwrites its geometry
            // type to match the graphics type.
            outFeatureClassParam.GpParameterEdit.Schema = new GPFeatureSchemaClass { CloneDependency = true };
            parameters.Add(outFeatureClassParam);

            XtCoordinateSystemParameter spatialReferenceParam = new XtCoordinateSystemParameter(Name, SpatialReferenceParamName,
                   XtParameterType.Optional, XtParameterDirection.Input);
            parameters.Add(spatialReferenceParam);

            XtStringValueParameter idFieldNameParam = new XtStringValueParameter(Name, IdFieldParamName,
                   XtParameterType.Optional, XtParameterDirection.Input);
            // Both optional field name parameters depend on the output feature class so that their
            // names can be checked against its fields during validation.
            idFieldNameParam.AddDependency(outFeatureClassParam);
            parameters.Add(idFieldNameParam);

            // The default text field is built from the customizable TextField property, so that
            // property must be set before parameters are constructed.
            IXtField textField = XtFieldUtils.CreateField(TextField.FieldName, XtFieldType.String);
            XtStringValueParameter textFieldNameParam = new XtStringValueParameter(Name, TextFieldParamName,
                  XtParameterType.Optional, XtParameterDirection.Input, textField);
            textFieldNameParam.AddDependency(outFeatureClassParam);
            parameters.Add(textFieldNameParam);

            XtBooleanValueParameter deleteGraphicsParam = new XtBooleanValueParameter(Name, DeleteGraphicsParamName,
                   XtParameterType.Optional, XtParameterDirection.Input);
            parameters.Add(deleteGraphicsParam);

            return parameters;
        }

        public override void UpdateParameters(IXtParameters parameters, XtGpEnvManager gpEnvManager = null)
        {
            // The base update runs first so that parameter values are current before the default
            // path and geometry type are derived from them.
            base.UpdateParameters(parameters, gpEnvManager);

            GraphicsType gType = ((XtEnumValueParameter<GraphicsType>)parameters[GraphicsTypeParamName]).Value;
            XtFeatureClassParameter featureClassParam = (XtFeatureClassParameter)parameters[OutFeatureClassParamName];
            // A default output path is generated only while the user has not edited the output
            // parameter and the configuration asks for default outputs.
            if (!featureClassParam.GpParameter.Altered && Configurator.Configs.Configs.Instance.Behavior.GenerateDefaultOutputValue)
            {
                string datasetName = DefaultOutputDatasetName;
                // Only exactly one selected layer contributes its name; with zero or several
                // layers the plain prefix is kept.
                XtGraphicsLayer[] graphicsLayers = ((XtGraphicsLayersParameter)parameters[InputGraphicsParamName]).SelectedGraphicsLayers;
                if (graphicsLayers != null && graphicsLayers.Length == 1)
                {
                    var layer = graphicsLayers[0];
                    if (null != layer)
                    {
                        string layerName = layer.Name;

                        if (!string.IsNullOrWhiteSpace(layerName))
                        {
                            // Splitting with an empty separator array splits on whitespace, so a
                            // layer named "Roads East" gives "Roads_East_", and two spaces in a
                            // row give a double underscore.
                            datasetName = string.Join("_", layerName.Split(new char[0])) + "_";
                        }
                    }
                }

                // The name is cleaned for file system use; if cleaning leaves nothing but
                // whitespace, the fixed prefix is used instead.
                datasetName = FileSystemNameChecker.MakeValidFileName(datasetName);
                if (string.IsNullOrWhiteSpace(datasetName))
                {
                    datasetName = DefaultOutputDatasetName;
                }

                // The graphics type name is appended, so a layer "Roads East" with Lines gives
                // "Roads_East_Lines" inside the home geodatabase.
                featureClassParam.DataSourcePath = Path.Combine(XtGpUtilities.GetHomeGdbPath(), datasetName +
                    gType.ToString());

                // Setting the path would mark the parameter as altered; resetting the flag keeps
                // it counted as a default, so it is regenerated on the next update when the layer
                // or type changes.
                featureClassParam.GpParameter.Altered = false;
            }

            XtGpUtilities.UpdateOutputFileExtension(featureClassParam, XtDatasetType.FeatureClass);

            // Polygon is the geometry type for every graphics type not named in the switch below.
            XtGeometryType geometryType = XtGeometryType.Polygon;
            switch (gType)
            {
                case GraphicsType.PointsAsPoints:
                    geometryType = XtGeometryType.Point;
                    break;
                case GraphicsType.Texts:
                    geometryType = XtGeometryType.Annotation;
                    break;
                case GraphicsType.Lines:
                    geometryType = XtGeometryType.Polyline;
                    break;
            }
            XtGpUtilities.UpdateSchemaGeometryType(featureClassParam, geometryType);
        }

        protected override IXtValidationResult ValidateParameterInternal(IXtValidationResult result, IXtParameter param,
            IXtParameters parameters, XtGpEnvManager gpEnvManager = null, bool invokedFromGpTool = false)
        {
            string paramName = param.Name;
            // The output is checked for name length, and an existing dataset is reported only when
            // validation does not come from a geoprocessing run.
            if (paramName == OutFeatureClassParamName)
            {
                var outSourceParam = param as IXtDataSourceParameter;

                result.ErrorIfDatasetNameIsTooLong(outSourceParam);
                if (!invokedFromGpTool) result.NotifyIfDatasetExists(outSourceParam, XtSingleton<GpToolRunner>.Instance.OverwriteOutput);
            }
            else if (paramName == TextFieldParamName || paramName == IdFieldParamName)
            {
                // Each field name is validated against the output feature class together with the
                // other field, so the id and text fields cannot clash.
                IXtParameter param2 = parameters[OutFeatureClassParamName];
                XtGpUtilities.FieldValidationResult res;
                if (paramName == IdFieldParamName)
                {
                    var fields = new List<IXtField>();
                    var textField = (XtStringValueParameter)parameters[TextFieldParamName];
                    // The other field is included only when it has a value, is enabled and is set
                    // to be added.
                    if (!textField.IsEmpty && textField.Enabled && textField.AddField)
                    {
                        fields.Add(XtAoFactory.Instance.ConstructXtField(textField.ValueAsText, XtFieldType.String));
                    }
                    res = XtGpUtilities.ValidateFieldName(null, param2, param, fields, false, false);
                }
                else
                {
                    var fields = new List<IXtField>();
                    var idField = (XtStringValueParameter)parameters[IdFieldParamName];
                    if (!idField.IsEmpty && idField.Enabled && idField.AddField)
                    {
                        fields.Add(XtAoFactory.Instance.ConstructXtField(idField.ValueAsText, XtFieldType.String));
                    }
                    res = XtGpUtilities.ValidateFieldName(null, param2, param, fields, false, true);
                }

                // The error from the field check is added to the same result object that is
                // returned to the caller.
                result.AddError(res.Error);
            }

            return result;
        }

        public override void Execute(IXtParameters parameters, Common.Converters.TrackCancelHelper tracker = null, XtGpEnvManager gpEnvManager = null,
            IGPMessages gpMessages = null)
        {
            // Layers come from the SelectedGraphicsLayers property, not from the input parameter,
            // so the caller must set this property before Execute.
            XtGraphicsLayer[] graphicsLayers = SelectedGraphicsLayers;

            var originalObjects = graphicsLayers.Select(x => x.OriginalObject as IGraphicsContainer).ToArray();

            var gTypeParam = (XtEnumValueParameter<GraphicsType>)parameters[GraphicsTypeParamName];
            var gType = gTypeParam.Value;
            ParameterStatistics.WriteEnumValue(gTypeParam, Name, StatisticsPropertyType.GeometryType);

            // The input count covers only elements of the chosen graphics type, either the
            // selected ones or all of them depending on UseSelectedObjects; it is also passed to
            // the executor.
            int elemCount = UseSelectedObjects ?
                SelectedGraphicsLayers.Sum(a => a.GetSelectedElementCountByType(gType)) :
                SelectedGraphicsLayers.Sum(a => a.GetElementCountByType(gType));
            StatisticsRegistry.SetValue(Name, StatisticsPropertyType.InputDataCount, elemCount);

            var featureClassParam = ((XtFeatureClassParameter)parameters[OutFeatureClassParamName]);
            SoldeVikGPFeatureClassParameter outClassParam = featureClassParam.GpParameter;
            ParameterStatistics.WriteFeatureClassInput(featureClassParam, Name);

            var spRefParam = (XtCoordinateSystemParameter)parameters[SpatialReferenceParamName];
            ISpatialReference spatialReference = spRefParam.Value;
            // When no spatial reference is given, the statistic records "None".
            StatisticsRegistry.SetValue(Name, StatisticsPropertyType.OutputCoordinateSystemExist,
                (null != spatialReference ? spatialReference.Name : null) ?? "None");

            var idField = (XtStringValueParameter)parameters[IdFieldParamName];
            var textField = (XtStringValueParameter)parameters[TextFieldParamName];

            string idFieldName = idField.Value;
            // When this environment skip check reports true for the id field parameter, the name
            // is cleared, which makes addIdField false below.
            if (XtGpUtilities.GetEnvironmentSkipStatus(gpEnvManager, XtEnvironmentNames.MaintainSpatialIndex, IdFieldParamName))
            {
                idFieldName = String.Empty;
            }

            // A field is added only when the user asked for it and gave a non-empty name.
            bool addIdField = idField.AddField && !String.IsNullOrEmpty(idFieldName);
            StatisticsRegistry.SetValue(Name, StatisticsPropertyType.AddInputIdField, addIdField);

            string textFieldName = textField.Value;
            bool addTextField = textField.AddField && !String.IsNullOrEmpty(textFieldName);
            StatisticsRegistry.SetValue(Name, StatisticsPropertyType.AddTextField, addTextField);

            bool deleteGraphics = ((XtBooleanValueParameter)parameters[DeleteGraphicsParamName]).Value;
            StatisticsRegistry.SetValue(Name, StatisticsPropertyType.DeleteGraphics, deleteGraphics);

            // If the existing output cannot be overwritten, an error naming the output is reported
            // and nothing is created.
            if (!XtGpUtilities.OverwriteDataset(outClassParam.GpParameter.Value,
                null == gpEnvManager || gpEnvManager.OverwriteOutput))
            {
                ReportErrorMessage(string.Format(Resources.LocalizedString334, featureClassParam.ValueAsText), gpMessages);
                return;
            }
            // Output goes into the feature dataset when the path names one, otherwise directly
            // into the workspace.
            object featureClassStorage = outClassParam.FeatureDataset;
            if (null == featureClassStorage)
            {
                featureClassStorage = outClassParam.Workspace;
            }
            string featureClassName = outClassParam.FeatureClassName;

            IFeatureClass outClass = new Graphics2ShapesExecutor
            {
                GraphicLayers = originalObjects,
                UseSelectedGraphics = UseSelectedObjects,
                OutputStorage = featureClassStorage,
                OutputFeatureClassName = featureClassName,
                GraphicsType = gType,
                AddIdField = addIdField,
                IdFieldName = idFieldName,
                AddTextField = addTextField,
                TextFieldName = textFieldName,
                DeleteGraphics = deleteGraphics,
                ElementCount = elemCount,
                SpatialReference = spatialReference
            }.Execute(tracker.TrackCancel);

            // The result is added to the map only when the runner setting allows it, an ArcMap
            // document is open and the executor returned a feature class.
            if (XtSingleton<GpToolRunner>.Instance.AddOutputsToMap)
            {
                var mxd = ArcGisUtils.ArcMapDocument;
                if (mxd != null && outClass != null)
                {
                    FeatureClassUtils.AddFeatureClassToTheMap(mxd, outClass);
                }
            }
        }

        public override void SaveParametersState(IXtParameters parameters)
        {
            base.SaveParametersState(parameters);
            // Values are written into the customizable properties; IdField and TextField must
            // already exist because only their members are assigned here.
            GraphicsType = ((XtEnumValueParameter<GraphicsType>)parameters[GraphicsTypeParamName]).Value;
            
            var idField = (XtStringValueParameter)parameters[IdFieldParamName];
            IdField.FieldName = idField.Value;
            IdField.Add = idField.AddField;
            
            var textField = (XtStringValueParameter)parameters[TextFieldParamName];
            TextField.FieldName = textField.Value;
            TextField.Add = textField.AddField;

            DeleteGraphics = ((XtBooleanValueParameter)parameters[DeleteGraphicsParamName]).Value;

        }

        public override void LoadParametersState(IXtParameters parameters)
        {
            // This mirrors SaveParametersState, restoring each parameter from the property it was
            // saved to.
            base.LoadParametersState(parameters);
            ((XtEnumValueParameter<GraphicsType>) parameters[GraphicsTypeParamName]).Value = GraphicsType;
            
            var idField = (XtStringValueParameter)parameters[IdFieldParamName];
            idField.Value = IdField.FieldName;
            idField.AddField = IdField.Add;

            var textField = (XtStringValueParameter)parameters[TextFieldParamName];
            textField.Value = TextField.FieldName;
            textField.AddField = TextField.Add;

            ((XtBooleanValueParameter)parameters[DeleteGraphicsParamName]).Value = DeleteGraphics;

        }

        /// <summary>
        /// Set by the caller before Execute; it is the only source of layers for the conversion.
        /// </summary>
        public XtGraphicsLayer[] SelectedGraphicsLayers { get; set; }

        /// <summary>
        /// Chooses between selected elements and all elements, both for the element count and for
        /// the executor.
        /// </summary>
        public bool UseSelectedObjects { get; set; }

        [XtCustomizableProperty(false)]
        public bool DeleteGraphics { get; set; }

        /// <summary>
        /// The attribute value is the default graphics type when no customized value is present.
        /// </summary>
        [XtCustomizableProperty(GraphicsType.PointsAsPoints)]
        public GraphicsType GraphicsType { get; set; }

        [XtCustomizableProperty(null)]
        public XtIdField IdField { get; private set; }

        [XtCustomizableProperty(null)]
        public XtTextField TextField { get; private set; }

        #region Nested Types

        /// <summary>
        /// Holds the customizable settings for the text field, defaulting to adding a field named
        /// "TEXT".
        /// </summary>
        public sealed class XtTextField
        {
            [XtCustomizableProperty(true)]
            public bool Add { get; set; }
            [XtCustomizableProperty("TEXT")]
            public string FieldName { get; set; }
        }

        #endregion
    }
}
