using System.Collections.Generic;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace SoldeVik.Common.Converters
{
    /// <summary>
    /// Settings for grouping, ordering and field mapping used by a group conversion.
    /// </summary>
    public class GroupConverterData
    {
        /// <summary>
        /// Contains the list of the field index used to group the data.
        /// </summary>
        private List<int> _groupFieldIndexes;

        /// <summary>
        /// Contains the field used to order the grouped data.
        /// </summary>
        private IField _orderField;

        /// <summary>
        /// Hold the mapping between output fields and input fields.
        /// </summary>
        private List<int> _fieldMapping;

        /// <summary>
        /// Holds the spatial reference of the output.
        /// </summary>
        private ISpatialReference _outputSpatialReference;

        /// <summary>
        /// Gets or sets the list of the field index used to group the data.
        /// </summary>
        /// <value>The group field indexes.</value>
        public List<int> GroupFieldIndexes
        {
            get
            {
                return this._groupFieldIndexes;
            }
            set
            {
                this._groupFieldIndexes = value;
            }
        }

        /// <summary>
        /// Gets or sets the field used to order the grouped data.
        /// </summary>
        /// <value>The order field.</value>
        public IField OrderField
        {
            get
            {
                return this._orderField;
            }
            set
            {
                this._orderField = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether [use order].
        /// </summary>
        /// <value><c>true</c> if [use order]; otherwise, <c>false</c>.</value>
        public bool UseOrder
        {
            // Ordering is enabled whenever an order field is set. No separate flag exists.
            get
            {
                return this.OrderField != null;
            }
        }

        /// <summary>
        /// Gets or sets the field mapping.
        /// </summary>
        /// <value>The field mapping.</value>
        public List<int> FieldMapping
        {
            get
            {
                return this._fieldMapping;
            }
            set
            {
                this._fieldMapping = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether [use group].
        /// </summary>
        /// <value><c>true</c> if [use group]; otherwise, <c>false</c>.</value>
        public bool UseGroup
        {
            get
            {
                // Depends only on FieldMapping. GroupFieldIndexes is not consulted here, and a
                // null or empty mapping gives false.
                return this.FieldMapping != null && this.FieldMapping.Count > 0;
            }
        }

        /// <summary>
        /// Gets or sets the output spatial reference.
        /// </summary>
        /// <value>The output spatial reference.</value>
        public ISpatialReference OutputSpatialReference
        {
            get
            {
                return this._outputSpatialReference;
            }
            set
            {
                this._outputSpatialReference = value;
            }
        }
    }
}
