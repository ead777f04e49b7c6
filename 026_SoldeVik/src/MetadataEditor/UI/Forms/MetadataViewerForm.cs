/*
 * Shows XML metadata as a page in an embedded web browser, rendered through a stylesheet picked
 * from a toolbar drop-down. Stylesheets fills the drop-down, DefaultStylesheet can preselect one,
 * and LoadXml(string) stores the XML. OnLoad picks a preferred sheet if none is selected. Each
 * selection change re-runs the private LoadXml, which transforms the stored XML, hands the page or
 * an error text to _htmlProvider, and navigates the browser to _htmlProvider.asad. Toolbar buttons
 * forward to the browser's save and print dialogs, and usage is recorded in StatisticsRegistry
 * under one section.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using SoldeVik.Utils.Configurator;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Statistics;
using IxdaVan;

namespace MetadataEditor.UI.Forms
{
    public class MetadataViewerForm : Form
    {
        #region Fields

        public const string _NAME = "MetadataViewerForm";
        private readonly IxdaVan.ViewerHost _htmlProvider = new IxdaVan.ViewerHost();
        /// <summary>
        /// Gets one name for each render that reached a stylesheet, duplicates included, and is
        /// written to statistics when the form closes.
        /// </summary>
        private readonly System.Collections.Generic.List<string> _usedStylesheets = new System.Collections.Generic.List<string>();
        private const string SOLDEVIK_CALLBACK_PROTOCOL = "IxdaVan Metadata";
        private const string SOLDEVIK_CALLBACK_PROTOCOL_2 = "IxdaVan NAP Metadata";
        /// <summary>
        /// Kept so a stylesheet change can re-render without the caller passing the XML again.
        /// </summary>
        private string _rawXmlContents;
        /// <summary>
        /// Set at the end of OnLoad, even if choosing the initial stylesheet throws.
        /// </summary>
        private bool _initialized;

        #endregion

        #region Constructor
       
        public MetadataViewerForm()
        {
            InitializeComponent();
            // Forces the browser control to be created right after designer setup, before any
            // LoadXml call navigates it.
            Browser.CreateControl();
            Browser.StatusTextChanged += new System.EventHandler(WebBrowser_StatusTextChanged);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Evaluated on each access; every statistics call in this form uses this key.
        /// </summary>
        private string StatisticsSection => IxdaVan.StringLookup.Decrypt("", 60763);
        internal System.Windows.Forms.WebBrowser Browser => WebBrowser1;
        public bool IsInitialized => _initialized;

        public MetadataEditor.UI.Xsl.FileSystemsStylesheet DefaultStylesheet
        {
            // Returns null when nothing is selected. Setting a different item raises
            // SelectedIndexChanged and so re-renders; a selection made before OnLoad is kept by
            // OnLoad.
            get { return StylesheetComboBox.SelectedItem as MetadataEditor.UI.Xsl.FileSystemsStylesheet; }
            set { StylesheetComboBox.SelectedItem = value; }
        }

        public System.Collections.Generic.IList<MetadataEditor.UI.Xsl.FileSystemsStylesheet> Stylesheets
        {
            set
            {
                try
                {
                    StylesheetComboBox.BeginUpdate();
                    StylesheetComboBox.Items.Clear();

                    // The list is already cleared here, so null or empty input leaves the
                    // drop-down empty.
                    if (value == null || value.Count == 0) return;

                    int dropDownWidth = StylesheetComboBox.DropDownWidth;

                    using (System.Drawing.Graphics g = StylesheetComboBox.ComboBox.CreateGraphics())
                    {
                        foreach (var stylesheet in value)
                        {
                            // The combo box is sorted, so Add returns the item's sorted position,
                            // which is used to read back its display text.
                            int newItem = StylesheetComboBox.Items.Add(stylesheet);
                            string itemText = StylesheetComboBox.ComboBox.GetItemText(StylesheetComboBox.Items[newItem]);
                            System.Drawing.SizeF ptWidth = g.MeasureString(itemText, StylesheetComboBox.Font);
                            System.Drawing.Size size = ptWidth.ToSize();
                            // The scroll bar width is added only once the count passes
                            // MaxDropDownItems. For example, with MaxDropDownItems 8,
                            // DropDownWidth 120 and a ninth item measuring 150 pixels, a scroll
                            // bar width of 17 gives 167, which becomes the new width.
                            int verticalScrollBarWidth = 
                                StylesheetComboBox.Items.Count > StylesheetComboBox.MaxDropDownItems
                                ? System.Windows.Forms.SystemInformation.VerticalScrollBarWidth
                                : 0;

                            int itemWidth = size.Width + verticalScrollBarWidth;
                            dropDownWidth = System.Math.Max(dropDownWidth, itemWidth);
                        }
                    }
                    StylesheetComboBox.DropDownWidth = dropDownWidth;
                }
                finally
                {
                    StylesheetComboBox.EndUpdate();
                }
            }
        }

        public string Caption
        {
            get { return Text; }
            // The getter returns the fully formatted title, not the value passed to the setter.
            set { Text = string.Format(Configs.Configs.Instance.Language.UICulture, MetadataEditor.UI.Properties.Resources.ResourceText61218, value); }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Null is accepted; rendering then shows a resource message instead of a page.
        /// </summary>
        public void LoadXml(string rawXmlContents)
        {
            _rawXmlContents = rawXmlContents;
            LoadXml();
        }

        public void ShowSaveAsDialog()
        {
            WebBrowser1.ShowSaveAsDialog();
        }

        public void ShowPrintPreviewDialog()
        {
            WebBrowser1.ShowPrintPreviewDialog();
        }

        #endregion

        #region Override Methods

        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);

            try
            {
                // When the first sorted item does not have the preferred name, later items are
                // searched for it. If none matches, the first item stays the default. Setting
                // SelectedItem triggers the first render through SelectedIndexChanged.
                if (StylesheetComboBox.SelectedItem == null && StylesheetComboBox.Items.Count > 0)
                {
                    var def = (MetadataEditor.UI.Xsl.FileSystemsStylesheet) StylesheetComboBox.Items[0];
                    if (!string.Equals(def.Name, IxdaVan.StringLookup.Decrypt("", 60676), StringComparison.OrdinalIgnoreCase))
                    {
                        for (int i = 1; i < StylesheetComboBox.Items.Count; i++)
                        {
                            var sheet = (MetadataEditor.UI.Xsl.FileSystemsStylesheet) StylesheetComboBox.Items[i];
                            if (!string.Equals(sheet.Name, IxdaVan.StringLookup.Decrypt("", 60676), StringComparison.OrdinalIgnoreCase))
                                continue;

                            def = sheet;
                            break;
                        }
                    }

                    StylesheetComboBox.SelectedItem = def;
                }
            }
            finally
            {
                _initialized = true;
            }
        }

        protected override void OnShown(System.EventArgs e)
        {
            base.OnShown(e);
            IxdaVan.StatisticsRegistry.StopTracking(StatisticsSection, StatisticsPropertyType.OpenTime);
            IxdaVan.StatisticsRegistry.IncrementValue(StatisticsSection, StatisticsPropertyType.Open, 1);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);

            // Flags a user close only when the window was closed by the user without an OK result.
            if (DialogResult != System.Windows.Forms.DialogResult.OK &&
                e.CloseReason == System.Windows.Forms.CloseReason.UserClosing)
            {
                IxdaVan.StatisticsRegistry.SetValue(StatisticsSection, StatisticsPropertyType.DialogClosedByUser, true);
            }

            // Records every stylesheet name used during the form's life.
            IxdaVan.StatisticsRegistry.SetJoinedValues(StatisticsSection, StatisticsPropertyType.Stylesheet, _usedStylesheets);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// The outer finally navigates the browser even after the early returns or a failed
        /// transform, so the view always reflects the latest _htmlProvider content.
        /// </summary>
        private void LoadXml()
        {
            try
            {
                string rawXML = _rawXmlContents;
                if (rawXML == null)
                {
                    _htmlProvider.aiwu(MetadataEditor.UI.Properties.Resources.ResourceText58536);
                    return;
                }
                var stylesheetToApply = StylesheetComboBox.SelectedItem as MetadataEditor.UI.Xsl.FileSystemsStylesheet;
                if (stylesheetToApply == null)
                {
                    _htmlProvider.aiwu(MetadataEditor.UI.Properties.Resources.ResourceText58510);
                    return;
                }

                // Added before transforming, so a stylesheet whose transform fails is still
                // counted.
                _usedStylesheets.Add(stylesheetToApply.Name);

                try
                {
                    string htmlPage = rawXML;
                    // Two fixed names go through TransformXml; every other stylesheet goes through
                    // ApplyMetadataStylesheet.
                    if (string.Equals(stylesheetToApply.Name, IxdaVan.StringLookup.Decrypt("", 60676), StringComparison.OrdinalIgnoreCase) ||
                        string.Equals(stylesheetToApply.Name, IxdaVan.StringLookup.Decrypt("", 60366), StringComparison.OrdinalIgnoreCase))
                    {
                        htmlPage = IxdaVan.MetadataTransformer.TransformXml(stylesheetToApply.Path, rawXML);
                    }
                    else
                    {
                        htmlPage = IxdaVan.MetadataTransformer.ApplyMetadataStylesheet(stylesheetToApply.Path, rawXML);
                    }
                    _htmlProvider.aiwt(htmlPage);
                }
                catch (Exception ex)
                {
                    // The failure is shown in the viewer with the stylesheet name and exception
                    // message, and it is logged rather than rethrown.
                    _htmlProvider.aiwu(string.Format(Configs.Configs.Instance.Language.UICulture, MetadataEditor.UI.Properties.Resources.LocalizedText25,
                        stylesheetToApply.Name, ex.Message));

                    SoldeVik.IxdaVan.Logging.Logger.Error(ex);
                    SoldeVik.IxdaVan.Logging.Logger.Error(ex.StackTrace);
                }
            }
            finally
            {
                WebBrowser1.Navigate(_htmlProvider.asad, false);
            }
        }

        /// <summary>
        /// Counts the print action before opening the browser's print dialog.
        /// </summary>
        private void btnPrint_Click(object sender, System.EventArgs e)
        {
            IxdaVan.StatisticsRegistry.IncrementValue(StatisticsSection, StatisticsPropertyType.PrintMetadata, 1);
            WebBrowser1.ShowPrintDialog();
        }

        private void btnExport_Click(object sender, System.EventArgs e)
        {
            WebBrowser1.Print();
        }

        private void btnPrintSetup_Click(object sender, System.EventArgs e)
        {
            WebBrowser1.ShowPrintPreviewDialog();
        }

        private void btnPageSetup_Click(object sender, System.EventArgs e)
        {
            WebBrowser1.ShowPageSetupDialog();
        }

        /// <summary>
        /// Counts the save action, then opens the browser's save-as dialog.
        /// </summary>
        private void btnSave_Click(object sender, System.EventArgs e)
        {
            IxdaVan.StatisticsRegistry.IncrementValue(StatisticsSection, StatisticsPropertyType.SaveMetadata, 1);
            ShowSaveAsDialog();
        }

        private void StylesheetComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            LoadXml();
        }

        /// <summary>
        /// Mirrors the browser's status text into the status strip.
        /// </summary>
        private void WebBrowser_StatusTextChanged(object sender, System.EventArgs e)
        {
            toolStripStatusLabel1.Text = WebBrowser1.StatusText;
        }

        #endregion

        #region Dispose and Settings

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
                // The form creates and owns _htmlProvider, so it disposes it here together with
                // the designer components.
                if (_htmlProvider != null)
                    _htmlProvider.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Control names and layout come from StringLookup keys and the form's resources. The
        /// stylesheet box is a sorted, drop-down-only list whose selection change re-renders.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MetadataViewerForm));
            statusStrip1 = new System.Windows.Forms.StatusStrip();
            toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            WebBrowser1 = new System.Windows.Forms.WebBrowser();
            btnSave = new System.Windows.Forms.ToolStripButton();
            toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            btnPrint = new System.Windows.Forms.ToolStripButton();
            btnExport = new System.Windows.Forms.ToolStripButton();
            btnPrintSetup = new System.Windows.Forms.ToolStripButton();
            btnPageSetup = new System.Windows.Forms.ToolStripButton();
            toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            toolStripLabel2 = new System.Windows.Forms.ToolStripLabel();
            StylesheetComboBox = new System.Windows.Forms.ToolStripComboBox();
            toolStrip1 = new System.Windows.Forms.ToolStrip();
            saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            statusStrip1.SuspendLayout();
            toolStrip1.SuspendLayout();
            SuspendLayout();
			// 
            // statusStrip1
			// 
            resources.ApplyResources(statusStrip1, IxdaVan.StringLookup.Decrypt("", 60611));
            statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { toolStripStatusLabel1 });
            statusStrip1.Name = IxdaVan.StringLookup.Decrypt("", 60611);
			// 
            // toolStripStatusLabel1
			// 
            toolStripStatusLabel1.Name = IxdaVan.StringLookup.Decrypt("", 63415);
            resources.ApplyResources(toolStripStatusLabel1, IxdaVan.StringLookup.Decrypt("", 63415));
			// 
            // WebBrowser1
			// 
            resources.ApplyResources(WebBrowser1, IxdaVan.StringLookup.Decrypt("", 63620));
            WebBrowser1.MinimumSize = new System.Drawing.Size(20, 20);
            WebBrowser1.Name = IxdaVan.StringLookup.Decrypt("", 63620);
			// 
            // btnSave
			// 
            resources.ApplyResources(btnSave, IxdaVan.StringLookup.Decrypt("", 58615));
            btnSave.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            btnSave.Name = IxdaVan.StringLookup.Decrypt("", 58615);
            btnSave.Click += new System.EventHandler(btnSave_Click);
			// 
            // toolStripSeparator2
			// 
            toolStripSeparator2.Name = IxdaVan.StringLookup.Decrypt("", 58924);
            resources.ApplyResources(toolStripSeparator2, IxdaVan.StringLookup.Decrypt("", 58924));
			// 
            // btnPrint
			// 
            resources.ApplyResources(btnPrint, IxdaVan.StringLookup.Decrypt("", 61694));
            btnPrint.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            btnPrint.Name = IxdaVan.StringLookup.Decrypt("", 61694);
            btnPrint.Click += new System.EventHandler(btnPrint_Click);
			// 
            // btnExport
			// 
            resources.ApplyResources(btnExport, IxdaVan.StringLookup.Decrypt("", 58557));
            btnExport.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            btnExport.Name = IxdaVan.StringLookup.Decrypt("", 58557);
            btnExport.Click += new System.EventHandler(btnExport_Click);
			// 
            // btnPrintSetup
			// 
            resources.ApplyResources(btnPrintSetup, IxdaVan.StringLookup.Decrypt("", 60442));
            btnPrintSetup.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            btnPrintSetup.Name = IxdaVan.StringLookup.Decrypt("", 60442);
            btnPrintSetup.Click += new System.EventHandler(btnPrintSetup_Click);
			// 
            // btnPageSetup
			// 
            resources.ApplyResources(btnPageSetup, IxdaVan.StringLookup.Decrypt("", 60228));
            btnPageSetup.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            btnPageSetup.Name = IxdaVan.StringLookup.Decrypt("", 60228);
            btnPageSetup.Click += new System.EventHandler(btnPageSetup_Click);
			// 
            // toolStripSeparator1
			// 
            toolStripSeparator1.Name = IxdaVan.StringLookup.Decrypt("", 61488);
            resources.ApplyResources(toolStripSeparator1, IxdaVan.StringLookup.Decrypt("", 61488));
			// 
            // toolStripLabel2
			// 
            toolStripLabel2.Name = IxdaVan.StringLookup.Decrypt("", 57551);
            resources.ApplyResources(toolStripLabel2, IxdaVan.StringLookup.Decrypt("", 57551));
			// 
            // StylesheetComboBox
			// 
            resources.ApplyResources(StylesheetComboBox, IxdaVan.StringLookup.Decrypt("", 63721));
            StylesheetComboBox.AutoToolTip = true;
            StylesheetComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            StylesheetComboBox.Name = IxdaVan.StringLookup.Decrypt("", 63721);
            StylesheetComboBox.Sorted = true;
            StylesheetComboBox.SelectedIndexChanged += new System.EventHandler(StylesheetComboBox_SelectedIndexChanged);
			// 
            // toolStrip1
			// 
            toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            toolStrip1.ImageScalingSize = new System.Drawing.Size(32, 32);
            toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { btnSave, toolStripSeparator2, btnPrint, btnExport, btnPrintSetup, btnPageSetup, toolStripSeparator1, toolStripLabel2, StylesheetComboBox });
            toolStrip1.Name = IxdaVan.StringLookup.Decrypt("", 60527);
            resources.ApplyResources(toolStrip1, IxdaVan.StringLookup.Decrypt("", 60527));
            toolStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
			// 
            // saveFileDialog1
			// 
            resources.ApplyResources(saveFileDialog1, IxdaVan.StringLookup.Decrypt("", 61754));
            saveFileDialog1.DefaultExt = IxdaVan.StringLookup.Decrypt("", 57790);
            saveFileDialog1.FileName = IxdaVan.StringLookup.Decrypt("", 60735);
			// 
            // MetadataViewerForm
			// 
            resources.ApplyResources(this, IxdaVan.StringLookup.Decrypt("", 60922));
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(WebBrowser1);
            Controls.Add(toolStrip1);
            Controls.Add(statusStrip1);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = IxdaVan.StringLookup.Decrypt("", 57899);
            statusStrip1.ResumeLayout(false);
            statusStrip1.PerformLayout();
            toolStrip1.ResumeLayout(false);
            toolStrip1.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.StatusStrip statusStrip1;
        /// <summary>
        /// Shows the rendered page; Browser exposes it internally, and every print, save and status
        /// action goes through it.
        /// </summary>
        private System.Windows.Forms.WebBrowser WebBrowser1;
        private System.Windows.Forms.ToolStripButton btnSave;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripButton btnPrint;
        private System.Windows.Forms.ToolStripButton btnExport;
        private System.Windows.Forms.ToolStripButton btnPrintSetup;
        private System.Windows.Forms.ToolStripButton btnPageSetup;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripComboBox StylesheetComboBox;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripLabel toolStripLabel2;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;

        #endregion
    }
}
