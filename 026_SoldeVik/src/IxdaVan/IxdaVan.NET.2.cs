/*
 * Builds and fills an output feature class for a grouped many-to-one conversion.
 * CreateOutputFeatureClass first checks the current time-limited license. It then reads the input
 * layer's fields, resolves the group field indexes and picks a spatial reference. Next it builds
 * and name-corrects the output schema, replaces any same-named class, creates the class and
 * re-aligns the field mapping. Finally it hands a GroupConverterData to the subclass's
 * ConvertFeatures operation and runs it. BuildOutputFields returns the schema together with a
 * parallel fieldMapping list, where -1 marks the OID and shape fields and any other entry is a
 * source field index. GeometryAccumulator2 buffers geometries of one type and merges them into a
 * single geometry on request.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Geoprocessor;
using ESRI.ArcGIS.GeoDatabaseUI;
using ESRI.ArcGIS.Editor;
using ESRI.ArcGIS.GeoDatabaseExtensions;
using ESRI.ArcGIS.DataManagementTools;
using ESRI.ArcGIS.DataSourcesRaster;
using ESRI.ArcGIS.DisplayUI;
using ESRI.ArcGIS.SystemUI;
using ESRI.ArcGIS.GeoAnalyst;
using ADODB;
using ESRI.ArcGIS.Output;
using MetadataEditor.Common;

namespace IxdaVan
{
    /// <summary>
    /// Base for grouped converters: subclasses supply GeometryType and ConvertFeatures, while this
    /// class handles the license check, schema building and feature class creation; TParams must
    /// derive from Many2OneParams and have a parameterless constructor.
    /// </summary>
    abstract class GroupedConverter<TParams> where TParams : SoldeVik.IxdaVan.Tools.Many2One.Many2OneParams, new()
    {
        private TParams parameters;
        /// <summary>
        /// Geometry type written into the output shape field's definition and passed to class
        /// creation; esriGeometryNull makes BuildOutputFields keep the source geometry definition
        /// as cloned.
        /// </summary>
        protected abstract ESRI.ArcGIS.Geometry.esriGeometryType GeometryType { get; }
        public TParams Parameters
        {
            get
            {
                return this.parameters;
            }
            private set
            {
                this.parameters = value;
            }
        }
        /// <summary>
        /// Starting capacity of the fieldMapping list; 3 covers OID, shape and one group field
        /// before the list has to grow.
        /// </summary>
        protected virtual int DefaultCapacity
        {
            get
            {
                return 3;
            }
        }
        protected GroupedConverter(TParams parameters)
        {
            this.Parameters = parameters;
        }
        /// <summary>
        /// Returns the operation that reads input features and writes grouped rows;
        /// CreateOutputFeatureClass runs it straight away with the caller's cancel tracker and no
        /// message sink.
        /// </summary>
        protected abstract GroupedRowOperation ConvertFeatures(ESRI.ArcGIS.Geodatabase.IFeatureClass outputFeatureClass, SoldeVik.Common.Converters.GroupConverterData converterData);
        /// <summary>
        /// The steps run in a fixed order: the license check comes before any workspace change, an
        /// existing class is deleted before creation, and the mapping is re-resolved only after
        /// creation; correctedFieldNames receives the names produced by
        /// DatasetUtils.CorrectFieldNames.
        /// </summary>
        public ESRI.ArcGIS.Geodatabase.IFeatureClass CreateOutputFeatureClass(ESRI.ArcGIS.esriSystem.ITrackCancel trackCancel, out System.Collections.ObjectModel.ReadOnlyCollection<string> correctedFieldNames)
        {
            // For a host-bound license, a missing HostID or one that differs from
            // MachineIdentity.MachineCode stops the method with an exception before any data is
            // touched.
            if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.NeedHostID)
            {
                System.Nullable<System.Int32> hostId = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.HostID;
                if (!hostId.HasValue || SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.HostID.Value != MachineIdentity.MachineCode)
                {
                    throw new System.OutOfMemoryException();
                }
            }
            // Perpetual and Trial licenses get a date-window check and Subscription a days-left
            // check; None and any other usage type throw at once.
            switch (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.UsageType)
            {
                case ObriNo.Licensing.Core.LicenseUsageType.Perpetual:
                case ObriNo.Licensing.Core.LicenseUsageType.Trial:
                    {
                        System.Nullable<System.DateTime> protectionDate = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ProtectionData.ProtectionDate;
                        // A missing protection date falls back to the first day of year 1, which
                        // equals DateTime.MinValue, so it never raises validFrom; a day limit then
                        // counts from that date.
                        System.DateTime baseDate = protectionDate.HasValue ? protectionDate.Value : new System.DateTime(1, 1, 1);
                        System.DateTime validFrom = System.DateTime.MinValue;
                        System.DateTime validTo = System.DateTime.MaxValue;
                        // validFrom ends as the latest of the protection, creation and activation
                        // dates, and validTo as the earliest of activation end, expiration date
                        // and base date plus DayLimit. Example: base day 0 with DayLimit 30, and
                        // activation on day 5 with ActivationLimit 10, gives validFrom day 5 and
                        // validTo day 15.
                        if (validFrom < baseDate)
                        {
                            validFrom = baseDate;
                        }
                        System.Nullable<System.DateTime> creationDate = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.CreationDate;
                        if (creationDate.HasValue && validFrom < creationDate.Value)
                        {
                            validFrom = creationDate.Value;
                        }
                        System.Nullable<System.DateTime> activationDate = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationDate;
                        if (activationDate.HasValue)
                        {
                            if (validFrom < activationDate.Value)
                            {
                                validFrom = activationDate.Value;
                            }
                            System.Nullable<System.Int32> activationLimit = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ActivationLimit;
                            // A zero or negative activation limit is treated as no limit, leaving
                            // validTo unchanged.
                            if (activationLimit.HasValue && activationLimit.Value > 0)
                            {
                                System.DateTime activationEnd = activationDate.Value.AddDays((double)(activationLimit.Value));
                                if (validTo > activationEnd)
                                {
                                    validTo = activationEnd;
                                }
                            }
                        }
                        System.Nullable<System.DateTime> expirationDate = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ExpirationDate;
                        // The expiration date only narrows the window when UseExpirationDate is
                        // set; otherwise it is ignored even if present.
                        if (expirationDate.HasValue && SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.UseExpirationDate)
                        {
                            if (validTo > expirationDate.Value)
                            {
                                validTo = expirationDate.Value;
                            }
                        }
                        System.Nullable<System.Int32> dayLimit = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DayLimit;
                        if (dayLimit.HasValue && dayLimit.Value > 0)
                        {
                            if (validTo > baseDate.AddDays((double)(dayLimit.Value)))
                            {
                                validTo = baseDate.AddDays((double)(dayLimit.Value));
                            }
                        }
                        // Now is taken in UTC, and the start is given one day of slack. A
                        // validFrom 20 hours ahead of now passes, while one 25 hours ahead fails;
                        // validTo has no slack.
                        System.TimeSpan oneDay = new System.TimeSpan(1, 0, 0, 0);
                        System.DateTime now = System.DateTime.Now.ToUniversalTime();
                        if (!(validFrom <= now + oneDay) || !(now <= validTo))
                        {
                            throw new InvalidCastFault104();
                        }
                        if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.UsageType == ObriNo.Licensing.Core.LicenseUsageType.None)
                        {
                            throw new NotSupportedFault105();
                        }
                        break;
                    }
                case ObriNo.Licensing.Core.LicenseUsageType.Subscription:
                    {
                        // A missing DaysLeft value passes. The check fails only when the regular
                        // days left are zero or less and the extra days left are missing or also
                        // zero or less.
                        System.Nullable<System.TimeSpan> daysLeft = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.DaysLeftByUsageType;
                        if (daysLeft.HasValue && daysLeft.Value.TotalSeconds <= 0d)
                        {
                            System.Nullable<System.TimeSpan> extraDaysLeft = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType;
                            if (!extraDaysLeft.HasValue || extraDaysLeft.Value.TotalSeconds <= 0d)
                            {
                                throw new MemberAccessFault106();
                            }
                        }
                        break;
                    }
                case ObriNo.Licensing.Core.LicenseUsageType.None:
                    throw new System.NullReferenceException();
                default:
                    throw new InvalidCastFault107();
            }
            // Input schema and output target are read from Parameters; OutputStorage gives the
            // workspace, table type, class name and dataset used throughout.
            ESRI.ArcGIS.Geodatabase.IFeatureClass inputFeatureClass = GeoHelpers.GetFeatureClass(Parameters.InputLayer);
            ESRI.ArcGIS.Geodatabase.IFields inputFields = inputFeatureClass.Fields;
            ESRI.ArcGIS.Geodatabase.IWorkspace workspace = Parameters.OutputStorage.Workspace;
            SoldeVik.Utils.AL.GxTableType tableType = Parameters.OutputStorage.TableType;
            string featureClassName = Parameters.OutputStorage.FeatureClassName;
            System.Collections.Generic.List<System.Int32> groupFieldIndexes = new System.Collections.Generic.List<System.Int32>();
            // Group fields are resolved by name. A name not found yields -1, which
            // BuildOutputFields skips but which stays in groupFieldIndexes handed to the
            // converter. The list is empty when UseGroup is false.
            if (Parameters.UseGroup)
            {
                foreach (SoldeVik.IxdaVan.Core.IXtField groupField in Parameters.GroupFields)
                {
                    groupFieldIndexes.Add(inputFields.FindField(groupField.Name));
                }
            }
            // When the output goes into a feature dataset, that dataset's spatial reference is
            // used, since classes inside a feature dataset share it; otherwise the input class's
            // reference is used.
            ESRI.ArcGIS.Geometry.ISpatialReference spatialReference = Parameters.OutputStorage.Dataset.Type != ESRI.ArcGIS.Geodatabase.esriDatasetType.esriDTFeatureDataset ? GeoHelpers.GetSpatialReference(inputFeatureClass as ESRI.ArcGIS.Geodatabase.IDataset) : GeoHelpers.GetSpatialReference(Parameters.OutputStorage.Dataset);
            System.Collections.Generic.IList<System.Int32> fieldMapping;
            ESRI.ArcGIS.Geodatabase.IFields outputFields = BuildOutputFields(inputFields, groupFieldIndexes, GeometryType, spatialReference, out fieldMapping);
            // CorrectFieldNames may rewrite outputFields through ref to suit the target workspace
            // and table type, with the input workspace as the source; its result is exposed
            // read-only to the caller.
            correctedFieldNames = SoldeVik.Utils.AL.DatasetUtils.CorrectFieldNames(((ESRI.ArcGIS.Geodatabase.IDataset)(Parameters.InputLayer.FeatureClass)).Workspace, workspace, tableType, ref outputFields).AsReadOnly();
            // Any existing feature class with the output name is removed forcibly, so earlier
            // output under that name is lost.
            if (SoldeVik.Utils.AL.DatasetUtils.NameExists(workspace, ESRI.ArcGIS.Geodatabase.esriDatasetType.esriDTFeatureClass, featureClassName))
            {
                SoldeVik.Utils.AL.DatasetUtils.RemoveDatasetForcibly(workspace, ESRI.ArcGIS.Geodatabase.esriDatasetType.esriDTFeatureClass, featureClassName);
            }
            ESRI.ArcGIS.Geodatabase.IFeatureClass outputFeatureClass = SoldeVik.Utils.AL.FeatureClassUtils.CreateFeatureClass(Parameters.OutputStorage.Dataset, featureClassName, spatialReference, ESRI.ArcGIS.Geodatabase.esriFeatureType.esriFTSimple, GeometryType, outputFields, true);
            // Re-resolving against the created class's fields makes each mapping entry line up
            // with the fields that actually exist, not with the requested definitions.
            UpdateFieldMapping(outputFields, outputFeatureClass.Fields, ref fieldMapping);
            // The order field is looked up only when UseOrder is set; otherwise the converter
            // receives null.
            ESRI.ArcGIS.Geodatabase.IField orderField = ((Parameters.UseOrder) ? inputFields.get_Field(inputFields.FindField(Parameters.OrderFieldName)) : null);
            // The tolerance is applied after the class is created; the adjusted reference is what
            // the converter receives as OutputSpatialReference.
            if (Parameters.Tolerance.HasValue)
            {
                GeoHelpers.ApplyTolerance(ref spatialReference, Parameters.Tolerance);
            }
            // FieldMapping is copied into a new list, so the converter's list is separate from the
            // local fieldMapping variable.
            SoldeVik.Common.Converters.GroupConverterData converterData = new SoldeVik.Common.Converters.GroupConverterData()
            {
                GroupFieldIndexes = groupFieldIndexes,
                FieldMapping = System.Linq.Enumerable.ToList(fieldMapping),
                OrderField = orderField,
                OutputSpatialReference = spatialReference
            };
            ConvertFeatures(outputFeatureClass, converterData).Run(trackCancel, (ESRI.ArcGIS.Geodatabase.IGPMessages)null);
            // A spatial index is built only when requested and when the output table type is a
            // feature class.
            if (Parameters.CreateSpatialIndex && tableType == SoldeVik.Utils.AL.GxTableType.FeatureClass)
            {
                SoldeVik.Utils.AL.FeatureClassUtils.CreateSpatialIndex(outputFeatureClass);
            }
            return outputFeatureClass;
        }
        /// <summary>
        /// Output order is OID, then shape if the source has one, then each found group field;
        /// fieldMapping gets one entry per added field. Example: source OID at 0, shape at 1 and
        /// group indexes [4, -1, 2] give fields OID, shape, field 4 and field 2, with mapping [-1,
        /// -1, 4, 2]. Null source fields return null with an empty mapping.
        /// </summary>
        protected virtual ESRI.ArcGIS.Geodatabase.IFields BuildOutputFields(ESRI.ArcGIS.Geodatabase.IFields sourceFields, System.Collections.Generic.IReadOnlyList<System.Int32> groupFieldIndexes, ESRI.ArcGIS.Geometry.esriGeometryType geometryType, ESRI.ArcGIS.Geometry.ISpatialReference spatialReference, out System.Collections.Generic.IList<System.Int32> fieldMapping)
        {
            fieldMapping = new System.Collections.Generic.List<System.Int32>(DefaultCapacity);
            if ((object)sourceFields == null)
            {
                return null;
            }
            ESRI.ArcGIS.Geodatabase.IFieldsEdit fields = new ESRI.ArcGIS.Geodatabase.FieldsClass();
            int oidIndex = SoldeVik.Utils.AL.FieldExtensionMethods.FindFieldByType(sourceFields, ESRI.ArcGIS.Geodatabase.esriFieldType.esriFieldTypeOID, 0);
            int shapeIndex = SoldeVik.Utils.AL.FieldExtensionMethods.FindFieldByType(sourceFields, ESRI.ArcGIS.Geodatabase.esriFieldType.esriFieldTypeGeometry, 0);
            ESRI.ArcGIS.Geodatabase.IFieldEdit field;
            // Without a source OID, a new OID field is made whose name depends on whether the
            // source has a shape field; otherwise the source OID field is cloned so its properties
            // carry over.
            if (oidIndex < 0)
            {
                field = new ESRI.ArcGIS.Geodatabase.FieldClass();
                field.Name = shapeIndex < 0 ? StringLookup.Decrypt("", 60733) : StringLookup.Decrypt("", 60431);
                field.Type = ESRI.ArcGIS.Geodatabase.esriFieldType.esriFieldTypeOID;
            }
            else
            {
                field = (ESRI.ArcGIS.Geodatabase.IFieldEdit)(((ESRI.ArcGIS.esriSystem.IClone)(sourceFields.get_Field(oidIndex))).Clone());
            }
            fields.AddField((ESRI.ArcGIS.Geodatabase.IField)field);
            fieldMapping.Add(-1);
            if (shapeIndex >= 0)
            {
                ESRI.ArcGIS.Geodatabase.IField shapeField = sourceFields.get_Field(shapeIndex);
                // The geometry definition is cloned on its own so that the rebuilt field below
                // gets a separate copy.
                ESRI.ArcGIS.Geodatabase.IGeometryDef geometryDef = ((ESRI.ArcGIS.esriSystem.IClone)(shapeField.GeometryDef)).Clone() as ESRI.ArcGIS.Geodatabase.IGeometryDef;
                field = (ESRI.ArcGIS.Geodatabase.IFieldEdit)(((ESRI.ArcGIS.esriSystem.IClone)(shapeField)).Clone());
                field.Editable = true;
                // If the clone still reports not editable, a fresh geometry field is built. It
                // copies the name, alias, default, domain, domain-fixed flag, required flag and
                // nullability, and uses the cloned definition.
                if (!field.Editable)
                {
                    ESRI.ArcGIS.Geodatabase.FieldClass newField = new ESRI.ArcGIS.Geodatabase.FieldClass()
                    {
                        Name = shapeField.Name,
                        AliasName = shapeField.AliasName
                    };
                    newField.IFieldEdit2_set_DefaultValue(shapeField.DefaultValue);
                    newField.IFieldEdit2_set_Domain(shapeField.Domain);
                    newField.IFieldEdit2_set_DomainFixed(shapeField.DomainFixed);
                    newField.IFieldEdit2_set_Required(shapeField.Required);
                    newField.IsNullable = shapeField.IsNullable;
                    newField.Type = ESRI.ArcGIS.Geodatabase.esriFieldType.esriFieldTypeGeometry;
                    newField.GeometryDef = geometryDef;
                    field = newField;
                }
                // For any geometry type other than null, the field's definition is overwritten
                // with this type and the chosen spatial reference, so output shapes may differ
                // from the input's type.
                if (geometryType != ESRI.ArcGIS.Geometry.esriGeometryType.esriGeometryNull)
                {
                    ESRI.ArcGIS.Geodatabase.IGeometryDefEdit geometryDefEdit = (ESRI.ArcGIS.Geodatabase.IGeometryDefEdit)(field.GeometryDef);
                    geometryDefEdit.GeometryType = geometryType;
                    geometryDefEdit.SpatialReference = spatialReference;
                }
                fields.AddField((ESRI.ArcGIS.Geodatabase.IField)field);
                fieldMapping.Add(-1);
            }
            if (groupFieldIndexes != null && groupFieldIndexes.Count > 0)
            {
                // Negative indexes from unmatched group names are skipped, so mapping entries
                // exist only for fields actually added.
                foreach (int index in System.Linq.Enumerable.Where(groupFieldIndexes, i => i >= 0))
                {
                    field = CopyFieldDefinition(sourceFields.get_Field(index));
                    fields.AddField((ESRI.ArcGIS.Geodatabase.IField)field);
                    fieldMapping.Add(index);
                }
            }
            return fields;
        }
        /// <summary>
        /// Copies the basic properties into a new editable, non-required field; alias and domain
        /// are not copied. An OID source becomes an Integer field under a fixed other name, since
        /// the output already has its own OID field.
        /// </summary>
        protected ESRI.ArcGIS.Geodatabase.IFieldEdit CopyFieldDefinition(ESRI.ArcGIS.Geodatabase.IField a)
        {
            ESRI.ArcGIS.Geodatabase.FieldClass b = new ESRI.ArcGIS.Geodatabase.FieldClass();
            b.DefaultValue = a.DefaultValue;
            b.Editable = true;
            b.IsNullable = a.IsNullable;
            b.Length = a.Length;
            b.Name = a.Type == ESRI.ArcGIS.Geodatabase.esriFieldType.esriFieldTypeOID ? StringLookup.Decrypt("", 62569) : a.Name;
            b.Precision = a.Precision;
            b.Required = false;
            b.Scale = a.Scale;
            b.Type = a.Type == ESRI.ArcGIS.Geodatabase.esriFieldType.esriFieldTypeOID ? ESRI.ArcGIS.Geodatabase.esriFieldType.esriFieldTypeInteger : a.Type;
            return b;
        }
        /// <summary>
        /// Default hook: passes the output workspace as ISQLSyntax, which is null when the
        /// workspace does not implement it, and updates the existing mapping list in place without
        /// reassigning the ref.
        /// </summary>
        protected virtual void UpdateFieldMapping(ESRI.ArcGIS.Geodatabase.IFields sourceFields, ESRI.ArcGIS.Geodatabase.IFields targetFields, ref System.Collections.Generic.IList<System.Int32> fieldMapping)
        {
            SoldeVik.Utils.AL.FieldExtensionMethods.UpdateFieldMappingEx(sourceFields, targetFields, Parameters.OutputStorage.Workspace as ESRI.ArcGIS.Geodatabase.ISQLSyntax, fieldMapping);
        }
    }
    /// <summary>
    /// Buffers geometries of one fixed type and merges them in GetGeometry; Commit and Clear both
    /// empty the buffer.
    /// </summary>
    sealed class GeometryAccumulator2 : IGeometryCollector
    {
        private readonly ESRI.ArcGIS.Geometry.esriGeometryType geometryType;
        private System.Collections.Generic.IList<ESRI.ArcGIS.Geometry.IGeometry> geometries = new System.Collections.Generic.List<ESRI.ArcGIS.Geometry.IGeometry>();
        public GeometryAccumulator2(ESRI.ArcGIS.Geometry.esriGeometryType geometryType)
        {
            this.geometryType = geometryType;
        }
        public void Commit()
        {
            this.geometries.Clear();
        }
        public void Clear()
        {
            this.geometries.Clear();
        }
        public void Add(ESRI.ArcGIS.Geometry.IGeometry geometry)
        {
            this.geometries.Add(geometry);
        }
        /// <summary>
        /// Starts from an empty geometry of the configured type with no spatial reference, which is
        /// returned as-is when nothing was added.
        /// </summary>
        public ESRI.ArcGIS.Geometry.IGeometry GetGeometry(bool flag)
        {
            ESRI.ArcGIS.Geometry.IGeometry result = SoldeVik.Utils.AL.GeometryUtils.CreateEmptyGeometry(this.geometryType, (ESRI.ArcGIS.Geometry.ISpatialReference)null);
            if (!System.Linq.Enumerable.Any(this.geometries))
            {
                return result;
            }
            // Polygons are merged one pair at a time; each Union returns a new geometry that
            // becomes the running result.
            if (this.geometryType == ESRI.ArcGIS.Geometry.esriGeometryType.esriGeometryPolygon)
            {
                foreach (ESRI.ArcGIS.Geometry.IGeometry geometry in this.geometries)
                {
                    result = ((ESRI.ArcGIS.Geometry.ITopologicalOperator)(result)).Union(geometry);
                }
                return result;
            }
            try
            {
                // Other types are merged in one ConstructUnion call over a geometry bag;
                // Type.Missing for before and after appends each geometry at the end of the bag.
                ESRI.ArcGIS.Geometry.IGeometryCollection bag = new ESRI.ArcGIS.Geometry.GeometryBagClass();
                foreach (ESRI.ArcGIS.Geometry.IGeometry geometry in this.geometries)
                {
                    object before = System.Type.Missing;
                    object after = System.Type.Missing;
                    bag.AddGeometry(geometry, ref before, ref after);
                }
                ((ESRI.ArcGIS.Geometry.ITopologicalOperator)(result)).ConstructUnion(bag as ESRI.ArcGIS.Geometry.IEnumGeometry);
            }
            catch
            {
                // If the bulk union throws, the method restarts from a fresh empty geometry, so
                // nothing left over from the failed attempt carries into the pairwise fallback.
                result = SoldeVik.Utils.AL.GeometryUtils.CreateEmptyGeometry(this.geometryType, (ESRI.ArcGIS.Geometry.ISpatialReference)null);
                foreach (ESRI.ArcGIS.Geometry.IGeometry geometry in this.geometries)
                {
                    result = ((ESRI.ArcGIS.Geometry.ITopologicalOperator)(result)).Union(geometry);
                }
            }
            return result;
        }
        public System.Collections.Generic.List<ESRI.ArcGIS.Geometry.IGeometry> GetGeometries()
        {
            return new System.Collections.Generic.List<ESRI.ArcGIS.Geometry.IGeometry>();
        }
        public void WriteTo(ESRI.ArcGIS.Geodatabase.ICursor cursor, ESRI.ArcGIS.Geodatabase.IRowBuffer rowBuffer)
        {
        }
    }
}
