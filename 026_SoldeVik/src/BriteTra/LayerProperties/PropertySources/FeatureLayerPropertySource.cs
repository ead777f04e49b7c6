/*
 * Exposes an ArcGIS feature layer to a property grid as browsable, categorised properties, each
 * reading or writing the layer or one of its COM interfaces. SetSource assigns the layer and
 * clears several cached interface casts. Getters then resolve casts and wrapper objects lazily
 * with the ?? pattern and keep them until something clears them. Workspace events from the feature
 * class's workspace feed back in: selection changes rebuild the feature-count text, and creating,
 * renaming or deleting a relationship class that touches this layer's feature class drops the
 * cached relates wrapper. A data source change unsubscribes from the old workspace, drops
 * source-dependent caches and subscribes to the new workspace, while AcceptedByConfig hides
 * categories according to configuration flags.
 */
namespace BriteTra.LayerProperties.PropertySources
{
    using System;
    using System.Linq;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Globalization;
    using System.Drawing.Design;

    using ESRI.ArcGIS.Display;
    using ESRI.ArcGIS.Carto;
    using ESRI.ArcGIS.Geodatabase;

    using SoldeVik.Utils.Configurator;
    using SoldeVik.Utils.Configurator.Attributes;
    using SoldeVik.Utils.Configurator.Configs;
    using SoldeVik.Utils.AL;
    using SoldeVik.IxdaVan.Statistics.Abstractions;
    using SoldeVik.IxdaVan.Statistics;
    using SoldeVik.IxdaVan.Statistics.Services;
    using SoldeVik.Utils.Genereal;

    using BriteTra.LayerProperties.Properties;
    using BriteTra.LayerProperties.Properties.DataSource;
    using BriteTra.LayerProperties.TypeConverters;
    using BriteTra.LayerProperties.Attributes;
    using BriteTra.LayerProperties.TypeDescriptors;

    using SoldeVik.IxdaVan.Core;

    using BriteTra.LayerProperties.Interfaces;
    using SoldeVik.IxdaVan.UI.WinFormsControls.LayerDefinitionQuery;

using IxdaVan;


    /// <summary>
    /// Property-grid adapter for one IFeatureLayer; every property forwards to FeatureLayer or to a
    /// wrapper built from it, so FeatureLayer must be set through SetSource before any property is
    /// read.
    /// </summary>
    internal sealed class FeatureLayerPropertySource : ConfigurablePropertySource, ILayerDisplayName, IFeatureLayerHolder, ILayerPropertySource
    {
        #region Events

        /// <summary>
        /// Raised by the Name getter when it sees a name different from the cached one, and by the
        /// Name setter on every assignment.
        /// </summary>
        public event EventHandler<EventArgs> DisplayNameChanged;

        #endregion

        /// <summary>
        /// Backing fields for interface views of FeatureLayer, each filled on first access by an as
        /// cast; a null result is not cached, so a layer lacking the interface is cast again on
        /// each access.
        /// </summary>
        private ILayer _layer;
        
        private IDataLayer _dataLayer;
    
        private IAttributeTable _attributeTable;

        private IGeoFeatureLayer _geoFeatureLayer;

        private ILayerFields _layerFields;
    //FieldsInfoString

        private ILayerEffects _layerEffects;
    //Transparent

        private ILayerExtensions _layerExtensions;
        private IHotlinkContainer _hotlinkContainer;

        private IDisplayFilterManager _displayFilterManager;
    //Transparent

        private IFeatureLayerDefinition _featureLayerDefinition;
    //Expression

        private IGeoDataset _geoDataset;

        /// <summary>
        /// Event source of the workspace that owns the feature class; it stays cached so that
        /// unsubscribing reaches the same object the handlers were attached to.
        /// </summary>
        private IWorkspaceEvents_Event _workspaceEventsEvent;
    //DataSource 
        private string _name;
        /// <summary>
        /// Text shown by FeaturesCountString; it is only rebuilt by InitializeFeatureCountString,
        /// RecalculateFeatures and the selection-changed handler.
        /// </summary>
        private string _featuresCountString;


        private int _inputLayerSelectedFeatureCount;
        /// <summary>
        /// Zero here makes the selection-changed handler show "?" instead of a total; only
        /// RecalculateFeatures sets it.
        /// </summary>
        private int _inputLayerTotalFeatureCount;
        
        /// <summary>
        /// Lazily built wrappers for the complex properties; _extentFeatureClass, _joins and
        /// _relates are cleared when the data source changes so they are rebuilt against the new
        /// source.
        /// </summary>
        private ExtentProperty _extentFeatureClass;

        private DataSourceProperty _dataSource;

        private DisplayExpressionProperty _displayExpressionProperty;

        private HyperlinksProperty _hyperlinksProperty;

        private AnnotationClassBuilder _symbolClasses;
        private LabelClassCollection _labelClasses;
        private JoinsProperty _joins;
        private RelatesProperty _relates; 

        [Browsable(false)]
        public ILayer Layer
        {
            get
            {
                // ILayer is a base interface of IFeatureLayer, so this simply returns
                // FeatureLayer; SetSource clears it so a new layer is picked up.
                return _layer ?? (_layer = FeatureLayer);
            }
        }

        [PropertyFlag]
        [Browsable(false)]
        public IDataLayer DataLayer
        {
            get
            {
                return _dataLayer ?? (_dataLayer = FeatureLayer as IDataLayer);
            }
        }
        

        /// <summary>
        /// Gets the attribute table.
        /// </summary>
        private IAttributeTable AttributeTable
        {
            get
            {
                return _attributeTable ?? (_attributeTable = FeatureLayer as IAttributeTable);
            }
        }

        /// <summary>
        /// Gets the IGeoFeatureLayer interface.
        /// </summary>
        private IGeoFeatureLayer GeoFeatureLayer
        {
            get
            {
                return _geoFeatureLayer ?? (_geoFeatureLayer = FeatureLayer as IGeoFeatureLayer);
            }
        }
    
        /// <summary>
        /// Gets the ILayerFields interface.
        /// </summary>
        private ILayerFields LayerFields
        {
            get
            {
                return _layerFields ?? (_layerFields = FeatureLayer as ILayerFields);
            }
        }

        private ILayerEffects LayerEffects
        {
            get
            {
                return _layerEffects ?? (_layerEffects = FeatureLayer as ILayerEffects);
            }
        }

        private ILayerExtensions LayerExtensions
        {
            get
            {
                return _layerExtensions ?? (_layerExtensions = FeatureLayer as ILayerExtensions);
            }
        }

        private IHotlinkContainer HotlinkContainer
        {
            get
            {
                return _hotlinkContainer ?? (_hotlinkContainer = FeatureLayer as IHotlinkContainer);
            }
        }

        /// <summary>
        /// Gets the IDisplayFilterManager interface.
        /// </summary>
        private IDisplayFilterManager DisplayFilterManager
        {
            get
            {
                return _displayFilterManager ?? (_displayFilterManager = FeatureLayer as IDisplayFilterManager);
            }
        }

        /// <summary>
        /// Gets the feature layer definition.
        /// </summary>
        private IFeatureLayerDefinition FeatureLayerDefinition
        {
            get
            {
                return _featureLayerDefinition ?? (_featureLayerDefinition = FeatureLayer as IFeatureLayerDefinition);
            }
        }

        private IGeoDataset GeoDataset
        {
            get
            {
                // If FeatureClass is null the as cast yields null, which ExtentFeatureClass
                // handles by falling back to the layer's area of interest.
                return _geoDataset ?? (_geoDataset = FeatureLayer.FeatureClass as IGeoDataset);
            }
        }

        private IWorkspaceEvents_Event WorkspaceEventsEvent
        {
            get
            {
                // Only a feature class that is also an IDataset has a workspace to listen to;
                // otherwise this is null and the subscribe and unsubscribe methods do nothing.
                return _workspaceEventsEvent ?? (_workspaceEventsEvent = FeatureLayer.FeatureClass is IDataset ? ((IDataset)FeatureLayer.FeatureClass).Workspace as IWorkspaceEvents_Event : null);
            }
        }
        #region Source

        /// <summary>
        /// Gets or sets the feature layer source.
        /// </summary>
        [Browsable(false)]
        public IFeatureLayer FeatureLayer { get; private set; }

        #endregion

        /// <summary>
        /// Attaches the four workspace handlers; each is guarded separately, and after the first
        /// non-null read the getter returns the cached event source.
        /// </summary>
        private void SubscribeWorkspaceEvents()
        {
            if (WorkspaceEventsEvent != null)
            {
                WorkspaceEventsEvent.SelectionChanged += FeatureLayerPropertySource_FeatureLayerSelectionChanged;
            }

            if (WorkspaceEventsEvent != null)
            {
                WorkspaceEventsEvent.OnRenameDataset += FeatureLayerPropertySource_OnRenameDataset;
            }

            if (WorkspaceEventsEvent != null)
            {
                WorkspaceEventsEvent.OnDeleteDataset += FeatureLayerPropertySource_OnDeleteDataset;
            }

            if (WorkspaceEventsEvent != null)
            {
                WorkspaceEventsEvent.OnCreateDataset += FeatureLayerPropertySource_OnCreateDataset;
            }
        }

        /// <summary>
        /// Detaches the same four handlers from the cached event source; it must run before
        /// _workspaceEventsEvent is cleared, or the old workspace keeps calling into this object.
        /// </summary>
        private void UnSubscribeWorkspaceEvents()
        {
            if (WorkspaceEventsEvent != null)
            {
                WorkspaceEventsEvent.SelectionChanged -= FeatureLayerPropertySource_FeatureLayerSelectionChanged;
            }

            if (WorkspaceEventsEvent != null)
            {
                WorkspaceEventsEvent.OnCreateDataset -= FeatureLayerPropertySource_OnCreateDataset;
            }

            if (WorkspaceEventsEvent != null)
            {
                WorkspaceEventsEvent.OnDeleteDataset -= FeatureLayerPropertySource_OnDeleteDataset;
            }

            if (WorkspaceEventsEvent != null)
            {
                WorkspaceEventsEvent.OnRenameDataset -= FeatureLayerPropertySource_OnRenameDataset;
            }
        }
    
        private void FeatureLayerPropertySource_OnRenameDataset(IDataset dataset, string oldName,string newName)
        {
            CheckForChangesRelates(dataset);
        }

        private void FeatureLayerPropertySource_OnDeleteDataset(IDataset dataset)
        {
            CheckForChangesRelates(dataset);
        }

        private void FeatureLayerPropertySource_OnCreateDataset(IDataset dataset)
        {
            CheckForChangesRelates(dataset);
        }

        /// <summary>
        /// Drops the cached Relates wrapper only when the changed dataset is a relationship class
        /// whose origin or destination is this layer's feature class, compared by reference; any
        /// other dataset leaves it untouched.
        /// </summary>
        private void CheckForChangesRelates(IDataset dataset)
        {
            var relationshipClass = dataset as IRelationshipClass;
            if (relationshipClass == null)
                return;
            var featureClass = FeatureLayer.FeatureClass;

            if (featureClass == null)
                return;

            if (relationshipClass.OriginClass != FeatureLayer.FeatureClass && relationshipClass.DestinationClass != FeatureLayer.FeatureClass)
                return;
            // Clearing the field makes the next Relates read build a new RelatesProperty from the
            // current layer state.
            this._relates = null;
        }

        /// <summary>
        /// Handler for DataSourceProperty.Changed; the order matters: unsubscribe while the old
        /// workspace is still cached, clear the caches that depend on the old source, clear the
        /// workspace cache, then subscribe so the getter resolves the new workspace.
        /// </summary>
        private void _dataSource_Changed(object sender, EventArgs e)
        {
            UnSubscribeWorkspaceEvents();

            _extentFeatureClass = null;

            _joins = null;

            _relates = null;

            _workspaceEventsEvent = null;

            SubscribeWorkspaceEvents();
        }

        /// <summary>
        /// Workspace SelectionChanged handler: refreshes the selected count from the attribute
        /// table's selection set and rebuilds the count text, keeping the previous selected count
        /// if no table or selection set is available.
        /// </summary>
        private void FeatureLayerPropertySource_FeatureLayerSelectionChanged()
        {
            if ((AttributeTable != null))
            {
                ISelectionSet selSet = TableUtils.GetSelectionSet(AttributeTable);

                if (selSet != null)
                {
                    this._inputLayerSelectedFeatureCount = selSet.Count;
                }
            }

            // Formats the resource string with the total first and the selected count second; for
            // example, total 0 and selected 5 give "?" and 5, total 1200 gives the invariant
            // string "1200".
            this._featuresCountString = string.Format(
                LayerPropertiesResources.ResourceText041,
                this._inputLayerTotalFeatureCount > 0
                    ? this._inputLayerTotalFeatureCount.ToString(CultureInfo.InvariantCulture)
                    : "?",
                this._inputLayerSelectedFeatureCount);
        }
        
        #region Properties

        // Description for property Name.
        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "FeatureLayer_Name_DisplayName")]
        [Configurable]
        [PropertyTag]
        [MergableProperty(false)]
        [StatisticsProperty("General.Name", StatisticsPropertyType.Name)]
        [FeatureCategory(FeatureLayerCategory.General)]
        public string Name
        {
            // Compares the cached name with the layer's current name ignoring case; a case-only
            // difference returns the layer's spelling without raising DisplayNameChanged or
            // updating the cache, and a null cache on first read differs from any non-null name,
            // so the first read raises the event.
            get
            {
                var currentFeatureLayerName = FeatureLayer.Name;
                if (string.Equals(this._name, currentFeatureLayerName, StringComparison.CurrentCultureIgnoreCase))
                {
                    return currentFeatureLayerName;
                }

                this._name = currentFeatureLayerName;

                if (this.DisplayNameChanged != null)
                {
                    this.DisplayNameChanged(this, EventArgs.Empty);
                }

                return this._name;
            }
            // Writes straight to the layer and raises DisplayNameChanged on every assignment, even
            // when the value is unchanged.
            set
            {
                FeatureLayer.Name = value;
                if (this.DisplayNameChanged != null)
                {
                    this.DisplayNameChanged(this, EventArgs.Empty);
                }
            }
        }

        // Description for property Selectable.
        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "FeatureLayer_Selectable_DisplayName")]
        [FeatureCategory(FeatureLayerCategory.General)]
        [Configurable]
        [StatisticsProperty("General.Selectable", StatisticsPropertyType.Selectable)]
        [TypeConverter(typeof(BooleanTypeConverter))]
        public bool Selectable
        {
            // Forwards directly to the layer's Selectable flag; no caching or event.
            get
            {
                return this.FeatureLayer.Selectable;
            }
            set
            {
                this.FeatureLayer.Selectable = value;
            }
        }

        
        // Description for property MinimumScale.
        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "FeatureLayer_MinimumScale_DisplayName")]
        [FeatureCategory(FeatureLayerCategory.General)]
        [Configurable]
        [ChangeTrigger]
        [TypeConverter(typeof(ScaleConverter))]
        [Editor(typeof(ScaleEditor), typeof(UITypeEditor))]
        [StatisticsProperty("General.Minimum Scale", StatisticsPropertyType.MinimumScale)]
        public double MinimumScale
        {
            // Forwards to the layer's MinimumScale; ScaleConverter and ScaleEditor handle the text
            // form and editing in the grid.
            get
            {
                return this.FeatureLayer.MinimumScale;
            }
            set
            {
                this.FeatureLayer.MinimumScale = value;
            }
        }

        // Description for property MaximumScale.
        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "FeatureLayer_MaximumScale_DisplayName")]
        [FeatureCategory(FeatureLayerCategory.General)]
        [Configurable]
        [ChangeTrigger]
        [TypeConverter(typeof(ScaleConverter))]
        [Editor(typeof(ScaleEditor), typeof(UITypeEditor))]
        [StatisticsProperty("General.Maximum Scale", StatisticsPropertyType.MaximumScale)]
        public double MaximumScale
        {
            // Forwards to the layer's MaximumScale, shown and edited the same way as MinimumScale.
            get
            {
                return this.FeatureLayer.MaximumScale;
            }
            set
            {
                this.FeatureLayer.MaximumScale = value;
            }
        }

        #endregion
        #region Categories. [(General) FeaturesCount]

        // Description for property FeaturesCountString
        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "FeatureLayer_FeaturesCount_DisplayName")]
        [FeatureCategory(FeatureLayerCategory.General)]
        [MemberTag]
        [MergableProperty(false)]
        public string FeaturesCountString
        {
            // Returns the stored text as built by the last count update; it is null until one of
            // the three count methods has run.
            get
            {
                return _featuresCountString;
            }
        }
        /// <summary>
        /// Builds the initial count text without counting features: the total is always shown as
        /// "?", and only the selected count is taken from the current selection set.
        /// </summary>
        private void InitializeFeatureCountString()
        {
            if (AttributeTable != null)
            {
                var selSet = TableUtils.GetSelectionSet(AttributeTable);

                if (selSet != null)
                {
                    _inputLayerSelectedFeatureCount = selSet.Count;
                }
            }

            _featuresCountString = string.Format(LayerPropertiesResources.ResourceText041, "?",
                _inputLayerSelectedFeatureCount);
        }

        /// <summary>
        /// Counts both selected and total features through LayerUtils, which writes straight into
        /// the two count fields; with no feature class the previous counts are kept.
        /// </summary>
        [MemberTag]
        public void RecalculateFeatures()
        {
            if (FeatureLayer.FeatureClass != null)
            {
                LayerUtils.CountLayerFeatures(FeatureLayer, out _inputLayerSelectedFeatureCount, out _inputLayerTotalFeatureCount);
            }

            // Unlike the selection-changed handler, this formats the total as a plain number, so a
            // total of 0 shows as 0 rather than "?".
            _featuresCountString = String.Format(LayerPropertiesResources.ResourceText041, this._inputLayerTotalFeatureCount,
                this._inputLayerSelectedFeatureCount);
        }

        #endregion
        #region Categories. [(General) FieldsInfo]

        // Description for property FieldsInfo.
        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "FeatureLayer_FieldsCount_DisplayName")]
        [FeatureCategory(FeatureLayerCategory.General)]
        [MergableProperty(false)]
        public string FieldsInfoString
        {
            get
            {
                // FieldCount covers all fields of the layer, and the lambda below reads FieldInfo
                // by index over the range 0 to FieldCount - 1.
                int fieldCount = LayerFields.FieldCount;
                int visibleFieldCount = Enumerable.Range(0, fieldCount).Count(x => !LayerFields.FieldInfo[x].Visible);
                // The resource string receives the total field count first and the lambda's count
                // second.
                return string.Format(LayerPropertiesResources.ResourceText044, fieldCount, visibleFieldCount);
            }
        }

        #endregion
        #region Categories. [(Source) Extent]

        /// <summary>
        /// Extent
        /// </summary>
        [TypeConverter(typeof(PowerFilterTypeConverter))]
        [FeatureCategory(FeatureLayerCategory.Source)]
        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "FeatureLayer_Extent_DisplayName")]
        [MergableProperty(false)]
        public ExtentProperty ExtentFeatureClass
        {
            // Built once from the feature class extent, or from the layer's area of interest when
            // the feature class is not an IGeoDataset; _dataSource_Changed clears it so a new
            // source gets a new extent.
            get
            {
                return _extentFeatureClass ?? (_extentFeatureClass = new ExtentProperty(GeoDataset != null ? GeoDataset.Extent : FeatureLayer.AreaOfInterest));
            }
        }
        #endregion
        #region Categories. [(Source) DataSource]

        
        // Description for property DataSource.
        [FeatureCategory(FeatureLayerCategory.Source)]
        [Configurable]
        [Editor(typeof(DataSourceEditor), typeof(UITypeEditor))]
        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "FeatureLayer_DataSource_DisplayName")]
        [MergableProperty(false)]
        [TypeConverter(typeof(PowerFilterTypeConverter))]
        [StatisticsProperty("Source.Data Source", StatisticsPropertyType.DataSource)]
        public DataSourceProperty DataSource
        {
            // The Changed handler is attached only when the getter creates the wrapper, so it
            // fires once per wrapper instance; SetSource clears the field so the next read wraps
            // the new layer's DataLayer.
            get
            {
                if (_dataSource == null)
                {
                    _dataSource = new DataSourceProperty(DataLayer, true, true);
                    _dataSource.Changed += _dataSource_Changed;
                }

                return _dataSource;
            }
            // Stores the given instance as is; the Changed handler is attached only to instances
            // created by the getter.
            set
            {
                _dataSource = value;
            }
        }

        #endregion
        #region Categories. [(Display) ScaleSymbols]
        
        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "FeatureLayer_ScaleSymbols_DisplayName")]
        [FeatureCategory(FeatureLayerCategory.Display)]
        [TypeConverter(typeof(BooleanTypeConverter))]
        [StatisticsProperty("Display.Scale Symbols", StatisticsPropertyType.ScaleSymbols)]
        [DrawPhase(Phase = esriViewDrawPhase.esriViewBackground | esriViewDrawPhase.esriViewGraphics)]
        public bool ScaleSymbols
        {
            // Forwards to the layer's ScaleSymbols; the DrawPhase attribute names the view phases
            // tied to this change.
            get
            {
                return this.FeatureLayer.ScaleSymbols;
            }
            set
            {
                this.FeatureLayer.ScaleSymbols = value;
            }
        }
        #endregion
        #region Categories. [(Display)Transparent]

        /// <summary>
        /// Transparent
        /// </summary>
        // Description for property Transparency.
        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "FeatureLayer_Transparent_DisplayName")]
        [Editor(typeof(TrackBarEditor), typeof(UITypeEditor))]
        [FeatureCategory(FeatureLayerCategory.Display)]
        [ChangeTrigger]
        [StatisticsProperty("Display.Transparent", StatisticsPropertyType.Transparent)]
        [MinMax(0, 100, 1)]
        [TypeConverter(typeof(ShortRangeConverter))]
        public short Transparent
        {
            // Reads the layer's transparency percentage from ILayerEffects; the grid limits edits
            // to 0 to 100 in steps of 1.
            get
            {
                return LayerEffects.Transparency;
            }
            // Stores the percentage on the layer and, when the layer supports display filters,
            // also installs a transparency filter on the 0 to 255 opacity scale, so 0 percent maps
            // to 255 and 100 to 0.
            set
            {
                this.LayerEffects.Transparency = value;
                if (this.DisplayFilterManager != null)
                {
                    // Convert.ToInt16 rounds the double, so 40 percent gives 255 - 102 = 153 and
                    // 33 percent gives 255 - 84.15 = 170.85, rounded to 171.
                    this.DisplayFilterManager.DisplayFilter = new TransparencyDisplayFilterClass
                    {
                        Transparency = Convert.ToInt16(255 - value * 2.55)
                    };
                }
            }
        }
        #endregion
        #region Categories. [(Display) DisplayExpression]
        // Description for property DisplayExpression.
        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "FeatureLayer_DisplayExpression_DisplayName")]
        [FeatureCategory(FeatureLayerCategory.Display)]
        [MergableProperty(true)]
        [TypeConverter(typeof(PowerFilterTypeConverter))]
        public DisplayExpressionProperty DisplayExpression
        {
            // Created once for the current FeatureLayer and kept for the life of this object.
            get { return _displayExpressionProperty ?? (_displayExpressionProperty = new DisplayExpressionProperty(this.FeatureLayer)); }
        }

        #endregion
        #region Categories. [(Display) Hyperlinks]

        // Description for property Hyperlinks.
        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "FeatureLayer_Hyperlinks_DisplayName")]
        [FeatureCategory(FeatureLayerCategory.Display)]
        [MergableProperty(false)]
        [TypeConverter(typeof(HyperlinksTypeConverter))]
        public HyperlinksProperty Hyperlinks
        {
            get
            {
                // Wraps the layer's IHotlinkContainer view; the wrapper is created once and kept.
                return _hyperlinksProperty ?? (_hyperlinksProperty = new HyperlinksProperty(HotlinkContainer));
            }
        }

        #endregion
        #region Categories. [(DefinitionQuery) Expression]

        // Description for property Expression.
        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "FeatureLayer_DefinitionExpression_DisplayName")]
        [FeatureCategory(FeatureLayerCategory.DefinitionQuery)]
        [StatisticsProperty("Definition Query.Expression", StatisticsPropertyType.DefinitionQuery)]
        [ChangeTrigger]
        [MergableProperty(false)]
        [TypeConverter(typeof(NonExclusiveTypeConverter))]
        [Editor(typeof(DefinitionQueryEditor), typeof(UITypeEditor))]
        public string Expression
        {
            // DebuggerHidden keeps the debugger from stepping into this getter.
            [DebuggerHidden]
            get
            {
                // Reads and writes the layer's definition query through IFeatureLayerDefinition;
                // the DefinitionQueryEditor edits the same string.
                return FeatureLayerDefinition.DefinitionExpression;
            }
            set
            {
                FeatureLayerDefinition.DefinitionExpression = value;
            }
        }

        #endregion

        #region Categories. [(Labels) DisplayAnnotation]]

        // Description for property DisplayAnnotation.
        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "FeatureLayer_DisplayAnnotation_DisplayName")]
        [FeatureCategory(FeatureLayerCategory.Labels)]
        [TypeConverter(typeof(BooleanTypeConverter))]
        [StatisticsProperty("Labels.Display Annotation", StatisticsPropertyType.DisplayAnnotation)]
        [DrawPhase(Phase = esriViewDrawPhase.esriViewBackground | esriViewDrawPhase.esriViewGraphics)]
        public bool DisplayAnnotation
        {
            // Forwards to the IGeoFeatureLayer view of the layer to turn annotation display on or
            // off.
            get
            {
                return GeoFeatureLayer.DisplayAnnotation;
            }
            set
            {
                GeoFeatureLayer.DisplayAnnotation = value;
            }
        }
        // Description for property SymbleClasses.
        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "FeatureLayer_UseSymbolClasses_DisplayName")]
        [FeatureCategory(FeatureLayerCategory.Labels)]
        [MergableProperty(false)]
        [Editor(typeof(ConfirmSymbolLevelsEditor), typeof(UITypeEditor))]
        public AnnotationClassBuilder SymbolClasses
        {
            get
            {
                // Built once over the IGeoFeatureLayer view and kept; ConfirmSymbolLevelsEditor
                // edits it in the grid.
                return _symbolClasses ?? (_symbolClasses = new AnnotationClassBuilder(GeoFeatureLayer));
            }
        }

        #region Categories. [(Labels) LabelClasses]

        // Description for property LabelClasses.
        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "LabelClass_Collecion_DisplayName")]
        [FeatureCategory(FeatureLayerCategory.Labels)]
        [Editor(typeof(LabelClassEditor), typeof(UITypeEditor))]
        [MergableProperty(false)]
        [TypeConverter(typeof(PowerFilterTypeConverter))]
        public LabelClassCollection LabelClasses
        {
            // Label classes are read through the IGeoFeatureLayer view; the collection is created
            // on first access and kept.
            get { return _labelClasses ?? (_labelClasses = new LabelClassCollection(GeoFeatureLayer)); }
        }

        #endregion
        #endregion


        #region Categories. [(JoinsRelates) Joins]

        // Description for property Joins.
        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "FeatureLayer_Joins_DisplayName")]
        [Editor(typeof(JoinsEditor), typeof(UITypeEditor))]
        [FeatureCategory(FeatureLayerCategory.JoinsRelates)]
        [MemberFlag]
        [MergableProperty(false)]
        [TypeConverter(typeof(PowerFilterTypeConverter))]
        public JoinsProperty Joins
        {
            // Rebuilt after _dataSource_Changed clears it, so joins always reflect the current
            // data source.
            get { return _joins ?? (_joins = new JoinsProperty(FeatureLayer)); }
        }

        #endregion

        #region Categories. [(JoinsRelates) Relates]

        // Description for property Relates.
        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "FeatureLayer_Relates_DisplayName")]
        [Editor(typeof(RelateEditor), typeof(UITypeEditor))]
        [FeatureCategory(FeatureLayerCategory.JoinsRelates)]
        [MemberHint]
        [MergableProperty(false)]
        [TypeConverter(typeof(PowerFilterTypeConverter))]
        public RelatesProperty Relates
        {
            // Rebuilt on the next read after a data source change or after CheckForChangesRelates
            // clears it for a relationship class touching this feature class.
            get { return _relates ?? (_relates = new RelatesProperty(FeatureLayer)); }
        }

        #endregion

        /// <summary>
        /// Strips the unprintable marker character from both ends of the category, then compares
        /// the result with each category title ignoring case and returns that category's
        /// configuration flag; any title that matches none of the six stays visible.
        /// </summary>
        protected override bool AcceptedByConfig(string category)
        {
            var tmp = category.Trim(LayerPropertiesExtension.UnprintableCharacter);
            if (tmp.Equals(LayerCategoryExtensions.GetTitle(FeatureLayerCategory.General), StringComparison.CurrentCultureIgnoreCase))
                return Configs.Instance.LayerProperties.FeatureLayer.General;
            if (tmp.Equals(LayerCategoryExtensions.GetTitle(FeatureLayerCategory.Source), StringComparison.CurrentCultureIgnoreCase))
                return Configs.Instance.LayerProperties.FeatureLayer.Source;
            if (tmp.Equals(LayerCategoryExtensions.GetTitle(FeatureLayerCategory.Display), StringComparison.CurrentCultureIgnoreCase))
                return Configs.Instance.LayerProperties.FeatureLayer.Display;
            if (tmp.Equals(LayerCategoryExtensions.GetTitle(FeatureLayerCategory.DefinitionQuery), StringComparison.CurrentCultureIgnoreCase))
                return Configs.Instance.LayerProperties.FeatureLayer.DefinitionQuery;
            if (tmp.Equals(LayerCategoryExtensions.GetTitle(FeatureLayerCategory.Labels), StringComparison.CurrentCultureIgnoreCase))
                return Configs.Instance.LayerProperties.FeatureLayer.Labels;
            if (tmp.Equals(LayerCategoryExtensions.GetTitle(FeatureLayerCategory.JoinsRelates), StringComparison.CurrentCultureIgnoreCase))
                return Configs.Instance.LayerProperties.FeatureLayer.JoinsRelates;
            return true;
        }


        /// <summary>
        /// Switches this object to another layer; FeatureLayer is set here and the listed caches
        /// are cleared so their getters cast the new layer on next access.
        /// </summary>
        public void SetSource(IFeatureLayer featureLayer)
        {
            _layer = null;

            _dataLayer = null;

            FeatureLayer = featureLayer;

            _layerFields = null;

            _layerEffects = null;

            _layerExtensions = null;

            _featureLayerDefinition = null;
          
            // Clearing the field makes the DataSource getter build a new wrapper for the new layer
            // and attach its Changed handler.
            _dataSource = null;
        
        }

        /// <summary>
        /// Goes through the Name getter, so calling ToString can raise DisplayNameChanged when the
        /// layer name has changed.
        /// </summary>
        public override string ToString()
        {
            return Name ?? string.Empty;
        }
    }
}
