/*
 * Creates a new table or feature class in an output workspace from a set of field definitions and,
 * when an input table is given, copies its rows into it through a per-field mapping. Execute runs
 * a license check, validates the parameters, removes any dataset with the target name, adapts the
 * fields to the workspace, creates the dataset and sets its alias. It then maps each output field
 * to a source field or a parsed expression and hands input, output and mapping to a
 * TableRestructurer. Domains and subtypes can be carried across, with domain clones shared through
 * a per-instance cache keyed by source domain name. An optional spatial index is built at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.esriSystem;
using IxdaVan;
using SoldeVik.Common;
using SoldeVik.Common.Converters;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools.ModifyTable;
using SoldeVik.Utils.Exceptions;
using Expression = SoldeVik.IxdaVan.Core.ExpressionBuilder;
using SoldeVik.IxdaVan.Logging;

namespace SoldeVik.IxdaVan.Tools
{
    public sealed class RestructureTableExecutor
    {
        private readonly ModifyTableParameters parameters;
        /// <summary>
        /// Maps a source domain name to the domain read back from the target workspace after
        /// cloning. Clone fills it and nothing clears it, so a second Execute on the same instance
        /// reuses the clones from the first run.
        /// </summary>
        private readonly Dictionary<String, IDomain> domainCache = new Dictionary<String, IDomain>();

        public RestructureTableExecutor(ModifyTableParameters parameters)
        {
            // A null parameter set is rejected here, so every member can read this.parameters
            // without a null check.
            if (parameters == null)
            {
                throw new ArgumentNullException("parameters");
            }

            this.parameters = parameters;
        }

        /// <summary>
        /// Returns the created output table. trackCancel is passed only to the row copy, and
        /// gpMessages, when not null, receives the restructurer's message as a warning. Throws on
        /// license failure, invalid parameters, a non-editable workspace or a failed dataset
        /// creation.
        /// </summary>
        public ITable Execute(ITrackCancel trackCancel, IGPMessages gpMessages = null)
        {
            #region Timebomb

            // For a machine-bound license, the stored host id must be present and equal the
            // current machine code.
            if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.NeedHostID)
            {
                int? hostId = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.HostID;
                if (!hostId.HasValue || hostId.Value != MachineIdentity.MachineCode)
                    throw new NotSupportedException();
            }

            // Perpetual and Trial licenses are tested against a date window, Subscription against
            // remaining days, and None or any other usage type is rejected outright.
            var availUsageTypes = new[] { ObriNo.Licensing.Core.LicenseUsageType.Perpetual, ObriNo.Licensing.Core.LicenseUsageType.Trial };
            if (availUsageTypes.Contains(SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.UsageType))
            {
                // The window start is the latest of protection, creation and activation date. A
                // missing protection date falls back to DateTime(1,1,1), which equals
                // DateTime.MinValue, so left is not raised by it.
                DateTime startDate = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ProtectionData.ProtectionDate ?? new DateTime(1, 1, 1);
                DateTime left = DateTime.MinValue;
                DateTime right = DateTime.MaxValue;
                if (left < startDate) left = startDate;

                if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.CreationDate != null && left < SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.CreationDate.Value)
                    left = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.CreationDate.Value;

                if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationDate != null)
                {
                    if (left < SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationDate.Value)
                        left = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationDate.Value;
                    // ActivationLimit counts days from the activation date, and only a positive
                    // limit narrows the window end.
                    if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationLimit != null && SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationLimit.Value > 0)
                        if (right > SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationLimit.Value))
                            right = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationLimit.Value);
                }

                // The expiration date only narrows the window when UseExpirationDate is set.
                if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ExpirationDate != null && SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.UseExpirationDate)
                    if (right > SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ExpirationDate.Value)
                        right = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ExpirationDate.Value;
                // DayLimit counts from startDate, so with the year-one fallback this bound lies
                // near year one.
                if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DayLimit != null && SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DayLimit.Value > 0) 
                    if (right > startDate.AddDays(SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DayLimit.Value))
                        right = startDate.AddDays(SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DayLimit.Value);

                // The start of the window is allowed one day early: with left 20 hours after now
                // the test passes, and with left 25 hours after now it fails.
                TimeSpan t = new TimeSpan(1, 0, 0, 0); //1 day
                DateTime now = DateTime.Now.ToUniversalTime();
                if (!(left <= now + t) || !(now <= right))
                    throw new NotSupportedFault131();

                // After the window test passes, a usage type equal to the enum's default value is
                // still rejected.
                if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.UsageType == default(ObriNo.Licensing.Core.LicenseUsageType))
                    throw new MemberAccessException();
            }
            else if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.UsageType == ObriNo.Licensing.Core.LicenseUsageType.Subscription)
            {
                // A subscription fails only when DaysLeftByUsageType is known and used up and
                // ExtraDaysLeftByUsageType is null or used up; a null DaysLeftByUsageType passes.
                if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DaysLeftByUsageType != null && SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DaysLeftByUsageType.Value.TotalSeconds <= 0)
                    if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType == null || SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType.Value.TotalSeconds <= 0)
                        throw new InvalidCastFault132();
            }
            else if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.UsageType == ObriNo.Licensing.Core.LicenseUsageType.None)
                throw new NotImplFault133();
            else
                throw new SysFault134();
            #endregion

            // Filled from OutputFeatureDataset below; when null, the dataset is created directly
            // in the workspace.
            var featureDataset = default(IFeatureDataset);

            #region Check and correct the parameters

            // InputTable may be a layer or a standalone table, and each kind is validated with its
            // own checker; an input of neither kind is not validated here.
            var inputLayer = this.parameters.InputTable as ILayer;

            if (inputLayer != null)
            {
                if (!LayerChecker.IsLayerValid(inputLayer, true))
                {
                    throw new InvalidRequiredParameterException(BriteTra.Resources.Resource.InputTable, BriteTra.Resources.Resource.InvalidLayer);
                }
            }

            var inputStandaloneTable = this.parameters.InputTable as IStandaloneTable;

            if (inputStandaloneTable != null)
            {
                if (!TableChecker.IsTableValid(inputStandaloneTable, true))
                {
                    throw new InvalidRequiredParameterException(BriteTra.Resources.Resource.InputTable, BriteTra.Resources.Resource.InvalidStandaloneTable);
                }
            }
            // Output storage, workspace and dataset name are required, and the name must also be
            // non-empty.
            if (this.parameters.OutputStorage == null)
            {
                throw new RequiredParameterNullException(BriteTra.Resources.Resource.OutputStorage);
            }
            if (this.parameters.OutputWorkspace == null)
            {
                throw new RequiredParameterNullException(BriteTra.Resources.Resource.OutputWorkspace);
            }
            if (this.parameters.OutputDatasetName == null)
            {
                throw new RequiredParameterNullException(BriteTra.Resources.Resource.OutputDatasetName);
            }
            if (this.parameters.OutputDatasetName.Length == 0)
            {
                throw new InvalidRequiredParameterException(BriteTra.Resources.Resource.OutputDatasetName, BriteTra.Resources.Resource.EmptyString);
            }

            var workspace = this.parameters.OutputWorkspace;
            featureDataset = this.parameters.OutputFeatureDataset;
            // The corrected name is used for removal and creation, while the alias comparison
            // further down uses the uncorrected OutputDatasetName.
            string name = DatasetUtils.CorrectDatasetName(workspace, parameters.OutputDatasetName, true);

            // Domain copying runs only with an input table, because CopyDomains reads that table's
            // fields; it writes cloned domains onto the fields held by FieldDescriptors.
            if (this.parameters.CopyDomains)
            {
                if (this.parameters.InputTable != null)
                {
                    this.CopyDomains(workspace);
                }
            }

            #endregion

            ITable output = null;

            #region Kill existing dataset with the same name (if required) & Create new dataset

            // Editability is checked on the workspace itself before any existing dataset of the
            // same type and name is removed.
            CheckWorkspaceForEdit(workspace, null);
            DatasetUtils.RemoveDatasetForcibly(workspace, this.parameters.DatasetType, name);

            var fields = this.parameters.Fields;
            fields.FindFieldByType(esriFieldType.esriFieldTypeGeometry, 0);
            // The fields are passed by reference, so DatasetUtils may replace the collection; the
            // local CorrectFields then renames fields whose names the workspace would not accept.
            DatasetUtils.CorrectFields(workspace, ref fields);
            CorrectFields(fields, workspace);

            // A missing, empty or unmatched keyword yields an empty string, which is what the
            // create calls receive.
            string cfgKw = GetConfigurationKeyword(workspace, this.parameters.ConfigurationKeyword) ?? string.Empty;

            if (this.parameters.DatasetType == esriDatasetType.esriDTFeatureClass)
            {
                // Without a geometry field, geometryColumn stays null and no spatial reference is
                // set.
                int geometryFieldIndex = fields.FindFieldByType(esriFieldType.esriFieldTypeGeometry, 0);
                string geometryColumn = null;

                if (geometryFieldIndex >= 0)
                {
                    IField geometryField = fields.get_Field(geometryFieldIndex);
                    geometryColumn = geometryField.Name;

                    if (geometryField.GeometryDef is IGeometryDefEdit geometryDefEdit)
                    {
                        // A feature class inside a feature dataset takes the dataset's spatial
                        // reference. Otherwise OutputSpatialReference is used, falling back to the
                        // geometry definition's own, and a low-precision reference is converted to
                        // high precision when the workspace supports it.
                        if (featureDataset != null)
                        {
                            geometryDefEdit.SpatialReference = ((IGeoDataset)featureDataset).SpatialReference;
                        }
                        else
                        {
                            var spatialReference = this.parameters.OutputSpatialReference ?? geometryDefEdit.SpatialReference;
                            if (spatialReference != null)
                            {
                                if (!spatialReference.IsHighPrecisionSpatialReference() &&
                                    workspace.SupportsHighPrecision())
                                {
                                    geometryDefEdit.SpatialReference = spatialReference.ConvertSpatialReferenceFromLowToHighPrecision(-1, 0, 0);
                                }
                                else
                                {
                                    geometryDefEdit.SpatialReference = spatialReference;
                                }
                            }
                        }
                    }
                }

                try
                {
                    if (featureDataset != null)
                    {
                        output = featureDataset.CreateFeatureClass(name, fields, null, null, esriFeatureType.esriFTSimple, geometryColumn, cfgKw) as ITable;
                    }
                    else
                    {
                        var clsid = new UIDClass { Value = ESRI.ArcGIS.Geometry.esriGeometryType.esriGeometryNull.ToString() };
                        output = (workspace as IFeatureWorkspace).CreateFeatureClass(name, fields, clsid, null, esriFeatureType.esriFTSimple, geometryColumn, cfgKw) as ITable;
                    }
                }
                catch (Exception e)
                {
                    // The COM error codes listed map to precision or field-definition exceptions;
                    // any other failure, COM or not, becomes a generic message containing the
                    // dataset name.
                    COMException ce = e as COMException;
                    if (ce != null)
                    {
                        switch (ce.ErrorCode)
                        {
                            case -2147220724:
                                throw SoldeVik.Utils.Exceptions.InvalidSpatialReferencePrecisionException.CreateLowPrecisionDatasetInHighPrecisionDbException(e);
                            case -2147220723:
                                throw SoldeVik.Utils.Exceptions.InvalidSpatialReferencePrecisionException.CreateHighPrecisionDatasetInLowPrecisionDbException(e);
                            case -2147216067:
                                throw new Exception(BriteTra.Resources.Resource.IncorrectFieldDefinition);
                        }
                    }
                    throw new Exception(String.Format(BriteTra.Resources.Resource.FailedToCreateFeatureClass, name));
                }
            }
            else
            {
                try
                {
                    // Non-feature datasets are created as plain tables with the class id for the
                    // table dataset type.
                    var clsid = new UIDClass { Value = Common.ModelNameFacade.ClassIdFromClass(ESRI.ArcGIS.Geodatabase.esriDatasetType.esriDTTable) };
                    output = (workspace as IFeatureWorkspace).CreateTable(name, fields, clsid, null, cfgKw);
                }
                catch (Exception e)
                {
                    COMException ce = e as COMException;
                    // Only one COM error code gets its own message here; every other failure
                    // reports that the table could not be created.
                    if (ce != null && ce.ErrorCode == -2147216067)
                    {
                        throw new Exception(BriteTra.Resources.Resource.IncorrectFieldDefinition);
                    }
                    else
                    {
                        throw new Exception(String.Format(BriteTra.Resources.Resource.FailedToCreateTable, name));
                    }
                }
            }

            // set the alias name (if any).
            if (!String.IsNullOrEmpty(this.parameters.OutputDatasetAlias) && !String.Equals(this.parameters.OutputDatasetAlias, this.parameters.OutputDatasetName, StringComparison.OrdinalIgnoreCase))
            {
                // The alias is applied only when the output supports schema edits, inside a schema
                // lock scope that is released when the using block ends.
                var alterAliasName = output as IClassSchemaEdit;
                if (alterAliasName != null)
                {
                    using (var locker = new SchemaLockScope(output as ISchemaLock))
                    {
                        alterAliasName.AlterAliasName(this.parameters.OutputDatasetAlias);
                    }
                }
            }
            #endregion

            ITable inputTable = this.parameters.InputTable;
            // Rows are copied only from an input table; without one, the new empty dataset is
            // returned.
            if (inputTable != null)
            {
                #region Set field mapping, configure fields and set subtype information

                // The mapping has one entry per output field, in the output's field order.
                FieldConversionInfo[] mapping = BuildMapping(inputTable, output, this.parameters.FieldDescriptors);

                // Subtypes are set up after mapping because SetupSubtypes finds the subtype field
                // through the mapping entries.
                if (this.parameters.CopySubtypes)
                    SetupSubtypes(output, mapping);

                var tr = new TableRestructurer((IAttributeTable)this.parameters.InputTable, true, this.parameters.UseSelectedItems, null)
                { OutputTable = output, FieldMapping = mapping };
                tr.CopyAttachments = this.parameters.CopyAttachments;
                tr.FieldOrderData = this.parameters.GetFieldSortOrders();

                // FirstOrDefault finds the first geometry target field; when that field has no
                // expression, Operation is cleared, and a table without a geometry field keeps
                // Operation as constructed.
                var shapeField = mapping.FirstOrDefault(x => x.TargetField.Type == esriFieldType.esriFieldTypeGeometry);
                if (shapeField != null && shapeField.Expression == null)
                {
                    tr.Operation = null;
                }

                tr.Run(trackCancel, null);
                string message = tr.Message;
                if (!String.IsNullOrEmpty(message) && gpMessages != null)
                {
                    gpMessages.AddWarning(message);
                }
                #endregion
            }

            #region Create spatial index (if required)

            // The spatial index call is made only for feature class output in a shapefile
            // workspace; other workspaces get no call here.
            if (this.parameters.CreateSpatialIndex)
            {
                var fc = output as IFeatureClass;
                if (fc != null)
                {
                    if (workspace.IsShapefileWorkspace())
                    {
                        FeatureClassUtils.CreateSpatialIndex(fc);
                    }
                }
            }
            #endregion
            return output;
        }

        /// <summary>
        /// Returns an empty array when any argument is null. Otherwise every output field gets an
        /// entry with its TargetField; OID and GlobalID fields get nothing more. A descriptor
        /// matched by name, ignoring case, sets Index for a field source or a parsed expression for
        /// an expression source, and always copies capitalization, default value and error value.
        /// For example, an output field ZONE whose descriptor names source field ZONE_CD gets Index
        /// set to ZONE_CD's input position, or -1 if FindField does not find it.
        /// </summary>
        private static FieldConversionInfo[] BuildMapping(ITable inputTable, ITable outputTable, FieldDescriptor[] fieldDescriptors)
        {
            if (inputTable == null || outputTable == null || fieldDescriptors == null)
                return new FieldConversionInfo[0];

            var mapping = new List<FieldConversionInfo>();
            IEnumerable<IField> outputFields = outputTable.GetFields();
            // One expression builder over the input fields serves every expression, and each parse
            // is given the target field's type.
            var exprBuilder = new Expression(XtAoFactory.Instance.ConstructXtFields(inputTable.Fields));

            foreach (IField f in outputFields)
            {
                var map = new FieldConversionInfo { TargetField = f };
                mapping.Add(map);

                var fieldType = f.Type.ToXtFieldType();
                if (fieldType == XtFieldType.Oid || fieldType == XtFieldType.GlobalId) continue;

                var fieldInfo = fieldDescriptors.FirstOrDefault(x => String.Equals(x.Field.Name, f.Name, StringComparison.OrdinalIgnoreCase));
                if (fieldInfo != null)
                {
                    var meta = fieldInfo.MetaInfo;
                    switch (meta.ValueSource)
                    {
                        case FieldValueSourceType.Field:
                            map.Index = inputTable.Fields.FindField(meta.SourceFieldName);
                            break;
                        case FieldValueSourceType.Expression:
                        {
                            var expr = meta.Expression;
                            map.Expression = exprBuilder.Parse(expr.Text, expr.CodeBlock, fieldType, expr.ScriptType);
                        }
                            break;
                    }

                    map.Capitalization = fieldInfo.MetaInfo.Capitalization;
                    map.DefaultValue = fieldInfo.Field.DefaultValue;
                    map.StoredDefaultValue = meta.ErrorValue;
                }
            }

            return mapping.ToArray();
        }

        /// <summary>
        /// Returns without effect when the output workspace cannot hold domains. Each descriptor
        /// field whose source field has a domain of the same field type receives a clone of that
        /// domain.
        /// </summary>
        private void CopyDomains(IWorkspace outputWorkspace)
        {
            var domains = outputWorkspace as IWorkspaceDomains;
            if (domains == null) return;

            var nameRegistry = new DomainNameRegistry(domains);

            IFields sourceFields = this.parameters.InputTable.Fields;
            var fds = this.parameters.FieldDescriptors;

            for (int i = 0; i < fds.Length; i++)
            {
                IField f = fds[i].Field;
                FieldMetaInfo meta = fds[i].MetaInfo;
                esriFieldType type = f.Type;

                // An OID field is skipped unless its value comes from a source field; GlobalID and
                // geometry fields are always skipped.
                if (meta.ValueSource != FieldValueSourceType.Field && type == esriFieldType.esriFieldTypeOID)
                    continue;

                if (type == esriFieldType.esriFieldTypeGlobalID || type == esriFieldType.esriFieldTypeGeometry)
                    continue;

                string sourceFieldName = meta.SourceFieldName;
                int index = sourceFields.FindField(sourceFieldName);
                // A source field name not found in the input, or a source field without a domain,
                // leaves the field's domain untouched.
                if (index < 0) continue;

                // we'll need to lookup the correct domain
                IDomain sourceDom = sourceFields.get_Field(index).Domain;
                if (sourceDom == null) continue;

                // if the field types are different, we won't apply anything
                if (type != sourceDom.FieldType)
                    continue;

                ((IFieldEdit)f).Domain = this.Clone(sourceDom, domains, nameRegistry);
            }
        }

        /// <summary>
        /// Looks up the cache by source domain name, so two source domains with the same name share
        /// whichever clone was made first; a clone is added to the workspace only on a cache miss.
        /// </summary>
        private IDomain Clone(IDomain domain, IWorkspaceDomains targetDomains, DomainNameRegistry nameGen)
        {
            string domainName = domain.Name;
            IDomain domainClone;
            if (!domainCache.TryGetValue(domainName, out domainClone))
            {
                domainClone = CloneDomain(domain, targetDomains, nameGen);
                domainCache.Add(domainName, domainClone);
            }
            return domainCache[domainName];
        }

        /// <summary>
        /// Gets a name unused in the target from the registry, clones the domain under that name,
        /// adds it, and returns the instance read back from the workspace. Registering the name
        /// afterwards keeps later MakeUniqueName calls on the same registry from reusing it.
        /// </summary>
        private static IDomain CloneDomain(IDomain domain, IWorkspaceDomains targetDomains, DomainNameRegistry nameGen)
        {
            string name = nameGen.MakeUniqueName(domain.Name);
            IDomain cloneDomain = ((IClone)domain).Clone() as IDomain;
            cloneDomain.Name = name;
            targetDomains.AddDomain(cloneDomain);

            IDomain domainByName = targetDomains.get_DomainByName(name);
            nameGen.RegisterName(name);
            return domainByName;
        }

        /// <summary>
        /// Returns without changes unless the input has subtypes and its subtype field is mapped to
        /// an output field of the same type. It then sets the output subtype field, copies every
        /// subtype code and name and the default code, and copies per-subtype defaults and domains
        /// for each mapped field.
        /// </summary>
        private void SetupSubtypes(ITable output, FieldConversionInfo[] mapping)
        {
            ISubtypes sourceSubtypes = ((IAttributeTable)this.parameters.InputTable).AttributeTable as ISubtypes;
            if (sourceSubtypes == null || !sourceSubtypes.HasSubtype)
                return;

            int subtypeFieldIndex = sourceSubtypes.SubtypeFieldIndex;
            // Finds the output position whose source Index equals the input's subtype field index,
            // or -1.
            int mappingIndex = GetOriginalFieldIndex(subtypeFieldIndex, mapping);
            if (subtypeFieldIndex < 0 || mappingIndex < 0)
                return;

            IFields sourceFields = this.parameters.InputTable.Fields;
            IField subtypeField = mapping[mappingIndex].TargetField;
            if (sourceFields.get_Field(subtypeFieldIndex).Type != subtypeField.Type)
                return;

            // The output is used as ISubtypes with no null check.
            ISubtypes outputSubtypes = output as ISubtypes;
            outputSubtypes.SubtypeFieldName = subtypeField.Name;

            IEnumSubtype enumSubtype = sourceSubtypes.Subtypes;
            var subtypeCodes = new List<int>();
            if (enumSubtype != null)
            {
                enumSubtype.Reset();
                int subtypeCode;
                string subtypeName;
                while ((subtypeName = enumSubtype.Next(out subtypeCode)) != null)
                {
                    outputSubtypes.AddSubtype(subtypeCode, subtypeName);
                    subtypeCodes.Add(subtypeCode);
                }
                outputSubtypes.DefaultSubtypeCode = sourceSubtypes.DefaultSubtypeCode;
            }

            // Target fields whose names are reserved for the output workspace kind get no subtype
            // defaults or domains; other workspace types leave the set empty.
            var reservedNames = new HashSet<string>();
            switch (this.parameters.OutputWorkspace.Type)
            {
                case esriWorkspaceType.esriFileSystemWorkspace:
                    if (this.parameters.OutputWorkspace.IsShapefileWorkspace())
                        reservedNames.UnionWith(FieldExtensionMethods.ShapefileReservedFieldNames);
                    break;
                case esriWorkspaceType.esriLocalDatabaseWorkspace:
                    reservedNames.UnionWith(FieldExtensionMethods.LocalGdbReservedFieldNames);
                    reservedNames.UnionWith(FieldExtensionMethods.ShapeRelatedFieldNames);
                    break;
                case esriWorkspaceType.esriRemoteDatabaseWorkspace:
                    reservedNames.UnionWith(FieldExtensionMethods.SdeReservedFieldNames);
                    reservedNames.UnionWith(FieldExtensionMethods.ShapeRelatedFieldNames);
                    break;
            }

            var domains = this.parameters.OutputWorkspace as IWorkspaceDomains;
            // A fresh name registry is made here, but Clone's cache still returns clones already
            // made by CopyDomains.
            var nameRegistry = new DomainNameRegistry(domains);

            for (int i = 0; i < mapping.Length; i++)
            {
                int sourceIndex = mapping[i].Index;
                // Only entries mapped to a source field are handled; a negative Index means no
                // source field.
                if (sourceIndex < 0) continue;

                IField sourceField = sourceFields.get_Field(sourceIndex);
                esriFieldType type = sourceField.Type;
                if (type == esriFieldType.esriFieldTypeOID || type == esriFieldType.esriFieldTypeGeometry)
                    continue;

                IField targetField = mapping[i].TargetField;
                // Fields whose source and target types differ are skipped, like OID and geometry
                // fields.
                if (type != targetField.Type)
                    continue;

                string newName = targetField.Name;
                if (reservedNames.Contains(newName))
                    continue;

                // the subtype information is queried by the unqualified field name
                string fieldName = sourceField.Name;
                // For example, a qualified name OWNER.PARCELS.ZONE becomes ZONE; a name without a
                // dot is used as is.
                int dot = fieldName.LastIndexOf('.');
                if (dot >= 0)
                {
                    fieldName = fieldName.Substring(dot + 1);
                }

                foreach (int subTypeCode in subtypeCodes)
                {
                    // The default value is copied for every subtype code, even when that subtype
                    // has no domain for the field.
                    object defValue = sourceSubtypes.get_DefaultValue(subTypeCode, fieldName);
                    outputSubtypes.set_DefaultValue(subTypeCode, newName, defValue);

                    IDomain sourceDom = sourceSubtypes.get_Domain(subTypeCode, fieldName);
                    if (sourceDom == null)
                        continue;

                    // A failed clone is logged and leaves that subtype's domain unset, and the
                    // loop goes on with the next code.
                    try
                    {
                        IDomain newDom = this.Clone(sourceDom, domains, nameRegistry);
                        outputSubtypes.set_Domain(subTypeCode, newName, newDom);
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex, BriteTra.Resources.Resource.UnableToCloneDomain);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the position of the first mapping entry whose Index equals the given input field
        /// index, or -1 for a negative index or no match.
        /// </summary>
        private int GetOriginalFieldIndex(int newFieldIndex, FieldConversionInfo[] mapping)
        {
            if (newFieldIndex < 0)
            {
                return -1;
            }

            for (int i = 0; i < mapping.Length; i++)
            {
                if (mapping[i].Index == newFieldIndex)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// With no dataset given, the workspace itself is checked as the dataset. It throws when
        /// the dataset is read-only or the workspace reports it cannot be edited; when
        /// TryGetCanEdit cannot tell, no exception is thrown.
        /// </summary>
        private static void CheckWorkspaceForEdit(IWorkspace workspace, IDataset dataset)
        {
            if (dataset == null)
            {
                dataset = (IDataset)workspace;
            }

            if (DatasetUtils.IsReadOnly(dataset))
            {
                throw new InvalidRequiredParameterException(BriteTra.Resources.Resource.Workspace, BriteTra.Resources.Resource.DatasetIsReadOnly);
            }

            bool flag;
            if (workspace.TryGetCanEdit(out flag) && flag == false)
            {
                throw new InvalidRequiredParameterException(BriteTra.Resources.Resource.Workspace, BriteTra.Resources.Resource.WorkspaceIsNotEditable);
            }
        }

        /// <summary>
        /// Finds the general configuration keyword with the specified name in the workspace.
        /// </summary>
        /// <param name="workspace">The workspace.</param>
        /// <param name="keywordName">Name of the keyword.</param>
        /// <returns>
        /// The name of the matching configuration keyword, or null if there is none.
        /// </returns>
        private static string GetConfigurationKeyword(IWorkspace workspace, string keywordName)
        {
            if (workspace == null || String.IsNullOrEmpty(keywordName))
            {
                return null;
            }

            bool canGetConfigurationKeywords;
            // A workspace that cannot report whether it lists keywords is still searched.
            if (workspace.TryGetCanGetConfigurationKeywords(out canGetConfigurationKeywords) && !canGetConfigurationKeywords)
            {
                return null;
            }

            IWorkspaceConfiguration config = workspace as IWorkspaceConfiguration;
            // Workspaces without IWorkspaceConfiguration, or with no keyword list, give null.
            IEnumConfigurationKeyword enumKeywords = (workspace is IWorkspaceConfiguration) ? config.ConfigurationKeywords : null;
            if (enumKeywords == null)
            {
                return null;
            }

            enumKeywords.Reset();
            for (var keyword = enumKeywords.Next(); keyword != null; keyword = enumKeywords.Next())
            {
                // Only general keywords are compared, and the workspace's own spelling of the
                // matching name is returned.
                if (keyword.KeywordType != esriConfigurationKeywordType.esriConfigurationKeywordGeneral)
                    continue;
                
                if (String.Equals(keyword.Name, keywordName, StringComparison.OrdinalIgnoreCase))
                {
                    return keyword.Name;
                }
            }

            return null;
        }

        /// <summary>
        /// Chooses a name validator by workspace kind, and any other kind accepts every name. OID
        /// and geometry fields keep their names; any other field failing validation gets a name
        /// generated against the same field collection.
        /// </summary>
        private static void CorrectFields(IFields output, IWorkspace workspace)
        {
            Func<string, bool> nameChecker;

            if (workspace.IsShapefileWorkspace())
                nameChecker = FieldExtensionMethods.IsShapefileFieldNameValid;
            else if (workspace.IsSdeWorkspace())
                nameChecker = FieldExtensionMethods.IsSdeFieldNameValid;
            else if (workspace.IsFileGdbWorkspace() ||
                    workspace.IsPersonalGdbWorkspace() ||
                    workspace.IsInMemoryWorkspace())
                nameChecker = FieldExtensionMethods.IsLocalGdbFieldNameValid;
            else nameChecker = x => true;

            foreach (IFieldEdit f in output.AsEnumerable())
            {
                switch (f.Type)
                {
                    case esriFieldType.esriFieldTypeOID: continue;
                    case esriFieldType.esriFieldTypeGeometry: continue;
                }

                if (!nameChecker(f.Name))
                {
                    f.Name = FieldExtensionMethods.GenerateUniqueFieldName(f.Name, output);
                    f.AliasName = f.AliasName;
                }
            }
        }
    }
}
