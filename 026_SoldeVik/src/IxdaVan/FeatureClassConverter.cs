/*
 * Builds a new output feature class from the feature class behind an input layer, then hands
 * control to a subclass to fill it. Execute first checks the current license state and throws if
 * it fails, then calls CreateFeatureClass with no Z or nullability overrides, and only then calls
 * the abstract Run. CreateFeatureClass either clones the source fields or builds just an object ID
 * and a shape field, optionally appends an ID field, and lets the subclass adjust the fields
 * through PrepareFields and PostProcessFields around a workspace correction. It then creates the
 * class and fills fieldIndexes, the field mapping that Run reads together with createdIdFieldName
 * and OutputFeatureClass.
 */
using System;
using System.Text;
using System.Collections.Generic;

using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geodatabase;

using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Tools;

namespace IxdaVan {
    /// <summary>
    /// Generic over the parameter type so a subclass reads its own option fields through parameters
    /// without casting.
    /// </summary>
    internal abstract class FeatureClassConverter<T> where T : FeatureConversionParameters {

        /// <summary>
        /// After CreateFeatureClass this holds the workspace-corrected name of the added ID field,
        /// or null when AddIdField is false; it stays empty if CreateFeatureClass returns early.
        /// </summary>
        protected string createdIdFieldName = string.Empty;

        protected T parameters;
        /// <summary>
        /// One entry per output field, filled and remapped by the field helpers; the object ID and
        /// geometry entries are forced to -1. Null until CreateFeatureClass gets past its input
        /// check.
        /// </summary>
        protected List<int> fieldIndexes;
        readonly esriGeometryType targetGeometryType;
        /// <summary>
        /// Stays null when CreateFeatureClass returns early because the layer has no feature class
        /// behind it.
        /// </summary>
        IFeatureClass outputFeatureClass;

        public abstract void Run(ITrackCancel cancel);
        /// <summary>
        /// Called on the draft fields before DatasetUtils.CorrectFields, so fields added here still
        /// get their names corrected for the workspace.
        /// </summary>
        public abstract void PrepareFields(IFields fields);
        /// <summary>
        /// Called after correction, on the same fields that are then passed to feature class
        /// creation.
        /// </summary>
        public abstract void PostProcessFields(IFields fields);
        /// <summary>
        /// True clones all source fields; false outputs only an object ID field and a geometry
        /// field.
        /// </summary>
        public abstract bool UseSourceFields { get; }

        public FeatureClassConverter(esriGeometryType targetGeometryType, T options) {
            this.targetGeometryType = targetGeometryType;
            parameters = options;
        }

        /// <summary>
        /// The license checks run first, so a failing license throws before any existing output
        /// dataset is removed or a new one created.
        /// </summary>
        public virtual void Execute(ITrackCancel cancel) {

            #region Software protection

            // When the license is bound to a host, its HostID must equal this machine's code,
            // otherwise it throws.
            if (global::SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.NeedHostID) {
                if (!(global::SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.HostID != null &&
                    global::SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.HostID == MachineIdentity.MachineCode)) {
                    throw new NotImplFault069();
                }
            }

            switch (global::SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.UsageType) {
                case ObriNo.Licensing.Core.LicenseUsageType.Subscription:
                    // A subscription fails only when the regular period is known and at or below
                    // zero and no positive extra period remains; a null regular period passes.
                    if (global::SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DaysLeftByUsageType != null &&
                        global::SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DaysLeftByUsageType.Value.TotalSeconds <= 0) {

                        if (global::SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType == null ||
                            global::SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType.Value.TotalSeconds <= 0) {

                            throw new OutOfMemoryException();
                        }
                    }
                    break;
                case ObriNo.Licensing.Core.LicenseUsageType.Perpetual:
                case ObriNo.Licensing.Core.LicenseUsageType.Trial: {
                        // Builds an allowed window: the start is the latest of the protection,
                        // creation and activation dates; the end is the earliest of activation
                        // plus ActivationLimit days, the expiration date when UseExpirationDate is
                        // set, and the protection date plus DayLimit days.
                        DateTime lowerBound = global::SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ProtectionData.ProtectionDate != null
                                ? global::SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ProtectionData.ProtectionDate.Value
                                : new DateTime(1, 1, 1);
                        DateTime leftDate = DateTime.MinValue;
                        if (leftDate < lowerBound) {
                            leftDate = lowerBound;
                        }
                        DateTime rightDate = DateTime.MaxValue;
                        if (global::SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.CreationDate != null && 
                            leftDate < global::SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.CreationDate.Value) {

                            leftDate = global::SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.CreationDate.Value;
                        }
                        if (global::SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationDate != null) {
                            if (leftDate < global::SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationDate.Value) {
                                leftDate = global::SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationDate.Value;
                            }
                            if (global::SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationLimit != null &&
                                global::SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationLimit.Value > 0 &&
                                rightDate > global::SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(
                                    global::SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationLimit.Value)) {

                                rightDate = global::SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(
                                    global::SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationLimit.Value);
                            }
                        }
                        if (global::SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ExpirationDate != null) {
                            if (global::SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.UseExpirationDate &&
                                rightDate > global::SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ExpirationDate.Value) {

                                rightDate = global::SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ExpirationDate.Value;
                            }
                        }
                        if (global::SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DayLimit != null &&
                            global::SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DayLimit.Value > 0 &&
                            rightDate > lowerBound.AddDays(
                                global::SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DayLimit.Value)) {
                            rightDate = lowerBound.AddDays(
                                global::SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DayLimit.Value);
                        }
                        // The start may lie up to one day after the current UTC time: a start of
                        // tomorrow 12:00 passes at today 13:00 UTC, since that plus one day is
                        // tomorrow 13:00.
                        TimeSpan ts = new TimeSpan(1, 0, 0, 0);
                        DateTime localTime = DateTime.Now;
                        DateTime utcTime = localTime.ToUniversalTime();
                        if (!(leftDate <= utcTime + ts && utcTime <= rightDate)) {
                            throw new MemberAccessException();
                        }
                        // A trial license throws here even inside its window, so in this branch
                        // only a perpetual license goes on to CreateFeatureClass.
                        if (global::SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.UsageType == ObriNo.Licensing.Core.LicenseUsageType.Trial) {
                            throw new MemberAccessException();
                        }
                    }
                    break;
                // A usage type of None, or any value not listed, always throws.
                case ObriNo.Licensing.Core.LicenseUsageType.None:
                    throw new GenericFault070();
                default:
                    throw new GenericFault071();
            }

            #endregion

            // Null arguments keep the source layer's Z setting and shape field nullability.
            CreateFeatureClass(null, null);
            Run(cancel);
        }

        /// <summary>
        /// Returns empty when the workspace accepts the fields; otherwise appends one block per
        /// error giving the original name, the error text and the corrected name taken from
        /// validatedFields at the same index.
        /// </summary>
        private string GetFieldValidationErrors(IWorkspace workspace, IFields fields, out IFields validatedFields) {
            IEnumFieldError fieldErrors;
            if (FieldExtensions.ValidateFields(workspace, fields, out fieldErrors, out validatedFields))
                return string.Empty;

            StringBuilder errors = new StringBuilder();
            // Reset so enumeration starts from the first error.
            fieldErrors.Reset();
            IFieldError error;
            while ((error = fieldErrors.Next()) != null) {
                errors.Append(BriteTra.Resources.Resource.InvalidFieldName);
                errors.AppendFormat(StringLookup.Decrypt("", 60880), fields.get_Field(error.FieldIndex).Name, FieldExtensionMethods.GetFieldErrorString(error.FieldError));
                errors.AppendLine();
                errors.AppendFormat(BriteTra.Resources.Resource.ImportFromKmlValidationCorrectedFields, validatedFields.get_Field(error.FieldIndex).Name);
                errors.AppendLine();
            }
            return errors.ToString();
        }

        public IFeatureClass OutputFeatureClass { get { return this.outputFeatureClass; } private set { outputFeatureClass = value; } }

        /// <summary>
        /// OutputStorage is either a workspace itself or a feature dataset whose workspace is used;
        /// any other object makes the cast throw.
        /// </summary>
        IWorkspace OutputWorkspace {
            get {
                return (parameters.OutputStorage as IWorkspace) ??
                    ((IFeatureDataset)parameters.OutputStorage).Workspace;
            }
        }

        /// <summary>
        /// For hasZ and isNullable, null means keep the source setting; a value overrides it,
        /// except that with source fields Z can only be kept or turned off.
        /// </summary>
        protected void CreateFeatureClass(bool? hasZ = null, bool? isNullable = null) {
            IFeatureClass inputFeatureClass = null;
            IDisplayTable displayTable = parameters.InputLayer as IDisplayTable;
            if (displayTable != null)
                inputFeatureClass = displayTable.DisplayTable as IFeatureClass;
            // Nothing is created and OutputFeatureClass stays null when the layer is not a display
            // table over a feature class.
            if (inputFeatureClass == null)
                return;

            IWorkspace workspace = OutputWorkspace;
            // The name is corrected for the workspace before the existence check, and an existing
            // feature class under that name is removed.
            string outFC = DatasetUtils.CorrectDatasetName(workspace, parameters.OutputDatasetName.Trim(), true);
            if (DatasetUtils.NameExists(workspace, esriDatasetType.esriDTFeatureClass, outFC)) {
                DatasetUtils.RemoveDatasetForcibly(workspace, esriDatasetType.esriDTFeatureClass, outFC);
            }

            fieldIndexes = new List<int>();
            IFields fields;
            if (UseSourceFields) {
                IFields sourceFields = GetUnqualifiedFields((ITable)inputFeatureClass);
                GxTableType tableType = TableUtils.DetectGxTableType((IDataset)workspace);
                // With a Z-enabled source, hasZ false gives false; with a source without Z, hasZ
                // true still gives false; hasZ null passes null through.
                bool? outputHasZ = hasZ.HasValue
                    ? (bool?)(FeatureClassUtils.GetHasZ(inputFeatureClass) && hasZ.Value)
                    : null;
                fields = FieldExtensionMethods.CloneFields(sourceFields, tableType, targetGeometryType, fieldIndexes, outputHasZ, new int[0]);
            } else {
                // Only two fields are built, each mapped to -1 because neither takes a value from
                // a source field by index.
                fields = new FieldsClass();
                ((IFieldsEdit)fields).AddField(new FieldClass() { Name_2 = StringLookup.Decrypt("", 61404), Type_2 = esriFieldType.esriFieldTypeOID });
                fieldIndexes.Add(-1);

                int shapeFieldIndex = inputFeatureClass.FindField(inputFeatureClass.ShapeFieldName);
                IField shapeField = inputFeatureClass.Fields.get_Field(shapeFieldIndex);
                IGeometryDef geometryDef = ((IClone)shapeField.GeometryDef).Clone() as IGeometryDef;
                // The cloned shape field is made editable; if it still reports not editable, a new
                // geometry field copies the shape field's properties and the cloned geometry
                // definition instead.
                IFieldEdit fieldEx = (IFieldEdit)((IClone)shapeField).Clone();
                fieldEx.Editable_2 = true;
                if (!fieldEx.Editable) {
                    FieldClass geometryField = new FieldClass() { Name_2 = shapeField.Name, AliasName_2 = shapeField.AliasName };
                    geometryField.DefaultValue_2 = shapeField.DefaultValue;
                    geometryField.Domain_2 = shapeField.Domain;
                    geometryField.DomainFixed_2 = shapeField.DomainFixed;
                    geometryField.Required_2 = shapeField.Required;
                    geometryField.IsNullable_2 = shapeField.IsNullable;
                    geometryField.Type_2 = esriFieldType.esriFieldTypeGeometry;
                    geometryField.GeometryDef_2 = geometryDef;
                    fieldEx = geometryField;
                }
                // Whichever field was kept gets the target geometry type and, when given, the Z
                // and nullability overrides.
                IGeometryDefEdit geomDef = (IGeometryDefEdit)fieldEx.GeometryDef;
                geomDef.GeometryType_2 = targetGeometryType;
                if (hasZ.HasValue) {
                    geomDef.HasZ_2 = hasZ.Value;
                }
                if (isNullable.HasValue) {
                    fieldEx.IsNullable_2 = isNullable.Value;
                }
                fieldEx.Name_2 = StringLookup.Decrypt("", 58838);
                ((IFieldsEdit)fields).AddField(fieldEx);
                fieldIndexes.Add(-1);
            }

            FieldExtensionMethods.UpdateAliases(fields, parameters.InputLayer as ILayerFields);
            int id = -1;
            if (parameters.AddIdField) {
                IField field = FieldExtensionMethods.CreateIdField(parameters.IdFieldName);
                ((IFieldsEdit)fields).AddField(field);
                // The ID field is last, and this position is read back after correction to get its
                // final name.
                id = fields.FieldCount - 1;
            }
            PrepareFields(fields);
            DatasetUtils.CorrectFields(workspace, ref fields);
            createdIdFieldName = parameters.AddIdField ? fields.get_Field(id).Name : null;
            PostProcessFields(fields);

            OutputFeatureClass = FeatureClassUtils.CreateFeatureClass(parameters.OutputStorage, parameters.OutputDatasetName, ((IGeoDataset)inputFeatureClass).SpatialReference, esriFeatureType.esriFTSimple, targetGeometryType, fields, true);
            // A local IList variable is needed because a ref argument must have exactly the
            // parameter's type; it starts as the same list object as fieldIndexes.
            IList<int> mapping = fieldIndexes;
            FieldExtensionMethods.UpdateFieldMapping(fields, OutputFeatureClass.Fields, workspace as ISQLSyntax, ref mapping);
            // The created class's first object ID and geometry fields are set to -1, whatever the
            // mapping put there, so they never take a source value.
            fieldIndexes[FieldExtensionMethods.FindFieldByType(OutputFeatureClass.Fields, esriFieldType.esriFieldTypeOID, 0)] = -1;
            fieldIndexes[FieldExtensionMethods.FindFieldByType(OutputFeatureClass.Fields, esriFieldType.esriFieldTypeGeometry, 0)] = -1;
        }

        /// <summary>
        /// For tables in SQL-based workspaces, clones the fields and renames each to the column
        /// part of its qualified name; a field whose name fails to parse keeps it. Other workspaces
        /// get the table's own Fields back, not a clone.
        /// </summary>
        public static IFields GetUnqualifiedFields(ITable inputTable) {
            ISQLSyntax sqlSyntax = ((IDataset)inputTable).Workspace as ISQLSyntax;
            if (sqlSyntax == null)
                return inputTable.Fields;

            IFields2 fields = (IFields2)((IClone)inputTable.Fields).Clone();
            foreach (IField field in FieldExtensionMethods.AsEnumerable((IFields)fields)) {
                try {
                    string db, owner, table, column;
                    sqlSyntax.ParseColumnName(field.Name, out db, out owner, out table, out column);
                    ((IFieldEdit)field).Name_2 = column;
                } catch {
                }
            }
            return fields;
        }
    }
}
