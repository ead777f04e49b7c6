/*
 * Builds a new table or feature class holding the rows of an input table copied in a chosen field
 * order, optionally with an added or replacing integer ID field. The constructor copies every
 * setting from a SortFeaturesParameters object. CreateSortedTable checks the license and the
 * parameters, then ExecuteToolProgrammatically deletes any dataset with the same corrected name,
 * clones and adjusts the input fields, creates the output, builds a field mapping and hands the
 * copy to a FeatureSortCopier. The output location may be a feature dataset or a workspace, and
 * ResultWorkspace resolves either one to a workspace.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using ObriNo.Licensing.Core;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.esriSystem;
using SoldeVik.Common;
using SoldeVik.Utils.AL;
using SoldeVik.Common.Converters;
using SoldeVik.IxdaVan.Tools.SortFeatures;
using TimeLimitedLicense = SoldeVik.Common.Licensing.License.TimeLimitedLicense;

namespace IxdaVan
{
    /// <summary>
    /// Settings are fixed at construction; every CreateSortedTable call writes to the same
    /// corrected name and replaces what an earlier call produced.
    /// </summary>
    internal sealed class SortedTableBuilder
    {
        private readonly ITable inputTable;
        private readonly bool useSelectedItems;
        private readonly List<FieldOrderInfo> fieldSortOrders;
        /// <summary>
        /// Expected to be an IFeatureDataset or an IWorkspace; any other object makes
        /// ResultWorkspace null, which CreateSortedTable rejects.
        /// </summary>
        private readonly object outputStorage;
        private readonly string outputName;
        private readonly bool createSpatialIndex;
        /// <summary>
        /// Stays null unless the parameters ask for an ID field; ExecuteToolProgrammatically treats
        /// null as "add no ID field".
        /// </summary>
        private readonly string IDFieldName;
        /// <summary>
        /// Only set when IDFieldName is set, so it is false whenever no ID field is requested.
        /// </summary>
        private readonly bool replaceIDField;

        #region Constructor

        public SortedTableBuilder(SortFeaturesParameters parameters)
        {
            inputTable = parameters.InputTable;
            useSelectedItems = parameters.UseSelectedItems;
            outputStorage = parameters.OutputStorage;
            createSpatialIndex = parameters.CreateSpatialIndex;
            outputName = parameters.OutputDatasetName;
            if (parameters.AddIdField)
            {
                IDFieldName = parameters.IdFieldName;
                replaceIDField = parameters.ReplaceIdField;
            }
            // Materialised into a list so the sort orders are computed once here rather than on
            // each later enumeration.
            fieldSortOrders = parameters.FieldOrderData.GetFieldSortOrders().ToList();
        }

        #endregion

        #region Private properties

        private IFeatureDataset ProvidedFeatureDataset
        {
            get { return outputStorage as IFeatureDataset; }
        }

        /// <summary>
        /// A feature dataset resolves to its containing workspace; otherwise the storage itself is
        /// used if it is a workspace, else the result is null.
        /// </summary>
        private IWorkspace ResultWorkspace
        {
            get
            {
                IFeatureDataset workspaceAsDataset = ProvidedFeatureDataset;
                return workspaceAsDataset != null ? 
                    workspaceAsDataset.Workspace : outputStorage as IWorkspace;
            }
        }

        #endregion

        #region Static methods

        public static bool IsSortableField(IField field)
        {
            if (field == null) throw new ArgumentNullException(nameof(field));
            return IsSortableType(field.Type);
        }

        public static bool IsSortableType(esriFieldType fieldType)
        {
            // Geometry fields count as sortable here, in addition to whatever types
            // FieldExtensionMethods.IsSortable accepts.
            return fieldType == esriFieldType.esriFieldTypeGeometry || FieldExtensionMethods.IsSortable(fieldType);
        }

        #endregion

        #region Execute My Geoprocessor tool programmatically

        /// <summary>
        /// Checks run in this order: license, input table, standalone-table validity, layer
        /// validity, output storage, resolved workspace, output name; the first failure throws and
        /// nothing is created. trackCancel may be null and is passed through to the copier.
        /// </summary>
        public ITable CreateSortedTable(ITrackCancel trackCancel = null)
        {
            ValidateLicense();
            #region Validate input parameters

            if (inputTable == null)
                throw new RequiredParameterNullException(StringLookup.Lookup("", 60992));

            var standaloneTable = inputTable as IStandaloneTable;
            if (standaloneTable != null && !TableChecker.IsTableValid(standaloneTable, true))
                throw new InvalidRequiredParameterException(StringLookup.Lookup("", 60992));

            var featureLayer = inputTable as IFeatureLayer;
            if (featureLayer != null && !LayerChecker.IsFeatureLayerValid(featureLayer, true))
                throw new InvalidRequiredParameterException(StringLookup.Lookup("", 60992));

            if (outputStorage == null)
                throw new RequiredParameterNullException(StringLookup.Lookup("", 63314));

            var resultWorkspace = ResultWorkspace;
            if (resultWorkspace == null)
                throw new InvalidRequiredParameterException(StringLookup.Lookup("", 63314));

            if (outputName == null)
                throw new RequiredParameterNullException(StringLookup.Lookup("", 60382));
            // A name made only of whitespace, such as "  ", is present but invalid, so it gets the
            // invalid-parameter exception rather than the null one.
            if (outputName.Trim().Length == 0)
                throw new InvalidRequiredParameterException(StringLookup.Lookup("", 60382));

            // A feature layer is unwrapped to its feature class and a feature class is used
            // directly; a standalone table yields null and skips the annotation check.
            var inputFeatureClass = inputTable is IFeatureLayer ?
                ((IFeatureLayer)inputTable).FeatureClass : inputTable as IFeatureClass;

            // Annotation feature classes are refused for a shapefile workspace here, before any
            // existing dataset is deleted.
            if (inputFeatureClass != null && inputFeatureClass.FeatureType == esriFeatureType.esriFTAnnotation)
            {
                if (WorkspaceExtensions.IsShapefileWorkspace(resultWorkspace))
                    throw new InvalidRequiredParameterException("", BriteTra.Resources.Resource.SplitLayerByAttributesExecutor_CreateAnnotationInShapefileError);
            }
            #endregion

            return ExecuteToolProgrammatically(trackCancel);
        }

        private ITable ExecuteToolProgrammatically(ITrackCancel trackCancel)
        {
            var currentWorkspace = ResultWorkspace;
            // The trimmed name is adjusted for the target workspace, and this corrected name is
            // used for both removal and creation.
            string correctedName = DatasetUtils.CorrectDatasetName(currentWorkspace, outputName.Trim(), true);
            var inputFeatureClass = inputTable as IFeatureClass;
            // Unlike CreateSortedTable, this fallback unwraps any IDisplayTable to its underlying
            // feature class, which decides whether a feature class or a plain table is produced.
            if (inputFeatureClass == null)
            {
                var displayTable = inputTable as IDisplayTable;
                if (displayTable != null)
                    inputFeatureClass = displayTable.DisplayTable as IFeatureClass;
            }
            var datasetTypeToRemove = 
                inputFeatureClass != null ? esriDatasetType.esriDTFeatureClass : esriDatasetType.esriDTTable;
            // An existing dataset of that name and type is deleted first, so the output replaces
            // it.
            DatasetUtils.RemoveDatasetForcibly(currentWorkspace, datasetTypeToRemove, correctedName);
            var detectedTableType = TableUtils.DetectGxTableType((IDataset)currentWorkspace);
            // Non-spatial input passes esriGeometryNull as the shape type to field cloning.
            var constructionType = inputFeatureClass != null ? inputFeatureClass.ShapeType : esriGeometryType.esriGeometryNull;

            var inTableFields = GetFields(inputTable);
            IList<int> fieldMapping = new List<int>();
            // CloneFields fills fieldMapping while cloning the input fields for the detected table
            // type.
            IFields outFields = FieldExtensionMethods.CloneFields(inTableFields, detectedTableType, constructionType, fieldMapping, null, new int[0]);
            // When the input is a layer, its field aliases are carried onto the cloned fields.
            FieldExtensionMethods.UpdateAliases(outFields, inputTable as ILayerFields);

            string idFieldNameToUse = IDFieldName;
            int idFieldIndex = -1;
            // A null or blank ID name leaves idFieldIndex at -1, and no ID field is added.
            if (idFieldNameToUse != null)
            {
                idFieldNameToUse = IDFieldName.Trim();
                if (idFieldNameToUse.Length > 0)
                {
                    IFieldEdit idField = new FieldClass();
                    idField.AliasName = idFieldNameToUse;
                    idField.Editable = true;
                    idField.IsNullable = true;
                    idField.Name = idFieldNameToUse;
                    idField.Required = false;
                    idField.Type = esriFieldType.esriFieldTypeInteger;
                    int existingIndex = inputTable.FindField(idFieldNameToUse);
                    // An existing field of that name is overwritten in place only when replacing
                    // is requested and that field is neither OID nor geometry; otherwise the ID is
                    // appended, so with 5 output fields it lands at index 5.
                    if (existingIndex >= 0 && replaceIDField
                        && inputTable.Fields.get_Field(existingIndex).Type != esriFieldType.esriFieldTypeOID
                        && inputTable.Fields.get_Field(existingIndex).Type != esriFieldType.esriFieldTypeGeometry)
                    {
                        ((IFieldsEdit)outFields).set_Field(existingIndex, idField);
                        idFieldIndex = existingIndex;
                    }
                    else
                    {
                        ((IFieldsEdit)outFields).AddField(idField);
                        idFieldIndex = outFields.FieldCount - 1;
                    }
                }
            }

            // CorrectFields may rename fields for the workspace, so the ID field's final name is
            // read back by its index and that name is what the copier receives.
            DatasetUtils.CorrectFields(currentWorkspace, ref outFields);
            if (!string.IsNullOrEmpty(idFieldNameToUse) && idFieldIndex >= 0)
            {
                idFieldNameToUse = outFields.get_Field(idFieldIndex).Name;
            }

            ITable createdTable = null;
            IFeatureClass createdFeatureClass = null;
            if (inputFeatureClass != null)
            {
                ISpatialReference spatialReference = ((IGeoDataset)inputFeatureClass).SpatialReference;
                // The output feature class takes the input's spatial reference, feature type and
                // shape type.
                createdFeatureClass = FeatureClassUtils.CreateFeatureClass(outputStorage, correctedName, 
                    spatialReference, inputFeatureClass.FeatureType, inputFeatureClass.ShapeType, outFields, true);
                createdTable = (ITable)createdFeatureClass;
            }
            else
            {
                createdTable = TableUtils.CreateTable(currentWorkspace, correctedName, outFields, "");
            }

            // The mapping is recomputed against the fields the workspace actually created, since
            // they may differ from outFields.
            FieldExtensionMethods.UpdateFieldMapping(outFields, createdTable.Fields, currentWorkspace as ISQLSyntax, ref fieldMapping);
            // The entry for the output's OID field is set to -1, and for feature classes the
            // geometry entry as well, so those output fields take no value through the mapping.
            fieldMapping[FieldExtensionMethods.FindFieldByType(createdTable.Fields, esriFieldType.esriFieldTypeOID, 0)] = -1;
            if (createdFeatureClass != null)
            {
                fieldMapping[FieldExtensionMethods.FindFieldByType(createdTable.Fields, esriFieldType.esriFieldTypeGeometry, 0)] = -1;
            }

            // The copier is given the input, the selection flag, the final ID field name, the
            // output table, the mapping and the sort orders before Run is called.
            var sortTable = new FeatureSortCopier(inputTable as IAttributeTable, useSelectedItems, null)
            {
                IdFieldName = idFieldNameToUse
            };
            ((AttributeTableOutput)sortTable).OutputTable = createdTable;
            sortTable.SelectedOids = (List<int>)fieldMapping;
            sortTable.FieldOrders = fieldSortOrders;
            sortTable.Run(trackCancel, null);
            // No spatial index is built for plain tables or for shapefile workspaces, even when
            // one is requested.
            if (createSpatialIndex && createdFeatureClass != null && !WorkspaceExtensions.IsShapefileWorkspace(currentWorkspace))
            {
                FeatureClassUtils.CreateSpatialIndex(createdFeatureClass);
            }
            return createdTable;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Throws unless the current license matches this machine and the current date falls within
        /// its validity window; each failure cause throws a different exception type.
        /// </summary>
        private static void ValidateLicense()
        {
            // When the license is bound to a host, a missing host ID or one that differs from this
            // machine's code is rejected.
            if (TimeLimitedLicense.Lic.NeedHostID)
            {
                int? hostId = TimeLimitedLicense.Lic.HostID;
                if (!hostId.HasValue || TimeLimitedLicense.Lic.HostID.Value != MachineIdentity.MachineCode)
                    throw new SystemException();
            }

            switch (TimeLimitedLicense.Lic.UsageType)
            {
                case LicenseUsageType.Perpetual:
                case LicenseUsageType.Trial:
                {
                    DateTime protectionDate = TimeLimitedLicense.Lic.ProtectionData.ProtectionDate.HasValue
                        ? TimeLimitedLicense.Lic.ProtectionData.ProtectionDate.Value
                        : new DateTime(1, 1, 1);
                    // The window starts fully open and each known date narrows it: validFrom rises
                    // to the latest of the protection, creation and activation dates, and validTo
                    // falls to the earliest of the activation-limit end, the expiration date and
                    // the day-limit end.
                    DateTime validFrom = DateTime.MinValue;
                    DateTime validTo = DateTime.MaxValue;
                    if (validFrom < protectionDate)
                        validFrom = protectionDate;

                    if (TimeLimitedLicense.Lic.CreationDate.HasValue && validFrom < TimeLimitedLicense.Lic.CreationDate.Value)
                        validFrom = TimeLimitedLicense.Lic.CreationDate.Value;

                    if (TimeLimitedLicense.Lic.ActivationDate.HasValue)
                    {
                        if (validFrom < TimeLimitedLicense.Lic.ActivationDate.Value)
                            validFrom = TimeLimitedLicense.Lic.ActivationDate.Value;
                        if (TimeLimitedLicense.Lic.ActivationLimit.HasValue && TimeLimitedLicense.Lic.ActivationLimit.Value > 0)
                        {
                            // For example, activation on day D with a limit of 30 ends the window
                            // at D plus 30 days.
                            DateTime activationEnd = TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(TimeLimitedLicense.Lic.ActivationLimit.Value);
                            if (validTo > activationEnd)
                                validTo = activationEnd;
                        }
                    }

                    // The expiration date only counts when UseExpirationDate is set.
                    if (TimeLimitedLicense.Lic.ExpirationDate.HasValue && TimeLimitedLicense.Lic.UseExpirationDate
                        && validTo > TimeLimitedLicense.Lic.ExpirationDate.Value)
                    {
                        validTo = TimeLimitedLicense.Lic.ExpirationDate.Value;
                    }

                    // The day limit is counted from the protection date, not from activation.
                    if (TimeLimitedLicense.Lic.DayLimit.HasValue && TimeLimitedLicense.Lic.DayLimit.Value > 0)
                    {
                        DateTime dayLimitEnd = protectionDate.AddDays(TimeLimitedLicense.Lic.DayLimit.Value);
                        if (validTo > dayLimitEnd)
                            validTo = dayLimitEnd;
                    }

                    // The one-day tolerance applies only to the start, so a start up to 24 hours
                    // in the future still passes; the end gets no tolerance.
                    TimeSpan tolerance = new TimeSpan(1, 0, 0, 0);
                    DateTime now = DateTime.Now.ToUniversalTime();
                    if (validFrom > now + tolerance || now > validTo)
                        throw new OutOfMemoryException();
                    // Even inside the window, a usage type equal to the enum's default value is
                    // rejected.
                    if (TimeLimitedLicense.Lic.UsageType == default(LicenseUsageType))
                        throw new InvalidCastException();
                    break;
                }
                case LicenseUsageType.Subscription:
                {
                    // A subscription with no time left passes only if extra days remain; when
                    // DaysLeftByUsageType is null, no check is made.
                    TimeSpan? daysLeft = TimeLimitedLicense.Lic.DaysLeftByUsageType;
                    if (daysLeft.HasValue && daysLeft.Value.TotalSeconds <= 0d)
                    {
                        TimeSpan? extraDaysLeft = TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType;
                        if (!extraDaysLeft.HasValue || extraDaysLeft.Value.TotalSeconds <= 0d)
                            throw new GenericFault142();
                    }
                    break;
                }
                // None, and any usage type not listed above, are rejected.
                case LicenseUsageType.None:
                    throw new OutOfMemoryException();
                default:
                    throw new SysFault143();
            }
        }

        /// <summary>
        /// Returns the table's fields with each name reduced to its bare column part when the
        /// workspace supports SQL syntax, so a qualified name like owner.table.column becomes
        /// column. The fields are cloned first so the input table's own fields are not renamed.
        /// </summary>
        private static IFields GetFields(ITable table)
        {
            var sqlSyntax = ((IDataset)table).Workspace as ISQLSyntax;
            if (sqlSyntax == null)
            {
                return table.Fields;
            }
            var fields = (IFields2)((IClone)table.Fields).Clone();
            foreach (var field in FieldExtensionMethods.AsEnumerable(fields))
            {
                // A name that ParseColumnName cannot handle raises a COMException, which is
                // swallowed, so that field keeps its original name.
                try
                {
                    string owner;
                    string name;
                    string table2;
                    string column;

                    sqlSyntax.ParseColumnName(field.Name, out owner, out name, out table2, out column);
                    ((IFieldEdit)field).Name = column;
                }
                catch (COMException)
                {
                }
            }
            return fields;
        }
        #endregion
    }
}
