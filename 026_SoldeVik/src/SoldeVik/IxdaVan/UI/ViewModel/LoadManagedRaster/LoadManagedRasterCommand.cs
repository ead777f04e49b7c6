using ESRI.ArcGIS.DataSourcesRaster;
using ESRI.ArcGIS.Geodatabase;

using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools;

namespace SoldeVik.IxdaVan.UI.ViewModel.LoadManagedRaster
{
    /// <summary>
    /// Represents processes required to attach a managed raster
    /// </summary>
    public delegate IXtRasterDataset OpenRasterDialog();
}
