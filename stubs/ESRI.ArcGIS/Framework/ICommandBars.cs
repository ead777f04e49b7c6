// Stand-in for the host's API (ESRI.ArcGIS.Framework.ICommandBars): a plain interface or class written from the suite's and the start's calls; no GIS engine.
namespace ESRI.ArcGIS.Framework
{
    public interface ICommandBars
    {
        ICommandItem Find(object identifier, bool noRecurse = false, bool noCreate = false);
    }
}
