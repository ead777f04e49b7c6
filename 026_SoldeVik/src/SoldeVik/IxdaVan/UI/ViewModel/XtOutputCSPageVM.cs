/*
 * View model for a page that chooses the output coordinate system, using an option enum parameter
 * (named by primaryParamName) and an output spatial reference parameter. An editable control is
 * bound to the output parameter. A read-only control is bound to a private input spatial reference
 * parameter that starts with no coordinate system. When the option is UseCoordinateSystemOf,
 * Complete and Error come from the editable control. For any other option they come from the
 * read-only control, which is refreshed from the output parameter after the tool updates. Property
 * setters store the value and call UpdateParameters between the changing and changed
 * notifications.
 */
namespace SoldeVik.IxdaVan.UI.ViewModel
{
    using System.Windows.Controls;
    using SoldeVik.IxdaVan.Core;
    using SoldeVik.IxdaVan.Core.Enums;
    using SoldeVik.IxdaVan.Tools;
    using SoldeVik.IxdaVan.UI.View;

    public sealed class XtOutputCSPageVM : XtBaseParamPageVM
    {
        #region Fields
        /// <summary>
        /// This parameter is created locally and never added to the tool's parameter collection. It
        /// only feeds the read-only control.
        /// </summary>
        private XtCoordinateSystemParameter _inputSR;
        #endregion

        #region Private Properties
        private XtCoordinateSystemParameter OutputSpatialReferenceParam { get; }

        private XtEnumValueParameter<OutputCSOption> OutputCSOptionParameter
        {
            get { return (XtEnumValueParameter<OutputCSOption>)_toolVM.Parameters[_primaryParamName]; }
        }
        #endregion

        #region Constructor
        public XtOutputCSPageVM(IXtTool tool, XtBaseToolVM toolVM, string primaryParamName, string outputSpatialRefParameterName)
              : base(tool, toolVM, primaryParamName)
        {
            OutputSpatialReferenceParam = (XtCoordinateSystemParameter)_toolVM.Parameters[outputSpatialRefParameterName];
            // Its coordinate system is cleared so the read-only control shows nothing until the
            // first relevant DisplayValue change.
            _inputSR = new XtCoordinateSystemParameter(_tool.Name, "Input Spatial Reference", 
                XtParameterType.Required, XtParameterDirection.Input);
            _inputSR.CoordinateSystem = null;

            OutputSpatialReferenceReadOnlyControlVM = new XtSpatialReferenceReadOnlyControlVM(_tool, _toolVM, _inputSR);
            OutputSpatialReferenceControlVM = new XtSpatialReferenceControlVM(_tool, _toolVM, OutputSpatialReferenceParam);
        }
        #endregion

        #region Base override
        protected override void OnParameterPropertyChanged(IXtParameter parameter, string paramPropertyName)
        {
            base.OnParameterPropertyChanged(parameter, paramPropertyName);

            // The second name is compared as the literal "OutputSpatialReference", not against the
            // constructor's outputSpatialRefParameterName.
            if (parameter.Name == _primaryParamName || parameter.Name == "OutputSpatialReference")
            {
                // The refresh runs only for DisplayValue changes, and only while the option is not
                // UseCoordinateSystemOf.
                if (paramPropertyName != ParameterPropertyNames.Parameter.DisplayValue ||
                    OutputCSOptionParameter.Value == OutputCSOption.UseCoordinateSystemOf) return;

                // The tool update runs before the copy, so the read-only control shows the output
                // parameter's coordinate system as it stands after the update.
                _tool.UpdateParameters(_toolVM.Parameters, null);
                _inputSR.CoordinateSystem = OutputSpatialReferenceParam.CoordinateSystem;
                OutputSpatialReferenceReadOnlyControlVM.SpatialReference = _inputSR.CoordinateSystem;
            }
        }
        #endregion

        #region Public Properties
        public XtSpatialReferenceControlVM OutputSpatialReferenceControlVM { get; }
        public XtSpatialReferenceReadOnlyControlVM OutputSpatialReferenceReadOnlyControlVM { get; }

        public OutputCSOption OutputCSOptionValue
        {
            get { return OutputCSOptionParameter.Value; }
            set
            {
                this.OnPropertyChanging("OutputCSOptionValue");
                OutputCSOptionParameter.Value = value;
                _tool.UpdateParameters(_toolVM.Parameters, null);
                this.OnPropertyChanged("OutputCSOptionValue");
            }
        }

        public IXtSpatialReference OutputSpatialRefValue
        {
            get { return this.OutputSpatialReferenceParam.CoordinateSystem; }
            set
            {
                this.OnPropertyChanging("OutputSpatialRefValue");
                this.OutputSpatialReferenceParam.CoordinateSystem = value;
                _tool.UpdateParameters(_toolVM.Parameters, null);
                this.OnPropertyChanged("OutputSpatialRefValue");
            }
        }
        #endregion

        #region Override
        protected override UserControl ConstructView()
        {
            return new XtOutputCSPage { DataContext = this };
        }

        public override bool Complete
        {
            get
            {
                // For example, with UseCoordinateSystemOf selected, an empty editable control
                // makes the page incomplete even if the read-only one is complete.
                bool isValid = this.OutputCSOptionValue == OutputCSOption.UseCoordinateSystemOf
                    ? OutputSpatialReferenceControlVM.Complete
                    : OutputSpatialReferenceReadOnlyControlVM.Complete;

                // The base completeness is still required. Error, below, reports only the chosen
                // control's message and not base.Error.
                return base.Complete && isValid;
            }
        }

        public override string Error
        {
            get
            {
                if (OutputCSOptionValue == OutputCSOption.UseCoordinateSystemOf)
                {
                    return OutputSpatialReferenceControlVM.Error;
                }
                else
                {
                    return OutputSpatialReferenceReadOnlyControlVM.Error;
                }
            }
        }
        #endregion
    }
}
