using System.Collections.Generic;
using System.Text.RegularExpressions;
using log4net;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Geoprocessor;
using SoldeVik.Common.Converters;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Core.Validation;
using SoldeVik.IxdaVan.Tools.Properties;
using SoldeVik.IxdaVan.Utilities;

namespace SoldeVik.IxdaVan.Tools
{
#if !DEBUG
  [SoldeVik.IxdaVan.Tools.Customization.XtCustomizableTool(SoldeVik.IxdaVan.Tools.Customization.XtCustomizableToolAttribute.Group.Components, IsHidden = true)]
#endif
    internal class XtExtractRasterZonalStatisticsTool : XtAppendRasterZonalStatisticsTool
    {
        public XtExtractRasterZonalStatisticsTool() :
            base(ToolboxInfo.Instance.Id + "." + Name, Resources.LocalizedText303)
        {
        }



        public override IXtParameters ConstructParameters()
        {
            IXtParameters paras = base.ConstructParameters();
            ((XtEnumValueParameter<RasterStatisticsOutputType>)paras[Resources.OutTableType]).Value = RasterStatisticsOutputType.NO_ADDITIONAL_FIELDS;

            XtTableParameter outputParam = new XtTableParameter(Name, Resources.OutTableName, XtParameterType.Required, XtParameterDirection.Output);
            outputParam.GpParameterEdit.Schema = new GPTableSchemaClass { CloneDependency = true, FieldsRule = (esriGPSchemaFieldsType)5 };

            outputParam.AddDependency(paras[1], false);
            paras.Insert(4, outputParam);
            paras.RemoveAt(5);

            return paras;
        }

        public override void UpdateParameters(IXtParameters parameters, XtGpEnvManager gpEnvManager)
        {
            XtFeatureLayerParameter inDataset = (XtFeatureLayerParameter)parameters[Resources.InZones];
            XtTableParameter outputTable = (XtTableParameter)parameters[Resources.OutTableName];

            bool validateResult = XtGpUtilities.ValidateInputNotOutput(inDataset, outputTable);
            if (!validateResult)
            {
                outputTable.GpParameter.GpValue = null;
                XtGpUtilities.GenerateDefaultOutputValue(gpEnvManager?.AoRef, Name, outputTable, inDataset);
            }

            XtGpUtilities.GenerateDefaultOutputValue(gpEnvManager?.AoRef, Name, outputTable, inDataset, forceUpdate: false);
            XtGpUtilities.UpdateOutputFileExtension(outputTable, XtDatasetType.Table);

            XtParametersParameter<StatisticsParameters> statisticsParameter = (XtParametersParameter<StatisticsParameters>)parameters[Resources.Statistics];
            statisticsParameter.MakeValueValid();
            XtFieldParameter keyField = (XtFieldParameter)parameters[Resources.ZoneField];

            IGPTableSchema gpTableSchema = outputTable.GpParameter3.Schema as IGPTableSchema;
            if (gpTableSchema == null)
                return;

            IFieldsEdit additionalFields = (IFieldsEdit)new ObjectClassDescriptionClass().RequiredFields;

            // add key field
            if (!keyField.IsEmpty)
            {
                IXtField field = keyField.SelectedField;
                if (field != null)
                    additionalFields.AddField(field.Clone(new FieldCloneOptions()
                    {
                        Editable = true,
                        ForceSetEditable = true,
                        TurnOidIntoInteger = true
                    }).OriginalObject);
            }

            IDictionary<StatisticsParameters, string> additionalFieldsList = statisticsParameter.SelectedParameters;
            if (additionalFieldsList != null && additionalFieldsList.Count > 0)
                AddAdditionalStatisticsFields(additionalFields, additionalFieldsList);

            gpTableSchema.AdditionalFields = additionalFields;
        }

        protected override IXtValidationResult ValidateParameterInternal(IXtValidationResult result, IXtParameter param,
            IXtParameters parameters, XtGpEnvManager gpEnvManager = null, bool invokedFromGpTool = false)
        {
            switch (param.Name)
            {
                case Resources.OutTableName:
                    {
                        XtExtractRasterZonalStatisticsUITool.ValidateOutputDataset(result, param, parameters);
                        IXtDataSourceParameter outDataset = param as IXtDataSourceParameter;
                        result.ErrorIfDatasetNameIsTooLong(outDataset);
                        if (!invokedFromGpTool)
                            result.NotifyIfDatasetExists(outDataset, XtSingleton<GpToolRunner>.Instance.OverwriteOutput);
                        break;
                    }
                case Resources.InZones:
                    {
                        result.AddError(XtExtractRasterZonalStatisticsUITool.ValidateInputFeatures(param, parameters, ZonalStatisticsTool.OutputSourceKind.ExtractByPoints));
                        result.WarnIfNoRecords(param as IXtDataSourceParameter);
                        break;
                    }
                default:
                    return base.ValidateParameterInternal(result, param, parameters, gpEnvManager);
            }

            return result;
        }

        public override void Execute(IXtParameters parameters, TrackCancelHelper tracker = null,
            XtGpEnvManager gpEnvManager = null, IGPMessages gpMessages = null)
        {
            XtTableParameter outputTable = (XtTableParameter)parameters[Resources.OutTableName];
            SoldeVikGPTableParameter outputTableParameter = outputTable.GpParameter;
            ParameterStatistics.WriteTableOutput(outputTable, Name);
            IGPValue outputValue = outputTableParameter.GpValue;

            // do we need to overwrite the output
            if (XtGpUtilities.OverwriteDataset(outputValue, gpEnvManager == null || gpEnvManager.OverwriteOutput))
            {
                ZonalStatisticsTool executor = GetExecutor(parameters, gpEnvManager);

                executor.OutputTableName = outputTable.GpParameter.TableName;
                executor.OutputWorkspace = outputTableParameter.Workspace;
                executor.OutputSource = ZonalStatisticsTool.OutputSourceKind.ExtractByPoints;

                executor.Execute(tracker.TrackCancel);
            }
            else
            {
                ReportErrorMessage(string.Format(SoldeVik.IxdaVan.Tools.Properties.Resources.LocalizedString414, outputValue.GetAsText()), gpMessages);
            }
        }



    }
}
