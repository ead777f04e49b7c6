/*
 * Presents an ArcGIS group layer in a property grid. Name and the scale range are forwarded to the
 * IGroupLayer, while contrast, brightness and transparency go to the layer's ILayerEffects view.
 * Reading or writing Name can raise DisplayNameChanged so listeners can refresh the shown name.
 * AcceptedByConfig lets the configuration hide whole categories by their title.
 * GetPropertiesInternal resets the read-only flag of chosen base descriptors, depending on whether
 * the group has any child layers and any raster layers; transparency changes also reach a display
 * filter when the layer supports one.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using SoldeVik.Utils.AL;
using SoldeVik.Utils.Configurator.Attributes;
using SoldeVik.Utils.Configurator.Configs;
using SoldeVik.IxdaVan.Statistics;
using IxdaVan.LayerProperties;
using BriteTra.LayerProperties.Attributes;
using BriteTra.LayerProperties.Interfaces;
using BriteTra.LayerProperties.TypeConverters;
using BriteTra.LayerProperties.TypeDescriptors;
using IxdaVan;

namespace BriteTra.LayerProperties.PropertySources
{
    internal sealed class GroupLayerPropertySource : ConfigurablePropertySource, ILayerDisplayName
    {
        /// <summary>
        /// Backing delegate for the explicitly implemented DisplayNameChanged event; both Name
        /// accessors invoke it directly.
        /// </summary>
        private EventHandler<EventArgs> OnDisplayNameChanged;

        private ILayerEffects _layerEffects;
        private IDisplayFilterManager _displayFilterManager;

        /// <summary>
        /// Last name seen by the Name getter, used to notice that the layer was renamed elsewhere.
        /// </summary>
        private string _name;

        public event EventHandler<EventArgs> DisplayNameChanged
        {
            add { this.OnDisplayNameChanged += value; }
            remove { this.OnDisplayNameChanged -= value; }
        }

        [Browsable(false)]
        public IGroupLayer GroupLayer { get; private set; }

        /// <summary>
        /// The cast result is cached once it is non-null; if the group layer does not implement
        /// ILayerEffects the field stays null and the cast is retried on every access.
        /// </summary>
        private ILayerEffects LayerEffects
        {
            get { return this._layerEffects ?? (this._layerEffects = this.GroupLayer as ILayerEffects); }
        }

        /// <summary>
        /// Cached the same way as LayerEffects; Transparent checks it for null before use.
        /// </summary>
        private IDisplayFilterManager DisplayFilterManager
        {
            get { return this._displayFilterManager ?? (this._displayFilterManager = this.GroupLayer as IDisplayFilterManager); }
        }

        [Configurable]
        [MergableProperty(false)]
        [StatisticsProperty("General.Name", StatisticsPropertyType.Name)]
        [FeatureCategory(FeatureLayerCategory.General)]
        [DisplayNameLocalizable(typeof (LayerPropertiesResources), "FeatureLayer_Name_DisplayName")]
        public string Name
        {
            get
            {
                var name = this.GroupLayer.Name;
                // The event fires only when the layer name differs from the cached one ignoring
                // case under the current culture, so an outside rename from "Roads" to "roads"
                // raises nothing here.
                if (!string.Equals(this._name, name, StringComparison.CurrentCultureIgnoreCase))
                {
                    this._name = name;

                    if (this.OnDisplayNameChanged != null)
                        this.OnDisplayNameChanged(this, EventArgs.Empty);
                }

                return name;
            }
            set
            {
                var layer = this.GroupLayer;
                var value1 = value;
                layer.Name = value1;
                // The setter raises the event on every write, even of an unchanged value, and
                // leaves _name as it was, so the next get can raise it once more when the new name
                // differs from the cached one.
                if (this.OnDisplayNameChanged != null)
                    this.OnDisplayNameChanged(this, EventArgs.Empty);
            }
        }

        [DisplayNameLocalizable(typeof (LayerPropertiesResources), "FeatureLayer_MinimumScale_DisplayName")]
        [Editor(typeof (ScaleEditor), typeof (UITypeEditor))]
        [TypeConverter(typeof (ScaleConverter))]
        [ChangeTrigger]
        [StatisticsProperty("General.Minimum Scale", StatisticsPropertyType.MinimumScale)]
        [FeatureCategory(FeatureLayerCategory.General)]
        [Configurable]
        public double MinimumScale
        {
            get { return this.GroupLayer.MinimumScale; }
            set { this.GroupLayer.MinimumScale = value; }
        }

        [ChangeTrigger]
        [FeatureCategory(FeatureLayerCategory.General)]
        [TypeConverter(typeof (ScaleConverter))]
        [Configurable]
        [StatisticsProperty("General.Maximum Scale", StatisticsPropertyType.MaximumScale)]
        [DisplayNameLocalizable(typeof (LayerPropertiesResources), "FeatureLayer_MaximumScale_DisplayName")]
        [Editor(typeof (ScaleEditor), typeof (UITypeEditor))]
        public double MaximumScale
        {
            get { return this.GroupLayer.MaximumScale; }
            set { this.GroupLayer.MaximumScale = value; }
        }

        [TypeConverter(typeof (PowerFilterTypeConverter))]
        [GroupCategory(GroupLayerCategory.Group)]
        [MergableProperty(false)]
        [DisplayNameLocalizable(typeof (LayerPropertiesResources), "GroupLayer_Layers_DisplayName")]
        public CompositeLayerTypeDescriptor Layers { get; private set; }

        [MergableProperty(false)]
        [GroupCategory(GroupLayerCategory.Group)]
        [DisplayNameLocalizable(typeof (LayerPropertiesResources), "GroupLayer_SymbolLevels_DisplayName")]
        public LayerHolder SymbolLevels { get; private set; }

        [StatisticsProperty("Display.Contrast", StatisticsPropertyType.Contrast)]
        [Configurable]
        [Editor(typeof (TrackBarEditor), typeof (UITypeEditor))]
        [FeatureCategory(FeatureLayerCategory.Display)]
        [MinMax(-100, 100, 1)]
        [DrawPhase(Phase = esriViewDrawPhase.esriViewBackground)]
        [TypeConverter(typeof (ShortRangeConverter))]
        [DisplayNameLocalizable(typeof (LayerPropertiesResources), "RasterLayer_Contrast_DisplayName")]
        public short Contrast
        {
            get { return this.LayerEffects.Contrast; }
            set { this.LayerEffects.Contrast = value; }
        }

        [Configurable]
        [FeatureCategory(FeatureLayerCategory.Display)]
        [DrawPhase(Phase = esriViewDrawPhase.esriViewBackground)]
        [StatisticsProperty("Display.Brightness", StatisticsPropertyType.Brightness)]
        [Editor(typeof (TrackBarEditor), typeof (UITypeEditor))]
        [MinMax(-100, 100, 1)]
        [TypeConverter(typeof (ShortRangeConverter))]
        [DisplayNameLocalizable(typeof (LayerPropertiesResources), "RasterLayer_Brightness_DisplayName")]
        public short Brightness
        {
            get { return this.LayerEffects.Brightness; }
            set { this.LayerEffects.Brightness = value; }
        }

        [TypeConverter(typeof (ShortRangeConverter))]
        [MinMax(0, 100, 1)]
        [StatisticsProperty("Display.Transparent", StatisticsPropertyType.Transparent)]
        [DisplayNameLocalizable(typeof (LayerPropertiesResources), "FeatureLayer_Transparent_DisplayName")]
        [DrawPhase(Phase = esriViewDrawPhase.esriViewBackground)]
        [Editor(typeof (TrackBarEditor), typeof (UITypeEditor))]
        [FeatureCategory(FeatureLayerCategory.Display)]
        public short Transparent
        {
            get { return this.LayerEffects.Transparency; }
            set
            {
                // The layer effects take the percent value as is; the filter below gets the same
                // setting on an inverted 0–255 opacity scale.
                this.LayerEffects.Transparency = value;

                // Opacity is 255 minus value times 2.55, rounded by Convert.ToInt16: 0 gives 255,
                // 40 gives 153, 100 gives 0.
                if (this.DisplayFilterManager != null)
                    this.DisplayFilterManager.DisplayFilter = new TransparencyDisplayFilterClass { Transparency = Convert.ToInt16(255 - (value * 2.55)) };
            }
        }

        protected override bool AcceptedByConfig(string category)
        {
            // Strips UnprintableCharacter from both ends so only the bare title is compared with
            // each GroupLayerCategory title.
            category = category.Trim(LayerPropertiesExtension.UnprintableCharacter);

            if (category.Equals(LayerCategoryExtensions.GetTitle(GroupLayerCategory.General), StringComparison.CurrentCultureIgnoreCase))
                return Configs.Instance.LayerProperties.GroupLayer.General;

            if (category.Equals(LayerCategoryExtensions.GetTitle(GroupLayerCategory.Group), StringComparison.CurrentCultureIgnoreCase))
                return Configs.Instance.LayerProperties.GroupLayer.Group;

            if (category.Equals(LayerCategoryExtensions.GetTitle(GroupLayerCategory.Display), StringComparison.CurrentCultureIgnoreCase))
                return Configs.Instance.LayerProperties.GroupLayer.Display;

            // Categories other than General, Group and Display are always accepted.
            return true;
        }

        /// <summary>
        /// Descriptors are picked by their localized DisplayName and wrapped in
        /// CustomPropertyDescriptor1 with a replaced ReadOnlyAttribute; all others pass through
        /// unchanged. The Select is lazy, so wrapping happens as the caller enumerates, while the
        /// two flags are computed once up front.
        /// </summary>
        protected override IEnumerable<PropertyDescriptor> GetPropertiesInternal(Attribute[] attributes)
        {
            // True when the group has at least one child layer; it is negated below, so the
            // matched property is read-only only for an empty group.
            var isReadOnly = ((ICompositeLayer)this.GroupLayer).Count > 0;
            // Whether LayerUtils finds any raster layer under the group.
            var canEditColor = LayerUtils.GetLayers<IRasterLayer>((ICompositeLayer)this.GroupLayer).Any();

            return base.GetPropertiesInternal(attributes).Select(propertyDescriptor =>
            {
                if (propertyDescriptor.DisplayName == LayerPropertiesResources.ResourceText058)
                {
                    // Removes every existing ReadOnlyAttribute and appends one, so the wrapped
                    // descriptor carries exactly one.
                    var attributesMetadataType = new CustomPropertyDescriptor1(propertyDescriptor, propertyDescriptor.Attributes.OfType<Attribute>().Where(attribute => !(attribute is ReadOnlyAttribute)).Concat(new Attribute[] { new ReadOnlyAttribute(!isReadOnly) }).ToArray());

                    return attributesMetadataType;
                }

                if (propertyDescriptor.DisplayName == LayerPropertiesResources.ResourceText168 || propertyDescriptor.DisplayName == LayerPropertiesResources.ResourceText169)
                {
                    var attributes1 = new List<Attribute>(propertyDescriptor.Attributes.OfType<Attribute>().Where(attribute => !(attribute is ReadOnlyAttribute)));
                    // Read-only when the group is empty or holds no raster layer; a group of two
                    // feature layers gives ReadOnly(false || true), which is true.
                    var readOnlyAttributes = new Attribute[] { new ReadOnlyAttribute(!isReadOnly || !canEditColor) };
                    var attributesMetadataType = new CustomPropertyDescriptor1(propertyDescriptor, attributes1.Concat(readOnlyAttributes).ToArray());

                    return attributesMetadataType;
                }

                return propertyDescriptor;
            });
        }

        /// <summary>
        /// Reading Name here can raise DisplayNameChanged as a side effect; a null name is shown as
        /// an empty string.
        /// </summary>
        public override string ToString()
        {
            string layerName = this.Name;
            if (layerName == null)
                layerName = string.Empty;

            return layerName;
        }
    }
}
