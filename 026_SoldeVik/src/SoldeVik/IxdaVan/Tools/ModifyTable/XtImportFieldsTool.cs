/*
 * Defines the XtImportFields geoprocessing tool, which takes an input table view and a fields
 * parameter. ConstructParameters builds both parameters and makes the fields parameter depend on
 * the dataset parameter. The tool adds no validation of its own.
 */
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Validation;

namespace SoldeVik.IxdaVan.Tools.ModifyTable
{
    internal class XtImportFieldsTool : XtBaseTool
    {
        public const string ImportTableParamName = "in_dataset";
        public const string ImportFieldsParamName = "fields";

        /// <summary>
        /// The base class receives a fixed internal tool name and a localized display name.
        /// </summary>
        public XtImportFieldsTool(string baseToolName)
            : base("XtImportFields", Strings.XtImportFieldsToolName) { }

        public override IXtParameters ConstructParameters()
        {
            var datasetParam = new XtTableViewParameter(Name, Strings.XtImportFieldsParamDatasetName, XtParameterType.Long, XtParameterDirection.Input, false);
            var fieldsParam = new XtFieldsParameter(Name, Strings.XtImportFieldsParamFieldsName, XtParameterType.Long, XtParameterDirection.Input);
            // Linking the fields parameter to the dataset parameter lets its field choices follow
            // the selected table.
            fieldsParam.AddDependency(datasetParam, false);
            return new XtParameters { datasetParam, fieldsParam };
        }

        protected override IXtValidationResult ValidateParameterInternal(IXtValidationResult result, IXtParameter param,
            IXtParameters parameters, XtGpEnvManager gpEnvManager = null, bool invokedFromGpTool = false)
        {
            // The incoming result is returned unchanged, with no errors or warnings added for any
            // parameter.
            return result;
        }
    }
}
