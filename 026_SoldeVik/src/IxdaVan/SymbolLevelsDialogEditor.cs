/*
 * Opens the platform's symbol levels dialog for the layer held in a LayerHolder value.
 * GetEditStyle offers a modal button only when a context with an instance exists. EditValue
 * returns the value unchanged if the context, instance, provider, editor service, holder or
 * application is missing. Otherwise it seeds the dialog with the layer and its current
 * UseSymbolLevels flag, and records a statistic only when DoModal returns true. Any exception is
 * logged and the original value is returned.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.CartoUI;
using ESRI.ArcGIS.Framework;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Statistics;
using BriteTra.LayerProperties;

namespace IxdaVan
{
	internal sealed class SymbolLevelsDialogEditor : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			if (context == null || context.Instance == null)
			{
				return base.GetEditStyle(context);
			}
			return UITypeEditorEditStyle.Modal;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			try
			{
				if (context == null || context.Instance == null || provider == null)
				{
					return value;
				}
				// The editor service is only tested for presence; the dialog is parented to the
				// application window.
				if (!(provider.GetService(typeof(IWindowsFormsEditorService)) is IWindowsFormsEditorService))
				{
					return value;
				}
				LayerHolder holder = value as LayerHolder;
				if (holder == null)
				{
					return value;
				}
				IApplication currentApplication = LayerPropertiesExtension.CurrentApplication;
				if (currentApplication == null)
				{
					return value;
				}
				SymbolLevelsDialogClass dialog = new SymbolLevelsDialogClass
				{
					Layer = holder.Layer,
					UseSymbolLevels = ((ISymbolLevels)holder.Layer).UseSymbolLevels
				};
				if (dialog.DoModal(currentApplication.hWnd))
				{
					LayerPropertiesExtension.IncreasePropertyStatistics(StringLookup.Decrypt("", 61543), StatisticsPropertyType.UseSymbolLevels);
				}
			}
			catch (Exception exception)
			{
				Logger.Error(exception, StringLookup.Decrypt("", 57610));
			}
			return value;
		}
	}
}
