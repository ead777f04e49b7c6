/*
 * Exposes on/off switches for the layer-properties extension and for the property-page categories
 * of feature, raster and group layers. Each property reads and writes straight through to the
 * shared Configs.Instance.LayerProperties object, so no values are held here. Every setter raises
 * LayerProperties.InvokeChangesApplied unless its owner is inside a batch. BeginApply sets the
 * tool's batch flag and forwards to whichever nested config objects are non-null. EndApply clears
 * the nested flags, raises the notification once and then clears the tool's flag. Callers changing
 * several values should wrap them in BeginApply and EndApply, in that order.
 */
using System;
using System.ComponentModel;
using System.Windows;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.CatalogUI;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.esriSystem;
using SoldeVik.IxdaVan.Tools.Customization;
using SoldeVik.IxdaVan.UI.WinFormsControls;
using SoldeVik.Utils.Configurator.Configs;
using SoldeVik.Utils.Configurator.Configs.Base;

namespace SoldeVik.IxdaVan.Tools
{
    [XtCustomizableTool(XtCustomizableToolAttribute.Group.Components, RegistryKey = @"Layer Properties")]
    internal sealed class XtLayerPropertiesTool : XtBaseSimpleTool, global::IxdaVan.IApplyTransaction
    {
        #region Class Data

        /// <summary>
        /// True only between BeginApply and EndApply. While set, the ExtensionEnabled setter stores
        /// the value but leaves the notification to EndApply. It guards ExtensionEnabled alone,
        /// because each nested config keeps its own flag.
        /// </summary>
        private Boolean _inBatchApply;

        #endregion

        #region Constructors

        /// <summary>
        /// The base constructor receives whatever StringLookup.Decrypt returns for these arguments.
        /// Nothing else is set up, so FeatureLayer, RasterLayer and GroupLayer stay null until
        /// something assigns them.
        /// </summary>
        public XtLayerPropertiesTool()
            : base(global::IxdaVan.StringLookup.Decrypt("", 58332))
        {
        }

        #endregion

        #region properties
        #region General
        [XtCustomizablePropertyAttribute(true, RegistryKey = @"LayerProperties_ExtensionEnabled")]
        public Boolean ExtensionEnabled
        {
            // Returns the live shared value, so a change made elsewhere through Configs.Instance
            // shows here at once.
            get { return SoldeVik.Utils.Configurator.Configs.Configs.Instance.LayerProperties.ExtensionEnabled; }
            set
            {
                // The value is stored before the notification below, so listeners already see it
                // when they are called.
                SoldeVik.Utils.Configurator.Configs.Configs.Instance.LayerProperties.ExtensionEnabled = value;

                // For example, outside a batch, setting ExtensionEnabled to false stores it and
                // notifies at once. After BeginApply, the same assignment notifies nothing until
                // EndApply.
                if (!_inBatchApply)
                    SoldeVik.Utils.Configurator.Configs.Configs.Instance.LayerProperties.InvokeChangesApplied();
            }
        }
        #endregion

        #region FeatureLayer Category
        /// <summary>
        /// Gets or sets the visibility of the feature layer category tabs
        /// </summary>
        [XtCustomizableProperty(null)]
        public FeatureLayerConfig FeatureLayer { get; set; }
        #endregion

        #region RasterLayer Category
        /// <summary>
        /// Gets or sets the visibility of the raster layer category tabs
        /// </summary>
        [XtCustomizableProperty(null)]
        public RasterLayerConfig RasterLayer { get; set; }
        #endregion

        #region GroupLayer Category
        /// <summary>
        /// Gets or sets the visibility of the group layer category tabs
        /// </summary>
        [XtCustomizableProperty(null)]
        public GroupLayerConfig GroupLayer { get; set; }
        #endregion
        #endregion

        #region Implemented Abstract Members

        /// <summary>
        /// Suppresses per-assignment notifications for the tool and for any nested configs assigned
        /// at this moment. A nested config that is null here is skipped. If it is assigned later
        /// inside the batch, its own flag is still false and its setters notify immediately.
        /// </summary>
        public void BeginApply()
        {
            _inBatchApply = true;
            if (FeatureLayer != null) FeatureLayer.BeginApply();
            if (RasterLayer != null) RasterLayer.BeginApply();
            if (GroupLayer != null) GroupLayer.BeginApply();
        }

        /// <summary>
        /// Raises exactly one notification, even if nothing changed since BeginApply. For example,
        /// BeginApply, then FeatureLayer.Labels = false, RasterLayer.Display = false and
        /// ExtensionEnabled = true, then EndApply gives one InvokeChangesApplied call instead of
        /// three.
        /// </summary>
        public void EndApply()
        {
            // The nested EndApply calls only clear flags and never notify, so the single
            // notification comes from the line below.
            if (FeatureLayer != null) FeatureLayer.EndApply();
            if (RasterLayer != null) RasterLayer.EndApply();
            if (GroupLayer != null) GroupLayer.EndApply();
            // When this runs, the nested flags are already cleared and the tool flag is still set.
            // A handler that assigns ExtensionEnabled during the notification therefore stores it
            // silently. Nested setters it calls will notify at once.
            SoldeVik.Utils.Configurator.Configs.Configs.Instance.LayerProperties.InvokeChangesApplied();
            _inBatchApply = false;
        }

        #endregion

        /// <summary>
        /// Holds the feature-layer category switches. It keeps only a batch flag and no values.
        /// Every instance reads and writes the same LayerProperties.FeatureLayer settings, so two
        /// instances always agree.
        /// </summary>
        public sealed class FeatureLayerConfig
        {
            /// <summary>
            /// Set only by BeginApply and cleared only by EndApply. While it is true, the setters
            /// in this class store without notifying.
            /// </summary>
            private Boolean _inBatchApply;

            #region General Category
            [XtCustomizableProperty(true, RegistryKey = @"FeatureLayer_EnableGeneralCategory")]
            public Boolean General
            {
                get { return SoldeVik.Utils.Configurator.Configs.Configs.Instance.LayerProperties.FeatureLayer.General; }
                set
                {
                    // The store comes first in each setter of this class, so a listener reading
                    // the getter sees the new value.
                    SoldeVik.Utils.Configurator.Configs.Configs.Instance.LayerProperties.FeatureLayer.General = value;
                    // Each setter here follows the same rule: notify per assignment outside a
                    // batch, and stay silent inside one.
                    if (!_inBatchApply) SoldeVik.Utils.Configurator.Configs.Configs.Instance.LayerProperties.InvokeChangesApplied();
                }
            }
            #endregion
            #region Source Category
            [XtCustomizableProperty(true, RegistryKey = @"FeatureLayer_EnableSourceCategory")]
            public Boolean Source
            {
                get { return SoldeVik.Utils.Configurator.Configs.Configs.Instance.LayerProperties.FeatureLayer.Source; }
                set
                {
                    SoldeVik.Utils.Configurator.Configs.Configs.Instance.LayerProperties.FeatureLayer.Source = value;
                    if (!_inBatchApply) SoldeVik.Utils.Configurator.Configs.Configs.Instance.LayerProperties.InvokeChangesApplied();
                }
            }
            #endregion

            #region Display Category
            [XtCustomizableProperty(true, RegistryKey = @"FeatureLayer_EnableDisplayCategory")]
            public Boolean Display
            {
                get { return SoldeVik.Utils.Configurator.Configs.Configs.Instance.LayerProperties.FeatureLayer.Display; }
                set
                {
                    SoldeVik.Utils.Configurator.Configs.Configs.Instance.LayerProperties.FeatureLayer.Display = value;
                    if (!_inBatchApply) SoldeVik.Utils.Configurator.Configs.Configs.Instance.LayerProperties.InvokeChangesApplied();
                }
            }
            #endregion

            #region DefinitionQuery Category
            [XtCustomizableProperty(true, RegistryKey = @"FeatureLayer_EnableDefinitionQueryCategory")]
            public Boolean DefinitionQuery
            {
                get { return SoldeVik.Utils.Configurator.Configs.Configs.Instance.LayerProperties.FeatureLayer.DefinitionQuery; }
                set
                {
                    SoldeVik.Utils.Configurator.Configs.Configs.Instance.LayerProperties.FeatureLayer.DefinitionQuery = value;
                    if (!_inBatchApply) SoldeVik.Utils.Configurator.Configs.Configs.Instance.LayerProperties.InvokeChangesApplied();
                }
            }
            #endregion

            #region Labels Category
            [XtCustomizableProperty(true, RegistryKey = @"FeatureLayer_EnableLabelsCategory")]
            public Boolean Labels
            {
                get { return SoldeVik.Utils.Configurator.Configs.Configs.Instance.LayerProperties.FeatureLayer.Labels; }
                set
                {
                    SoldeVik.Utils.Configurator.Configs.Configs.Instance.LayerProperties.FeatureLayer.Labels = value;
                    if (!_inBatchApply) SoldeVik.Utils.Configurator.Configs.Configs.Instance.LayerProperties.InvokeChangesApplied();
                }
            }
            #endregion

            #region Joins and Relates Category
            [XtCustomizableProperty(true, RegistryKey = @"FeatureLayer_EnableJoinsRelatesCategory")]
            public Boolean JoinsRelates
            {
                get { return SoldeVik.Utils.Configurator.Configs.Configs.Instance.LayerProperties.FeatureLayer.JoinsRelates; }
                set
                {
                    SoldeVik.Utils.Configurator.Configs.Configs.Instance.LayerProperties.FeatureLayer.JoinsRelates = value;
                    if (!_inBatchApply) SoldeVik.Utils.Configurator.Configs.Configs.Instance.LayerProperties.InvokeChangesApplied();
                }
            }
            #endregion

            #region Batch Apply Methods

            /// <summary>
            /// Does not touch the tool's flag. Calling this directly, without the tool's
            /// BeginApply, silences only this object's setters.
            /// </summary>
            public void BeginApply()
            {
                _inBatchApply = true;
            }

            /// <summary>
            /// Clears the flag without notifying. Changes made during the batch are announced only
            /// if the tool's EndApply, or some other caller, then invokes InvokeChangesApplied.
            /// </summary>
            public void EndApply()
            {
                _inBatchApply = false;
            }
            #endregion
        }

        /// <summary>
        /// Holds the raster-layer category switches, with the same pass-through storage and batch
        /// behaviour as the feature-layer config. It reads and writes LayerProperties.RasterLayer.
        /// </summary>
        public sealed class RasterLayerConfig
        {
            /// <summary>
            /// Independent of the tool's and the other configs' flags. The tool's BeginApply and
            /// EndApply keep them in step only while this object is assigned to RasterLayer.
            /// </summary>
            private Boolean _inBatchApply;

            #region General Category
            [XtCustomizableProperty(true, RegistryKey = @"RasterLayer_EnableGeneralCategory")]
            public Boolean General
            {
                get { return SoldeVik.Utils.Configurator.Configs.Configs.Instance.LayerProperties.RasterLayer.General; }
                set
                {
                    SoldeVik.Utils.Configurator.Configs.Configs.Instance.LayerProperties.RasterLayer.General = value;
                    if (!_inBatchApply) SoldeVik.Utils.Configurator.Configs.Configs.Instance.LayerProperties.InvokeChangesApplied();
                }
            }
            #endregion
            #region Source Category
            [XtCustomizableProperty(true, RegistryKey = @"RasterLayer_EnableSourceCategory")]
            public Boolean Source
            {
                get { return SoldeVik.Utils.Configurator.Configs.Configs.Instance.LayerProperties.RasterLayer.Source; }
                set
                {
                    SoldeVik.Utils.Configurator.Configs.Configs.Instance.LayerProperties.RasterLayer.Source = value;
                    if (!_inBatchApply) SoldeVik.Utils.Configurator.Configs.Configs.Instance.LayerProperties.InvokeChangesApplied();
                }
            }
            #endregion

            #region Extent Category
            [XtCustomizableProperty(true, RegistryKey = @"RasterLayer_EnableDefinitionQueryCategory")]
            public Boolean Extent
            {
                get { return SoldeVik.Utils.Configurator.Configs.Configs.Instance.LayerProperties.RasterLayer.Extent; }
                set
                {
                    // The shared value changes even if no notification follows, so a reader
                    // polling the getter sees it before any listener is told.
                    SoldeVik.Utils.Configurator.Configs.Configs.Instance.LayerProperties.RasterLayer.Extent = value;
                    if (!_inBatchApply) SoldeVik.Utils.Configurator.Configs.Configs.Instance.LayerProperties.InvokeChangesApplied();
                }
            }
            #endregion

            #region Display Category
            [XtCustomizableProperty(true, RegistryKey = @"RasterLayer_EnableDisplayCategory")]
            public Boolean Display
            {
                get { return SoldeVik.Utils.Configurator.Configs.Configs.Instance.LayerProperties.RasterLayer.Display; }
                set
                {
                    SoldeVik.Utils.Configurator.Configs.Configs.Instance.LayerProperties.RasterLayer.Display = value;
                    if (!_inBatchApply) SoldeVik.Utils.Configurator.Configs.Configs.Instance.LayerProperties.InvokeChangesApplied();
                }
            }
            #endregion
            #region Batch Apply Methods

            /// <summary>
            /// Silences this object's setters until EndApply.
            /// </summary>
            public void BeginApply()
            {
                _inBatchApply = true;
            }

            /// <summary>
            /// Clears the flag only, and leaves notifying to the caller.
            /// </summary>
            public void EndApply()
            {
                _inBatchApply = false;
            }
            #endregion
        }

        /// <summary>
        /// Holds the group-layer category switches, with the same pass-through storage and batch
        /// behaviour as the other configs. It reads and writes LayerProperties.GroupLayer.
        /// </summary>
        public sealed class GroupLayerConfig
        {
            /// <summary>
            /// Starts false, so a newly created instance notifies on every assignment until
            /// BeginApply is called.
            /// </summary>
            private Boolean _inBatchApply;

            #region General Category
            [XtCustomizableProperty(true, RegistryKey = @"GroupLayer_EnableGeneralCategory")]
            public Boolean General
            {
                get { return SoldeVik.Utils.Configurator.Configs.Configs.Instance.LayerProperties.GroupLayer.General; }
                set
                {
                    SoldeVik.Utils.Configurator.Configs.Configs.Instance.LayerProperties.GroupLayer.General = value;
                    if (!_inBatchApply) SoldeVik.Utils.Configurator.Configs.Configs.Instance.LayerProperties.InvokeChangesApplied();
                }
            }
            #endregion

            #region Source Category
            [XtCustomizableProperty(true, RegistryKey = @"GroupLayer_EnableSourceCategory")]
            public Boolean Group
            {
                get { return SoldeVik.Utils.Configurator.Configs.Configs.Instance.LayerProperties.GroupLayer.Group; }
                set
                {
                    SoldeVik.Utils.Configurator.Configs.Configs.Instance.LayerProperties.GroupLayer.Group = value;
                    if (!_inBatchApply) SoldeVik.Utils.Configurator.Configs.Configs.Instance.LayerProperties.InvokeChangesApplied();
                }
            }
            #endregion

            #region Display Category
            [XtCustomizableProperty(true, RegistryKey = @"GroupLayer_EnableDisplayCategory")]
            public Boolean Display
            {
                get { return SoldeVik.Utils.Configurator.Configs.Configs.Instance.LayerProperties.GroupLayer.Display; }
                set
                {
                    // Like every setter here, it stores unconditionally and only the notification
                    // depends on the batch flag.
                    SoldeVik.Utils.Configurator.Configs.Configs.Instance.LayerProperties.GroupLayer.Display = value;
                    if (!_inBatchApply) SoldeVik.Utils.Configurator.Configs.Configs.Instance.LayerProperties.InvokeChangesApplied();
                }
            }

            #endregion
            #region Batch Apply Methods

            /// <summary>
            /// Silences this object's setters until EndApply.
            /// </summary>
            public void BeginApply()
            {
                _inBatchApply = true;
            }

            /// <summary>
            /// Clears the flag without notifying. The tool's EndApply calls this before raising its
            /// one notification, so values set in the batch are already stored when listeners run.
            /// </summary>
            public void EndApply()
            {
                _inBatchApply = false;
            }
            #endregion
        }
    }
}
