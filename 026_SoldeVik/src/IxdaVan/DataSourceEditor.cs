/*
 * Repoints the data source of an IDataSourceProvider from a property grid using a catalog open
 * dialog. The dialog filter is chosen from the type of the current data source name. The dialog
 * reopens until the user cancels or picks a dataset that the provider takes without a tolerated
 * COM error. After success, change notifications, a table of contents and view refresh, and a
 * usage statistic follow, and the same provider object is returned.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms.Design;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.Common.UI;
using SoldeVik.IxdaVan.Statistics;
using BriteTra.LayerProperties;

namespace IxdaVan
{
	internal class DataSourceEditor : UITypeEditor
	{
		private const string dataSourceId = "Data Source";

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			IWindowsFormsEditorService windowsFormsEditorService = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
			if (windowsFormsEditorService == null)
			{
				return value;
			}
			IApplication iapplication = LayerPropertiesExtension.CurrentApplication;
			if (iapplication == null)
			{
				return value;
			}
			IDataSourceProvider dataSourceProvider = value as IDataSourceProvider;
			if (dataSourceProvider == null)
			{
				return value;
			}
			GxDialogProvider gxDialogProvider = new GxDialogProvider
			{
				ButtonText = LayerPropertiesResources.ResourceText018,
				Multiselect = false,
				Title = LayerPropertiesResources.ResourceText019
			};
			IName dataSourceName = dataSourceProvider.DataSourceName;
			// Checks run in this order and the first match wins; raster datasets and unmatched
			// names both get the datasets-and-layers filter.
			if (dataSourceName is IRasterCatalogName)
			{
				gxDialogProvider.Filters.AddFilter(new GxFilterRasterCatalogDatasetsClass(), true);
			}
			else if (dataSourceName is IRasterDatasetName)
			{
				gxDialogProvider.Filters.AddFilter(new GxFilterDatasetsAndLayersClass(), true);
			}
			else if (dataSourceName is IFeatureClassName)
			{
				gxDialogProvider.Filters.AddFilter(new GxFilterFeatureClassesClass(), true);
			}
			else
			{
				gxDialogProvider.Filters.AddFilter(new GxFilterDatasetsAndLayersClass(), true);
			}
			IGxCatalog igxcatalog;
			IEnumGxObject enumGxObject;
			while (true)
			{
				if (!gxDialogProvider.ShowOpenDialog(Win32Window.From(iapplication), out igxcatalog, out enumGxObject))
				{
					return value;
				}
				enumGxObject.Reset();
				// If the single chosen item is not a dataset, the result is null and the loop
				// shows the dialog again.
				IGxDataset igxdataset = SoldeVik.Utils.AL.EnumExtensionMethods.AsEnumerable(enumGxObject).Take(1).OfType<IGxDataset>().FirstOrDefault<IGxDataset>();
				if (igxdataset == null)
				{
					continue;
				}
				try
				{
					IName name = igxdataset.DatasetName as IName;
					// OnComponentChanging is raised before the assignment, and OnComponentChanged
					// is raised only after the loop exits successfully.
					context.OnComponentChanging();
					dataSourceProvider.DataSourceName = name;
					break;
				}
				catch (COMException ex)
				{
					// A COMException with this HRESULT is swallowed and the dialog is shown again;
					// any other code propagates to the caller.
					if (ex.ErrorCode != -2147467259)
					{
						throw;
					}
				}
			}
			IMxDocument imxdocument = LayerPropertiesExtension.CurrentApplication.Document as IMxDocument;
			if (imxdocument != null)
			{
				imxdocument.CurrentContentsView.Refresh(null);
			}
			context.OnComponentChanged();
			// ContentsChanged is followed by a redraw of both the background and the graphics
			// phases over the whole extent, so the layer is drawn from its new source.
			LayerPropertiesExtension.ActiveView.ContentsChanged();
			LayerPropertiesExtension.ActiveView.PartialRefresh(esriViewDrawPhase.esriViewBackground | esriViewDrawPhase.esriViewGraphics, null, LayerPropertiesExtension.ActiveView.Extent);
			LayerPropertiesExtension.IncreasePropertyStatistics(StringLookup.Decrypt("", 63467), StatisticsPropertyType.DataSource);
			return value;
		}
	}
}
