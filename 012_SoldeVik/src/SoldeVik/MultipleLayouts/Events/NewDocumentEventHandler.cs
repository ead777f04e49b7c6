using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.ArcMapUI;

namespace SoldeVik.MultipleLayouts.Events
{
    /// <summary>Defines the prototype of the event handler that manages the NewDocument event</summary>
    /// <param name="sender">The object that sent this event.</param>
    public delegate void NewDocumentEventHandler(object sender);
}
