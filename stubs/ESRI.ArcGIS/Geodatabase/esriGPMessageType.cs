// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.esriGPMessageType): a plain interface or class written from the suite's and the start's calls; no GIS engine.
namespace ESRI.ArcGIS.Geodatabase
{
    public enum esriGPMessageType
    {
        esriGPMessageTypeInformative,
        esriGPMessageTypeDefinition,
        esriGPMessageTypeStart,
        esriGPMessageTypeStop,
        esriGPMessageTypeWarning,
        esriGPMessageTypeError,
        esriGPMessageTypeEmpty,
        esriGPMessageTypeGDBError,
        esriGPMessageTypeProcessDefinition,
        esriGPMessageTypeProcessStart,
        esriGPMessageTypeProcessStop,
        esriGPMessageTypeAbort,
    }
}
