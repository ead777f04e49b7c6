/*
 * Two parameter-page view models expose tool parameters to WPF pages by reading and writing
 * entries of the tool view model's parameter collection and relaying parameter change events as
 * their own property notifications. The split page switches its error, warning and completeness
 * reporting on the chosen split method, and pushes each method change back through the tool. The
 * ID-field page wraps a single string parameter, adds a clear command, caches a tooltip and
 * watermark, and revalidates the field name whenever it or a host parameter changes.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Core.Validation;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.Common;
using SoldeVik.IxdaVan.UI.View;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public sealed class XtSplitPolylineMethodPageVM : XtBaseParamPageVM
    {
        protected override UserControl ConstructView()
        {
            return new XtSplitPolylineMethodPage();
        }

        /// <summary>
        /// Only changes to a parameter's Enabled flag are forwarded, each mapped to the matching
        /// bound property so the page can enable or disable its control; any other property change
        /// or parameter name is ignored.
        /// </summary>
        protected override void OnParameterPropertyChanged(IXtParameter parameter, string paramPropertyName)
        {
            if (paramPropertyName == ParameterPropertyNames.Parameter.Enabled)
            {
                switch (parameter.Name)
                {
                    case XtSplitPolylineMethodParameters.SegmentLength:
                        OnPropertyChanged(nameof(LengthParamEnabled));
                        break;
                    case XtSplitPolylineMethodParameters.SegmentCount:
                        OnPropertyChanged(nameof(CountParamEnabled));
                        break;
                    case XtSplitPolylineMethodParameters.SplitLayer:
                        OnPropertyChanged(nameof(SplitLayerParamEnabled));
                        break;
                    case XtSplitPolylineMethodParameters.SplitLayerTolerance:
                        OnPropertyChanged(nameof(SplitLayerToleranceParamEnabled));
                        break;
                }
            }
        }

        public override string Error
        {
            get
            {
                switch (Method)
                {
                    case SplitPolylineMethod.ByLength:
                        return SegmentLengthVM.Error;
                    case SplitPolylineMethod.ByCount:
                        return SegmentCountVM.Error;
                    case SplitPolylineMethod.ByLayer:
                        // Blank messages are dropped before joining, so if only the tolerance has
                        // an error "X" the result is just "X" with no leading newline, and if both
                        // are blank the result is an empty string.
                        return string.Join(Environment.NewLine, new[]
                        {
                            SplitLayerVM.Error,
                            SplitLayerToleranceVM.Error
                        }.Where(e => !string.IsNullOrWhiteSpace(e)));
                    default:
                        return string.Empty;
                }
            }
        }

        public override string Warning
        {
            get
            {
                switch (Method)
                {
                    case SplitPolylineMethod.ByLength:
                        return SegmentLengthVM.Warning;
                    case SplitPolylineMethod.ByCount:
                        return SegmentCountVM.Warning;
                    case SplitPolylineMethod.ByLayer:
                        return string.Join(Environment.NewLine, new[]
                        {
                            SplitLayerVM.Warning,
                            SplitLayerToleranceVM.Warning
                        }.Where(w => !string.IsNullOrWhiteSpace(w)));
                    default:
                        return string.Empty;
                }
            }
        }

        public override bool Complete
        {
            get
            {
                switch (Method)
                {
                    case SplitPolylineMethod.ByLength:
                        // A length or count counts as set only when the parameter is not empty and
                        // also has a non-null value.
                        return !SegmentLengthParameter.IsEmpty && SegmentLengthParameter.Value != null;
                    case SplitPolylineMethod.ByCount:
                        return !SegmentCountParameter.IsEmpty && SegmentCountParameter.Value != null;
                    case SplitPolylineMethod.ByLayer:
                        // The layer method checks only emptiness; the tolerance does not affect
                        // completeness.
                        return !SplitLayerParameter.IsEmpty;
                    default:
                        return base.Complete;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The loop body runs at most once because of the unconditional break, so child view
            // models are disposed only while this instance is not yet disposed; the base call runs
            // either way.
            while (!IsDisposed)
            {
                if (disposing)
                {
                    SegmentLengthVM?.Dispose();
                    SegmentCountVM?.Dispose();
                    SplitLayerToleranceVM?.Dispose();
                    SplitLayerVM?.Dispose();
                }

                break;
            }

            base.Dispose(disposing);
        }

        public SplitPolylineMethod Method
        {
            get => MethodParameter.Value;
            set
            {
                // The new value is stored before UpdateParameters runs, so the tool sees the
                // chosen method; the tool view model then refreshes its error state before
                // listeners get the changed notification.
                OnPropertyChanging(nameof(Method));
                MethodParameter.Value = value;
                _tool.UpdateParameters(_toolVM.Parameters, null);
                _toolVM.OnErrorPropertyChange();
                OnPropertyChanged(nameof(Method));
            }
        }

        public bool SplitLayerParamEnabled => SplitLayerParameter.Enabled;

        public bool LengthParamEnabled => SegmentLengthParameter.Enabled;

        public bool CountParamEnabled => SegmentCountParameter.Enabled;

        public bool SplitLayerToleranceParamEnabled => SplitLayerToleranceParameter.Enabled;

        public XtDistanceControlVM SegmentLengthVM { get; }

        public XtDistanceControlVM SegmentCountVM { get; }

        public XtDataSourceSelectorVM SplitLayerVM { get; }

        public XtDistanceControlVM SplitLayerToleranceVM { get; }

        /// <summary>
        /// The other parameter properties use an "as" cast, so each yields null if the collection
        /// entry has a different type, and reading a member on it would then throw.
        /// </summary>
        private XtEnumValueParameter<SplitPolylineMethod> MethodParameter => _toolVM.Parameters[XtSimpleSplitPolylineParameters.Method] as XtEnumValueParameter<SplitPolylineMethod>;

        private IXtNumericParameter SegmentLengthParameter => _toolVM.Parameters[XtSplitPolylineMethodParameters.SegmentLength] as IXtNumericParameter;

        private IXtNumericParameter SegmentCountParameter => _toolVM.Parameters[XtSplitPolylineMethodParameters.SegmentCount] as IXtNumericParameter;

        private IXtDataSourceParameter SplitLayerParameter => _toolVM.Parameters[XtSplitPolylineMethodParameters.SplitLayer] as IXtDataSourceParameter;

        private IXtNumericParameter SplitLayerToleranceParameter => _toolVM.Parameters[XtSplitPolylineMethodParameters.SplitLayerTolerance] as IXtNumericParameter;
    }
    public class XtIdFieldPageVM : XtBaseParamPageVM
    {
        private string _tooltip;

        private string _watermark;

        /// <summary>
        /// The constructor delegates parameter lookup to the base page through the primary
        /// parameter name; a null default field name is passed to the setup call unchanged.
        /// </summary>
        public XtIdFieldPageVM(IXtTool tool, XtBaseToolVM toolVM, string primaryParamName, string defaultFieldName = null)
            : base(tool, toolVM, primaryParamName)
        {
            // The command goes through the IdFieldName setter, so clearing raises the same
            // notifications and revalidation as typing would.
            ClearContentCommand = new RelayCommand(_ => IdFieldName = string.Empty);
            XtGpUtilities.SetupDefaultFieldValue(IdFieldNameParam, defaultFieldName);
        }

        /// <summary>
        /// A direct cast, so a primary parameter of any other type throws InvalidCastException on
        /// first access.
        /// </summary>
        private XtStringValueParameter IdFieldNameParam => (XtStringValueParameter)PrimaryParam;

        /// <summary>
        /// Each setter raises changing, writes the parameter, raises changed, then revalidates, so
        /// validation always sees the new value.
        /// </summary>
        public bool Enabled
        {
            get => IdFieldNameParam.Enabled;
            set
            {
                OnPropertyChanging(nameof(Enabled));
                IdFieldNameParam.Enabled = value;
                OnPropertyChanged(nameof(Enabled));
                ValidateIdFieldName();
            }
        }

        public string IdFieldName
        {
            get => IdFieldNameParam.Value;
            set
            {
                OnPropertyChanging(nameof(IdFieldName));
                IdFieldNameParam.Value = value;
                OnPropertyChanged(nameof(IdFieldName));
                ValidateIdFieldName();
            }
        }

        public bool IdFieldEnabled
        {
            get => IdFieldNameParam.AddField;
            set
            {
                OnPropertyChanging(nameof(IdFieldEnabled));
                IdFieldNameParam.AddField = value;
                OnPropertyChanged(nameof(IdFieldEnabled));
                ValidateIdFieldName();
            }
        }

        public string IdFieldTooltip
        {
            // An empty or null cached tooltip is replaced with the parameter description on read,
            // so setting the tooltip to "" makes the next read return the description again.
            get => string.IsNullOrEmpty(_tooltip) ? _tooltip = PrimaryParam.Description : _tooltip;
            set
            {
                OnPropertyChanging(nameof(IdFieldTooltip));
                _tooltip = value;
                OnPropertyChanged(nameof(IdFieldTooltip));
            }
        }

        public string IdFieldWatermark
        {
            // Same caching as the tooltip, but the fallback is the parameter's own Tooltip text.
            get => string.IsNullOrEmpty(_watermark) ? _watermark = PrimaryParam.Tooltip : _watermark;
            set
            {
                OnPropertyChanging(nameof(IdFieldWatermark));
                _watermark = value;
                OnPropertyChanged(nameof(IdFieldWatermark));
            }
        }

        public System.Windows.Input.ICommand ClearContentCommand { get; }

        /// <summary>
        /// The field name matters only when adding the field is on: with AddField false and name
        /// "", the result is just base.Complete; with AddField true and name " ", it is false.
        /// </summary>
        public override bool Complete => base.Complete && (!IdFieldEnabled || !string.IsNullOrWhiteSpace(IdFieldName));

        protected override UserControl ConstructView()
        {
            return new View.XtIdFieldPage { DataContext = this };
        }

        protected override void OnParameterPropertyChanged(IXtParameter parameter, string paramPropertyName)
        {
            // A change to any host parameter with the same name can affect whether the field name
            // is valid, so it triggers revalidation even when the primary parameter itself is
            // unchanged.
            if (PrimaryParam.HostParameters.Any(a => a.Name == parameter.Name))
            {
                ValidateIdFieldName();
            }

            // Reference equality is used here, unlike the name match above, so only the primary
            // instance itself maps its property changes to Enabled, IdFieldName and IdFieldEnabled
            // notifications.
            if (PrimaryParam == parameter)
            {
                if (paramPropertyName == ParameterPropertyNames.Parameter.Enabled)
                {
                    OnPropertyChanged(nameof(Enabled));
                }

                if (paramPropertyName == ParameterPropertyNames.Parameter.ValueAsText)
                {
                    OnPropertyChanged(nameof(IdFieldName));
                }

                if (paramPropertyName == XtStringValueParameter.PropertyNames.AddField)
                {
                    OnPropertyChanged(nameof(IdFieldEnabled));
                }

                ValidateIdFieldName();
            }
        }

        private void ValidateIdFieldName()
        {
            // Validation runs only while the field is being added; otherwise a null result is
            // handed to SetMessages for the IdFieldName key.
            IXtValidationResult validationResult = IdFieldEnabled
                ? _tool.ValidateParameter(PrimaryParam, _toolVM.Parameters, null, false, false)
                : null;
            SetMessages(nameof(IdFieldName), validationResult, true);
        }
    }
}
