namespace MetadataEditor.UI.Forms
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Security.Cryptography;
    using System.Windows.Forms;
    using Common;
    using Common.AL;
    using Common.AL.Data;
    using Common.UI;
    using Common.Utils;
    using Controls;
    using ObriNo.UI.Controls;
    using Properties;
    using ResourceLoading;
    using Xsl;
    using SoldeVik.Common.UI;
    using Resources = Properties.Resources;
    using SoldeVik.Utils.AL;
    using SoldeVik.Utils.Logging;
    using SoldeVik.Utils.UI;

    /// <summary>
    /// Metadata Editor Dialog Form.
    /// </summary>
    public class MetadataEditorForm : Form, IMetadataEditor
    {
        /// <summary> the form designer name. </summary>
        /// <include file='docs.xml' path='//Fields[@name="_NAME"]/*' />
        public const string _NAME = "MetadataEditorForm";

        /// <summary> Context help identifier. </summary>
        /// <include file='docs.xml' path='//Fields[@name="ContextHelpId"]/*' />
        internal const string ContextHelpId = "16640";
        private IContainer components;
        private SplitContainer splitContainer;
        private TreeView tvPanels;
        private Panel pnlButtons;
        private Button btnApply;
        private Button btnOk;
        private Button btnCancel;
        private Header header;
        private HidePanelsControl hidePanels;
        private ImageList stateImages;
        private ImageList nodeImages;
        private ContextMenuStrip cmPanels;
        private ToolStripMenuItem miSetSubnodesToEncrypted;
        private ToolStripMenuItem miSetSubnodesToUnencrypted;
        private ToolStripMenuItem miSetNodeToEncrypted;
        private ToolStripMenuItem miSetNodeToUnencrypted;
        private ToolStrip toolStrip;
        private ToolStripButton tsbPreview;
        private ToolStripSeparator tsSeparator1;
        private ToolStripButton tsbPrint;
        private ToolStripButton tsbSaveAs;
        private ToolStripSeparator tsSeparator2;
        private ToolStripButton tsbChangePassword;
        private Button btnHelp;
        private ToolStripButton tsbEncryptAll;
        private ToolStripButton tsbDecryptAll;
        private ToolStripSeparator tsPanelEnc;
        private ToolStripMenuItem miClean;
        private ToolStripMenuItem miRestoreNode;
        private ToolStripSeparator tsSeparator3;
        private ToolStripButton tsbCleanAll;
        private ToolStripButton tsbRestoreAll;
        private ToolStripMenuItem miSaveNode;
        private SmartHelpProvider helpProvider;
        /// <summary>
        /// Maps each panel to its tree node so that a MetadataChanged event can find the node to
        /// mark.
        /// </summary>
        private readonly Dictionary<MetadataPanelBase, TreeNode> panelNodes =
            new Dictionary<MetadataPanelBase, TreeNode>();
        /// <summary>
        /// Keyed by group key, which is also the name of the group's top-level tree node.
        /// </summary>
        private readonly Dictionary<string, List<MetadataPanelBase>> panelGroups =
            new Dictionary<string, List<MetadataPanelBase>>();
        private readonly HashSet<ManagerEntry> managers = new HashSet<ManagerEntry>();
        private string caption;
        private ManagerEntry currentManager;
        /// <summary>
        /// True only while the tree selection is being synced from hidePanels.
        /// </summary>
        private bool suppressSelect;
        private MetadataViewerForm viewer;

        /// <summary>
        /// Initializes a new instance of the MetadataEditorForm class.
        /// </summary>
        /// <include file='docs.xml' path='//Constructors/Constructor[@name="MetadataEditorForm"]/*' />
        public MetadataEditorForm()
        {
            this.InitializeComponent();
            this.viewer = new MetadataViewerForm();
            GuiSettingsManager.LoadSettings(ResourceLoader.LookupString(40706), this.viewer);
            this.tvPanels.AfterSelect += this.AfterSelectHandler;
            this.hidePanels.PanelSelected += this.PanelSelectHandler;
        }

        /// <summary>
        /// Adds an additional manager to the editor.
        /// </summary>
        /// <param name="metadataManager">
        /// The <see cref="MetadataManagerBase"/>
        /// to add to the editor.
        /// </param>
        /// <include file='docs.xml' path='//Methods/Method[@name="AddExtraManager"]/*' />
        public void AddExtraManager(MetadataManagerBase metadataManager)
        {
            if (metadataManager == null)
            {
                throw new ArgumentNullException(ResourceLoader.LookupString(40725));
            }

            this.managers.Add(new ManagerEntry(metadataManager));
        }

        /// <summary>
        /// Gets or sets the manager being edited.
        /// </summary>
        /// <value>
        /// The <see cref="MetadataManagerBase"/>
        /// being edited.
        /// </value>
        /// <include file='docs.xml' path='//Properties/Property[@name="Manager"]/*' />
        public MetadataManagerBase Manager
        {
            get
            {
                // Null until Manager has been set.
                return this.currentManager == null ? null : this.currentManager.Manager2;
            }

            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(ResourceLoader.LookupString(37812));
                }

                // Replacing the current manager drops its entry, so the earlier encryption and
                // lock state is lost. Extra managers stay attached.
                if (this.currentManager != null)
                {
                    this.managers.Remove(this.currentManager);
                }

                // The current manager is also a member of managers, so every loop over managers
                // includes it.
                this.currentManager = new ManagerEntry(value);
                this.managers.Add(this.currentManager);
            }
        }

        /// <summary>
        /// Gets the help provider for the form.
        /// </summary>
        /// <value>
        /// The <see cref="HelpProvider"/> which handles the help
        /// for this form.
        /// </value>
        /// <include file='docs.xml' path='//Properties/Property[@name="Helper"]/*' />
        public HelpProvider Helper
        {
            get
            {
                return this.helpProvider;
            }
        }

        /// <summary>
        /// Gets or sets the default stylesheet.
        /// </summary>
        /// <value>
        /// The <see cref="FileSystemsStylesheet"/> used by default.
        /// </value>
        /// <include file='docs.xml' path='//Properties/Property[@name="DefaultStylesheet"]/*' />
        public FileSystemsStylesheet DefaultStylesheet
        {
            get
            {
                return this.viewer.DefaultStylesheet;
            }

            set
            {
                this.viewer.DefaultStylesheet = value;
            }
        }

        /// <summary>
        /// Sets the stylesheets to use for printing / previewing.
        /// </summary>
        /// <value>
        /// A <see cref="IList{FileSystemsStylesheet}"/> containing the stylesheets.
        /// </value>
        /// <include file='docs.xml' path='//Properties/Property[@name="Stylesheets"]/*' />
        public IList<FileSystemsStylesheet> Stylesheets
        {
            set
            {
                this.viewer.Stylesheets = value;
            }
        }

        /// <summary>
        /// Gets or sets the caption of the editor form.
        /// </summary>
        /// <value>
        /// A <see cref="string"/> containing the form caption.
        /// </value>
        /// <include file='docs.xml' path='//Properties/Property[@name="Caption"]/*' />
        public string Caption
        {
            get
            {
                return this.caption;
            }

            set
            {
                this.caption = value;
                this.Text = string.Format(
                    ConfigurationManager.CurrentUICulture, Resources.ResourceText003, value);
            }
        }

        /// <summary>
        /// Occurs when a Metadata is to be saved, right before encrypting.
        /// </summary>
        /// <include file='docs.xml' path='//Events/Event[@name="BeforeMetadataSave"]/*' />
        public event EventHandler<BeforeMetadataSaveEventArgs> BeforeMetadataSave;

        /// <summary>
        /// <para>Raises the
        /// <see cref="BeforeMetadataSave"/>
        /// event, with the specified event <paramref name="e"/>.</para>
        /// </summary>
        /// <param name="e">The
        /// <see cref="BeforeMetadataSaveEventArgs"/>
        /// instance containing the event data.</param>
        /// <include file='docs.xml' path='//Methods/Method[@name="OnBeforeMetadataSave"]/*' />
        protected void OnBeforeMetadataSave(BeforeMetadataSaveEventArgs e)
        {
            // The delegate is copied once so that handlers added or removed while raising do not
            // change this pass.
            EventHandler<BeforeMetadataSaveEventArgs> onBeforeMetadataSave =
                this.BeforeMetadataSave;

            if (onBeforeMetadataSave == null)
            {
                return;
            }

            // Each handler is called on its own so that one throwing is only logged and the others
            // still run. The first handler that sets Cancel stops the rest.
            foreach (EventHandler<BeforeMetadataSaveEventArgs> handler in
                onBeforeMetadataSave.GetInvocationList())
            {
                try
                {
                    handler(this, e);
                    if (e.Cancel)
                    {
                        return;
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                }
            }
        }

        /// <summary>
        /// <para>Shortcut for calling
        /// <see cref="AddPanel(string, string, MetadataPanelBase)"/>
        /// with <paramref name="groupName"/> used as the group key.</para>
        /// </summary>
        /// <param name="groupName">the name of the group.</param>
        /// <param name="panel">the <see cref="MetadataPanelBase"/> being added.</param>
        /// <include file='docs.xml' path='//Methods/Method[@name="AddPanel"]/*' />
        public void AddPanel(string groupName, MetadataPanelBase panel)
        {
            this.AddPanel(groupName, groupName, panel);
        }

        /// <summary>
        /// <para>Adds a
        /// <see cref="MetadataPanelBase"/> to the form, under
        /// a group, with custom group key and name.</para>
        /// </summary>
        /// <param name="groupKey">the key of the group to which the new panel is added.</param>
        /// <param name="groupName">the name of the group to which the new panel is added.</param>
        /// <param name="panel">the <see cref="MetadataPanelBase"/> being added.</param>
        /// <include file='docs.xml' path='//Methods/Method[@name="AddPanel"]/*' />
        public void AddPanel(string groupKey, string groupName, MetadataPanelBase panel)
        {
            List<MetadataPanelBase> panels;
            // The first panel of a key creates the group node, named by the key, which the
            // Nodes[groupKey] lookups rely on. A later call with the same key but another name
            // keeps the first display name.
            if (!this.panelGroups.TryGetValue(groupKey, out panels))
            {
                this.panelGroups[groupKey] = panels = new List<MetadataPanelBase>();
                TreeNode newGroupNode = this.tvPanels.Nodes.Add(groupKey, groupName);
                Gui.UpdateTreeNodeImage(newGroupNode, 4);
            }

            TreeNode groupNode = this.tvPanels.Nodes[groupKey];
            // The panel's Name is the node key that PanelSelectHandler and RefreshPanels look up.
            // With duplicate names in one group, only the first node is found.
            TreeNode node = groupNode.Nodes.Add(panel.Name, panel.Text);
            node.Tag = panel;
            Gui.UpdateTreeNodeImage(node, 3);
            panels.Add(panel);
            this.hidePanels.AddPanel(groupKey, panel.Name, panel);

            panel.MetadataChanged += this.PanelMetadataChangedHandler;

            // Adding the same panel twice keeps only the newer node here.
            this.panelNodes[panel] = node;
        }

        /// <summary>
        /// Releases the resources used by the form.
        /// </summary>
        /// <param name="disposing"><b>true</b> to release managed resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.panelNodes.Clear();
                if (this.components != null)
                {
                    this.components.Dispose();
                    this.components = null;
                }

                if (this.viewer != null)
                {
                    this.viewer.Dispose();
                    this.viewer = null;
                }

                if (this.helpProvider != null)
                {
                    this.helpProvider.Dispose();
                    this.helpProvider = null;
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// <para>Raises the
        /// <see cref="F:System.Windows.Forms.Form.Closing"/> event.</para>
        /// </summary>
        /// <param name="e">The
        /// <see cref="System.ComponentModel.CancelEventArgs"/> that contains the
        /// event data.</param>
        /// <include file='docs.xml' path='//Methods/Method[@name="OnClosing"]/*' />
        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);

            // With Apply disabled there is nothing unsaved, so the form closes without asking. Yes
            // saves, No discards, and Cancel keeps the form open.
            if (this.btnApply.Enabled == false)
            {
                return;
            }

            DialogResult result = MessageBox.Show(
                this,
                Resources.ResourceText019,
                Resources.ResourceText027,
                MessageBoxButtons.YesNoCancel,
                MessageBoxIcon.Exclamation,
                MessageBoxDefaultButton.Button1);

            switch (result)
            {
                case DialogResult.Cancel:
                    e.Cancel = true;
                    return;

                case DialogResult.No:
                    this.DialogResult = DialogResult.Cancel;
                    return;
            }

            // When a BeforeMetadataSave handler vetoes the save, the close is not cancelled here.
            if (!this.ProcessSave())
            {
                return;
            }

            this.DialogResult = DialogResult.OK;
            MessageBox.Show(
                this,
                Resources.ResourceText030,
                Resources.ResourceText027,
                MessageBoxButtons.OK,
                MessageBoxIcon.Asterisk);
        }

        /// <summary>
        /// <para>Raises the
        /// <see cref="M:System.Windows.Forms.Form.OnLoad"/> event.</para>
        /// </summary>
        /// <param name="e">The
        /// <see cref="System.EventArgs"/> that contains the event data.</param>
        /// <include file='docs.xml' path='//Methods/Method[@name="OnLoad"]/*' />
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Panel data is loaded only here, so panels and managers must be added before the form
            // is shown.
            this.RefreshPanels();
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(MetadataEditorForm));
            this.splitContainer = new SplitContainer();
            this.tvPanels = new TreeView();
            this.cmPanels = new ContextMenuStrip(this.components);
            this.miSetNodeToEncrypted = new ToolStripMenuItem();
            this.miSetNodeToUnencrypted = new ToolStripMenuItem();
            this.miSetSubnodesToEncrypted = new ToolStripMenuItem();
            this.miSetSubnodesToUnencrypted = new ToolStripMenuItem();
            this.tsPanelEnc = new ToolStripSeparator();
            this.miClean = new ToolStripMenuItem();
            this.miRestoreNode = new ToolStripMenuItem();
            this.miSaveNode = new ToolStripMenuItem();
            this.nodeImages = new ImageList(this.components);
            this.stateImages = new ImageList(this.components);
            this.hidePanels = new HidePanelsControl();
            this.header = new Header();
            this.pnlButtons = new Panel();
            this.btnHelp = new Button();
            this.btnApply = new Button();
            this.btnOk = new Button();
            this.btnCancel = new Button();
            this.helpProvider = new SmartHelpProvider();
            this.toolStrip = new ToolStrip();
            this.tsbSaveAs = new ToolStripButton();
            this.tsbPreview = new ToolStripButton();
            this.tsSeparator1 = new ToolStripSeparator();
            this.tsbPrint = new ToolStripButton();
            this.tsSeparator2 = new ToolStripSeparator();
            this.tsbEncryptAll = new ToolStripButton();
            this.tsbDecryptAll = new ToolStripButton();
            this.tsbChangePassword = new ToolStripButton();
            this.tsSeparator3 = new ToolStripSeparator();
            this.tsbCleanAll = new ToolStripButton();
            this.tsbRestoreAll = new ToolStripButton();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            this.cmPanels.SuspendLayout();
            this.hidePanels.SuspendLayout();
            this.pnlButtons.SuspendLayout();
            this.toolStrip.SuspendLayout();
            this.SuspendLayout();

            // splitContainer
            resources.ApplyResources(this.splitContainer, ResourceLoader.LookupString(37883));
            this.splitContainer.Name = ResourceLoader.LookupString(37883);
            this.splitContainer.Panel1.Controls.Add(this.tvPanels);
            resources.ApplyResources(this.splitContainer.Panel1, ResourceLoader.LookupString(37387));
            this.splitContainer.Panel2.Controls.Add(this.hidePanels);
            resources.ApplyResources(this.splitContainer.Panel2, ResourceLoader.LookupString(37394));

            // tvPanels
            this.tvPanels.ContextMenuStrip = this.cmPanels;
            resources.ApplyResources(this.tvPanels, ResourceLoader.LookupString(37433));
            this.tvPanels.FullRowSelect = true;
            this.tvPanels.HideSelection = false;
            this.tvPanels.ImageList = this.nodeImages;
            this.tvPanels.Name = ResourceLoader.LookupString(37433);
            this.tvPanels.StateImageList = this.stateImages;
            this.tvPanels.MouseClick += this.ProcessNodeArrow_MouseClick;

            // cmPanels
            this.cmPanels.Items.AddRange(new ToolStripItem[]
            {
                this.miSetNodeToEncrypted,
                this.miSetNodeToUnencrypted,
                this.miSetSubnodesToEncrypted,
                this.miSetSubnodesToUnencrypted,
                this.tsPanelEnc,
                this.miClean,
                this.miRestoreNode,
                this.miSaveNode,
            });
            this.cmPanels.Name = ResourceLoader.LookupString(37427);
            resources.ApplyResources(this.cmPanels, ResourceLoader.LookupString(37427));
            this.cmPanels.Opening += this.CmPanelsOpeningHandler;

            // miSetNodeToEncrypted
            resources.ApplyResources(this.miSetNodeToEncrypted, ResourceLoader.LookupString(37445));
            this.miSetNodeToEncrypted.Name = ResourceLoader.LookupString(37445);
            this.miSetNodeToEncrypted.Click += this.SetNodeToEncrypted;

            // miSetNodeToUnencrypted
            resources.ApplyResources(this.miSetNodeToUnencrypted, ResourceLoader.LookupString(37474));
            this.miSetNodeToUnencrypted.Name = ResourceLoader.LookupString(37474);
            this.miSetNodeToUnencrypted.Click += this.SetNodeToUnencrypted;

            // miSetSubnodesToEncrypted
            resources.ApplyResources(this.miSetSubnodesToEncrypted, ResourceLoader.LookupString(37519));
            this.miSetSubnodesToEncrypted.Name = ResourceLoader.LookupString(37519);
            this.miSetSubnodesToEncrypted.Click += this.SetSubnodeToEncrypted;

            // miSetSubnodesToUnencrypted
            resources.ApplyResources(this.miSetSubnodesToUnencrypted, ResourceLoader.LookupString(37551));
            this.miSetSubnodesToUnencrypted.Name = ResourceLoader.LookupString(37551);
            this.miSetSubnodesToUnencrypted.Click += this.SetSubnodeToUnencrypted;

            // tsPanelEnc
            this.tsPanelEnc.Name = ResourceLoader.LookupString(37583);
            resources.ApplyResources(this.tsPanelEnc, ResourceLoader.LookupString(37583));

            // miClean
            resources.ApplyResources(this.miClean, ResourceLoader.LookupString(37587));
            this.miClean.Name = ResourceLoader.LookupString(37587);
            this.miClean.Click += this.MiCleanNodeClickHandler;

            // miRestoreNode
            resources.ApplyResources(this.miRestoreNode, ResourceLoader.LookupString(37628));
            this.miRestoreNode.Name = ResourceLoader.LookupString(37628);
            this.miRestoreNode.Click += this.RestoreNode;

            // miSaveNode
            resources.ApplyResources(this.miSaveNode, ResourceLoader.LookupString(37136));
            this.miSaveNode.Name = ResourceLoader.LookupString(37136);
            this.miSaveNode.Click += this.MiSaveNodeClickHandler;

            // nodeImages
            this.nodeImages.ImageStream = (ImageListStreamer)resources.GetObject(ResourceLoader.LookupString(37172));
            this.nodeImages.TransparentColor = Color.Transparent;
            this.nodeImages.Images.SetKeyName(0, ResourceLoader.LookupString(37211));
            this.nodeImages.Images.SetKeyName(1, ResourceLoader.LookupString(38747));
            this.nodeImages.Images.SetKeyName(2, ResourceLoader.LookupString(37202));
            this.nodeImages.Images.SetKeyName(3, ResourceLoader.LookupString(37216));
            this.nodeImages.Images.SetKeyName(4, ResourceLoader.LookupString(37245));
            this.nodeImages.Images.SetKeyName(5, ResourceLoader.LookupString(37259));

            // stateImages
            this.stateImages.ImageStream = (ImageListStreamer)resources.GetObject(ResourceLoader.LookupString(37274));
            this.stateImages.TransparentColor = Color.Transparent;
            this.stateImages.Images.SetKeyName(0, ResourceLoader.LookupString(37287));
            this.stateImages.Images.SetKeyName(1, ResourceLoader.LookupString(37310));
            this.stateImages.Images.SetKeyName(2, ResourceLoader.LookupString(37299));

            // hidePanels
            resources.ApplyResources(this.hidePanels, ResourceLoader.LookupString(37321));
            this.hidePanels.BackColor = Color.White;
            this.hidePanels.Controls.Add(this.header);
            this.hidePanels.Header = this.header;
            this.hidePanels.Name = ResourceLoader.LookupString(37321);

            // header
            this.header.BackColor = Color.FromArgb(0, 106, 52);
            resources.ApplyResources(this.header, ResourceLoader.LookupString(37340));
            this.header.Name = ResourceLoader.LookupString(37340);

            // pnlButtons
            this.pnlButtons.Controls.Add(this.btnHelp);
            this.pnlButtons.Controls.Add(this.btnApply);
            this.pnlButtons.Controls.Add(this.btnOk);
            this.pnlButtons.Controls.Add(this.btnCancel);
            resources.ApplyResources(this.pnlButtons, ResourceLoader.LookupString(37332));
            this.pnlButtons.Name = ResourceLoader.LookupString(37332);

            // btnHelp
            resources.ApplyResources(this.btnHelp, ResourceLoader.LookupString(38606));
            this.helpProvider.SetHelpString(this.btnHelp, resources.GetString(ResourceLoader.LookupString(38156)));
            this.btnHelp.Name = ResourceLoader.LookupString(38606);
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += this.AutoHelp_Click;

            // btnApply
            resources.ApplyResources(this.btnApply, ResourceLoader.LookupString(37355));
            this.helpProvider.SetHelpString(this.btnApply, resources.GetString(ResourceLoader.LookupString(37368)));
            this.btnApply.Name = ResourceLoader.LookupString(37355);
            this.btnApply.UseVisualStyleBackColor = true;
            this.btnApply.EnabledChanged += this.OrEnabled_EnabledChanged;
            this.btnApply.Click += this.ApplyClickHandler;

            // btnOk
            resources.ApplyResources(this.btnOk, ResourceLoader.LookupString(38483));
            this.helpProvider.SetHelpKeyword(this.btnOk, Resources.ResourceText175);
            this.helpProvider.SetHelpString(this.btnOk, resources.GetString(ResourceLoader.LookupString(38209)));
            this.btnOk.Name = ResourceLoader.LookupString(38483);
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += this.OkClickHandler;

            // btnCancel
            resources.ApplyResources(this.btnCancel, ResourceLoader.LookupString(38230));
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.helpProvider.SetHelpString(this.btnCancel, resources.GetString(ResourceLoader.LookupString(38314)));
            this.btnCancel.Name = ResourceLoader.LookupString(38230);
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += this.CancelClickHandler;

            // toolStrip
            this.toolStrip.GripStyle = ToolStripGripStyle.Hidden;
            this.toolStrip.ImageScalingSize = new Size(32, 32);
            this.toolStrip.Items.AddRange(new ToolStripItem[]
            {
                this.tsbSaveAs,
                this.tsbPreview,
                this.tsSeparator1,
                this.tsbPrint,
                this.tsSeparator2,
                this.tsbEncryptAll,
                this.tsbDecryptAll,
                this.tsbChangePassword,
                this.tsSeparator3,
                this.tsbCleanAll,
                this.tsbRestoreAll,
            });
            resources.ApplyResources(this.toolStrip, ResourceLoader.LookupString(36864));
            this.toolStrip.Name = ResourceLoader.LookupString(36864);
            this.toolStrip.RenderMode = ToolStripRenderMode.System;

            // tsbSaveAs
            this.tsbSaveAs.DisplayStyle = ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.tsbSaveAs, ResourceLoader.LookupString(36891));
            this.tsbSaveAs.Name = ResourceLoader.LookupString(36891);
            this.tsbSaveAs.Click += this.SaveAsClickHandler;

            // tsbPreview
            this.tsbPreview.DisplayStyle = ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.tsbPreview, ResourceLoader.LookupString(36897));
            this.tsbPreview.Name = ResourceLoader.LookupString(36897);
            this.tsbPreview.Click += this.ShowPreviewClickHandler;

            // tsSeparator1
            this.tsSeparator1.Name = ResourceLoader.LookupString(36917);
            resources.ApplyResources(this.tsSeparator1, ResourceLoader.LookupString(36917));

            // tsbPrint
            this.tsbPrint.DisplayStyle = ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.tsbPrint, ResourceLoader.LookupString(36953));
            this.tsbPrint.Name = ResourceLoader.LookupString(36953);
            this.tsbPrint.Click += this.PrintClickHandler;

            // tsSeparator2
            this.tsSeparator2.Name = ResourceLoader.LookupString(36974);
            resources.ApplyResources(this.tsSeparator2, ResourceLoader.LookupString(36974));

            // tsbEncryptAll
            this.tsbEncryptAll.DisplayStyle = ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.tsbEncryptAll, ResourceLoader.LookupString(36978));
            this.tsbEncryptAll.Name = ResourceLoader.LookupString(36978);
            this.tsbEncryptAll.Click += this.EncryptAllClickHandler;

            // tsbDecryptAll
            this.tsbDecryptAll.DisplayStyle = ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.tsbDecryptAll, ResourceLoader.LookupString(36997));
            this.tsbDecryptAll.Name = ResourceLoader.LookupString(36997);
            this.tsbDecryptAll.Click += this.DecryptAllClickHandler;

            // tsbChangePassword
            this.tsbChangePassword.DisplayStyle = ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.tsbChangePassword, ResourceLoader.LookupString(37034));
            this.tsbChangePassword.Name = ResourceLoader.LookupString(37034);
            this.tsbChangePassword.Click += this.ChangePasswordClickHandler;

            // tsSeparator3
            this.tsSeparator3.Name = ResourceLoader.LookupString(37040);
            resources.ApplyResources(this.tsSeparator3, ResourceLoader.LookupString(37040));

            // tsbCleanAll
            this.tsbCleanAll.DisplayStyle = ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.tsbCleanAll, ResourceLoader.LookupString(37060));
            this.tsbCleanAll.Name = ResourceLoader.LookupString(37060);
            this.tsbCleanAll.Click += this.CleanAllClickHandler;

            // tsbRestoreAll
            this.tsbRestoreAll.DisplayStyle = ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.tsbRestoreAll, ResourceLoader.LookupString(37099));
            this.tsbRestoreAll.Name = ResourceLoader.LookupString(37099);
            this.tsbRestoreAll.Click += this.RestoreAllClickHandler;

            // MetadataEditorForm
            resources.ApplyResources(this, ResourceLoader.LookupString(38570));
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.splitContainer);
            this.Controls.Add(this.pnlButtons);
            this.Controls.Add(this.toolStrip);
            this.HelpButton = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = ResourceLoader.LookupString(37119);
            this.ShowInTaskbar = false;
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel2.ResumeLayout(false);
            this.splitContainer.ResumeLayout(false);
            this.cmPanels.ResumeLayout(false);
            this.hidePanels.ResumeLayout(false);
            this.pnlButtons.ResumeLayout(false);
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Handles the selecting event for HidePanelsControl and select expected panel.
        /// </summary>
        /// <param name="sender">Event source, unused.</param>
        /// <param name="e">A <see cref="HidePanelSelectEventArgs"/> containing event
        /// data.</param>
        private void PanelSelectHandler(object sender, HidePanelSelectEventArgs e)
        {
            // Only top-level nodes are searched, because group nodes are keyed by group key and
            // hold panel nodes keyed by panel name.
            TreeNode[] groupNodes = this.tvPanels.Nodes.Find(e.GroupName, false);
            if (groupNodes.Length <= 0)
            {
                return;
            }

            TreeNode[] panelNodes = groupNodes[0].Nodes.Find(e.PanelName, false);
            // Re-selecting the node that is already selected is skipped. Find returns every match,
            // and only the first one is used.
            if (panelNodes.Length <= 0 || this.tvPanels.SelectedNode == panelNodes[0])
            {
                return;
            }

            // suppressSelect stops AfterSelectHandler from pushing the selection back to
            // hidePanels, which started it. The header text is therefore not updated on this path.
            this.suppressSelect = true;
            this.tvPanels.SelectedNode = panelNodes[0];
            this.suppressSelect = false;
            panelNodes[0].EnsureVisible();
        }

        /// <summary>
        /// Handles the metadata change of a panel.
        /// </summary>
        /// <param name="sender">Event source, unused.</param>
        /// <param name="e">A <see cref="MetadataChangedEventArgs"/> containing event
        /// data.</param>
        private void PanelMetadataChangedHandler(object sender, MetadataChangedEventArgs e)
        {
            this.MarkPanelDirty(e.Panel);
        }

        /// <summary>
        /// Handles the changing of active metadata panel.
        /// </summary>
        /// <param name="sender">Event source, unused.</param>
        /// <param name="e">A <see cref="TreeViewEventArgs"/> containing event
        /// data.</param>
        private void AfterSelectHandler(object sender, TreeViewEventArgs e)
        {
            if (this.suppressSelect)
            {
                return;
            }

            // The loop walks to the root and builds a breadcrumb. For group "A" and panel "B" the
            // result is "A", the separator, then "B". Afterwards node is the group node, whose
            // Name is the group key that hidePanels expects.
            TreeNode node = e.Node;
            // Group nodes have no Tag, so control is null and the whole group is selected.
            Control control = node.Tag as Control;
            string path = node.Text;
            while (node.Parent != null)
            {
                node = node.Parent;
                path = node.Text + ResourceLoader.LookupString(40741) + path;
            }

            this.SelectControlInTabPanel(node.Name, control);
            this.header.Text = path;
        }

        /// <summary>
        /// Handles the expanding and collapsing of treeview
        /// </summary>
        /// <param name="sender">Event source, unused.</param>
        /// <param name="e">A <see cref="MouseEventArgs"/> containing event
        /// data.</param>
        private void ProcessNodeArrow_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Ctrl+click on an expander applies the new state to all sibling nodes.
                if (Control.ModifierKeys != Keys.Control)
                {
                    return;
                }

                TreeViewHitTestInfo hittestinfo = this.tvPanels.HitTest(e.Location);
                if (hittestinfo.Location == TreeViewHitTestLocations.PlusMinus)
                {
                    TreeNode node = hittestinfo.Node;
                    // By the time MouseClick fires, the clicked node has already toggled, so
                    // isExpanded is the state to copy. Collapse(true) also collapses descendants,
                    // while Expand opens only the sibling itself.
                    bool isExpanded = node.IsExpanded;
                    TreeNode nodeParent = node.Parent;
                    TreeNodeCollection siblings = nodeParent == null ? this.tvPanels.Nodes : nodeParent.Nodes;
                    this.tvPanels.BeginUpdate();
                    for (int i = 0; i < siblings.Count; i++)
                    {
                        if (!isExpanded)
                        {
                            siblings[i].Collapse(true);
                        }
                        else
                        {
                            siblings[i].Expand();
                        }
                    }

                    this.tvPanels.EndUpdate();
                }

                return;
            }

            if (e.Button == MouseButtons.Right)
            {
                // A right click moves the selection under the cursor so the context menu acts on
                // that node. Clicking empty space selects null, and the menu is then cancelled.
                this.tvPanels.SelectedNode = this.tvPanels.GetNodeAt(e.Location);
            }
        }

        /// <summary>
        /// Handles the Save As button.
        /// </summary>
        /// <param name="sender">Event source, unused.</param>
        /// <param name="e">An <see cref="EventArgs"/> containing the event data.</param>
        private void SaveAsClickHandler(object sender, EventArgs e)
        {
            // Save As and Print keep the viewer hidden and give the browser this form as its
            // parent. Preview moves it back under the viewer. DoEvents lets pending messages run
            // before the dialog opens.
            this.PrepareViewer();
            this.viewer.Browser.Parent = this;
            Application.DoEvents();
            this.viewer.ShowSaveAsDialog();
        }

        /// <summary>
        /// Handles the Show Preview button.
        /// </summary>
        /// <param name="sender">Event source, unused.</param>
        /// <param name="e">An <see cref="EventArgs"/> containing the event data.</param>
        private void ShowPreviewClickHandler(object sender, EventArgs e)
        {
            this.PrepareViewer();
            this.viewer.Browser.Parent = this.viewer;
            this.viewer.Browser.BringToFront();
            Application.DoEvents();
            this.viewer.ShowDialog(this);

            // The same key as in the constructor, so viewer size and position persist between
            // previews.
            GuiSettingsManager.SaveSettings(ResourceLoader.LookupString(40706), this.viewer);
        }

        /// <summary>
        /// Handles the Print button.
        /// </summary>
        /// <param name="sender">Event source, unused.</param>
        /// <param name="e">An <see cref="EventArgs"/> containing the event data.</param>
        private void PrintClickHandler(object sender, EventArgs e)
        {
            this.PrepareViewer();
            this.viewer.Browser.Parent = this;
            Application.DoEvents();
            this.viewer.ShowPrintPreviewDialog();
        }

        /// <summary>
        /// Handles the Change Password button.
        /// </summary>
        /// <param name="sender">Event source, unused.</param>
        /// <param name="e">An <see cref="EventArgs"/> containing the event data.</param>
        private void ChangePasswordClickHandler(object sender, EventArgs e)
        {
            // Aggregate asks every manager for a new password in turn, with no short-circuit.
            // changed counts only the ones that reported success.
            int changed = this.managers.Aggregate(0, CountPassChanged);
            if (changed > 0)
            {
                MessageBox.Show(
                    this,
                    Resources.ResourceText238,
                    Resources.ResourceText033,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Asterisk);
                // null enables Apply without marking any panel, because only the managers changed.
                this.MarkPanelDirty(null);
            }
        }

        /// <summary>
        /// Handles the Apply button.
        /// </summary>
        /// <param name="sender">Event source, unused.</param>
        /// <param name="e">An <see cref="EventArgs"/> containing the event data.</param>
        private void ApplyClickHandler(object sender, EventArgs e)
        {
            if (this.ProcessSave())
            {
                MessageBox.Show(
                    this,
                    Resources.ResourceText030,
                    Resources.ResourceText027,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Asterisk);
            }
        }

        /// <summary>
        /// Handles the OK button.
        /// </summary>
        /// <param name="sender">Event source, unused.</param>
        /// <param name="e">An <see cref="EventArgs"/> containing the event data.</param>
        private void OkClickHandler(object sender, EventArgs e)
        {
            // Nothing pending, so OK just closes.
            if (!this.btnApply.Enabled)
            {
                this.DialogResult = DialogResult.OK;
                this.Close();
                return;
            }

            if (!this.ProcessSave())
            {
                return;
            }

            MessageBox.Show(
                this,
                Resources.ResourceText030,
                Resources.ResourceText027,
                MessageBoxButtons.OK,
                MessageBoxIcon.Asterisk);
            // ProcessSave has just cleared every panel's dirty flag and disabled Apply, so
            // OnClosing lets the form close without a second prompt.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void AutoHelp_Click(object sender, EventArgs e)
        {
            global::IxdaVan.HelpService.Instance.ShowHelp(this, HelpNavigator.TopicId, ResourceLoader.LookupString(40743));
        }

        /// <summary>
        /// Handles the Cancel/Close button.
        /// </summary>
        /// <param name="sender">Event source, unused.</param>
        /// <param name="e">An <see cref="EventArgs"/> containing the event data.</param>
        private void CancelClickHandler(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Automatically enables the Restore All button according to the state of
        /// the Apply button.
        /// </summary>
        /// <param name="sender">Event source, unused.</param>
        /// <param name="e">An <see cref="EventArgs"/> containing the event data.</param>
        private void OrEnabled_EnabledChanged(object sender, EventArgs e)
        {
            // Restore All is usable exactly when Apply is.
            this.tsbRestoreAll.Enabled = this.btnApply.Enabled;
        }

        /// <summary>
        /// Sets the encryption flag of all panels.
        /// </summary>
        /// <param name="sender">Event source, unused.</param>
        /// <param name="e">An <see cref="EventArgs"/> containing the event data.</param>
        private void EncryptAllClickHandler(object sender, EventArgs e)
        {
            // Only panel nodes directly under a group are visited. A failure on one panel is
            // logged and the rest still change.
            foreach (TreeNode groupnode in this.tvPanels.Nodes)
            {
                foreach (TreeNode node in groupnode.Nodes)
                {
                    try
                    {
                        this.SetNodeEncryption(node, true);
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex);
                    }
                }
            }
        }

        /// <summary>
        /// Clears the encryption flag of all panels.
        /// </summary>
        /// <param name="sender">Event source, unused.</param>
        /// <param name="e">An <see cref="EventArgs"/> containing the event data.</param>
        private void DecryptAllClickHandler(object sender, EventArgs e)
        {
            foreach (TreeNode groupnode in this.tvPanels.Nodes)
            {
                foreach (TreeNode node in groupnode.Nodes)
                {
                    try
                    {
                        this.SetNodeEncryption(node, false);
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex);
                    }
                }
            }
        }

        /// <summary>
        /// Cleans the data of all panels.
        /// </summary>
        /// <param name="sender">Event source, unused.</param>
        /// <param name="e">An <see cref="EventArgs"/> containing the event data.</param>
        private void CleanAllClickHandler(object sender, EventArgs e)
        {
            foreach (TreeNode groupnode in this.tvPanels.Nodes)
            {
                CleanupNode(groupnode);
            }
        }

        /// <summary>
        /// Restores all panels.
        /// </summary>
        /// <param name="sender">Event source, unused.</param>
        /// <param name="e">An <see cref="EventArgs"/> containing the event data.</param>
        private void RestoreAllClickHandler(object sender, EventArgs e)
        {
            bool unchanged = true;
            foreach (TreeNode groupnode in this.tvPanels.Nodes)
            {
                this.UndoNode(groupnode);
                // Group image 5 marks a group with changes. UndoNode resets it to 4 only when no
                // child is still dirty, so Apply stays enabled only if some group still shows
                // changes.
                if (groupnode.ImageIndex == 5)
                {
                    unchanged = false;
                }
            }

            this.btnApply.Enabled = !unchanged;
        }

        /// <summary>
        /// Handles the context menu opening event of the tree view.
        /// </summary>
        /// <param name="sender">Event source, unused.</param>
        /// <param name="e">A <see cref="CancelEventArgs"/> containing the event data.</param>
        private void CmPanelsOpeningHandler(object sender, CancelEventArgs e)
        {
            TreeNode node = this.tvPanels.SelectedNode;
            // Locked panels get no context menu.
            if (node == null || node.StateImageIndex == 2)
            {
                e.Cancel = true;
                return;
            }

            this.miSetNodeToEncrypted.Visible = false;
            this.miSetNodeToUnencrypted.Visible = false;
            this.miSetSubnodesToEncrypted.Visible = false;
            this.miSetSubnodesToUnencrypted.Visible = false;
            this.tsPanelEnc.Visible = this.managers.Any(CanToggleEncryption);
            this.miRestoreNode.Visible = false;
            this.miSaveNode.Visible = false;
            this.miClean.Visible = false;
            if (node.Parent == null)
            {
                // For a group, the items reflect its children. "Encrypt" is offered if some
                // unlocked manager holds an encryptable child as plain, and "decrypt" if some
                // holds one as encrypted.
                bool encPanelVisible = false, unencPanelVisible = false, restoreAllVisible = false, allowCleanup = false;

                foreach (TreeNode n in node.Nodes)
                {
                    MetadataPanelBase panel = n.Tag as MetadataPanelBase;
                    if (panel == null)
                    {
                        continue;
                    }

                    if (panel.CanEncrypt)
                    {
                        allowCleanup = true;
                        encPanelVisible = encPanelVisible ||
                            this.managers.Any(m => !m[panel].Locked && !m[panel].NeedsEncryption);
                        unencPanelVisible = unencPanelVisible ||
                            this.managers.Any(m => !m[panel].Locked && m[panel].NeedsEncryption);
                    }

                    restoreAllVisible = restoreAllVisible || panel.CanEdit;
                }

                // A group with no encryptable and no editable panels has nothing to offer, so the
                // menu is cancelled.
                if (!allowCleanup && !restoreAllVisible)
                {
                    e.Cancel = true;
                    return;
                }

                if (this.managers.Any(CanEncrypt))
                {
                    this.miSetSubnodesToEncrypted.Visible = encPanelVisible;
                    this.miSetSubnodesToUnencrypted.Visible = unencPanelVisible;
                }

                if (!restoreAllVisible)
                {
                    return;
                }

                // Restore and Save are offered for a group only while it shows the modified image
                // 5, and for a panel only while it shows the dirty image 2.
                this.miRestoreNode.Visible = node.ImageIndex == 5;
                this.miSaveNode.Visible = node.ImageIndex == 5;
                this.miClean.Visible = true;
                return;
            }

            MetadataPanelBase nodePanel = node.Tag as MetadataPanelBase;

            if (nodePanel == null || (!nodePanel.CanEncrypt && !nodePanel.CanEdit))
            {
                e.Cancel = true;
                return;
            }

            // For a single panel both items stay visible. Enabled then reflects whether some
            // manager that decrypted without error holds the panel in the opposite state.
            if (nodePanel.CanEncrypt && this.managers.Any(CanUncrypt))
            {
                this.miSetNodeToEncrypted.Enabled = this.managers.Any(m => !m.CryptoFailed && !m[nodePanel].NeedsEncryption);
                this.miSetNodeToUnencrypted.Enabled = this.managers.Any(m => !m.CryptoFailed && m[nodePanel].NeedsEncryption);
                this.miSetNodeToEncrypted.Visible = true;
                this.miSetNodeToUnencrypted.Visible = true;
            }

            if (!nodePanel.CanEdit)
            {
                return;
            }

            this.miRestoreNode.Visible = node.ImageIndex == 2;
            this.miSaveNode.Visible = node.ImageIndex == 2;
            this.miClean.Visible = true;
        }

        /// <summary>
        /// Sets the encryption flag of the current node.
        /// </summary>
        /// <param name="sender">Event source, unused.</param>
        /// <param name="e">An <see cref="EventArgs"/> containing the event data.</param>
        private void SetNodeToEncrypted(object sender, EventArgs e)
        {
            TreeNode node = this.tvPanels.SelectedNode;
            if (node == null)
            {
                return;
            }

            this.SetNodeEncryption(node, true);
        }

        /// <summary>
        /// Clears the encryption flag of the current node.
        /// </summary>
        /// <param name="sender">Event source, unused.</param>
        /// <param name="e">An <see cref="EventArgs"/> containing the event data.</param>
        private void SetNodeToUnencrypted(object sender, EventArgs e)
        {
            TreeNode node = this.tvPanels.SelectedNode;
            if (node == null)
            {
                return;
            }

            this.SetNodeEncryption(node, false);
        }

        /// <summary>
        /// Handles the encryption of all child nodes of the current node.
        /// </summary>
        /// <param name="sender">Event source, unused.</param>
        /// <param name="e">An <see cref="EventArgs"/> containing the event data.</param>
        private void SetSubnodeToEncrypted(object sender, EventArgs e)
        {
            TreeNode node = this.tvPanels.SelectedNode;
            if (node == null)
            {
                return;
            }

            foreach (TreeNode childNode in node.Nodes)
            {
                this.SetNodeEncryption(childNode, true);
            }
        }

        /// <summary>
        /// Handles the decryption of all child nodes of the current node.
        /// </summary>
        /// <param name="sender">Event source, unused.</param>
        /// <param name="e">An <see cref="EventArgs"/> containing the event data.</param>
        private void SetSubnodeToUnencrypted(object sender, EventArgs e)
        {
            TreeNode node = this.tvPanels.SelectedNode;
            if (node == null)
            {
                return;
            }

            foreach (TreeNode childNode in node.Nodes)
            {
                this.SetNodeEncryption(childNode, false);
            }
        }

        /// <summary>
        /// Cleans the data of the current node.
        /// </summary>
        /// <param name="sender">Event source, unused.</param>
        /// <param name="e">An <see cref="EventArgs"/> containing the event data.</param>
        private void MiCleanNodeClickHandler(object sender, EventArgs e)
        {
            CleanupNode(this.tvPanels.SelectedNode);
        }

        /// <summary>
        /// Handles the restoration of content for the current node.
        /// </summary>
        /// <param name="sender">Event source, unused.</param>
        /// <param name="e">An <see cref="EventArgs"/> containing the event data.</param>
        private void RestoreNode(object sender, EventArgs e)
        {
            this.UndoNode(this.tvPanels.SelectedNode);
            this.UpdateSaveButton();
        }

        /// <summary>
        /// Saves the panels of the current node.
        /// </summary>
        /// <param name="sender">Event source, unused.</param>
        /// <param name="e">An <see cref="EventArgs"/> containing the event data.</param>
        private void MiSaveNodeClickHandler(object sender, EventArgs e)
        {
            this.SaveNode(this.tvPanels.SelectedNode);
        }

        /// <summary>
        /// Cleans the data of a panel node, or of all panels of a group node.
        /// </summary>
        /// <param name="node">The node to clean.</param>
        private static void CleanupNode(TreeNode node)
        {
            if (node == null)
            {
                return;
            }

            // A node without a parent is a group, and its unlocked children are cleaned.
            if (node.Parent == null)
            {
                foreach (TreeNode childNode in node.Nodes)
                {
                    if (childNode.StateImageIndex == 2)
                    {
                        continue;
                    }

                    Gui.CleanupMetadataPanel(childNode.Tag as MetadataPanelBase);
                }
            }
            else
            {
                if (node.StateImageIndex == 2)
                {
                    return;
                }

                Gui.CleanupMetadataPanel(node.Tag as MetadataPanelBase);
            }
        }

        /// <summary>
        /// Loads the panels' data from the managers and refreshes the tree state.
        /// </summary>
        private void RefreshPanels()
        {
            foreach (KeyValuePair<string, List<MetadataPanelBase>> pair in this.panelGroups)
            {
                TreeNode groupNode = this.tvPanels.Nodes[pair.Key];
                foreach (MetadataPanelBase panel in pair.Value)
                {
                    foreach (ManagerEntry managerFile in this.managers)
                    {
                        try
                        {
                            AbstractData data = panel.GetRelatedDataFrom(managerFile.Manager2);
                            // This only ever sets the flag to true. A panel already flagged keeps
                            // its flag even when the stored data no longer asks for encryption.
                            if (data != null && data.EncryptionNeeded)
                            {
                                managerFile[panel].NeedsEncryption = true;
                            }

                            // Every manager contributes encryption and lock state, but only the
                            // current manager's data is shown in the panel.
                            if (managerFile == this.currentManager)
                            {
                                panel.InitMetadata(data);
                            }
                        }
                        catch (CryptographicException ex)
                        {
                            Logger.Debug(ex);
                            managerFile.CryptoFailed = true;
                            managerFile[panel].Locked = true;
                        }
                    }

                    // With no managers at all, All returns true and every panel is disabled and
                    // locked. State image 2 means "locked in every manager", and only then is the
                    // panel disabled.
                    if (this.managers.All(mf => mf[panel].Locked))
                    {
                        panel.Enabled = false;
                        groupNode.Nodes[panel.Name].StateImageIndex = 2;
                    }
                    else if (this.managers.All(mf => mf[panel].NeedsEncryption))
                    {
                        groupNode.Nodes[panel.Name].StateImageIndex = 1;
                    }
                    else
                    {
                        groupNode.Nodes[panel.Name].StateImageIndex = -1;
                    }
                }
            }

            // The password and encrypt/decrypt-all buttons need at least one manager that
            // decrypted without error. An empty manager set disables them.
            bool usable = this.managers.Any(CanRestore);

            this.tsbChangePassword.Enabled = usable;
            this.tsbEncryptAll.Enabled = usable;
            this.tsbDecryptAll.Enabled = usable;
        }

        /// <summary>
        /// Ask to the <see cref="BeforeMetadataSave"/> monitors if we can save the data.
        /// </summary>
        /// <param name="panels">The panels to ask the objects to save their data.</param>
        /// <returns><b>true</b> if all the monitors agree to save; otherwise, <b>false</b>.</returns>
        private bool CanSave(IEnumerable<MetadataPanelBase> panels)
        {
            // A null list skips the veto step entirely and counts as allowed.
            if (panels == null)
            {
                return true;
            }

            // The event args carry every attached manager, not only the current one. Form-level
            // handlers run first, then each panel's own BeforeMetadataSave sees the same args. A
            // Cancel from any of them stops the save before anything is written.
            var e = new BeforeMetadataSaveEventArgs(this.managers.Select(GetManager));
            this.OnBeforeMetadataSave(e);
            if (e.Cancel)
            {
                return false;
            }

            foreach (MetadataPanelBase panel in panels)
            {
                panel.BeforeMetadataSave(this, e);
                if (e.Cancel)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Processes the save operation.
        /// </summary>
        /// <returns><b>true</b> if the data has been saved; otherwise, <b>false</b>.</returns>
        private bool ProcessSave()
        {
            return this.ProcessSave(this.ToBeSaved());
        }

        /// <summary>
        /// Processes the save operation.
        /// </summary>
        /// <param name="panels">The panels to save.</param>
        /// <returns><b>true</b> if the data has been saved; otherwise, <b>false</b>.</returns>
        private bool ProcessSave(IEnumerable<MetadataPanelBase> panels)
        {
            if (!this.CanSave(panels))
            {
                return false;
            }

            // Panel data goes into the managers first. Then every manager is saved, including
            // managers none of the given panels changed. Exceptions from Save propagate to the
            // caller.
            this.SaveMetadata(panels);
            foreach (ManagerEntry man in this.managers)
            {
                man.Manager2.Save();
            }

            // This recomputes the tree images from the panels' dirty flags and sets Apply
            // accordingly. After a full save Apply ends up disabled.
            this.UpdateTreeImages();

            return true;
        }

        /// <summary>
        /// Saves the metadata panels to the managers.
        /// </summary>
        /// <param name="panels">The panels to save.</param>
        private void SaveMetadata(IEnumerable<MetadataPanelBase> panels)
        {
            // With no managers, this returns before any dirty flag is cleared, so the panels stay
            // marked as changed.
            if (panels == null || this.managers.Count == 0)
            {
                return;
            }

            foreach (MetadataPanelBase panel in panels)
            {
                if (panel.Enabled)
                {
                    foreach (ManagerEntry managerFile in this.managers)
                    {
                        // A panel is written to a manager unless it is locked there, or unless
                        // that manager failed to decrypt and the panel is flagged for encryption.
                        // Managers that fail this test keep their stored copy unchanged.
                        if (!managerFile[panel].Locked &&
                            (!managerFile.CryptoFailed || !managerFile[panel].NeedsEncryption))
                        {
                            // A dirty panel writes its on-screen data to every eligible manager.
                            // Each copy carries that manager's own encryption flag, so one edit
                            // can be stored encrypted in one manager and plain in another.
                            if (panel.IsDataDirty)
                            {
                                try
                                {
                                    AbstractData data = panel.GetMetadata();
                                    if (data != null)
                                    {
                                        data.EncryptionNeeded = managerFile[panel].NeedsEncryption;
                                    }

                                    panel.SetRelatedDataTo(managerFile.Manager2, data);
                                }
                                catch (Exception ex)
                                {
                                    Logger.Error(ex);
                                }
                            }
                            else if (managerFile[panel].PendingSave)
                            {
                                try
                                {
                                    AbstractData data = panel.GetRelatedDataFrom(managerFile.Manager2);
                                    if (data != null)
                                    {
                                        data.EncryptionNeeded = managerFile[panel].NeedsEncryption;
                                    }

                                    panel.SetRelatedDataTo(managerFile.Manager2, data);
                                }
                                catch (Exception ex)
                                {
                                    Logger.Error(ex);
                                }
                            }
                        }

                        // PendingSave is cleared for every manager, including ones that were
                        // skipped above or whose write threw and was logged. A failed write is
                        // therefore not retried on the next save.
                        managerFile[panel].PendingSave = false;
                    }
                }

                // The dirty flag is cleared even for disabled panels and after failed writes.
                // UpdateTreeImages then shows the panel as clean.
                panel.IsDataDirty = false;
            }
        }

        /// <summary>
        /// Gets a collection of panels to save.
        /// </summary>
        /// <returns>An <see cref="IEnumerable{MetadataPanelBase}"/> containing the panels to save.</returns>
        private IEnumerable<MetadataPanelBase> ToBeSaved()
        {
            // All panels, in group order and then in the order they were added. The sequence is
            // rebuilt on each enumeration.
            foreach (var pair in this.panelGroups)
            {
                foreach (var metadataPanel in pair.Value)
                {
                    yield return metadataPanel;
                }
            }
        }

        /// <summary>
        /// Loads the current panel data into the viewer and makes sure the viewer is initialized.
        /// </summary>
        private void PrepareViewer()
        {
            // The preview is built on a clone, so unsaved edits show up without touching the real
            // manager. Locked panels keep whatever the clone already holds.
            MetadataManagerBase clone = this.currentManager.Manager2.MakeFunctionalClone();
            foreach (MetadataPanelBase panel in this.ToBeSaved())
            {
                try
                {
                    if (!this.currentManager[panel].Locked)
                    {
                        AbstractData data = panel.GetMetadata();
                        panel.SetRelatedDataTo(clone, data);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                }
            }

            // History entries are copied one at a time and nulls are skipped. A failure here is
            // logged and the preview still goes ahead.
            try
            {
                MetadataEditor.AL.Data.HistoryData history = this.currentManager.Manager2.GetHistoryData();
                if (history != null && history.Log != null)
                {
                    foreach (MetadataEditor.AL.Data.HistoryData.Entry entry in history.Log)
                    {
                        if (entry != null)
                        {
                            clone.SetHistoryData(entry);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }

            this.viewer.LoadXml(clone.GetUnprotectedXml());
            // Only the first preparation does this: the viewer is shown and hidden once at an
            // off-screen position, then its previous location is put back. Later calls return
            // after loading the XML.
            if (this.viewer.IsInitialized)
            {
                return;
            }

            Point location = this.viewer.Location;
            this.viewer.Location = new Point(-32000, -32000);
            Application.DoEvents();
            this.viewer.Show();
            this.viewer.Hide();
            this.viewer.Location = location;
        }

        /// <summary>
        /// Restores a panel node, or all panels of a group node, from the current manager.
        /// </summary>
        /// <param name="node">The node to restore.</param>
        private void UndoNode(TreeNode node)
        {
            if (node == null)
            {
                return;
            }

            if (node.Parent == null)
            {
                bool modified = false;
                foreach (TreeNode childNode in node.Nodes)
                {
                    // State image 2 marks a locked panel. Such panels are skipped by undo, clean
                    // and save.
                    if (childNode.StateImageIndex == 2)
                    {
                        continue;
                    }

                    var panel = childNode.Tag as MetadataPanelBase;
                    if (panel == null)
                    {
                        continue;
                    }

                    Gui.UndoMetadataPanel(this.currentManager.Manager2, panel);

                    // Undo restores content from the current manager only. Encryption flags and
                    // PendingSave are not touched, so the icon is recomputed from them and a
                    // toggled encryption is still written on the next save.
                    childNode.StateImageIndex = this.managers.All(m => m[panel].NeedsEncryption) ? 1 : -1;
                    Gui.UpdateTreeNodeImage(childNode, 3);

                    modified = modified || panel.IsDataDirty;
                }

                // Undo may leave a panel dirty. In that case the group keeps its modified image.
                if (modified)
                {
                    return;
                }

                Gui.UpdateTreeNodeImage(node, 4);
                return;
            }

            if (node.StateImageIndex == 2)
            {
                return;
            }

            var nodePanel = node.Tag as MetadataPanelBase;

            if (nodePanel == null)
            {
                return;
            }

            Gui.UndoMetadataPanel(this.currentManager.Manager2, nodePanel);

            node.StateImageIndex = this.managers.All(m => m[nodePanel].NeedsEncryption) ? 1 : -1;
            Gui.UpdateTreeNodeImage(node, 3);

            bool othersDirty = false;
            // The loop includes this node itself, so a panel that stays dirty after undo also
            // keeps the group marked.
            foreach (TreeNode sibling in node.Parent.Nodes)
            {
                var pane = sibling.Tag as MetadataPanelBase;
                if (pane != null && pane.IsDataDirty)
                {
                    othersDirty = true;
                    break;
                }
            }

            if (!othersDirty)
            {
                Gui.UpdateTreeNodeImage(node.Parent, 4);
            }
        }

        /// <summary>
        /// e is the target encryption state. Panels that cannot be encrypted are ignored.
        /// </summary>
        private void SetNodeEncryption(TreeNode node, bool e)
        {
            var panel = node.Tag as MetadataPanelBase;

            if (panel == null || !panel.CanEncrypt)
            {
                return;
            }

            bool changed = false;
            foreach (ManagerEntry managerFile in this.managers)
            {
                // Only managers whose flag differs are touched. That includes failed or locked
                // managers, which SaveMetadata later skips.
                if (managerFile[panel].NeedsEncryption != e)
                {
                    managerFile[panel].NeedsEncryption = e;
                    managerFile[panel].PendingSave = true;
                    changed = true;
                }
            }

            // Nothing is marked dirty when every manager already had the requested state.
            if (changed)
            {
                node.StateImageIndex = e ? 1 : -1;
                this.MarkPanelDirty(panel);
            }
        }

        /// <summary>
        /// Saves a panel node, or all panels of a group node.
        /// </summary>
        /// <param name="node">The node to save.</param>
        private void SaveNode(TreeNode node)
        {
            if (node == null)
            {
                return;
            }

            // For a group, only unlocked child panels are collected.
            var gr = new List<MetadataPanelBase>();
            if (node.Parent == null)
            {
                foreach (TreeNode childNode in node.Nodes)
                {
                    if (childNode.StateImageIndex == 2)
                    {
                        continue;
                    }

                    var p = childNode.Tag as MetadataPanelBase;
                    if (p == null)
                    {
                        continue;
                    }

                    gr.Add(p);
                }
            }
            else
            {
                if (node.StateImageIndex == 2)
                {
                    return;
                }

                var panel = node.Tag as MetadataPanelBase;
                if (panel == null)
                {
                    return;
                }

                gr.Add(panel);
            }

            // Even a single-panel save goes through ProcessSave, which saves every manager and
            // raises the full veto chain.
            if (!this.ProcessSave(gr))
            {
                return;
            }

            MessageBox.Show(
                this,
                Resources.ResourceText030,
                Resources.ResourceText027,
                MessageBoxButtons.OK,
                MessageBoxIcon.Asterisk);
        }

        /// <summary>
        /// Marks a panel as changed and enables saving.
        /// </summary>
        /// <param name="panel">The changed panel, or <b>null</b> to only enable saving.</param>
        private void MarkPanelDirty(MetadataPanelBase panel)
        {
            // Apply is enabled even for a null panel, which is how the password change reports
            // itself.
            this.btnApply.Enabled = true;

            if (panel == null)
            {
                return;
            }

            foreach (ManagerEntry managerFile in this.managers)
            {
                managerFile[panel].PendingSave = true;
            }

            TreeNode panelNode;
            // A panel not added through AddPanel has no node, so only its pending flags are set.
            if (!this.panelNodes.TryGetValue(panel, out panelNode) || panelNode == null)
            {
                return;
            }

            // Image 2 marks a dirty panel and image 5 a modified group. IsGroupModified and the
            // context menu read these indices back.
            Gui.UpdateTreeNodeImage(panelNode, 2);

            if (panelNode.Parent != null)
            {
                Gui.UpdateTreeNodeImage(panelNode.Parent, 5);
            }
        }

        /// <summary>
        /// Selects a control in its panel.
        /// </summary>
        /// <param name="name">the panel's name. It can't be <b>null</b>.</param>
        /// <param name="control">the <see cref="Control"/>
        /// which is being selected.</param>
        private void SelectControlInTabPanel(string name, Control control)
        {
            if (control != null)
            {
                this.hidePanels.SelectGroupPanel(name, control);
            }
            else
            {
                this.hidePanels.SelectGroup(name);
            }
        }

        /// <summary>
        /// Enables the Apply button if any group has changes.
        /// </summary>
        private void UpdateSaveButton()
        {
            // A group counts as changed while its node shows image 5.
            this.btnApply.Enabled = this.tvPanels.Nodes.Cast<TreeNode>().Any(IsGroupModified);
        }

        /// <summary>
        /// Updates the images of the groups of panels.
        /// </summary>
        private void UpdateTreeImages()
        {
            bool saveNeeded = false;
            foreach (TreeNode node in this.tvPanels.Nodes)
            {
                bool allRew = true;
                foreach (TreeNode n in node.Nodes)
                {
                    var panel = n.Tag as MetadataPanelBase;
                    if (panel == null)
                    {
                        continue;
                    }

                    if (!panel.IsDataDirty)
                    {
                        Gui.UpdateTreeNodeImage(n, 3);
                        continue;
                    }

                    allRew = false;
                    Gui.UpdateTreeNodeImage(n, 2);
                }

                // A group gets 4 only when none of its panels is dirty, and Apply follows whether
                // any group got 5.
                Gui.UpdateTreeNodeImage(node, allRew ? 4 : 5);
                saveNeeded = saveNeeded || !allRew;
            }

            this.btnApply.Enabled = saveNeeded;
        }

        /// <summary>
        /// Changes the password of a manager and counts the changed ones.
        /// </summary>
        /// <param name="count">Initial statement.</param>
        /// <param name="m">The manager to take into account.</param>
        /// <returns>A modified <paramref name="count"/>.</returns>
        private static int CountPassChanged(int count, ManagerEntry m)
        {
            // Used as the Aggregate step: the running count goes up by one for each manager whose
            // password change succeeded.
            if (!m.Manager2.ChangePassword())
            {
                return count;
            }

            return count + 1;
        }

        private static bool CanToggleEncryption(ManagerEntry m)
        {
            return !m.CryptoFailed;
        }

        private static bool CanEncrypt(ManagerEntry m)
        {
            return !m.CryptoFailed;
        }

        private static bool CanUncrypt(ManagerEntry m)
        {
            return !m.CryptoFailed;
        }

        private static bool CanRestore(ManagerEntry m)
        {
            return !m.CryptoFailed;
        }

        private static MetadataManagerBase GetManager(ManagerEntry m)
        {
            return m.Manager2;
        }

        private static bool IsGroupModified(TreeNode node)
        {
            return node.ImageIndex == 5;
        }

        /// <summary>
        /// Contains the state of a panel for a manager.
        /// </summary>
        private class PanelState
        {
            private bool needsEncryption;
            /// <summary>
            /// Set only when decrypting this panel's data from this manager threw a
            /// CryptographicException.
            /// </summary>
            private bool locked;
            /// <summary>
            /// Set by edits and encryption toggles, and cleared for all managers once SaveMetadata
            /// has processed the panel.
            /// </summary>
            private bool pendingSave;

            /// <summary>
            /// Gets or sets a value indicating whether to encrypt.
            /// </summary>
            /// <value>
            /// <b>true</b> if the panel needs to be encrypted
            /// before saving; otherwise, <b>false</b>.
            /// </value>
            public bool NeedsEncryption
            {
                get { return this.needsEncryption; }
                set { this.needsEncryption = value; }
            }

            /// <summary>
            /// Gets or sets a value indicating whether the panel data could not be decrypted.
            /// </summary>
            /// <value>
            /// <b>true</b> if the panel is locked; otherwise, <b>false</b>.
            /// </value>
            public bool Locked
            {
                get { return this.locked; }
                set { this.locked = value; }
            }

            /// <summary>
            /// Gets or sets a value indicating whether the panel data must be written again.
            /// </summary>
            /// <value>
            /// <b>true</b> if a save is pending; otherwise, <b>false</b>.
            /// </value>
            public bool PendingSave
            {
                get { return this.pendingSave; }
                set { this.pendingSave = value; }
            }
        }

        /// <summary>
        /// Represents a manager being edited.
        /// </summary>
        private class ManagerEntry
        {
            private MetadataManagerBase manager;
            /// <summary>
            /// Set on the first CryptographicException while loading any panel from this manager,
            /// and never cleared in this form.
            /// </summary>
            private bool cryptoFailed;
            private Dictionary<MetadataPanelBase, PanelState> panels =
                new Dictionary<MetadataPanelBase, PanelState>();

            /// <summary>
            /// Initializes a new instance of the <see cref="ManagerEntry"/> class.
            /// </summary>
            /// <param name="manager">The <see cref="MetadataManagerBase"/>
            /// to base this container instance upon.</param>
            public ManagerEntry(MetadataManagerBase manager)
            {
                if (manager == null)
                {
                    throw new ArgumentNullException(ResourceLoader.LookupString(40765));
                }

                this.Manager2 = manager;
            }

            /// <summary>
            /// Gets the manager.
            /// </summary>
            /// <value>
            /// The <see cref="MetadataManagerBase"/> to which this container
            /// refers to.
            /// </value>
            public MetadataManagerBase Manager2
            {
                get { return this.manager; }
                private set { this.manager = value; }
            }

            /// <summary>
            /// Gets information about a panel.
            /// </summary>
            /// <value>
            /// A <see cref="PanelState"/> containing the information.
            /// </value>
            /// <param name="panel">The panel to retrieve information about.</param>
            [System.Runtime.CompilerServices.IndexerName("Item")]
            public PanelState this[MetadataPanelBase panel]
            {
                get
                {
                    PanelState info;
                    // Reading the indexer creates a state on first use. An unknown panel therefore
                    // yields all-false flags instead of throwing, and the dictionary grows with
                    // every panel queried.
                    if (!this.panels.TryGetValue(panel, out info))
                    {
                        this.panels[panel] = info = new PanelState();
                    }

                    return info;
                }
            }

            /// <summary>
            /// Gets or sets a value indicating whether the manager's data
            /// could not be decrypted.
            /// </summary>
            /// <value>
            /// <b>true</b> if decryption failed;
            /// otherwise, <b>false</b>.
            /// </value>
            public bool CryptoFailed
            {
                get { return this.cryptoFailed; }
                set { this.cryptoFailed = value; }
            }

            /// <inheritdoc/>
            public override bool Equals(object obj)
            {
                if (object.ReferenceEquals(this.Manager2, obj))
                {
                    return true;
                }

                if (object.Equals(this.Manager2, obj))
                {
                    return true;
                }

                return false;
            }

            /// <inheritdoc/>
            public override int GetHashCode()
            {
                return this.Manager2 != null ? this.Manager2.GetHashCode() : 0;
            }

            /// <inheritdoc/>
            public override string ToString()
            {
                // Shown by the list of managers the save event hands out.
                return this.Manager2.ItemName;
            }
        }
    }
}
