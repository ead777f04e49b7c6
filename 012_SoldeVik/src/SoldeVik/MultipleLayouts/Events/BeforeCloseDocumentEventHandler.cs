using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Editor;

namespace SoldeVik.MultipleLayouts.Events
{
    /// <summary>Defines the prototype of the event handler that manages the BeforeCloseDocument event</summary>
    /// <param name="sender">The object that sent this event.</param>
    /// <returns>true to cancel the close.</returns>
    public delegate bool BeforeCloseDocumentEventHandler(object sender);
}
