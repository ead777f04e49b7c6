using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geometry;

namespace SoldeVik.MultipleLayouts.Events
{
    /// <summary>Defines the prototype of the event handler that manages the ViewRefreshed event</summary>
    /// <param name="sender">The object that sent this event.</param>
    /// <param name="view">Reference to the View object.</param>
    /// <param name="phase">The point in the draw process when this event was fired.</param>
    /// <param name="data">View specific data.</param>
    /// <param name="envelope">Envelope area to refresh.</param>
    public delegate void ViewRefreshedEventHandler(object sender, IActiveView view, esriViewDrawPhase phase, object data, IEnvelope envelope);
}
