/*
 * Finds features whose geometry has more than one part in a feature layer, optionally limited to
 * an extent and to the selected features, and can select them, zoom to them and write a part count
 * into a field. ConstructParameters builds five parameters keyed by the public name constants.
 * SaveParametersState and LoadParametersState copy the select, zoom and field choices between the
 * dialog and the customizable properties so they carry over to the next run. UpdateParameters ties
 * the zoom option to the select option and turns off the field option for read-only data, and
 * ValidateParameterInternal checks each parameter by its name. Execute reads the same parameters,
 * records usage statistics, hands the search to FindMultiPartExecutor and reports the count it
 * returns.
 */
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Framework;
using SoldeVik.Common.Converters;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Core.Validation;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools.Customization;
using SoldeVik.Utils.AL;
using IxdaVan;

namespace SoldeVik.IxdaVan.Tools
{
    [XtCustomizableTool(XtCustomizableToolAttribute.Group.Components, IsHidden = true)]
    public sealed class XtFindMultipartFeaturesTool : XtBaseTool
    {
        /// <summary>
        /// Every method looks parameters up in IXtParameters by these names, so each parameter
        /// built in ConstructParameters must use the matching constant.
        /// </summary>
        public const string InputFeaturesParamName = "in_features";
        public const string ExtentParamName = "extent";
        public const string SelectMultipartsParamName = "select_output";
        public const string ZoomToMultipartsParamName = "zoom_to_output";
        public const string MultipartsFieldParamName = "multiparts_count_field";

        #region Properties

        [XtCustomizableProperty(false)]
        public bool UseExtent { get; set; }

        /// <summary>
        /// SaveParametersState fills these from the dialog and LoadParametersState pushes them back
        /// into it.
        /// </summary>
        [XtCustomizableProperty(true)]
        public bool SelectOutput { get; set; }

        [XtCustomizableProperty(true)]
        public bool ZoomToOutput { get; set; }

        /// <summary>
        /// Stays null until the first SaveParametersState creates it, and LoadParametersState
        /// leaves the field parameter alone while it is null.
        /// </summary>
        [XtCustomizableProperty(null)]
        public MultipartCountFieldName MultipartCountField { get; private set; }

        public IXtMap XtMap { get; set; }

        #endregion

        #region Constructors and Destructors

        public XtFindMultipartFeaturesTool()
            : base("Find Multipart Features", Properties.Resources.LocalizedText263)
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// The tool always runs in the foreground, whatever the parameters.
        /// </summary>
        public override bool CanBeExecutedInBackground(IXtParameters parameters)
        {
            return false;
        }

        #endregion

        #region Implementation of IXtTool

        public override bool IsGpTool
        {
            get { return false; }
        }

        /// <summary>
        /// Add parameters for Select Multipart tool parameters.
        /// </summary>
        /// <returns>Parameters to be used in dialog.</returns>
        public override IXtParameters ConstructParameters()
        {
            // Point layers are not offered because a single point cannot have more than one part.
            var inFeatures = new XtFeatureLayerParameter(Name, InputFeaturesParamName,
                                                         XtParameterType.Required,
                                                         XtParameterDirection.Input)
            {
                SupportedGeometryTypes = XtGeometryType.Multipoint | XtGeometryType.Polygon | XtGeometryType.Polyline,
            };
            var extent = new XtExtentParameter(Name, ExtentParamName, XtParameterType.Required,
                                                      XtParameterDirection.Input);

            var selectMultipart = new XtBooleanValueParameter(Name, SelectMultipartsParamName,
                                                         XtParameterType.Required, XtParameterDirection.Input);

            var zoomToMultipart = new XtBooleanValueParameter(Name, ZoomToMultipartsParamName,
                                                         XtParameterType.Required, XtParameterDirection.Input);

            var multiPartFieldName = new XtStringValueParameter(Name, MultipartsFieldParamName, XtParameterType.Optional,
                XtParameterDirection.Input, null);
            // Ties the field-name parameter to the input layer, whose fields
            // ValidateParameterInternal checks the name against.
            multiPartFieldName.AddDependency( inFeatures, false );
            

            var parameters = new XtParameters { inFeatures, extent, selectMultipart, zoomToMultipart, multiPartFieldName };
            return parameters;
        }

        public override void SaveParametersState(IXtParameters parameters)
        {
            // The base state is saved first, then the tool's own choices are copied into the
            // properties.
            base.SaveParametersState(parameters);
            ZoomToOutput = ((XtBooleanValueParameter)parameters[ZoomToMultipartsParamName]).Value;
            SelectOutput = ((XtBooleanValueParameter)parameters[SelectMultipartsParamName]).Value;
            if (MultipartCountField == null)
                MultipartCountField = new MultipartCountFieldName();
            var fieldName = (XtStringValueParameter)parameters[MultipartsFieldParamName];
            // The add flag and the name are stored separately, so a typed name is kept even when
            // adding the field is switched off.
            MultipartCountField.Add = fieldName.AddField;
            MultipartCountField.FieldName = fieldName.Value;
        }

        public override void LoadParametersState(IXtParameters parameters)
        {
            base.LoadParametersState(parameters);
            ((XtBooleanValueParameter)parameters[ZoomToMultipartsParamName]).Value=ZoomToOutput;
            ((XtBooleanValueParameter)parameters[SelectMultipartsParamName]).Value=SelectOutput;
            // On a first run nothing has been saved, so the field parameter keeps the default it
            // was built with.
            if (MultipartCountField != null)
            {
                var multipartsFieldParam = (XtStringValueParameter) parameters[MultipartsFieldParamName];
                multipartsFieldParam.AddField = MultipartCountField.Add;
                multipartsFieldParam.Value = MultipartCountField.FieldName;
            }
        }

        public override void UpdateParameters(IXtParameters parameters, XtGpEnvManager gpEnvManager = null)
        {
            base.UpdateParameters(parameters, gpEnvManager);
            // Zoom is only available while select is on; switching select off also sets zoom to
            // false, so a disabled zoom choice is not read as true by Execute.
            bool editingView = ((XtBooleanValueParameter)parameters[SelectMultipartsParamName]).Value;
            parameters[ZoomToMultipartsParamName].Enabled = editingView;
            if (!editingView)
            {
                ((XtBooleanValueParameter)parameters[ZoomToMultipartsParamName]).Value = false;
            }
            var layerParameter = ((XtFeatureLayerParameter)parameters[InputFeaturesParamName]);
            var multipartsFieldName = ((XtStringValueParameter)parameters[MultipartsFieldParamName]);
            IFeatureLayer layer = layerParameter.FeatureLayer;
            // The field option stays enabled while no layer is chosen and is disabled once the
            // layer's dataset is read only; Execute checks Enabled too, so no field is written in
            // that case.
            multipartsFieldName.Enabled = layer == null || !DatasetUtils.IsReadOnly((IDataset)layer);
        }

        protected override IXtValidationResult ValidateParameterInternal(IXtValidationResult result, IXtParameter param, IXtParameters parameters, XtGpEnvManager gpEnvManager = null, bool invokedFromGpTool = false)
        {
            string paramName = param.Name;
            if (paramName == InputFeaturesParamName)
            {
                XtParameterValidator.WarnIfNoRecords(result, param as IXtDataSourceParameter);
            }
            else if (paramName == ExtentParamName)
            {
                // ValidateExtent gives an empty string for any extent that is not an explicit
                // value, and otherwise the text from XtGpUtilities.ValidateExtent.
                result.AddError(ValidateExtent((XtExtentParameter)param), XtErrorType.Unknown);
            }
            else if (paramName == MultipartsFieldParamName)
            {
                XtGpUtilities.FieldValidationResult validationResult = XtGpUtilities.ValidateFieldName(parameters[InputFeaturesParamName], 
                                                                parameters[InputFeaturesParamName],
                                                                param,
                                                                null, true, true);
                XtFieldValidationResult fieldValResult = validationResult.Result;
                // An existing field whose type matches exactly is reused with a warning, and any
                // other existing field gives an error; for a new field, or when no result came
                // back, the validation's error text is passed on.
                if (fieldValResult != null && !fieldValResult.IsFieldNew)
                {
                    // warn when an existing field of the exact type will be reused
                    if (fieldValResult.IsExistingFieldTypeCompatible && fieldValResult.IsExistingFieldTypeExact)
                    {
                        result.AddWarning(Core.Properties.Resources.Warning_ExistingTargetField, XtWarningType.Unknown);
                    }
                    else
                    {
                        result.AddError(validationResult.Error, XtErrorType.Unknown);
                    }
                }
                else
                {
                    result.AddError(validationResult.Error, XtErrorType.Unknown);
                }
            }
            return result;
        }

        public override void Execute(IXtParameters parameters, TrackCancelHelper tracker = null, XtGpEnvManager gpEnvManager = null, IGPMessages gpMessages = null)
        {
            var selectOutput = false;
            var zoomOutput = false;
            var layerParameter = ((XtFeatureLayerParameter)parameters[InputFeaturesParamName]);
            var layer = layerParameter.FeatureLayer;
            ParameterStatistics.WriteFeatureLayerInput(layerParameter, Name);
            // Selected features are used only when the option is on and a selection exists; with
            // the option on but nothing selected, the whole layer is searched.
            var useSelected = layerParameter.UseSelectedObjects &&
                                        layerParameter.HasSelectedObjects;
            ParameterStatistics.WriteFeatureLayerInputCount(layerParameter, Name, useSelected);
            var extentParameter = ((XtExtentParameter)parameters[ExtentParamName]);
            var extent = extentParameter.Value;
            selectOutput = ((XtBooleanValueParameter)parameters[SelectMultipartsParamName]).Value;
            zoomOutput = ((XtBooleanValueParameter)parameters[ZoomToMultipartsParamName]).Value;
            var addResultField = ((XtStringValueParameter)parameters[MultipartsFieldParamName]);
            // A field is written only when its parameter is enabled, adding is checked and the
            // name has visible characters, so a name of "  " counts as no field.
            var addField = addResultField.Enabled && addResultField.AddField && !string.IsNullOrWhiteSpace(addResultField.Value);
            // The extent statistic is true only for a non-null, non-empty envelope.
            StatisticsRegistry.SetValue(Name, StatisticsPropertyType.UseExtent, !GeometryUtils.IsNullOrEmpty(extent));
            StatisticsRegistry.SetValue(Name, StatisticsPropertyType.SelectMultipart, selectOutput);
            StatisticsRegistry.SetValue(Name, StatisticsPropertyType.ZoomToMultipart, zoomOutput);
            StatisticsRegistry.SetValue(Name, StatisticsPropertyType.AddPartsField, addField);
            // The map comes from the XtMap wrapper and is null when XtMap is unset or does not
            // wrap an IMap.
            IMap map = XtMap == null ? null : XtMap.OriginalObject as IMap;
            // When not running inside the application, the layer is added to the map if no map
            // layer with the parameter's text name is found and geoprocessing allows adding to the
            // map.
            if (!XtGpUtilities.GpUtilities.InApplication())
            {
                var layerName = layerParameter.ValueAsText;
                var inApp = XtGpUtilities.GpUtilities.FindMapLayer(layerName) != null;
                if (!inApp && XtGpUtilities.GpUtilities.CanAddToMap())
                    map.AddLayer(layer);
            }
            // The executor does the search, selection, zoom and field update, and returns how many
            // multipart features it found; the field name is empty when no field is to be added.
            int count=new FindMultiPartExecutor
                          {
                                Extent = extent,
                                Layer = layer,
                                UseSelectedFeatures = useSelected,
                                SelectResult = selectOutput,
                                ZoomToFeatures = zoomOutput,
                                AddField = addField,
                                FieldName = addField ? addResultField.Value : string.Empty,
                                Map = map
                           }.Execute(tracker.TrackCancel);
            // The returned count is formatted into the message shown after the run.
            ResultMessage = string.Format(Tools.Properties.Resources.ResourceText47,count);
        }

        /// <summary>
        /// Only an extent entered as an explicit value is checked, so extent kinds that are
        /// resolved some other way always pass.
        /// </summary>
        public static string ValidateExtent(XtExtentParameter extentParameter)
        {
            esriGPExtentEnum extentEnum;
            IEnvelope env = GpUtils.ExtractEnvelope(extentParameter.GpParameter.GpValue, out extentEnum);
            if (extentEnum == esriGPExtentEnum.esriGPExtentValue)
            {
                return XtGpUtilities.ValidateExtent(env);
            }

            return string.Empty;
        }

        #endregion

        /// <summary>
        /// Holds the remembered field choice; the attribute arguments are true for Add and "Parts"
        /// for FieldName.
        /// </summary>
        public sealed class MultipartCountFieldName
        {
            [XtCustomizableProperty(true)]
            public bool Add { get; set; }

            [XtCustomizableProperty("Parts")]
            public string FieldName { get; set; }
        }
    }
}
