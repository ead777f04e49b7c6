/*
 * Gathers the settings for building an output table from an input table. These are the copy
 * options, output location, name and alias, the fields and their descriptors, dataset type,
 * configuration keyword and spatial reference, plus a checked list of sort fields. The sort list
 * depends on the input table: assigning a different InputTable clears it, so set InputTable before
 * SetFieldSortOrders. OutputStorage is untyped; OutputFeatureDataset and OutputWorkspace read it
 * as a feature dataset or a workspace. FieldDescriptor pairs an output field with its
 * FieldMetaInfo.
 */
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Common.Converters;
using SoldeVik.Utils.AL;
using SoldeVik.Utils.Configurator.Configs;

namespace SoldeVik.IxdaVan.Tools.ModifyTable
{
    public class ModifyTableParameters
    {
        #region Private Fields

        private ITable _table;

        private bool _copySubtypes;
        private bool _copyCvds;
        private bool _copyAttachments;
        private bool _useSelectedItems;
        private bool _appendItemsToOutputTable;
        private bool _createSpatialIndex;

        private object _outputStorage;
        private string _tableName;
        private string _outputDatasetAlias = string.Empty;

        private IFields _outputFields;
        private FieldDescriptor[] _fieldDescriptors;

        /// <summary>
        /// Defaults to a feature class, so a plain table output has to set DatasetType explicitly.
        /// </summary>
        private esriDatasetType _outputDatasetType = esriDatasetType.esriDTFeatureClass;

        /// <summary>
        /// Readonly, so only its contents change. GetFieldSortOrders hands out this same instance.
        /// </summary>
        private readonly List<FieldOrderInfo> _fieldSorts = new List<FieldOrderInfo>();
        private string _configKw = string.Empty;

        private bool _addToMap;
        private GxTableType _storageType;
        private ISpatialReference _spatialReference;

        #endregion

        #region Public Properties

        public ITable InputTable
        {
            get => _table;

            set
            {
                // Assigning the same table again keeps the existing sort orders. Only a different
                // reference clears them.
                if(_table == value)
                {
                    return;
                }

                _table = value;
                // The stored sort fields were checked against the previous table's fields, so they
                // no longer apply.
                _fieldSorts.Clear();
            }
        }

        public bool CopySubtypes
        {
            get => _copySubtypes;

            set => _copySubtypes = value;
        }

        public bool CopyDomains
        {
            get => _copyCvds;

            set => _copyCvds = value;
        }

        public bool CopyAttachments
        {
            get => _copyAttachments;

            set => _copyAttachments = value;
        }

        public bool UseSelectedItems
        {
            get => _useSelectedItems;

            set => _useSelectedItems = value;
        }

        public bool AppendItems
        {
            get => _appendItemsToOutputTable;
            set => _appendItemsToOutputTable = value;
        }

        public bool CreateSpatialIndex
        {
            get => _createSpatialIndex;
            set => _createSpatialIndex = value;
        }

        public object OutputStorage
        {
            get => _outputStorage;
            set => _outputStorage = value;
        }

        public string OutputDatasetName
        {
            get => _tableName;
            set => _tableName = value;
        }

        public string OutputDatasetAlias
        {
            get => _outputDatasetAlias;
            set => _outputDatasetAlias = value;
        }

        public IFields Fields
        {
            get => _outputFields;
            set => _outputFields = value;
        }

        public FieldDescriptor[] FieldDescriptors
        {
            get => _fieldDescriptors;
            set => _fieldDescriptors = value;
        }

        public esriDatasetType DatasetType
        {
            get => _outputDatasetType;
            set => _outputDatasetType = value;
        }

        public string ConfigurationKeyword
        {
            get => _configKw;
            set => _configKw = value;
        }

        public bool AddToMap
        {
            get => _addToMap;
            set => _addToMap = value;
        }

        public GxTableType OutputStorageType
        {
            get => _storageType;
            set => _storageType = value;
        }

        public ISpatialReference OutputSpatialReference
        {
            get => _spatialReference;
            set => _spatialReference = value;
        }

        #endregion

        #region Public Properties (readonly)

        /// <summary>
        /// Null when the storage is a workspace or any other object.
        /// </summary>
        public IFeatureDataset OutputFeatureDataset => _outputStorage as IFeatureDataset;

        /// <summary>
        /// A feature dataset gives its workspace. Otherwise the storage itself is used if it is a
        /// workspace, and the result is null if it is neither.
        /// </summary>
        public IWorkspace OutputWorkspace
        {
            get
            {
                var fds = OutputFeatureDataset;
                return fds != null
                           ? fds.Workspace
                           : _outputStorage as IWorkspace;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Replaces the sort list, keeping input order. It skips empty names, orders other than
        /// Ascending or Descending, names not found in InputTable, non-sortable fields, and
        /// case-insensitive repeats, so the first occurrence wins. For example, ("Name",
        /// Ascending), ("NAME", Descending) keeps only Name ascending. A null InputTable skips
        /// every entry.
        /// </summary>
        public void SetFieldSortOrders(IEnumerable<KeyValuePair<string, SortOrder>> fieldSortOrders)
        {
            if(fieldSortOrders == null)
            {
                throw new ArgumentNullException("fieldSortOrders");
            }

            _fieldSorts.Clear();
            // Names are compared case-insensitively, so "Name" and "NAME" count as one field.
            var added = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            foreach(var fieldSortPair in fieldSortOrders)
            {
                if(string.IsNullOrEmpty(fieldSortPair.Key) ||
                    (fieldSortPair.Value != SortOrder.Ascending && fieldSortPair.Value != SortOrder.Descending))
                {
                    continue;
                }

                // A null InputTable yields -1, so the entry is skipped before the Fields access
                // below.
                var fieldIdx = InputTable?.FindField(fieldSortPair.Key) ?? -1;
                if(fieldIdx < 0 || !IsSortableField(InputTable.Fields.Field[fieldIdx]) || added.Contains(fieldSortPair.Key))
                {
                    continue;
                }

                // The name is stored as the caller spelled it, not as the table spells it.
                _fieldSorts.Add(new FieldOrderInfo
                {
                    FieldName = fieldSortPair.Key,
                    SortOrder = fieldSortPair.Value
                });

                added.Add(fieldSortPair.Key);
            }
        }

        /// <summary>
        /// Returns the live list, not a copy, so callers' changes affect these parameters.
        /// </summary>
        public IList<FieldOrderInfo> GetFieldSortOrders()
        {
            return _fieldSorts;
        }

        public void ClearFieldSortOrders()
        {
            _fieldSorts.Clear();
        }

        internal static bool IsSortableField(IField field)
        {
            // A null field is not sortable. Otherwise the IsSortable extension decides.
            return field != null && field.IsSortable();
        }

        #endregion
    }

    /// <summary>
    /// Pairs an output field with the meta info that ApplyToField writes into it.
    /// </summary>
    public class FieldDescriptor
    {
        private IField _field;
        private FieldMetaInfo _metaInfo;

        public IField Field
        {
            get => _field;
            set => _field = value;
        }

        public FieldMetaInfo MetaInfo
        {
            get => _metaInfo;
            set => _metaInfo = value;
        }
    }
}
