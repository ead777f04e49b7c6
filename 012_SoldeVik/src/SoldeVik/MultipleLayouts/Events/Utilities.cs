using System;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geometry;

namespace SoldeVik.MultipleLayouts.Events
{
    #region EventDelegates

    /// <summary>
    /// Types EventHandler arguments.
    /// </summary>
    public delegate void ViewRefreshedEventHandler(object sender, IActiveView view, esriViewDrawPhase phase, object data, IEnvelope envelope);
    
    /// <summary>
    /// Types EventHandler arguments.
    /// </summary>
    public delegate void SpatialReferenceChangedEventHandler(object sender);
    
    /// <summary>
    /// Types EventHandler arguments.
    /// </summary>
    public delegate void SelectionChangedEventHandler(object sender);
    
    /// <summary>
    /// Types EventHandler arguments.
    /// </summary>
    public delegate void ItemReorderedEventHandler(object sender, object item, int oldPos);
    
    /// <summary>
    /// Types EventHandler arguments.
    /// </summary>
    public delegate void ItemDeletedEventHandler(object sender, object item);
    
    /// <summary>
    /// Types EventHandler arguments.
    /// </summary>
    public delegate void ItemAddedEventHandler(object sender, object item);

    /// <summary>
    /// Types EventHandler arguments.
    /// </summary>
    public delegate void FocusMapChangedEventHandler(object sender);

    /// <summary>
    /// Types EventHandler arguments.
    /// </summary>
    public delegate void ContentsClearedEventHandler(object sender);
    
    /// <summary>
    /// Types EventHandler arguments.
    /// </summary>
    public delegate void ContentsChangedEventHandler(object sender);
    
    /// <summary>
    /// Types EventHandler arguments.
    /// </summary>
    public delegate void AfterItemDrawEventHandler(object sender, short index, IDisplay display, esriDrawPhase drawPhase);
    
    /// <summary>
    /// Types EventHandler arguments.
    /// </summary>
    public delegate void AfterDrawEventHandler(object sender, IDisplay display, esriViewDrawPhase drawPhase);
    #endregion
}
