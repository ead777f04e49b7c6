/*
 * Copies the rows of an ArcGIS attribute table (a feature layer or a standalone table) into a
 * newly created table or feature class, after first checking that the current license is valid.
 * The constructor takes an ExportOptions and snapshots its field sort orders. CreateOutputTable
 * resolves the output workspace and drops any same-named dataset. It then builds the output
 * fields, adding optional id and order fields, creates the dataset, maps its fields, and usually
 * runs FieldOrderedCursorTool to fill it. CreateOutputTable also records the final order field
 * name in instance state, so that value only exists after a call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SoldeVik.Common.Converters;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Tools.SortFeatures;
using ObriNo.Licensing.Core;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.esriSystem;
using TimeLimitedLicense = SoldeVik.Common.Licensing.License.TimeLimitedLicense;

namespace IxdaVan
{
    internal sealed class FeatureTableWriter
    {
        /// <summary>
        /// Options must not be null. FieldOrder is never null, because ExportOptions creates it in
        /// its own constructor and its setter is private.
        /// </summary>
        public FeatureTableWriter(ExportOptions options)
        {
            this.options = options;
            // The sort orders are copied into a list once, here, so later changes to
            // options.FieldOrder do not affect an existing writer.
            this.fieldOrders = this.options.FieldOrder.GetFieldSortOrders().ToList<FieldOrderInfo>();
        }

        private ESRI.ArcGIS.Geodatabase.IWorkspace Workspace
        {
            get
            {
                // OutputWorkspace must be either a workspace or a feature dataset, and a feature
                // dataset is resolved to the workspace that contains it. Any other object makes
                // the cast throw InvalidCastException. A null value passes the cast and then fails
                // on the .Workspace access.
                return (this.options.OutputWorkspace is ESRI.ArcGIS.Geodatabase.IWorkspace) ? ((ESRI.ArcGIS.Geodatabase.IWorkspace)this.options.OutputWorkspace) : ((ESRI.ArcGIS.Geodatabase.IFeatureDataset)this.options.OutputWorkspace).Workspace;
            }
        }

        /// <summary>
        /// Checks the license, then replaces any existing dataset of the same name with a new one
        /// and returns it. Depending on the options, the returned dataset may be left empty or
        /// filled with copied rows. Cancellation is reported through trackCancel.
        /// </summary>
        public ESRI.ArcGIS.Geodatabase.ITable CreateOutputTable(ESRI.ArcGIS.esriSystem.ITrackCancel trackCancel)
        {
            // When the license is bound to a host, a missing host ID or one that differs from this
            // machine's code stops the export before anything is written.
            if (TimeLimitedLicense.Lic.NeedHostID)
            {
                int? hostID = TimeLimitedLicense.Lic.HostID;
                if (hostID == null || hostID.Value != MachineIdentity.MachineCode)
                {
                    throw new NotImplFault076();
                }
            }
            switch (TimeLimitedLicense.Lic.UsageType)
            {
                case LicenseUsageType.Perpetual:
                case LicenseUsageType.Trial:
                    {
                        DateTime? storedProtectionDate = TimeLimitedLicense.Lic.ProtectionData.ProtectionDate;
                        // With no stored protection date, year 1 is used. Then validFrom is not
                        // raised at step 52, but any positive DayLimit makes validTo fall in year
                        // 1, and the check at 98 fails.
                        DateTime protectionDate = (storedProtectionDate != null) ? storedProtectionDate.Value : new DateTime(1, 1, 1);
                        // The valid window starts as wide as possible. Each known start date
                        // (protection, creation, activation) can only move validFrom later. Each
                        // limit (activation limit, expiration, day limit) can only move validTo
                        // earlier, so the strictest bound wins.
                        DateTime validFrom = DateTime.MinValue;
                        DateTime validTo = DateTime.MaxValue;
                        if (validFrom < protectionDate)
                        {
                            validFrom = protectionDate;
                        }
                        if (TimeLimitedLicense.Lic.CreationDate != null)
                        {
                            if (validFrom < TimeLimitedLicense.Lic.CreationDate.Value)
                            {
                                validFrom = TimeLimitedLicense.Lic.CreationDate.Value;
                            }
                        }
                        if (TimeLimitedLicense.Lic.ActivationDate != null)
                        {
                            if (validFrom < TimeLimitedLicense.Lic.ActivationDate.Value)
                            {
                                validFrom = TimeLimitedLicense.Lic.ActivationDate.Value;
                            }
                            int? activationLimit = TimeLimitedLicense.Lic.ActivationLimit;
                            if (activationLimit != null && activationLimit.Value > 0)
                            {
                                // Example: activation at day A with ActivationLimit 30 caps
                                // validTo at A + 30 days, unless a later step lowers it further. A
                                // zero or null limit adds no cap.
                                if (validTo > TimeLimitedLicense.Lic.ActivationDate.Value.AddDays((double)TimeLimitedLicense.Lic.ActivationLimit.Value))
                                {
                                    validTo = TimeLimitedLicense.Lic.ActivationDate.Value.AddDays((double)TimeLimitedLicense.Lic.ActivationLimit.Value);
                                }
                            }
                        }
                        if (TimeLimitedLicense.Lic.ExpirationDate != null)
                        {
                            // An expiration date is only applied when UseExpirationDate is set. A
                            // stored date alone is ignored.
                            if (TimeLimitedLicense.Lic.UseExpirationDate)
                            {
                                if (validTo > TimeLimitedLicense.Lic.ExpirationDate.Value)
                                {
                                    validTo = TimeLimitedLicense.Lic.ExpirationDate.Value;
                                }
                            }
                        }
                        int? dayLimit = TimeLimitedLicense.Lic.DayLimit;
                        if (dayLimit != null && dayLimit.Value > 0)
                        {
                            if (validTo > protectionDate.AddDays((double)TimeLimitedLicense.Lic.DayLimit.Value))
                            {
                                validTo = protectionDate.AddDays((double)TimeLimitedLicense.Lic.DayLimit.Value);
                            }
                        }
                        // The one-day tolerance only widens the start of the window. Example: a
                        // validFrom 12 hours ahead of now still passes, but 25 hours ahead fails.
                        // The end of the window has no tolerance.
                        TimeSpan tolerance = new TimeSpan(1, 0, 0, 0);
                        DateTime utcNow = DateTime.Now.ToUniversalTime();
                        if (validFrom > utcNow + tolerance || utcNow > validTo)
                        {
                            throw new MemberAccessException();
                        }
                        if (TimeLimitedLicense.Lic.UsageType == LicenseUsageType.None)
                        {
                            throw new InvalidCastFault077();
                        }
                        break;
                    }
                case LicenseUsageType.Subscription:
                    {
                        TimeSpan? daysLeft = TimeLimitedLicense.Lic.DaysLeftByUsageType;
                        // A null DaysLeft passes. Only a known value of zero or less needs
                        // positive extra days to go on.
                        if (daysLeft != null && daysLeft.Value.TotalSeconds <= 0.0)
                        {
                            TimeSpan? extraDaysLeft = TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType;
                            if (extraDaysLeft == null || extraDaysLeft.Value.TotalSeconds <= 0.0)
                            {
                                throw new InvalidOpFault078();
                            }
                        }
                        break;
                    }
                case LicenseUsageType.None:
                    {
                        throw new SysFault079();
                    }
                // Any usage type other than the three handled above stops the export.
                default:
                    {
                        throw new OutOfMemoryException();
                    }
            }
            // The helper is disposed in the finally block, so it is released whether the export
            // returns early, completes or throws.
            SoldeVik.Common.Converters.TrackCancelHelper trackCancelHelper = new SoldeVik.Common.Converters.TrackCancelHelper(trackCancel);
            try
            {
                ESRI.ArcGIS.Carto.IAttributeTable attributeTable = this.options.AttributeTable;
                ESRI.ArcGIS.Carto.IFeatureLayer featureLayer = attributeTable as ESRI.ArcGIS.Carto.IFeatureLayer;
                ESRI.ArcGIS.Geodatabase.IWorkspace workspace = this.Workspace;
                string tableName = SoldeVik.Utils.AL.DatasetUtils.CorrectDatasetName(workspace, this.options.DatasetName, true);
                // The dataset type follows the input: a feature layer produces a feature class and
                // anything else a plain table. The same type is used to look up and remove an
                // existing dataset, so an existing dataset of the other type with this name is not
                // removed here.
                ESRI.ArcGIS.Geodatabase.esriDatasetType datasetType = (featureLayer != null) ? ESRI.ArcGIS.Geodatabase.esriDatasetType.esriDTFeatureClass : ESRI.ArcGIS.Geodatabase.esriDatasetType.esriDTTable;
                bool nameExists = SoldeVik.Utils.AL.DatasetUtils.NameExists(workspace, datasetType, tableName);
                if (nameExists)
                {
                    SoldeVik.Utils.AL.DatasetUtils.RemoveDatasetForcibly(workspace, datasetType, tableName);
                }
                SoldeVik.Utils.AL.GxTableType gxTableType = SoldeVik.Utils.AL.TableUtils.DetectGxTableType((ESRI.ArcGIS.Geodatabase.IDataset)workspace);
                ESRI.ArcGIS.Geometry.esriGeometryType shapeType = (featureLayer != null) ? SoldeVik.Utils.AL.LayerUtils.GetShapeType(featureLayer) : ESRI.ArcGIS.Geometry.esriGeometryType.esriGeometryNull;
                // The source fields are taken in unqualified form before cloning. This list is
                // also used at 158 to look up the source OID field.
                ESRI.ArcGIS.Geodatabase.IFields unqualifiedFields = SoldeVik.Utils.AL.FieldExtensionMethods.GetUnqualifiedFields(attributeTable.AttributeTable);
                List<int> fieldsToInclude = new List<int>();
                // fieldsToInclude starts empty and is passed to CloneFields. It is later handed to
                // UpdateFieldMappingEx and to the cursor tool as CopyFieldIndexes, so every index
                // in it refers to the unqualified source fields.
                IFields fields = SoldeVik.Utils.AL.FieldExtensionMethods.CloneFields(unqualifiedFields, gxTableType, shapeType, fieldsToInclude);
                SoldeVik.Utils.AL.FieldExtensionMethods.UpdateAliases(fields, attributeTable as ESRI.ArcGIS.Carto.ILayerFields);
                // Every cloned field is marked editable before the optional id and order fields
                // are appended.
                foreach (ESRI.ArcGIS.Geodatabase.IField field in SoldeVik.Utils.AL.FieldExtensionMethods.AsEnumerable(fields))
                {
                    ((ESRI.ArcGIS.Geodatabase.IFieldEdit)(object)field).Editable = true;
                }
                bool hasIdField = !string.IsNullOrEmpty(this.options.IdFieldName);
                if (hasIdField)
                {
                    // The new id field is appended after the cloned fields. The index of the
                    // source OID field found by FindFieldByType is added to fieldsToInclude at the
                    // same time.
                    ESRI.ArcGIS.Geodatabase.IField idField = SoldeVik.Utils.AL.FieldExtensionMethods.CreateIdField(this.options.IdFieldName);
                    ((ESRI.ArcGIS.Geodatabase.IFieldsEdit)(object)fields).AddField(idField);
                    fieldsToInclude.Add(SoldeVik.Utils.AL.FieldExtensionMethods.FindFieldByType(unqualifiedFields, ESRI.ArcGIS.Geodatabase.esriFieldType.esriFieldTypeOID, 0));
                }
                // The order field must be added before CorrectFields runs, so that it goes through
                // the same workspace correction as the other fields.
                int orderFieldIndex = this.AddOrderField(fields, this.options.OrderFieldName);
                SoldeVik.Utils.AL.DatasetUtils.CorrectFields(workspace, ref fields);
                // The name is read from the corrected field set rather than from the options, so
                // the FindField lookup at 185 uses the name as it stands after CorrectFields. An
                // index of -1 leaves orderFieldName null.
                this.orderFieldName = ((orderFieldIndex < 0) ? null : fields.get_Field(orderFieldIndex).Name);
                ESRI.ArcGIS.Geodatabase.ITable table = null;
                if (featureLayer != null)
                {
                    // A feature class takes its spatial reference from the input layer, which must
                    // therefore also be an IGeoDataset, together with the shape type detected at
                    // 144.
                    table = (ESRI.ArcGIS.Geodatabase.ITable)SoldeVik.Utils.AL.FeatureClassUtils.CreateFeatureClass(this.options.OutputWorkspace, tableName, ((ESRI.ArcGIS.Geodatabase.IGeoDataset)attributeTable).SpatialReference, ESRI.ArcGIS.Geodatabase.esriFeatureType.esriFTSimple, shapeType, fields, true);
                }
                else
                {
                    table = SoldeVik.Utils.AL.TableUtils.CreateTable(workspace, tableName, fields, "");
                }
                // The field mapping is built between the prepared field set and the fields the new
                // dataset actually has. If the workspace does not implement ISQLSyntax, the `as`
                // cast passes null.
                SoldeVik.Utils.AL.FieldExtensionMethods.UpdateFieldMappingEx(fields, table.Fields, workspace as ESRI.ArcGIS.Geodatabase.ISQLSyntax, fieldsToInclude);
                // When UseExistingOutput is set and OutputRecords is AllRecords, the new dataset
                // is returned without any rows copied. In all other cases the cursor tool runs,
                // and OutputEnabled then carries the UseExistingOutput flag.
                bool skipCopy = this.options.UseExistingOutput && this.options.OutputRecords == OutputRecordsOption.AllRecords;
                if (skipCopy)
                {
                    return table;
                }
                // Both tolerances stay 0 for standalone tables. For feature layers, the XY
                // tolerance is SourceUnitScale in SourceUnits converted against the layer's
                // spatial reference, while OutputScale is passed through unchanged as the Z
                // tolerance.
                double xyTolerance = 0.0;
                double zTolerance = 0.0;
                if (featureLayer != null)
                {
                    xyTolerance = SoldeVik.Utils.AL.UnitConverter.ConvertUnits(this.options.SourceUnitScale, this.options.SourceUnits, ((ESRI.ArcGIS.Geodatabase.IGeoDataset)attributeTable).SpatialReference);
                    zTolerance = this.options.OutputScale;
                }
                // -1 tells the cursor tool that there is no grouping field, which happens whenever
                // no order field was added.
                int groupingFieldIndex = (string.IsNullOrEmpty(this.orderFieldName) ? -1 : table.FindField(this.orderFieldName));
                FieldOrderedCursorTool.ProcessingSettings settings = new FieldOrderedCursorTool.ProcessingSettings();
                settings.UseSelection = this.options.ExportSelectedOnly;
                settings.OutputTable = table;
                settings.FieldNames = this.options.SelectedFieldNames;
                settings.FieldOrderList = this.fieldOrders;
                settings.CopyFieldIndexes = fieldsToInclude;
                settings.GroupingIndexField = groupingFieldIndex;
                settings.OutputEnabled = this.options.UseExistingOutput;
                settings.GroupingMode = this.options.GroupingIndex;
                settings.OutputRecordsMode = this.options.OutputRecords;
                settings.XYTolerance = xyTolerance;
                settings.ZTolerance = zTolerance;
                // RetainInputFields is passed as CompareMAware and IgnoreErrors as CompareZAware,
                // so changing either option changes those comparison flags.
                settings.CompareMAware = this.options.RetainInputFields;
                settings.CompareZAware = this.options.IgnoreErrors;
                new FieldOrderedCursorTool(attributeTable, settings).Run(trackCancel, null);
                return table;
            }
            finally
            {
                if (trackCancelHelper != null)
                {
                    ((IDisposable)trackCancelHelper).Dispose();
                }
            }
        }

        /// <summary>
        /// Returns -1 and leaves the fields unchanged when fieldName is null or empty. Otherwise it
        /// appends an integer field whose name and alias are both fieldName. Example: with 5
        /// existing fields, the new field is at index 5, which is FieldCount - 1 after the add.
        /// </summary>
        private int AddOrderField(ESRI.ArcGIS.Geodatabase.IFields fields, string fieldName)
        {
            bool isEmpty = string.IsNullOrEmpty(fieldName);
            int result;
            if (!isEmpty)
            {
                ((ESRI.ArcGIS.Geodatabase.IFieldsEdit)(object)fields).AddField(new ESRI.ArcGIS.Geodatabase.FieldClass
                {
                    Name = fieldName,
                    AliasName = fieldName,
                    Type = ESRI.ArcGIS.Geodatabase.esriFieldType.esriFieldTypeInteger,
                    Editable = true
                });
                result = fields.FieldCount - 1;
            }
            else
            {
                result = -1;
            }

            return result;
        }

        private readonly List<FieldOrderInfo> fieldOrders;

        /// <summary>
        /// Is set in the constructor and never replaced, but the object itself is shared with the
        /// caller.
        /// </summary>
        private ExportOptions options;

        /// <summary>
        /// Is written by CreateOutputTable and stays null until the first call, or when no order
        /// field name was given.
        /// </summary>
        private string orderFieldName;

        /// <summary>
        /// Is a mutable settings bag with no validation. CreateOutputTable reads it when it runs,
        /// so changes made before that call take effect, except for FieldOrder, which the writer
        /// copies in its constructor.
        /// </summary>
        public sealed class ExportOptions
        {
            /// <summary>
            /// If this object is also an IFeatureLayer, the output becomes a feature class, and the
            /// object must then also be an IGeoDataset and an ILayerFields source for aliases.
            /// </summary>
            public ESRI.ArcGIS.Carto.IAttributeTable AttributeTable
            {
                get
                {
                    return this.attributeTable;
                }
                set
                {
                    this.attributeTable = value;
                }
            }

            public bool ExportSelectedOnly
            {
                get
                {
                    return this.exportSelectedOnly;
                }
                set
                {
                    this.exportSelectedOnly = value;
                }
            }

            public string DatasetName
            {
                get
                {
                    return this.datasetName;
                }
                set
                {
                    this.datasetName = value;
                }
            }

            /// <summary>
            /// Must be an IWorkspace or an IFeatureDataset, as the Workspace property requires. It
            /// is passed unchanged to feature class creation.
            /// </summary>
            public object OutputWorkspace
            {
                get
                {
                    return this.outputWorkspace;
                }
                set
                {
                    this.outputWorkspace = value;
                }
            }

            public OutputRecordsOption OutputRecords
            {
                get
                {
                    return this.outputRecords;
                }
                set
                {
                    this.outputRecords = value;
                }
            }

            public IEnumerable<string> SelectedFieldNames
            {
                get
                {
                    return this.selectedFieldNames;
                }
                set
                {
                    this.selectedFieldNames = value;
                }
            }

            public FieldOrderHolder FieldOrder
            {
                get
                {
                    return this.fieldOrder;
                }
                private set
                {
                    this.fieldOrder = value;
                }
            }

            public bool UseExistingOutput
            {
                get
                {
                    return this.useExistingOutput;
                }
                set
                {
                    this.useExistingOutput = value;
                }
            }

            /// <summary>
            /// Null or empty means that no order field is added and that no grouping field is
            /// passed to the cursor tool.
            /// </summary>
            public string OrderFieldName
            {
                get
                {
                    return this.orderFieldName;
                }
                set
                {
                    this.orderFieldName = value;
                }
            }

            public GroupingIndexType GroupingIndex
            {
                get
                {
                    return this.groupingIndex;
                }
                set
                {
                    this.groupingIndex = value;
                }
            }

            /// <summary>
            /// Null or empty means that no id field is added.
            /// </summary>
            public string IdFieldName
            {
                get
                {
                    return this.idFieldName;
                }
                set
                {
                    this.idFieldName = value;
                }
            }

            public double SourceUnitScale
            {
                get
                {
                    return this.sourceUnitScale;
                }
                set
                {
                    this.sourceUnitScale = value;
                }
            }

            public ESRI.ArcGIS.esriSystem.esriUnits SourceUnits
            {
                get
                {
                    return this.sourceUnits;
                }
                set
                {
                    this.sourceUnits = value;
                }
            }

            /// <summary>
            /// Is used directly as the Z tolerance for feature layer exports and is ignored for
            /// tables.
            /// </summary>
            public double OutputScale
            {
                get
                {
                    return this.outputScale;
                }
                set
                {
                    this.outputScale = value;
                }
            }

            public bool RetainInputFields
            {
                get
                {
                    return this.retainInputFields;
                }
                set
                {
                    this.retainInputFields = value;
                }
            }

            public bool IgnoreErrors
            {
                get
                {
                    return this.ignoreErrors;
                }
                set
                {
                    this.ignoreErrors = value;
                }
            }

            public ExportOptions()
            {
                this.FieldOrder = new FieldOrderHolder();
            }

            private ESRI.ArcGIS.Carto.IAttributeTable attributeTable;

            private bool exportSelectedOnly;

            private string datasetName;

            private object outputWorkspace;

            private OutputRecordsOption outputRecords;

            private IEnumerable<string> selectedFieldNames;

            private FieldOrderHolder fieldOrder;

            private bool useExistingOutput;

            private string orderFieldName;

            private GroupingIndexType groupingIndex;

            private string idFieldName;

            private double sourceUnitScale;

            private ESRI.ArcGIS.esriSystem.esriUnits sourceUnits;

            private double outputScale;

            private bool retainInputFields;

            private bool ignoreErrors;
        }
    }
}
