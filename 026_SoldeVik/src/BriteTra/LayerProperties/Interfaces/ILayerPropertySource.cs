/*
 * Supplies the ArcGIS Carto layer that an implementing object stands for.
 */
using ESRI.ArcGIS.Carto;

namespace BriteTra.LayerProperties.Interfaces
{
  public interface ILayerPropertySource
  {
    ILayer Layer { get; }
  }
}
