/*
 * Holds one table view's snapshot of a field list together with its display settings: window
 * position, selection colour, column order text, frozen column count and per-name column widths.
 * The constructor adds each field reference from the IFields into a list, and later index and name
 * lookups read that list. The field info list is kept as the passed reference, so its indices are
 * expected to line up with the fields. The indexed-property members of both interfaces wrap the
 * same getters, so they all read the same two lists.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using ESRI.ArcGIS;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.GeoDatabaseUI;
using ESRI.ArcGIS.Display;

namespace AttributeTable
{
    internal sealed class TableFieldView : ITableViewInfo, ITableFields
    {
        #region Constructor

        internal TableFieldView(IFields aFields, List<IFieldInfo> aFieldInfos)
        {
            _meFields = new List<IField>();
            // Width keys compare case-insensitively under the current culture, so "Name" and
            // "NAME" share one width entry.
            _widthDict = new Dictionary<String, int>(StringComparer.CurrentCultureIgnoreCase);
            _mFieldInfos = aFieldInfos;
            for (int i = 0; i < aFields.FieldCount; i++)
                _meFields.Add(aFields.get_Field(i));
            // Replaces the null field initializer, so the selection colour starts as yellow until
            // a caller assigns another.
            SelectionColor = ColorExtensions.ToRgbColor(Color.Yellow);
        }
        #endregion

        #region ITableViewInfo interface implementation
        public void PutPosition(int x1, int y1, int x2, int y2)
        {
            _mX1 = x1; _mY1 = y1; _mX2 = x2; _mY2 = y2;
        }

        public void QueryPosition(out int pX1, out int pY1, out int pX2, out int pY2)
        {
            pX1 = _mX1; pY1 = _mY1; pX2 = _mX2; pY2 = _mY2;
        }

        public IColor SelectionColor
        {
            get
            {
                return _selectionColor;
            }
            set
            {
                _selectionColor = value;
            }
        }

        public String FieldOrder
        {
            get
            {
                return _mFieldOrder;
            }
            set
            {
                _mFieldOrder = value;
            }
        }

        public int get_FieldWidth(string fieldName)
        {
            int fieldWidth;
            // For an unknown name TryGetValue leaves the out value at 0, so a width that was never
            // set reads as 0 rather than throwing.
            this._widthDict.TryGetValue(fieldName, out fieldWidth);
            return fieldWidth;
        }

        public void set_FieldWidth(string fieldName, int pFieldWidth)
        {
            // The indexer assignment adds a new entry or overwrites an existing one, so setting
            // the same name twice keeps the last width.
            this._widthDict[fieldName] = pFieldWidth;
        }

        public int FrozenFields
        {
            set
            {
                _mFrozenFields = value;
            }
            get
            {
                return _mFrozenFields;
            }
        }
        #endregion

        #region ITableFields interface implementation
        /// <summary>
        /// Returns the index of the first field whose name matches, or -1 if none does;
        /// String.Equals here is ordinal and case-sensitive, unlike the width lookup.
        /// </summary>
        public int FindField(string fieldName)
        {
            for (int i = 0; i < _meFields.Count; i++)
                if (_meFields[i].Name.Equals(fieldName))
                    return i;

            return -1;
        }

        public int FieldCount
        {
            get { return _meFields.Count; }
        }

        public IField get_Field(int index)
        {
            // An index outside 0 to FieldCount - 1 makes the List indexer throw
            // ArgumentOutOfRangeException.
            return _meFields[index];
        }

        public IFieldInfo get_FieldInfo(int index)
        {
            // Indexes the info list independently of the field list; nothing checks that the two
            // lists have the same count.
            return _mFieldInfos[index];
        }

        IndexedProperty<int, IField> ITableFields.Field => new IndexedProperty<int, IField>(get_Field);
        IndexedProperty<int, IFieldInfo> ITableFields.FieldInfo => new IndexedProperty<int, IFieldInfo>(get_FieldInfo);
        /// <summary>
        /// Each read of these properties creates a new wrapper that delegates to get_Field or
        /// get_FieldInfo.
        /// </summary>
        IndexedProperty<int, IField> ILayerFields.Field => new IndexedProperty<int, IField>(get_Field);
        IndexedProperty<int, IFieldInfo> ILayerFields.FieldInfo => new IndexedProperty<int, IFieldInfo>(get_FieldInfo);

        #endregion

        // postion: x1,y1,x2,y2
        private int _mX1 = 0;
        private int _mX2 = 0;
        private int _mY1 = 0;
        private int _mY2 = 0;


        /// <summary>
        /// Filled once in the constructor; its order sets the indices used by FindField, get_Field
        /// and FieldCount.
        /// </summary>
        private readonly List<ESRI.ArcGIS.Geodatabase.IField> _meFields;
        private readonly List<ESRI.ArcGIS.Geodatabase.IFieldInfo> _mFieldInfos;

        private readonly Dictionary<String, int> _widthDict;

        private IColor _selectionColor = null;


        // Column order
        private String _mFieldOrder = null;

        // Frozen fields
        private int _mFrozenFields;

    }
}
