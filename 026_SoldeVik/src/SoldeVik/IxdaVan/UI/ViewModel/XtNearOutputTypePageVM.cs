/*
 * Backs the page where the near tool's output kind is chosen as either a feature class or a table,
 * held in an enum primary parameter. The page builds one data source selector for the
 * "outputFeatureClass" entry and another for "outputTable". Complete, Error and Warning each
 * delegate to the selector that matches the current output type, and fall back to the base
 * otherwise. Setting OutputType writes the parameter and has the tool update its parameters before
 * the change is announced.
 */
using System;
using System.Windows.Controls;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.View;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public sealed class XtNearOutputTypePageVM : XtBaseParamPageVM
    {
        #region Constructor

        public XtNearOutputTypePageVM(IXtTool tool, XtBaseToolVM toolVm, String primaryParamName)
            : base(tool, toolVm, primaryParamName)
        {
            // The "as" cast yields null when an entry is missing or is not a data source
            // parameter, and that null is what the selector receives.
            OutputFeatureClassVM = new XtDataSourceSelectorVM(tool, toolVm, _toolVM.Parameters["outputFeatureClass"] as IXtDataSourceParameter);
            OutputTableVM = new XtDataSourceSelectorVM(tool, toolVm, _toolVM.Parameters["outputTable"] as IXtDataSourceParameter);
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// The parameter is looked up by the primary name on each access. The explicit cast throws
        /// if the entry is not an enum parameter of this type.
        /// </summary>
        private XtEnumValueParameter<NearOutputType> OutputTypeParameter { get { return (XtEnumValueParameter<NearOutputType>)_toolVM.Parameters[_primaryParamName]; } }

        public NearOutputType OutputType
        {
            get
            {
                return OutputTypeParameter.Value;
            }
            set
            {
                OnPropertyChanging("OutputType");
                OutputTypeParameter.Value = value;
                // Updating the tool's parameters before OnPropertyChanged means that handlers
                // reacting to the change already see the recomputed parameters.
                _tool.UpdateParameters(_toolVM.Parameters, null);
                OnPropertyChanged("OutputType");
            }
        }

        public XtDataSourceSelectorVM OutputFeatureClassVM { get; private set; }
        public XtDataSourceSelectorVM OutputTableVM { get; private set; }

        #endregion Properties

        #region Override

        protected override System.Windows.Controls.UserControl ConstructView()
        {
            return new XtNearOutputTypePage() { DataContext = this };
        }

        public override bool Complete
        {
            get
            {
                // For any output type other than the two handled ones, p stays true, so the base
                // alone decides.
                bool p = true;
                switch (this.OutputType)
                {
                    case NearOutputType.FeatureClass:
                        {
                            p = this.OutputFeatureClassVM.Complete;
                            break;
                        }
                    case NearOutputType.Table:
                        {
                            p = this.OutputTableVM.Complete;
                            break;
                        }
                }
                // The non-short-circuiting & evaluates both operands, and the page is complete
                // only when both the base and the selected output are complete.
                return (base.Complete & p);
            }
        }

        public override string Error
        {
            get
            {
                // For FeatureClass and Table only the selector's error is returned and base.Error
                // is dropped, unlike Complete, which combines both.
                switch (this.OutputType)
                {
                    case NearOutputType.FeatureClass:
                        {
                            return this.OutputFeatureClassVM.Error;
                        }
                    case NearOutputType.Table:
                        {
                            return this.OutputTableVM.Error;
                        }
                }
                return base.Error;
            }
        }

        public override string Warning
        {
            get
            {
                // Warning follows the same rule as Error, so the base warning is shown only for
                // other output types.
                switch (this.OutputType)
                {
                    case NearOutputType.FeatureClass:
                        {
                            return this.OutputFeatureClassVM.Warning;
                        }
                    case NearOutputType.Table:
                        {
                            return this.OutputTableVM.Warning;
                        }
                }
                return base.Warning;
            }
        }

        #endregion Override
    }
}
