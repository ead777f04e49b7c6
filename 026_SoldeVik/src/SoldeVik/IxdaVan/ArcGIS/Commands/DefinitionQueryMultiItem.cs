/*
 * Builds a dynamic menu for managing the saved definition queries of the layer selected in the
 * ArcMap document. Popup runs before the menu is drawn. It creates the query manager window once,
 * caches the selected feature layer and its query holder in fields, and returns the item count.
 * The caption, checked, enabled and message callbacks and ItemClick then index into that count.
 * Fixed items come first: manage, query from selection, query from current expression and no
 * query, plus a fifth item showing the layer's current expression when IsExpressionUnselected is
 * true. Saved queries follow, with holder index equal to menu index minus Items.
 */
namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
	using System;
	using System.Runtime.InteropServices;
	using System.Windows.Forms;
	using SoldeVik.Utils.AL;
	using SoldeVik.IxdaVan.Core;
	using SoldeVik.IxdaVan.Core.Utilities;
	using SoldeVik.IxdaVan.Statistics;
	using SoldeVik.IxdaVan.Tools;
	using SoldeVik.IxdaVan.UI.Common;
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

	using IAttributeTable = ESRI.ArcGIS.Carto.IAttributeTable;
	using ResourcesUI = SoldeVik.IxdaVan.UI.Properties.Resources;

	[Guid("851FF828-D3CA-4DBD-9243-ADB5D905A65F")]
	[ClassInterface(ClassInterfaceType.None)]
	[ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.DefinitionQueryMultiItem")]
	[ComVisible(true)]
	public sealed class DefinitionQueryMultiItem : SoldeVikBaseMultiItem
	{
		public const string NAME = "SoldeVik_DefinitionQueryMultiItem";

		/// <summary>
		/// Longest caption, in characters, shown for a saved query; see TrimQueryName.
		/// </summary>
		private const Int32 MNAM = 50;

		/// <summary>
		/// These three fields are set by Popup and read by every other callback, so they describe
		/// the layer as it was the last time the menu opened.
		/// </summary>
		private BriteTra.DefinitionQuery.DefinitionQueryManager _qmWindow;
		private BriteTra.DefinitionQuery.DefinitionQueryExtensionsHolder _holder;
		private IFeatureLayer _featureLayer;

		public DefinitionQueryMultiItem()
		{
			Name = "SoldeVik_DefinitionQueryMultiItem";
			Caption = BriteTra.Resources.Resource.DefinitionQueryMultiItem_Caption;
			Message = BriteTra.Resources.Resource.DefinitionQueryMultiItem_Message;
		}

		/// <summary>
		/// A return of 0 hides the menu when there is no application or the selected layer does not
		/// support definition queries. A return of 1 shows only the manage item when the license
		/// check fails or the extension is disabled. Otherwise the count is the fixed items plus
		/// one per saved query. Example: with IsExpressionUnselected false and three saved queries,
		/// the count is 4 + 3 = 7.
		/// </summary>
		protected override Int32 Popup(Object hook)
		{
			var app = Application;
			if (app == null)
				return 0;

			// The window is created on the first popup and reused afterwards. GetItemEnabled reads
			// its Visible flag for item 0, and that read finds the window set because every
			// nonzero return comes after this point.
			BriteTra.DefinitionQuery.DefinitionQueryManager qm = _qmWindow;
			if (qm == null)
				_qmWindow = new BriteTra.DefinitionQuery.DefinitionQueryManager(Application);

			var thisDocument = Application.Document as ESRI.ArcGIS.ArcMapUI.IMxDocument;
			ILayer layer = thisDocument == null ? null : thisDocument.GetSelectedLayer();
			_featureLayer = layer as IFeatureLayer;

			if (!DefinitionQueryHelper.SupportsDefinitionQuery(_featureLayer))
				return 0;

			if (!SoldeVik.Common.Licensing.License.TimeLimitedLicense.Check(false, true) ||
				IxdaVanExtensionHelper.Enabled == false)
			{
				return 1;
			}

			// This line is reached only on the full path. When 1 is returned instead, only item 0
			// is shown, and none of the item-0 callbacks use _holder.
			_holder = BriteTra.DefinitionQuery.DefinitionQueryExtensionsHolder.GetFromLayer(_featureLayer, true);
			return Items + _holder.Count;
		}

		protected override void ItemClick(Int32 index)
		{
			switch (index)
			{
				case 0:
					{
						if (Application == null)
							return;
						IDocument document = Application.Document;
						if (document == null)
							return;
						String toolName = XtSingleton<XtDefinitionQueryManagerTool>.Instance.Name;
						IWin32Window owner = SoldeVik.Common.UI.Win32Window.From(Application);
						var window = new XtDefinitionQueryManagerWindow();
						var ioProvider = new XtDqmIOProvider(window);
						// The view model is disposed when the dialog returns, before the tool's
						// statistics are released.
						using (var viewModel = new XtDefinitionQueryManagerVM(XtAoFactory.Instance.ConstructXtDocument(document), ioProvider))
						{
							window.DataContext = viewModel;
							// Open-time tracking starts here and is paired with ReleaseProperties
							// after the using block. The left-panel flag is recorded only when the
							// panel is hidden.
							StatisticsRegistry.StartTracking(toolName, StatisticsPropertyType.OpenTime);
							Boolean hideLeftPanel = !XtUIManager.ShowLeftPanelInDialogs;
							if (hideLeftPanel)
							{
								StatisticsRegistry.SetValue(toolName, StatisticsPropertyType.ShowWithoutLeftPanel, hideLeftPanel);
							}
							SoldeVik.Utils.UI.GuiSettingsManager.ShowDialog(toolName, window, owner.Handle);
						}
						StatisticsRegistry.ReleaseProperties(toolName, false);
						break;
					}
				case 1:
					{
						StatisticsRegistry.IncrementValue(ResourcesUI.TOOL_DefinitionQueryMultiItem_2, StatisticsPropertyType.Click, 1);
						// Builds a query from the layer's current selection under a unique name,
						// adds it and activates the last query. A null result adds nothing.
						String queryName = DefinitionQueryHelper.GetUniqueQueryName(_holder);
						var query = DefinitionQueryHelper.BuildDefinitionQuery(_featureLayer, queryName);
						if (query != null)
						{
							DefinitionQueryHelper.AddDefinitionQuery(_featureLayer, query.Name, query.Expression, query.Tags, false);
							DefinitionQueryHelper.ActivateLastQuery(_featureLayer);
						}
						StatisticsRegistry.ReleaseProperties(ResourcesUI.TOOL_DefinitionQueryMultiItem_2, false);
						break;
					}
				case 2:
					{
						StatisticsRegistry.IncrementValue(ResourcesUI.TOOL_DefinitionQueryMultiItem, StatisticsPropertyType.Click, 1);
						String queryName = DefinitionQueryHelper.GetUniqueQueryName(_holder);
						// Saves the layer's current definition expression as a new query under a
						// unique name. A null or whitespace expression adds nothing.
						String expression = DefinitionQueryHelper.GetDefinitionExpression(_featureLayer);
						if (!String.IsNullOrWhiteSpace(expression))
						{
							DefinitionQueryHelper.AddDefinitionQuery(_featureLayer, queryName, expression, null, false);
						}
						StatisticsRegistry.ReleaseProperties(ResourcesUI.TOOL_DefinitionQueryMultiItem, false);
						break;
					}
				case 3:
					StatisticsRegistry.IncrementValue(ResourcesUI.TOOL_DefinitionQueryMultiItem_5, StatisticsPropertyType.Click, 1);
					DefinitionQueryHelper.DeactivateQuery(_featureLayer);
					StatisticsRegistry.ReleaseProperties(ResourcesUI.TOOL_DefinitionQueryMultiItem_5, false);
					break;
				default:
					StatisticsRegistry.IncrementValue(ResourcesUI.TOOL_DefinitionQueryMultiItem_6, StatisticsPropertyType.Click, 1);
					// When the current-expression item is present at index 4, clicking it does
					// nothing; any other index activates the saved query at index minus Items.
					// Example: with Items 5, index 6 activates holder entry 1; with Items 4, index
					// 4 activates entry 0.
					if (!DefinitionQueryHelper.IsExpressionUnselected(_featureLayer) ||
						(index > 4))
					{
						DefinitionQueryHelper.Activate(_featureLayer, index - Items);
					}
					StatisticsRegistry.ReleaseProperties(ResourcesUI.TOOL_DefinitionQueryMultiItem_6, false);
					break;
			}
		}

		protected override String GetItemCaption(Int32 index)
		{
			switch (index)
			{
				case 0:
					return BriteTra.Resources.Resource.DefinitionQueryMultiItem_Manage_Queries_Caption;
				case 1:
					return BriteTra.Resources.Resource.DefinitionQueryMultiItem_Turn_Selection_To_Query_Caption;
				case 2:
					return ResourcesUI.XtDefinitionQueryManager_CreateQueryFromCurrent_DisplayName;
				case 3:
					return BriteTra.Resources.Resource.DefinitionQueryMultiItem_Empty_Query_Caption;
				default:
					{
						Boolean isServiceFeatureData = DefinitionQueryHelper.IsExpressionUnselected(_featureLayer);
						if (isServiceFeatureData && index == 4)
						{
							return LayerUtils.GetDefinitionExpression(_featureLayer);
						}
						// Falls back to the query's expression when its name is null or only
						// whitespace, then shortens the result.
						String name = _holder.get_Name(index - Items);
						if (String.IsNullOrEmpty(name != null ? name.Trim() : null))
						{
							name = _holder.get_Expression(index - Items);
						}
						return TrimQueryName(name);
					}
			}
		}

		protected override Boolean GetItemChecked(Int32 index)
		{
			switch (index)
			{
				case 0:
				case 1:
				case 2:
					return false;
				case 3:
					{
						Boolean dfl = DefinitionQueryHelper.IsExpressionUnselected(_featureLayer);
						// The no-query item is checked only when no saved query is current and the
						// current-expression item is absent.
						return (!dfl) ? _holder.CurrentIndex < 0 : false;
					}
				default:
					{
						Boolean isFeatureAccessDataLayer = DefinitionQueryHelper.IsExpressionUnselected(_featureLayer);

						if ((!isFeatureAccessDataLayer) ||
							(index != 4))
						{
							return (_holder.CurrentIndex == index - Items);
						}
						// The current-expression item, when present, is always shown checked.
						return true;
					}
			}
		}

		protected override Boolean GetItemEnabled(Int32 index)
		{
			switch (index)
			{
				case 0:
					// Disabled while the manager window is visible.
					return !_qmWindow.Visible;
				case 1:
					// Item 1 needs a selection in the layer's attribute table and an available
					// workspace for the layer's data source.
					IAttributeTable dt = _featureLayer as IAttributeTable;
					if (dt == null || TableUtils.HasSelection(dt) == false)
						return false;
					var dLayer = _featureLayer as IDataLayer;
					if (dLayer == null)
						return false;
					return WorkspaceHelper.IsWorkspaceAvailable(dLayer.DataSourceName);
				case 2:
					// Item 2 is enabled only when the current-expression item exists and the data
					// source's workspace is available. A layer that is not an IDataLayer passes a
					// null name to the workspace check.
					if (!DefinitionQueryHelper.IsExpressionUnselected(_featureLayer))
						return false;
					var dataLayer = _featureLayer as IDataLayer;
					ESRI.ArcGIS.esriSystem.IName dataSourceName = dataLayer != null ? dataLayer.DataSourceName : null;
					return WorkspaceHelper.IsWorkspaceAvailable(dataSourceName);
				default:
					return true;
			}
		}

		protected override String GetItemMessage(Int32 index)
		{
			switch (index)
			{
				case 0:
					return BriteTra.Resources.Resource.DefinitionQueryMultiItem_Manage_Queries_Message;
				case 1:
					return BriteTra.Resources.Resource.DefinitionQueryMultiItem_Turn_Selection_To_Query_Message;
				case 2:
					return ResourcesUI.XtDefinitionQueryManager_CreateQueryFromCurrent_Tooltip;
				case 3:
					return BriteTra.Resources.Resource.DefinitionQueryMultiItem_Empty_Query_Message;
				default:
					Object obj = DefinitionQueryHelper.IsExpressionUnselected(_featureLayer) && index == 4
						? LayerUtils.GetDefinitionExpression(_featureLayer)
						: _holder.get_Expression(index - Items);
					String text = obj as String;
					// A missing or all-whitespace expression gives an empty message instead of the
					// formatted text.
					if ((text == null || (text = text.Trim()).Length <= 0))
					{
						return String.Empty;
					}
					return String.Format(BriteTra.Resources.Resource.DefinitionQueryMultiItem_Query_Message, text);
			}
		}

		protected override Boolean IsSeparator(Int32 index)
		{
			// Returns true only for items 1 and 3, the flag the base class reads as a separator at
			// those positions.
			return ((index == 1) || (index == 3));
		}

		/// <summary>
		/// Text of up to MNAM characters is returned unchanged. Longer text becomes its first 47
		/// characters plus "...", exactly 50 characters in total; for example, a 60-character name
		/// shows 47 characters and the dots. A non-string argument yields null.
		/// </summary>
		private static String TrimQueryName(Object displayExpression)
		{
			String expressionAsString = displayExpression as String;

			if (expressionAsString!= null && expressionAsString.Length > MNAM)
			{
				return expressionAsString.Substring(0, MNAM - 3) + "...";
			}
			return expressionAsString;
		}

		private Int32 Items
		{
			// Count of fixed items before the saved queries: 4, or 5 when IsExpressionUnselected
			// adds the current-expression item at index 4.
			get { return DefinitionQueryHelper.IsExpressionUnselected(_featureLayer) ? 5 : 4; }
		}
	}
}
