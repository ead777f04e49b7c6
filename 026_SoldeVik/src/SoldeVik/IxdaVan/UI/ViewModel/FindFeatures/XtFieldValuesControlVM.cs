using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using SoldeVik.IxdaVan.Core;

namespace SoldeVik.IxdaVan.UI.ViewModel.FindFeatures
{
    /// <summary>
    /// A viewmodel representing a field values control.
    /// </summary>
    public sealed class XtFieldValuesControlVM : XtBaseVM, IDisposable
    {
        #region events

        /// <summary>
        /// Identifies the Value changed event.
        /// </summary>
        public event EventHandler ValueChanged;

        #endregion

        #region fields

        private object _value;
        private IXtField _field;

        /// <summary>
        /// Disposed flag.
        /// </summary>
        private bool _disposed = false;

        #endregion

        #region properties

        private static readonly IEnumerable<XtFieldType> FieldTypesRequiredTextInput
            = new[] { XtFieldType.GUID, XtFieldType.String, XtFieldType.Char };

        private static readonly IEnumerable<XtFieldType> FieldTypesRequiredNumericInput
            = new[] { XtFieldType.Raw, XtFieldType.Float, XtFieldType.Double, XtFieldType.Int16, XtFieldType.Integer };

        private static readonly IEnumerable<XtFieldType> FieldTypesRequiredDateTimeInput
            = new[] { XtFieldType.Date };

        /// <summary>
        /// Gets the field value sources.
        /// </summary>
        public XtEnumValuesButtonVM<XtFieldValueSourceType> FieldValueSourcesVM { get; }

        /// <summary>
        /// Gets the selected <see cref="XtFieldValueSourceType"/>.
        /// </summary>
        public XtFieldValueSourceType ValueSource => FieldValueSourcesVM.Value;

        /// <summary>
        /// Gets the field view model.
        /// </summary>
        public XtFieldsControlVM FieldsVM { get; }

        /// <summary>
        /// Gets the field name.
        /// </summary>
        public string FieldName => FieldsVM.FieldName;

        /// <summary>
        /// Gets the effective minimum for the specified <see cref="FieldType"/>.
        /// </summary>
        public double Minimum
        {
            get
            {
                switch (this.FieldType)
                {
                    case XtFieldType.Int16:
                        return short.MinValue;

                    case XtFieldType.Integer:
                    case XtFieldType.Raw:
                        return int.MinValue;

                    case XtFieldType.Float:
                        return float.MinValue;

                    case XtFieldType.Double:
                        return double.MinValue;

                    default:
                        return double.MinValue;
                }
            }
        }

        /// <summary>
        /// Gets the effective maximum for the specified <see cref="FieldType"/>.
        /// </summary>
        public double Maximum
        {
            get
            {
                switch (this.FieldType)
                {
                    case XtFieldType.Int16:
                        return short.MaxValue;

                    case XtFieldType.Integer:
                    case XtFieldType.Raw:
                        return int.MaxValue;

                    case XtFieldType.Float:
                        return float.MaxValue;

                    case XtFieldType.Double:
                        return double.MaxValue;

                    default:
                        return double.MaxValue;
                }
            }
        }

        /// <summary>
        /// Gets or sets the field VM or <see langword="null"/>.
        /// </summary>
        public IXtField Field
        {
            get
            {
                return this._field;
            }

            set
            {
                if (ReferenceEquals(value, this._field))
                {
                    return;
                }

                this._field = value;
                this.OnPropertyChanged("Field", "ValueAsText", "FieldType", "FieldValueSourceViewModels");
                this.CorrectValue();
                this.CorrectFieldTypes();
            }
        }

        /// <summary>
        /// Gets the field type.
        /// </summary>
        public XtFieldType FieldType => this.Field.Type;

        /// <summary>
        /// Gets or sets the field value.
        /// </summary>
        public object Value
        {
            get
            {
                return this._value;
            }

            set
            {
                if (ReferenceEquals(value, this._value))
                {
                    return;
                }

                this.OnPropertyChanging("Value");
                this._value = value;
                this.OnPropertyChanged("Value", "ValueAsText");
                this.OnValueChanged();
            }
        }

        /// <summary>
        /// Gets the value as text.
        /// </summary>
        public string ValueAsText
        {
            get
            {
                if (this.Value is null)
                {
                    return string.Empty;
                }

                if (FieldTypesRequiredTextInput.Contains(this.FieldType))
                {
                    return this.Value.ToString();
                }

                if (FieldTypesRequiredNumericInput.Contains(this.FieldType))
                {
                    double doubleValue = Convert.ToDouble(this.Value);
                    return doubleValue.ToString("#############0.##################", CultureInfo.CurrentUICulture);
                }

                if (FieldTypesRequiredDateTimeInput.Contains(this.FieldType))
                {
                    DateTime dateTimeValue = Convert.ToDateTime(this.Value);
                    return dateTimeValue.ToString("G");
                }

                return this.Value.ToString();
            }
        }

        /// <summary>
        /// Gets a value indicating whether the value is entered.
        /// </summary>
        public bool IsSourceValue => this.FieldValueSourcesVM.Value == XtFieldValueSourceType.Value;

        /// <summary>
        /// Gets a value indicating whether the unique value is used.
        /// </summary>
        public bool IsSourceUnique => this.FieldValueSourcesVM.Value == XtFieldValueSourceType.Unique;

        /// <summary>
        /// Gets a value indicating whether another field is used.
        /// </summary>
        public bool IsSourceField => this.FieldValueSourcesVM.Value == XtFieldValueSourceType.Field;
        #endregion

        #region constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="XtFieldValuesControlVM"/> class.
        /// </summary>
        public XtFieldValuesControlVM()
        {
            this.FieldValueSourcesVM = new XtEnumValuesButtonVM<XtFieldValueSourceType>(Properties.Resources.XtFindFeatures_Query_Expression_FieldValueSourceButton_Tooltip, v => !Equals(v, XtFieldValueSourceType.Unique))
            {
                Value = XtFieldValueSourceType.Value
            };
            this.FieldValueSourcesVM.ValueChanged
                += this.OnFieldValueSourcesVMValueChanged;

            this.FieldsVM = new XtFieldsControlVM(null, null, false, null, false)
            {
                ShowAutoCompleteBox = false,
                ShowCaption = false,
                ShowSelectedFieldNameOnButton = true
            };
        }
        #endregion constructor

        #region methods

        private void CorrectValue()
        {
           if (this.Value is null)
            {
                return;
            }
           XtFieldType fieldType = this.FieldType;
            switch (fieldType)
            {
                case XtFieldType.Double:
                case XtFieldType.Float:
                case XtFieldType.Int16:
                case XtFieldType.Integer:
                case XtFieldType.Raw:
                    try
                    {
                        var v = Convert.ToDouble(this.Value);
                        this.Value = v >= this.Minimum && v <= this.Maximum ? (double?)v : null;
                    }
                    catch
                    {
                        this.Value = null;
                    }

                    break;

                case XtFieldType.Char:
                case XtFieldType.GUID:
                case XtFieldType.String:
                    try
                    {
                        this.Value = Convert.ToString(this.Value);
                    }
                    catch
                    {
                        this.Value = null;
                    }

                    break;

                case XtFieldType.Date:
                    try
                    {
                        this.Value = Convert.ToDateTime(this.Value);
                    }
                    catch
                    {
                        this.Value = null;
                    }

                    break;

                case XtFieldType.Blob:
                case XtFieldType.Geometry:
                case XtFieldType.OID:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Corrects the <see cref="FieldsVM"/> to match the current <see cref="Field"/>.
        /// </summary>
        private void CorrectFieldTypes()
        {
            switch (this.FieldType)
            {
                case XtFieldType.Double:
                case XtFieldType.Float:
                case XtFieldType.Int16:
                case XtFieldType.Integer:
                case XtFieldType.Raw:
                    this.FieldsVM.FieldTypes = new[] { XtFieldType.Raw, XtFieldType.Int16, XtFieldType.Integer, XtFieldType.Float, XtFieldType.Double }; // Display any numeric field.
                    break;

                case XtFieldType.Char:
                case XtFieldType.GUID:
                case XtFieldType.String:
                    this.FieldsVM.FieldTypes = new[] { XtFieldType.Raw, XtFieldType.Int16, XtFieldType.Integer, XtFieldType.Float, XtFieldType.Double, XtFieldType.Char, XtFieldType.GUID, XtFieldType.String, XtFieldType.Date }; // Display any field.
                    break;

                case XtFieldType.Date:
                    this.FieldsVM.FieldTypes = new[] { XtFieldType.Date } /* Restrict to date fields only. */;
                    break;
            }

            // Keep the current FieldName if any field matches it.
            if (string.IsNullOrEmpty(this.FieldName) == false)
            {
                IEnumerable<IXtField> all = this.FieldsVM.Fields.OfType<XtFieldViewModelSimple>().Select(vm => vm.Model);
                if (all.FirstOrDefault(f => string.Equals(this.FieldName, f.Name, StringComparison.OrdinalIgnoreCase)) == null)
                {
                    // Use the first field if no field matches the current name.
                    IXtField field = all.FirstOrDefault();
                    this.FieldsVM.FieldName = field?.Name ?? string.Empty;
                }
            }
        }

        /// <summary>
        /// Initializes the viewmodel with the specified fields, selecting the field with the specified name.
        /// </summary>
        /// <param name="fields">The fields to initialize with.</param>
        /// <param name="defaultFieldName">the field name to select or <see langword="null" /> to select the first field in <paramref name="fields"/> or to clear the current selection if <paramref name="fields"/> is <see langword="null" />.</param>
        public void InitializeFields(IEnumerable<IXtField> fields, string defaultFieldName)
        {
            fields = fields ?? Enumerable.Empty<IXtField>();

            this.FieldsVM.Initialize(fields, false);
            this.FieldsVM.FieldName = defaultFieldName;
        }

        /// <summary>
        /// Called when the selected <see cref="FieldValueSourcesVM"/> has changed.
        /// </summary>
        private void OnFieldValueSourcesVMValueChanged(object sender, EventArgs e)
        {
            this.OnPropertyChanged(
                "FieldValueSourceValue", "IsIntegerValue", "IsFloatValue");
        }

        /// <summary>
        /// Called when the current <see cref="Value"/> changed.
        /// </summary>
        private void OnValueChanged()
        {
            EventHandler handler = this.ValueChanged;
            if (handler is null)
            {
                return;
            }

            handler(this, EventArgs.Empty);
        }
        #endregion

        #region IDisposeable implementation

        /// <summary>
        /// Dispose of managed resources.
        /// </summary>
        /// <param name="disposing">A value indicating whether to dispose managed resources.</param>
        private void Dispose(bool disposing)
        {
            // Return if Dispose has been called before.
            if (this._disposed)
            {
                return;
            }

            if (disposing)
            {
                this.FieldValueSourcesVM.ValueChanged -= this.OnFieldValueSourcesVMValueChanged;
            }
            this._disposed = true;
        }

        /// <summary>
        /// Disposes the current object.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
        }
        #endregion IDisposeable implementation
    }
}
