using ESRI.ArcGIS.Geodatabase;

namespace X
{
}
