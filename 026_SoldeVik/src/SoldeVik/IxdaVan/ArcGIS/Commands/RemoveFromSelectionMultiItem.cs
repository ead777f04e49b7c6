using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using ESRI.ArcGIS.ADF.BaseClasses;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using static SoldeVik.Common.Licensing.License;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools.SelectionsManager;
using SoldeVik.IxdaVan.UI.Images;
using SoldeVik.IxdaVan.UI.View;
using SoldeVik.IxdaVan.UI.ViewModel;
using IxdaVan;
using BriteTra.Resources;
using BriteTra.Selections;

namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
    /// <summary>
    /// A menu that removes the features selected in the map from the selection queries of a selections project
    /// </summary>
    [Guid("BBDEB28D-7995-40E7-A53B-E2D50B841ED6")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.RemoveFromSelectionMultiItem")]
    [ComVisible(true)]
    public sealed class RemoveFromSelectionMultiItem : SoldeVikBaseMultiItem
    {
        #region Constants

        public const string NAME = "SoldeVik_SMRemoveFromSelectionMultiItem";

        #endregion

        #region Private Data Members

        /// <summary>
        /// The dictionary with selectable items
        /// </summary>
        private IDictionary<String, SelectionExtensionItem> m_Projects;

        /// <summary>
        /// The selections manager
        /// </summary>
        private SelectionsManagerExtension m_SelectionManager;

        /// <summary>
        /// The layer selections manager
        /// </summary>
        private LayerSelectionsExtension m_LayerSelectionsManager;

        /// <summary>
        /// The current selected layer in map
        /// </summary>
        private IFeatureLayer m_FeatureLayer;

        /// <summary>
        /// The mxd document
        /// </summary>
        private IMxDocument m_mxDocument;

        private bool _enum;

        #endregion

        #region Constructor

        /// <summary>
        /// A constructor
        /// </summary>
        public RemoveFromSelectionMultiItem()
        {
            this.Caption = Resource.SelectionManagerMultiItem_RemoveFromSelection;

            //  set menu name and message in statusbar
            this.Name = nameof(RemoveFromSelectionMultiItem);
            this.Message = Resource.SelectionManagerMultiItem_RemoveFromSelection;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets current selected layer in map
        /// </summary>
        private IFeatureLayer SelectedLayer
        {
            get
            {
                //  get current context item
                var currentContext = this.MxDocument?.ContextItem;

                //  if the context item is a feature layer, it is supported for this command
                return currentContext as IFeatureLayer;
            }
        }

        /// <summary>
        /// Gets the arcmap current document (IMxDocument)
        /// </summary>
        public IMxDocument MxDocument
        {
            get
            {
                return m_mxDocument ?? (m_mxDocument = Application.Document as IMxDocument);
            }
        }

        #endregion

        #region SoldeVikBaseMultiItem Overrides

        /// <summary>
        /// Prepares the menu items before the menu is shown
        /// </summary>
        /// <param name="hook"></param>
        /// <returns>The number of menu items</returns>
        protected override int Popup(Object hook)
        {
            _enum = false;

            //  get the current layer and its selections
            m_FeatureLayer = this.SelectedLayer;
            m_LayerSelectionsManager = SelectionsUtilities.FindLayerSelectionsExtension(m_FeatureLayer);
            if (m_SelectionManager == null)
                m_SelectionManager = SelectionsUtilities.GetSelectionsManagerExtension();

            //  if the current context item isn't the selectable one, do not show menu item
            if (Application == null || m_LayerSelectionsManager == null ||
                    !SelectionsUtilities.IsAppropriateLayer(m_FeatureLayer) ||
                    !TimeLimitedLicense.Check(false, true) ||
                    !(IxdaVanExtensionHelper.Enabled))
                return 1;

            // get current project
            m_Projects = new Dictionary<string, SelectionExtensionItem>();
            foreach (var project in m_SelectionManager.Items)
            {
                for (int i = 0; i < m_LayerSelectionsManager.QueriesCount; ++i)
                {
                    if (project.LayersSelIDs.Any(lay => String.Equals(lay, m_LayerSelectionsManager[i].UID,
                        StringComparison.InvariantCultureIgnoreCase)))
                    {
                        m_Projects[m_LayerSelectionsManager[i].UID] = project;
                        break;
                    }
                }
            }

            _enum = m_Projects.Count > 0;

            if (_enum == false)
                return 1;

            return m_Projects.Count;
        }

        /// <summary>
        /// Executes item click event
        /// </summary>
        /// <param name="index"></param>
        protected override void ItemClick(Int32 index)
        {
            try
            {
                //  log statistics
                StatisticsRegistry.IncrementValue(
                    SoldeVik.IxdaVan.Properties.Resources.SelectionManagerMultiItem_RemoveFromSel,
                    StatisticsPropertyType.SelectionManager_RemoveFromSelectionMultiItem, 1);

                if (index >= m_Projects.Count)
                    return;

                //  get selected project
                var pr = m_Projects.ElementAt(index).Value;

                var mnu_QTUID = m_Projects.ElementAt(index).Key;

                // get selected query item
                SelectionQueryItem qry = m_LayerSelectionsManager.GetSelectionQueries().FirstOrDefault(
                    q => string.Equals(q.UID, mnu_QTUID, StringComparison.InvariantCultureIgnoreCase));

                // check do we have selections for the given query
                if (qry != null)
                {
                    HashSet<Int32> featuresIDs = new HashSet<Int32>(qry.FeatureIDs);

                    //  if there is selection in the map, get selection IDs for remove
                    if (!String.IsNullOrEmpty(qry.Expression))
                    {
                        var selSet = ((m_FeatureLayer as IDisplayTable).DisplayTable as IFeatureClass).Select(
                            new QueryFilterClass() { WhereClause = qry.Expression }, esriSelectionType.esriSelectionTypeIDSet,
                            esriSelectionOption.esriSelectionOptionNormal, null);

                        featuresIDs.UnionWith(selSet.IDs.AsEnumerable());
                    }

                    // get features selection IDs
                    var selSetMap = ((IFeatureSelection)m_FeatureLayer).SelectionSet;

                    // remove the map selection from the query
                    featuresIDs.ExceptWith(selSetMap.IDs.AsEnumerable());
                    qry.Expression = String.Empty;
                    qry.ClearFeaturesIDs();
                    qry.AddListIDs(featuresIDs);
                    qry.FeaturesCount = featuresIDs.Count;
                }

                if (qry == null || qry.FeaturesCount == 0)
                    pr.LayersSelIDs.Remove(qry != null ? qry.UID : mnu_QTUID);

                // the last step is to update UI (query form), if it is shown
                IDockableWindow dockableWindow = ArcGisUtils.FindDockableWindow(Application,
                    ComIdentifiers.ResourceLabels.HeaderLabel);
                if (dockableWindow == null || !dockableWindow.IsVisible())
                    return;

                var formControl = dockableWindow.UserData as SelectionsManagerView;
                if (formControl != null)
                {
                    (formControl.DataContext as SelectionsManagerViewModel).UpdateVisibleForm(null);
                }
            }
            finally
            {
                //  save statistics
                StatisticsRegistry.ReleaseProperties(SoldeVik.IxdaVan.Properties.Resources.SelectionManagerMultiItem_RemoveFromSel, false,
                    new StatisticsPropertyType[0]);
            }
        }

        /// <summary>
        /// Method to get item captions
        /// </summary>
        protected override String GetItemCaption(Int32 index)
        {
            if (_enum == false || m_Projects == null || index >= m_Projects.Count)
                return Resource.SlectionManagerMultiItem_Empty;

            var kvPair = m_Projects.ElementAt(index);

            return fReplaceAmpersand(kvPair.Value.Name);
        }

        /// <summary>
        /// Method to return item's enabled condition
        /// </summary>
        protected override Boolean GetItemEnabled(Int32 index)
        {
            if (_enum == false)
                return false;

            ISelectionSet selectionSet = ((IFeatureSelection)m_FeatureLayer).SelectionSet;

            return selectionSet == null ? false : (selectionSet.Count > 0);
        }

        /// <summary>
        /// Method to replace problem chars for adding into menu
        /// </summary>
        private static String fReplaceAmpersand(String val)
        {
            StringBuilder sb = new StringBuilder(val);
            sb.Replace("&", " ");
            sb.Replace("\n", " ");

            return sb.ToString();
        }

        #endregion
    }
}
