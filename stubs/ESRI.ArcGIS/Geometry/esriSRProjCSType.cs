// Stand-in for the host's API (ESRI.ArcGIS.Geometry.esriSRProjCSType): a plain enumeration written from the suite's calls; no GIS engine.
namespace ESRI.ArcGIS.Geometry
{
    public enum esriSRProjCSType
    {
        esriSRProjCS_World_Mercator = 54004,
        esriSRProjCS_World_Robinson = 54030
    }
}
