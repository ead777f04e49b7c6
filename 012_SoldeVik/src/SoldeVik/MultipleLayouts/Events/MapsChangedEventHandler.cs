using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geometry;

namespace SoldeVik.MultipleLayouts.Events
{
    /// <summary>Defines the prototype of the event handler that manages the MapsChanged event</summary>
    /// <param name="sender">The object that sent this event.</param>
    public delegate void MapsChangedEventHandler(object sender);
}
