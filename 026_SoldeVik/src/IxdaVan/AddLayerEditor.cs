/*
 * Lets a property grid open a modal catalog browser and add the chosen item to a group layer.
 * EditValue needs an editor service, the running application, a CompositeLayerTypeDescriptor value
 * whose layer is a group layer, and the focus map as IMapLayers. If any of these is missing, or
 * the dialog is cancelled, it returns the value untouched. A chosen layer is inserted directly,
 * and a chosen dataset is first turned into a layer. Every path returns the same descriptor, so
 * the edit lands on the map rather than on the property value.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms.Design;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using SoldeVik.Common.UI;
using SoldeVik.IxdaVan.Statistics;
using BriteTra.LayerProperties;

namespace IxdaVan
{
	internal class AddLayerEditor : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			IGxDataset dataset = null;
			IGroupLayer groupLayer = null;
			// The service is only checked for presence; the catalog dialog is parented to the
			// application window instead.
			IWindowsFormsEditorService windowsFormsEditorService = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
			if (windowsFormsEditorService == null)
			{
				return value;
			}
			IApplication currentApplication = LayerPropertiesExtension.CurrentApplication;
			if (currentApplication == null)
			{
				return value;
			}
			CompositeLayerTypeDescriptor descriptor = value as CompositeLayerTypeDescriptor;
			if (descriptor == null)
			{
				return value;
			}
			GxDialogProvider gxDialogProvider = new GxDialogProvider
			{
				ButtonText = LayerPropertiesResources.ResourceText018,
				Multiselect = false,
				Title = LayerPropertiesResources.ResourceText019
			};
			gxDialogProvider.Filters.AddFilter(new GxFilterMapDatasetsAndLayersClass(), true);
			IGxCatalog catalog;
			IEnumGxObject selection;
			if (!gxDialogProvider.ShowOpenDialog(Win32Window.From(currentApplication), out catalog, out selection))
			{
				return value;
			}
			selection.Reset();
			// Only the first selected object is used, in line with Multiselect being false.
			IGxObject gxObject = SoldeVik.Utils.AL.EnumExtensionMethods.AsEnumerable(selection).Take(1).FirstOrDefault();
			if (gxObject == null)
			{
				return value;
			}
			IGxLayer gxLayer = gxObject as IGxLayer;
			dataset = gxObject as IGxDataset;
			groupLayer = descriptor.CompositeLayer as IGroupLayer;
			if (groupLayer == null)
			{
				return value;
			}
			IMapLayers iMapLayers = LayerPropertiesExtension.FocusMap as IMapLayers;
			if (iMapLayers == null)
			{
				return value;
			}
			if (gxLayer != null)
			{
				// Index 0 places the new layer at the first position of the group.
				iMapLayers.InsertLayerInGroup(groupLayer, gxLayer.Layer, true, 0);
				context.OnComponentChanged();
			}
			else if (dataset != null)
			{
				// Only the first layer that the factory builds from the dataset's name is
				// inserted.
				ILayer layer = SoldeVik.Utils.AL.EnumExtensionMethods.AsEnumerable(new LayerFactoryHelperClass().CreateLayersFromName(dataset.DatasetName as IName)).FirstOrDefault();
				iMapLayers.InsertLayerInGroup(groupLayer, layer, true, 0);
				context.OnComponentChanged();
			}
			else
			{
				// An item that is neither a layer nor a dataset inserts nothing; only the table of
				// contents view is refreshed.
				IMxDocument mxDocument = LayerPropertiesExtension.CurrentApplication.Document as IMxDocument;
				if (mxDocument != null)
				{
					mxDocument.CurrentContentsView.Refresh(null);
				}
			}
			// The statistic is counted on every path that reaches here, the refresh-only branch
			// included.
			LayerPropertiesExtension.IncreasePropertyStatistics(StringLookup.Decrypt("", 58883), StatisticsPropertyType.AddLayerInGroup);
			return value;
		}
	}
}
