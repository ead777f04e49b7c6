/*
 * Holds the display and editing settings of one attribute-table column and reports their changes
 * to bound views. Name, Index, data type, type code and flags are fixed at construction, while
 * alias, display index, visibility, editability, read-only, nullability, highlight and combo-box
 * items can be set later, and each such setter raises PropertyChanged. CompareWith sorts the
 * differences between two settings objects for the same column into either a full-refresh result
 * or a set of combined change flags. Equality and hashing cover the same seventeen members in the
 * same order, so two columns with identical settings count as equal.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using SoldeVik.AttributeInfo.Independent.Enums;
using IxdaVan;
using ViewState = AttributeTable.ViewState;

namespace SoldeVik.AttributeInfo.Independent.Entities
{
    public class ColumnInfo : INotifyPropertyChanged, IEquatable<ColumnInfo>
    {
       #region Properties
        public event PropertyChangedEventHandler PropertyChanged;

        private string _fieldAlias;
        private int _indexDisplayed;
        private bool _isEditable;
        private bool _readonly;
        private bool _isNullable;
        private bool _visible;
        private bool _highlighted;
        private IList<ComboBoxItem> _comboBoxItemList;

        /// <summary>
        /// Assignments go through the notifying setters, but no handler can be attached yet, so
        /// nothing is raised here; index seeds both Index and IndexDisplayed, so the displayed
        /// position starts equal to the source position.
        /// </summary>
        public ColumnInfo(string name, int index, int esriTypeToInt, Type dataType, bool isNumeric, bool isCustom, bool isOid, bool isRequired, string staticShowedValue = "", int maxLength = -1)
        {
            StaticShowedValue = staticShowedValue;
            MaxLength = maxLength;
            IsNumeric = isNumeric;
            IsReadOnly = false;
            ComboBoxItems = null;
            IndexDisplayed = index;
            IsVisible = true;
            IsEditable = false;
            Name = name;
            Index = index;
            IsOid = isOid;
            DataType = dataType;
            EsriType = esriTypeToInt;
            IsNullable = true;
            IsRequired = isRequired;
            IsCustom = isCustom;
            IsHighlighted = false;
            FieldAlias = string.Empty;
            FieldType = ViewState.Text;
        }

        #region Public properties        
        public string Name { get; private set; }
        public int Index { get; private set; }
       #endregion

        #region Internal properties
        internal string FieldAlias
        {
            get { return _fieldAlias; }
            // Each notifying setter raises the enum member's name, which is not always the
            // property's own name: IsReadOnly raises "Readonly" and IsVisible raises "Visible", so
            // listeners must match those strings.
            set { _fieldAlias = value; OnPropertyChanged(ColumnInfoPropertyNames.FieldAlias.ToString()); }
        }

        internal int IndexDisplayed
        {
            get { return _indexDisplayed; }
            set { _indexDisplayed = value; OnPropertyChanged(ColumnInfoPropertyNames.IndexDisplayed.ToString()); }
        }

        internal string StaticShowedValue { get; private set; }
        internal ViewState FieldType { get; set; }
        internal Type DataType { get; private set; }
        internal int EsriType { get; private set; }

        internal bool IsEditable
        {
            // The stored flag is masked by IsReadOnly, so setting IsEditable to true still reads
            // false while the column is read-only; the setter stores the raw flag and does not
            // check IsReadOnly.
            get { return !IsReadOnly && _isEditable; }
            set { _isEditable = value; OnPropertyChanged(ColumnInfoPropertyNames.IsEditable.ToString()); }
        }

        internal bool IsReadOnly
        {
            get { return _readonly; }
            set { _readonly = value; OnPropertyChanged(ColumnInfoPropertyNames.Readonly.ToString()); }
        }

        internal bool IsNullable
        {
            get { return _isNullable; }
            set { _isNullable = value; OnPropertyChanged(ColumnInfoPropertyNames.IsNullable.ToString()); }
        }

        internal bool IsNumeric { get; private set; }
        internal bool IsCustom { get; private set; }

        internal bool IsVisible
        {
            get { return _visible; }
            set { _visible = value; OnPropertyChanged(ColumnInfoPropertyNames.Visible.ToString()); }
        }

        internal bool IsOid { get; private set; }
        internal bool IsRequired { get; private set; }

        internal bool IsHighlighted
        {
            get { return _highlighted; }
            set { _highlighted = value; OnPropertyChanged(ColumnInfoPropertyNames.Highlighted.ToString()); }
        }

        internal int MaxLength { get; private set; }

        internal IList<ComboBoxItem> ComboBoxItems
        {
            get { return _comboBoxItemList; }
            set { _comboBoxItemList = value; OnPropertyChanged(ColumnInfoPropertyNames.ComboBoxItemList.ToString()); }
        }
        #endregion
        #endregion

        #region Public methods
        internal bool HasDomainType()
        {
            // True only for Domain and Subtype field types; every other ViewState value, including
            // the default Text, gives false.
            return FieldType == ViewState.Domain || FieldType == ViewState.Subtype;
        }

        internal bool AllowsNullValues()
        {
            // Decides from FieldType alone and not from IsNullable, so a column with IsNullable
            // true but a Text field type returns false.
            return (FieldType == ViewState.Domain || FieldType == ViewState.Subtype);
        }

        /// <summary>
        /// Passing null throws NullReferenceException on the first member access. The checks run in
        /// order: the guards may throw, then any structural difference returns NeedFullRefresh at
        /// once, and only when none is found are the finer flags combined. For example, if only
        /// MaxLength and FieldAlias differ, the result is MaxLengthChanged | AliasChanged.
        /// </summary>
        internal ColumnChanges CompareWith(ColumnInfo newSettings)
        {
            if (Index != newSettings.Index)
                throw new ApplicationException("Columns must have the same index");
            // Throws only when the numeric flag differs while DataType is the same; if both
            // differ, execution continues and sets both DataTypeChanged and NumericFormatChanged.
            if (IsNumeric != newSettings.IsNumeric && DataType == newSettings.DataType)
                throw new ApplicationException("Columns must have the same data type");
            if (!Name.Equals(newSettings.Name) || FieldType != newSettings.FieldType)
                return ColumnChanges.NeedFullRefresh;
            if (IsNullable != newSettings.IsNullable || IsOid != newSettings.IsOid ||
                IsCustom != newSettings.IsCustom)
                return ColumnChanges.NeedFullRefresh;
            // This test checks only whether each list is present; a change in list contents is
            // reported later as ComboListChanged, not as a full refresh.
            if ((ComboBoxItems == null) != (newSettings.ComboBoxItems == null))
                return ColumnChanges.NeedFullRefresh;
            // This test checks only whether each static value is present; if both sides have a
            // value and it differs, StaticShowedValueChanged is set further down.
            if ((StaticShowedValue.EmptyOrNull() && !newSettings.StaticShowedValue.EmptyOrNull()) ||
                (!StaticShowedValue.EmptyOrNull() && newSettings.StaticShowedValue.EmptyOrNull()))
                return ColumnChanges.NeedFullRefresh;

            var returnVal = ColumnChanges.NothingImportant;

            if (DataType != newSettings.DataType)
                returnVal |= ColumnChanges.DataTypeChanged;

            if (MaxLength != newSettings.MaxLength)
                returnVal |= ColumnChanges.MaxLengthChanged;

            if (IsNumeric != newSettings.IsNumeric)
                returnVal |= ColumnChanges.NumericFormatChanged;

            if (IsVisible != newSettings.IsVisible)
                returnVal |= ColumnChanges.VisibleChanged;

            if (FieldAlias != newSettings.FieldAlias)
                returnVal |= ColumnChanges.AliasChanged;

            // Set only when DataType stays the same, so a change of both the type code and the
            // data type reports DataTypeChanged alone.
            if (EsriType != newSettings.EsriType && DataType == newSettings.DataType)
                returnVal |= ColumnChanges.EsriTypeOnlyChanged;

            if (ComboBoxItems != null && newSettings.ComboBoxItems != null &&
                !FieldTypeFormatter.CollectionsEqual(ComboBoxItems, newSettings.ComboBoxItems))
                returnVal |= ColumnChanges.ComboListChanged;

            // Compares the masked IsEditable as well as IsReadOnly, so toggling read-only on an
            // editable column sets this flag through both comparisons.
            if (IsEditable != newSettings.IsEditable || IsReadOnly != newSettings.IsReadOnly)
                returnVal |= ColumnChanges.ReadOnlyChanged;

            if (!string.Equals(StaticShowedValue, newSettings.StaticShowedValue))
                returnVal |= ColumnChanges.StaticShowedValueChanged;

            if (IsHighlighted != newSettings.IsHighlighted)
                returnVal |= ColumnChanges.HighlightedChanged;

            return returnVal;
        }


        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            if (ReferenceEquals(this, obj))
                return true;

            return Equals(obj as ColumnInfo);
        }

        /// <summary>
        /// IsRequired is the only member left out, so two columns that differ only in it are equal;
        /// combo-box lists are compared with CollectionsEqual, while hashing uses the list's own
        /// GetHashCode.
        /// </summary>
        public bool Equals(ColumnInfo other)
        {
            if (other == null)
                return false;

            if (ReferenceEquals(this, other))
                return true;

            return
                string.Equals(other.Name, Name) &&
                other.Index == Index &&
                string.Equals(other.FieldAlias, FieldAlias) &&
                string.Equals(other.StaticShowedValue, StaticShowedValue) &&
                other.FieldType.Equals(FieldType) &&
                other.DataType == DataType &&
                other.EsriType == EsriType &&
                other.IsEditable.Equals(IsEditable) &&
                other.IsReadOnly.Equals(IsReadOnly) &&
                other.IsNullable.Equals(IsNullable) &&
                other.IsNumeric.Equals(IsNumeric) &&
                other.IsCustom.Equals(IsCustom) &&
                other.IsVisible.Equals(IsVisible) &&
                other.IsOid.Equals(IsOid) &&
                other.MaxLength == MaxLength &&
                FieldTypeFormatter.CollectionsEqual(ComboBoxItems, other.ComboBoxItems) &&
                other.IsHighlighted.Equals(IsHighlighted);
        }

        public override int GetHashCode()
        {
            // The unchecked block lets the multiply-and-xor chain wrap around on overflow instead
            // of throwing, whatever the project's overflow-check setting is.
            unchecked // Overflow is not a problem
            {
                // Each step multiplies the running value by the prime 397 and xors in the next
                // member, so equal values in different members produce different hashes; null
                // references contribute 0.
                var hashCode = Name == null ? 0 : Name.GetHashCode();
                hashCode = (hashCode * 397) ^ Index;
                hashCode = (hashCode * 397) ^ (FieldAlias == null ? 0 : FieldAlias.GetHashCode());
                hashCode = (hashCode * 397) ^ (StaticShowedValue == null ? 0 : StaticShowedValue.GetHashCode());
                hashCode = (hashCode * 397) ^ FieldType.GetHashCode();
                hashCode = (hashCode * 397) ^ (DataType != null ? DataType.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ EsriType;
                hashCode = (hashCode * 397) ^ IsEditable.GetHashCode();
                hashCode = (hashCode * 397) ^ IsReadOnly.GetHashCode();
                hashCode = (hashCode * 397) ^ IsNullable.GetHashCode();
                hashCode = (hashCode * 397) ^ IsNumeric.GetHashCode();
                hashCode = (hashCode * 397) ^ IsCustom.GetHashCode();
                hashCode = (hashCode * 397) ^ IsVisible.GetHashCode();
                hashCode = (hashCode * 397) ^ IsOid.GetHashCode();
                hashCode = (hashCode * 397) ^ MaxLength;
                hashCode = (hashCode * 397) ^ (ComboBoxItems == null ? 0 : ComboBoxItems.GetHashCode());
                hashCode = (hashCode * 397) ^ IsHighlighted.GetHashCode();
                return hashCode;
            }
        }

        public override string ToString()
        {
            // A column named "Owner" with DataType typeof(string) and FieldType Text gives "Owner
            // (String):Text"; a null DataType prints "NULL".
            return string.Format("{0} ({1}):{2}", Name, DataType != null ? DataType.Name : "NULL", FieldType);
        }


        public static bool operator ==(ColumnInfo left, ColumnInfo right)
        {
            // object.Equals returns true when both operands are the same reference or both are
            // null, returns false when only one is null, and otherwise calls the overridden
            // Equals, so comparing with null never throws.
            return Equals(left, right);
        }

        public static bool operator !=(ColumnInfo left, ColumnInfo right)
        {
            return !Equals(left, right);
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate to a local keeps the null check and the call on the same
            // instance, even if a handler is removed on another thread between them.
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }


        #endregion
    }
}
