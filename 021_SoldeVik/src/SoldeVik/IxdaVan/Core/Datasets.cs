using System.ServiceModel;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessor;

namespace SoldeVik.IxdaVan.Core
{
    #region XtDataDeletionResult ✓

    #endregion

    #region XtDatasetDeletionError ✓

    #endregion

    #region XtDatasetManager ✓

    #endregion

    #region XtDatasetDeleterOptions ✓

    #endregion

    #region XtDatasetDeleter ✓

    #endregion
}
