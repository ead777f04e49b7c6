/*
 * Builds a new attribute domain from a table's rows. One field supplies the codes and an optional
 * second field supplies the descriptions. ConstructParameters declares six inputs,
 * UpdateParameters enables the description field only for the NotSplit domain type, and
 * ValidateParameterInternal checks each parameter against the table's fields and the domain
 * manager. Execute reads the same parameters, creates the domain through the injected
 * XtDomainManager, records usage statistics and fills the domain with
 * XtTable2DomainValuesTool.UpdateDomain. It then exposes the result through ResultDomain.
 * Domain-name validation and Execute call the manager directly, so both rely on the constructor
 * that supplies one.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.Common.Converters;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Core.Validation;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools.Properties;

namespace SoldeVik.IxdaVan.Tools
{
    internal sealed class XtTable2DomainTool : XtBaseTool
    {
        /// <summary>
        /// These names are the keys that UpdateParameters, ValidateParameterInternal and Execute
        /// use to look parameters up, so each must match the name given to its parameter in
        /// ConstructParameters.
        /// </summary>
        public const string InputTableParameterName = "in_table";
        public const string CodeFieldParameterName = "code_field";
        public const string DescriptionFieldParameterName = "desc_field";
        public const string DomainNameParameterName = "domain_name";
        public const string DomainDescriptionParameterName = "domain_description";
        public const string DomainTypeParameterName = "domain_type";

        /// <summary>
        /// Category name handed to the base constructor together with the Table2Domain tool
        /// identifier.
        /// </summary>
        private static readonly string _subToolName = XtToolsProCategories.DomainTools;

        /// <summary>
        /// Set only by the second constructor. It stays null with the parameterless one:
        /// ConstructParameters checks for null, but domain-name validation and Execute dereference
        /// it without a check.
        /// </summary>
        private readonly XtDomainManager _domainManager;

        public XtTable2DomainTool() : base(_subToolName, CustomizableTools.Table2Domain)
        {
        }

        /// <summary>
        /// Chains to this() so the base tool is initialised before the manager is stored.
        /// </summary>
        public XtTable2DomainTool(XtDomainManager domainManager) : this()
        {
            _domainManager = domainManager;
        }

        /// <summary>
        /// Returning false keeps the tool out of background execution for every parameter set.
        /// </summary>
        public override bool CanBeExecutedInBackground(IXtParameters parameters)
        {
            return false;
        }

        public override bool IsGpTool
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// The domain built by the last Execute call. It is reset to null at the start of each run
        /// and assigned only after the values are filled, so it stays null if filling throws.
        /// </summary>
        public XtDomain ResultDomain
        {
            get; private set;
        }

        /// <summary>
        /// Parameter order in the returned collection is input table, code field, description
        /// field, domain name, domain description, domain type.
        /// </summary>
        public override IXtParameters ConstructParameters()
        {
            var inputTableParameter = new XtTableViewParameter(Name, InputTableParameterName, XtParameterType.Required,
                                                               XtParameterDirection.Input);
            var codeFieldParameter = new XtFieldParameter(Name, CodeFieldParameterName, XtParameterType.Required,
                                                          XtParameterDirection.Input);
            var descriptionFieldParameter = new XtFieldParameter(Name, DescriptionFieldParameterName,
                                                                 XtParameterType.Optional, XtParameterDirection.Input);
            var domainNameParameter = new XtStringValueParameter(Name, DomainNameParameterName,
                                                                 XtParameterType.Required, XtParameterDirection.Input);
            var domainDescriptionParameter = new XtStringValueParameter(Name, DomainDescriptionParameterName,
                                                                        XtParameterType.Optional,
                                                                        XtParameterDirection.Input);
            // The NotSplit default matches UpdateParameters, which keeps the description field
            // enabled only for that type.
            var domainTypeParameter = new XtEnumValueParameter<XtDomainType>(Name, DomainTypeParameterName,
                                                                             XtParameterType.Required,
                                                                             XtParameterDirection.Input)
                                      {Value = XtDomainType.NotSplit};

            // The picker offers String codes for every domain type, but ValidateParameterInternal
            // accepts String only when the type is NotSplit.
            codeFieldParameter.AddFilter(XtFieldType.SmallInteger);
            codeFieldParameter.AddFilter(XtFieldType.Integer);
            codeFieldParameter.AddFilter(XtFieldType.Single);
            codeFieldParameter.AddFilter(XtFieldType.Double);
            codeFieldParameter.AddFilter(XtFieldType.String);
            codeFieldParameter.AddFilter(XtFieldType.Date);
            codeFieldParameter.AddFilter(XtFieldType.OID);
            // Links the field parameter to the input table parameter, whose field list is what
            // validation later searches for the selected name.
            codeFieldParameter.AddDependency(inputTableParameter);

            // Same seven field types as the code field, and validation accepts these for
            // descriptions regardless of domain type.
            descriptionFieldParameter.AddFilter(XtFieldType.Date);
            descriptionFieldParameter.AddFilter(XtFieldType.Double);
            descriptionFieldParameter.AddFilter(XtFieldType.Integer);
            descriptionFieldParameter.AddFilter(XtFieldType.Single);
            descriptionFieldParameter.AddFilter(XtFieldType.SmallInteger);
            descriptionFieldParameter.AddFilter(XtFieldType.String);
            descriptionFieldParameter.AddFilter(XtFieldType.OID);
            descriptionFieldParameter.AddDependency(inputTableParameter);

            // Pre-fills a generated domain name only when a manager was supplied; otherwise the
            // required name starts empty.
            if (_domainManager != null)
            {
                domainNameParameter.Value = _domainManager.GenerateValidDomainName();
            }

            var result = new XtParameters
                         {
                             inputTableParameter,
                             codeFieldParameter,
                             descriptionFieldParameter,
                             domainNameParameter,
                             domainDescriptionParameter,
                             domainTypeParameter
                         };

            return result;
        }

        public override void UpdateParameters(IXtParameters parameters, XtGpEnvManager gpEnvManager = null)
        {
            base.UpdateParameters(parameters, gpEnvManager);

            var domainTypeParameter = (XtEnumValueParameter<XtDomainType>) parameters[DomainTypeParameterName];
            var descriptionFieldParameter = (XtFieldParameter) parameters[DescriptionFieldParameterName];

            // Disabling the field does not clear its value, and Execute still reads SelectedField
            // from it for every domain type.
            descriptionFieldParameter.Enabled = domainTypeParameter.Value == XtDomainType.NotSplit;
        }

        protected override IXtValidationResult ValidateParameterInternal(IXtValidationResult result, IXtParameter param,
                                                                         IXtParameters parameters,
                                                                         XtGpEnvManager gpEnvManager = null,
                                                                         bool invokedFromGpTool = false)
        {
            string paramName;
            // The domain type is read on every call, so a change of type alters which code field
            // types pass.
            var domainType = ((XtEnumValueParameter<XtDomainType>) parameters[DomainTypeParameterName]).Value;
            var supportedFieldTypes = new HashSet<XtFieldType>
                                        {
                                            XtFieldType.Date,
                                            XtFieldType.SmallInteger,
                                            XtFieldType.Integer,
                                            XtFieldType.OID,
                                            XtFieldType.Single,
                                            XtFieldType.Double
                                        };

            // String is allowed only for NotSplit. For example, a string code field under any
            // other type fails with LocalizedText197, and a table whose fields are all strings
            // fails the input table check.
            if (domainType == XtDomainType.NotSplit)
            {
                supportedFieldTypes.Add(XtFieldType.String);
            }

            paramName = param.Name;

            if (paramName == InputTableParameterName)
            {
                // The table is examined only when a value is set and GpUtilities reports that the
                // value exists.
                if ((!param.IsEmpty) && (XtGpUtilities.GpUtilities.Exists(param.GpParameter.GpValue)))
                {
                    var tableParameter = (XtTableViewParameter) param;
                    var fields = tableParameter.Fields;

                    // Adds an error when the field list is missing or holds no field of a
                    // supported type, using the set built above for the current domain type.
                    if ((fields == null) || (!fields.Any(field => supportedFieldTypes.Contains(field.Type))))
                    {
                        result.AddError(Resources.LocalizedText187);
                    }

                    // The no-records warning is added even when the field-type error was just
                    // recorded.
                    XtParameterValidator.WarnIfNoRecords(result, tableParameter);
                }
            }
            else if (paramName == CodeFieldParameterName)
            {
                var codeFieldParameter = (XtFieldParameter) param;

                if (!codeFieldParameter.IsEmpty)
                {
                    var codeFieldName = codeFieldParameter.SelectedFieldName;
                    var inputTableParameter = (XtTableViewParameter) parameters[InputTableParameterName];

                    if ((!inputTableParameter.IsEmpty))
                    {
                        var fields = inputTableParameter.Fields;
                        var fieldIndex = -1;

                        // fieldIndex is assigned only when fields is non-null, and a negative
                        // result from Find means the selected name is absent, giving
                        // LocalizedText167. Otherwise the index is valid for the type check below.
                        if ((fields == null) || ((fieldIndex = fields.Find(codeFieldName)) < 0))
                        {
                            result.AddError(Resources.LocalizedText167);
                        }
                        else if (!supportedFieldTypes.Contains(fields[fieldIndex].Type))
                        {
                            result.AddError(Resources.LocalizedText197);
                        }
                    }
                }
            }
            else if (paramName == DescriptionFieldParameterName)
            {
                var descriptionFieldParameter = (XtFieldParameter) param;

                if (!descriptionFieldParameter.IsEmpty)
                {
                    var descriptionFieldName = descriptionFieldParameter.SelectedFieldName;
                    var inputTableParameter = (XtTableViewParameter) parameters[InputTableParameterName];

                    if ((!inputTableParameter.IsEmpty))
                    {
                        var fields = inputTableParameter.Fields;
                        var fieldIndex = -1;

                        if ((fields == null) || ((fieldIndex = fields.Find(descriptionFieldName)) < 0))
                        {
                            result.AddError(Resources.LocalizedText167);
                        }
                        else
                        {
                            // Unlike the code field, String descriptions are accepted for every
                            // domain type; only types outside these seven cases raise
                            // LocalizedText197.
                            switch (fields[fieldIndex].Type)
                            {
                                case XtFieldType.SmallInteger:
                                case XtFieldType.Integer:
                                case XtFieldType.Single:
                                case XtFieldType.Double:
                                case XtFieldType.String:
                                case XtFieldType.Date:
                                case XtFieldType.OID:
                                    break;
                                default:
                                    result.AddError(Resources.LocalizedText197);
                                    break;
                            }
                        }
                    }
                }
            }
            else if (paramName == DomainNameParameterName)
            {
                if (!param.IsEmpty)
                {
                    var domainName = ((XtStringValueParameter) param).ValueAsText;

                    // An invalid name reports the validator's message. A valid name that already
                    // exists reports a replacement generated from the entered name instead.
                    if (!_domainManager.NameValidator.IsValid(domainName))
                    {
                        result.AddError(string.Format(Resources.LocalizedText177,
                                                      _domainManager.NameValidator.Validate(domainName)));
                    }
                    else if (_domainManager.GetDomain(domainName) != null)
                    {
                        result.AddError(string.Format(Resources.LocalizedText157,
                                                      _domainManager.GenerateValidDomainName(domainName)));
                    }
                }
            }

            return result;
        }

        public override void Execute(IXtParameters parameters, TrackCancelHelper tracker = null,
                                     XtGpEnvManager gpEnvManager = null, IGPMessages gpMessages = null)
        {
            // Cleared first so a failed run never leaves the previous domain visible.
            ResultDomain = null;

            var inputTableParameter = (XtTableViewParameter) parameters[InputTableParameterName];
            // The attribute table comes from the GP parameter and is what UpdateDomain reads
            // values from.
            IAttributeTable table = inputTableParameter.GpParameter.Table;
            var codeField = ((XtFieldParameter) parameters[CodeFieldParameterName]).SelectedField;
            var descriptionField = ((XtFieldParameter) parameters[DescriptionFieldParameterName]).SelectedField;
            var domainName = ((XtStringValueParameter) parameters[DomainNameParameterName]).ValueAsText;
            var domainDescription = ((XtStringValueParameter) parameters[DomainDescriptionParameterName]).ValueAsText;
            var domainTypeParameter = (XtEnumValueParameter<XtDomainType>)parameters[DomainTypeParameterName];
            XtDomainType domainType = domainTypeParameter.Value;
            XtFieldType codeFieldType = codeField.Type;
            XtDomain domain;

            // OID codes are stored in an Integer domain, since the domain field type is taken from
            // the code field.
            if (codeFieldType == XtFieldType.OID)
            {
                codeFieldType = XtFieldType.Integer;
            }

            // The manager creates the domain for the chosen type. Name, description and field type
            // are set before any values are added.
            domain = _domainManager.CreateNewDomain(domainType);
            domain.Name = domainName;
            domain.Description = domainDescription;
            domain.FieldType = codeFieldType;

            // Statistics for the input table and the domain type are written before the domain is
            // filled, so they are recorded even if filling fails.
            global::IxdaVan.ParameterStatistics.WriteTableViewInput(inputTableParameter, Name);
            global::IxdaVan.ParameterStatistics.WriteEnumValue(domainTypeParameter, Name,
                                                                StatisticsPropertyType.ImportDomainType);

            // Only selected rows are read when all three selection conditions hold; otherwise the
            // whole table is used. DeleteMissing is passed as the update option.
            XtTable2DomainValuesTool.UpdateDomain(domain, table, codeField, descriptionField,
                                                  inputTableParameter.CanUseSelectedObjects(gpEnvManager) &&
                                                  inputTableParameter.UseSelectedObjects &&
                                                  inputTableParameter.HasSelectedObjects,
                                                  XtDomainUpdateOption.DeleteMissing, tracker);

            // Reached only after UpdateDomain returns, so ResultDomain holds a fully filled
            // domain.
            ResultDomain = domain;
        }
    }
}
