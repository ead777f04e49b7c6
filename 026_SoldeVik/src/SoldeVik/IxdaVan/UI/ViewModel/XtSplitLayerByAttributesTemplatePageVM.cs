/*
 * Drives the template page of the split-by-attributes tool, where the user edits the template
 * string and the dataset name postfix type, or generates a default template from the input layer
 * and the selected split fields. Each edit writes straight into a named tool parameter and then
 * asks the tool to recompute its parameters. Selecting more than one split field forces the
 * postfix back to None and disables the field-value choice. The page is complete only when a
 * field-value postfix is chosen or the template is not blank.
 */
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.Common;
using SoldeVik.IxdaVan.UI.View;
using SoldeVik.IxdaVan.UI.ViewModel.Extensions;
using SoldeVik.Utils.Configurator;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public sealed class XtSplitLayerByAttributesTemplatePageVM : XtBaseParamPageVM
    {
        #region Property Names

        /// <summary>
        /// These names are used for change notifications and are taken once from expressions over
        /// the properties, so they match the property names.
        /// </summary>
        private static class PropertyNames
        {
            public static readonly string IsAppendFieldValueEnabledName;
            public static readonly string TemplateName;
            public static readonly string PostfixTypeName;

            static PropertyNames()
            {
                IsAppendFieldValueEnabledName = ReflectionUtils.GetPropertyName<XtSplitLayerByAttributesTemplatePageVM, bool>(_ => _.IsAppendFieldValueEnabled);
                TemplateName = ReflectionUtils.GetPropertyName<XtSplitLayerByAttributesTemplatePageVM, string>(_ => _.Template);
                PostfixTypeName = ReflectionUtils.GetPropertyName<XtSplitLayerByAttributesTemplatePageVM, DatasetNamePostfixType>(_ => _.PostfixType);
            }
        }

        #endregion


        /// <summary>
        /// The template parameter is the page's primary parameter, which also supplies
        /// TemplateDescription and TemplateTooltip.
        /// </summary>
        public XtSplitLayerByAttributesTemplatePageVM(IXtTool tool, XtBaseToolVM toolVM) : base(tool, toolVM, ParameterNames.TEMPLATE_PARAM_NAME)
        {
        }

        protected override UserControl ConstructView()
        {
            return new XtSplitLayerByAttributesTemplatePage { DataContext = this };
        }

        protected override void OnParameterPropertyChanged(IXtParameter parameter, string paramPropertyName)
        {
            base.OnParameterPropertyChanged(parameter, paramPropertyName);
            if (parameter.Name == ParameterNames.SPLIT_BY_FIELDS_PARAM_NAME &&
                   (ParameterPropertyNames.FieldsBased.SelectedFields == paramPropertyName ||
                   ParameterPropertyNames.Parameter.IsValueChanged(paramPropertyName)))
            {
                var selectedFields = SplitByFieldParameter.SelectedFields;
                // For example, with fields A and B selected the count is 2, so the postfix is
                // reset to None, matching IsAppendFieldValueEnabled becoming false. With one field
                // or a null selection the postfix is left as it is.
                if (selectedFields != null && selectedFields.Count() > 1)
                    PostfixType = DatasetNamePostfixType.None;

                // The tool is updated even when the postfix was not reset, and the enabled flag is
                // re-raised so the postfix control reflects the new field count.
                _tool.UpdateParameters(_toolVM.Parameters);
                OnPropertyChanged(PropertyNames.IsAppendFieldValueEnabledName);
            }
            else if (parameter.Name == ParameterNames.TEMPLATE_PARAM_NAME &&
                    (paramPropertyName == XtStringValueParameter.PropertyNames.Value ||
                    ParameterPropertyNames.Parameter.IsValueChanged(paramPropertyName)))
            {
                // Outside changes to the template value are forwarded only as a Template
                // notification, with no tool update.
                OnPropertyChanged(PropertyNames.TemplateName);
            }

        }


        public override bool Complete
        {
            get
            {
                // For example, with the postfix set to None and a template of only spaces, the
                // page is incomplete even if the base checks pass; choosing FieldValue makes the
                // template optional.
                if (base.Complete && (PostfixType == DatasetNamePostfixType.FieldValue || !string.IsNullOrWhiteSpace(Template)))
                    return true;
                return false;
            }
        }

        #region Property Parameters
        /// <summary>
        /// Вспомогательный параметр
        /// для получения значения шаблона
        /// </summary>
        private XtStringValueParameter TemplateParameter => (XtStringValueParameter)_toolVM.Parameters[ParameterNames.TEMPLATE_PARAM_NAME];
        /// <summary>
        /// Each accessor looks its parameter up by name on every read and casts it, so a parameter
        /// of another type throws InvalidCastException.
        /// </summary>
        private XtFeatureLayerParameter InputFeaturesParameter => (XtFeatureLayerParameter)_toolVM.Parameters[ParameterNames.INPUT_FEATURES_PARAM_NAME];
        private IXtFieldsParameter SplitByFieldParameter => (IXtFieldsParameter)_toolVM.Parameters[ParameterNames.SPLIT_BY_FIELDS_PARAM_NAME];
        private XtEnumValueParameter<DatasetNamePostfixType> AppendValueParameter => (XtEnumValueParameter<DatasetNamePostfixType>)_toolVM.Parameters[ParameterNames.APPEND_POSTFIX_PARAM_NAME];
        private XtEnumValueParameter<SplitByAttributesOutputType> OutTypeParameter => (XtEnumValueParameter<SplitByAttributesOutputType>)_toolVM.Parameters[ParameterNames.OUTPUT_TYPE_PARAM_NAME];

        #endregion

        #region Properties

        /// <summary>
        /// Текущее значение шаблона
        /// </summary>
        public string Template
        {
            get { return TemplateParameter.Value; }
            set
            {
                // There is no equality guard here, so assigning the same text still raises
                // notifications and reruns the tool's parameter update.
                OnPropertyChanging(PropertyNames.TemplateName);
                TemplateParameter.Value = value;
                OnPropertyChanged(PropertyNames.TemplateName);
                _tool.UpdateParameters(_toolVM.Parameters);
            }
        }

        /// <summary>
        /// Сгенерировать шаблон на основе выбранных полей и 
        /// входного слоя
        /// </summary>
        public ICommand GenerateTemplateCommand
        {
            get
            {
                return new RelayCommand(_ =>
                {
                    // A new command is built on each read of the property, and each execution adds
                    // one to the usage counter under the tool name. Assigning through Template
                    // then brings the usual notifications and tool update.
                    global::IxdaVan.StatisticsRegistry.IncrementValue(_tool.Name, StatisticsPropertyType.GenerateTemplate, 1);
                    Template = XtSplitLayerByAttributesTool.GenerateDefaultTemplate(
                        InputFeaturesParameter.Layer, SplitByFieldParameter.SelectedFields);
                });
            }
        }

        /// <summary>
        /// Способ добавления значени полей в наименования выходных классов
        /// </summary>
        public DatasetNamePostfixType PostfixType
        {
            get { return AppendValueParameter.Value; }
            set
            {
                // The setter follows the same sequence as Template: it notifies around the
                // parameter write, then lets the tool recompute its parameters.
                OnPropertyChanging(PropertyNames.PostfixTypeName);
                AppendValueParameter.Value = value;
                OnPropertyChanged(PropertyNames.PostfixTypeName);
                _tool.UpdateParameters(_toolVM.Parameters);
            }
        }

        /// <summary>
        /// Значение индицирует можно ли выбрать
        /// способ указания постфикса
        /// как FieldValue
        /// </summary>
        public bool IsAppendFieldValueEnabled
        {
            get
            {
                // A null selection is treated as empty, so with no fields the count is 0 and the
                // field-value postfix stays available.
                var selFields = SplitByFieldParameter.SelectedFields ?? Enumerable.Empty<IXtField>();
                return selFields.Count() < 2;
            }
        }

        public string TemplateDescription { get { return PrimaryParam.Description; } }
        public string TemplateTooltip { get { return PrimaryParam.Tooltip; } }
        #endregion
    }
}
