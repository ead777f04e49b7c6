using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.esriSystem;

namespace SoldeVik.MultipleLayouts.Events
{
    /// <summary>Defines the prototype of the event handler that manages the AfterItemDraw event</summary>
    /// <param name="sender">The object that sent this event.</param>
    /// <param name="display">The IDisplay object where this event occurred.</param>
    /// <param name="index">The Zero-based index identifying the layer that was just drawn.</param>
    /// <param name="phase">The point in the draw process that this event occurred.</param>
    public delegate void AfterItemDrawEventHandler(object sender, short index, IDisplay display, esriDrawPhase phase);
}
