/*
 * Page view model for choosing a delimiter from the DelimiterType enum, with a text box for a
 * custom delimiter. Two tool parameters back it: the primary enum parameter and a secondary string
 * parameter looked up by name in the tool view model's parameter set. Setting DelimiterValue or
 * CustomDelimiter writes straight through to those parameters. Editing the custom text, switching
 * to Custom and any watched parameter change each rerun the tool's validation of the custom value,
 * and its messages are stored under the CustomDelimiter key. Label, tooltip and watermark texts
 * fall back lazily to the parameters' own metadata.
 */
using System;
using System.Linq;
using System.Resources;
using System.Windows.Controls;
using System.Windows.Input;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.Tools.Customization;
using SoldeVik.IxdaVan.UI.Common;
using SoldeVik.IxdaVan.UI.View;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public class XtDelimiterPageVM : XtBaseParamPageVM
    {
        private string _customDelimiter;
        private Tuple<DelimiterType, string> _delimiterValue;
        private string _tooltip;
        private string _label;
        private string _watermark;

        private string _tooltipCustom;
        private string _labelCustom;
        private string _watermarkCustom;

        public XtDelimiterPageVM(IXtTool tool, XtBaseToolVM toolVM, string primaryParamName, string secParamName) : base(tool, toolVM, primaryParamName)
        {
            _title = Properties.Resources.XtDelimiterPage_Label;
            // Fetched with as, so a parameter that does not implement IXtStringValueParameter
            // gives null rather than a cast exception.
            CustomDelimiterParam = toolVM.Parameters[secParamName] as IXtStringValueParameter;
            // Picks the entry whose enum value matches the parameter's current value, and
            // assigning through the property also sets IsTextBoxEnabled.
            DelimiterValue = Delimiters.Where(s => s.Item1 == DelimiterParam.Value).FirstOrDefault();
            CustomDelimiter = CustomDelimiterParam.Value;
            // Clearing goes through the property setter, so the parameter is emptied and
            // validation reruns as well.
            ClearContentCommand = new RelayCommand(_ => CustomDelimiter = string.Empty);
        }

        public ICommand ClearContentCommand { get; }

        public override bool Complete
        {
            get
            {
                // Only the Custom choice adds a requirement: Custom with an empty text box is
                // incomplete, while any other delimiter ignores the text.
                return base.Complete && (DelimiterValue.Item1 == DelimiterType.Custom ? !string.IsNullOrEmpty(CustomDelimiter) : true);
            }
        }

        public string CustomDelimiter
        {
            get => _customDelimiter;
            set
            {
                OnPropertyChanging(nameof(CustomDelimiter));
                _customDelimiter = value;
                // The backing field and the tool parameter are kept equal, and validation runs
                // after the change notification so it sees the new value.
                CustomDelimiterParam.Value = value;
                OnPropertyChanged(nameof(CustomDelimiter));
                ValidateCustomDelimiter();
            }
        }

        public string DelimiterLabel => SoldeVik.IxdaVan.Core.Properties.Resources.Export2File_delimiterUI_DisplayName;

        public string DelimiterTooltip
        {
            get
            {
                // An empty cached value falls back to the primary parameter's description on each
                // read, so setting an empty string restores the default. The other text properties
                // below follow the same rule.
                if (string.IsNullOrEmpty(_watermark))
                    _watermark = PrimaryParam.Description;
                return _watermark;
            }

            set
            {
                OnPropertyChanging(nameof(DelimiterTooltip));
                _watermark = value;
                OnPropertyChanged(nameof(DelimiterTooltip));
            }
        }

        public string CustomDelimiterTooltip
        {
            get
            {
                if (string.IsNullOrEmpty(_tooltipCustom))
                    _tooltipCustom = CustomDelimiterParam.Description;
                return _tooltipCustom;
            }

            set
            {
                OnPropertyChanging(nameof(CustomDelimiterTooltip));
                _tooltipCustom = value;
                OnPropertyChanged(nameof(CustomDelimiterTooltip));
            }
        }

        public string CustomDelimiterLabel
        {
            get
            {
                if (string.IsNullOrEmpty(_labelCustom))
                    _labelCustom = CustomDelimiterParam.DisplayName;
                return _labelCustom;
            }
            set
            {
                OnPropertyChanging(nameof(CustomDelimiterLabel));
                _labelCustom = value;
                OnPropertyChanged(nameof(CustomDelimiterLabel));
            }
        }

        public string CustomDelimiterWatermark
        {
            get
            {
                if (string.IsNullOrEmpty(_watermarkCustom))
                    _watermarkCustom = CustomDelimiterParam.Tooltip;
                return _watermarkCustom;
            }
            set
            {
                OnPropertyChanging(nameof(CustomDelimiterWatermark));
                _watermarkCustom = value;
                OnPropertyChanged(nameof(CustomDelimiterWatermark));
            }
        }

        public System.Collections.Generic.IEnumerable<Tuple<DelimiterType, string>> Delimiters
        {
            get
            {
                try
                {
                    var enumType = typeof(DelimiterType);
                    var resManager = XtToolCustomizer.FindResourceManagers(enumType);
                    // Pairs each enum member with its localized display string from the resource
                    // managers found for DelimiterType. The sequence is lazy, so the string
                    // lookups happen when the caller enumerates it.
                    return Enum.GetValues(enumType).Cast<object>().Select(a => Tuple.Create((DelimiterType)a, XtToolCustomizer.GetEnumString(resManager, enumType, a)));
                }
                catch (Exception)
                {
                }

                // Reached only when finding resource managers or reading the enum values throws,
                // so the property then returns null.
                return null;
            }
        }

        public Tuple<DelimiterType, string> DelimiterValue
        {
            get => _delimiterValue;
            set
            {
                _delimiterValue = value;
                DelimiterParam.Value = value.Item1;
                OnPropertyChanging(nameof(DelimiterValue));
                // Only the Custom choice enables the text box and validates its content. Any other
                // choice disables the box without revalidating.
                if (value.Item1 == DelimiterType.Custom)
                {
                    IsTextBoxEnabled = true;
                    ValidateCustomDelimiter();
                }
                else
                {
                    IsTextBoxEnabled = false;
                }
                OnPropertyChanged(nameof(DelimiterValue));
            }
        }

        public bool IsTextBoxEnabled { get; set; }

        private IXtStringValueParameter CustomDelimiterParam { get; set; }

        /// <summary>
        /// Casts the primary parameter on each access, so this page expects an
        /// XtEnumValueParameter&lt;DelimiterType&gt; as its primary parameter.
        /// </summary>
        private XtEnumValueParameter<DelimiterType> DelimiterParam => (XtEnumValueParameter<DelimiterType>)PrimaryParam;

        protected override UserControl ConstructView()
        {
            return new XtDelimiterPage { DataContext = this };
        }

        protected override void OnParameterPropertyChanged(IXtParameter parameter, string paramPropertyName)
        {
            // A change to any watched parameter, whichever it is, revalidates the custom
            // delimiter.
            ValidateCustomDelimiter();
        }

        private void ValidateCustomDelimiter()
        {
            // The tool receives the whole parameter set, so its rule for the custom value can
            // depend on other parameters.
            var result = _tool.ValidateParameter(CustomDelimiterParam, _toolVM.Parameters, null);
            SetMessages(nameof(CustomDelimiter), result);
        }
    }
}
