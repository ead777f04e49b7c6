/*
 * Presents a dialog in which the user picks a point feature layer and gives, for each band of each
 * raster layer in a map, the name of a new field meant to receive that band's values.
 * RefreshContent(IMap) fills the point-layer combo, builds a checkable tree of raster layers and
 * their bands, and wraps the same layers in a RasterLayerCollectionDescriptor shown in a
 * PropertyGrid, where each band is an editable string seeded with a free "Field_N" name. Checking
 * tree nodes, editing grid values and changing the point layer each rerun Validator_Execute. It
 * flags bands whose names clash with each other, with existing fields or with the workspace's
 * field-name rules, and shows a warning icon through a private IPropertyValueUIService reached via
 * the grid's site. OkClick can cancel confirmation based on the point layer and on those flags,
 * and BandFieldMappings then reads back the band-to-field pairs that are still usable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;

using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;

using ObriNo.UI.Controls;
using SoldeVik.Utils.AL;
using SoldeVik.Utils.UI;
using BriteTra.Executors;
using BriteTra.Resources;

namespace BriteTra.UI.Dialogs
{
    /// <summary>
    /// Dialog built on CommandDialogBase; HelpId and OkClick override its members, and the handlers
    /// below keep the tree view, the property grid and the point-layer combo in step with each
    /// other.
    /// </summary>
    internal class ExtractRasterValuesForm : SoldeVik.Common.UI.CommandDialogBase
    {
        #region Constants

        public const string ID = "ExtractRasterValuesForm";
        /// <summary>
        /// Image-list key for band nodes; InitializeComponent registers the band image under this
        /// same name at index 0 of _ilTree, so the two strings must stay equal.
        /// </summary>
        private const string RASTER_BAND_KEY = "RasterGridBand16.png";
        /// <summary>
        /// Prefix for default field names generated in OnPointLayerChanged(IFeatureClass), giving
        /// names such as "Field_1" and "Field_2".
        /// </summary>
        private const string POINTS_LAYER_FIELD_PREFIX = "Field_";

        #endregion
        #region Fields

        /// <summary>
        /// Root object shown in the property grid; null until RefreshContent(IMap) runs, and while
        /// null BandFieldMappings and Descriptors yield nothing.
        /// </summary>
        private RasterLayerCollectionDescriptor _descriptor;
        /// <summary>
        /// Holds the point feature class that Validator_Execute uses for the existing-field and
        /// field-name checks; updated whenever the combo selection changes.
        /// </summary>
        private ValidationState _validationState = new ValidationState();
        /// <summary>
        /// Set from _container by InitializeServiceContainer; stays null in design mode, which
        /// turns AddPropertyValueUIHandler and RemovePropertyValueUIHandler into no-ops.
        /// </summary>
        private IServiceProvider _serviceProvider;

        private ServiceContainer _container;
        /// <summary>
        /// Message hook attached to _tvLayers that changes how that tree view handles background
        /// erasing, check-box double-clicks and right clicks.
        /// </summary>
        private NativeWindowExtension _propertyGridWin;

        #endregion
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ExtractRasterValuesForm"/> class.
        /// </summary>
        public ExtractRasterValuesForm()
        {
            // Must run first because the hook and the service container below use _tvLayers and
            // _pgProperties, which are created there.
            this.InitializeComponent();

            // The hook attaches itself once the tree view's window handle is created, so it can be
            // built before the form is shown.
            _propertyGridWin = new NativeWindowExtension(_tvLayers);

            this.InitializeServiceContainer();
        }
        #endregion
        #region CommandDialogBase

        public override int HelpId
        {
            get { return 16643; }
        }
        #endregion
        #region Methods

        /// <summary>
        /// Null when nothing is selected, when the selected item is not a
        /// ComboBoxItem&lt;ILayer&gt;, or when its layer is not an IFeatureLayer.
        /// </summary>
        public IFeatureLayer PointLayer
        {
            get
            {
                return (_cmbPointLayer.SelectedItem as SmartComboBox.ComboBoxItem<ILayer>)?.Value as IFeatureLayer;
            }
        }
        /// <summary>
        /// Gets the raster band to field mappings.
        /// </summary>
        public ICollection<RasterBandFieldMapping> BandFieldMappings
        {
            // Walks every layer property of _descriptor, skipping layers that were unchecked
            // (read-only), and collects the bands that are writable, still included after
            // validation and carry a non-empty name. Each band is keyed by its zero-based position
            // i among the layer's child properties, which equals its band index because
            // RasterLayerDescriptor<T> builds them in order. Example: three bands named "Field_1",
            // "Field_2" and "Field_3" with band 2 unchecked yield one mapping holding (0,
            // "Field_1") and (2, "Field_3"). A new list is built on every read.
            get
            {
                List<RasterBandFieldMapping> result = new List<RasterBandFieldMapping>();

                if (_descriptor != null)
                {
                    foreach (PropertyDescriptor item in _descriptor.GetProperties())
                    {
                        if (item.IsReadOnly)
                            continue;

                        // Created only when the first qualifying band is found, so a layer without
                        // any usable band adds no mapping at all.
                        RasterBandFieldMapping itemLink = null;

                        PropertyDescriptorCollection subItems = item.GetChildProperties();
                        for (int i = 0; i < subItems.Count; i++)
                        {
                            RasterBandDescriptor subItem = subItems[i] as RasterBandDescriptor;
                            if (subItem == null || subItem.IsReadOnly || !subItem.Included)
                                continue;

                            string fieldName = subItem.GetValue(null) as string;
                            if (String.IsNullOrEmpty(fieldName))
                                continue;

                            if (itemLink == null)
                                itemLink = new RasterBandFieldMapping(item.GetValue(null) as IRasterLayer);

                            itemLink.Add(i, fieldName);
                        }

                        if (itemLink != null)
                        {
                            result.Add(itemLink);
                            itemLink = null;
                        }
                    }
                }
                return result;
            }
        }
        private IFeatureClass PointFeatureClass
        {
            get
            {
                // Null when no point feature layer is selected.
                return this.PointLayer?.FeatureClass;
            }
        }

        #endregion
        #region Methods

        /// <summary>
        /// Rebuilds all content for the given map and throws ArgumentNullException on null. The
        /// order matters: the tree is built first, its deduplicated node names become the keys of
        /// the layer dictionary, the descriptor is created from that dictionary, default field
        /// names are assigned against the selected point layer, and only then is the descriptor
        /// handed to the grid.
        /// </summary>
        public void RefreshContent(IMap map)
        {
            if (map == null)
                throw new ArgumentNullException("map");

            // Fills the combo from the map, passing the feature-layer interface GUID in registry
            // format and LayerDetector.IsPointLayer as a filter. Selecting index 0 below raises
            // SelectedIndexChanged, so the point-layer handler and Validator_Execute run at that
            // moment, before _descriptor is rebuilt further down.
            _cmbPointLayer.FillWithLayers(
                map,
                typeof(IFeatureLayer).GUID.ToString("B"),
                LayerDetector.IsPointLayer);
            // Select the first layer if there is one.
            if (_cmbPointLayer.Items.Count > 0)
                _cmbPointLayer.SelectedIndex = 0;

            // Find the all raster layers.
            UID uid = new UIDClass { Value = typeof(IRasterLayer).GUID.ToString("B") };
            // The second argument requests a recursive search, so raster layers nested inside
            // group layers are listed too.
            IEnumLayer layers = map.get_Layers(uid, true);
            this.RefreshContent(layers.ToEnumerable());

            // Initialisation:
            Dictionary<string, ILayer> initxx = new Dictionary<string, ILayer>(_tvLayers.Nodes.Count);
            // Node names were deduplicated by the tree-building loop, so each displayed name maps
            // to the layer stored in that node's Tag.
            foreach (TreeNode layerItem in _tvLayers.Nodes)
            {
                initxx.Add(layerItem.Name, layerItem.Tag as ILayer);
            }

            _descriptor = new RasterLayerCollectionDescriptor(initxx);
            // Assigns fresh default names to every band against the current point feature class;
            // this overload only assigns names, and flags are recomputed on the next validation
            // trigger.
            this.OnPointLayerChanged(this.PointFeatureClass);
            _pgProperties.SelectedObject = _descriptor;
            // Expands the layer rows so their band properties are visible at once.
            _pgProperties.ExpandAllGridItems();
        }
        #endregion
        #region CommandDialogBase

        /// <summary>
        /// Runs when the user confirms. The checks go in order: a point layer must be selected, its
        /// feature class must implement IDatasetEditInfo, and CanEdit must be true, each failure
        /// setting args.Cancel and showing its own message. After that the band flags are counted,
        /// and confirmation is also cancelled when some bands are flagged and none is valid, or
        /// when the user answers No to the follow-up question.
        /// </summary>
        public override void OkClick(System.ComponentModel.CancelEventArgs args)
        {
            if (this.PointLayer == null)
            {
                args.Cancel = true;
                MessageBox.Show(
                    this,
                    Resource.ExtractRasterValuesForm_Message2,
                    Resource.IxdaVanName,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
            }
            else if (!(this.PointFeatureClass is IDatasetEditInfo))
            {
                args.Cancel = true;
                MessageBox.Show(
                    this,
                    Resource.ExtractRasterValuesForm_Message3,
                    Resource.IxdaVanName,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
            }
            else if (!((IDatasetEditInfo)this.PointFeatureClass).CanEdit)
            {
                args.Cancel = true;
                MessageBox.Show(
                    this,
                    Resource.ExtractRasterValuesForm_Message4,
                    Resource.IxdaVanName,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
            }
            else
            {
                // non counts editable bands flagged as not included; ovr counts included bands
                // with a non-empty name; unchecked (read-only) bands count in neither. Example:
                // four editable bands with one flagged for a duplicate name give non=1 and ovr=3,
                // so the user is asked whether to continue; with all four flagged, non=4 and ovr=0
                // and confirmation is cancelled. With nothing flagged no question is shown.
                int non = 0;
                int ovr = 0;
                foreach (RasterBandDescriptor descriptor in this.Descriptors)
                {
                    if (descriptor.IsReadOnly)
                        continue;

                    if (!descriptor.Included)
                    {
                        non++;
                        continue;
                    }

                    string fieldName = descriptor.GetValue(null) as string;
                    if (String.IsNullOrEmpty(fieldName))
                        continue;

                    ovr++;
                }

                if (non > 0)
                {
                    if (ovr <= 0)
                    {
                        args.Cancel = true;
                        MessageBox.Show(
                            this,
                            Resource.ExtractRasterValuesForm_Message1,
                            Resource.IxdaVanName,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Information);
                        return;
                    }

                    if (MessageBox.Show(
                        this,
                        Resource.ExtractRasterValuesForm_Message12,
                        Resource.IxdaVanName,
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Question) == DialogResult.No)
                    {
                        // Cancel the input:
                        args.Cancel = true;
                        return;
                    }
                }
            }
        }
        /// <summary>
        /// Repaints the grid so icons added or cleared by Validator_Execute become visible.
        /// </summary>
        private void RefreshPropertyGrid()
        {
            _pgProperties.Refresh();
        }

        /// <summary>
        /// Seeds every band descriptor, editable or not, with the next "Field_N" name that is
        /// neither a field of fc nor given to an earlier band, overwriting whatever names the bands
        /// held. The while loop runs at most once and fills the case-insensitive name set only when
        /// fc is not null. Example: fc has "Field_1" and "FIELD_3"; three bands receive "Field_2",
        /// "Field_4" and "Field_5".
        /// </summary>
        private void OnPointLayerChanged(IFeatureClass fc)
        {
            var names = new Dictionary<string, object>(
                StringComparer.CurrentCultureIgnoreCase);

            while (fc != null)
            {
                IFields fields = fc.Fields;
                for (int i = 0, n = fields.FieldCount; i < n; i++)
                {
                    names[fields.get_Field(i).Name] = null;
                }

                break;
            }

            {
                int id = 0;
                // Limit on the shared counter id, which is not reset between bands; once id
                // reaches it, a taken candidate is kept as is and later validation flags it.
                int maxTries = 10000;
                string name;
                foreach (RasterBandDescriptor descriptor in this.Descriptors)
                {
                    name = string.Empty;
                    while (true)
                    {
                        id++;
                        name = POINTS_LAYER_FIELD_PREFIX + id;
                        if (!names.ContainsKey(name))
                        {
                            // Reserves the chosen name so no later band can receive it.
                            names[name] = null;
                            break;
                        }
                        if (id >= maxTries)
                        {
                            break;
                        }
                    }

                    descriptor.SetValue(null, name);
                }
            }
        }
        #endregion
        #region Configuration

        // CONTAINER
        private void InitializeServiceContainer()
        {
            // In the designer no service container is created, so _serviceProvider stays null.
            if (this.DesignMode)
                return;

            // Service container for this UITypeEditor:
            _container = new ServiceContainer();
            // The service supplies the grid's per-property icons; OnGetUIValueItem is registered
            // with it below.
            _container.AddService(
                typeof(IPropertyValueUIService),
                new xPropertyValueUIService());
            _serviceProvider = _container;

            // Service container for Properties Grid:
            _pgProperties.Site = new xProperyGridSite(_pgProperties, _serviceProvider, _pgProperties.GetType().Name);

            AddPropertyValueUIHandler();
        }
        /// <summary>
        /// Removes the handler added by AddPropertyValueUIHandler; a fresh delegate on the same
        /// target and method compares equal to the registered one, so removal works without storing
        /// it.
        /// </summary>
        protected void RemovePropertyValueUIHandler()
        {
            if (_serviceProvider == null)
                return;
            IPropertyValueUIService svc = _serviceProvider.GetService(typeof(IPropertyValueUIService)) as IPropertyValueUIService;
            if (svc == null)
                return;
            svc.RemovePropertyValueUIHandler(new PropertyValueUIHandler(this.OnGetUIValueItem));
        }
        /// <summary>
        /// Registers the ArrayList overload of OnGetUIValueItem, the one matching
        /// PropertyValueUIHandler.
        /// </summary>
        protected void AddPropertyValueUIHandler()
        {
            if (_serviceProvider == null)
                return;
            IPropertyValueUIService svc = _serviceProvider.GetService(typeof(IPropertyValueUIService)) as IPropertyValueUIService;
            if (svc == null)
                return;
            svc.AddPropertyValueUIHandler(new PropertyValueUIHandler(this.OnGetUIValueItem));
        }
        /// <summary>
        /// Called by the service whenever the grid asks for a property's icons. Layer rows (whose
        /// value is an ILayer) and anything that is not a band are ignored, as are unchecked
        /// (read-only) bands and bands that passed validation; only a flagged band adds the warning
        /// item that Validator_Execute stored on it.
        /// </summary>
        private void OnGetUIValueItem(ITypeDescriptorContext context, PropertyDescriptor descriptor, ArrayList valueItems)
        {
            ILayer layer = descriptor.GetValue(null) as ILayer;
            if (layer != null)
            {
                return;
            }

            RasterBandDescriptor band = descriptor as RasterBandDescriptor;
            if (band == null)
            {
                return;
            }

            if (band.IsReadOnly)
            {
                return;
            }

            if (band.Included)
            {
                return;
            }

            if (band.ValueUIItem == null)
            {
                return;
            }

            valueItems.Add(band.ValueUIItem);
        }
        /// <summary>
        /// Matches PropertyValueUIItemInvokeHandler and is passed as the click callback of each
        /// warning icon, so clicking an icon does nothing.
        /// </summary>
        private void OnGetUIValueItem(ITypeDescriptorContext context, PropertyDescriptor descriptor, PropertyValueUIItem valueItem)
        {
        }

        #region TreeNodes

        /// <summary>
        /// Lazily applies converter to each element as the result is enumerated.
        /// </summary>
        private static IEnumerable<TargetType> Convert<SourceType, TargetType>(IEnumerable<SourceType> self, Converter<SourceType, TargetType> converter)
        {
            foreach (SourceType item in self)
                yield return converter(item);
        }

        /// <summary>
        /// Replaces all tree nodes with one node per layer plus one child per raster band.
        /// BeginUpdate and EndUpdate bracket the work so the tree repaints once, and the finally
        /// block ends the update even on the early return for a null sequence.
        /// </summary>
        private void RefreshContent(IEnumerable<ILayer> layers)
        {
            try
            {
                _tvLayers.BeginUpdate();
                _tvLayers.Nodes.Clear();

                if (layers == null)
                    return;

                List<string> names = new List<string>();
                // Cap on renaming attempts per layer; when it is reached the loop stops without
                // recording the name, so the last candidate is used even if taken.
                const int maxTries = 1000;
                foreach (ILayer layer in layers)
                {
                    string nodeKey = layer.Name;
                    // Appends a number taken from the attempt counter until the name is unused,
                    // comparing case-insensitively. Example: three layers named "Roads" become
                    // "Roads", "Roads (1)" and "Roads (2)"; for the third, attempt 1 finds "Roads"
                    // taken, attempt 2 finds "Roads (1)" taken, and attempt 3 accepts "Roads (2)".
                    for (int tries = 1; ; tries++)
                    {
                        if (names.Exists(_ => String.Equals(_, nodeKey, StringComparison.CurrentCultureIgnoreCase)))
                            nodeKey = String.Format("{0} ({1})", layer.Name, tries);
                        else
                        {
                            names.Add(nodeKey);
                            break;
                        }

                        if (tries + 1 >= maxTries)
                        {
                            break;
                        }
                    }
                    // The node's Name is the deduplicated key that RefreshContent(IMap) uses as
                    // the layer's dictionary key; its Tag keeps the layer so OnAfterCheck can find
                    // the matching grid property by reference.
                    TreeNode layerItem = BuildTreeNode(nodeKey, nodeKey, true, layer);

                    string layerKey = String.Empty;
                    if (layer is IRasterLayer)
                    {
                        // Raster layers share one image key; other layers keep an empty key.
                        layerKey = typeof(IRasterLayer).Name;
                        IRasterLayer rasterlayer = layer as IRasterLayer;
                        for (int i = 0; i < rasterlayer.BandCount; ++i)
                        {
                            // Band nodes use the same formatted name as the band descriptors
                            // created in RasterLayerDescriptor<T>, which lets OnAfterCheck match
                            // them with Find; the Tag holds the zero-based band index.
                            string bandname = String.Format(Resource.ExtractRasterValuesForm_Band_0, i + 1);
                            TreeNode item = BuildTreeNode(bandname, bandname, true, i);
                            item.ImageKey = item.SelectedImageKey = RASTER_BAND_KEY;
                            layerItem.Nodes.Add(item);
                        }
                    }
                    // The image is taken from the first layer seen for a key and reused for every
                    // later layer with that key.
                    if (!_ilTree.Images.ContainsKey(layerKey))
                        _ilTree.Images.Add(layerKey, layer.GetSmallImage());
                    layerItem.ImageKey = layerItem.SelectedImageKey = layerKey;

                    _tvLayers.Nodes.Add(layerItem);
                }

                _tvLayers.ExpandAll();
            }
            finally
            {
                _tvLayers.EndUpdate();
            }
        }
        /// <summary>
        /// Name and Text share the key and are repeated as tooltip; both callers create nodes
        /// checked, so every layer and band starts included.
        /// </summary>
        private static TreeNode BuildTreeNode(string nodeKey, string nodeDisplayName, bool nodeChecked, object nodeData)
        {
            TreeNode result = new TreeNode();
            result.Name = nodeKey;
            result.Tag = nodeData;
            result.Text = nodeDisplayName;
            result.Checked = nodeChecked;
            result.ToolTipText = nodeDisplayName;
            return result;
        }

        /// <summary>
        /// Recomputes the Included flag and warning icon of every band. Unchecked (read-only) bands
        /// and bands with an empty name skip the checks and end up included with no icon. An
        /// editable named band is flagged, first match winning, when another editable band anywhere
        /// has the same name ignoring case, when the point feature class already has that field, or
        /// when the field checker rejects the name; the last two checks run only while a
        /// dataset-backed point feature class is set.
        /// </summary>
        private void Validator_Execute()
        {
            // Copies the lazy sequence once so the duplicate search below works over a list.
            List<RasterBandDescriptor> descriptors = new List<RasterBandDescriptor>(this.Descriptors);
            for (int i = 0, n = descriptors.Count; i < n; i++)
            {
                RasterBandDescriptor current = descriptors[i];
                if (!current.IsReadOnly)
                {
                    string name = current.GetValue(null) as string;
                    if (!String.IsNullOrEmpty(name))
                    {
                        // Both bands of a clashing pair are flagged, since each finds the other;
                        // for example "Elev" on one layer and "ELEV" on another are both marked.
                        if (descriptors.Exists(_ => !_.IsReadOnly && !ReferenceEquals(_, current) && String.Equals(_.GetValue(null) as string, name, StringComparison.CurrentCultureIgnoreCase)))
                        {
                            current.Included = false;
                            current.ValueUIItem = new PropertyValueUIItem(
                                Properties.Resources.btn_Attention_normal_11x11,
                                OnGetUIValueItem,
                                Resource.ExtractRasterValuesForm_Message11);

                            continue;
                        }

                        if (_validationState.IsFeatureClassSpecified)
                        {
                            if (_validationState.FeatureClass.FindField(name) >= 0)
                            {
                                current.Included = false;
                                current.ValueUIItem = new PropertyValueUIItem(
                                    Properties.Resources.btn_Attention_normal_11x11,
                                    OnGetUIValueItem,
                                    Resource.ExtractRasterValuesForm_Message10);

                                continue;
                            }

                            string reason;
                            // reason carries the message that ValidationState formatted for the
                            // specific rule that failed.
                            if (!_validationState.ValidateFieldName(name, out reason))
                            {
                                current.Included = false;
                                current.ValueUIItem = new PropertyValueUIItem(
                                    Properties.Resources.btn_Attention_normal_11x11,
                                    OnGetUIValueItem,
                                    reason);

                                continue;
                            }
                        }
                    }
                }

                // Reached by bands that passed every check or were skipped, clearing any flag left
                // from an earlier run.
                current.Included = true;
                current.ValueUIItem = null;
            }

            this.RefreshPropertyGrid();
        }
        /// <summary>
        /// Lazily yields every band descriptor under every layer property, read-only ones included;
        /// the layer properties themselves are not yielded. Empty while _descriptor is null.
        /// </summary>
        private IEnumerable<RasterBandDescriptor> Descriptors
        {
            get
            {
                if (_descriptor == null)
                    yield break;
                foreach (PropertyDescriptor descriptor in _descriptor.GetProperties())
                {
                    PropertyDescriptorCollection propertyDescriptors = descriptor.GetChildProperties();
                    foreach (PropertyDescriptor subDescriptor in propertyDescriptors)
                    {
                        RasterBandDescriptor values = subDescriptor as RasterBandDescriptor;
                        if (values == null)
                            continue;
                        yield return values;
                    }
                }
            }
        }
        /// <summary>
        /// Applies action to the selected node and its direct children, or to the top-level layer
        /// nodes when nothing is selected, so band nodes are only visited through a selected layer.
        /// Each Checked change raises AfterCheck and runs OnAfterCheck; beginUpdate suppresses
        /// repainting while that happens.
        /// </summary>
        private void ForEachNode(Action<TreeNode> action, bool beginUpdate)
        {
            if (beginUpdate)
                _tvLayers.BeginUpdate();
            try
            {
                TreeNodeCollection nodes = _tvLayers.Nodes;
                TreeNode selected = _tvLayers.SelectedNode;
                if (selected != null)
                {
                    nodes = selected.Nodes;
                    action(selected);
                }

                foreach (TreeNode node in nodes)
                    action(node);
            }
            finally
            {
                if (beginUpdate)
                    _tvLayers.EndUpdate();
            }
        }
        /// <summary>
        /// Actions passed to ForEachNode by the context-menu handlers.
        /// </summary>
        private static void CheckNode(TreeNode node)
        {
            node.Checked = true;
        }
        private static void UncheckNode(TreeNode node)
        {
            node.Checked = false;
        }
        private static void ToggleNode(TreeNode node)
        {
            node.Checked = !node.Checked;
        }
        #endregion
        #region Event Handlers

        /// <summary>
        /// Stores the newly selected feature class in the validation state, shows an error icon on
        /// the combo when it is not a dataset (including when no point layer is selected), and
        /// revalidates. Default field names are not regenerated here; only RefreshContent(IMap)
        /// does that.
        /// </summary>
        private void OnPointLayerChanged(object sender, EventArgs e)
        {
            IFeatureClass featureclass = this.PointFeatureClass;
            _validationState.FeatureClass = this.PointFeatureClass;
            if (featureclass is IDataset)
            {
                _erPointLayer.SetError(sender as Control, String.Empty);
            }
            else
            {
                _erPointLayer.SetError(sender as Control, Resource.ExtractRasterValuesForm_Message5);
            }

            Validator_Execute();
        }
        /// <summary>
        /// Revalidates only after edits to writable property rows; category rows, unchecked bands
        /// and any change before a descriptor exists are ignored.
        /// </summary>
        private void OnPropertyValueChanged(object sender, PropertyValueChangedEventArgs e)
        {
            if (_descriptor == null)
                return;

            if (e.ChangedItem.GridItemType != GridItemType.Property ||
                e.ChangedItem.PropertyDescriptor.IsReadOnly)
                return;

            Validator_Execute();
        }
        /// <summary>
        /// Mirrors a tree check change into the grid descriptors, where unchecking sets Excluded
        /// and so makes the matching property read-only. The layer property is found by comparing
        /// its layer with the node's Tag, or the parent's Tag for band nodes, by reference.
        /// </summary>
        private void OnAfterCheck(object sender, TreeViewEventArgs e)
        {
            ILayer layer;
            if (e.Node.Level == 0)
                layer = e.Node.Tag as ILayer;
            else
                layer = e.Node.Parent.Tag as ILayer;
            // b is true when the node was unchecked, meaning the property becomes excluded.
            bool b = !e.Node.Checked;
            {
                RasterLayerCollectionDescriptor rlbd = _pgProperties.SelectedObject as RasterLayerCollectionDescriptor;
                PropertyDescriptorCollection pdc = rlbd.GetProperties();
                for (int idxItem = 0; idxItem < pdc.Count; idxItem++)
                {
                    PropertyDescriptor descriptor = pdc[idxItem];
                    ILayer layerItem = descriptor.GetValue(null) as ILayer;
                    if (!ReferenceEquals(layer, layerItem))
                        continue;
                    RasterBandDescriptor processingNode;
                    if (e.Node.Level == 0)
                    {
                        processingNode = descriptor as RasterBandDescriptor;
                        processingNode.Excluded = b;

                        // When the layer is unchecked every band is excluded; when it is checked
                        // each band follows its own node's check box, so earlier band choices come
                        // back. Band node check boxes themselves are left unchanged.
                        PropertyDescriptorCollection subDescriptors = processingNode.GetChildProperties();
                        if (subDescriptors != null &&
                            subDescriptors.Count > 0)
                        {
                            foreach (TreeNode item in e.Node.Nodes)
                            {
                                RasterBandDescriptor ld = subDescriptors.Find(item.Name, true) as RasterBandDescriptor;
                                if (ld == null)
                                    continue;
                                if (!b)
                                    ld.Excluded = !item.Checked;
                                else
                                    ld.Excluded = b;
                            }
                        }
                    }
                    else
                    {
                        // A band node's index among its siblings is its band index and also its
                        // position among the layer's child descriptors. While the layer is
                        // unchecked the band stays excluded whatever its own box says; checking
                        // band 2 under an unchecked layer leaves it read-only until the layer is
                        // checked again.
                        processingNode = descriptor.GetChildProperties()[e.Node.Index] as RasterBandDescriptor;
                        if (!descriptor.IsReadOnly)
                            processingNode.Excluded = b;
                        else
                            processingNode.Excluded = descriptor.IsReadOnly;
                    }

                    // Only one layer property can match, so the search stops here.
                    break;
                }
            }

            this.Validator_Execute();
        }
        /// <summary>
        /// Enables Check All only if some visited node is unchecked and Uncheck All only if some is
        /// checked, using the same node scope as the menu commands; the invert item is not touched.
        /// Only reading happens, so no update bracket is requested.
        /// </summary>
        private void OnLayersMenuOpening(object sender, CancelEventArgs e)
        {
            bool anyUnchecked = false;
            bool anyChecked = false;
            this.ForEachNode(node =>
            {
                anyUnchecked |= !node.Checked;
                anyChecked |= node.Checked;
            }, false);

            _miCheckAll.Enabled = anyUnchecked;
            _miUncheckAll.Enabled = anyChecked;
        }
        /// <summary>
        /// BeginUpdate is requested because each changed node raises AfterCheck and a full
        /// revalidation.
        /// </summary>
        private void OnCheckAllClick(object sender, EventArgs e)
        {
            this.ForEachNode(CheckNode, true);
        }
        private void OnUncheckAllClick(object sender, EventArgs e)
        {
            this.ForEachNode(UncheckNode, true);
        }
        private void OnInvertCheckClick(object sender, EventArgs e)
        {
            this.ForEachNode(ToggleNode, true);
        }
        #endregion
        #endregion
        #region Designer

        private System.ComponentModel.IContainer components;
        private SplitContainer _splitContainer;
        private TreeView _tvLayers;
        private PropertyGrid _pgProperties;
        private GroupBox _gbLayers;
        private GroupBox _gbFields;
        private Label _lblPointLayer;
        private SmartComboBox _cmbPointLayer;
        private Label _lblFields;
        private ImageList _ilTree;
        private ErrorProvider _erPointLayer;
        private ContextMenuStrip _cmsLayers;
        private ToolStripMenuItem _miCheckAll;
        private ToolStripMenuItem _miUncheckAll;
        private ToolStripMenuItem _miInvertCheck;

        /// <summary>
        /// Detaches the form's handler from the service before disposing components, so the service
        /// no longer holds a delegate to this form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.RemovePropertyValueUIHandler();
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the controls, applies their localized layout and help settings from the form's
        /// resources, and wires the events this class depends on: AfterCheck to OnAfterCheck, the
        /// menu's Opening and item clicks, the combo's SelectedIndexChanged to OnPointLayerChanged
        /// and the grid's PropertyValueChanged to OnPropertyValueChanged.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExtractRasterValuesForm));
            this._splitContainer = new System.Windows.Forms.SplitContainer();
            this._gbLayers = new System.Windows.Forms.GroupBox();
            this._tvLayers = new System.Windows.Forms.TreeView();
            this._cmsLayers = new System.Windows.Forms.ContextMenuStrip(this.components);
            this._miCheckAll = new System.Windows.Forms.ToolStripMenuItem();
            this._miUncheckAll = new System.Windows.Forms.ToolStripMenuItem();
            this._miInvertCheck = new System.Windows.Forms.ToolStripMenuItem();
            this._ilTree = new System.Windows.Forms.ImageList(this.components);
            this._gbFields = new System.Windows.Forms.GroupBox();
            this._lblPointLayer = new System.Windows.Forms.Label();
            this._cmbPointLayer = new ObriNo.UI.Controls.SmartComboBox();
            this._lblFields = new System.Windows.Forms.Label();
            this._pgProperties = new System.Windows.Forms.PropertyGrid();
            this._erPointLayer = new System.Windows.Forms.ErrorProvider(this.components);
            this._splitContainer.Panel1.SuspendLayout();
            this._splitContainer.Panel2.SuspendLayout();
            this._splitContainer.SuspendLayout();
            this._gbLayers.SuspendLayout();
            this._cmsLayers.SuspendLayout();
            this._gbFields.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._erPointLayer)).BeginInit();
            this.SuspendLayout();
            // 
            // _helpProvider
            // 
            resources.ApplyResources(this._helpProvider, "_helpProvider");
            // 
            // _helpButton
            // 
            resources.ApplyResources(this._helpButton, "_helpButton");
            this._erPointLayer.SetError(this._helpButton, resources.GetString("_helpButton.Error"));
            this._helpProvider.SetHelpKeyword(this._helpButton, resources.GetString("_helpButton.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._helpButton, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_helpButton.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._helpButton, resources.GetString("_helpButton.HelpString"));
            this._erPointLayer.SetIconAlignment(this._helpButton, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_helpButton.IconAlignment"))));
            this._erPointLayer.SetIconPadding(this._helpButton, ((int)(resources.GetObject("_helpButton.IconPadding"))));
            // 
            // _okButton
            // 
            resources.ApplyResources(this._okButton, "_okButton");
            this._erPointLayer.SetError(this._okButton, resources.GetString("_okButton.Error"));
            this._helpProvider.SetHelpKeyword(this._okButton, resources.GetString("_okButton.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._okButton, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_okButton.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._okButton, resources.GetString("_okButton.HelpString"));
            this._erPointLayer.SetIconAlignment(this._okButton, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_okButton.IconAlignment"))));
            this._erPointLayer.SetIconPadding(this._okButton, ((int)(resources.GetObject("_okButton.IconPadding"))));
            // 
            // _cancelButton
            // 
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.CausesValidation = false;
            this._erPointLayer.SetError(this._cancelButton, resources.GetString("_cancelButton.Error"));
            this._helpProvider.SetHelpKeyword(this._cancelButton, resources.GetString("_cancelButton.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._cancelButton, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_cancelButton.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._cancelButton, resources.GetString("_cancelButton.HelpString"));
            this._erPointLayer.SetIconAlignment(this._cancelButton, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_cancelButton.IconAlignment"))));
            this._erPointLayer.SetIconPadding(this._cancelButton, ((int)(resources.GetObject("_cancelButton.IconPadding"))));
            // 
            // _splitContainer
            // 
            resources.ApplyResources(this._splitContainer, "_splitContainer");
            this._erPointLayer.SetError(this._splitContainer, resources.GetString("_splitContainer.Error"));
            this._helpProvider.SetHelpKeyword(this._splitContainer, resources.GetString("_splitContainer.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._splitContainer, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_splitContainer.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._splitContainer, resources.GetString("_splitContainer.HelpString"));
            this._erPointLayer.SetIconAlignment(this._splitContainer, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_splitContainer.IconAlignment"))));
            this._erPointLayer.SetIconPadding(this._splitContainer, ((int)(resources.GetObject("_splitContainer.IconPadding"))));
            this._splitContainer.Name = "_splitContainer";
            // 
            // _splitContainer.Panel1
            // 
            resources.ApplyResources(this._splitContainer.Panel1, "_splitContainer.Panel1");
            this._splitContainer.Panel1.Controls.Add(this._gbLayers);
            this._erPointLayer.SetError(this._splitContainer.Panel1, resources.GetString("_splitContainer.Panel1.Error"));
            this._helpProvider.SetHelpKeyword(this._splitContainer.Panel1, resources.GetString("_splitContainer.Panel1.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._splitContainer.Panel1, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_splitContainer.Panel1.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._splitContainer.Panel1, resources.GetString("_splitContainer.Panel1.HelpString"));
            this._erPointLayer.SetIconAlignment(this._splitContainer.Panel1, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_splitContainer.Panel1.IconAlignment"))));
            this._erPointLayer.SetIconPadding(this._splitContainer.Panel1, ((int)(resources.GetObject("_splitContainer.Panel1.IconPadding"))));
            // 
            // _splitContainer.Panel2
            // 
            resources.ApplyResources(this._splitContainer.Panel2, "_splitContainer.Panel2");
            this._splitContainer.Panel2.Controls.Add(this._gbFields);
            this._erPointLayer.SetError(this._splitContainer.Panel2, resources.GetString("_splitContainer.Panel2.Error"));
            this._helpProvider.SetHelpKeyword(this._splitContainer.Panel2, resources.GetString("_splitContainer.Panel2.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._splitContainer.Panel2, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_splitContainer.Panel2.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._splitContainer.Panel2, resources.GetString("_splitContainer.Panel2.HelpString"));
            this._erPointLayer.SetIconAlignment(this._splitContainer.Panel2, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_splitContainer.Panel2.IconAlignment"))));
            this._erPointLayer.SetIconPadding(this._splitContainer.Panel2, ((int)(resources.GetObject("_splitContainer.Panel2.IconPadding"))));
            // 
            // _gbLayers
            // 
            resources.ApplyResources(this._gbLayers, "_gbLayers");
            this._gbLayers.Controls.Add(this._tvLayers);
            this._erPointLayer.SetError(this._gbLayers, resources.GetString("_gbLayers.Error"));
            this._helpProvider.SetHelpKeyword(this._gbLayers, resources.GetString("_gbLayers.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._gbLayers, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_gbLayers.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._gbLayers, resources.GetString("_gbLayers.HelpString"));
            this._erPointLayer.SetIconAlignment(this._gbLayers, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_gbLayers.IconAlignment"))));
            this._erPointLayer.SetIconPadding(this._gbLayers, ((int)(resources.GetObject("_gbLayers.IconPadding"))));
            this._gbLayers.Name = "_gbLayers";
            this._gbLayers.TabStop = false;
            // 
            // _tvLayers
            // 
            resources.ApplyResources(this._tvLayers, "_tvLayers");
            this._tvLayers.CheckBoxes = true;
            this._tvLayers.ContextMenuStrip = this._cmsLayers;
            this._erPointLayer.SetError(this._tvLayers, resources.GetString("_tvLayers.Error"));
            this._helpProvider.SetHelpKeyword(this._tvLayers, resources.GetString("_tvLayers.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._tvLayers, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_tvLayers.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._tvLayers, resources.GetString("_tvLayers.HelpString"));
            this._tvLayers.HideSelection = false;
            this._erPointLayer.SetIconAlignment(this._tvLayers, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_tvLayers.IconAlignment"))));
            this._erPointLayer.SetIconPadding(this._tvLayers, ((int)(resources.GetObject("_tvLayers.IconPadding"))));
            this._tvLayers.ImageList = this._ilTree;
            this._tvLayers.Name = "_tvLayers";
            this._tvLayers.ShowNodeToolTips = true;
            this._tvLayers.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.OnAfterCheck);
            // 
            // _cmsLayers
            // 
            resources.ApplyResources(this._cmsLayers, "_cmsLayers");
            this._erPointLayer.SetError(this._cmsLayers, resources.GetString("_cmsLayers.Error"));
            this._helpProvider.SetHelpKeyword(this._cmsLayers, resources.GetString("_cmsLayers.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._cmsLayers, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_cmsLayers.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._cmsLayers, resources.GetString("_cmsLayers.HelpString"));
            this._erPointLayer.SetIconAlignment(this._cmsLayers, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_cmsLayers.IconAlignment"))));
            this._erPointLayer.SetIconPadding(this._cmsLayers, ((int)(resources.GetObject("_cmsLayers.IconPadding"))));
            this._cmsLayers.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._miCheckAll,
            this._miUncheckAll,
            this._miInvertCheck});
            this._cmsLayers.Name = "_cmsLayers";
            this._cmsLayers.Opening += new System.ComponentModel.CancelEventHandler(this.OnLayersMenuOpening);
            // 
            // _miCheckAll
            // 
            resources.ApplyResources(this._miCheckAll, "_miCheckAll");
            this._miCheckAll.Name = "_miCheckAll";
            this._miCheckAll.Click += new System.EventHandler(this.OnCheckAllClick);
            // 
            // _miUncheckAll
            // 
            resources.ApplyResources(this._miUncheckAll, "_miUncheckAll");
            this._miUncheckAll.Name = "_miUncheckAll";
            this._miUncheckAll.Click += new System.EventHandler(this.OnUncheckAllClick);
            // 
            // _miInvertCheck
            // 
            resources.ApplyResources(this._miInvertCheck, "_miInvertCheck");
            this._miInvertCheck.Name = "_miInvertCheck";
            this._miInvertCheck.Click += new System.EventHandler(this.OnInvertCheckClick);
            // 
            // _ilTree
            // 
            this._ilTree.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_ilTree.ImageStream")));
            this._ilTree.TransparentColor = System.Drawing.Color.Transparent;
            this._ilTree.Images.SetKeyName(0, "RasterGridBand16.png");
            // 
            // _gbFields
            // 
            resources.ApplyResources(this._gbFields, "_gbFields");
            this._gbFields.Controls.Add(this._lblPointLayer);
            this._gbFields.Controls.Add(this._cmbPointLayer);
            this._gbFields.Controls.Add(this._lblFields);
            this._gbFields.Controls.Add(this._pgProperties);
            this._erPointLayer.SetError(this._gbFields, resources.GetString("_gbFields.Error"));
            this._helpProvider.SetHelpKeyword(this._gbFields, resources.GetString("_gbFields.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._gbFields, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_gbFields.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._gbFields, resources.GetString("_gbFields.HelpString"));
            this._erPointLayer.SetIconAlignment(this._gbFields, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_gbFields.IconAlignment"))));
            this._erPointLayer.SetIconPadding(this._gbFields, ((int)(resources.GetObject("_gbFields.IconPadding"))));
            this._gbFields.Name = "_gbFields";
            this._gbFields.TabStop = false;
            // 
            // _lblPointLayer
            // 
            resources.ApplyResources(this._lblPointLayer, "_lblPointLayer");
            this._erPointLayer.SetError(this._lblPointLayer, resources.GetString("_lblPointLayer.Error"));
            this._helpProvider.SetHelpKeyword(this._lblPointLayer, resources.GetString("_lblPointLayer.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._lblPointLayer, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_lblPointLayer.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._lblPointLayer, resources.GetString("_lblPointLayer.HelpString"));
            this._erPointLayer.SetIconAlignment(this._lblPointLayer, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_lblPointLayer.IconAlignment"))));
            this._erPointLayer.SetIconPadding(this._lblPointLayer, ((int)(resources.GetObject("_lblPointLayer.IconPadding"))));
            this._lblPointLayer.Name = "_lblPointLayer";
            // 
            // _cmbPointLayer
            // 
            resources.ApplyResources(this._cmbPointLayer, "_cmbPointLayer");
            this._cmbPointLayer.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this._cmbPointLayer.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._erPointLayer.SetError(this._cmbPointLayer, resources.GetString("_cmbPointLayer.Error"));
            this._cmbPointLayer.FormattingEnabled = true;
            this._helpProvider.SetHelpKeyword(this._cmbPointLayer, resources.GetString("_cmbPointLayer.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._cmbPointLayer, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_cmbPointLayer.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._cmbPointLayer, resources.GetString("_cmbPointLayer.HelpString"));
            this._erPointLayer.SetIconAlignment(this._cmbPointLayer, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_cmbPointLayer.IconAlignment"))));
            this._erPointLayer.SetIconPadding(this._cmbPointLayer, ((int)(resources.GetObject("_cmbPointLayer.IconPadding"))));
            this._cmbPointLayer.Name = "_cmbPointLayer";
            this._cmbPointLayer.SelectedIndexChanged += new System.EventHandler(this.OnPointLayerChanged);
            // 
            // _lblFields
            // 
            resources.ApplyResources(this._lblFields, "_lblFields");
            this._erPointLayer.SetError(this._lblFields, resources.GetString("_lblFields.Error"));
            this._helpProvider.SetHelpKeyword(this._lblFields, resources.GetString("_lblFields.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._lblFields, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_lblFields.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._lblFields, resources.GetString("_lblFields.HelpString"));
            this._erPointLayer.SetIconAlignment(this._lblFields, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_lblFields.IconAlignment"))));
            this._erPointLayer.SetIconPadding(this._lblFields, ((int)(resources.GetObject("_lblFields.IconPadding"))));
            this._lblFields.Name = "_lblFields";
            // 
            // _pgProperties
            // 
            resources.ApplyResources(this._pgProperties, "_pgProperties");
            this._erPointLayer.SetError(this._pgProperties, resources.GetString("_pgProperties.Error"));
            this._helpProvider.SetHelpKeyword(this._pgProperties, resources.GetString("_pgProperties.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._pgProperties, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_pgProperties.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._pgProperties, resources.GetString("_pgProperties.HelpString"));
            this._erPointLayer.SetIconAlignment(this._pgProperties, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_pgProperties.IconAlignment"))));
            this._erPointLayer.SetIconPadding(this._pgProperties, ((int)(resources.GetObject("_pgProperties.IconPadding"))));
            this._pgProperties.Name = "_pgProperties";
            this._pgProperties.PropertySort = System.Windows.Forms.PropertySort.Categorized;
            this._pgProperties.ToolbarVisible = false;
            this._pgProperties.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.OnPropertyValueChanged);
            // 
            // _erPointLayer
            // 
            this._erPointLayer.ContainerControl = this;
            resources.ApplyResources(this._erPointLayer, "_erPointLayer");
            // 
            // ExtractRasterValuesForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.CancelButton = this._cancelButton;
            this.Controls.Add(this._splitContainer);
            this.DoubleBuffered = true;
            this._helpProvider.SetHelpKeyword(this, resources.GetString("$this.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("$this.HelpNavigator"))));
            this._helpProvider.SetHelpString(this, resources.GetString("$this.HelpString"));
            this.Name = "ExtractRasterValuesForm";
            this.Controls.SetChildIndex(this._splitContainer, 0);
            this.Controls.SetChildIndex(this._cancelButton, 0);
            this.Controls.SetChildIndex(this._okButton, 0);
            this.Controls.SetChildIndex(this._helpButton, 0);
            this._splitContainer.Panel1.ResumeLayout(false);
            this._splitContainer.Panel2.ResumeLayout(false);
            this._splitContainer.ResumeLayout(false);
            this._gbLayers.ResumeLayout(false);
            this._cmsLayers.ResumeLayout(false);
            this._gbFields.ResumeLayout(false);
            this._gbFields.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._erPointLayer)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
        #region Nested type: TypeDescriptor

        /// <summary>
        /// Stand-alone property descriptor that stores its own value rather than reading a
        /// component, so every component argument is ignored and callers pass null. Its
        /// ReadOnlyAttribute doubles as the excluded state driven by the tree, Included holds the
        /// latest validation result, and ValueUIItem holds the warning icon shown while Included is
        /// false.
        /// </summary>
        private class RasterBandDescriptor : PropertyDescriptor
        {
            Type _propertyType;

            private object _value;
            private bool _included;
            private PropertyValueUIItem _valueuiitem;

            public RasterBandDescriptor(string name, Type propetyType)
                : this(name, propetyType, new Attribute[] { ReadOnlyAttribute.No })
            {
                _propertyType = propetyType;
            }
            public RasterBandDescriptor(string name, Type propetyType, Attribute[] attributes)
                : base(name, attributes)
            {
                _propertyType = propetyType;
                // Bands start included; Validator_Execute may clear this later.
                Included = true;
            }

            public bool Included
            {
                get
                {
                    return _included;
                }
                set
                {
                    _included = value;
                }
            }
            public PropertyValueUIItem ValueUIItem
            {
                get
                {
                    return _valueuiitem;
                }
                set
                {
                    _valueuiitem = value;
                }
            }

            /// <summary>
            /// True only when a ReadOnlyAttribute with value true is present, which OnSetExcluded
            /// controls.
            /// </summary>
            public override bool IsReadOnly
            {
                get
                {
                    return Attributes.Contains(ReadOnlyAttribute.Yes);
                }
            }
            /// <summary>
            /// Reading returns IsReadOnly, so excluded and read-only are one and the same state.
            /// </summary>
            public bool Excluded
            {
                get
                {
                    return IsReadOnly;
                }
                set
                {
                    OnSetExcluded(value);
                }
            }

            /// <summary>
            /// Returns false when there is no DefaultValueAttribute, which holds for every
            /// descriptor constructed here.
            /// </summary>
            public override bool CanResetValue(object component)
            {
                DefaultValueAttribute attr = Attributes[typeof(DefaultValueAttribute)] as DefaultValueAttribute;
                if (attr == null)
                    return false;
                return attr.Value.Equals(GetValue(component));
            }
            public override Type ComponentType
            {
                get
                {
                    return GetType();
                }
            }
            /// <summary>
            /// Returns the stored value; for bands this is the field name string.
            /// </summary>
            public override object GetValue(object component)
            {
                return _value;
            }
            public override Type PropertyType
            {
                get
                {
                    return _propertyType;
                }
            }
            public override void ResetValue(object component)
            {
                DefaultValueAttribute attr = Attributes[typeof(DefaultValueAttribute)] as DefaultValueAttribute;
                if (attr == null)
                    return;
                SetValue(component, attr.Value);
            }
            /// <summary>
            /// Strings are trimmed before storing, so " Elev " is kept as "Elev" and validation
            /// compares trimmed names.
            /// </summary>
            public override void SetValue(object component, object value)
            {
                string s = value as string;
                if (s != null)
                {
                    value = ((string)value).Trim();
                }
                _value = value;
            }
            /// <summary>
            /// Returning false means the grid draws no value in bold as changed from a default.
            /// </summary>
            public override bool ShouldSerializeValue(object component)
            {
                return false;
            }

            /// <summary>
            /// Sets the ReadOnlyAttribute to match value: appends one if none exists, otherwise
            /// replaces it unless it already holds the requested state. Assigning AttributeArray
            /// afterwards makes the descriptor rebuild its Attributes collection, so IsReadOnly
            /// reports the new state.
            /// </summary>
            protected virtual void OnSetExcluded(bool value)
            {
                Attribute[] attributes = AttributeArray;

                int index = Array.FindIndex(attributes,
                    e => e.GetType() == typeof(ReadOnlyAttribute));

                if (index < 0)
                {
                    Attribute[] newAttributes = new Attribute[attributes.Length + 1];
                    attributes.CopyTo(newAttributes, 0);
                    newAttributes[newAttributes.Length - 1] = value ? ReadOnlyAttribute.Yes : ReadOnlyAttribute.No;
                    AttributeArray = newAttributes;
                    return;
                }

                ReadOnlyAttribute item = attributes[index] as ReadOnlyAttribute;
                if (item.IsReadOnly == value)
                    return;

                attributes[index] = value ? ReadOnlyAttribute.Yes : ReadOnlyAttribute.No;
                AttributeArray = attributes;
            }
        }

        /// <summary>
        /// Layer-level property whose value is the layer itself; SetValue and ResetValue do
        /// nothing, so the grid cannot change it, and LayerConverter makes its row expandable into
        /// the bands.
        /// </summary>
        private class RasterLayerDescriptor : RasterBandDescriptor
        {
            protected RasterLayerDescriptor(string name, ILayer layer)
                : base(name, typeof(ILayer), new Attribute[] 
                { 
                    ReadOnlyAttribute.No,
                    new TypeConverterAttribute(typeof(LayerConverter))
                })
            {
                Layer = layer;
            }

            public ILayer Layer
            {
                get { return _layer; }
                private set { _layer = value; }
            }

            #region PropertyDescriptor

            /// <summary>
            /// Shows the deduplicated tree node name rather than the layer's own name.
            /// </summary>
            public override string DisplayName
            {
                get
                {
                    return this.Name;
                }
            }
            public override object GetValue(object component)
            {
                return this.Layer;
            }
            public override void ResetValue(object component)
            { }
            public override void SetValue(object component, object value)
            { }

            #endregion
            private ILayer _layer;
        }

        /// <summary>
        /// Expandable converter that renders a layer row's value as empty text and takes the row's
        /// children from the property descriptor being expanded.
        /// </summary>
        private class LayerConverter : ExpandableObjectConverter
        {
            public LayerConverter()
                : base()
            {
            }

            #region TypeConverter

            public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
            {
                if (destinationType == typeof(string))
                    return true;
                return base.CanConvertTo(context, destinationType);
            }

            public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
            {
                if (destinationType == typeof(string))
                    return String.Empty;
                return base.ConvertTo(context, culture, value, destinationType);
            }

            public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
            {
                // context.PropertyDescriptor is the layer descriptor, so expanding a layer row
                // lists its band descriptors.
                return context.PropertyDescriptor.GetChildProperties();
            }

            #endregion
        }

        private class RasterLayerDescriptor<T> : RasterLayerDescriptor
            where T : class, IRasterLayer
        {
            private PropertyDescriptorCollection _proerties;

            public RasterLayerDescriptor(string name, T layer)
                : base(name, layer)
            { }

            #region RasterLayerDescriptor

            /// <summary>
            /// Groups all layer rows under one category in the categorized grid.
            /// </summary>
            public override string Category
            {
                get
                {
                    return Resource.ExtractRasterValuesForm_RasterLayers;
                }
            }

            public override Type PropertyType
            {
                get
                {
                    return typeof(T);
                }
            }

            /// <summary>
            /// Builds the band descriptors on first use and then returns the same cached collection
            /// regardless of instance or filter, so the grid, Descriptors, BandFieldMappings and
            /// OnAfterCheck all read and change the same objects. Band names use the same format as
            /// the tree's band nodes.
            /// </summary>
            public override PropertyDescriptorCollection GetChildProperties(object instance, Attribute[] filter)
            {
                if (_proerties == null)
                {
                    PropertyDescriptorCollection subDescriptors = new PropertyDescriptorCollection(null);

                    T layer = this.Layer as T;
                    for (int i = 0; i < layer.BandCount; ++i)
                    {
                        RasterBandDescriptor descriptor = new RasterBandDescriptor(String.Format(Resource.ExtractRasterValuesForm_Band_0, i + 1), typeof(string), new Attribute[]
                    {
                        ReadOnlyAttribute.No
                    });
                        subDescriptors.Add(descriptor);
                    }

                    _proerties = subDescriptors;
                }

                return _proerties;
            }

            #endregion
        }

        /// <summary>
        /// Type descriptor set as the grid's selected object; it exposes one layer property per
        /// raster layer in the dictionary, built once in the constructor.
        /// </summary>
        private class RasterLayerCollectionDescriptor : CustomTypeDescriptor
        {
            Dictionary<string, ILayer> _descriptors;
            PropertyDescriptorCollection _properties;

            public RasterLayerCollectionDescriptor(Dictionary<string, ILayer> initial)
                : base()
            {
                if (initial == null)
                    throw new ArgumentNullException("initial");

                _descriptors = initial;
                _properties = OnGetProperties();
            }

            public override PropertyDescriptorCollection GetProperties()
            {
                return _properties;
            }
            /// <summary>
            /// Keeps the properties whose attributes contain every requested attribute.
            /// </summary>
            public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
            {
                PropertyDescriptorCollection result = new PropertyDescriptorCollection(null);
                foreach (PropertyDescriptor item in _properties)
                {
                    if (!item.Attributes.Contains(attributes))
                        continue;
                    result.Add(item);
                }
                return result;
            }
            /// <summary>
            /// Reports itself as owner, since the property descriptors keep their own values.
            /// </summary>
            public override object GetPropertyOwner(PropertyDescriptor pd)
            {
                return this;
            }

            private PropertyDescriptorCollection OnGetProperties()
            {
                PropertyDescriptorCollection result = new PropertyDescriptorCollection(null);
                foreach (KeyValuePair<string, ILayer> current in _descriptors)
                {
                    // Non-raster layers in the dictionary get no property.
                    if (!(current.Value is IRasterLayer))
                        continue;
                    RasterLayerDescriptor<IRasterLayer> layer = new RasterLayerDescriptor<IRasterLayer>(current.Key, current.Value as IRasterLayer);
                    result.Add(layer);
                }
                return result;
            }
        }

        /// <summary>
        /// Subclasses the tree view's window, attaching on each handle creation and detaching on
        /// destruction, so a recreated handle is hooked again.
        /// </summary>
        private class NativeWindowExtension : NativeWindow
        {
            private const int WM_ERASEBKGND = 0x0014;
            private const int WM_LBUTTONDOWN = 0x0201;
            private const int WM_LBUTTONDBLCLK = 0x0203;
            private const int WM_RBUTTONDOWN = 0x0204;
            private const int MK_LBUTTON = 0x0001;
            private const int MK_SHIFT = 0x0004;
            private const int MK_CONTROL = 0x0008;

            TreeView _directObject;

            public NativeWindowExtension(TreeView directObject)
                : base()
            {
                _directObject = directObject;
                _directObject.HandleCreated += OnHandleCreated;
                _directObject.HandleDestroyed += OnHandleDestroyed;
            }

            private void OnHandleCreated(object sender, EventArgs e)
            {
                AssignHandle((sender as Control).Handle);
            }
            private void OnHandleDestroyed(object sender, EventArgs e)
            {
                ReleaseHandle();
            }

            [System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.Demand, Name = "FullTrust")]
            protected override void WndProc(ref Message m)
            {
                // Background erase messages are answered without erasing. A left double-click on a
                // check box is rewritten into a plain left-button-down carrying MK flags for the
                // current Shift and Control keys, so the second click of a fast pair toggles the
                // check like a single click. A right-button-down selects the node under the
                // cursor, or clears the selection over empty space, so the context menu's commands
                // act on that node.
                switch (m.Msg)
                {
                    case WM_ERASEBKGND:
                        // Suppress the WM_ERASEBKGND message.
                        m.Result = IntPtr.Zero;
                        return;

                    case WM_LBUTTONDBLCLK:
                        // The low and high words of LParam hold the client x and y of the click.
                        Point eventPoint = new Point((int)m.LParam);
                        TreeViewHitTestInfo ht = _directObject.HitTest(eventPoint);
                        if (ht != null &&
                            ht.Location == TreeViewHitTestLocations.StateImage)
                        {
                            int wParam = MK_LBUTTON;

                            if ((ModifierKeys & Keys.Shift) == Keys.Shift)
                                wParam |= MK_SHIFT;

                            if ((ModifierKeys & Keys.Control) == Keys.Control)
                                wParam |= MK_CONTROL;

                            m = Message.Create(
                                m.HWnd,
                                WM_LBUTTONDOWN,
                                new IntPtr(wParam),
                                m.LParam);
                        }
                        break;
                    case WM_RBUTTONDOWN:
                        Point xpoint = new Point((int)m.LParam);
                        TreeViewHitTestInfo xht = _directObject.HitTest(xpoint);
                        if (xht == null)
                            break;
                        _directObject.SelectedNode = xht.Node;
                        break;
                }

                base.WndProc(ref m);
            }
        }
        #endregion
        #region Nested type: xProperyGridSite

        /// <summary>
        /// Minimal ISite for the property grid: it answers ISite with itself, forwards other
        /// service requests to the supplied provider, and always reports that it is not in design
        /// mode.
        /// </summary>
        private class xProperyGridSite : ISite
        {
            private IComponent _component;
            private IContainer _container;
            private string _name;

            public xProperyGridSite(IComponent component, IServiceProvider sp)
                : this(component, sp, "metaverse")
            {
            }

            public xProperyGridSite(IComponent component, IServiceProvider sp, string name)
            {
                _component = component;
                // A private empty container, not shared with the form.
                _container = new Container();
                _name = name;
                _serviceProvider = sp;
            }

            private IServiceProvider _serviceProvider = null;
            public IServiceProvider ServiceProvider
            {
                get { return _serviceProvider; }
                set { _serviceProvider = value; }
            }

            #region ISite

            public IComponent Component
            {
                get
                {
                    return _component;
                }
            }
            public IContainer Container
            {
                get
                {
                    return _container;
                }
            }
            public bool DesignMode
            {
                get
                {
                    return false;
                }
            }
            public string Name
            {
                get
                {
                    return _name;
                }
                set
                {
                    _name = value;
                }
            }

            #endregion

            #region IServiceProvider

            public Object GetService(Type serviceType)
            {
                if (serviceType == typeof(ISite))
                    return this;
                if (_serviceProvider != null)
                    return _serviceProvider.GetService(serviceType);
                return null;
            }

            #endregion
        }

        /// <summary>
        /// In-memory IPropertyValueUIService: handlers are combined into one multicast delegate,
        /// and the change event is raised only through NotifyPropertyValueUIItemsChanged.
        /// </summary>
        private class xPropertyValueUIService : IPropertyValueUIService
        {
            private PropertyValueUIHandler _uiHandlers;
            private event EventHandler _propertyUIValueItemsChanged;

            public xPropertyValueUIService()
                : base()
            {
            }

            #region IPropertyValueUIService

            event EventHandler IPropertyValueUIService.PropertyUIValueItemsChanged
            {
                add
                {
                    _propertyUIValueItemsChanged += value;
                }
                remove
                {
                    _propertyUIValueItemsChanged -= value;
                }
            }
            /// <summary>
            /// Calls every registered handler with one shared list and returns what they added as
            /// an array, or an empty array when no handler is registered. Handlers must add only
            /// PropertyValueUIItem objects, otherwise the typed conversion throws.
            /// </summary>
            public PropertyValueUIItem[] GetPropertyUIValueItems(ITypeDescriptorContext context, PropertyDescriptor propDesc)
            {
                if (propDesc == null)
                    throw new ArgumentNullException("propDesc");
                if (_uiHandlers == null)
                    return new PropertyValueUIItem[0];
                ArrayList results = new ArrayList();
                _uiHandlers(context, propDesc, results);

                return (PropertyValueUIItem[])results.ToArray(typeof(PropertyValueUIItem));
            }
            void IPropertyValueUIService.AddPropertyValueUIHandler(PropertyValueUIHandler newHandler)
            {
                if (newHandler == null)
                    throw new ArgumentNullException("newHandler");
                _uiHandlers += newHandler;
            }
            void IPropertyValueUIService.RemovePropertyValueUIHandler(PropertyValueUIHandler newHandler)
            {
                if (newHandler == null)
                    throw new ArgumentNullException("newHandler");
                _uiHandlers -= newHandler;
            }
            void IPropertyValueUIService.NotifyPropertyValueUIItemsChanged()
            {
                var events = _propertyUIValueItemsChanged;
                if (events != null)
                    events(this, EventArgs.Empty);
            }

            #endregion
        }

        #endregion
        #region Nested type: ValidationState

        /// <summary>
        /// Holds the point feature class for validation, keeping it only when it is a dataset, and
        /// a field checker pointed at that dataset's workspace so names are tested against that
        /// workspace's rules.
        /// </summary>
        private class ValidationState
        {
            private IFeatureClass _featureClass;
            private IFieldChecker _fieldChecker = new FieldCheckerClass();

            public ValidationState()
            {
            }

            public bool IsFeatureClassSpecified
            {
                get
                {
                    return _featureClass is IDataset;
                }
            }

            public IFeatureClass FeatureClass
            {
                get
                {
                    return _featureClass;
                }
                set
                {
                    // Setting the same value again does nothing; any value that is not an
                    // IDataset, including null, clears the stored feature class.
                    if (Object.Equals(_featureClass, value))
                        return;

                    var setComplete = value is IDataset;
                    if (setComplete)
                    {
                        _featureClass = value;
                        _fieldChecker.ValidateWorkspace = (_featureClass as IDataset).Workspace;
                    }
                    else
                    {
                        _featureClass = null;
                    }
                }
            }
            /// <summary>
            /// Requires a feature class and throws InvalidOperationException otherwise. A name
            /// already used by a field fails at once; otherwise the name is added as a new field to
            /// a copy of the field set, the copy is run through the field checker, and only errors
            /// pointing at that added field count. Duplicated names, invalid characters, bad length
            /// and SQL reserved words each return false with their own message; any other error
            /// type leaves the result true.
            /// </summary>
            public bool ValidateFieldName(string fieldName, out string reason)
            {
                if (!IsFeatureClassSpecified)
                    throw new InvalidOperationException();

                if (_featureClass.FindField(fieldName) >= 0)
                {
                    reason = Resource.ExtractRasterValuesForm_Message10;
                    return false;
                }

                // The copy keeps the feature class's own field collection unchanged by AddField.
                IFieldsEdit temp = Clone(_featureClass.Fields) as IFieldsEdit;

                IFieldEdit field = new FieldClass();
                field.Name = fieldName;
                temp.AddField(field);

                IFields failedFields;
                IEnumFieldError fieldErrors;
                _fieldChecker.Validate(temp, out fieldErrors, out failedFields);

                if (fieldErrors != null)
                {
                    fieldErrors.Reset();
                    for (IFieldError fieldError; (fieldError = fieldErrors.Next()) != null; )
                    {
                        // Entries reporting no error, and errors about the existing fields, are
                        // skipped.
                        if (fieldError.FieldError == esriFieldNameErrorType.esriNoFieldError ||
                            !ReferenceEquals(temp.get_Field(fieldError.FieldIndex), field))
                            continue;
                        switch (fieldError.FieldError)
                        {
                            case esriFieldNameErrorType.esriDuplicatedFieldName:
                                // The message receives the name that failedFields holds at the
                                // error's index.
                                reason = String.Format(Resource.ExtractRasterValuesForm_Message6, failedFields.get_Field(fieldError.FieldIndex).Name);
                                return false;
                            case esriFieldNameErrorType.esriInvalidCharacter:
                                reason = String.Format(Resource.ExtractRasterValuesForm_Message7, failedFields.get_Field(fieldError.FieldIndex).Name);
                                return false;
                            case esriFieldNameErrorType.esriInvalidFieldNameLength:
                                reason = String.Format(Resource.ExtractRasterValuesForm_Message8, failedFields.get_Field(fieldError.FieldIndex).Name);
                                return false;
                            case esriFieldNameErrorType.esriSQLReservedWord:
                                reason = String.Format(Resource.ExtractRasterValuesForm_Message9, failedFields.get_Field(fieldError.FieldIndex).Name);
                                return false;
                        }
                    }
                }

                reason = String.Empty;
                return true;
            }

            private static IFields Clone(IFields source)
            {
                var icloneable = source as IClone;
                return icloneable.Clone() as IFields;
            }
        }

        #endregion
    }
}
