using System.Resources;
using ESRI.ArcGIS.ArcMapUI;
using SoldeVik.Common.UI;

namespace SoldeVik.Geoprocessing {
}
