/*
 * Adapts one string parameter of a tool for a text-entry control, exposing its value, enabled
 * state and display texts as notifying properties. The Value and Enabled properties read and write
 * the parameter directly, while the label, tooltip and watermark fall back to the parameter's own
 * metadata when nothing was set. Changes reported for this parameter or its host parameters arrive
 * through OnParameterPropertyChanged and are relayed as property notifications. Writing Value,
 * changing AutoCompleteList, toggling Enabled or changing a host parameter reruns ValidateValue.
 * ValidateValue first applies the tool's validation and then an autocomplete membership check.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Validation;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.Properties;
namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public sealed class XtStringControlVM : XtBaseControlVM
    {
        #region Private members

        private IXtStringValueParameter _stringParameter;
        private string _tooltip;
        private string _label;
        private string _watermark;
        private IReadOnlyList<string> _autoCompleteList;
        private bool _showClearTextButton;
        private bool _selectAllOnFocus;

        #endregion

        #region Constructor

        public XtStringControlVM(IXtTool tool, XtBaseToolVM toolVM, IXtStringValueParameter stringParameter)
            : base(tool, toolVM)
        {
            if (stringParameter == null)
                throw new ArgumentNullException("stringParameter");
            _stringParameter = stringParameter;
        }

        #endregion

        #region IXtControlVM Members

        public string Tooltip
        {
            // When no tooltip is set, the getter caches the parameter's Description on the first
            // read. An empty description is read again on each access. Watermark and Label follow
            // the same pattern with the parameter's Tooltip and DisplayName.
            get { return !string.IsNullOrEmpty(_tooltip) ? _tooltip : (_tooltip = _stringParameter.Description); }
            set
            {
                OnPropertyChanging("Tooltip");
                _tooltip = value;
                OnPropertyChanged("Tooltip");
            }
        }
        public string Watermark
        {
            get { return !string.IsNullOrEmpty(_watermark) ? _watermark : (_watermark = _stringParameter.Tooltip); }
            set
            {
                OnPropertyChanging("Watermark");
                _watermark = value;
                OnPropertyChanged("Watermark");
            }
        }
        public string Label
        {
            get { return !string.IsNullOrEmpty(_label) ? _label : (_label = _stringParameter.DisplayName); }
            set
            {
                OnPropertyChanging("Label");
                _label = value;
                OnPropertyChanged("Label");
            }
        }
        public bool ShowLabel { get { return true; } }

        public string Value
        {
            get { return _stringParameter.Value; }
            set
            {
                // An unchanged value returns before any notification or validation.
                if (value == _stringParameter.Value)
                    return;
                OnPropertyChanging("Value");
                _stringParameter.Value = value;
                OnPropertyChanged("Value");
                OnPropertyChanged("Value");
                // Validation runs after the value is stored, so the tool validates the new value.
                ValidateValue();
            }
        }
        public IReadOnlyList<string> AutoCompleteList
        {
            get { return _autoCompleteList; }
            set
            {
                OnPropertyChanging("AutoCompleteList");
                _autoCompleteList = value;
                OnPropertyChanged("AutoCompleteList");
                // Revalidates even when the same list is assigned, because list membership decides
                // the not-in-list error.
                ValidateValue();
            }
        }
        public bool ShowClearTextButton
        {
            get { return _showClearTextButton; }
            set
            {
                if (value == _showClearTextButton)
                    return;
                OnPropertyChanging("ShowClearTextButton");
                _showClearTextButton = value;
                OnPropertyChanged("ShowClearTextButton");
            }
        }
        public bool SelectAllOnFocus
        {
            get { return _selectAllOnFocus; }
            set
            {
                if (value == _selectAllOnFocus)
                    return;
                OnPropertyChanging("SelectAllOnFocus");
                _selectAllOnFocus = value;
                OnPropertyChanged("SelectAllOnFocus");
            }
        }
        public bool Enabled
        {
            get { return _stringParameter.Enabled; }
            // Raises no notification itself. The Enabled branch of OnParameterPropertyChanged
            // relays the change and revalidates.
            set { _stringParameter.Enabled = value; }
        }

        public bool IsEmpty { get { return string.IsNullOrEmpty(_stringParameter.Value); } }

        /// <summary>
        /// For this field's own parameter, an Enabled change notifies and revalidates, and a Value
        /// change only notifies. A Values change rebuilds the list through the AutoCompleteList
        /// setter, which revalidates. For any other parameter, a name match against HostParameters
        /// refreshes Value and revalidates, since the result may depend on host values.
        /// </summary>
        protected override void OnParameterPropertyChanged(IXtParameter parameter, string paramPropertyName)
        {
            if (parameter == _stringParameter)
            {
                if (paramPropertyName == ParameterPropertyNames.Parameter.Enabled)
                {
                    OnPropertyChanged("Enabled");
                    ValidateValue();
                }
                else if (paramPropertyName == "Value")
                {
                    OnPropertyChanged("Value");
                }
                else if (paramPropertyName == "Values")
                {
                    AutoCompleteList = _stringParameter.Values.ToList();
                }
            }
            else if (_stringParameter.HostParameters.Any(a => a.Name == parameter.Name))
            {
                OnPropertyChanged("Value");
                ValidateValue();
            }
        }

        public void ValidateValue()
        {
            // A disabled field skips the tool's validation and passes a null result to
            // SetMessages.
            var validationResult = Enabled ? _tool.ValidateParameter(_stringParameter, _toolVM.Parameters, null, false, false) : null;
            var propertyName = "Value";
            IXtValidationResult result = validationResult;
            const bool summary = true;
            SetMessages(propertyName, result, summary);
            // The list check runs only for a non-blank value with no tool errors and a non-null
            // list. An empty list accepts any value.
            if (!string.IsNullOrWhiteSpace(Value) && !HasErrors && AutoCompleteList != null)
            {
                if (!AutoCompleteList.Any())
                    return;
                // The match is exact and case-sensitive, so with a list of "A" and "B" the values
                // "a" and "C" both get the not-in-list error.
                if (!AutoCompleteList.Contains(Value))
                {
                    Messages.SetErrors(propertyName, new[] { Resources.XtStringControl_ValueNotInAutoCompleteList });
                }
            }
        }

        #endregion
    }
}
