// Stand-in for the host's API (ESRI.ArcGIS.Framework.ICommandBars): a plain interface written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Framework
{
    public interface ICommandBars
    {
        ICommandItem Find(object identifier, bool noRecurse, bool noCreate);
    }
}
