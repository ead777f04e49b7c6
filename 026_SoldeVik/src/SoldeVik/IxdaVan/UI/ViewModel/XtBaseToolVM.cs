using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.Tools.Geoprocessing;
using SoldeVik.IxdaVan.UI.Common;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    /// <summary>
    /// Base ViewModel class for a tool window: the tool, its parameters and the wizard pages that edit them.
    /// </summary>
    public abstract class XtBaseToolVM : XtBaseVM, IDisposable
    {
        #region fields

        protected readonly IXtTool _tool;
        protected readonly List<XtBaseParamPageVM> _pageVMList = new List<XtBaseParamPageVM>();
        private XtBaseParamPageVM _currentPage;
        private ICommand _runToolCommand;

        #endregion

        #region construction

        protected XtBaseToolVM(IXtTool tool, IXtDocument document)
        {
            _tool = tool;
            Document = document;
            Parameters = tool.ConstructParameters();
            tool.LoadState(Parameters);
            foreach (var parameter in Parameters.OfType<INotifyPropertyChanged>())
                parameter.PropertyChanged += OnParameterPropertyChanged;
        }

        #endregion

        #region events

        public event EventHandler<XtToolParametersEventArgs> RunTool;

        public event Action<IXtParameter, string> ParameterPropertyChanged;

        #endregion

        #region properties

        public IXtTool Tool => _tool;

        public string ToolName => _tool.Name;

        public string Title => _tool.DisplayName;

        public bool IsGpTool => _tool.IsGpTool;

        public string ResultMessage => _tool.ResultMessage;

        public IXtDocument Document { get; }

        public IXtParameters Parameters { get; }

        public IList<XtBaseParamPageVM> Pages => _pageVMList;

        public XtBaseParamPageVM CurrentPage
        {
            get { return _currentPage; }
            set { SetProperty(ref _currentPage, value); }
        }

        public bool Complete => _pageVMList.All(p => p.Complete);

        public override string Error => string.Join(Environment.NewLine,
            _pageVMList.Select(p => p.Error).Where(e => !string.IsNullOrWhiteSpace(e)));

        public override string Warning => string.Join(Environment.NewLine,
            _pageVMList.Select(p => p.Warning).Where(w => !string.IsNullOrWhiteSpace(w)));

        public XtGpResult ToolExecutionStatus { get; protected set; }

        public string ToolExecutionMessage { get; protected set; }

        public virtual bool RequestOpenOutputFolder => true;

        /// <summary>
        /// Runs the tool when its pages hold no error and are complete, and the tool finds its parameters valid.
        /// </summary>
        public ICommand RunToolCommand
        {
            get
            {
                return _runToolCommand ?? (_runToolCommand = new RelayCommand(
                    p => { if (CanRunTool()) ExecuteTool(); },
                    p => CanRunTool()));
            }
        }

        #endregion

        #region methods

        public virtual void Initialize()
        {
            foreach (var page in _pageVMList)
                page.Initialize();
            LoadUIValues();
        }

        public ConfirmationParameters NeedConfirmation()
        {
            return NeedConfirmation(_tool, Parameters);
        }

        protected virtual ConfirmationParameters NeedConfirmation(IXtTool tool, IXtParameters parameters)
        {
            return null;
        }

        /// <summary>
        /// Raises RunTool, then runs the tool with the parameters; the status and message tell how it ended.
        /// </summary>
        public void ExecuteTool()
        {
            OnRunTool(new XtToolParametersEventArgs(_tool, Parameters));
            try
            {
                _tool.Execute(Parameters);
                ToolExecutionStatus = XtGpResult.Success;
                ToolExecutionMessage = string.Empty;
            }
            catch (Exception ex)
            {
                ToolExecutionStatus = XtGpResult.Failure;
                ToolExecutionMessage = ex.Message;
            }
        }

        protected virtual void OnRunTool(XtToolParametersEventArgs e)
        {
            RunTool?.Invoke(this, e);
        }

        /// <summary>
        /// Keeps the values of the pages in the tool, after a successful run.
        /// </summary>
        public void SaveState()
        {
            SaveUIValues();
            _tool.SaveState(Parameters);
        }

        protected virtual void SaveUIValues()
        {
            _tool.SaveParametersState(Parameters);
        }

        protected virtual void LoadUIValues()
        {
            _tool.LoadParametersState(Parameters);
        }

        public virtual string[] GetOutputPaths()
        {
            return GetOutputDatasets();
        }

        protected string[] GetOutputDatasets()
        {
            return Parameters.Where(p => p.Direction == XtParameterDirection.Output && !p.IsEmpty)
                             .Select(p => p.ValueAsText).ToArray();
        }

        public void OnErrorPropertyChange()
        {
            OnPropertyChanged(nameof(Error));
        }

        public void OnWarningPropertyChange()
        {
            OnPropertyChanged(nameof(Warning));
        }

        private bool CanRunTool()
        {
            return string.IsNullOrWhiteSpace(Error) && Complete && Parameters.Where(p => p.Enabled && p.ParamType != XtParameterType.Derived)
                             .All(p => !(_tool.ValidateParameter(p, Parameters)?.HasErrors ?? false));
        }

        private void OnParameterPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnParameterPropertyChanged((IXtParameter)sender, e.PropertyName);
        }

        protected virtual void OnParameterPropertyChanged(IXtParameter parameter, string parameterPropertyName)
        {
            ParameterPropertyChanged?.Invoke(parameter, parameterPropertyName);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposing)
                return;
            foreach (var parameter in Parameters.OfType<INotifyPropertyChanged>())
                parameter.PropertyChanged -= OnParameterPropertyChanged;
            foreach (var page in _pageVMList)
                page.Dispose();
        }

        #endregion
    }
}
