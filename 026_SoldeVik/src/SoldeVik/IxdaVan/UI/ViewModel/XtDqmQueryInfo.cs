/*
 * Counts, off the calling thread, how many features of a layer match a query expression, and
 * publishes the outcome through change-notifying properties. Calculate trims the new expression
 * and compares it with the last one computed. When they differ, or nothing has run yet, it runs
 * the count on a static task factory, then records either Success with a count message or Error
 * with a fixed message. After the await it clears IsCalculating. Cancel only raises Closed and
 * does not touch a running count.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.Common;
using SoldeVik.IxdaVan.UI.Properties;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public sealed class XtDqmQueryInfo : XtBaseVM
    {
		#region -- Common members --
        private readonly IXtFeatureLayer _featureLayer;
        private string _expression;
        /// <summary>
        /// Starts true so a bound view shows the busy state before the first Calculate completes.
        /// </summary>
        private bool _isCalculating = true;
        /// <summary>
        /// Forces the first Calculate to run even when the expression equals the stored one, for
        /// example null and "" both trimming to "".
        /// </summary>
        private bool _noCalculations = true;
        private string _errorMessage;
        private string _featuresCountMessage;
        private CalculationResultType _calculationResult;
        private ICommand _cancelCommand;

        public event EventHandler Closed;

        public XtDqmQueryInfo(IXtFeatureLayer featureLayer)
        {
            _featureLayer = featureLayer;
        }

		#endregion

        #region -- Properties --
        public ICommand CancelCommand
        {
            // Created lazily once and cached, and the command parameter is ignored.
            get { return _cancelCommand ?? (_cancelCommand = new RelayCommand(_ => Cancel())); }
        }

        public bool IsCalculating
        {
            get { return _isCalculating; }
            private set
            {
                if (value == _isCalculating) return;
                OnPropertyChanging();
                _isCalculating = value;
                OnPropertyChanged();
            }
        }

        public CalculationResultType CalculationResult
        {
            get { return _calculationResult; }
            private set
            {
                if (value == _calculationResult) return;
                OnPropertyChanging();
                _calculationResult = value;
                OnPropertyChanged();
            }
        }

        public string FeaturesCountMessage
        {
            get { return _featuresCountMessage; }
            private set
            {
                if (value == _featuresCountMessage) return;
                OnPropertyChanging();
                _featuresCountMessage = value;
                OnPropertyChanged();
            }
        }

        public string ErrorMessage
        {
            get { return _errorMessage; }
            private set
            {
                if (value == _errorMessage) return;
                OnPropertyChanging();
                _errorMessage = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region -- Public Methods --
        public async Task Calculate(string expression)
        {
            var expr = (_expression ?? string.Empty).Trim();
            var nextExpr = (expression ?? string.Empty).Trim();
            
            // Example: after computing "A = 1", a call with " A = 1 " trims to the same text and
            // does nothing.
            if (expr != nextExpr || _noCalculations)
            {
                IsCalculating = true;           //this MUST occur before doing the Async work...

                var task = _taskFactory.StartNew(() =>
                {
                    // Any exception from counting or formatting is caught here, so awaiting the
                    // task does not throw.
                    try
                    {
                        var count = XtDefinitionQueryManagerTool.GetFeatureCount(_featureLayer, nextExpr);
                        CalculationResult = CalculationResultType.Success;
                        // The expression is stored on both success and error, so an unchanged
                        // expression that failed is not retried on the next call.
                        _expression = nextExpr;
                        FeaturesCountMessage = string.Format(Resources.XtDefinitionQueryManager_Query_Info_FeatureCountMessage, count);
                    }
                    catch
                    {
                        CalculationResult = CalculationResultType.Error;
                        _expression = nextExpr;
                        ErrorMessage = Resources.XtDefinitionQueryManager_Query_Info_ErrorMessage;
                    }
                });

                await task;

                // Runs only after the awaited work has finished or failed, so the busy flag never
                // clears early.
                IsCalculating = false;
                // From here on, an unchanged expression skips recalculation.
                _noCalculations = false;
            }
        }

        public void Cancel()
        {
            Close();
        }

        void Close()
        {
            Closed?.Invoke(this, EventArgs.Empty);
        }
		
		#endregion

        #region -- Task Factory --
        /// <summary>
        /// Static, so every instance queues its work through the same scheduler, created with an
        /// STA apartment state.
        /// </summary>
        private static readonly TaskFactory _taskFactory = new TaskFactory(new Core.Threading.SingleThreadTaskScheduler(System.Threading.ApartmentState.STA));

        public enum CalculationResultType
        {
            Success = 0,
            Cancel = 1,
            Error = 2
        }
        #endregion
    }
}
