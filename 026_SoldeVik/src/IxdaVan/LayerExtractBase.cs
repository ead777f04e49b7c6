/*
 * Builds the output schema for extracting one layer into an output workspace, and creates the
 * domains, feature datasets and table names that the output needs there. BuildOutputFields walks
 * the layer's table and puts together the output field set. It fills three caller-owned lists:
 * per-field source indexes, per-field ConversionInfo entries, and the name changes made by
 * validation. Domains and feature datasets are cached in caller-supplied dictionaries keyed by
 * source object and workspace, so a caller that reuses one dictionary across layers gets each item
 * copied only once. Name validation and table naming may show dialogs unless
 * Model.SilentExtraction is set. A "No" or cancel there throws UserCancelException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Common;
using SoldeVik.Common.Converters;
using SoldeVik.Utils.AL;

namespace IxdaVan
{
    internal abstract class LayerExtractBase
    {
        /// <summary>
        /// The layer being extracted; it is protected and not readonly, so subclasses can read or
        /// replace it.
        /// </summary>
        protected ILayer sourceLayer;
        private readonly IApplication _application;

        private readonly BriteTra.ExtractMap.ExtractMapModel _extractModel;
        private readonly IWorkspace _outputWorkspace;
        private readonly ITrackCancel _trackCancel;

        /// <summary>
        /// Implemented by subclasses to produce the output layer; on failure they report through
        /// error, and featuresWorkspace returns the workspace that holds the output features.
        /// </summary>
        public abstract ILayer ResolveOutputTarget(out String error, out IWorkspace featuresWorkspace);
        protected LayerExtractBase(ILayer layer, BriteTra.ExtractMap.ExtractMapModel extractModel, IApplication application, IWorkspace outputWorkspace, ITrackCancel trackCancel)
        {
            sourceLayer = layer;
            _extractModel = extractModel;
            _application = application;
            _outputWorkspace = outputWorkspace;
            _trackCancel = trackCancel;

        }

        protected IApplication Application => _application;
        protected BriteTra.ExtractMap.ExtractMapModel Model => _extractModel;

        protected IWorkspace Workspace => _outputWorkspace;

        protected ITrackCancel Cancellation => _trackCancel;

        /// <summary>
        /// Entries 0 and 1 of the output are always the object-id field and the first geometry
        /// field. They are followed by the kept attribute fields, each numeric-like field with a
        /// coded domain being preceded by a copy of its code field. After the OID and shape
        /// entries, fieldsIndexes and conversionInfos grow in step with the output fields. Returns
        /// null when the layer has no table or fields.
        /// </summary>
        protected IFields BuildOutputFields(ILayer layer, List<ConversionInfo> conversionInfos, List<int> fieldsIndexes,
            List<BriteTra.ExtractMap.FieldCorrection> fieldCorrections, IDictionary<DomainWorkspaceKey, IDomain> processedDomains)
        {
            int maxNumFields;
            ITable table = GetLayerTable(layer);
            if (table == null)
                return null;
            IWorkspace inputWorkspace = (((IFeatureLayer)layer).FeatureClass as IDataset).Workspace;

            // The lists are caller-owned and reused between calls, so they are emptied before any
            // early exit below could leave stale entries.
            conversionInfos.Clear();
            fieldsIndexes.Clear();
            fieldCorrections.Clear();

            IFields fields = table.Fields;
            if (fields == null)
                return null;

            IFieldsEdit outputFields = new FieldsClass();
            // add OID field
            IFieldEdit field;
            // Without an OID field a new one named OBJECTID is created and its source index is
            // recorded as -1, so nothing is read from the source for it.
            int oidIndex = table.HasOID ? fields.FindField(table.OIDFieldName) : -1;
            if (oidIndex == -1)
            {
                field = new FieldClass();
                field.Type = esriFieldType.esriFieldTypeOID;
                field.Name = "OBJECTID";
            }
            else
            {
                field = FieldExtensions.CreateEditableCopy(fields.get_Field(oidIndex), -1);
            }
            fieldsIndexes.Add(oidIndex);
            conversionInfos.Add(new ConversionInfo());
            outputFields.AddField(field);

            esriGeometryType gtype = esriGeometryType.esriGeometryNull;

            // Only the first geometry field is carried over; a layer without one cannot be
            // extracted.
            int shapeIndex = FieldExtensionMethods.FindFieldByType(fields, esriFieldType.esriFieldTypeGeometry, 0);
            if (shapeIndex == -1)
                throw new Exception(BriteTra.Resources.Resource.ShapeFieldNotFound);

            IField sourceField = ArcGisExtensions.CloneObject<IField>(fields.get_Field(shapeIndex));
            // When projecting, the output geometry definition gets a clone of the output spatial
            // reference, so the model's object is not shared with the new field.
            if (Model.IsProjectOutputData)
            {
                var spRef = ArcGisExtensions.CloneObject<ISpatialReference>(Model.OutputSpatialReference);
                GeometryUtils.CloneAndProject<IEnvelope>(((IGeoDataset)layer).Extent, spRef);
                ((IGeometryDefEdit)sourceField.GeometryDef).SpatialReference = spRef;
            }
            gtype = sourceField.GeometryDef.GeometryType;

            fieldsIndexes.Add(shapeIndex);
            conversionInfos.Add(new ConversionInfo { Index = shapeIndex });
            outputFields.AddField(sourceField);

            // The cap is checked against fieldsIndexes.Count, which already includes the OID, the
            // shape and any added code fields. A local geodatabase gets a lower cap that depends
            // on the geometry type.
            maxNumFields = 1024;
            if (Model.OutputFormat == GxTableType.LocalGdb)
            {
                switch (gtype)
                {
                    case esriGeometryType.esriGeometryPolyline:
                        maxNumFields = 251;
                        break;
                    case esriGeometryType.esriGeometryPolygon:
                        maxNumFields = 250;
                        break;
                    default:
                        maxNumFields = 252;
                        break;
                }
            }

            IWorkspaceDomains workspaceDomians = Workspace as IWorkspaceDomains;

            ISubtypes subtypes = table as ISubtypes;
            bool hasSubtypes = false;
            int subtypeFieldIndex = -1;
            Dictionary<int, string> subtypeCodes = null;

            // Subtype codes are only needed to size description columns, so they are collected
            // only when descriptions are written.
            if (Model.WriteDomainDescription)
            {
                hasSubtypes = subtypes != null && subtypes.HasSubtype;

                if (hasSubtypes)
                {
                    subtypeFieldIndex = subtypes.SubtypeFieldIndex;
                    subtypeCodes = new Dictionary<int, string>();
                    foreach (KeyValuePair<int, string> subtypeCode in EnumerateSubtypes(subtypes))
                    {
                        subtypeCodes.Add(subtypeCode.Key, subtypeCode.Value);
                    }
                }
            }


            int count = fields.FieldCount;
            for (int i = 0; i < count; i++)
            {
                var fld = fields.get_Field(i);

                // OID and geometry fields were already added above and are skipped here.
                if (fld != null && fld.Type != esriFieldType.esriFieldTypeOID && fld.Type != esriFieldType.esriFieldTypeGeometry)
                {
                    if (fieldsIndexes.Count >= maxNumFields)
                        break;
                    // For geodatabase outputs, fields whose names fail the local-geodatabase name
                    // check are dropped rather than renamed.
                    if ((Model.OutputFormat == GxTableType.LocalGdb || Model.OutputFormat == GxTableType.EsriGeodatabase) && !FieldExtensionMethods.IsLocalGdbFieldNameValid(fld.Name))
                        continue;

                    IField outField = ArcGisExtensions.CloneObject<IField>(fld);

                    // Shapefiles cannot hold domains: GUIDs become strings and blob, raster,
                    // global-id and XML fields are dropped. Other formats get the field's domain
                    // copied into the output workspace.
                    if (Model.OutputFormat == GxTableType.Shapefile)
                    {
                        if (fld.Type == esriFieldType.esriFieldTypeGUID)
                        {

                            IFieldEdit outField1 = outField as IFieldEdit;
                            if (outField1 != null)
                                outField1.Type = esriFieldType.esriFieldTypeString;
                        }
                        else if (fld.Type == esriFieldType.esriFieldTypeBlob || fld.Type == esriFieldType.esriFieldTypeRaster ||
                                 fld.Type == esriFieldType.esriFieldTypeGlobalID || fld.Type == esriFieldType.esriFieldTypeXML)
                            continue;
                    }
                    else
                    {
                        if (fld.Domain != null)
                        {
                            IDomain fromDomain = GetOrCopyDomain(inputWorkspace, workspaceDomians, fld.Domain, processedDomains);
                            if (fromDomain != null)
                                ((IFieldEdit)outField).Domain = fromDomain;
                        }
                    }

                    ConversionInfo conversionInfo = new ConversionInfo { Index = i };

                    // The description column must fit the longest description. With subtypes, the
                    // width is the longest over each subtype's coded domain for this field, and
                    // the subtype field itself uses the longest subtype name. Example:
                    // descriptions "Paved" and "Gravel road" give 11.
                    if (Model.WriteDomainDescription && IsNumericField(fld))
                    {
                        IDomain subtypeOriginalDomain = null;
                        int outputFieldLength = 0;
                        if (hasSubtypes)
                        {
                            foreach (int subtypeCode in subtypeCodes.Keys)
                            {
                                ICodedValueDomain subtypeCodedDomain = subtypes.get_Domain(subtypeCode, fld.Name) as ICodedValueDomain;
                                int subtypeOutputFieldLength = GetDomainMaxLength(subtypeCodedDomain);
                                if (subtypeCodedDomain == null && i == subtypeFieldIndex)
                                {
                                    subtypeOutputFieldLength = subtypeCodes[subtypeCode].Length;
                                }
                                if (subtypeOutputFieldLength > outputFieldLength)
                                    outputFieldLength = subtypeOutputFieldLength;
                            }
                        }
                        else
                        {
                            subtypeOriginalDomain = fld.Domain;
                            outputFieldLength = GetDomainMaxLength(subtypeOriginalDomain as ICodedValueDomain);
                        }

                        // A positive length means there are descriptions to write. The unchanged
                        // code field is added first, and then the field itself is turned into a
                        // string column named with a trailing underscore. Example: ROAD with width
                        // 11 gives ROAD and ROAD_ (string, 11).
                        if (outputFieldLength > 0)
                        {
                            fieldsIndexes.Add(i);

                            // Only the code copy of the subtype field is flagged to write
                            // descriptions; other code copies carry the raw value.
                            conversionInfos.Add(new ConversionInfo { Index = i, WriteDomainDescription = i == subtypeFieldIndex });

                            IField codeField = ArcGisExtensions.CloneObject<IField>(outField);
                            outputFields.AddField(ArcGisExtensions.CloneObject<IField>(codeField));

                            // For shapefiles the width is doubled, so 11 becomes 22.
                            if (Model.OutputFormat == GxTableType.Shapefile)
                                outputFieldLength *= 2;

                            var field11 = outField as IFieldEdit;
                            if (field11 != null)
                            {
                                field11.Type = esriFieldType.esriFieldTypeString;
                                field11.Length = outputFieldLength;
                                field11.AliasName = fld.AliasName + "_";
                                field11.Name = fld.Name + "_";
                                field11.Domain = null;
                            }
                            conversionInfo.WriteDomainDescription = true;
                        }
                    }
                    // Every kept field ends up here, whether or not a code copy was added before
                    // it.
                    fieldsIndexes.Add(i);
                    conversionInfos.Add(conversionInfo);
                    outputFields.AddField(outField);
                }
            }

            // Fields of joined tables carry the table name as a prefix
            if (Model.OutputFormat == GxTableType.Shapefile)
            {
                // Shapefile output of a layer with a join has its table-name prefixes removed from
                // field names.
                if (layer is IFeatureLayerDefinition layerDef)
                {
                    if (layerDef.RelationshipClass != null)
                        FieldExtensions.StripFieldPrefixes((IFields)outputFields);
                }
            }

            // Validation may rename fields but keeps their positions, so the indexes recorded so
            // far still line up.
            IFields outputFields2 = ApplyFieldNameCorrections((IFields)outputFields, layer.Name, out IList<int> fieldErrorsFoudn);

            // Any output field beyond those already indexed is matched back to the source by name,
            // with -1 when no source field has that name.
            int num = fieldsIndexes.Count;
            int count2 = outputFields2.FieldCount;
            for (; num < count2; ++num)
            {
                var field1 = outputFields2.get_Field(num);

                int index = -1;
                if (field1 != null)
                    index = fields.FindField(field1.Name);
                fieldsIndexes.Add(index);
            }

            // Each validation error index is read in both field sets to record the name before and
            // after correction.
            fieldCorrections.AddRange(fieldErrorsFoudn.Select(fieldIdx => new BriteTra.ExtractMap.FieldCorrection
            {
                OldFieldName = outputFields.get_Field(fieldIdx).Name,
                NewFieldName = outputFields2.get_Field(fieldIdx).Name
            }).ToList());

            return outputFields2;
        }

        /// <summary>
        /// Works on a clone, so the passed fields keep their original names for the before/after
        /// report. The loop validates the clone against the output workspace. It returns the
        /// validated fields when silent or when nothing needs correcting. Otherwise it shows a
        /// dialog with the suggested names, writes the user's names into the clone and validates
        /// again. fieldErrorsFoudn holds only the error indexes of the first pass.
        /// </summary>
        protected IFields ApplyFieldNameCorrections(IFields fields, String tableName, out IList<int> fieldErrorsFoudn)
        {
            IFields outFields = ArcGisExtensions.CloneObject<IFields>(fields);
            fieldErrorsFoudn = new List<int>();

            var count = 0;
            while (true)
            {
                BriteTra.ExtractMap.SelectOutputFieldNames newNames = null;
                // A fresh dialog is built on each pass and owned by the application window, so it
                // stays in front of the host.
                if (!Model.SilentExtraction)
                {
                    newNames = new BriteTra.ExtractMap.SelectOutputFieldNames(string.Format(BriteTra.Resources.Resource.FieldErrorsFound, tableName));
                    if (Application != null)
                        new System.Windows.Interop.WindowInteropHelper(newNames).Owner = new IntPtr(Application.hWnd);
                }

                if (!FieldExtensions.ValidateFields(Workspace, outFields, out IEnumFieldError fieldsErrors, out IFields validFields))
                {
                    IFieldError fieldError;
                    while ((fieldError = fieldsErrors.Next()) != null)
                    {
                        if (count == 0)
                        {
                            fieldErrorsFoudn.Add(fieldError.FieldIndex);
                        }
                        if (newNames != null)
                        {
                            // The old name comes from the unmodified input and the suggestion from
                            // the validated set, both at the error's index.
                            newNames.FieldsToCorrect.Add(new BriteTra.ExtractMap.FieldCorrection
                            {
                                OldFieldName = fields.get_Field(fieldError.FieldIndex).Name,
                                NewFieldName = validFields.get_Field(fieldError.FieldIndex).Name
                            });
                        }
                    }
                }

                // In silent mode the workspace's own suggested names are accepted without asking.
                if (Model.SilentExtraction || newNames.FieldsToCorrect.Count <= 0)
                    return validFields;

                bool? dialogResult = newNames.ShowDialog();
                if (dialogResult != true)
                    throw new UserCancelException();

                // The user's names are applied in the order the errors enumerate, which is the
                // order in which they were added to FieldsToCorrect.
                int i = 0;
                fieldsErrors.Reset();
                IFieldError correctedError;
                while ((correctedError = fieldsErrors.Next()) != null)
                {
                    ((IFieldEdit)outFields.get_Field(correctedError.FieldIndex)).Name = newNames.FieldsToCorrect[i].NewFieldName;
                    i++;
                }

                // Later passes repeat validation with the user's names, but no longer add to the
                // error index list.
                count++;
            }
        }

        /// <summary>
        /// Besides integer and floating types, string and date fields also count, so coded domains
        /// on them get description columns as well.
        /// </summary>
        protected static bool IsNumericField(IField field)
        {
            switch (field.Type)
            {
                case esriFieldType.esriFieldTypeSmallInteger:
                case esriFieldType.esriFieldTypeInteger:
                case esriFieldType.esriFieldTypeSingle:
                case esriFieldType.esriFieldTypeDouble:
                case esriFieldType.esriFieldTypeString:
                case esriFieldType.esriFieldTypeDate:
                    return true;
            }
            return false;
        }

        // A standalone or attribute table
        public static ITable GetLayerTable(ILayer layer)
        {
            // Any exception while reading the table is swallowed and reported as null, the same
            // result as a layer with no table.
            try
            {
                IDisplayTable displayTable = layer as IDisplayTable;
                if (displayTable != null)
                    return displayTable.DisplayTable;
                if (!(layer is IAttributeTable attributeTable3))
                    return null;

                return attributeTable3.AttributeTable;
            }
            catch
            {
            }
            return null;
        }

        // Returns the copy of a domain in the output workspace, copying it on first use.
        protected static IDomain GetOrCopyDomain(IWorkspace fromWorkspace, IWorkspaceDomains toWorkspaceDomains, IDomain domain, IDictionary<DomainWorkspaceKey, IDomain> processedDomains)
        {
            // Keying on both domain and source workspace keeps same-named domains from different
            // sources apart, and copies each source domain once per output.
            var key = new DomainWorkspaceKey(domain, fromWorkspace);
            if (!processedDomains.TryGetValue(key, out IDomain result))
            {
                result = CopyDomainUnderUniqueName(toWorkspaceDomains, domain);
                processedDomains[key] = result;
            }
            return result;
        }

        // Adds a copy of the domain, numbering its name until the workspace accepts it.
        protected static IDomain CopyDomainUnderUniqueName(IWorkspaceDomains toWorkspaceDomains, IDomain domain)
        {
            // The clone is added under the names Name, Name2, Name3 … up to Name99. Any exception
            // from AddDomain counts as a rejected name. If every name fails, the clone is returned
            // without having been added.
            IDomain cloneDomain = ((IClone)domain).Clone() as IDomain;

            for (int i = 1; i < 100; i++)
            {
                try
                {
                    cloneDomain.Name = domain.Name + (i != 1 ? i.ToString() : string.Empty);
                    toWorkspaceDomains.AddDomain(cloneDomain);
                    return cloneDomain;
                }
                catch
                {
                    continue;
                }
            }

            return cloneDomain;
        }

        /// <summary>
        /// Lazily yields (code, name) pairs until Next returns null; nothing is yielded when there
        /// are no subtypes.
        /// </summary>
        protected static IEnumerable<KeyValuePair<int, string>> EnumerateSubtypes(ISubtypes subtypes)
        {
            if (subtypes != null && subtypes.HasSubtype)
            {
                IEnumSubtype subtypes2 = subtypes.Subtypes;
                subtypes2?.Reset();
                int key = 0;
                string name;
                while ((name = subtypes2?.Next(out key)) != null)
                    yield return new KeyValuePair<int, string>(key, name);
            }
        }

        // Returns the feature dataset created for the source dataset, creating it on first use.
        protected IFeatureDataset GetOrCacheFeatureDataset(IFeatureWorkspace fromWorkspace, IFeatureWorkspace toWorkspace, IFeatureDataset dataset, IDictionary<DatasetWorkspaceKey, IFeatureDataset> processedFeatureDatasets)
        {
            // A null result from CreateUniqueFeatureDataset is cached too, so a failed creation is
            // not retried for the same source dataset.
            var key = new DatasetWorkspaceKey(dataset, fromWorkspace);
            if (!processedFeatureDatasets.TryGetValue(key, out IFeatureDataset result))
            {
                result = this.CreateUniqueFeatureDataset(toWorkspace, dataset);
                processedFeatureDatasets[key] = result;
            }
            return result;
        }

        // Creates a feature dataset under a name not yet used in the workspace
        protected IFeatureDataset CreateUniqueFeatureDataset(IFeatureWorkspace toWorkspace, IFeatureDataset dataset)
        {
            var newDatasetName1 = DatasetUtils.CorrectDatasetName(dataset.Workspace, dataset.Name, true);
            var includedDatasetName = new List<string>();
            IEnumDatasetName datasetNames = ((IWorkspace)toWorkspace).get_DatasetNames(esriDatasetType.esriDTFeatureDataset);

            IDatasetName datasetName;
            while ((datasetName = datasetNames.Next()) != null)
            {
                var name = datasetName.Name;
                // Existing feature datasets whose names start with the corrected name, ignoring
                // case, are the candidates for a clash.
                if (name.ToLower().StartsWith(newDatasetName1.ToLower()))
                    includedDatasetName.Add(name);
            }
            var num = 0;

            // When there are candidates, the new number is one more than the highest suffix found
            // after "name_". That number is appended directly to the name, with no underscore.
            if (includedDatasetName.Count > 0)
            {
                var str1 = newDatasetName1 + "_";
                num = DefinitionQueryHelper.GetMaxNumberSuffix(includedDatasetName, str1) + 1;
            }

            var name1 = newDatasetName1 + (num > 0 ? num.ToString() : string.Empty);

            // The dataset takes the output spatial reference when projecting, and otherwise keeps
            // the source dataset's reference.
            var newDatasetName = Model.IsProjectOutputData ? Model.OutputSpatialReference : ((IGeoDataset)dataset).SpatialReference;

            // A low-precision reference is upgraded only if the target workspace supports high
            // precision.
            if (!SoldeVik.Utils.AL.SpatialReference.IsHighPrecisionSpatialReference(newDatasetName))
            {
                if (WorkspaceExtensions.SupportsHighPrecision(toWorkspace as IWorkspace))
                {
                    newDatasetName = SoldeVik.Utils.AL.SpatialReference.ConvertSpatialReferenceFromLowToHighPrecision(newDatasetName, -1, 0, 0);
                }
            }
            IFeatureDataset newDataset;
            // A failed creation is reported as null rather than thrown.
            try
            {
                newDataset = toWorkspace.CreateFeatureDataset(name1, newDatasetName);
            }
            catch (Exception)
            {
                return null;
            }
            return newDataset;
        }

        protected string MakeUniqueTableName(string name)
        {
            string baseName = name;
            string tableName = name;
            // In a local geodatabase, names longer than 45 characters are cut to 41 before any
            // numbering is added.
            if (Model.OutputFormat == GxTableType.LocalGdb)
            {
                if (baseName.Length > 45)
                {
                    tableName = baseName = baseName.Substring(0, 41);
                }
            }

            int tableNum = 1;
            // The name is numbered until no dataset of any type uses it. Example: if Parcels
            // exists, Parcels_1 is tried, then Parcels_2.
            while (ArcGisExtensions.FindDatasetName(Workspace, tableName, esriDatasetType.esriDTAny) != null)
            {
                if (Model.OutputFormat == GxTableType.LocalGdb)
                {
                    if (baseName.Length > 41)
                    {
                        baseName = baseName.Substring(0, 41);
                    }
                }

                tableName = string.Concat(baseName, "_", tableNum.ToString());
                tableNum++;
            }

            // Shapefile names skip the table-name check.
            if (Model.OutputFormat == GxTableType.Shapefile)
                return tableName;

            if (TableUtils.CheckOutputTableName(tableName, Workspace, out string messageString, out esriTableNameErrorType jeneType))
                return tableName;

            // Unless silent, the user confirms the corrected name; answering No cancels the
            // extraction.
            if (!Model.SilentExtraction && MessageBox.Show(string.Format(BriteTra.Resources.Resource.InvalidOutputTableName, tableName, TableNameErrorMessages.GetTableNameErrorMessage(jeneType), messageString) + Environment.NewLine + Environment.NewLine + BriteTra.Resources.Resource.AcceptChanges,
                BriteTra.Resources.Resource.IxdaVanName, MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
                throw new UserCancelException();

            // The string returned by CheckOutputTableName in messageString becomes the table name.
            tableName = messageString;
            return tableName;
        }

        // Returns the length of the longest code description of the domain
        private int GetDomainMaxLength(ICodedValueDomain domain)
        {
            if (domain == null)
            {
                return 0;
            }
            // Gives the longest description among all coded values. For example, codes named "A"
            // and "North" give 5.
            return Enumerable.Range(0, domain.CodeCount).Max(c => domain.get_Name(c).Length);
        }
    }
}
