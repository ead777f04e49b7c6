/*
 * Backs the page where the user picks how points are placed along features: by map distance, by
 * number of points, or as directed points. The constructor builds controls for the interval
 * length, the interval count and the direction, each bound to a tool parameter looked up by name
 * in the tool view model's parameter collection. Setting PointType writes the category parameter
 * and then pushes the whole parameter set to the tool. Parameter value changes are passed on as
 * Visibility notifications to the matching control so its bindings re-evaluate. Error and Complete
 * each check only the control or parameter that belongs to the current PointType.
 */
namespace SoldeVik.IxdaVan.UI.ViewModel
{
    using System.Windows;
    using System.Windows.Controls;
    using SoldeVik.IxdaVan.Core;
    using SoldeVik.IxdaVan.Tools;
    using SoldeVik.IxdaVan.Core.Enums;
    using SoldeVik.IxdaVan.Core.Utilities;
    using SoldeVik.IxdaVan.UI.Common;
    using SoldeVik.IxdaVan.UI.View;
    using SoldeVik.IxdaVan.UI.ViewModel.ControlVMs;
    using SoldeVik.IxdaVan.UI.Properties;

    public sealed class XtFeatures2PointPointTypePageVM : XtBaseParamPageVM
    {
        #region constructors & destructors
        public XtFeatures2PointPointTypePageVM(IXtTool tool, XtBaseToolVM toolVM, string primaryParamName)
            : base(tool, toolVM, primaryParamName)
        {
            // The interval length control wraps the map distance parameter.
            IntervalLengthControlVM = new XtDistanceControlVM(tool, toolVM, IntervalLengthParameter);

            // The vertex count parameter is also wrapped in a distance control, so both intervals
            // share one control type.
            IntervalCountControlVM = new XtDistanceControlVM(tool, toolVM, IntervalCountParameter);

            // Reads the same key that PointDirectionParameter uses, but from the toolVM argument
            // rather than the _toolVM field.
            IXtParameter directionParam = toolVM.Parameters[ToolOptions.PointDirectionParamName];
            _directionVM = new EnumSimpleControlVM<PointDirection>(tool, _toolVM, directionParam)
            {
                Label = Resources.FeatureToPoints_Direction_Label,
                ShowLabel = true
            };
        }

        #endregion

        #region private properties
        private IXtNumericParameter IntervalLengthParameter
        {
            // An explicit cast, so a stored parameter that is not numeric throws
            // InvalidCastException here rather than yielding null.
            get { return (IXtNumericParameter)_toolVM.Parameters[ToolOptions.MapDistanceParamName]; }
        }

        private IXtNumericParameter IntervalCountParameter
        {
            get { return (IXtNumericParameter)_toolVM.Parameters[ToolOptions.VertexCountParamName]; }
        }

        private XtEnumValueParameter<PointCategory> PointTypeParameter
        {
            get { return (XtEnumValueParameter<PointCategory>)_toolVM.Parameters[ToolOptions.PointCategoryParamName]; }
        }

        private XtEnumValueParameter<PointDirection> PointDirectionParameter
        {
            get { return (XtEnumValueParameter<PointDirection>)_toolVM.Parameters[ToolOptions.PointDirectionParamName]; }
        }
        #endregion

        public XtDistanceControlVM IntervalLengthControlVM { get; private set; }

        public XtDistanceControlVM IntervalCountControlVM { get; private set; }

        private EnumSimpleControlVM<PointDirection> _directionVM;
        public EnumSimpleControlVM<PointDirection> DirectionVM
        {
            get { return _directionVM; }
        }

        #region public properties

        public PointCategory PointType
        {
            get { return this.PointTypeParameter.Value; }
            set
            {
                // The order is changing notification, write, UpdateParameters, changed
                // notification, so PointType listeners run after the tool already holds the new
                // value.
                this.OnPropertyChanging("PointType");
                this.PointTypeParameter.Value = value;
                this._tool.UpdateParameters(this._toolVM.Parameters);
                this.OnPropertyChanged("PointType");
            }
        }

        #endregion

        #region overrides

        protected override UserControl ConstructView()
        {
            return new XtFeatures2PointPointTypePage { DataContext = this };
        }

        protected override void OnParameterPropertyChanged(IXtParameter parameter, string paramPropertyName)
        {
            // Only Value changes trigger Visibility refreshes. A new map distance also refreshes
            // the direction control, whose visibility is tied to it.
            if (paramPropertyName == ParameterDescriptor.Value)
            {
                switch (parameter.Name)
                {
                    case ToolOptions.MapDistanceParamName:
                        IntervalLengthControlVM.OnPropertyChanged(ParameterDescriptor.Visibility);
                        DirectionVM.OnPropertyChanged(ParameterDescriptor.Visibility);
                        break;
                    case ToolOptions.VertexCountParamName:
                        IntervalCountControlVM.OnPropertyChanged(ParameterDescriptor.Visibility);
                        break;
                    default:
                        break;
                }
            }

            // This runs for any property change on the origin point parameter, not only Value. The
            // empty name follows the INotifyPropertyChanged convention for "all properties", so
            // every binding on the length control refreshes.
            if (PointType == PointCategory.MAP_DISTANCE)
            {
                if (parameter.Name == ToolOptions.MapDistanceOriginPointParamName)
                    IntervalLengthControlVM.OnPropertyChanged(string.Empty);
            }
        }

        public override string Error
        {
            get
            {
                // MAP_DISTANCE reports the length control's error and NUMBER_OF_POINTS reports the
                // count control's error. DIRECTED_POINTS and any other value fall back to
                // base.Error.
                switch (this.PointType)
                {
                    case PointCategory.MAP_DISTANCE:
                        return IntervalLengthControlVM.Error;
                    case PointCategory.NUMBER_OF_POINTS:
                        return IntervalCountControlVM.Error;
                    case PointCategory.DIRECTED_POINTS:
                        break;
                    default:
                        break;
                }
                return base.Error;
            }
        }

        public override bool Complete
        {
            get
            {
                switch (this.PointType)
                {
                    case PointCategory.MAP_DISTANCE:
                        // Both checks must pass: a parameter that is not empty but has a null
                        // Value, such as a cleared text box, still counts as incomplete.
                        return !this.IntervalLengthParameter.IsEmpty && this.IntervalLengthParameter.Value.HasValue;
                    case PointCategory.NUMBER_OF_POINTS:
                        return !this.IntervalCountParameter.IsEmpty && this.IntervalCountParameter.Value.HasValue;
                }
                // DIRECTED_POINTS and any other category rely on the base page's completeness.
                return base.Complete;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Only the two distance controls are released here, and only on the first explicit
            // dispose. The base is always called.
            if (!IsDisposed)
            {
                if (disposing)
                {
                    if (IntervalLengthControlVM != null) IntervalLengthControlVM.Dispose();
                    if (IntervalCountControlVM != null) IntervalCountControlVM.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion
    }
}
