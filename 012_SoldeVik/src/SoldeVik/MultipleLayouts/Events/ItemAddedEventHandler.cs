using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Carto;

namespace SoldeVik.MultipleLayouts.Events
{
    /// <summary>Defines the prototype of the event handler that manages the ItemAdded event</summary>
    /// <param name="sender">The object that sent this event.</param>
    /// <param name="item">Added Item</param>
    public delegate void ItemAddedEventHandler(object sender, object item);
}
