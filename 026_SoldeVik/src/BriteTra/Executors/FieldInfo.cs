/*
 * Wraps an ArcGIS geodatabase field, optionally paired with an IFieldInfo3 display-info object,
 * and turns raw row values into display text. The field type is read once at construction and
 * decides how AsString formats a value. When the info object is present it supplies the alias and
 * formats date, floating-point and GUID values. Otherwise the field's own alias and
 * current-culture conversion are used. Index is a settable slot that this class never reads.
 */
using System;
using System.Globalization;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.esriSystem;

namespace BriteTra.Executors {
    public class FieldInfo {
        #region Private Members

        /// <summary>
        /// Read once in the constructor; AsString switches on this copy rather than on the field.
        /// </summary>
        private readonly esriFieldType _type;
        private readonly IField _field;
        /// <summary>
        /// Null when the single-argument constructor is used; every member that reads it checks for
        /// null first.
        /// </summary>
        private readonly IFieldInfo3 _fieldInfo;
        private int _index;

        #endregion

        #region Constructors

        public FieldInfo(IField field) {
            if (field == null)
                throw new ArgumentNullException("field");

            _field = field;
            _type = _field.Type;
        }

        /// <summary>
        /// fieldInfo is not null-checked, so passing null behaves like the one-argument
        /// constructor.
        /// </summary>
        public FieldInfo(IField field, IFieldInfo3 fieldInfo) : this(field) {
            _fieldInfo = fieldInfo;
        }

        #endregion

        #region Public Properties

        public int Index {
            get {
                return _index;
            }
            set {
                _index = value;
            }
        }

        public IField Field {
            get {
                return _field;
            }
        }

        public string Alias {
            get {
                if (_fieldInfo == null)
                    return _field.AliasName;

                return _fieldInfo.Alias;
            }
        }

        #endregion

        #region Public Methods


        public string AsString(Object value) {
            // Null and DBNull both give an empty string before the field type is considered.
            if (value == null || Convert.IsDBNull(value))
                return string.Empty;

            switch (_type) {
                // Binary, geometry, XML and raster values are not rendered as text.
                case esriFieldType.esriFieldTypeBlob:
                case esriFieldType.esriFieldTypeGeometry:
                case esriFieldType.esriFieldTypeXML:
                case esriFieldType.esriFieldTypeRaster:
                    return string.Empty;

                case esriFieldType.esriFieldTypeDate:
                case esriFieldType.esriFieldTypeDouble:
                case esriFieldType.esriFieldTypeSingle:
                    if (_fieldInfo == null)
                        return Convert.ToString(value, CultureInfo.CurrentCulture);

                    return _fieldInfo.AsString(value).Trim();

                case esriFieldType.esriFieldTypeInteger:
                case esriFieldType.esriFieldTypeSmallInteger:
                case esriFieldType.esriFieldTypeString:
                case esriFieldType.esriFieldTypeOID:
                    return Convert.ToString(value, CultureInfo.CurrentCulture);

                case esriFieldType.esriFieldTypeGlobalID:
                case esriFieldType.esriFieldTypeGUID:
                    if (_fieldInfo != null)
                        return _fieldInfo.AsString(value).Trim();

                    // Without field info, a UID is unwrapped to its Value before conversion; other
                    // objects are converted directly.
                    var uid = value as UID;
                    if (uid != null)
                        value = uid.Value;

                    return Convert.ToString(value, CultureInfo.CurrentCulture);

                // Any field type not listed above gives an empty string.
                default:
                    return string.Empty;
            }
        }

        #endregion
    }
}
