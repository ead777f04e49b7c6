/*
 * Holds the settings a sort-features run reads, covering the input table, the output dataset and
 * its storage, the optional ID field, the spatial index and map options, and whether only selected
 * items are used. Nearly every setting is a stored value with no validation. The input table is
 * the exception: changing it resets the field-order data, so field choices made for one table
 * never carry over to another. The field-order holder is created once and cannot be swapped from
 * outside, so callers edit its contents instead.
 */
using SoldeVik.Utils.AL;
using ESRI.ArcGIS.Geodatabase;

namespace SoldeVik.IxdaVan.Tools.SortFeatures
{
    public class SortFeaturesParameters
    {
        public SortFeaturesParameters()
        {
            // The constructor supplies the default holder, so FieldOrderData is never null right
            // after construction.
            FieldOrderData = new DefaultFieldOrderHolder();
        }

        public bool AddOutputToMap
        {
            get
            {
                return _addOutputToMap;
            }
            set
            {
                _addOutputToMap = value;
            }
        }

        public bool CreateSpatialIndex
        {
            get
            {
                return _createSpatialIndex;
            }
            set
            {
                _createSpatialIndex = value;
            }
        }

        public GxTableType OutputStorageType
        {
            get
            {
                return _outputStorageType;
            }
            set
            {
                _outputStorageType = value;
            }
        }

        public bool AddIdField
        {
            get
            {
                return _addIdField;
            }
            set
            {
                _addIdField = value;
            }
        }

        public string IdFieldName
        {
            get
            {
                return _idFieldName;
            }
            set
            {
                _idFieldName = value;
            }
        }

        public bool ReplaceIdField
        {
            get
            {
                return _replaceIdField;
            }
            set
            {
                _replaceIdField = value;
            }
        }

        public string OutputDatasetName
        {
            get
            {
                return _outputDatasetName;
            }
            set
            {
                _outputDatasetName = value;
            }
        }

        public object OutputStorage
        {
            get
            {
                return _outputStorage;
            }
            set
            {
                _outputStorage = value;
            }
        }

        public ITable InputTable
        {
            get
            {
                return _inputTable;
            }
            set
            {
                // Casting both sides to object forces a reference comparison, so assigning the
                // same table instance again keeps the current field-order data.
                if ((object)_inputTable != (object)value)
                {
                    _inputTable = value;
                    // Field order built against the previous table is discarded here, since its
                    // fields may not exist in the new one.
                    FieldOrderData.Clear();
                }
            }
        }

        public bool UseSelectedItems
        {
            get
            {
                return _useSelectedItems;
            }
            set
            {
                _useSelectedItems = value;
            }
        }

        /// <summary>
        /// The setter is private, so outside code changes the holder's contents and never replaces
        /// the instance that the input-table setter clears.
        /// </summary>
        public FieldOrderHolder FieldOrderData
        {
            get
            {
                return _fieldOrderData;
            }
            private set
            {
                _fieldOrderData = value;
            }
        }

        private ESRI.ArcGIS.Geodatabase.ITable _inputTable;

        private bool _addOutputToMap;

        private bool _createSpatialIndex;

        private GxTableType _outputStorageType;

        private bool _addIdField;

        private string _idFieldName;

        private bool _replaceIdField;

        private string _outputDatasetName;

        private object _outputStorage;

        private bool _useSelectedItems;

        private FieldOrderHolder _fieldOrderData;

        /// <summary>
        /// This default holder decides which fields are sortable by passing the field to
        /// SortedTableBuilder.IsSortableField.
        /// </summary>
        private sealed class DefaultFieldOrderHolder : FieldOrderHolder
        {
            public DefaultFieldOrderHolder()
            {
            }

            internal override bool IsSortableField(IField field)
            {
                return global::IxdaVan.SortedTableBuilder.IsSortableField(field);
            }
        }
    }
}
