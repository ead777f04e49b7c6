/*
 * Presents a raster layer's settings as an object for a property grid, with attributes on each
 * property that set its category, localized label, editor, converter and statistics tracking. Most
 * properties read and write straight through to the layer, its ILayerEffects or its renderer.
 * Source wrappers for coordinate system, band statistics and raster information are built on first
 * read and cached; when the data source wrapper raises Changed, those caches are cleared so the
 * next read rebuilds them from the new source. AcceptedByConfig hides whole categories according
 * to configuration, and GetPropertiesInternal makes the Display category read-only while the layer
 * fails LayerChecker validation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.DataSourcesRaster;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Utils;
using SoldeVik.Utils.Configurator.Attributes;
using SoldeVik.Utils.Configurator.Configs;
using SoldeVik.IxdaVan.Statistics;
using BriteTra.LayerProperties.Attributes;
using BriteTra.LayerProperties.Interfaces;
using BriteTra.LayerProperties.Properties;
using BriteTra.LayerProperties.Properties.CoordinateSystem;
using BriteTra.LayerProperties.Properties.DataSource;
using BriteTra.LayerProperties.TypeConverters;
using BriteTra.LayerProperties.TypeDescriptors;
using IxdaVan;
using LayerChecker = SoldeVik.Utils.AL.LayerChecker;

namespace BriteTra.LayerProperties.PropertySources
{
    using System.Diagnostics;

    /// <summary>
    /// Property-grid source for one raster layer; implements ILayerDisplayName by raising
    /// DisplayNameChanged whenever the Name property sees or sets a new name.
    /// </summary>
    internal sealed class RasterLayerPropertySource : ConfigurablePropertySource, ILayerDisplayName
    {
        /// <summary>
        ///     Raised when the value of the <see cref="Name" /> property has changed.
        /// </summary>
        public event EventHandler<EventArgs> DisplayNameChanged;

        /// <summary>
        /// The layer is stored without a null check; most getters below dereference it directly.
        /// </summary>
        public RasterLayerPropertySource(IRasterLayer layer)
        {
            RasterLayer = layer;
        }

        [Browsable(false)]
        public IRasterLayer RasterLayer { get; private set; }

        /// <summary>
        /// Casts the layer to ILayerEffects on first use and caches it; a null result is not
        /// cached, so the cast is retried on every read. Contrast, Brightness, Transparent and
        /// AllowInteractiveDisplay all go through this property.
        /// </summary>
        private ILayerEffects LayerEffects
        {
            get
            {
                if ((_layerEffects == null))
                    _layerEffects = RasterLayer as ILayerEffects;
                return _layerEffects;
            }
        }

        /// <summary>
        /// Same lazy cast as LayerEffects, for the display filter interface; Transparent checks the
        /// result for null before using it, so layers without it still accept transparency changes.
        /// </summary>
        private IDisplayFilterManager DisplayFilterManager
        {
            get
            {
                if ((_displayFilterManager == null))
                    _displayFilterManager = RasterLayer as IDisplayFilterManager;
                return _displayFilterManager;
            }
        }

        #region Overrides

        [StatisticsProperty("General.Name", StatisticsPropertyType.Name)]
        [FeatureCategory(FeatureLayerCategory.General)]
        [MergableProperty(false)]
        [DisplayNameLocalizable(typeof (LayerPropertiesResources), "FeatureLayer_Name_DisplayName")]
        [Configurable]
        public string Name
        {
            // Detects renames done outside this object: the cached _name is compared with the
            // layer's current name, and only a difference other than letter case updates the cache
            // and raises DisplayNameChanged. On the first read _name is null, so the event fires
            // once for any non-null name. Example: cache "Roads", layer "roads" returns "roads"
            // with no event.
            get
            {
                string layerName = RasterLayer.Name;
                if (!string.Equals(_name, layerName, StringComparison.CurrentCultureIgnoreCase))
                {
                    _name = layerName;
                    if (DisplayNameChanged != null)
                        DisplayNameChanged(this, EventArgs.Empty);
                }
                return layerName;
            }
            // Raises DisplayNameChanged on every assignment, even when the name is unchanged.
            // _name is not updated here, so if the cache held "A" and "B" is set, the next read
            // also finds a difference and raises the event a second time.
            set
            {
                RasterLayer.Name = value;
                if (DisplayNameChanged != null)
                    DisplayNameChanged(this, EventArgs.Empty);
            }
        }

        [FeatureCategory(FeatureLayerCategory.General)]
        [DisplayNameLocalizable(typeof (LayerPropertiesResources), "FeatureLayer_MinimumScale_DisplayName")]
        [Editor(typeof (ScaleEditor), typeof (UITypeEditor))]
        [TypeConverter(typeof (ScaleConverter))]
        [StatisticsProperty("General.Minimum Scale", StatisticsPropertyType.MinimumScale)]
        [Configurable]
        [ChangeTrigger]
        public double MinimumScale
        {
            get { return RasterLayer.MinimumScale; }
            set { RasterLayer.MinimumScale = value; }
        }

        [FeatureCategory(FeatureLayerCategory.General)]
        [DisplayNameLocalizable(typeof (LayerPropertiesResources), "FeatureLayer_MaximumScale_DisplayName")]
        [Editor(typeof (ScaleEditor), typeof (UITypeEditor))]
        [TypeConverter(typeof (ScaleConverter))]
        [StatisticsProperty("General.Maximum Scale", StatisticsPropertyType.MaximumScale)]
        [Configurable]
        [ChangeTrigger]
        public double MaximumScale
        {
            get { return RasterLayer.MaximumScale; }
            set { RasterLayer.MaximumScale = value; }
        }

        [FeatureCategory(FeatureLayerCategory.Source)]
        [DisplayNameLocalizable(typeof (LayerPropertiesResources), "RasterLayer_RasterInformation_DisplayName")]
        [MergableProperty(false)]
        public RasterInformationProperty RasterInformation
        {
            // Built once from the layer's current raster and kept until _dataSource_Changed clears
            // it, so a new data source yields a fresh wrapper on the next read.
            get
            {
                if ((_rasterInformationProperty == null))
                    _rasterInformationProperty = new RasterInformationProperty(RasterLayer.Raster);
                return _rasterInformationProperty;
            }
        }

        [FeatureCategory(FeatureLayerCategory.Source)]
        [MergableProperty(false)]
        [DisplayNameLocalizable(typeof (LayerPropertiesResources), "FeatureLayer_Extent_DisplayName")]
        [TypeConverter(typeof (PowerFilterTypeConverter))]
        public ExtentProperty Extent
        {
            // A new wrapper is made on every read and never cached, so it always reflects the
            // layer's current area of interest and needs no reset on a source change.
            get { return new ExtentProperty(RasterLayer.AreaOfInterest); }
        }

        [FeatureCategory(FeatureLayerCategory.Source)]
        [MergableProperty(false)]
        [DisplayNameLocalizable(typeof (LayerPropertiesResources), "SpatialReference_DisplayName")]
        public BaseCoordinateSystemProperty CoordinateSystem
        {
            // Uses a hard cast to IGeoDataset, so a layer without that interface throws
            // InvalidCastException here. The result is cached and cleared by _dataSource_Changed.
            get
            {
                if ((_coordinateSystem == null))
                    _coordinateSystem = SpatialReferenceExtensions.ToCoordinateSystemProperty(((IGeoDataset) RasterLayer).SpatialReference);
                return _coordinateSystem;
            }
        }

        [FeatureCategory(FeatureLayerCategory.Source)]
        [MergableProperty(false)]
        [DisplayNameLocalizable(typeof (LayerPropertiesResources), "RasterLayer_BandStatistics_DisplayName")]
        [TypeConverter(typeof (PowerFilterTypeConverter))]
        public RasterBandCollectionProperty Statistics
        {
            // The raster is hard-cast to IRasterBandCollection; the wrapper is cached and cleared
            // by _dataSource_Changed.
            get
            {
                if ((_statistics == null))
                    _statistics = new RasterBandCollectionProperty((IRasterBandCollection) RasterLayer.Raster);
                return _statistics;
            }
        }

        /// <summary>
        /// Resolves the workspace event source through raster, IRaster2, raster dataset and
        /// IDataset in that order. If the layer is invalid or any cast yields null, null is
        /// returned and nothing is cached, so the lookup is tried again on the next read.
        /// </summary>
        private IWorkspaceEvents_Event WorkspaceEventsEvent
        {
            get
            {
                if ((_workspaceEventsEvent == null))
                {
                    if (LayerChecker.IsLayerValid(RasterLayer, true))
                    {
                        var raster2 = RasterLayer.Raster as IRaster2;
                        if ((raster2 == null))
                            return null;
                        var dataset = raster2.RasterDataset as IDataset;
                        if ((dataset == null))
                            return null;
                        _workspaceEventsEvent = dataset.Workspace as IWorkspaceEvents_Event;
                    }
                }
                return _workspaceEventsEvent;
            }
        }

        [Browsable(false)]
        [PropertyFlag]
        public IDataLayer DataLayer
        {
            // Lazy cached cast, hidden from the grid; DataSource builds its wrapper from this
            // value.
            get
            {
                if ((_dataLayer == null))
                    _dataLayer = RasterLayer as IDataLayer;
                return _dataLayer;
            }
        }

        [Configurable]
        [FeatureCategory(FeatureLayerCategory.Source)]
        [DisplayNameLocalizable(typeof (LayerPropertiesResources), "FeatureLayer_DataSource_DisplayName")]
        [Editor(typeof (DataSourceEditor), typeof (UITypeEditor))]
        [TypeConverter(typeof (PowerFilterTypeConverter))]
        [StatisticsProperty("Source.Data Source", StatisticsPropertyType.DataSource)]
        [MergableProperty(false)]
        public DataSourceProperty DataSource
        {
            // The wrapper is created on first read and _dataSource_Changed is subscribed exactly
            // once, in that creation branch. The setter stores the given wrapper as is and makes
            // no subscription.
            get
            {
                if ((_dataSource == null))
                {
                    _dataSource = new DataSourceProperty(DataLayer, true, false);
                    _dataSource.Changed += _dataSource_Changed;
                }
                return _dataSource;
            }
            set { _dataSource = value; }
        }

        #endregion

        /// <summary>
        /// Clears the three cached source wrappers so their getters rebuild them against the new
        /// data source. The extent properties build a new wrapper on each read and need no reset
        /// here.
        /// </summary>
        private void _dataSource_Changed(object sender, EventArgs e)
        {
            _coordinateSystem = null;
            _statistics = null;
            _rasterInformationProperty = null;
        }

        #region RasterLayer category

        #region Extent

        [DisplayNameLocalizable(typeof (LayerPropertiesResources), "RasterLayer_GeographicExtent_DisplayName")]
        [RasterCategory(RasterLayerCategory.Extent)]
        [MergableProperty(false)]
        [TypeConverter(typeof (PowerFilterTypeConverter))]
        public ExtentProperty GeographicExtent
        {
            get
            {
                // When the layer fails validation, null is passed instead of reading
                // VisibleExtent, so the grid shows an empty extent for an invalid layer.
                return new ExtentProperty(LayerChecker.IsLayerValid(RasterLayer, true)
                                              ? RasterLayer.VisibleExtent
                                              : null);
            }
        }

        [DisplayNameLocalizable(typeof (LayerPropertiesResources), "RasterLayer_LayerExtent_DisplayName")]
        [RasterCategory(RasterLayerCategory.Extent)]
        [MergableProperty(false)]
        [TypeConverter(typeof (PowerFilterTypeConverter))]
        public ExtentProperty LayerExtent
        {
            get { return new ExtentProperty(RasterLayer.AreaOfInterest); }
        }

        [DisplayNameLocalizable(typeof (LayerPropertiesResources), "RasterLayer_FrameExtent_DisplayName")]
        [RasterCategory(RasterLayerCategory.Extent)]
        [MergableProperty(false)]
        [TypeConverter(typeof (PowerFilterTypeConverter))]
        public ExtentProperty FrameExtent
        {
            // Goes through GetframeExtent so a layer whose data frame extent cannot be read still
            // shows an extent.
            get { return new ExtentProperty(GetframeExtent()); }
        }

        /// <summary>
        /// Returns the layer's data frame extent; if reading it throws any exception, the active
        /// view's extent is returned instead. DebuggerHidden keeps the debugger from stepping into
        /// this method.
        /// </summary>
        [DebuggerHidden]
        private IEnvelope GetframeExtent()
        {
            IEnvelope envelope = null;
            try
            {
                envelope = RasterLayer.DataFrameExtent;
            }
            catch (Exception)
            {
                return LayerPropertiesExtension.ActiveView.Extent;
            }
            return envelope;
        }

        #endregion

        #region Display

        #region Category

        [DisplayNameLocalizable(typeof (LayerPropertiesResources), "DisplayExpression_ShowMapTips_DisplayName")]
        [FeatureCategory(FeatureLayerCategory.Display)]
        [TypeConverter(typeof (BooleanTypeConverter))]
        [StatisticsProperty("Display.Show Map Tips", StatisticsPropertyType.ShowMapTips)]
        public bool ShowTips
        {
            get { return RasterLayer.ShowTips; }
            set { RasterLayer.ShowTips = value; }
        }

        [DisplayNameLocalizable(typeof (LayerPropertiesResources), "RasterLayer_ShowResolution_DisplayName")]
        [FeatureCategory(FeatureLayerCategory.Display)]
        [Configurable]
        [DrawPhase(Phase = ESRI.ArcGIS.Carto.esriViewDrawPhase.esriViewBackground)]
        [TypeConverter(typeof (BooleanTypeConverter))]
        [StatisticsProperty("Display.Show Resolution", StatisticsPropertyType.ShowResolution)]
        public bool ShowResolution
        {
            get { return RasterLayer.ShowResolution; }
            set { RasterLayer.ShowResolution = value; }
        }

        [DisplayNameLocalizable(typeof (LayerPropertiesResources), "RasterLayer_AllowInteractiveDisplay_DisplayName")]
        [FeatureCategory(FeatureLayerCategory.Display)]
        [TypeConverter(typeof (BooleanTypeConverter))]
        [StatisticsProperty("Display.Allow Interactive Display", StatisticsPropertyType.AllowInteractiveDisplay)]
        public bool AllowInteractiveDisplay
        {
            // Stored on the layer's effects interface rather than on the layer itself.
            get { return LayerEffects.SupportsInteractive; }
            set { LayerEffects.SupportsInteractive = value; }
        }

        #endregion

        [Browsable(false)]
        public IRasterRenderer RasterRenderer
        {
            get { return RasterLayer.Renderer; }
        }

        [DisplayNameLocalizable(typeof (LayerPropertiesResources), "RasterLayer_ResampleType_DisplayName")]
        [FeatureCategory(FeatureLayerCategory.Display)]
        [TypeConverter(typeof (DisplayNameEnumConverter))]
        [StatisticsProperty("Display.Resampling Type", StatisticsPropertyType.ResamplingType)]
        public ResamplingType2 ResamplingType
        {
            // Read through RasterRenderer each time, so a renderer replaced on the layer is picked
            // up at once.
            get { return RasterRenderer.ResamplingType; }
            set { RasterRenderer.ResamplingType = value; }
        }

        [DisplayNameLocalizable(typeof (LayerPropertiesResources), "RasterLayer_Contrast_DisplayName")]
        [FeatureCategory(FeatureLayerCategory.Display)]
        [Editor(typeof (TrackBarEditor), typeof (UITypeEditor))]
        [TypeConverter(typeof (ShortRangeConverter))]
        [MinMax(-100, 100, 1)]
        [DrawPhase(Phase = ESRI.ArcGIS.Carto.esriViewDrawPhase.esriViewBackground)]
        [StatisticsProperty("Display.Contrast", StatisticsPropertyType.Contrast)]
        public short Contrast
        {
            // The grid editor limits input to -100..100 in steps of 1 through MinMax; the value is
            // written to LayerEffects unchanged.
            get { return LayerEffects.Contrast; }
            set { LayerEffects.Contrast = value; }
        }

        [DisplayNameLocalizable(typeof (LayerPropertiesResources), "RasterLayer_Brightness_DisplayName")]
        [FeatureCategory(FeatureLayerCategory.Display)]
        [Editor(typeof (TrackBarEditor), typeof (UITypeEditor))]
        [TypeConverter(typeof (ShortRangeConverter))]
        [MinMax(-100, 100, 1)]
        [DrawPhase(Phase = ESRI.ArcGIS.Carto.esriViewDrawPhase.esriViewBackground)]
        [StatisticsProperty("Display.Brightness", StatisticsPropertyType.Brightness)]
        public short Brightness
        {
            get { return LayerEffects.Brightness; }
            set { LayerEffects.Brightness = value; }
        }

        [DisplayNameLocalizable(typeof (LayerPropertiesResources), "FeatureLayer_Transparent_DisplayName")]
        [FeatureCategory(FeatureLayerCategory.Display)]
        [Editor(typeof (TrackBarEditor), typeof (UITypeEditor))]
        [TypeConverter(typeof (ShortRangeConverter))]
        [MinMax(0, 100, 1)]
        [DrawPhase(Phase = ESRI.ArcGIS.Carto.esriViewDrawPhase.esriViewBackground)]
        [StatisticsProperty("Display.Transparent", StatisticsPropertyType.Transparent)]
        public short Transparent
        {
            // Percentage 0..100 held by LayerEffects.
            get { return LayerEffects.Transparency; }
            set
            {
                // Stores the percentage on the layer effects and, when the layer supports display
                // filters, also installs a new TransparencyDisplayFilter on a 0..255 scale that
                // runs the other way: 255 - value * 2.55, rounded by Convert.ToInt16. Example: 0
                // gives 255, 20 gives 204, 100 gives 0. Each assignment replaces the layer's
                // display filter with a new one.
                LayerEffects.Transparency = value;
                if ((DisplayFilterManager != null))
                    DisplayFilterManager.DisplayFilter = new TransparencyDisplayFilter
                                                             {
                                                                 Transparency =
                                                                     Convert.ToInt16(255 - value*2.55)
                                                             };
            }
        }

        [DisplayNameLocalizable(typeof (LayerPropertiesResources), "RasterLayer_DisplayQuality_DisplayName")]
        [FeatureCategory(FeatureLayerCategory.Display)]
        [Editor(typeof (TrackBarEditor), typeof (UITypeEditor))]
        [TypeConverter(typeof (ShortRangeConverter))]
        [MinMax(40, 100, 1)]
        [DrawPhase(Phase = ESRI.ArcGIS.Carto.esriViewDrawPhase.esriViewBackground)]
        [StatisticsProperty("Display.Display Quality", StatisticsPropertyType.DisplayQuality)]
        public int DisplayQuality
        {
            // The 40..100 range from MinMax is passed straight through as the layer's display
            // resolution factor.
            get { return RasterLayer.DisplayResolutionFactor; }
            set { RasterLayer.DisplayResolutionFactor = value; }
        }

        #endregion

        /// <summary>
        /// Decides from configuration whether a category is shown. The category text is trimmed of
        /// LayerPropertiesExtension.UnprintableCharacter before it is compared, case-insensitively
        /// in the current culture, with the titles of the four raster categories. Each match
        /// returns its configuration flag; any other category is accepted.
        /// </summary>
        protected override bool AcceptedByConfig(string category)
        {
            category = category.Trim(LayerPropertiesExtension.UnprintableCharacter);
            if (category.Equals(LayerCategoryExtensions.GetTitle(RasterLayerCategory.General), StringComparison.CurrentCultureIgnoreCase))
                return Configs.Instance.LayerProperties.RasterLayer.General;
            if (category.Equals(LayerCategoryExtensions.GetTitle(RasterLayerCategory.Source), StringComparison.CurrentCultureIgnoreCase))
                return Configs.Instance.LayerProperties.RasterLayer.Source;
            if (category.Equals(LayerCategoryExtensions.GetTitle(RasterLayerCategory.Extent), StringComparison.CurrentCultureIgnoreCase))
                return Configs.Instance.LayerProperties.RasterLayer.Extent;
            if (category.Equals(LayerCategoryExtensions.GetTitle(RasterLayerCategory.Display), StringComparison.CurrentCultureIgnoreCase))
                return Configs.Instance.LayerProperties.RasterLayer.Display;
            return true;
        }

        /// <summary>
        /// Projects the base descriptors lazily, so layer validity is checked per descriptor at
        /// enumeration time. While the layer is invalid, each descriptor whose trimmed category
        /// equals the Display title is wrapped in CustomPropertyDescriptor1 with its
        /// ReadOnlyAttribute removed and ReadOnly(true) appended, so the descriptor carries a
        /// single read-only marker. All other descriptors pass through unchanged.
        /// </summary>
        protected override IEnumerable<PropertyDescriptor> GetPropertiesInternal(Attribute[] attributes)
        {
            return base.GetPropertiesInternal(attributes).Select(x =>
                {
                    if (!LayerChecker.IsLayerValid(RasterLayer, true) &&
                        x.Category.Trim(LayerPropertiesExtension.UnprintableCharacter).Equals(LayerCategoryExtensions.GetTitle(FeatureLayerCategory.Display), StringComparison.OrdinalIgnoreCase))
                    {
                        var attrs =
                            x.Attributes.OfType<Attribute>().Where(attribute => !(attribute is ReadOnlyAttribute)).Concat(
                                    new Attribute[] {new ReadOnlyAttribute(true)}).ToArray();
                        return new CustomPropertyDescriptor1(x, attrs);
                    }
                    return x;
                });
        }

        #endregion

        #region Private Members

        private ILayerEffects _layerEffects;
        private IDisplayFilterManager _displayFilterManager;
        /// <summary>
        /// Last layer name seen by the Name getter; used only to decide when to raise
        /// DisplayNameChanged.
        /// </summary>
        private string _name;
        /// <summary>
        /// These three caches are reset to null by _dataSource_Changed and rebuilt on their next
        /// read.
        /// </summary>
        private RasterInformationProperty _rasterInformationProperty;
        private BaseCoordinateSystemProperty _coordinateSystem;
        private RasterBandCollectionProperty _statistics;
        private IWorkspaceEvents_Event _workspaceEventsEvent;
        private IDataLayer _dataLayer;
        private DataSourceProperty _dataSource;

        #endregion

        /// <summary>
        /// Reads Name, so calling this can raise DisplayNameChanged when the layer was renamed
        /// elsewhere; a null layer name yields an empty string.
        /// </summary>
        public override string ToString()
        {
            return Name ?? string.Empty;
        }
    }
}
