using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Input;

using SoldeVik;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.UI.Common;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public sealed class XtButtonListOptionsVM : XtBaseVM
    {
        /// <summary>
        /// Occurs when request to customize a tool.
        /// </summary>
        public event EventHandler<XtComponentEventArgs> CustomizeTool;

        /// <summary>
        /// Occurs when request to save python script, on interactive window like geoprocessing or dialog.
        /// </summary>
        public event EventHandler<XtToolParametersEventArgs> SaveAsPythonScript;

        /// <summary>
        /// Occurs when request to save python script to clipboard, on interactive window like geoprocessing or dialog.
        /// </summary>
        public event EventHandler<XtToolParametersEventArgs> SaveAsPythonScriptToClipboard;

        #region Fields (0)

        private IXtButtonListOptionalVM _parentVM;

        private ICommand _clipboardReportCmd;
        private ICommand _clipboardPythonCmd;
        private ICommand _clipboardPythonToClipboardCmd;
        private ICommand _customizeCmd;
        private ICommand _saveCommand;
        private const string SubKeyValueFormat = "\t{0}: {1}";
        private const string KeyValueFormat = "{0}: {1}";

        private const string GeoprocessingSettingsGroupTitle = "Geoprocessing settings:";
        private const string ArcGisExtensionsGroupTitle = "ArcGIS extensions:";
        private const string ErrorMessageGroupTitle = "Error message";

        private static readonly string Separator = new string('-', 12);
        private static readonly string DoubleNewLine = Environment.NewLine + Environment.NewLine;

        private string _videoURL = null;
        private ICommand _watchOnYoutubeCommand;

        #endregion Fields

        /// <summary>
        /// Initializes a new instance of the <see cref="XtButtonListOptionsVM"/> class.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="parent"/> is null.</exception>
        public XtButtonListOptionsVM(IXtButtonListOptionalVM parent)
        {
            if (parent == null)
            {
                throw new ArgumentNullException("parent");
            }

            _parentVM = parent;

            PropertyChangedEventManager.AddHandler(_parentVM, OnParentPropertyChanged, string.Empty);

            var str = Parent.VideoId;
            if (!string.IsNullOrWhiteSpace(str))
            {
                UpdateVideoUrl(str);
            }
        }

        private void OnParentPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var propName = e.PropertyName;

            if (string.IsNullOrEmpty(propName))
            {
                OnPropertyChanged(propName);
                return;
            }

            if (propName.Equals("VideoId"))
            {
                OnPropertyChanged("VideoId");
                return;
            }

            if (propName.Equals("WatchYoutubeCommandEnabled"))
            {
                OnPropertyChanged("WatchYoutubeCommandEnabled");
            }
        }

        #region Properties (14)

        /// <summary>
        /// Gets or sets the parent view model.
        /// </summary>
        public IXtButtonListOptionalVM Parent
        {
            get { return _parentVM; }
            set
            {
                var oldValue = _parentVM;
                var newValue = value;
                if (value == null)
                {
                    throw new ArgumentNullException("Parent");
                }
                if (oldValue != newValue)
                {
                    OnPropertyChanging("Parent");
                    PropertyChangedEventManager.RemoveHandler(_parentVM, OnParentPropertyChanged, string.Empty);
                    _parentVM = value;
                    _saveCommand = null;
                    PropertyChangedEventManager.AddHandler(_parentVM, OnParentPropertyChanged, string.Empty);
                    OnPropertyChanged("Parent", "SaveCommand");
                }
            }
        }

        /// <summary>
        /// Gets the clipboard report command.
        /// </summary>
        public ICommand ClipboardReportCommand
        {
            get
            {
                if (_clipboardReportCmd == null)
                {
                    _clipboardReportCmd = new RelayCommand(
                        (p) => this.OnReport(this.Parent.ReportParameters, p as string));
                }
                return _clipboardReportCmd;
            }
        }

        /// <summary>
        /// Gets the clipboard python command.
        /// </summary>
        public ICommand ClipboardPythonCommand
        {
            get
            {
                if (_clipboardPythonCmd == null)
                {
                    _clipboardPythonCmd = new RelayCommand(
                        (_) => this.OnSaveAsPythonScript(this.Parent.PythonScriptParameters));
                }
                return _clipboardPythonCmd;
            }
        }

        /// <summary>
        /// Gets the clipboard python to clipboard command.
        /// </summary>
        public ICommand ClipboardPythonToClipboardCommand
        {
            get
            {
                if (_clipboardPythonToClipboardCmd == null)
                {
                    _clipboardPythonToClipboardCmd = new RelayCommand(
                        (_) => this.OnSaveAsPythonScriptToClipboard(this.Parent.PythonScriptParameters));
                }
                return _clipboardPythonToClipboardCmd;
            }
        }

        /// <summary>
        /// Gets the customize command.
        /// </summary>
        public ICommand CustomizeCommand
        {
            get
            {
                if (_customizeCmd == null)
                {
                    _customizeCmd = new RelayCommand(
                        (_) => this.OnCustomizeTool(this.Parent.CustomTool));
                }
                return _customizeCmd;
            }
        }

        /// <summary>
        /// Gets the save command.
        /// </summary>
        public ICommand SaveCommand
        {
            get
            {
                if (_saveCommand == null)
                {
                    _saveCommand = this.Parent.SaveCommand;
                }
                return _saveCommand;
            }
        }

        /// <summary>
        /// Gets the WatchOnYouTubeCommand.
        /// </summary>
        public ICommand WatchOnYouTubeCommand
        {
            get
            {
                if (_watchOnYoutubeCommand == null)
                {
                    _watchOnYoutubeCommand = new RelayCommand(
                        (_) =>
                        {
                            if(!string.IsNullOrEmpty(_videoURL)) OnlineResourceHelper.GoTo(_videoURL);
                        }, (x) => WatchOnYouTubeCommandEnabled);
                }
                return _watchOnYoutubeCommand;
            }
        }

        /// <summary>
        /// Gets whether the WatchOnYouTubeCommand is enabled. It's false if video data does not exist (no video),
        /// true if video data exists (has video).
        /// </summary>
        public bool WatchOnYouTubeCommandEnabled
        {
            get { return !string.IsNullOrEmpty(_videoURL); }
        }

        /// <summary>
        /// Update global variable _videoURL updated with URL of YouTube video
        /// </summary>
        /// <param name="str"></param>
        public async Task UpdateVideoUrl(string str)
        {
            var result = await global::IxdaVan.VideoUrlCache.GetLocalizedUrlAsync(str);
            _videoURL = (!string.IsNullOrEmpty(result)) ? result : string.Empty;

            // Forces NotifyCanExecuteChanged of WatchOnYoutubeCommand to run.
            CommandManager.InvalidateRequerySuggested();
            OnPropertyChanged(() => WatchOnYouTubeCommand);
            OnPropertyChanged(() => WatchOnYouTubeCommandEnabled);
        }

        /// <summary>
        /// Gets a value indicating whether this instance can save.
        /// </summary>
        public bool CanSave
        {
            get { return Parent.CanSave; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance can run as script.
        /// </summary>
        public bool CanRunAsScript
        {
            get { return Parent.CanRunAsScript; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance can send report.
        /// </summary>
        public bool CanSendReport { get; set; }

        /// <summary>
        /// Gets a value indicating whether this instance is customizable.
        /// </summary>
        public bool IsCustomizable
        {
            get { return Parent.IsCustomizable; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance can screenshot.
        /// </summary>
        public bool CanScreenshot
        {
            get { return Parent.CanScreenshot; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is enabled to screenshot.
        /// </summary>
        public bool IsEnabledScreenshot
        {
            get { return Parent.IsEnabledScreenshot; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is enabled to savecopyas.
        /// </summary>
        public bool IsEnabledSave
        {
            get { return Parent.IsEnabledSave; }
        }
        #endregion Properties

        #region ButtonListOptions XMLDescription Methods (0)

        private void OnCustomizeTool(XtComponentEventArgs e)
        {
            var handler = this.CustomizeTool;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private void OnSaveAsPythonScript(XtToolParametersEventArgs e)
        {
            var handler = this.SaveAsPythonScript;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private void OnSaveAsPythonScriptToClipboard(XtToolParametersEventArgs e)
        {
            var handler = this.SaveAsPythonScriptToClipboard;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private async void OnReport(XtComponentEventArgs args, string message)
        {
            if (args != null)
            {
                if (!string.IsNullOrEmpty(message))
                {
                    args.Message = message.Trim();
                }
            }
            await global::IxdaVan.ErrorReportDialog.SendErrorReportAsync(Parent, args);
        }

        #endregion ButtonListOptions XMLDescription Methods
    }
}
