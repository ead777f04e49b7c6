namespace BriteTra.Selections
{
  using System;
  using System.Collections.Generic;
  using System.Windows;
  using ESRI.ArcGIS.Carto;
  using IxdaVan;

  public sealed partial class ActiveLayer : DependencyObject, IDisposable, IDragSource2
  {
    /// <summary>
    /// Register the SelectedCount dependency property with the specified metadata 
    /// </summary>
    public static readonly DependencyProperty SelectedCountProperty = DependencyProperty.Register("SelectedCount", typeof(int), typeof(ActiveLayer), new PropertyMetadata(0));
    /// <summary>
    /// Register the IsVisibleProperty dependency property with the specified metadata 
    /// </summary>
    public static readonly DependencyProperty IsVisibleProperty = DependencyProperty.Register("IsVisible", typeof(bool), typeof(ActiveLayer), new PropertyMetadata(true));
    /// <summary>
    /// Register the IsSelectableProperty dependency property with the specified metadata 
    /// </summary>
    public static readonly DependencyProperty IsSelectableProperty = DependencyProperty.Register("IsSelectable", typeof(bool), typeof(ActiveLayer), new PropertyMetadata(true));
    /// <summary>
    /// This event is called when the layer visibility state has changed
    /// </summary>
    public event LayerSelectionChanged VisibilityChanged;
    /// <summary>
    /// Gets or sets a value indicating whether the specified layer is visible or not.
    /// </summary>
    /// <value>
    ///   <c>true</c> if it is visible; otherwise, <c>false</c>.
    /// </value>
    public bool IsVisible
    {
      get
      {
        return (bool)GetValue(IsVisibleProperty);
      }
      set
      {
        SetValue(IsVisibleProperty, value);
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the specified layer is selectable or not.
    /// </summary>
    /// <value>
    ///   <c>true</c> if it is selectable; otherwise, <c>false</c>.
    /// </value>
    public bool IsSelectable
    {
      get
      {
        return (bool)GetValue(IsSelectableProperty);
      }
      set
      {
        SetValue(IsSelectableProperty, value);
      }
    }

    /// <summary>
    /// Gets or sets the layer.
    /// </summary>
    /// <value>
    /// The layer.
    /// </value>
    public ILayer Layer { get; set; }

    /// <summary>
    /// Gets or sets the selected count.
    /// </summary>
    /// <value>
    /// The selected count.
    /// </value>
    public int SelectedCount
    {
      get
      {
        return (int)GetValue(SelectedCountProperty);
      }
      set
      {
        SetValue(SelectedCountProperty, value);
      }
    }

    /// <summary>
    /// Updates the selected count from the selection set of the layer.
    /// </summary>
    public void FeatureLayerSelectionChanged()
    {
      this.SelectedCount = ((IFeatureSelection)this.Layer).SelectionSet.Count;
    }

    public void FeatureLayerVisibilityChanged(bool currentState)
    {
      // update the state
      this.IsVisible = currentState;

      // announce to others
      if (null != this.VisibilityChanged)
      {
        this.VisibilityChanged(currentState, (IFeatureLayer)Layer);
      }
    }

    #region IDragable member(s)

    /// <summary>
    /// Gets the supported drag effects that should be considered.
    /// </summary>
    /// <returns>The supported drag effects.</returns>
    public DragDropEffects GetDragEffects(object dataContext)
    {
      // by default all drag drop operations are allowed
      return DragDropEffects.All;
    }

    /// <summary>
    /// Gets the data dictionary that should be dragged.
    /// </summary>
    /// <returns>The data dictionary with unique data key is the index on the dictionary.</returns>
    public IDictionary<string, object> GetData(object dataContext)
    {
      var selection = new Dictionary<string, object>
                        {
                          {
                            DragLayers2SelectionWrapper
                              .DATAOBJECT_ESRILAYERS,
                            DragLayers2SelectionWrapper
                              .CreateDragedDataFromLayers(
                                new List<ILayer> { Layer })
                          }
                        };

      return selection;
    }

    #endregion

    #region LayerSelectionChanged

    /// <summary>
    /// This delegat has one argument, which is the state of the FeatureLayer.Visible
    /// property -> <code>true</code> if the 
    /// layer is visible, <code>false</code> otherwise.
    /// </summary>
    public delegate void LayerSelectionChanged(bool currentState, IFeatureLayer layer);

    #endregion
  }
}
