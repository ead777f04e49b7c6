/*
 * Backs the output page of the split-by-attributes tool, where the output type stored in the
 * page's primary enum parameter decides how Error and Complete are judged. Saving into one
 * workspace hands validation to a data source selector over the "OutputWorkspace" parameter.
 * Applying a template per field value is always valid, and other types use the base rules. Setting
 * the type pushes the parameters back to the tool and refreshes its error state, while outside
 * changes to the parameter only re-raise the notification.
 */
using System.Windows.Controls;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.View;
using SoldeVik.IxdaVan.UI.ViewModel.Extensions;
using SoldeVik.Utils.Configurator;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public sealed class XtSplitLayerByAttributesOutputPageVM : XtBaseParamPageVM
    {
        #region Property Names

        /// <summary>
        /// The property name is taken once from an expression over OutputType, so notifications use
        /// the same string as the property itself.
        /// </summary>
        private static class PropertyNames
        {
            public static readonly string OutputTypeName;

            static PropertyNames()
            {

                OutputTypeName = ReflectionUtils.GetPropertyName<XtSplitLayerByAttributesOutputPageVM, SplitByAttributesOutputType>(_ => _.OutputType);
            }
        }

        #endregion

        public XtSplitLayerByAttributesOutputPageVM(IXtTool tool, XtBaseToolVM toolVM, string parameterName) : base(tool, toolVM, parameterName)
        {
            OutputStorageVM = new XtDataSourceSelectorVM(tool, toolVM, OutputStorageParameter);
        }

        protected override UserControl ConstructView()
        {
            return new XtSplitLayerByAttributesOutputPage { DataContext = this };
        }

        protected override void Dispose(bool disposing)
        {
            // The selector is released only on an explicit Dispose that has not already run, and
            // the base call follows in every case.
            if (!IsDisposed && disposing)
            {
                if (OutputStorageVM != null) OutputStorageVM.Dispose();
            }
            base.Dispose(disposing);
        }

        public override string Error
        {
            get
            {
                switch (OutputType)
                {
                    case SplitByAttributesOutputType.SaveInOneWorkspaceParameter:
                        return OutputStorageVM.Error;
                    case SplitByAttributesOutputType.ApplyTemplateBasedOnFieldValue:
                        return string.Empty;
                    default:
                        return base.Error;
                }
            }
        }

        public override bool Complete
        {
            get
            {
                switch (OutputType)
                {
                    case SplitByAttributesOutputType.SaveInOneWorkspaceParameter:
                        // A single workspace needs both a blank selector error and a non-empty
                        // workspace parameter, so an error-free but empty selection still counts
                        // as incomplete.
                        return string.IsNullOrWhiteSpace(OutputStorageVM.Error) && !OutputStorageParameter.IsEmpty;
                    case SplitByAttributesOutputType.ApplyTemplateBasedOnFieldValue:
                        return true;
                    default:
                        return base.Complete;
                }
            }
        }

        protected override void OnParameterPropertyChanged(IXtParameter parameter, string paramPropertyName)
        {
            base.OnParameterPropertyChanged(parameter, paramPropertyName);
            // Reacts to changes made to the output type parameter from outside this page, whether
            // reported as its Value property or as a generic value change. It re-raises OutputType
            // so that bound controls and the Error and Complete switches see the new type.
            if (parameter.Name == ParameterNames.OUTPUT_TYPE_PARAM_NAME &&
                   (paramPropertyName == XtEnumValueParameter<SplitByAttributesOutputType>.PropertyNames.Value ||
                   ParameterPropertyNames.Parameter.IsValueChanged(paramPropertyName)))
            {
                OnPropertyChanged(PropertyNames.OutputTypeName);
            }
        }

        private XtWorkspaceParameter OutputStorageParameter => (XtWorkspaceParameter)_toolVM.Parameters["OutputWorkspace"];

        public XtDataSourceSelectorVM OutputStorageVM { get; private set; }

        #region Properties

        public SplitByAttributesOutputType OutputType
        {
            get { return ((XtEnumValueParameter<SplitByAttributesOutputType>)PrimaryParam).Value; }
            set
            {
                if (value == OutputType)
                    return;
                OnPropertyChanging(PropertyNames.OutputTypeName);
                ((XtEnumValueParameter<SplitByAttributesOutputType>)PrimaryParam).Value = value;
                OnPropertyChanged(PropertyNames.OutputTypeName);
                // After storing the type, the tool recomputes its parameters and the tool view
                // model refreshes its error, since Error and Complete here switch on the new type.
                _tool.UpdateParameters(_toolVM.Parameters);
                _toolVM.OnErrorPropertyChange();
            }
        }

        #endregion
    }
}
