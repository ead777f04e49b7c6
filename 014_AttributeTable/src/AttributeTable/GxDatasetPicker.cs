/*
 * Shows a single-select catalog dialog filtered to raster datasets and hands back the chosen item
 * as an IGxDataset. Stored dialog settings are loaded before the modal open and saved after it. A
 * failure in either step is only logged, so it never stops the pick.
 */
using System.Linq;
using SoldeVik.Common.UI;
using SoldeVik.Utils.AL;
using SoldeVik.Utils.Logging;
using SoldeVik.Utils.UI;
using ESRI.ArcGIS.Catalog;
using Resources = SoldeVik.AttributeInfo.Properties.Resources;

namespace AttributeTable
{
	internal static class GxDatasetPicker
	{
		internal const string GeodatabaseRasterDatasetClassId = "{74F98CC2-E2E7-11D2-9F51-00C04F8ED21A}";

		internal static bool PickDataset(int parentWindowHandle, out IGxDataset gxDataset)
		{
			IEnumGxObject selection = null;
			gxDataset = null;

			using (var dialog = new SmartGxDialog())
			{
				dialog.AllowActions = false;
				dialog.AllowAllFilter = false;
				dialog.AllowMultiSelect = false;
				dialog.RememberLocation = true;
				dialog.ButtonCaption = Resources.StringResource160;
				dialog.Title = Resources.StringResource161;
				dialog.AddFilter(new GxFilterRasterDatasetsClass(), true);

				// Load and save settings
				try
				{
					GuiSettingsManager.LoadSettings(ResourceLoader.LookupString(14882), dialog);
				}
				catch (System.Exception ex)
				{
					Logger.Error(ex, ResourceLoader.LookupString(14865));
				}

				// Settings are saved after the dialog closes, whether or not the user confirmed a
				// choice.
				var success = dialog.DoModalOpen(parentWindowHandle, out selection);

				// Load and save settings
				try
				{
					GuiSettingsManager.SaveSettings(ResourceLoader.LookupString(14882), dialog);
				}
				catch (System.Exception ex)
				{
					Logger.Error(ex, ResourceLoader.LookupString(14950));
				}

				// A cancel or an empty selection returns false and leaves gxDataset null.
				if (!success || selection is null)
					return false;

				var firstRasterDataset = selection.AsEnumerable().FirstOrDefault();
				// Multi-select is off, so only the first item matters; the direct cast throws if
				// that item is not an IGxDataset.
				gxDataset = (IGxDataset)firstRasterDataset;

				return true;
			}
		}
	}
}
