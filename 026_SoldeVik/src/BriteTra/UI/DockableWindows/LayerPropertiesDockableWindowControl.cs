/*
 * Hosts a WinForms PropertyGrid inside a dockable window and adds toolbar controls and
 * per-property action glyphs to it. The constructor gives the grid a site that supplies an
 * IPropertyValueUIService; the grid then calls AddHandler for each property, and attributes on the
 * property decide which remove or refresh buttons appear beside it. Callers hand in the objects to
 * show through SetSelectedObj or SetSelectedObjs, and OnCreate must run once to rebuild the
 * toolbar. Whenever the shown objects are replaced or the filter changes, the expanded state of
 * every grid item is saved to a shared dictionary and put back afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.UI.WinFormsControls;
using IxdaVan;
using BriteTra.LayerProperties;
using BriteTra.LayerProperties.Properties;
using BriteTra.LayerProperties.TypeConverters;
using BriteTra.Properties;

namespace BriteTra.UI.DockableWindows
{
    internal class LayerPropertiesDockableWindowControl : UserControl, ILayerPropertiesControl
    {
        /// <summary>
        /// Raised with this control as sender when the rightmost customize button, added in
        /// OnCreate, is clicked.
        /// </summary>
        public event EventHandler CustomizeBtnClicked;

        /// <summary>
        /// Holds the handlers that the grid asks for glyph items; the grid can only find it through
        /// the site set in the constructor.
        /// </summary>
        private IPropertyValueUIService _layerPropertiesService;
        /// <summary>
        /// Assigned by OnCreate.
        /// </summary>
        private ESRI.ArcGIS.Framework.IApplication _application;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label _backgroundLabel;
        private System.Windows.Forms.PropertyGrid _propertyGrid;
        /// <summary>
        /// Remembers expanded or collapsed state keyed by the path of labels from the root item,
        /// compared case-insensitively; it is never cleared, so any item with the same label path
        /// in a later object takes on the same state.
        /// </summary>
        private SortedDictionary<string, bool> _dictionary = new SortedDictionary<string, bool>(StringComparer.OrdinalIgnoreCase);

        public LayerPropertiesDockableWindowControl()
        {
            InitializeComponent();
            // The service must exist before the site is built so it can be registered on it below.
            _layerPropertiesService = new PropertyValueUIService();
            _propertyGrid.PropertyValueChanged += new PropertyValueChangedEventHandler(_propertyGrid_PropertyValueChanged);
            LayerPropertiesSite site = new LayerPropertiesSite()
                {
                    Name = StringLookup.Decrypt("", 58024),
                    Component = _propertyGrid,
                };
            // PropertyGrid looks up IPropertyValueUIService through its Site and asks each
            // registered handler for glyph items per property, so both the registration here and
            // the site assignment are needed for AddHandler to be called.
            site.AddService<IPropertyValueUIService>(_layerPropertiesService);
            _propertyGrid.Site = site;
            // AddHandler receives every property descriptor the grid paints, together with the
            // list it fills with buttons.
            _layerPropertiesService.AddPropertyValueUIHandler(new PropertyValueUIHandler(AddHandler));
        }

        /// <summary>
        /// After any edit in the grid, runs each pending action stored in
        /// LayerPropertiesExtension.Actions and then empties that store.
        /// </summary>
        private void _propertyGrid_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
        {
            // The values are copied to an array first so that a callback which changes Actions
            // does not break the loop; anything a callback adds is removed by the Clear below
            // without being run.
            var actions = BriteTra.LayerProperties.LayerPropertiesExtension.Actions.Values.ToArray();
            for (int i = 0; i < actions.Length; i++)
            {
                actions[i].Callback();
            }
            BriteTra.LayerProperties.LayerPropertiesExtension.Actions.Clear();
        }

        // Use reflection to check for attribute values on custom properties
        private void AddHandler(ITypeDescriptorContext context, PropertyDescriptor propertyDescriptor, ArrayList valueUIItemList)
        {
            // The grid may call handlers without a descriptor; nothing can be decided then, so no
            // items are added.
            if (propertyDescriptor == null)
            {
                return;
            }

            // Refresh Layer
            AttributeCollection attributes = propertyDescriptor.Attributes;
            // Each attribute check below runs on its own, so a property carrying several of these
            // attributes gets several buttons, in the order of these checks.
            if (attributes.OfType<MemberTagAttribute>()
                .FirstOrDefault() != null)
            {
                // Takes the first public method of the instance's type that carries
                // MemberTagAttribute (inherited attributes are not looked at); Invoke is later
                // called with no arguments, so that method must take no parameters.
                MethodInfo method = context.Instance.GetType()
                    .GetMethods()
                    .FirstOrDefault(m => m.GetCustomAttributes(typeof(MemberTagAttribute), false).Length > 0);
                if (method != null)
                {
                    // The button runs the tagged method on whatever instance the grid passes at
                    // click time, then counts a feature-count use in the statistics.
                    PropertyValueUIItemInvokeHandler invokeHandler = new PropertyValueUIItemInvokeHandler((context1, propDesc1, item1) =>
                    {
                        method.Invoke(context1.Instance, null);
                        LayerPropertiesExtension.IncreasePropertyStatistics(StringLookup.Decrypt("", 59917),
                            StatisticsPropertyType.CalculateFeatureCount);
                    });
                    CustomPropertyValueUIItem ui = new CustomPropertyValueUIItem(BriteTra.Properties.Resources.Bitmap24, invokeHandler, LayerPropertiesResources.ResourceText177);
                    valueUIItemList.Add(ui);
                }
            }

            // Remove join
            if (attributes.OfType<MemberMarkerAttribute>()
                .FirstOrDefault() != null)
            {
                PropertyValueUIItem ui = new CustomPropertyValueUIItem(BriteTra.Properties.Resources.Bitmap25,
                    (a1, a2, a3) =>
                    {
                        // Here the context instance is the owning JoinsProperty and the property
                        // value is the single Join; both casts must succeed or the click does
                        // nothing.
                        JoinsProperty parentObject = a1.Instance as JoinsProperty;
                        JoinsProperty.Join value = a2.GetValue(a1.Instance) as JoinsProperty.Join;
                        if (parentObject != null && value != null)
                        {
                            parentObject.Remove(value);
                            // Invalidate only repaints; the grid items are not rebuilt here.
                            _propertyGrid.Invalidate();
                            LayerPropertiesExtension.IncreasePropertyStatistics(StringLookup.Decrypt("", 58555),
                                StatisticsPropertyType.RemoveJoin);
                        }
                    },
                    LayerPropertiesResources.ResourceText188);
                valueUIItemList.Add(ui);
            }

            // Remove all joins
            if (attributes.OfType<MemberFlagAttribute>()
                .FirstOrDefault() != null)
            {
                PropertyValueUIItem ui = new CustomPropertyValueUIItem(BriteTra.Properties.Resources.Bitmap25, 
                    (a1, a2, a3) =>
                    {
                        // Unlike the single-join case, the property value itself is the
                        // JoinsProperty whose joins are all dropped.
                        JoinsProperty parentObject = a2.GetValue(a1.Instance) as JoinsProperty;
                        if (parentObject != null)
                        {
                            parentObject.RemoveAll();
                            _propertyGrid.Invalidate();
                            LayerPropertiesExtension.IncreasePropertyStatistics(StringLookup.Decrypt("", 59869),
                                StatisticsPropertyType.RemoveAllJoins);
                        }
                    }, 
                    LayerPropertiesResources.ResourceText186);
                // The button is always built but only offered when the layer behind the
                // JoinsProperty has at least one join, so an empty join list shows no remove-all
                // glyph.
                JoinsProperty value = propertyDescriptor.GetValue(context.Instance) as JoinsProperty;
                if (value != null)
                {
                    if (LayerUtils.GetAllJoins(value.FeatureLayer).Any())
                    {
                        valueUIItemList.Add(ui);
                    }
                }
            }

            // Remove Relate
            if (attributes.OfType<MemberOptionAttribute>()
                .FirstOrDefault() != null)
            {
                // The value is read while the glyphs are being built, so a relate whose
                // IsRemovable is false never gets a button.
                RelatesProperty.Relate value = propertyDescriptor.GetValue(context.Instance) as RelatesProperty.Relate;
                if (value != null && value.IsRemovable)
                {
                    PropertyValueUIItem ui = new CustomPropertyValueUIItem(BriteTra.Properties.Resources.Bitmap25, 
                        (a1, a2, a3) =>
                        {
                            RelatesProperty parentObject = a1.Instance as RelatesProperty;
                            RelatesProperty.Relate value1 = a2.GetValue(a1.Instance) as RelatesProperty.Relate;
                            if (parentObject != null && value1 != null)
                            {
                                parentObject.Remove(value1);
                                _propertyGrid.Invalidate();
                                LayerPropertiesExtension.IncreasePropertyStatistics(StringLookup.Decrypt("", 57761),
                                    StatisticsPropertyType.RemoveRelate);
                            }
                        },
                        LayerPropertiesResources.ResourceText191);
                    valueUIItemList.Add(ui);
                }
            }

            // Remove all Relates
            if (attributes.OfType<MemberHintAttribute>()
                .FirstOrDefault() != null)
            {
                PropertyValueUIItem ui = new CustomPropertyValueUIItem(BriteTra.Properties.Resources.Bitmap25, 
                    (a1, a2, a3) =>
                {
                    // The property value is the RelatesProperty itself; RemoveAll runs on it and
                    // the grid is repainted.
                    RelatesProperty parentObject = a2.GetValue(a1.Instance) as RelatesProperty;
                    if (parentObject != null)
                    {
                        parentObject.RemoveAll();
                        _propertyGrid.Invalidate();
                        LayerPropertiesExtension.IncreasePropertyStatistics(StringLookup.Decrypt("", 58592),
                            StatisticsPropertyType.RemoveAllRelates);
                    }
                },
                LayerPropertiesResources.ResourceText187);
                // As with joins, the remove-all button is added only when HasLayerRelates is true.
                RelatesProperty value = propertyDescriptor.GetValue(context.Instance) as RelatesProperty;
                if (value != null && value.HasLayerRelates)
                {
                    valueUIItemList.Add(ui);
                }
            }

            // Remove label class
            if (attributes.OfType<MemberNoteAttribute>()
                .FirstOrDefault() != null)
            {
                PropertyValueUIItem ui = new CustomPropertyValueUIItem(BriteTra.Properties.Resources.Bitmap25, 
                    (a1, a2, a3) =>
                {
                    // The context instance is the owning LabelClassCollection; what gets removed
                    // from it is the wrapped AnnotateLayerProperties, not the LabelClassProperty
                    // wrapper.
                    LabelClassCollection parentObject = a1.Instance as LabelClassCollection;
                    LabelClassProperty value = a2.GetValue(a1.Instance) as LabelClassProperty;
                    if (parentObject != null && value != null)
                    {
                        parentObject.Remove(value.AnnotateLayerProperties);
                        // RefreshTabs with Component scope is used here instead of Invalidate,
                        // because the set of label classes shown has changed.
                        _propertyGrid.RefreshTabs(PropertyTabScope.Component);
                        LayerPropertiesExtension.IncreasePropertyStatistics(StringLookup.Decrypt("", 59755),
                            StatisticsPropertyType.RemoveLabelClass);
                    }
                },
                LayerPropertiesResources.ResourceText189);
                valueUIItemList.Add(ui);
            }

            // Remove layer from group
            if (attributes.OfType<MemberAnnotationAttribute>()
                .FirstOrDefault() != null)
            {
                PropertyValueUIItem ui = new CustomPropertyValueUIItem(BriteTra.Properties.Resources.Bitmap25, 
                    (a1, a2, a3) =>
                {
                    // Deletes a layer from a group layer, then refreshes the table of contents and
                    // redraws the geography and selection phases of the active view over its
                    // current extent before refreshing the grid.
                    CompositeLayerTypeDescriptor parentObject = a1.Instance as CompositeLayerTypeDescriptor;
                    CompositeLayerTypeDescriptor.LayerWrapper value = a2.GetValue(a1.Instance) as CompositeLayerTypeDescriptor.LayerWrapper;
                    if (parentObject != null && value != null)
                    {
                        parentObject.DeleteLayer(value);
                        LayerPropertiesExtension.ContentsView.Refresh(null);
                        LayerPropertiesExtension.ActiveView.PartialRefresh(
                            ESRI.ArcGIS.Carto.esriViewDrawPhase.esriViewGeography | ESRI.ArcGIS.Carto.esriViewDrawPhase.esriViewGeoSelection, null,
                            LayerPropertiesExtension.ActiveView.Extent);
                        LayerPropertiesExtension.IncreasePropertyStatistics(StringLookup.Decrypt("", 57593),
                            StatisticsPropertyType.RemoveLayerFromGroup);
                        _propertyGrid.Refresh();
                    }
                },
                LayerPropertiesResources.ResourceText190);
                valueUIItemList.Add(ui);
            }
        }

        /// <summary>
        /// Hides the grid and drops its objects without saving expanded state; the background label
        /// docked behind the grid shows through once the grid is hidden.
        /// </summary>
        public void Clean()
        {
            _propertyGrid.Visible = false;
            _propertyGrid.SelectedObject = null;
        }

        public object SelectedObject
        {
            get{return _propertyGrid.SelectedObject;}
        }

        /// <summary>
        /// Shows one object: saves expanded state, lets the old object drop its event
        /// subscriptions, swaps in the new object and restores expanded state by label path.
        /// </summary>
        public void SetSelectedObj(object propertySource)
        {
            // The state is saved only when a grid item is selected, which in practice means
            // objects are already shown.
            if (_propertyGrid.SelectedGridItem != null)
            {
                SaveGridItemExpandedState();
            } 

            // A null source hides the grid and returns early, so no state is restored.
            if (propertySource == null)
            {
                _propertyGrid.Visible = false;
                _propertyGrid.SelectedObject = null;
                return;
            }
            else
            {
                _propertyGrid.Visible = true;
                var o = _propertyGrid.SelectedObject;
                if (o != null)
                {
                    // Only the single current SelectedObject is asked to clean up here;
                    // SetSelectedObjs cleans every selected object.
                    var oo = o as ISubscriptionCleaner;
                    if (oo != null) oo.CleanEventSubscriptions();
                }
                _propertyGrid.SelectedObject = propertySource;
            }

            if (_propertyGrid.SelectedGridItem != null)
            {
                RestoreGridItemExpandedState();
            }
        }

        /// <summary>
        /// Multi-object version of SetSelectedObj: null entries are dropped, and an empty or
        /// all-null sequence hides the grid just as a null source does.
        /// </summary>
        public void SetSelectedObjs(IEnumerable<object> selectedObjects)
        {
            if (_propertyGrid.SelectedGridItem != null)
            {
                SaveGridItemExpandedState();
            }

            var arg = selectedObjects.Where(propertySource => propertySource != null).ToArray();
            if (arg.Length == 0)
            {
                _propertyGrid.Visible = false;
                _propertyGrid.SelectedObject = null;
            }
            else
            {
                _propertyGrid.Visible = true;
                // Each current object that implements ISubscriptionCleaner drops its subscriptions
                // before the grid lets go of it.
                foreach (var geoProperties in _propertyGrid.SelectedObjects.OfType<ISubscriptionCleaner>())
                {
                    geoProperties.CleanEventSubscriptions();
                }
                _propertyGrid.SelectedObjects = arg;
            }
            if (_propertyGrid.SelectedGridItem != null)
            {
                RestoreGridItemExpandedState();
            }
            // Refresh runs in both branches, including when the grid has just been hidden.
            _propertyGrid.Refresh();
        }

        /// <summary>
        /// The label shows through only while the grid is hidden.
        /// </summary>
        public void SetBackgroundText(string text)
        {
            _backgroundLabel.Text = text;
        }

        /// <summary>
        /// Setting SelectedObjects to its own value makes PropertyGrid re-read the properties and
        /// rebuild its items, which plain repainting does not do.
        /// </summary>
        public void RefreshPropertyGrid()
        {
            _propertyGrid.SelectedObjects = _propertyGrid.SelectedObjects;
        }

        public void CheckChanges()
        {
            // Rebuilds the grid only when at least one selected object implements IChangeTrackable
            // and reports changes, so objects without changes cost no rebuild.
            if(_propertyGrid.SelectedObjects.OfType<IChangeTrackable>().Any(x => x.HasChanges()))
                _propertyGrid.SelectedObjects = _propertyGrid.SelectedObjects;
        }

        /// <summary>
        /// Must run once before the toolbar is used: it takes the PropertyGrid's own ToolStrip,
        /// removes its built-in items and adds the filter box and the custom buttons.
        /// </summary>
        internal void OnCreate(ESRI.ArcGIS.Framework.IApplication application)
        {
            _application = application;
            // The ToolStrip is found by type among the grid's child controls; if there is none,
            // only its restyling is skipped and the items below are still added through
            // PropertyGridHelper.
            ToolStrip toolStrip = (from c in _propertyGrid.Controls.OfType<ToolStrip>() select c)
                .FirstOrDefault();
            if (toolStrip != null)
            {
                toolStrip.Stretch = true;
                toolStrip.Visible = false;
                toolStrip.Padding = new Padding(0, toolStrip.Padding.Top, toolStrip.Padding.Right, toolStrip.Padding.Bottom);
                toolStrip.Visible = true;
                // Clearing the items removes the grid's default sort and page buttons, so only the
                // items added below remain.
                toolStrip.Items.Clear();
                toolStrip.Margin = new Padding(0, toolStrip.Margin.Top, toolStrip.Margin.Right, toolStrip.Margin.Bottom);
                toolStrip.Renderer = new ToolStripVS2005Renderer();
                toolStrip.CanOverflow = true;
            }

            var filter = new FilterTextBox(500) {Width = 200, Height = 20, AutoSize = false, Margin = Padding.Empty};
            PropertyGridHelper.AddToolbarItem(_propertyGrid, filter);
            // Each button uses the colour of its bitmap's top-left pixel as the transparent
            // colour.
            PropertyGridHelper.AddToolbarItem(_propertyGrid, new ToolStripButton(String.Empty, Resources.Bitmap17,
                (sender, args) => _propertyGrid.ExpandAllGridItems())
            { Alignment = ToolStripItemAlignment.Right, ImageTransparentColor = Resources.Bitmap17.GetPixel(0, 0) });
            PropertyGridHelper.AddToolbarItem(_propertyGrid, new ToolStripSeparator() { Alignment = ToolStripItemAlignment.Right });
            PropertyGridHelper.AddToolbarItem(_propertyGrid, new ToolStripButton(String.Empty, Resources.Bitmap04,
                (sender, args) => _propertyGrid.CollapseAllGridItems())
            { Alignment = ToolStripItemAlignment.Right, ImageTransparentColor = Resources.Bitmap04.GetPixel(0, 0) });
            // The handler is attached only after the filter box is on the toolbar, and typing in
            // it ends up in filter_FilterChanged.
            filter.FilterChanged += new EventHandler(filter_FilterChanged);
            PropertyGridHelper.AddToolbarItem(_propertyGrid, new ToolStripButton(String.Empty, Resources.Bitmap23,
                (sender, args) =>
                {
                    // Refresh button: re-assigns the objects so the grid re-reads every property,
                    // then repaints.
                    _propertyGrid.SelectedObjects = _propertyGrid.SelectedObjects;
                    _propertyGrid.Refresh();
                }
                )
            { Alignment = ToolStripItemAlignment.Right, ImageTransparentColor = Resources.Bitmap23.GetPixel(0, 0) });
            PropertyGridHelper.AddToolbarItem(_propertyGrid, new ToolStripSeparator() { Alignment = ToolStripItemAlignment.Right });
            PropertyGridHelper.AddToolbarItem(_propertyGrid, new ToolStripButton(String.Empty, Resources.Bitmap31, CustomizeButtonClick)
                { Alignment = ToolStripItemAlignment.Right, ImageTransparentColor = Resources.Bitmap31.GetPixel(0, 0) });
            _backgroundLabel.Text = LayerPropertiesResources.ResourceText007;
        }

        /// <summary>
        /// Applies the filter text: counts the use in the statistics, stores the text in the static
        /// PowerFilterTypeConverter.Filter, and rebuilds the grid with expanded state saved and
        /// restored.
        /// </summary>
        private void filter_FilterChanged(object sender, EventArgs e)
        {
            FilterTextBox filterBox = sender as FilterTextBox;
            // Only a FilterTextBox sender has text to apply; any other sender is ignored.
            if (filterBox == null)
                return;
            StatisticsRegistry.IncrementValue(StringLookup.Decrypt("", 58332),
                StatisticsPropertyType.UseFilter, 1);
            StatisticsRegistry.ReleaseProperties(StringLookup.Decrypt("", 58332), false,
                new StatisticsPropertyType[0]);
            // Filter is static, so the text set here holds for every grid that uses this type
            // converter, not only this one.
            PowerFilterTypeConverter.Filter = filterBox.Text;
            if (_propertyGrid.SelectedGridItem != null)
            {
                SaveGridItemExpandedState();
            }
            // The rebuild is what makes the converter apply the new filter text to the displayed
            // properties.
            _propertyGrid.SelectedObjects = _propertyGrid.SelectedObjects;
            if (_propertyGrid.SelectedGridItem != null)
            {
                RestoreGridItemExpandedState();
            }
            // Focus goes back to the box so that typing can carry on after the grid rebuild.
            filterBox.Focus();
        }

        private void CustomizeButtonClick(object sender, EventArgs arg)
        {
            // The delegate is copied to a local so that a handler removed between the null check
            // and the call cannot cause a null call.
            EventHandler eventHandler = CustomizeBtnClicked;
            if(eventHandler != null)
                eventHandler(this, EventArgs.Empty);
        }

        private void ExpandAllHandler(object sender, EventArgs args)
        {
            _propertyGrid.ExpandAllGridItems();
        }

        private void CollapseAllHandler(object sender, EventArgs args)
        {
            _propertyGrid.CollapseAllGridItems();
        }

        private void RefreshHandler(object sender, EventArgs args)
        {
            _propertyGrid.SelectedObjects = _propertyGrid.SelectedObjects;
            _propertyGrid.Refresh();
        }

        /// <summary>
        /// Expands the whole tree starting at the root item found by
        /// PropertyGridExtensions.GetRootGridItem.
        /// </summary>
        private void ExpandGridAllItem()
        {
            GridItem gridItem = PropertyGridExtensions.GetRootGridItem(_propertyGrid);
            ExpandGridItem(gridItem);
        }

        /// <summary>
        /// Depth-first: children are handled before their parent is expanded, and items that cannot
        /// expand are skipped, though their children are still visited.
        /// </summary>
        private void ExpandGridItem(GridItem gridItem)
        {
            foreach (GridItem gridItem2 in gridItem.GridItems)
            {
                this.ExpandGridItem(gridItem2);
                if (!gridItem2.Expandable)
                {
                    continue;
                }
                gridItem2.Expanded = true;
            }
        }

        /// <summary>
        /// Stores the expanded flag of every labelled, expandable item under the root in
        /// _dictionary, overwriting earlier entries.
        /// </summary>
        private void SaveGridItemExpandedState()
        {
            GridItem gridItem = PropertyGridExtensions.GetRootGridItem(_propertyGrid);
            SaveGridItemExpandedState(gridItem, StringLookup.Decrypt("", 62321));
        }

        /// <summary>
        /// The key is the parent path plus a separator plus this item's label, and the root adds no
        /// label; for example, an item "Symbol" under category "Display" gets root + sep +
        /// "Display" + sep + "Symbol". Items with equal label paths share one entry.
        /// </summary>
        private void SaveGridItemExpandedState(GridItem gridItem, string roolLabel)
        {
            var s = roolLabel;
            if (gridItem.GridItemType != GridItemType.Root)
            {
                s = roolLabel + StringLookup.Decrypt("", 62845) + gridItem.Label;
            }
            // Items without a label or that cannot expand are not stored, but their children are
            // still walked with the extended path.
            if (!String.IsNullOrEmpty(gridItem.Label) &&
                gridItem.Expandable)
            {
                _dictionary[s] = gridItem.Expanded;
            }
            foreach (GridItem gridItem2 in gridItem.GridItems)
            {
                SaveGridItemExpandedState(gridItem2, s);
            }
        }

        /// <summary>
        /// Walks the rebuilt tree with the same key scheme as SaveGridItemExpandedState, so both
        /// must build paths the same way.
        /// </summary>
        private void RestoreGridItemExpandedState()
        {
            GridItem gridItem = PropertyGridExtensions.GetRootGridItem(_propertyGrid);
            RestoreGridItemExpandedState(gridItem, StringLookup.Decrypt("", 62321));
        }

        private void RestoreGridItemExpandedState(GridItem gridItem, string roolLabel)
        {
            var s = roolLabel;
            if (gridItem.GridItemType != GridItemType.Root)
            {
                s = roolLabel + StringLookup.Decrypt("", 62845) + gridItem.Label;
            }
            // Items with no saved entry keep whatever state the grid gave them, so new categories
            // appear in their default state.
            if (!String.IsNullOrEmpty(gridItem.Label) &&
                _dictionary.ContainsKey(s))
            {
                gridItem.Expanded = _dictionary[s];
            }
            foreach (GridItem gridItem2 in gridItem.GridItems)
            {
                RestoreGridItemExpandedState(gridItem2, s);
            }
        }

        /// <summary>
        /// Disposes the designer container when disposing is true; the base class then disposes the
        /// child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._backgroundLabel = new System.Windows.Forms.Label();
            this._propertyGrid = new System.Windows.Forms.PropertyGrid();
            this.SuspendLayout();
            // 
            // _propertyGrid
            // 
            this._propertyGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._propertyGrid.CategoryForeColor = Color.FromArgb(67, 78, 84);
            this._propertyGrid.HelpVisible = false;
            this._propertyGrid.Location = new System.Drawing.Point(0, 0);
            this._propertyGrid.Name = StringLookup.Decrypt("", 60924);
            this._propertyGrid.PropertySort = System.Windows.Forms.PropertySort.Categorized;
            this._propertyGrid.Size = new System.Drawing.Size(380, 800);
            this._propertyGrid.TabIndex = 1;
            this._propertyGrid.UseCompatibleTextRendering = true;
            // 
            // _backgroundLabel
            // 
            this._backgroundLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._backgroundLabel.Location = new System.Drawing.Point(0, 0);
            this._backgroundLabel.Name = StringLookup.Decrypt("", 57384);
            this._backgroundLabel.Size = new System.Drawing.Size(380, 800);
            this._backgroundLabel.TabIndex = 0;
            this._backgroundLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // LayerPropertiesDockableWindowControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._propertyGrid);
            this.Controls.Add(this._backgroundLabel);
            this.Name = StringLookup.Decrypt("", 58137);
            this.Size = new System.Drawing.Size(380, 800);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
