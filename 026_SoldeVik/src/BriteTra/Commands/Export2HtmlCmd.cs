/*
 * Runs the command that exports a feature layer's or table's attributes to an HTML file. DoExecute
 * fills an ExportAttributesForm with the focus map, the table selected in the table of contents
 * and the options saved from the last run. Once the user confirms, it copies the form's choices
 * into an ExportAttributesToHtmlFileExecutor. The form is disposed before the export starts, and
 * the export runs under a progress dialog. Options are stored in the user configuration section
 * named by ConfigName, through the private static properties at the end of the class.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using SoldeVik.Common;
using SoldeVik.Utils;
using SoldeVik.Utils.AL;
using SoldeVik.Utils.ArcMap;
using SoldeVik.Utils.UI;
using BriteTra.Executors;
using BriteTra.Properties;
using BriteTra.Resources;
using BriteTra.UI.Controls;
using BriteTra.UI.Dialogs;

namespace BriteTra.Commands
{
	[Guid("9DD88F7F-DED4-4144-81A5-E86F2C115D64")]
	[ClassInterface(ClassInterfaceType.None)]
	[ProgId("BriteTra.Commands.Export2HtmlCmd")]
	[ComVisible(true)]
	public sealed class Export2HtmlCmd : SoldeVikBaseCommand
	{
		public const string _NAME = "SoldeVik_Export2HtmlCmd";
		internal const string FormName = "Export2HtmlForm";
		public const string ConfigName = "Export Table to Html";
		/// <summary>
		/// Holds the IFeatureLayer interface GUID in braced "B" format, so that map.GetLayers in
		/// Enabled returns only feature layers, searched recursively.
		/// </summary>
		private readonly UID _uid = new UIDClass() { Value = typeof(IFeatureLayer).GUID.ToString("B") };

		public Export2HtmlCmd()
		{
			_name = _NAME;
			_caption = Resource.Export2HtmlCmd_Caption;
			_toolTip = Resource.Export2HtmlCmd_Tooltip;
			_message = Resource.Export2HtmlCmd_Message;
			_bitmap = Properties.Resources.export_to_html_s;
		}

		/// <summary>
		/// Enabled as soon as the focus map has at least one standalone table, or a layer that
		/// passes _layerPredicate and has a feature class with fields. Without an application,
		/// document or focus map it is disabled.
		/// </summary>
		public override bool Enabled
		{
			get
			{
				if (Application == null)
					return false;

				IMxDocument document = Application.Document as IMxDocument;
				if (document == null || document.FocusMap == null)
					return false;

				IMap map = document.FocusMap;

				IStandaloneTableCollection standaloneTableCollection = map as IStandaloneTableCollection;

				if (standaloneTableCollection != null && standaloneTableCollection.StandaloneTableCount > 0)
					return true;

				foreach (ILayer layer in map.GetLayers(_uid, true, _layerPredicate))
				{
					IFeatureLayer featureLayer = layer as IFeatureLayer;

					if (featureLayer != null && featureLayer.FeatureClass != null && featureLayer.FeatureClass.Fields != null)
					{
						return true;
					}
				}

				return false;
			}
		}

		/// <summary>
		/// Filter passed to GetLayers, so that layers whose Valid flag is false are never
		/// considered exportable.
		/// </summary>
		private static bool _layerPredicate(ILayer layer)
		{
			return layer.Valid;
		}

		protected override void DoExecute()
		{
			if (Application == null)
				return;
			
			var document = Application.Document as IMxDocument;

			if (document == null || document.FocusMap == null)
				return;

			var owner = Owner;

			var executor = new ExportAttributesToHtmlFileExecutor();

			var outputParam = new SetFileName();
			var rendererSelector = new TemplateSelector();

			// The form gets both parameter providers: the output file picker and the stylesheet
			// template selector.
			using (var form = new ExportAttributesForm(new IParamsProvider[] { outputParam, rendererSelector }))
			{
				form.Text = base.Caption;
				form.SetHelpTopic(16642);
				form.Map = document.FocusMap;
				// Preselects the export source from whatever attribute table is selected in the
				// current contents view.
				form.DataSource = AppUtils.GetSelectedObject<IAttributeTable>(document.CurrentContentsView);
				form.DescribeDomainAndSubtypes = _describeDomainAndSubtypes;

				rendererSelector.Index = _templateIndex;

				outputParam.SaveFileDialog.DefaultExt = executor.DefaultFileExtension;
				outputParam.SaveFileDialog.Filter = Resource.Export2HtmlCmd_SaveFileDilaogFilter;
				outputParam.Text = Resource.Export2HtmlCmd_OutputParameterCaption;
				outputParam.ShowOpenFileOption = true;
				outputParam.OpenFile = _openFile;

				// If the form's preconditions fail, the dialog is never shown and nothing is
				// exported.
				if (!form.CheckPreconditions()) return;
				DialogResult dialogResult = GuiSettingsManager.ShowDialog(FormName, form, owner);

				// These settings are written back before the OK check, so choices made in a
				// cancelled dialog still persist for the next run.
				_openFile = outputParam.OpenFile;
				_templateIndex = rendererSelector.Index;
				_describeDomainAndSubtypes = form.DescribeDomainAndSubtypes;

				if (dialogResult != DialogResult.OK)
					return;

				// All parameters are copied out while the form still exists; after the using block
				// only the executor is used.
				executor.DataSource = form.DataSource;
				executor.JustSelectedItems = form.JustSelectedItems;
				executor.SourceName = form.SourceName;
				executor.FieldNames = form.FieldNames;
				executor.FileName = outputParam.FileName;
				executor.OpenAfterCreation = outputParam.OpenFile;
				executor.DomainAndSubtypeDescriptions = form.DescribeDomainAndSubtypes;
				// The XSL transform is chosen from the selector's IsDefaultOrCustom value and
				// drives how the HTML is rendered.
				executor.Stylesheet = XslTemplateManager.GetTransform(rendererSelector.IsDefaultOrCustom);
			}

			// Key presses and clicks do not trigger cancellation through the tracker. The progress
			// dialog's cancel button is enabled, and a cancellation surfaces as the
			// OperationCanceledException caught below.
			var tracker = new CancelTrackerClass { CancelOnKeyPress = false, CancelOnClick = false };
			
			var factory = new ProgressDialogFactoryClass();

			var dialog = (IProgressDialog2)factory.Create(tracker, Application.hWnd);

			dialog.Animation = esriProgressAnimationTypes.esriProgressSpiral;
			dialog.CancelEnabled = true;
			dialog.Title = base.Caption;
			dialog.ShowDialog();

			try
			{
				executor.Execute(tracker);
			}
			catch (OperationCanceledException)
			{
				// A cancellation is reported as information rather than as an error, and the
				// success message is skipped.
				MessageBox.Show(owner, Resource.ExportAttributes_OperationCanceled, Resource.IxdaVanName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return;
			}
			catch (Exception ex)
			{
				MessageBox.Show(owner, string.Format(Resource.Export2HtmlCmd_ErrorMessage, ex.Message), Resource.IxdaVanName, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			finally
			{
				// The progress dialog is hidden on every path, including the error returns above,
				// before any later message box appears.
				dialog.HideDialog();
			}

			MessageBox.Show(owner, Resource.ExportAttributes_OperationSuccessfullyCompleted, Resource.IxdaVanName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
		}


		/// <summary>
		/// Each access reads or writes the user configuration under ConfigName and the given key,
		/// and falls back to the stated default when no value is stored.
		/// </summary>
		private static bool _describeDomainAndSubtypes
		{
			get { return ConfigurationManager.GetBooleanConfigPropertyValue(ConfigurationType.User, ConfigName, "DescribeDomainAndSubtypes", false); }
			set { ConfigurationManager.SetBooleanConfigPropertyValue(ConfigurationType.User, ConfigName, "DescribeDomainAndSubtypes", value); }
		}

		private static bool _openFile
		{
			get { return ConfigurationManager.GetBooleanConfigPropertyValue(ConfigurationType.User, ConfigName, "OpenFile", false); }
			set { ConfigurationManager.SetBooleanConfigPropertyValue(ConfigurationType.User, ConfigName, "OpenFile", value); }
		}

		internal static string _outputFileName
		{
			get { return ConfigurationManager.GetStringConfigPropertyValue(ConfigurationType.User, ConfigName, "OutputFileName", "AttributesTable.html"); }
		}

		private static int _templateIndex
		{
			get { return ConfigurationManager.GetInt32ConfigPropertyValue(ConfigurationType.User, ConfigName, "TemplateIndex", 0); }
			set { ConfigurationManager.SetInt32ConfigPropertyValue(ConfigurationType.User, ConfigName, "TemplateIndex", value); }
		}
	}
}
