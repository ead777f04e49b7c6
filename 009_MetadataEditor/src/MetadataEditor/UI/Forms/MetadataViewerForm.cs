/*
 * Shows raw XML in an embedded web browser after transforming it with a stylesheet the user picks.
 * The caller supplies the stylesheet list, can set a default, and passes the XML to LoadXml; each
 * change of combo selection reruns Transform. Transform writes either the resulting HTML or a
 * message page into one temporary file and then points the browser at it. The toolbar buttons hand
 * printing and saving to the browser's own dialogs, and the status bar mirrors the browser's
 * status text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using MetadataEditor.UI.Properties;
using MetadataEditor.UI.Xsl;
using ResourceLoading;
using SoldeVik.Utils.Logging;

namespace MetadataEditor.UI.Forms
{
    /// <summary>
    /// Form used to display the IxdaVan Metadata and any NAP specific metadata using stylesheets.
    /// </summary>
    public partial class MetadataViewerForm : Form
    {
        #region Constants

        public const string _NAME = "MetadataViewerForm";

        #endregion

        #region Fields

        /// <summary>
        /// Last XML passed to LoadXml; kept so that choosing another stylesheet can rerun the
        /// transform on the same input.
        /// </summary>
        private string _rawXmlContents;
        /// <summary>
        /// Set once OnLoad has run, even if selecting the starting stylesheet threw.
        /// </summary>
        private bool _inited;

        private readonly HtmlReportWriter _tempFiles = new HtmlReportWriter();
        private readonly XmlTransformer _transformer = new XmlTransformer();

        #endregion

        #region Constructor

        /// <summary>
        /// Initialises a new instance of the <see cref="MetadataViewerForm"/> class.
        /// </summary>
        public MetadataViewerForm()
        {
            // The controls are built first; the browser is then given a handle even before the
            // form is shown, and its status text is wired to the status label.
            InitializeComponent();
            // create handle for _webBrowser.Handle
            _webBrowser.CreateControl();
            // Register handlers
            _webBrowser.StatusTextChanged += OnStatusTextChanged;
        }

        #endregion

        #region Properties

        internal WebBrowser Browser
        {
            get { return _webBrowser; }
        }

        public bool IsInitialized
        {
            get { return _inited; }
        }

        /// <summary>
        /// Reads the selected combo item as a stylesheet, null when nothing is selected; setting it
        /// changes the selection, which reruns Transform when the index changes.
        /// </summary>
        public FileSystemsStylesheet DefaultStylesheet
        {
            get
            {
                return _stylesheetsComboBox.SelectedItem as FileSystemsStylesheet;
            }
            set
            {
                _stylesheetsComboBox.SelectedItem = value;
            }
        }

        /// <summary>
        /// Replaces the combo items and widens the drop-down to fit the longest display text.
        /// Clearing drops any selection, and a null or empty list leaves the combo empty with its
        /// width unchanged.
        /// </summary>
        public IList<FileSystemsStylesheet> Stylesheets
        {
            set
            {
                try
                {
                    _stylesheetsComboBox.BeginUpdate();
                    _stylesheetsComboBox.Items.Clear();
                    if (null != value && value.Count > 0)
                    {
                        int maxWidth = _stylesheetsComboBox.DropDownWidth;
                        using (var g = _stylesheetsComboBox.ComboBox.CreateGraphics())
                        {
                            foreach (var stylesheet in value)
                            {
                                int index = _stylesheetsComboBox.Items.Add(stylesheet);
                                var itemText = _stylesheetsComboBox.ComboBox.GetItemText(_stylesheetsComboBox.Items[index]);
                                int width = (int)g.MeasureString(itemText, _stylesheetsComboBox.Font).ToSize().Width;
                                // Only items added once the count already exceeds MaxDropDownItems
                                // get the scroll bar width. Example: DropDownWidth 121 and a ninth
                                // item measuring 150 with MaxDropDownItems 8 gives 150 plus a
                                // scroll bar of 17, so the width becomes 167.
                                if (_stylesheetsComboBox.Items.Count > _stylesheetsComboBox.MaxDropDownItems)
                                    width += SystemInformation.VerticalScrollBarWidth;
                                maxWidth = Math.Max(maxWidth, width);
                            }
                        }
                        _stylesheetsComboBox.DropDownWidth = maxWidth;
                    }
                }
                finally
                {
                    _stylesheetsComboBox.EndUpdate();
                }
            }
        }

        /// <summary>
        /// The setter formats the value into a resource template with the current UI culture, so
        /// the getter returns the whole formatted title, not the value that was set.
        /// </summary>
        public string Caption
        {
            get { return Text; }
            set 
            {
                Text = string.Format(SoldeVik.Utils.AL.ConfigurationManager.CurrentUICulture, Resources.ResourceText005,
                                     value);
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// A null argument is accepted and makes Transform show a message page instead of a report.
        /// </summary>
        public void LoadXml(string rawXmlContents)
        {
            _rawXmlContents = rawXmlContents;
            Transform();
        }

        public void ShowSaveAsDialog()
        {
            _webBrowser.ShowSaveAsDialog();            
        }

        public void ShowPrintPreviewDialog()
        {
            _webBrowser.ShowPrintPreviewDialog();
        }

        #endregion

        #region Overrides

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            try
            {
                // Only when nothing is selected yet: the first item of the sorted list is used
                // unless a later item matches the looked-up name, ignoring case. The loop starts
                // at 1 because item 0 is already checked.
                if (null == _stylesheetsComboBox.SelectedItem && _stylesheetsComboBox.Items.Count > 0)
                {
                    FileSystemsStylesheet stylesheetItem = (FileSystemsStylesheet)_stylesheetsComboBox.Items[0];
                    if (!string.Equals(stylesheetItem.Name, ResourceLoader.LookupString(43936), StringComparison.OrdinalIgnoreCase))
                    {
                        //Find default stylesheetItem
                        for (int i = 1; i < _stylesheetsComboBox.Items.Count; i++)
                        {
                            FileSystemsStylesheet item = (FileSystemsStylesheet)_stylesheetsComboBox.Items[i];
                            if (string.Equals(item.Name, ResourceLoader.LookupString(43936), StringComparison.OrdinalIgnoreCase))
                            {
                                stylesheetItem = item;
                                break;
                            }
                        }
                    }
                    // Selecting the item raises SelectedIndexChanged, which runs the first
                    // Transform.
                    _stylesheetsComboBox.SelectedItem = stylesheetItem;
                }
            }
            finally
            {
                _inited = true;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Checks run in order, no XML and then no stylesheet, each writing a message page and
        /// returning. A transform or write failure becomes a message page naming the stylesheet and
        /// the error.
        /// </summary>
        private void Transform()
        {
            try
            {
                if (null == _rawXmlContents)
                {
                    _tempFiles.WriteMessage(Resources.ResourceText006);
                    return;
                }

                FileSystemsStylesheet stylesheet = _stylesheetsComboBox.SelectedItem as FileSystemsStylesheet;
                if (null == stylesheet)
                {
                    _tempFiles.WriteMessage(Resources.ResourceText007);
                    return;
                }

                try
                {
                    string xml = _rawXmlContents;
                    xml = _transformer.TransformXml(stylesheet.Path, _rawXmlContents);
                    _tempFiles.WriteHtml(xml);
                }
                catch (Exception ex)
                {
                    _tempFiles.WriteMessage(string.Format(SoldeVik.Utils.AL.ConfigurationManager.CurrentUICulture, Resources
                        .ResourceText252,
                        stylesheet.Name, ex.Message));
                }
            }
            finally
            {
                // Runs on every path, including the early returns, so the browser reloads whatever
                // was written last; it opens in this control, not a new window.
                _webBrowser.Navigate(_tempFiles.OutputPath, false);
            }
        }

        #region Toolbar Handlers
        
        private void OnPrintToolStripButtonClicked(object sender, EventArgs e)
        {            
            _webBrowser.ShowPrintDialog();
        }

        private void OnQuickPrintToolStripButtonClicked(object sender, EventArgs e)
        {
            _webBrowser.Print();
        }

        private void OnPrintPreviewToolStripButtonClicked(object sender, EventArgs e)
        {
            _webBrowser.ShowPrintPreviewDialog();
        }

        private void OnPageSetupToolStripButtonClicked(object sender, EventArgs e)
        {
            _webBrowser.ShowPageSetupDialog();            
        }

        private void OnSaveAsToolStripButtonClicked(object sender, EventArgs e)
        {
            ShowSaveAsDialog();
        }

        private void OnStylesheetsComboBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            Transform();
        }

        #endregion

        private void OnStatusTextChanged(object sender, EventArgs e)
        {
            _statusLabel.Text = _webBrowser.StatusText;
        }

        #endregion
    }    
}
