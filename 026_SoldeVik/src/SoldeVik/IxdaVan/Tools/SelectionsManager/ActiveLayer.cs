/*
 * Wraps an ArcGIS layer as a WPF dependency object, so that its selected-feature count, visibility
 * and selectability can be bound in the UI. The static constructor registers three dependency
 * properties with defaults of 0, true and true, and the CLR properties read and write through
 * them. Private handlers refresh the selected count from the layer's selection set and copy
 * visibility changes into IsVisible before raising VisibilityChanged. Two instances are equal when
 * they wrap the same layer reference.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.IxdaVan.Core;

namespace SoldeVik.IxdaVan.Tools.SelectionsManager
{
    public sealed partial class ActiveLayer : DependencyObject, IDisposable, IEquatable<ActiveLayer>
    {
        /// <summary>
        /// These are assigned in the static constructor below, and the property wrappers read and
        /// write through them.
        /// </summary>
        public static readonly DependencyProperty SelectedCountProperty;
        public static readonly DependencyProperty IsVisibleProperty;
        public static readonly DependencyProperty IsSelectableProperty;
        
        /// <summary>
        /// Callback signature to get notified when the visibility of the layer changes.
        /// </summary>
        /// <param name="currentState">False = Invisible; True = Visible</param>
        /// <param name="layer">The source of the notification</param>
        public delegate void LayerSelectionChanged(bool currentState, IFeatureLayer layer);
        public XtGeometryType GeometryType { get; set; }

        /// <summary>
        /// Raised when the visibility of the layer changes.
        /// </summary>
        /// <param name="currentState">False = Invisible; True = Visible</param>
        /// <param name="layer">The source of the notification</param>
        public event ActiveLayer.LayerSelectionChanged VisibilityChanged;

        public ILayer Layer { get; }
        /// <summary>
        /// This is true only for a data layer whose data source name is a raster catalog name. A
        /// layer that is not an IDataLayer yields null, so the result is false.
        /// </summary>
        public bool IsRasterCatalogLayer => (Layer as IDataLayer)?.DataSourceName is IRasterCatalogName;

        public int SelectedCount
        {
            get => (int)GetValue(SelectedCountProperty);
            set => SetValue(SelectedCountProperty, (int)value);
        }
        public bool IsVisible
        {
            get => (bool)GetValue(IsVisibleProperty);
            set => SetValue(IsVisibleProperty, (bool)value);
        }
        /// <summary>
        /// Falls back to an empty string when Layer or its name is null, so bindings never receive
        /// null.
        /// </summary>
        public string Name => (Layer?.Name) ?? string.Empty;
        public bool IsSelectable
        {
            get => (bool)GetValue(IsSelectableProperty);
            set => SetValue(IsSelectableProperty, (bool)value);
        }

        private void FeatureLayerSelectionChanged()
        {
            UpdateSelectedCountProperty();
        }
        /// <summary>
        /// IsVisible is set before the event is raised, so subscribers that read it see the new
        /// state. The cast throws if Layer is not an IFeatureLayer.
        /// </summary>
        private void FeatureLayerVisibilityChanged(bool currentState)
        {
            IsVisible = currentState;
            VisibilityChanged?.Invoke(currentState, (IFeatureLayer)Layer);
        }

        public bool Equals(ActiveLayer other)
        {
            if (other == null)
                return false;

            // For interface references, == is reference identity, so two wrappers are equal only
            // if they hold the same layer object.
            return Layer == other.Layer;
        }
        
        /// <summary>
        /// Uses 0 when the layer does not implement IFeatureSelection or has no selection set.
        /// </summary>
        private void UpdateSelectedCountProperty() => SelectedCount = (Layer as IFeatureSelection)?.SelectionSet?.Count ?? 0;

        static ActiveLayer()
        {
            // SelectedCount defaults to 0; IsVisible and IsSelectable below default to true until
            // they are set.
            var layerMetadata = new PropertyMetadata(0);
            SelectedCountProperty = DependencyProperty.Register(nameof(SelectedCount), typeof(int), typeof(ActiveLayer), layerMetadata);

            var isVisibleMetadata = new PropertyMetadata(true);
            IsVisibleProperty = DependencyProperty.Register(nameof(IsVisible), typeof(bool), typeof(ActiveLayer), isVisibleMetadata);

            var isSelectableMetadata = new PropertyMetadata(true);
            IsSelectableProperty = DependencyProperty.Register(nameof(IsSelectable), typeof(bool), typeof(ActiveLayer), isSelectableMetadata);
        }
    }
}
