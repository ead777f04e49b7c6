using System;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Carto;

namespace SoldeVik.MultipleLayouts.Events
{
    /// <summary>Defines the prototype of the event handler that manages ItemReordered events</summary>
    /// <param name="sender">The object that sent this event.</param>
    /// <param name="item">Reordered Layer</param>
    /// <param name="toIndex">New Index of the layer</param>
    public delegate void ItemReorderedEventHandler(object sender, object item, int toIndex);
}
