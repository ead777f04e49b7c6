/*
 * A page view-model whose primary enum parameter, named by the caller, decides whether random
 * input comes from a map extent or from a data source. The constructor creates an extent control
 * bound to the random extent parameter and a data source selector bound to the input data source
 * parameter. It initializes the selector immediately and notifies the tool view-model if a layer
 * is already selected. Complete, Error and Warning dispatch on the current choice to the matching
 * nested view-model, falling back to the base class for other values. Changes to the primary
 * parameter's text value keep the extent control's visibility in step with the choice.
 */
using System.Linq.Expressions;
using Params = SoldeVik.IxdaVan.Core.ParameterPropertyNames.Parameter;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Tools;
using System.Windows.Controls;
using SoldeVik.IxdaVan.UI.View;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    /// <summary>
    /// Used by Random Sampling and Random Surface Sampling tools to ask for input type and corresponding data.
    /// </summary>
    public sealed class XtRandomInputTypePageVM : XtBaseParamPageVM
    {
        #region Constructors

        public XtRandomInputTypePageVM(IXtTool tool, XtBaseToolVM toolVM, string primaryParamName)
            : base(tool, toolVM, primaryParamName)
        {
            // The extent control starts visible only when the current choice is SelectExtent.
            _extentControlVM = new XtExtentControlVM(tool, toolVM, (XtExtentParameter)_toolVM.Parameters[CreateRandomSamplingPoints.ParamInfo.RANDOM_EXTENT])
            {
                Visible = RandomInputTypeParameter.Value == RandomInputType.SelectExtent
            };
            _dataSourceSelectorVM = new XtDataSourceSelectorVM(tool, toolVM,
                (IXtDataSourceParameter)_toolVM.Parameters[CreateRandomSamplingPoints.ParamInfo.INPUT_DATA_SOURCE], false, null);
            // Initializing first lets the SelectedLayer check below see any selection that
            // initialization produced.
            _dataSourceSelectorVM.Initialize();

            if (_dataSourceSelectorVM.SelectedLayer != null)
                (toolVM as XtCreateRandomSamplingPointsVM).SelectedTOCLayerUpdate();
        }
        #endregion

        #region Private Properties + Properties
        private XtEnumValueParameter<RandomInputType> RandomInputTypeParameter
        {
            get { return (XtEnumValueParameter<RandomInputType>)_toolVM.Parameters[_primaryParamName]; }
        }

        public RandomInputType RandomInputTypeChoice
        {
            get { return RandomInputTypeParameter.Value; }
            set
            {
                OnPropertyChanging("RandomInputType");
                RandomInputTypeParameter.Value = value;
                // Dependent parameters are recalculated before listeners receive the change
                // notification.
                _tool.UpdateParameters(_toolVM.Parameters, null);
                OnPropertyChanged("RandomInputType");
            }
        }
        #endregion

        #region Overrides of XtBasePageVM

        /// <summary>
        /// For example, with DataSource chosen and an incomplete selector the page is not complete;
        /// any other choice depends only on base.Complete.
        /// </summary>
        public override bool Complete
        {
            get
            {
                bool ready = true;
                switch (RandomInputTypeChoice)
                {
                    case RandomInputType.SelectExtent:
                        ready = _extentControlVM.Complete;
                        break;
                    case RandomInputType.DataSource:
                        ready = _dataSourceSelectorVM.Complete;
                        break;
                }
                return base.Complete && ready;
            }
        }

        public override string Error
        {
            get
            {
                // Returns the matching nested error directly; choices other than the two cases use
                // the base class message.
                switch (RandomInputTypeChoice)
                {
                    case RandomInputType.SelectExtent:
                        return _extentControlVM.Error;
                    case RandomInputType.DataSource:
                        return _dataSourceSelectorVM.Error;
                }
                return base.Error;
            }
        }

        public override string Warning
        {
            get
            {
                // Same dispatch as Error: the active sub-control supplies the warning, and any
                // other choice falls back to base.Warning.
                switch (RandomInputTypeChoice)
                {
                    case RandomInputType.SelectExtent:
                        return _extentControlVM.Warning;
                    case RandomInputType.DataSource:
                        return _dataSourceSelectorVM.Warning;
                }
                return base.Warning;
            }
        }

        /// <summary>
        /// Constructs new View associated with this View-Model.
        /// </summary>
        /// <returns>New associated View.</returns>
        protected override UserControl ConstructView()
        {
            return new XtRandomInputTypePage { DataContext = this };
        }

        public XtExtentControlVM ExtentControlVM
        {
            get { return _extentControlVM; }
        }

        public XtDataSourceSelectorVM DataSourceSelectorVM
        {
            get { return _dataSourceSelectorVM; }
        }

        protected override void OnParameterPropertyChanged(IXtParameter parameter, string parameterPropertyName)
        {
            // Base handling runs first, then visibility is recomputed with the same rule the
            // constructor uses.
            base.OnParameterPropertyChanged(parameter, parameterPropertyName);
            if (parameterPropertyName == Params.ValueAsText)
            {
                // An ordinal comparison matches the parameter name exactly, so only the primary
                // parameter toggles the extent control.
                if (string.CompareOrdinal(parameter.Name, _primaryParamName) == 0)
                    _extentControlVM.Visible = RandomInputTypeParameter.Value == RandomInputType.SelectExtent;
            }
        }
        #endregion

        #region Private Members
        /// <summary>
        /// Both are created once in the constructor and never replaced.
        /// </summary>
        private readonly XtExtentControlVM _extentControlVM;
        private readonly XtDataSourceSelectorVM _dataSourceSelectorVM;
        #endregion
    }
}
