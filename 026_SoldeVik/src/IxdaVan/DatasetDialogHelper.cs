/*
 * Shows a catalog open dialog that lists only raster datasets and hands back the first chosen item
 * as a dataset. The returned bool tells whether the dialog was accepted with a selection.
 */
using System;
using ESRI.ArcGIS.Catalog;
using System.Linq;
using SoldeVik.AttributeInfo.Properties;
using SoldeVik.Common.UI;
using SoldeVik.Utils.AL;

namespace IxdaVan
{
  internal static class DatasetDialogHelper
  {
    internal const string GxDatasetClassId = "{74F98CC2-E2E7-11D2-9F51-00C04F8ED21A}";

    internal static bool PickRasterDataset(int parentHandle, out IGxDataset dataset)
    {
      // The out parameter is set before any early return, so a cancelled dialog leaves the caller
      // with null.
      dataset = (IGxDataset) null;
      GxDialogProvider dialogProvider = new GxDialogProvider()
      {
        ButtonText = Resources.SelectRasterDatasetGxDialog_ButtonCaption,
        Title = Resources.SelectRasterDatasetGxDialog_Title
      };
      // Clearing the filters first leaves the raster filter as the only one offered.
      dialogProvider.Filters.RemoveAllFilters();
      dialogProvider.Filters.AddFilter(new GxFilterRasterDatasetsClass(), true);
      IEnumGxObject ppGxDataset;
      IGxCatalog ppCatalog;
      if (!dialogProvider.ShowOpenDialog(Win32Window.From((IntPtr) parentHandle), out ppCatalog, out ppGxDataset))
        return false;
      if (ppGxDataset == null)
        return false;
      // Only the first selected item is kept; an empty selection yields null while still returning
      // true.
      dataset = (IGxDataset) ppGxDataset.AsEnumerable().FirstOrDefault<IGxObject>();
      return true;
    }
  }
}
