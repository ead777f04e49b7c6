/*
 * Holds the view model for one parameter variable, identified by a key and described by an
 * XtParameterDescription, and stores the field name it is mapped to. FieldName trims its input and
 * falls back to DefaultFieldName when the input is blank; assigning Field copies the field's name
 * into FieldName. Changes to FieldName and IsSelected raise property notifications followed by the
 * FieldNameChanged or SelectionChanged event. Validation state for the name is kept through
 * MarkNameAsValid and UpdateMessages.
 */
using System;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Validation;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public sealed class XtVariable : XtBaseVM
    {
        public event EventHandler SelectionChanged;
        public event EventHandler FieldNameChanged;

        /// <summary>
        /// Both arguments are required, and the description supplies the initial name and the
        /// default name.
        /// </summary>
        public XtVariable(object key, XtParameterDescription description)
        {
            if (key == null) throw new ArgumentNullException(nameof(key));
            this.Key = key;
            if (description == null) throw new ArgumentNullException(nameof(description));
            this.Description = description;

            this.FieldName = description.DefaultFieldName;
            this.DefaultFieldName = description.DefaultFieldName;
        }

        public object Key { get; }

        public XtFieldViewModelSimple Field
        {
            get
            {
                return this._field;
            }
            set
            {
                // A null field is ignored and the previous one is kept; a non-null field replaces
                // the current name with its Name through the FieldName setter and its events.
                if (value == null) return;
                this._field = value;
                this.FieldName = this._field.Name;
            }
        }

        public XtParameterDescription Description { get; }

        public string FieldName
        {
            get
            {
                return this._fieldName;
            }
            set
            {
                // The setter compares the trimmed input, not the resolved name, so "  Price "
                // against a current "Price" does nothing, while a blank value still raises
                // notifications even when the name is already the default.
                var val = value == null ? String.Empty : value.Trim();
                if (val == this._fieldName)
                {
                    return;
                }
                // The changing and changed notifications surround the assignment, and
                // FieldNameChanged fires last, after the new value is stored.
                this.OnPropertyChanging("FieldName");
                this._fieldName = String.IsNullOrEmpty(val) ? this.DefaultFieldName : val;
                this.OnPropertyChanged("FieldName");
                this.OnFieldNameChanged(EventArgs.Empty);
            }
        }

        public string DefaultFieldName { get; set; }

        public bool IsSelected
        {
            get
            {
                return this._isSelected;
            }
            set
            {
                if (value == this._isSelected)
                {
                    return;
                }
                this.OnPropertyChanging("IsSelected");
                this._isSelected = value;
                this.OnPropertyChanged("IsSelected");
                // SelectionChanged fires only when the value actually changes, and only after the
                // property notification.
                this.OnSelectionChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Holds the FieldName value from the last call to MarkNameAsValid.
        /// </summary>
        public string ValidFieldName
        {
            get
            {
                return this._validFieldName;
            }
            set
            {
                if (value == this._validFieldName)
                {
                    return;
                }
                this.OnPropertyChanging("ValidFieldName");
                this._validFieldName = value;
                this.OnPropertyChanged("ValidFieldName");
            }
        }

        private bool _showWarnings = true;
        public bool ShowWarnings
        {
            get
            {
                return this._showWarnings;
            }
            set
            {
                if (this._showWarnings == value)
                {
                    return;
                }
                this.OnPropertyChanging("ShowWarnings");
                this._showWarnings = value;
                this.OnPropertyChanged("ShowWarnings");
            }
        }

        internal void MarkNameAsValid()
        {
            this.ValidFieldName = this.FieldName;
            // Passes null for the FieldName key in place of the validation result that
            // UpdateMessages would supply.
            this.Messages.SetMessages("FieldName", null);
        }

        internal void UpdateMessages(IXtValidationResult validationResult)
        {
            this.Messages.SetMessages("FieldName", validationResult);
        }

        private void OnFieldNameChanged(EventArgs e)
        {
            // Copying the delegate to a local keeps a handler that is removed between the check
            // and the call from causing a null invocation.
            EventHandler handler = this.FieldNameChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        private void OnSelectionChanged(EventArgs e)
        {
            EventHandler handler = this.SelectionChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        private bool _isSelected;
        private string _fieldName;
        private string _validFieldName;
        private XtFieldViewModelSimple _field;
    }
}
