/*
 * Holds an in-memory table description for the geodatabase table-view interfaces. The constructor
 * copies every field of the given collection into a list and keeps the caller's field-info list as
 * given, and the index getters read from those two lists. Position, selection color, field order,
 * frozen count and per-field widths are stored values with no checks. Widths are kept in a
 * case-insensitive dictionary, while name lookup in FindField compares case-sensitively.
 */
namespace IxdaVan
{
    using ESRI.ArcGIS.Display;
    using ESRI.ArcGIS.Geodatabase;
    using ESRI.ArcGIS.GeoDatabaseUI;
    using System.Collections.Generic;

    internal sealed class FieldTableInfo : ITableFields, ITableViewInfo
    {
        private int _left;
        private int _right;
        private int _top;
        private int _bottom;
        private readonly List<IField> _fields;
        private readonly List<IFieldInfo> _fieldInfos;
        private readonly Dictionary<string, int> _fieldWidths;
        private IColor _selectionColor;
        private string _fieldOrder;
        private int _frozenFields;

        internal FieldTableInfo(IFields fields, List<IFieldInfo> fieldInfos)
        {
            _fields = new List<IField>();
            // Width keys ignore case under the current culture, so "Name" and "NAME" share one
            // width entry.
            _fieldWidths = new Dictionary<string, int>(System.StringComparer.CurrentCultureIgnoreCase);
            _fieldInfos = fieldInfos;
            // Fields are copied once here, so later changes to the source collection are not seen
            // by FieldCount, get_Field or FindField.
            for (int i = 0; i < fields.FieldCount; i++)
            {
                _fields.Add(fields.get_Field(i));
            }

            // Yellow is only the starting selection color; the setter can replace it.
            SelectionColor = ColorFontExtensions.ToRgbColor(System.Drawing.Color.Yellow);
        }

        #region ITableView Members

        /// <summary>
        /// Arguments come in as x1, y1, x2, y2 and are stored as left, top, right, bottom;
        /// QueryPosition returns them in the same order.
        /// </summary>
        public void PutPosition(int x1, int y1, int x2, int y2)
        {
            _left = x1;
            _right = x2;
            _top = y1;
            _bottom = y2;
        }

        public void QueryPosition(out int pX1, out int pY1, out int pX2, out int pY2)
        {
            pX1 = _left;
            pY1 = _top;
            pX2 = _right;
            pY2 = _bottom;
        }

        #endregion

        #region ITableViewInfo Members

        public IColor SelectionColor
        {
            get { return _selectionColor; }
            set { _selectionColor = value; }
        }

        public string FieldOrder
        {
            get { return _fieldOrder; }
            set { _fieldOrder = value; }
        }

        public int get_FieldWidth(string fieldName)
        {
            int width;
            // A name that was never set leaves width at its default, so unknown fields report a
            // width of 0.
            _fieldWidths.TryGetValue(fieldName, out width);
            return width;
        }

        public void set_FieldWidth(string fieldName, int pFieldWidth)
        {
            _fieldWidths[fieldName] = pFieldWidth;
        }

        public int FrozenFields
        {
            get { return _frozenFields; }
            set { _frozenFields = value; }
        }

        public int FindField(string fieldName)
        {
            for (int i = 0; i < _fields.Count; i++)
            {
                // Unlike the width dictionary, this comparison is case-sensitive, so "name" does
                // not match a field called "NAME"; a failed search returns -1.
                if (_fields[i].Name.Equals(fieldName))
                    return i;
            }

            return -1;
        }
        #endregion

        #region ITableFields Members

        public int FieldCount
        {
            get { return _fields.Count; }
        }

        public IField get_Field(int index)
        {
            return _fields[index];
        }

        public IFieldInfo get_FieldInfo(int index)
        {
            // FieldCount counts only the copied fields, so this relies on the field-info list
            // having an entry at every field index.
            return _fieldInfos[index];
        }

        #endregion
    }
}
