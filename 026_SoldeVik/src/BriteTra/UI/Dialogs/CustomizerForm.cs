/*
 * A settings dialog that shows the registered configurations in a tree grouped by ConfigGroup and
 * edits the selected one in a PropertyGrid. OnLoad wraps each config from ConfigRegistry in a
 * ConfigWrapper, fills the tree and selects a node. Selecting a node puts its DynamicObject into
 * the grid and, the first time only, subscribes the change and validation handlers. A custom site
 * gives the grid an IPropertyValueUIService whose handler draws a reset glyph beside properties
 * that differ from their default; OnClosed removes it again. The Submit button and OK both go
 * through ValidateAndSubmitChanges, and a change of UI language shows a notice in the status
 * strip.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using ESRI.ArcGIS.Geometry;
using MetadataEditor.Common.Configurator;
using SoldeVik.Common.UI;
using SoldeVik.Utils.Configurator;
using SoldeVik.Utils.Configurator.Configs;
using SoldeVik.Utils.Configurator.Configs.Base;
using SoldeVik.Utils.Configurator.LicenseValidation;
using SoldeVik.Utils.Configurator.PropertyDescriptors;
using SoldeVik.Utils.Configurator.PropertyValidation;
using IxdaVan;
using IxdaVan.Utilities;
using CancelEventArgs = System.ComponentModel.CancelEventArgs;

namespace BriteTra.UI.Dialogs
{
    internal class CustomizerForm : CommandDialogBase
    {
        public const string FormName = "CustomizerForm";

        #region Private Fields

        /// <summary>
        /// One wrapper per registered config, built in OnLoad; it stays null until then, so
        /// handlers that read it must run after load.
        /// </summary>
        private List<ConfigWrapper> _configChangesManagers;
        /// <summary>
        /// Static, so it is shared by every instance of the form and keyed only by property name:
        /// same-named properties in different configs reuse one glyph item, created by whichever
        /// instance first needed it.
        /// </summary>
        private static readonly Dictionary<string, PropertyValueUIItem> Items = new Dictionary<string, PropertyValueUIItem>();
        /// <summary>
        /// Records configs whose events are already subscribed, so AddConfigEditor runs once per
        /// config even when its node is selected again.
        /// </summary>
        private readonly HashSet<DynamicObject<TopConfig>> _editedConfigs = new HashSet<DynamicObject<TopConfig>>();
        /// <summary>
        /// Help id of the most recently selected config, or 0 when it has none.
        /// </summary>
        private int _helpIdtmp;
        private LanguageConfig _languageConfig;
        /// <summary>
        /// Runs when a reset glyph is clicked and resets just that one property through its
        /// descriptor.
        /// </summary>
        private readonly PropertyValueUIItemInvokeHandler _resetHandler;
        /// <summary>
        /// Optional config whose node is preselected on load; null means the first node is
        /// selected.
        /// </summary>
        private readonly TopConfig _selectedConfig;

        private readonly BindableTreeView<ConfigWrapper> _treeViewConfigEditors;
        private readonly TreeNodeBinder<ConfigWrapper> _treeViewConfigRepresentativeConstructor;

        private IContainer components;
        private SplitContainer _configChangesManagerSplitter;
        private TreeView _configChangesManagerTreeView;
        private PropertyGrid _propertyGrid;
        private Button _configChangesManagerSubmitButton;
        private StatusStrip _statusStrip;
        private ToolStripStatusLabel toolStripStatusLabel1;
        private ImageList _imageList;

        #endregion

        #region Constructor

        public CustomizerForm()
        {
            _resetHandler = (context, propDesc, item) => { propDesc.ResetValue(context.Instance); };
            InitializeComponent();
            PropertyGridHelper.HideItem(_propertyGrid);
            PropertyGridHelper.SetCategorizedSort(_propertyGrid);
            // The toolbar button resets the whole selected config, not a single property.
            PropertyGridHelper.AddToolbarItem(_propertyGrid, new ToolStripButton(string.Empty, Properties.Resources.Bitmap14, PropertyDescriptorDefaultHandler)
            { ToolTipText = Configurator.Resource.SecondText });
            // Node text comes from ConfigName; the second selector always yields null.
            _treeViewConfigRepresentativeConstructor = new TreeNodeBinder<ConfigWrapper>(
                configChangesManager => configChangesManager.ConfigName,
                configChangesManager => null);
            _treeViewConfigEditors = new BindableTreeView<ConfigWrapper>(_configChangesManagerTreeView, _treeViewConfigRepresentativeConstructor);
            _treeViewConfigEditors.ApplyExpandImages();
            _treeViewConfigEditors.SubscribeAfterSelect();
            _treeViewConfigEditors.HookBeforeSelect();
            // Node selection reported here is the only path that loads a config into the grid.
            _treeViewConfigEditors.NodeSelected += ConfigEditorSelected;

            //create custom site for PropertyGrid
            var site = new CustomSite() { Name = "PropertyGridSite", Component = _propertyGrid };

            //register service in created site 
            IPropertyValueUIService uiService = new PropertyValueUIService2();
            uiService.AddPropertyValueUIHandler(PropertyDescriptorDefaultIndicator);
            site.AddService<IPropertyValueUIService>(uiService);

            // The site is assigned only after the service is registered on it, because the grid
            // asks its site for IPropertyValueUIService when it draws property glyphs.
            _propertyGrid.Site = site;
        }

        #endregion

        #region Public Constructors

        /// <summary>
        /// Runs the parameterless constructor first, so all the grid and tree setup is done before
        /// the preselection is stored.
        /// </summary>
        public CustomizerForm(TopConfig selectedConfig)
            : this()
        {
            _selectedConfig = selectedConfig;
        }

        #endregion

        #region CommandDialogBase overrides


        /// <summary>
        /// Follows the tree selection, because ConfigEditorSelected updates _helpIdtmp each time a
        /// node with a config is chosen.
        /// </summary>
        public override int HelpId
        {
            get { return _helpIdtmp; }
        }
        #endregion

        #region PropertyGrid editor
        /// <summary>
        /// The grid calls this for every property it draws. Read-only or non-resettable properties
        /// get no glyph. When ShouldSerializeValue reports a non-default value, the cached item for
        /// that name is added, and created on first use. Otherwise any cached item is removed from
        /// the list. Example: changing a property creates and adds its glyph; reverting it removes
        /// the glyph again on the next redraw.
        /// </summary>
        private void PropertyDescriptorDefaultIndicator(ITypeDescriptorContext context, PropertyDescriptor propDesc, ArrayList valueUiItemList)
        {
            if (propDesc == null || propDesc.IsReadOnly || !propDesc.CanResetValue(context.Instance))
                return;

            var propertyName = propDesc.Name;
            if (string.IsNullOrEmpty(propertyName)) return;

            if (propDesc.ShouldSerializeValue(context.Instance))
            {
                PropertyValueUIItem valueUiItem;
                if (Items.ContainsKey(propertyName))
                {
                    valueUiItem = Items[propertyName];
                }
                else
                {
                    valueUiItem = new PropertyValueUIItem(Properties.Resources.Bitmap15, _resetHandler, Configurator.Resource.FirstText);
                    Items.Add(propertyName, valueUiItem);
                }
                valueUiItemList.Add(valueUiItem);
            }
            else
            {
                PropertyValueUIItem valueUiItem;
                if (Items.TryGetValue(propertyName, out valueUiItem))
                {
                    valueUiItemList.Remove(valueUiItem);
                }
            }
        }

        /// <summary>
        /// Invoked when reset to default button is pressed
        /// </summary>
        private void PropertyDescriptorDefaultHandler(object sender, EventArgs e)
        {
            // The cast yields null when the grid shows nothing or shows another type; the grid is
            // refreshed in either case so glyphs and values redraw.
            var dynamicObject = _propertyGrid.SelectedObject as DynamicObject<TopConfig>;
            if (dynamicObject != null)
            {
                dynamicObject.SetDefaults();
            }

            _propertyGrid.Refresh();
        }
        #endregion

        #region Control event handlers

        /// <summary>
        /// base.OnLoad sits in finally so the Load event still fires if building the tree throws.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            try
            {
                _configChangesManagers = new List<ConfigWrapper>(ConfigRegistry.AllConfigs.Count);
                _configChangesManagers.AddRange(ConfigRegistry.AllConfigs.Select(config => new ConfigWrapper(config)));

                // Takes the wrapped LanguageConfig of the first wrapper holding one, or null if no
                // such config is registered.
                _languageConfig = _configChangesManagers
                    .Where(changesManager => changesManager.Config is LanguageConfig)
                    .Select(changesManager => changesManager.DynamicConfig.WrappedTypedObject)
                    .OfType<LanguageConfig>()
                    .FirstOrDefault();
                UpdateConfigEditors();
                _configChangesManagerTreeView.ExpandAll();
                if (_selectedConfig != null)
                {
                    // Nodes.Find compares TreeNode.Name with the config's Name and also searches
                    // child nodes; without a match the first top-level node is used, and Nodes[0]
                    // needs the tree to have at least one node.
                    var selectedNode = _configChangesManagerTreeView.Nodes.Find(_selectedConfig.Name, true).FirstOrDefault();
                    _configChangesManagerTreeView.SelectedNode = (selectedNode == null) ? _configChangesManagerTreeView.Nodes[0] : selectedNode;
                }
                else
                {
                    _configChangesManagerTreeView.SelectedNode = _configChangesManagerTreeView.Nodes[0];
                }

                // Brings the status strip in line with the language state at load time, before any
                // edit.
                OnLanguageConfigChanged(_languageConfig);
            }
            finally
            {
                base.OnLoad(e);
            }
        }

        /// <summary>
        /// Detaches the glyph handler and removes the service from the custom site; base.OnClosed
        /// runs in finally so it happens even if that cleanup throws.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            try
            {
                var serviceContainer = _propertyGrid.Site.GetService(typeof(IPropertyValueUIService)) as IPropertyValueUIService;
                if (serviceContainer != null)
                {
                    serviceContainer.RemovePropertyValueUIHandler(PropertyDescriptorDefaultIndicator);
                }

                var customSite = _propertyGrid.Site as CustomSite;
                if (customSite != null)
                    customSite.RemoveService<IPropertyValueUIService>();
            }
            finally
            {
                base.OnClosed(e);
            }
        }

        /// <summary>
        /// Adds one tree group per ConfigGroup value in enum order, labelled with the value's
        /// description. Only the Tools group is sorted, by ordinal name comparison; other groups
        /// keep registry order. A group with no matching wrappers is still passed to Add.
        /// </summary>
        private void UpdateConfigEditors()
        {
            foreach (ConfigGroup configEditorsGroup in Enum.GetValues(typeof(ConfigGroup)))
            {
                var s = SoldeVik.Utils.Configurator.Utils.GetEnumDescription(typeof(ConfigGroup), configEditorsGroup);
                var managers = _configChangesManagers.Where(changesManager => changesManager.ConfigGroup == configEditorsGroup);
                if (configEditorsGroup == ConfigGroup.Tools)
                    managers = managers.OrderBy(changesManager => changesManager.ConfigName, StringComparer.Ordinal);
                _treeViewConfigEditors.Add(s, managers);
            }
        }

        /// <summary>
        /// Called once per config on its first selection. Every config refreshes the Submit state;
        /// the language and metadata editor configs get their extra handlers as well.
        /// </summary>
        private void AddConfigEditor(DynamicObject<TopConfig> config)
        {
            config.PropertyChanged += OnConfigPropertyChanged;
            if (config.WrappedTypedObject is LanguageConfig)
                config.PropertyChanged += ConfigPropertyChanged;

            var metadataEditorConfig = config.WrappedTypedObject as MetadataEditorConfig;
            if (metadataEditorConfig != null)
                config.PropertyChanged += (sender, args) => OnEditorPropertyChanged(config, metadataEditorConfig, args);

            config.PropertyValidationError += OnValidationError;
            // A license validation error runs the time-limited license check with both flags
            // false.
            config.LicenseValidationError += (sender, args) => SoldeVik.Common.Licensing.License.TimeLimitedLicense.Check(false, false);
        }

        /// <summary>
        /// Reacts only to the UI language property. The status strip is updated first, and the
        /// message box appears only when the language actually differs and the window handle
        /// exists.
        /// </summary>
        private void ConfigPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var isLanguageChanged = string.Equals(e.PropertyName, LanguageConfig.UiLanguagePropertyName);

            if (!isLanguageChanged)
                return;

            OnLanguageConfigChanged(_languageConfig);
            if (_languageConfig.LanguageWasChanged == false)
                return;

            if (IsHandleCreated)
                MessageBox.Show(this, Configurator.Resource.ThirdText, Resources.Resource.IxdaVanName, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Null or an unchanged language hides the strip and clears its text; otherwise it shows
        /// the restart notice text.
        /// </summary>
        private void OnLanguageConfigChanged(LanguageConfig languageConfig)
        {
            if (languageConfig == null || !languageConfig.LanguageWasChanged)
            {
                _statusStrip.Visible = false;
                toolStripStatusLabel1.Text = string.Empty;
                return;
            }

            _statusStrip.Visible = true;
            toolStripStatusLabel1.Text = Configurator.Resource.ThirdText;
        }

        /// <summary>
        /// Loads the wrapper for the selected node into the grid, or null for a node without one,
        /// such as a group heading.
        /// </summary>
        private void ConfigEditorSelected(object sender, BindableTreeView<ConfigWrapper>.TreeNodeEventArgs eventArgs)
        {
            var changesManager = _treeViewConfigRepresentativeConstructor.GetItem(eventArgs.Node);
            DynamicObject<TopConfig> config = (changesManager == null) ? null : changesManager.DynamicConfig;
            if (config != null)
            {
                _helpIdtmp = config.WrappedTypedObject.GetHelpId() ?? 0;
                if (_editedConfigs.Add(config))
                    AddConfigEditor(config);
            }
            _propertyGrid.SelectedObject = config;
            _propertyGrid.ExpandAllGridItems();
            // When a property row is selected, the selection moves to its parent and then climbs
            // through any parents that are categories. Example: a property in category General
            // under the grid root ends with General selected, since the root is not a Category
            // item.
            if (_propertyGrid.SelectedGridItem != null && _propertyGrid.SelectedGridItem.GridItemType == GridItemType.Property &&
                _propertyGrid.SelectedGridItem.Parent != null)
            {
                var item = _propertyGrid.SelectedGridItem.Parent;
                while (item.Parent != null && item.Parent.GridItemType == GridItemType.Category)
                    item = item.Parent;
                _propertyGrid.SelectedGridItem = item;
            }
        }

        /// <summary>
        /// Submit is enabled exactly while some wrapper reports changes. The refresh updates the
        /// reset glyphs. When the new value is a spatial reference, or its type or base type
        /// implements InnerClassPropertyDescriptor&lt;&gt;, the grid is expanded again so its
        /// nested rows are shown.
        /// </summary>
        private void OnConfigPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            _configChangesManagerSubmitButton.Enabled = _configChangesManagers.Any(changesManager => changesManager.HasChanges);
            _propertyGrid.Refresh();
            var config = sender as DynamicObject<TopConfig>;
            if (config == null)
                return;

            var propertyObject = ReflectionUtils.GetValue(config.WrappedTypedObject, e.PropertyName);
            var propertyType = propertyObject.GetType();
            if (propertyObject is ISpatialReference ||
                ReflectionUtils.IsImplementationOfGeneric(propertyType, typeof(InnerClassPropertyDescriptor<>)) ||
                (propertyType.BaseType != null && ReflectionUtils.IsImplementationOfGeneric(propertyType.BaseType, typeof(InnerClassPropertyDescriptor<>))))
            {
                _propertyGrid.ExpandAllGridItems();
            }
        }

        /// <summary>
        /// A TrackHistory change re-expands the grid. A MetadataStandard change writes the common
        /// template constant into MetadataEditorTemplate through the DynamicObject indexer.
        /// </summary>
        private void OnEditorPropertyChanged(DynamicObject<TopConfig> config, MetadataEditorConfig metadataEditorConfig, PropertyChangedEventArgs e)
        {
            bool isTrackHistoryPropertyChanged = e.PropertyName == ReflectionUtils.GetName(() => metadataEditorConfig.TrackHistory);

            if (isTrackHistoryPropertyChanged)
                _propertyGrid.ExpandAllGridItems();

            bool isSelectedMetadataStandardPropertyChanged = e.PropertyName == ReflectionUtils.GetName(() => metadataEditorConfig.MetadataStandard);

            if (isSelectedMetadataStandardPropertyChanged)
                config[ReflectionUtils.GetName(() => metadataEditorConfig.MetadataEditorTemplate)] = SoldeVikUtilities.COMMON_MDICON_ENGL_XML;
        }

        /// <summary>
        /// Without a handle, for example before the form is shown, validation errors are not
        /// displayed.
        /// </summary>
        private void OnValidationError(object sender, ValidationErrorEventArgs e)
        {
            if (IsHandleCreated)
                MessageBox.Show(this, e.Message, Resources.Resource.IxdaVanName, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        #endregion

        #region Data processing

        /// <summary>
        /// The button is disabled only when ValidateAndSubmitChanges returns true; after a failure
        /// it stays enabled so the user can retry.
        /// </summary>
        private void OnConfigChangesManagerSubmitButtonClick(object sender, EventArgs e)
        {
            if (ValidateAndSubmitChanges())
                _configChangesManagerSubmitButton.Enabled = false;
        }

        /// <summary>
        /// Setting Cancel when validation fails keeps the dialog open.
        /// </summary>
        public override void OkClick(CancelEventArgs e)
        {
            e.Cancel = !ValidateAndSubmitChanges();
        }

        /// <summary>
        /// Walks the changed wrappers in list order. The first one whose ValidateConfig message is
        /// non-empty while the form has a handle is reported, shown in the grid and skipped, and
        /// the result becomes false. Every other changed wrapper that reaches the end of the loop
        /// body is committed.
        /// </summary>
        private bool ValidateAndSubmitChanges()
        {
            bool isValid = true;

            foreach (var changesManager in _configChangesManagers.Where(configChangesManager => configChangesManager.HasChanges))
            {
                var errMessage = changesManager.ValidateConfig();
                if (!string.IsNullOrEmpty(errMessage) && IsHandleCreated && isValid)
                {
                    MessageBox.Show(this, errMessage, Resources.Resource.IxdaVanName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    _propertyGrid.SelectedObject = changesManager.DynamicConfig;
                    isValid = false;
                    continue;
                }

                changesManager.CommitChanges();
            }

            return isValid;
        }
        #endregion

        #region Dispose
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components holds only the designer-created image list; the controls are disposed by
            // the base form.
            if (disposing && components != null)
                components.Dispose();

            base.Dispose(disposing);
        }
        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            var resources = new ComponentResourceManager(typeof(CustomizerForm));
            _configChangesManagerSplitter = new SplitContainer();
            _configChangesManagerTreeView = new TreeView();
            _propertyGrid = new PropertyGrid();
            _configChangesManagerSubmitButton = new Button();
            _statusStrip = new StatusStrip();
            toolStripStatusLabel1 = new ToolStripStatusLabel();
            _imageList = new ImageList(components);
            _configChangesManagerSplitter.Panel1.SuspendLayout();
            _configChangesManagerSplitter.Panel2.SuspendLayout();
            _configChangesManagerSplitter.SuspendLayout();
            _statusStrip.SuspendLayout();
            SuspendLayout();
            // 
            // _helpButton
            // 
            resources.ApplyResources(_helpButton, "_helpButton");
            // 
            // _okButton
            // 
            resources.ApplyResources(_okButton, "_okButton");
            // 
            // _cancelButton
            // 
            _cancelButton.CausesValidation = false;
            resources.ApplyResources(_cancelButton, "_cancelButton");
            // 
            // _configChangesManagerSplitter
            // 
            resources.ApplyResources(_configChangesManagerSplitter, "_configChangesManagerSplitter");
            _configChangesManagerSplitter.Name = "_configChangesManagerSplitter";
            _configChangesManagerSplitter.Panel1.Controls.Add(_configChangesManagerTreeView);
            _configChangesManagerSplitter.Panel2.Controls.Add(_propertyGrid);
            // 
            // _configChangesManagerTreeView
            // 
            resources.ApplyResources(_configChangesManagerTreeView, "_configChangesManagerTreeView");
            _configChangesManagerTreeView.HideSelection = false;
            _configChangesManagerTreeView.Name = "_configChangesManagerTreeView";
            _configChangesManagerTreeView.ShowLines = false;
            _configChangesManagerTreeView.ShowPlusMinus = false;
            _configChangesManagerTreeView.ShowRootLines = false;
            // 
            // _propertyGrid
            // 
            resources.ApplyResources(_propertyGrid, "_propertyGrid");
            _propertyGrid.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(203)))), ((int)(((byte)(211)))), ((int)(((byte)(213)))));
            _propertyGrid.Name = "_propertyGrid";
            _propertyGrid.PropertySort = PropertySort.Categorized;
            // 
            // _configChangesManagerSubmitButton
            // 
            resources.ApplyResources(_configChangesManagerSubmitButton, "_configChangesManagerSubmitButton");
            _configChangesManagerSubmitButton.Name = "_configChangesManagerSubmitButton";
            _configChangesManagerSubmitButton.UseVisualStyleBackColor = true;
            _configChangesManagerSubmitButton.Click += OnConfigChangesManagerSubmitButtonClick;
            // 
            // _statusStrip
            // 
            resources.ApplyResources(_statusStrip, "_statusStrip");
            _statusStrip.Items.AddRange(new ToolStripItem[] {
            toolStripStatusLabel1});
            _statusStrip.Name = "_statusStrip";
            _statusStrip.SizingGrip = false;
            // 
            // toolStripStatusLabel1
            // 
            toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            resources.ApplyResources(toolStripStatusLabel1, "toolStripStatusLabel1");
            // 
            // _imageList
            // 
            _imageList.ColorDepth = ColorDepth.Depth8Bit;
            resources.ApplyResources(_imageList, "_imageList");
            _imageList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // CustomizerForm
            // 
            AutoScaleMode = AutoScaleMode.Inherit;
            CancelButton = _cancelButton;
            resources.ApplyResources(this, "$this");
            Controls.Add(_statusStrip);
            Controls.Add(_configChangesManagerSplitter);
            Controls.Add(_configChangesManagerSubmitButton);
            KeyPreview = true;
            Name = "CustomizerForm";
            ShowInTaskbar = false;
            SizeGripStyle = SizeGripStyle.Show;
            Controls.SetChildIndex(_configChangesManagerSubmitButton, 0);
            Controls.SetChildIndex(_okButton, 0);
            Controls.SetChildIndex(_helpButton, 0);
            Controls.SetChildIndex(_cancelButton, 0);
            Controls.SetChildIndex(_configChangesManagerSplitter, 0);
            Controls.SetChildIndex(_statusStrip, 0);
            _configChangesManagerSplitter.Panel1.ResumeLayout(false);
            _configChangesManagerSplitter.Panel2.ResumeLayout(false);
            _configChangesManagerSplitter.ResumeLayout(false);
            _statusStrip.ResumeLayout(false);
            _statusStrip.PerformLayout();
            ResumeLayout(false);
        }

        #endregion        
    }
}
