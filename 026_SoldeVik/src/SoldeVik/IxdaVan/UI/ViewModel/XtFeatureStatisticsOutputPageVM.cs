/*
 * Drives a settings page where the user picks an output type and, depending on that type, a
 * destination feature class or table. All three values live in the tool view model's parameter
 * collection and are looked up there on each access. Setting OutputType stores the value and then
 * passes the whole collection to the tool, between changing and changed notifications.
 * Completeness, Error and Warning all follow the chosen output type. Enabled changes on the two
 * destination parameters are raised again as page properties so the view can bind to them.
 */
using System.Windows.Controls;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.UI.View;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public sealed class XtFeatureStatisticsOutputPageVM : XtBaseParamPageVM
    {
        /// <summary>
        /// Fetched by key on every access rather than cached, and the cast throws if the stored
        /// parameter has a different type.
        /// </summary>
        private XtEnumValueParameter<FeatureStatisticsOutputType> OutputTypeParam
            => (XtEnumValueParameter<FeatureStatisticsOutputType>)_toolVM.Parameters[XtFeatureStatisticsParams.OutputType];

        private XtFeatureClassParameter OutputFeatureClassParam 
            => (XtFeatureClassParameter)_toolVM.Parameters[XtFeatureStatisticsParams.OutputFeatureClass];

        private XtTableParameter OutputTableParam 
            => (XtTableParameter)_toolVM.Parameters[XtFeatureStatisticsParams.OutputTable];

        public XtDataSourceSelectorVM OutputFeatureClassVM { get; private set; }

        /// <summary>
        /// Pass-through value; the view only learns of changes because OnParameterPropertyChanged
        /// raises a notification when this parameter's Enabled changes.
        /// </summary>
        public bool OutputFeatureClassParamEnabled => OutputFeatureClassParam.Enabled;

        public XtDataSourceSelectorVM OutputTableVM { get; private set; }

        public bool OutputTableParamEnabled => OutputTableParam.Enabled;

        public FeatureStatisticsOutputType OutputType
        {
            get => OutputTypeParam.Value;
            set
            {
                // Assigning the current value again skips both the tool update and the
                // notifications.
                if (OutputType != value)
                {
                    OnPropertyChanging(nameof(OutputType));
                    OutputTypeParam.Value = value;
                    // Runs after the new value is stored, so the tool sees the updated output type
                    // when it recomputes the parameters.
                    _tool.UpdateParameters(_toolVM.Parameters);
                    OnPropertyChanged(nameof(OutputType));
                }
            }
        }

        public override bool Complete
        {
            get
            {
                // A base failure wins regardless of output type.
                bool complete = base.Complete;
                if (!complete)
                    return false;

                // Only the destination that matches the type must be filled, so NewClass with an
                // empty feature class gives false even when the table is set; Memory and any other
                // value need nothing more.
                switch (OutputType)
                {
                    case FeatureStatisticsOutputType.NewClass:
                        return !OutputFeatureClassParam.IsEmpty;
                    case FeatureStatisticsOutputType.UpdateInput:
                        return !OutputTableParam.IsEmpty;
                    case FeatureStatisticsOutputType.Memory:
                        return true;
                    default:
                        return true;
                }
            }
        }

        public override string Error
        {
            get
            {
                // Each destination reports through its own selector; types other than NewClass and
                // UpdateInput fall back to the base page's error.
                switch (OutputType)
                {
                    case FeatureStatisticsOutputType.NewClass:
                        return OutputFeatureClassVM.Error;
                    case FeatureStatisticsOutputType.UpdateInput:
                        return OutputTableVM.Error;
                    default:
                        return base.Error;
                }
            }
        }

        public override string Warning
        {
            get
            {
                // Chosen in the same way as Error, so a warning from an inactive destination is
                // not shown.
                switch (OutputType)
                {
                    case FeatureStatisticsOutputType.NewClass:
                        return OutputFeatureClassVM.Warning;
                    case FeatureStatisticsOutputType.UpdateInput:
                        return OutputTableVM.Warning;
                    default:
                        return base.Warning;
                }
            }
        }

        protected override UserControl ConstructView()
        {
            return new XtFeatureStatisticsOutputPage {DataContext = this};
        }

        protected override void Dispose(bool disposing)
        {
            // The child selectors are released once, and only on explicit disposal, while
            // base.Dispose runs in every case.
            if (!IsDisposed && disposing)
            {
                if (OutputFeatureClassVM != null)
                    OutputFeatureClassVM.Dispose();

                if (OutputTableVM != null)
                    OutputTableVM.Dispose();
            }
            base.Dispose(disposing);
        }

        protected override void OnParameterPropertyChanged(IXtParameter parameter, string paramPropertyName)
        {
            // Only Enabled changes are relayed, and this override does not call the base handler.
            if (string.CompareOrdinal(paramPropertyName, ParameterPropertyNames.Parameter.Enabled) == 0)
            {
                switch (parameter.Name)
                {
                    case XtFeatureStatisticsParams.OutputFeatureClass:
                        OnPropertyChanged(nameof(OutputFeatureClassParamEnabled));
                        break;
                    case XtFeatureStatisticsParams.OutputTable:
                        OnPropertyChanged(nameof(OutputTableParamEnabled));
                        break;
                }
            }
        }
    }
}
