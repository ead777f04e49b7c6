/*
 * Asks the user through message boxes how to rebuild annotation classes for an
 * AnnotationClassBuilder value. Without a class renderer, an information box is shown and nothing
 * changes. Otherwise Yes builds classes with true and No builds them with false, and each records
 * a statistic; Cancel builds nothing. Every path past the renderer check then refreshes the active
 * view's graphics.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using ESRI.ArcGIS.Carto;
using SoldeVik.IxdaVan.Statistics;
using BriteTra.LayerProperties;

namespace IxdaVan
{
	internal sealed class ConfirmSymbolLevelsEditor : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			AnnotationClassBuilder builder = value as AnnotationClassBuilder;
			if (builder == null)
			{
				return value;
			}
			if (!builder.HasClassRenderer)
			{
				MessageBox.Show(LayerPropertiesResources.ResourceText085, LayerPropertiesResources.ResourceText084, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return value;
			}
			DialogResult dialogResult = MessageBox.Show(LayerPropertiesResources.ResourceText083, LayerPropertiesResources.ResourceText084, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation);
			if (dialogResult == DialogResult.Yes)
			{
				builder.BuildClasses(true);
				LayerPropertiesExtension.IncreasePropertyStatistics(StringLookup.Decrypt("", 61543), StatisticsPropertyType.UseSymbolLevels);
			}
			else if (dialogResult == DialogResult.No)
			{
				builder.BuildClasses(false);
				LayerPropertiesExtension.IncreasePropertyStatistics(StringLookup.Decrypt("", 61543), StatisticsPropertyType.UseSymbolLevels);
			}
			// This runs after Cancel as well, so the view redraws even when no classes were built.
			LayerPropertiesExtension.ActiveView.PartialRefresh(esriViewDrawPhase.esriViewGraphics, null, LayerPropertiesExtension.ActiveView.Extent);
			return value;
		}
	}
}
