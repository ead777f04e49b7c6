using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Carto;

namespace SoldeVik.MultipleLayouts.Events
{
    /// <summary>Defines the prototype of the event handler that manages ItemDeleted events</summary>
    /// <param name="sender">The object that sent this event.</param>
    /// <param name="item">Deleted Item</param>
    public delegate void ItemDeletedEventHandler(object sender, object item);
}
