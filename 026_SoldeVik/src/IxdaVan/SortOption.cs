namespace IxdaVan
{
    using ESRI.ArcGIS.esriSystem;
    using System;
    using System.Linq;
    using SoldeVik.AttributeInfo.Independent.Entities;

    /// <summary>
    /// Data required to persist a sorting option performed on a layer.
    /// Can be used for cloning <see cref="ICloneable"/>.
    /// </summary>
    internal class SortOption : ICloneable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SortOption"/> class.
        /// </summary>
        internal SortOption()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SortOption" /> class.
        /// </summary>
        /// <param name="sortOrder">The sort order.</param>
        /// <param name="sortOrderIndex">Index of the sort order.</param>
        /// <param name="isAscending">if set to <c>true</c> [is ascending].</param>
        /// <param name="fieldName">The field name of the layer.</param>
        internal SortOption(string sortOrder, int sortOrderIndex, bool isAscending, string fieldName)
        {
            this.SortKey = sortOrder;
            this.OrderIndex = sortOrderIndex;
            this.IsAscending = isAscending;
            this.FieldName = fieldName;
        }

        /// <summary>
        /// Sort order enumeration name.
        /// </summary>
        internal string SortKey { get; set; }

        /// <summary>
        /// Gets or sets the index of the sort order.
        /// </summary>
        /// <value>The index of the sort order.</value>
        internal int OrderIndex { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is ascending.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is ascending; otherwise, <c>false</c>.
        /// </value>
        internal bool IsAscending { get; set; }

        /// <summary>
        /// Name of the field to sorton.
        /// </summary>
        internal string FieldName { get; set; }

        /// <summary>
        /// Creates an instance of <see cref="SortOption"/> from <see cref="SortingOption"/>.
        /// </summary>
        /// <param name="sortingOption">The sorting option.</param>
        /// <param name="sortOrderName">Name of the sort order.</param>
        /// <returns></returns>
        internal static SortOption FromSortingOption(SortingOption sortingOption, string sortOrderName)
        {
            return new SortOption(sortOrderName, sortingOption.SortingOrderIndex, sortingOption.IsAscending, sortingOption.FieldName);
        }

        /// <summary>
        /// Static creation of <see cref="SortingOption"/> based on <see cref="SortOption"/> and 
        /// UI safe data of layer represented as <see cref="ColumnInfo"/> in <see cref="AttributeGridPresenter"/>.
        /// </summary>
        /// <param name="persist">The persist.</param>
        /// <param name="layerNodeEntryInfo">The layer node entry information.</param>
        /// <returns>Layer sorting options.</returns>
        internal static SortingOption ToSortingOption(SortOption persist, AttributeGridPresenter layerNodeEntryInfo)
        {
            var columnInfo = layerNodeEntryInfo.Columns.FirstOrDefault(x => x.Name.Equals(persist.FieldName));
            if (columnInfo != null)
            {
                return new SortingOption(persist.OrderIndex, persist.IsAscending, columnInfo);
            }

            return default(SortingOption);
        }

        /// <summary>
        /// Converts to sortingoption.
        /// </summary>
        /// <param name="layerNodeEntryInfo">The layer node entry information.</param>
        /// <returns>Layer sorting options.</returns>
        internal SortingOption ToSortingOption(AttributeGridPresenter layerNodeEntryInfo)
        {
            return ToSortingOption(this, layerNodeEntryInfo);
        }

        #region IPersist Members

        /// <summary>
        /// Reads the specified persist from the stream.
        /// </summary>
        /// <param name="stream">The stream.</param>
        internal void ReadFrom(IVariantStream stream)
        {
            if (Convert.ToInt32(stream.Read()) != 2) return;

            this.SortKey = (string)stream.Read();
            this.OrderIndex = Convert.ToInt32(stream.Read());
            this.IsAscending = Convert.ToBoolean(stream.Read());
            this.FieldName = (string)stream.Read();
        }

        /// <summary>
        /// Writes the specified persist to the stream.
        /// </summary>
        /// <param name="stream">The stream.</param>
        internal void WriteTo(IVariantStream stream)
        {
            stream.Write(2);
            stream.Write(this.SortKey);
            stream.Write(this.OrderIndex);
            stream.Write(this.IsAscending);
            stream.Write(this.FieldName);
        }

        #endregion

        /// <summary>
        /// Creates an instance read from the stream.
        /// </summary>
        /// <param name="v">The v.</param>
        /// <returns></returns>
        internal static SortOption Deserialize(IVariantStream v)
        {
            var variantStreamInfo = new SortOption();
            variantStreamInfo.ReadFrom(v);
            return variantStreamInfo;
        }

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>
        /// A new object that is a copy of this instance.
        /// </returns>
        public object Clone()
        {
            return new SortOption(this.SortKey, this.OrderIndex, this.IsAscending, this.FieldName);
        }


    }
}
