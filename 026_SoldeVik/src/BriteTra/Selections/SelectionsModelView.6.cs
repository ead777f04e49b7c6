/*
 * Defines the toolbar and context-menu commands of the selections view model, mostly as
 * RelayCommands built on first read and cached in backing fields. Every command except the rename
 * and info ones starts by checking the time-limited license and that the extension helper is
 * enabled, and logs any exception instead of rethrowing it. Export rebuilds a layer selection set
 * from a query item and writes those features to a feature class the user picks. The removal
 * commands ask for confirmation, then hand single items or batches to RemoveSelection or
 * RemoveQuery. The info command reports how many features match a query expression.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Interop;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.GeoDatabaseUI;
using BriteTra.Common;
using SoldeVik.Common.UI;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.Utils.AL;
using IxdaVan;
using License = SoldeVik.Common.Licensing.License;
using Resource=BriteTra.Resources.Resource;

namespace BriteTra.Selections
{
    internal sealed partial class SelectionsModelView : DependencyObject, IDisposable, INotifyPropertyChanged, IDragSource2, IDropTarget2
    {
        #region Properties

        public ICommand ExportToDataset
        {
            get
            {
                // The command expects a LayerQueryItem as its parameter. All of its work runs
                // inside the try, so a failure at any step is only logged and nothing is exported.
                return _exportToDatasetCommand ?? (_exportToDatasetCommand = new RelayCommand((param) =>
               {
                   Logger.Info(Resource.StatisticsViewLogExportFields);

                   try
                   {
                       // A failed license check or a disabled extension ends the command silently,
                       // with no message to the user.
                       if (!License.TimeLimitedLicense.Check(false, false) || !_ixdaVanExtensionHelper.Enabled) return;

                       var queryItem = param as LayerQueryItem;

                       // Only layers whose display table is a feature class can be exported. A
                       // standalone table gives null here and the command stops.
                       var featureClass = ((IDisplayTable)queryItem.Layer).DisplayTable as IFeatureClass;

                       if (featureClass == null) return;

                       var gxDialogHelper = new GxDialogProvider
                       {
                           ButtonText = Resource.Save,
                           Title = Resource.SelectOutputStorage,
                           Multiselect = false,
                       };
                       // Clearing the filters first leaves exactly three target kinds: a
                       // geodatabase feature class, which is the default filter, a shapefile and
                       // an SDE feature class.
                       gxDialogHelper.Filters.RemoveAllFilters();
                       gxDialogHelper.Filters.AddFilter(new FeatureClassFilter(), true);
                       gxDialogHelper.Filters.AddFilter(new ShapefileFilter(), false);
                       gxDialogHelper.Filters.AddFilter(new SdeFeatureClassFilter(), false);
                       var definition = new GxDatasetSaveResult();

                       // A cancelled dialog returns false, so nothing is created.
                       if (!gxDialogHelper.ShowSaveDialog(Owner, definition, string.Empty)) return;

                       // Picking an existing object is refused with a warning, so the export never
                       // writes over an existing dataset.
                       if (definition.ReplacingObject)
                       {
                           System.Windows.Forms.MessageBox.Show(Resource.ErrorCannotOverwriteGeodatabase, Resource.IxdaVanName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                           return;
                       }

                       if(definition.Workspace == null) return;

                       // The workspace is read through IDataset because its FullName gives the
                       // IWorkspaceName that the output name object needs.
                       IDataset dataset = (IDataset)definition.Workspace;
                       var name = new FeatureClassNameClass();
                       name.WorkspaceName = dataset.FullName as IWorkspaceName;

                       // When the user saves inside a feature dataset, the new class is nested
                       // there. Otherwise it goes straight into the workspace.
                       if (definition.FeatureDataset != null)
                       {
                           name.FeatureDatasetName = definition.FeatureDataset.FullName as IDatasetName;
                       }

                       name.Name = definition.Name.Trim();

                       // The selection set comes from the layer returned by CopyPersistStream, not
                       // from queryItem.Layer itself.
                       var featureSelection = ((IFeatureSelection)(ArcGisExtensions.CopyPersistStream((ESRI.ArcGIS.esriSystem.IPersistStream)queryItem.Layer) as IFeatureLayer)).SelectionSet;

                       var oIDsSelection = featureSelection.IDs.AsEnumerable().ToArray();
                       var oIDs = queryItem.QueryItem.FeatureIDs.Union(SelectionHelpers.GetObjectIdsWhere(featureClass, queryItem.QueryItem.Expression)).ToArray();

                       // Removing the current IDs before adding the query's IDs makes the set hold
                       // exactly the query's features. For example, a set {1,2}, stored IDs {2,5}
                       // and an expression matching {5,7} give a union of {2,5,7}; the set
                       // empties, then becomes {2,5,7}.
                       GeodatabaseBridge.RemoveList(featureSelection, ref oIDsSelection);
                       GeodatabaseBridge.AddList(featureSelection, ref oIDs);

                       var exportOperation = new ExportOperation();

                       // The owner window's handle is passed as the parent window for the export's
                       // own dialogs.
                       var appHWND = ((IntPtr)new WindowInteropHelper(_window).Handle).ToInt32();

                       // The arguments are the source dataset name, no query filter, the prepared
                       // selection set, no geometry definition, the chosen output name and the
                       // parent handle.
                       exportOperation.ExportFeatureClass((((IDisplayTable)queryItem.Layer).DisplayTable as IDataset).FullName as IDatasetName,
                                                          null,
                                                          featureSelection,
                                                          null,
                                                          name,
                                                          appHWND);
                   }
                   catch (Exception ex)
                   {
                       Logger.Error(ex, Resource.StatisticsViewLogExportFieldsError);
                   }
               }));
            }
        }

        public ICommand RenameSelectionCommand
        {
            get
            {
                // Only switches a wrapper into edit mode. There is no license check, and any other
                // parameter type is ignored.
                return _renameSelectionCommand ?? (_renameSelectionCommand = new RelayCommand((param) =>
               {
                   var item = param as SelectionExtensionItemWrapper;
                   if(item != null)
                       item.IsEditing = true;
               }));
            }
        }

        public ICommand RemoveSelectedCommand
        {
            get
            {
                // Works on SelectedQuery, not on the parameter. It routes the item to the matching
                // single-item command, which runs its own license check and confirmation. A value
                // of any other type does nothing.
                return _removeSelectedCommand ?? (_removeSelectedCommand = new RelayCommand((param) =>
               {
                   Logger.Info(Resource.StatisticsViewLogRemoveItems);

                   try
                   {
                       if (!License.TimeLimitedLicense.Check(false, false) || !_ixdaVanExtensionHelper.Enabled) return;

                       if (SelectedQuery == null)
                           return;

                       if (SelectedQuery is SelectionExtensionItemWrapper)
                           RemoveSelectionCommand.Execute(SelectedQuery);
                       else if (SelectedQuery is LayerQueryItem)
                           RemoveQueriesCommand.Execute(SelectedQuery);
                   }
                   catch (Exception ex)
                   {
                       Logger.Error(ex, Resource.StatisticsViewLogRemoveItemsError);
                   }
               }));
            }
        }

        /// <summary>
        /// Unlike the other commands, this one builds a new RelayCommand each time the property is
        /// read.
        /// </summary>
        public ICommand RemoveSelectedItemsCommand => new RelayCommand((param) =>
        {
            Logger.Info(Resource.StatisticsViewLogRemoveItems);

            try
            {
                // With no parameter, the items come from the tags of the selected tree nodes. A
                // non-null parameter that is not an IEnumerable<object> becomes null, and the
                // command stops at the next check.
                var selectionItems = param == null
                    ? SelectedItems.Select(x => ((BriteTra.UI.Controls.TreeNode)x).Tag).ToList()
                    : param as IEnumerable<object>;

                if (!License.TimeLimitedLicense.Check(false, false) || !_ixdaVanExtensionHelper.Enabled || 
                    selectionItems == null || !selectionItems.Any()) 
                    return;

                // A single confirmation covers the whole batch.
                if (System.Windows.Forms.MessageBox.Show(Resource.SelectionsManagerRemoveSelectionsConfirmation, Resource.IxdaVanName,
                                    MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) ==
                    DialogResult.No)
                {
                    return;
                }

                // Layer queries are removed while the loop runs. Selection wrappers are collected
                // and removed afterwards, so every query goes before any selection. Items of other
                // types are skipped.
                var queues = new List<object>();
                foreach (var s in selectionItems)
                {
                    if (s is SelectionExtensionItemWrapper)
                        queues.Add(s);
                    else if (s is LayerQueryItem)
                        RemoveQuery(s);
                }
                foreach (var s in queues)
                    RemoveSelection(s);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, Resource.StatisticsViewLogRemoveItemsError);
            }
        });

        public ICommand RemoveSelectionCommand
        {
            get
            {
                // The parameter goes unchanged to RemoveSelection. The document is marked dirty
                // only when the user confirms and the removal does not throw.
                return _removeSelectionCommand ?? (_removeSelectionCommand = new RelayCommand((param) =>
               {
                   Logger.Info(Resource.StatisticsViewLogRemoveSelection);

                   try
                   {
                       if (!License.TimeLimitedLicense.Check(false, false) || !_ixdaVanExtensionHelper.Enabled) return;

                       if (System.Windows.Forms.MessageBox.Show(Resource.SelectionsManagerRemoveLayerQueryConfirmation,
                                    Resource.IxdaVanName,
                                    MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == DialogResult.No)
                           return;

                       RemoveSelection(param);
                       SetDocumentDirty();
                   }
                   catch (Exception ex)
                   {
                       Logger.Error(ex, Resource.StatisticsViewLogRemoveSelectionError);
                   }
               }));
            }
        }

        public ICommand RemoveQueriesCommand
        {
            get
            {
                // Uses the same confirmation text as the selection removal. The parameter goes
                // unchanged to RemoveQuery, and the document is then marked dirty.
                return _removeQueriesCommand ?? (_removeQueriesCommand = new RelayCommand((param) =>
               {
                   Logger.Info(Resource.StatisticsViewLogRemoveLayerQuery);

                   try
                   {
                       if (!License.TimeLimitedLicense.Check(false, false) || !_ixdaVanExtensionHelper.Enabled) return;

                       if (System.Windows.Forms.MessageBox.Show(Resource.SelectionsManagerRemoveLayerQueryConfirmation,
                                    Resource.IxdaVanName,
                                    MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == DialogResult.No)
                           return;

                       RemoveQuery(param);
                       SetDocumentDirty();
                   }
                   catch (Exception ex)
                   {
                       Logger.Error(ex, Resource.StatisticsViewLogRemoveLayerQueryError);
                   }
               }));
            }
        }

        public ICommand RemoveAllQueriesCommand
        {
            get
            {
                // Clears every query listed for SelectedLayer. Each query is removed from the
                // layer selection extension, and its features are taken out of the layer's current
                // selection.
                return _removeAllQueriesCommand ?? (_removeAllQueriesCommand = new RelayCommand((param) =>
                {
                    Logger.Info(Resource.StatisticsViewLogRemoveAllLayerQueries);

                    try
                    {
                        if (!License.TimeLimitedLicense.Check(false, false) || !_ixdaVanExtensionHelper.Enabled) return;

                        var featureSelection = SelectedLayer as IFeatureSelection;

                        // The geo-selection phase is refreshed both before and after the change,
                        // so areas that lose their selection are redrawn as well as the new state.
                        _mxDocument.ActiveView.PartialRefresh(esriViewDrawPhase.esriViewGeoSelection, SelectedLayer, null);

                        var numSelections = 0;

                        foreach (var queryItem in LayerExtensionSelectionQueries)
                        {
                            _layerSelectionExtension.Remove(queryItem.UID);

                            // A subtract by where clause removes every matching feature, including
                            // ones that were selected by other means. For example, if features 3
                            // and 4 are selected and the expression matches 4 and 9, only 3 stays
                            // selected.
                            featureSelection.SelectFeatures(new QueryFilterClass { WhereClause = queryItem.Expression },
                                esriSelectionResultEnum.esriSelectionResultSubtract, false);

                            numSelections++;
                        }


                        // SelectionChanged is raised once, after all the subtractions. The
                        // document becomes dirty only if at least one query was processed.
                        if (numSelections > 0)
                        {
                            featureSelection.SelectionChanged();
                            SetDocumentDirty();
                        }

                        _mxDocument.ActiveView.PartialRefresh(esriViewDrawPhase.esriViewGeoSelection, SelectedLayer, null);

                        // The list is cleared only after the loop, because the loop enumerates it.
                        LayerExtensionSelectionQueries.Clear();
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex, Resource.StatisticsViewLogRemoveAllLayerQueriesError);
                    }
                }));
            }
        }

        public ICommand SelectionInfoCommand
        {
            get
            {
                // The count uses only the query's expression, not its stored feature IDs, so it
                // can differ from the set that export builds. A layer without a feature class
                // reports 0, and the number is appended straight to the message text.
                return _selectionInfoCommand ?? (_selectionInfoCommand = new RelayCommand((param =>
                {
                    var obj = param as LayerQueryItem;
                    var fc = ((IDisplayTable)obj.Layer).DisplayTable as IFeatureClass;
                    var num = fc?.FeatureCount(new QueryFilterClass { WhereClause = obj.QueryItem.Expression }) ?? 0;
                    System.Windows.Forms.MessageBox.Show(Resource.LayerSelectionManagerFeaturesSelectedMessage + num,  Resource.IxdaVanName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                })));
            }
        }

        #endregion Properties
    }
}
