/*
 * Adds a two-entry menu that turns features of the layer selected in the table of contents into
 * named entries of the selections manager. Popup runs first. It caches the manager extension and
 * the selected feature layer in fields, and it offers the entries only when that layer qualifies
 * and the license and extension checks pass. ItemClick, GetItemEnabled and GetItemCaption all
 * switch on index 0 or 1 and read those cached fields, so they rely on Popup having run. Entry 0
 * stores the current selection's object IDs, and entry 1 asks for a SQL where clause, applies it
 * to the layer and stores the expression.
 */
using ESRI.ArcGIS.Framework;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using BriteTra.Selections;
using SoldeVik.IxdaVan.Tools.SelectionsManager;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.CartoUI;
using ESRI.ArcGIS.Geodatabase;
using System.Windows;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.Utils.AL;
using SoldeVik.Common.Licensing;
using SoldeVik.IxdaVan.UI.View;
using SoldeVik.IxdaVan.UI.ViewModel;
using BriteTra.Resources;

namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
    [ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [ComVisible(true)]
    [Guid("F775DC0A-B579-4441-81EC-827B9C5F5F31")]
    [ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.SelectionManagerMultiItem")]
    public sealed class SelectionManagerMultiItem : SoldeVikBaseMultiItem
    {
        /// <summary>
        /// Holds the same text as the Name set in the constructor.
        /// </summary>
        public const string NAME = "SoldeVik_SelectionManagerMultiItem";

        public SelectionManagerMultiItem()
        {
            Name = "SoldeVik_SelectionManagerMultiItem";
            Message = Resource.SelectionManagerMultiItem_Message;
            Caption = Resource.SelectionManagerMultiItem_Caption;
        }

        /// <summary>
        /// Fetched by Popup only while still null and then kept for later popups; new entries are
        /// added to it.
        /// </summary>
        private BriteTra.Selections.SelectionsManagerExtension _selections;
        /// <summary>
        /// Snapshot of the layer taken at the last Popup; the item handlers act on this field
        /// rather than re-reading SelectedLayer.
        /// </summary>
        private ESRI.ArcGIS.Carto.IFeatureLayer _selectedLayer;
        /// <summary>
        /// Null when there is no document or the selected layer is not a feature layer.
        /// </summary>
        private IFeatureLayer SelectedLayer
        {
            get
            {
                var document = MxDocument;
                return document == null ? null : document.GetSelectedLayer() as ESRI.ArcGIS.Carto.IFeatureLayer;
            }
        }
        
        private ESRI.ArcGIS.ArcMapUI.IMxDocument MxDocument
        {
            get { return Application == null ? null : Application.Document as ESRI.ArcGIS.ArcMapUI.IMxDocument; }
        }

        /// <summary>
        /// Returns how many entries to show: 0 as soon as any check fails, otherwise 2. The layer
        /// is captured before the checks, so the field is refreshed even when the menu ends up
        /// empty.
        /// </summary>
        protected override int Popup(object hook)
        {
            if (Application == null) return 0;
            if (_selections == null)
                _selections = SelectionsUtilities.GetSelectionsManagerExtension();
            _selectedLayer = SelectedLayer;
            if (!SelectionsUtilities.IsAppropriateLayer(_selectedLayer)) return 0;
            if (!License.TimeLimitedLicense.Check(false, true)) return 0;
            if (!IxdaVanExtensionHelper.Enabled) return 0;

            return 2;
        }

        /// <summary>
        /// Index 0 saves the current selection and index 1 runs an attribute query; any other index
        /// does nothing.
        /// </summary>
        protected override void ItemClick(int index)
        {
            if (index == 0)
            {
                LayerSelectionsExtension layerSelections = SelectionsUtilities.GetLayerSelectionsExtension(_selectedLayer);
                IFeatureSelection featureSelection = (IFeatureSelection)_selectedLayer;
                SelectionQueryItem selectedItem = layerSelections.CreateSelectionQueryItem();
                // This entry is defined by an explicit list of object IDs, with its count taken
                // from the selection set.
                selectedItem.AddListIDs(featureSelection.SelectionSet.IDs.AsEnumerable());
                selectedItem.FeaturesCount = featureSelection.SelectionSet.Count;
                // GenerateNextName receives the template and the names of all existing entries to
                // pick the new entry's name.
                string name = SelectionsUtilities.GenerateNextName(_selections.Items.Select(s => s.Name), Resource.SelectionManagerSelectionNameTemplate);
                // The manager entry refers to the query item by its UID alone.
                _selections.Add(name, new List<string> { selectedItem.UID });
                UpdateSelectionWindowDataContext();
            }
            else if (index == 1)
            {
                try
                {
                    // The usage counter is incremented before the dialog opens, so cancelled
                    // attempts are counted too; the finally block releases it whatever the
                    // outcome.
                    global::IxdaVan.StatisticsRegistry.IncrementValue(SelectionsManagerCmd._NAME, StatisticsPropertyType.CreateSelectionByAttribute, 1);


                    // The user's selection combination method decides how the query result merges
                    // with the layer's existing selection.
                    esriSelectionResultEnum combMethod = ((IMxApplication)Application).SelectionEnvironment.CombinationMethod;
                    IFeatureSelection loSelection = (IFeatureSelection)_selectedLayer;
                    ISQLQueryDialog2 dSQL = new SQLQueryDialogClass();

                    bool bInvalidExpression = false;
                    string sqlExpression = string.Empty;
                    IActiveView pActiveView = MxDocument.ActiveView;
                    // Reopens the dialog until a query has been applied or the user cancels. Each
                    // time, the dialog is seeded with the last entered text so a failing
                    // expression can be edited.
                    do
                    {
                        // Cancelling returns without creating an entry; the finally block still
                        // runs.
                        if (!dSQL.DoModalEx(sqlExpression, _selectedLayer, Application.hWnd))
                            return;
                        try
                        {
                            sqlExpression = dSQL.SQLQuery;
                            if (string.IsNullOrEmpty(sqlExpression))
                            {
                                MessageBox.Show(Resource.SelectionManagerSQLQueryEmpty, Resource.IxdaVanName, MessageBoxButton.OK,
                                    MessageBoxImage.Asterisk);
                                // continue jumps to the loop condition, which is still false, so
                                // the dialog opens again.
                                continue;
                            }
                            // Refreshing the selection draw phases both before and after selecting
                            // redraws the old and the new selection.
                            pActiveView.PartialRefresh(esriViewDrawPhase.esriViewGeoSelection | esriViewDrawPhase.esriViewGraphicSelection, null, null);

                            loSelection.SelectFeatures(new QueryFilter() { WhereClause = sqlExpression }, combMethod, false);
                            loSelection.SelectionChanged();
                            pActiveView.PartialRefresh(esriViewDrawPhase.esriViewGeoSelection | esriViewDrawPhase.esriViewGraphicSelection, null, null);
                            MakeDocumentDirty();
                            // Set only after the query applied without an exception, which ends
                            // the loop.
                            bInvalidExpression = true;
                            break;
                        }
                        catch (Exception)
                        {
                            // Any exception while reading or applying the query is reported as an
                            // invalid query, and the loop reopens the dialog.
                            MessageBox.Show(Resource.SelectionManagerSQLQueryInvalid, Resource.IxdaVanName, MessageBoxButton.OK,
                                MessageBoxImage.Asterisk);
                        }
                    }
                    while (!bInvalidExpression);

                    //find out how many records fit that filter
                    int iCount = 0;

                    // The count runs the where clause against the whole feature class, independent
                    // of the combination method. For example, adding a query that matches 5
                    // features to a selection of 10 stores a count of 5, not 15.
                    ITable theTable = ((IDisplayTable)_selectedLayer).DisplayTable;
                    var featClass = theTable as IFeatureClass;
                    // If the display table is not a feature class, the count stays 0 and no entry
                    // is created.
                    if (featClass != null)
                        iCount = featClass.FeatureCount(new QueryFilter { WhereClause = sqlExpression });

                    //create a new selection
                    if (iCount > 0)
                    {
                        // Reached only when at least one feature matches; a query matching nothing
                        // still changes the map selection but adds no entry.
                        SelectionQueryItem selectedItem = SelectionsUtilities.GetLayerSelectionsExtension(_selectedLayer).CreateSelectionQueryItem();
                        // Unlike entry 0, this entry is defined by the expression rather than by a
                        // list of IDs.
                        selectedItem.Expression = sqlExpression;
                        selectedItem.FeaturesCount = iCount;

                        string name = SelectionsUtilities.GenerateNextName(_selections.Items.Select(s => s.Name), Resource.SelectionManagerSelectionNameTemplate);
                        _selections.Add(name, new List<string> { selectedItem.UID });
                        UpdateSelectionWindowDataContext();
                    }
                }
                finally
                {
                    global::IxdaVan.StatisticsRegistry.ReleaseProperties(SelectionsManagerCmd._NAME, false, new StatisticsPropertyType[0]);
                }
            }
        }
        /// <summary>
        /// Entry 0 is enabled only when the layer has a non-empty selection set, and entry 1 is
        /// always enabled.
        /// </summary>
        protected override bool GetItemEnabled(int index)
        {
            if (index == 0)
            {
                ISelectionSet selectionSet = ((IFeatureSelection)_selectedLayer).SelectionSet;
                return selectionSet != null ? selectionSet.Count > 0 : false;
            }
            else if (index == 1)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Does nothing unless the manager window exists, is visible and hosts a
        /// SelectionsManagerView; otherwise it asks that view's model to redisplay so the new entry
        /// appears.
        /// </summary>
        private void UpdateSelectionWindowDataContext()
        {
            var window = ArcGisUtils.FindDockableWindow(Application, global::IxdaVan.ComIdentifiers.ResourceLabels.HeaderLabel);
            if (window == null || !window.IsVisible()) return;
            var view = window.UserData as SelectionsManagerView;
            if (view == null) return;
            (view.DataContext as SelectionsManagerViewModel).UpdateVisibleForm(null); //NOTE: may not be the case, when visible form and data context are different ...
        }

        protected override string GetItemCaption(int index)
        {
            if (index == 0)
            {
                return Resource.SelectionManagerMultiItem_CreateSelection;
            }
            else if (index == 1)
            {
                return Resource.SelectionManagerMultiItem_CreateSelectionByAttribute;
            }
            return string.Empty;
        }

        /// <summary>
        /// Marks the map document as changed, so ArcMap treats it as having unsaved edits.
        /// </summary>
        private void MakeDocumentDirty()
        {
            var doc = MxDocument as IDocumentDirty;
            if (doc != null) doc.SetDirty();
        }
    }
}
