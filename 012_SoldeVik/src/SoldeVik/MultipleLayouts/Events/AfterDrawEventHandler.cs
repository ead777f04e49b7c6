using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Carto;

namespace SoldeVik.MultipleLayouts.Events
{
    /// <summary>Defines the prototype of the event handler that manages the AfterDraw event</summary>
    /// <param name="sender">The object that sent this event.</param>
    /// <param name="display">The IDisplay object that contains the geographic display that this event occurred for.</param>
    /// <param name="phase">The esriViewDrawPhase identifying what occurred in this display to force it to update.</param>
    public delegate void AfterDrawEventHandler(object sender, IDisplay display, esriViewDrawPhase phase);
}
