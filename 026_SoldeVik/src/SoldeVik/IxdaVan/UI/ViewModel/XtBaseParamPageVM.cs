/*
 * Base view model for a wizard page. It keeps the page's visibility, title, completion and
 * context-help state, and it builds its WPF view lazily. The first read of View constructs the
 * control, scales it, styles it and subscribes to color scheme changes so the control can be
 * restyled later. Dispose(true) removes that subscription. The title is taken from the primary
 * parameter, found by name in the tool view model's Parameters. The Visible, ShowTitle and
 * IsContextHelpPopupOpened setters raise changing and changed notifications only when the value
 * really differs.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SoldeVik.Utils.Configurator;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.Common;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    /// <summary>
    /// WizardPage view model that defines a basic wizard page (as
    /// opposed to materVM property tab)
    /// </summary>
    public abstract class XtBaseParamPageVM : XtBaseControlVM
    {
        /// <summary>
        /// An empty or whitespace name means the page has no primary parameter: PrimaryParam then
        /// returns null and _title is not set by the constructor.
        /// </summary>
        protected readonly string _primaryParamName;
        protected bool _visible = true;
        protected bool _showTitle = true;
        protected bool _complete = true;
        protected System.Windows.Controls.UserControl _pageControl;
        protected string _title;
        protected string _contextHelp = string.Empty;
        protected object _contextHelpRtf = null;

        protected ICommand _showContextHelpCommand;
        protected bool _isContextHelpPopupOpened;

        protected abstract System.Windows.Controls.UserControl ConstructView();


        #region Properties

        public string Title
        {
            get { return _title; }
        }

        /// <summary>
        /// The context help data
        /// </summary>
        public string ContextHelp
        {
            get
            {
                // Loading is attempted on every read for as long as the text stays null, empty or
                // whitespace.
                if (string.IsNullOrWhiteSpace(_contextHelp))
                    LoadHelp();
                return _contextHelp;
            }
        }

        /// <summary>
        /// The context help RTF
        /// </summary>
        public object ContextHelpRTF
        {
            get
            {
                // The RTF is keyed by tool name and the page's 1-based position in the tool view
                // model's Pages. The third page asks for 3, and a page not in Pages asks for 0
                // because IndexOf returns -1. A null result is fetched again on the next read.
                if (_contextHelpRtf == null)
                    _contextHelpRtf = global::IxdaVan.HelpRtfProvider.GetRtf(_tool.Name, _toolVM.Pages.IndexOf(this) + 1);
                return _contextHelpRtf;
            }
        }

        /// <summary>
        /// The context help tooltip in the table of contents
        /// </summary>
        public string TocTooltip
        {
            get
            {
                // An error takes precedence over a warning. When both are blank the tooltip is
                // null, so no tooltip is shown.
                string tooltip = Error;
                if (string.IsNullOrWhiteSpace(tooltip))
                    tooltip = Warning;
                if (string.IsNullOrWhiteSpace(tooltip))
                    return null;
                return tooltip;
            }
        }

        public bool IsContextHelpPopupOpened
        {
            get { return _isContextHelpPopupOpened; }
            set
            {
                if (_isContextHelpPopupOpened != value)
                {
                    OnPropertyChanging(() => IsContextHelpPopupOpened);
                    _isContextHelpPopupOpened = value;
                    OnPropertyChanged(() => IsContextHelpPopupOpened);
                }
            }
        }

        /// <summary>
        /// Determines whether the view is resized to fit the wizard natural height and width and custom scrollview will not be used.
        /// </summary>
        public bool FitToWindow
        {
            get;
            set;
        }

        /// <summary>
        /// The PageControl View
        /// </summary>
        public System.Windows.Controls.UserControl View
        {
            get
            {
                if (_pageControl == null)
                {
                    // The view is built only once, so the color scheme handler is attached at most
                    // once for each page.
                    _pageControl = ConstructView();
                    XtUIManager.ApplyScale(_pageControl, XtUIScaleType.VerticalSpace, null);
                    XtUIManager.ApplyStyle(_pageControl);
                    XtUIManager.ColorSchemeChanged += OnXtUIManagerColorSchemeChanged;
                }
                return _pageControl;
            }
        }

        private void OnXtUIManagerColorSchemeChanged(object sender, Common.ColorSchemeChangedEventArgs e)
        {
            // A scheme change that arrives before the view exists is ignored, since there is
            // nothing to restyle yet.
            if (_pageControl != null)
                XtUIManager.ApplySpecificStyle(_pageControl, e.NewColorScheme);
        }

        public bool Visible
        {
            get { return _visible; }
            set
            {
                if (_visible != value)
                {
                    OnPropertyChanging(() => Visible);
                    _visible = value;
                    OnPropertyChanged(() => Visible);
                }
            }
        }

        public bool ShowTitle
        {
            get { return _showTitle; }
            set
            {
                if (_showTitle != value)
                {
                    OnPropertyChanging(() => ShowTitle);
                    _showTitle = value;
                    OnPropertyChanged(() => ShowTitle);
                }
            }
        }

        public virtual bool Complete
        {
            get
            {
                // A hidden page always counts as complete, so it cannot hold up the wizard. A
                // visible page reports _complete.
                return !Visible || _complete;
            }
        }

        public ICommand ShowContextHelpCommand
        {
            get
            {
                return _showContextHelpCommand ?? (_showContextHelpCommand = new RelayCommand(p =>
                {
                    // The command parameter must be a boolean: the cast throws on null or on any
                    // other type.
                    IsContextHelpPopupOpened = (bool)p;
                } ));
            }
        }
        #endregion

        public override string ToString()
        {
            return this.Title;
        }

        public virtual void Initialize()
        {
        }

        protected SoldeVik.IxdaVan.Core.IXtParameter PrimaryParam
        {
            get
            {
                // A non-blank name is looked up through the Parameters indexer, and a name it
                // cannot resolve surfaces from that indexer.
                return string.IsNullOrWhiteSpace(_primaryParamName) ? null : _toolVM.Parameters[_primaryParamName];
            }
        }

        protected XtBaseParamPageVM(IXtTool tool, XtBaseToolVM toolVM, string primaryParamName = "")
            : base(tool, toolVM)
        {
            _primaryParamName = primaryParamName;

            // This must run after _primaryParamName is assigned and after the base constructor has
            // set _toolVM, because PrimaryParam reads both.
            IXtParameter param = PrimaryParam;
            if (param != null)
                _title = param.DisplayName;
        }

        protected void LoadHelp()
        {
        }

        protected override void Dispose(bool disposing)
        {
            //Should do quite nothing by default.. but in case I forget to call this
            //methoid on inherited type to clean the references.. we will do it here.
            if (!IsDisposed)
            {
                // The handler is removed only on an explicit dispose of a page not yet disposed.
                // The static event otherwise keeps a reference to this page.
                if (disposing)
                    XtUIManager.ColorSchemeChanged -= OnXtUIManagerColorSchemeChanged;
            }
            // The base dispose runs in every case, including when the page is already disposed.
            base.Dispose(disposing);
        }
    }
}
