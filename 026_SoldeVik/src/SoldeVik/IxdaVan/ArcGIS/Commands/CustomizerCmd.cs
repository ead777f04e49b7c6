/*
 * Shows the customization dialog and records in the statistics registry which behavior, view,
 * theme and notification settings the user changed there. DoExecute reads the current values from
 * the XtBehaviorTool and NotificationsSettings singleton instances, shows the dialog, then reads
 * the same properties again. It writes one statistics value for each property that differs. The
 * snapshot has to be taken before ShowDialog, because afterwards those instances already hold the
 * edited values. OnCreate calls XtToolCustomizer.Init, and DoExecute hands the result of
 * XtToolCustomizer.GetAll to the dialog's view model, so the command relies on creation having run
 * before execution.
 */
namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
	using System;
	using System.Runtime.InteropServices;
	using System.Linq.Expressions;
	using System.Windows.Forms;

	using SoldeVik.IxdaVan.Core;
	using SoldeVik.IxdaVan.Core.Enums;
	using SoldeVik.IxdaVan.Core.Utilities;
	using SoldeVik.IxdaVan.Statistics;
	using SoldeVik.IxdaVan.Tools;
	using SoldeVik.IxdaVan.Tools.Customization;
	using SoldeVik.IxdaVan.UI.Images;
	using SoldeVik.IxdaVan.UI.View;
	using SoldeVik.IxdaVan.UI.ViewModel;
	using SoldeVik.IxdaVan.UI.WinFormsControls;
	using global::IxdaVan;

	using ESRI.ArcGIS;
	using ESRI.ArcGIS.ADF.BaseClasses;
	using ESRI.ArcGIS.ADF.CATIDs;
	using ESRI.ArcGIS.ArcMapUI;
	using ESRI.ArcGIS.ArcScene;
	using ESRI.ArcGIS.ArcGlobe;
	using ESRI.ArcGIS.Carto;
	using ESRI.ArcGIS.CatalogUI;
	using ESRI.ArcGIS.Framework;
	using ESRI.ArcGIS.Geodatabase;
	using ESRI.ArcGIS.Geometry;
	using ESRI.ArcGIS.GeoAnalyst;
	using ESRI.ArcGIS.DataManagementTools;
	using ESRI.ArcGIS.Geoprocessing;
	using ESRI.ArcGIS.Geoprocessor;
	using ESRI.ArcGIS.Output;

	using IWorkspaceFactory = ESRI.ArcGIS.Geodatabase.IWorkspaceFactory;
	using IAttributeTable = ESRI.ArcGIS.Carto.IAttributeTable;
	/// <summary>
	/// The CustomizeIxdaVan command.
	/// </summary>
	[Guid("82932FDC-C596-4AF1-A484-4919FE2C0A75")]
	[ClassInterface(ClassInterfaceType.None)]
	[ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.CustomizeIxdaVan")]
	[ComVisible(true)]
	public sealed class CustomizerCmd : SoldeVikBaseCommand
	{
		public const string _NAME = "CustomizeIxdaVan";

		public CustomizerCmd()
		{
			_name = BriteTra.Resources.Resource.CustomizerCmd_Name;
			// The bitmap is looked up by the resource name, so _name has to be assigned before
			// this line.
			_bitmap = ImageManager.GetBitmap(_name);
			_caption = BriteTra.Resources.Resource.CustomizerCmd_Caption;
			_toolTip = BriteTra.Resources.Resource.CustomizerCmd_ToolTip;
			_message = BriteTra.Resources.Resource.CustomizerCmd_Message;
		}

		/// <summary>
		/// The command stays enabled whatever the document state.
		/// </summary>
		public override Boolean Enabled
		{
			get
			{
				return true;
			}
		}

		public override String StatisticsName
		{
			get
			{
				return "";
			}
		}

		protected override void OnCreate()
		{
			XtToolCustomizer.Init();
		}

		/// <summary>
		/// Executes the command.
		/// </summary>
		protected override void DoExecute()
		{
			// Takes a snapshot of every tracked setting before the dialog opens. The values read
			// after the dialog are compared with these, so a setting that is not read here can
			// never be reported as changed.
			XtBehaviorTool tool = XtSingleton<XtBehaviorTool>.Instance;
			bool enableLog = tool.EnableLog;
			bool showLeftPanel = tool.View.ShowLeftPanelInDialogs;
			double uiScale = tool.View.UIScale;
			ColorSchemeType colorScheme = tool.Theme.ColorScheme;
			OpenOutputFolderOption openOutputFolderOption = tool.OpenOutputFolderOption;
			NotificationsSettings notifySettings = XtSingleton<NotificationsSettings>.Instance; 
			bool showOnGpTools = notifySettings.Show.ForGeoprocessingTools;
			bool showOnXtTools = notifySettings.Show.ForIxdaVanTools;
			bool playSounds = notifySettings.Sounds.PlaySound;
			string successSound = notifySettings.Sounds.SuccessSound;
			string failSound = notifySettings.Sounds.FailureSound;

			// The view model receives the customizers that XtToolCustomizer.Init prepared in
			// OnCreate.
			var win = new XtCustomizeDialog {DataContext = new XtCustomizeViewModel(XtToolCustomizer.GetAll())};
			SoldeVik.Utils.UI.GuiSettingsManager.ShowDialog(BriteTra.Resources.Resource.CustomizerCmd_Name, win, Owner.Handle);

			// Each block below re-reads one setting and records it only if it differs from the
			// snapshot. Closing the dialog without edits therefore sets no value, and only the
			// final release call runs.
			bool checkEnableLog = tool.EnableLog; 
			if (checkEnableLog != enableLog)
			{
				StatisticsRegistry.SetValue(StatisticsName, StatisticsPropertyType.BehaviorGenerateLogFile, checkEnableLog);
			}
			bool checkShowLeftPanel = tool.View.ShowLeftPanelInDialogs;
			if (checkShowLeftPanel != showLeftPanel)
			{
				StatisticsRegistry.SetValue(StatisticsName, StatisticsPropertyType.BehaviorShowLeftPanel, checkShowLeftPanel);
			}
			double checkUiScale = tool.View.UIScale;
			// This is an exact floating-point comparison. A scale set back to its old value counts
			// as unchanged, and any other difference, however small, is recorded.
			if (checkUiScale != uiScale)
			{
				StatisticsRegistry.SetValue(StatisticsName, StatisticsPropertyType.BehaviorUiScaleFactorValue, checkUiScale);
			}
			ColorSchemeType checkColorScheme = tool.Theme.ColorScheme;
			if (checkColorScheme != colorScheme)
			{
				StatisticsRegistry.SetValue(StatisticsName, StatisticsPropertyType.BehaviorColorSchemeValue, checkColorScheme);
			}
			OpenOutputFolderOption checkOptions = tool.OpenOutputFolderOption;
			if (checkOptions != openOutputFolderOption)
			{
				StatisticsRegistry.SetValue(StatisticsName,
					StatisticsPropertyType.BehaviorOpenOutputFolder, checkOptions);
			}
			bool showOnGpToolsChecked = notifySettings.Show.ForGeoprocessingTools;
			if (showOnGpToolsChecked != showOnGpTools)
			{
				StatisticsRegistry.SetValue(StatisticsName, StatisticsPropertyType.NotificationsShowForGPTools,
					showOnGpToolsChecked);
			}
			bool showOnXtToolsChecked = notifySettings.Show.ForIxdaVanTools;
			if (showOnXtToolsChecked != showOnXtTools)
			{
				StatisticsRegistry.SetValue(StatisticsName, StatisticsPropertyType.NotificationsShowForXTTools,
					showOnXtToolsChecked);
			}
			bool playSoundsChecked = notifySettings.Sounds.PlaySound;
			if (playSoundsChecked != playSounds)
			{
				StatisticsRegistry.SetValue(StatisticsName, StatisticsPropertyType.NotificationsPlaySound,
					playSoundsChecked);
			}
			// Sound names are compared ignoring case, so a change in letter case alone is not
			// recorded. Only a true flag is stored, not the new sound name.
			if (!String.Equals(notifySettings.Sounds.SuccessSound, successSound, StringComparison.InvariantCultureIgnoreCase))
			{
				StatisticsRegistry.SetValue(StatisticsName, StatisticsPropertyType.NotificationsSuccessSoundChanged, true);
			}
			if (!String.Equals(notifySettings.Sounds.FailureSound, failSound, StringComparison.InvariantCultureIgnoreCase))
			{
				StatisticsRegistry.SetValue(StatisticsName, StatisticsPropertyType.NotificationsFailSoundChanged, true);
			}
			// Called once after all comparisons, whether or not any value was set above.
			StatisticsRegistry.ReleaseProperties(StatisticsName, false);
		}
	}
}
