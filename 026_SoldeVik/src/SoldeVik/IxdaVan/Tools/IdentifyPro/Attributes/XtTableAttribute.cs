/*
 * Wraps one field of an identified row (XtRowIdentifyObject). At construction it reads the field
 * definition, field info and current value, and finds the joined object that owns the field. It
 * then takes a range or coded domain from the field and lets the subtype-specific domain for the
 * object's current subtype replace it. Setting Value marks the attribute dirty. When this is the
 * subtype field, it also builds a row buffer with the new subtype's defaults and updates the
 * domains and values of every other editable attribute on the same object class. IsDirty
 * re-compares the value with the row's stored value, and Discard restores that stored value.
 */
using System;
using ESRI.ArcGIS.Geodatabase;
using System.Linq;
using ESRI.ArcGIS.Geometry;
using IxdaVan;

namespace SoldeVik.IxdaVan.Tools.IdentifyPro.Attributes
{
    public class XtTableAttribute : IXtAttribute
    {
        private readonly XtRowIdentifyObject _row;
        /// <summary>
        /// The object that actually holds this field, which may belong to a joined class rather
        /// than the row's own class. RefreshObject re-resolves it.
        /// </summary>
        private IObject _obj;
        private readonly int _fieldIdx;
        private readonly XtAttributeType _type;
        private readonly SubtypeCatalog _subtypes;
        protected readonly IField _field;
        /// <summary>
        /// Per-field display settings: alias, visibility and number format.
        /// </summary>
        protected readonly IFieldInfo _fieldInfo;

        private object _value;
        private bool _isDirty;
        private RangeDomain _range;
        private CodedValueDictionary _codedValues;
        private bool _isJoined;
        private bool _isRelateKey;

        /// <summary>
        /// The order matters here. _obj must be set by RefreshObject before the subtype catalog and
        /// subtype value are read from it. The subtype domain pass runs after the field domain
        /// pass, so a subtype domain wins when both exist.
        /// </summary>
        public XtTableAttribute(XtRowIdentifyObject row, int fieldIdx)
        {
            _row = row;
            _fieldIdx = fieldIdx;
            _field = _row.Fields.Field[_fieldIdx];
            _fieldInfo = _row.Fields.FieldInfo[_fieldIdx];
            _value = _row.GetFieldValue(_fieldIdx);

            _type = _field.Type.ToAttributeType();
            RefreshObject();

            // Create domain object if exists
            var domain = _field.Domain;
            if (domain != null)
            {
                var rangeDomain = domain as IRangeDomain;
                if (rangeDomain != null)
                    Range = new RangeDomain(rangeDomain);

                var codedDomain = domain as ICodedValueDomain;
                if (codedDomain != null)
                    CodedValues = new CodedValueDictionary(codedDomain, _field.IsNullable);
            }

            // The catalog comes from the joined object, so a joined class's subtypes apply to its
            // own fields.
            _subtypes = _row.GetSubtypeDal(_obj);
            if (_subtypes != null)
            {
                var fields = _obj.Class.Fields;
                var subtypeFieldIdx = _obj.Class.Fields.FindField(_subtypes.SubtypeFieldName);
                // This reads the object's current subtype code, not this field's value, so every
                // attribute of a subtyped object picks up the domains of that object's subtype.
                var value = _obj.get_Value(subtypeFieldIdx);
                if (!value.DBNull())
                {
                    var code = Convert.ToInt32(value);
                    var subtype = _subtypes.Subtypes.FirstOrDefault(e => e.Code == code);
                    // Strips any table qualifier, so "Parcels.ZONE" becomes "ZONE". With no dot,
                    // LastIndexOf returns -1 and the whole name is kept.
                    var name = Name.Substring(Name.LastIndexOf('.') + 1);
                    // Field names are matched case-insensitively against the subtype's field list.
                    var fieldInfo = subtype == null ? null : subtype.Fields.FirstOrDefault(e => string.Compare(e.Field, name, true) == 0);
                    var subtypeDomain = fieldInfo == null ? null : fieldInfo.Domain;

                    if (subtypeDomain != null)
                    {
                        var rangeDomain = subtypeDomain as RangeDomain;
                        if (rangeDomain != null)
                            Range = rangeDomain;

                        var codedDomain = subtypeDomain as CodedValueDictionary;
                        if (codedDomain != null)
                            CodedValues = codedDomain;
                    }
                }
            }

            // Was the row joined or related?
            _isJoined = _row.ObjectClass != _obj?.Class;
        }

        public string Alias
        {
            get { return _fieldInfo.Alias; }
        }
        public string Name
        {
            get { return _field.Name; }
        }
        public object Value
        {
            get 
            {
                return _value; 
            }
            set
            {
                // If the current value is null, the setter always continues. Otherwise an equal
                // value returns early, which leaves the dirty flag and the linked fields alone.
                if (_value != null && _value.Equals(value)) return;

                // The value from before the change is kept so the previous subtype's coded domain
                // can be compared with the new one below.
                var previousValue = _value;

                // Set value
                _value = value;
                // The flag is set on any change, even one back to the stored value. IsDirty
                // filters that case.
                _isDirty = true;

                // Set linked values for subtype, if needed
                if (HasSubtypes && !_value.DBNull())
                {
                    // The row buffer is never stored. It only serves to let InitDefaultValues fill
                    // in the new subtype's default for each field.
                    var table = _obj.Class as ITable;
                    var row = table == null ? null : table.CreateRowBuffer();

                    var rowSubtypes = row as IRowSubtypes;
                    if (rowSubtypes != null)
                    {
                        var subtypeCode = Convert.ToInt32(_value);
                        rowSubtypes.SubtypeCode = subtypeCode;

                        rowSubtypes.InitDefaultValues();

                        // The linked attributes are copied to a list before the loop, because
                        // assigning attr.Value runs each attribute's own setter.
                        foreach (var attr in _row.Attributes.OfType<XtTableAttribute>().Where(IsLinkedAttribute).ToList())
                        {
                            // Get linked field
                            var name = attr.Name.Substring(attr.Name.LastIndexOf('.') + 1);
                            var j = row.Fields.FindField(name);
                            // After InitDefaultValues, this holds the new subtype's default for
                            // the field, not the attribute's current value.
                            var oldValue = row.Value[j];
                            var subtype = Subtypes.Subtypes.FirstOrDefault(e => e.Code == subtypeCode);
                            var fieldInfo = subtype == null ? null : subtype.Fields.FirstOrDefault(e => string.Compare(e.Field, name, true) == 0);
                            var domain = fieldInfo == null ? null : fieldInfo.Domain;
                            var codedValues = domain as CodedValueDictionary;
                            var range = domain as RangeDomain;

                            // With no field-level domain, the subtype's domains are assigned as
                            // they are, so a subtype with no domain clears CodedValues and Range.
                            if (attr._field.Domain == null) // Upgrade geodatabase doesn't always record domains in subtypes, so fall back to the main field definition
                            {
                                attr.CodedValues = codedValues;
                                attr.Range = range;
                            }
                            else
                            {
                                // With a field-level domain, the subtype domain is used when
                                // present, and a new wrapper of the field's own domain is built
                                // otherwise.
                                if (codedValues != null)
                                    attr.CodedValues = codedValues;
                                else if (attr._field.Domain is ICodedValueDomain)
                                    attr.CodedValues = new CodedValueDictionary((ICodedValueDomain)attr._field.Domain, attr._field.IsNullable);
                                
                                if (range != null)
                                    attr.Range = range;
                                else if (attr._field.Domain is IRangeDomain)
                                    attr.Range = new RangeDomain((IRangeDomain)attr._field.Domain);
                            }

                            // Either assign our old value to the new row, or use the default value for the new domain, if we were null previously

                            if (!oldValue.DBNull())
                            {
                                attr.Value = oldValue;
                            }
                            else if (!attr.Value.DBNull() && codedValues != null) // if we're coded, watch out for keys that aren't in the default domain
                            {
                                if (!previousValue.DBNull())
                                {
                                    var previousSubtypeCode = Convert.ToInt32(previousValue);
                                    var previousSubtype = Subtypes.Subtypes.FirstOrDefault(e => e.Code == previousSubtypeCode);
                                    var previousFieldInfo = previousSubtype == null ? null : previousSubtype.Fields.FirstOrDefault(e => string.Compare(e.Field, name, true) == 0);
                                    var previousCodedValues = previousFieldInfo == null ? null : previousFieldInfo.Domain as CodedValueDictionary;

                                    if (previousCodedValues == null || codedValues.Keys.Any(e => !previousCodedValues.Keys.Contains(e)))
                                        attr.Value = oldValue; // the new domain holds keys the old domain lacked, so reset the value
                                    
                                }
                            }
                        }
                    }
                }
            }
        }
        public object Row
        {
            get { return _row.Row; }
        }
        /// <summary>
        /// The checks run in a fixed order: geometry, then the blob and raster placeholders, the
        /// subtype name, the coded-value description, the number format and plain ToString. An
        /// earlier kind always wins.
        /// </summary>
        public string GetValueAsText(bool formatted = true)
        {
            var result = string.Empty;
            var value = Value;
            if (!value.DBNull())
            {
                XtAttributeType typo = Type;
                if (typo == XtAttributeType.Geometry)
                {
                    result = ((IGeometry)value).DescribeGeometry();
                }
                else if (Type == XtAttributeType.Blob)
                {
                    result = "[blob]";
                }
                else if (Type == XtAttributeType.Raster)
                {
                    result = "[raster]";
                }
                else if (HasSubtypes)
                {
                    // Shows the subtype name for a subtype code, or the raw code if the catalog
                    // has no such subtype.
                    var subtype = Subtypes.Subtypes.FirstOrDefault(e => e.Code.Equals(Convert.ToInt32(value)));
                    result = subtype != null ? subtype.Name : value.ToString();
                }
                else if (HasCodedValues)
                {
                    // When no key matches, FirstOrDefault returns a default pair with a null Key,
                    // and the raw value is shown.
                    var kvp = CodedValues.FirstOrDefault(e => e.Key.Equals(value));
                    result = kvp.Key != null ? kvp.Value : value.ToString();
                }
                else if (_fieldInfo.NumberFormat != null)
                {
                    // The value must convert to double for the field's number format. The
                    // formatted text is trimmed of padding.
                    result = _fieldInfo.NumberFormat.ValueToString(Convert.ToDouble(value)).Trim();
                }
                else
                {
                    result = value.ToString();
                }
            }
            else
            {
                result = string.Empty;
            }
            return result;
        }

        public int Length
        {
            get { return _field.Length; }
        }
        public bool HasSubtypes
        {
            // True only for the attribute whose unqualified name matches the subtype field name,
            // ignoring case. With no catalog, null is compared with the name and the result is
            // false.
            get { return string.Compare(_subtypes?.SubtypeFieldName, Name.Substring(Name.LastIndexOf('.') + 1), true) == 0; }
        }
        public SubtypeCatalog Subtypes
        {
            get { return _subtypes; }
        }
        public bool HasRange
        {
            get { return Range != null; }
        }
        public RangeDomain Range
        {
            get { return _range; }
            // The internal setters let the subtype logic in Value replace another attribute's
            // domains.
            internal set { _range = value; }
        }
        public bool HasCodedValues
        {
            get { return CodedValues != null; }
        }
        public CodedValueDictionary CodedValues
        {
            get { return _codedValues; }
            internal set { _codedValues = value; }
        }
        public int Index
        {
            get { return _fieldIdx; }
        }
        public XtAttributeType Type
        {
            get { return _type; }
        }
        public bool IsEditable
        {
            get
            {
                // All of these must hold: a joined object was found, the row and the field are
                // editable, and the type is not OID, GlobalID or Geometry.
                if (_obj != null && _row.IsEditable && _field.Editable && _type != XtAttributeType.OID && _type != XtAttributeType.GlobalID && _type != XtAttributeType.Geometry)
                {
                    return true;
                }

                return false;
            }
        }
        public bool IsDirty
        {
            get 
            {
                if (!_isDirty) return false;

                // Somehow, we are allowing modification that puts us back where we started.
                // false positives wind up triggering trips through the vaildation routines and create ugly ValueValidation messages.

                var originalValue = _row.GetFieldValue(_fieldIdx);
                var value = Value;

                if (originalValue.DBNull() && !value.DBNull())
                    return true;
                if (value.DBNull() && !originalValue.DBNull())
                    return true;
                // Two null values count as unchanged. Otherwise object.Equals decides, so the
                // boxed types must match as well as the numbers.
                if (value.DBNull() && originalValue.DBNull())
                    return false;

                if(!originalValue.Equals(value))
                    return true;

                return false;
            }
        }

        public bool IsVisible
        {
            // Visibility comes from the field info.
            get { return _fieldInfo.Visible; }
            set {  }
        }

        public bool IsJoined
        {
            get { return _isJoined; }
            internal set { _isJoined = value; }
        }

        public bool IsRelateKey
        {
            get { return _isRelateKey; }
            internal set { _isRelateKey = value; }
        }

        /// <summary>
        /// The stored value goes back through the Value setter, so discarding the subtype field
        /// also restores its linked domains and defaults. _isDirty stays set, but IsDirty then
        /// compares equal and returns false.
        /// </summary>
        public void Discard()
        {
            Value = _row.GetFieldValue(_fieldIdx);
            RefreshObject();
        }

        void RefreshObject()
        {
            // The joined object is found by this field's full, possibly qualified, name.
            _obj = _row.FindJoinedObject(Name);
        }

        bool IsLinkedAttribute(XtTableAttribute a)
        {
            // An attribute is linked when it shares this attribute's object class and is editable,
            // excluding this one. An attribute with no object of its own gives a null class.
            return a._obj?.Class == _obj.Class && a.IsEditable && a != this;
        }
    }
}
