// Stand-in for the general properties of the host's graph (ESRI.ArcGIS.Carto.DataGraphT.GeneralProperties): keeps what is set.
namespace ESRI.ArcGIS.Carto
{
    public class DataGraphTGeneralProperties : IDataGraphTGeneralProperties
    {
        public bool Show3D { get; set; }
        public string Title { get; set; }
    }
}
