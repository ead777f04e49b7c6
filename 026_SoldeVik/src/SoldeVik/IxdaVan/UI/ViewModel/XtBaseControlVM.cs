using System;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Validation;
using SoldeVik.IxdaVan.Tools;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    /// <summary>
    /// Base ViewModel class for a tool specific WPF control.
    /// </summary>
    public abstract class XtBaseControlVM : XtBaseVM, IDisposable
    {
        #region fields

        protected readonly IXtTool _tool;
        protected readonly XtBaseToolVM _toolVM;
        private bool _showWarnings = true;

        #endregion

        #region construction

        /// <summary>
        /// Initializes a new instance of the <see cref="T:SoldeVik.IxdaVan.UI.ViewModel.XtBaseControlVM"/> class with the specified tool.
        /// </summary>
        /// <param name="tool">The tool.</param>
        /// <param name="toolVM">The ViewModel for the passed in tool.</param>
        protected XtBaseControlVM(IXtTool tool, XtBaseToolVM toolVM)
        {
            _tool = tool;
            _toolVM = toolVM;
            if (_toolVM != null)
                _toolVM.ParameterPropertyChanged += OnParameterPropertyChanged;
        }

        /// <summary>Releases unmanaged resources and performs other cleanup operations before the object is reclaimed by garbage collection.</summary>
        ~XtBaseControlVM()
        {
            Dispose(false);
        }

        #endregion

        #region properties

        /// <summary>
        /// Gets or sets a value indicating whether to show warnings on user interface controls.
        /// </summary>
        public bool ShowWarnings
        {
            get { return _showWarnings; }
            set
            {
                if (value == _showWarnings)
                    return;
                OnPropertyChanging(() => ShowWarnings);
                _showWarnings = value;
                OnPropertyChanged(() => ShowWarnings);
                OnShowWarningsChanged();
                OnPropertyChanged(() => Warning);
            }
        }

        internal IXtTool Tool
        {
            get { return _tool; }
        }

        internal XtBaseToolVM ToolViewModel
        {
            get { return _toolVM; }
        }

        #endregion

        #region private and protected methods

        protected virtual void OnShowWarningsChanged()
        {
        }

        protected bool IsDisposed { get; private set; }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="disposing">
        /// <c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            if (!IsDisposed)
            {
                if (disposing)
                {
                    if (_toolVM != null)
                        _toolVM.ParameterPropertyChanged -= OnParameterPropertyChanged;
                }
                IsDisposed = true;
            }
        }

        protected virtual void OnParameterPropertyChanged(IXtParameter parameter, string paramPropertyName)
        { }

        protected void SetMessages(string propertyName, IXtValidationResult validationResult,
            bool notifyMessagesChanged = true)
        {
            Messages.SetMessages(propertyName, validationResult);
            if (notifyMessagesChanged)
            {
                if (_toolVM != null)
                {
                    _toolVM.OnErrorPropertyChange();
                    _toolVM.OnWarningPropertyChange();
                }
            }
        }

        protected void ClearErrors(string propertyName)
        {
            Messages.ClearErrors(propertyName);
        }

        protected void ClearWarnings(string propertyName)
        {
            Messages.ClearWarnings(propertyName);
        }

        #endregion
    }
}
