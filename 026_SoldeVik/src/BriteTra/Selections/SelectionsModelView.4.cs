/*
 * Provides three commands for the selections view model: deactivating selected items, refreshing a
 * saved selection against its layers' current data, and building a new selection from the
 * intersection of a dragged selection and a target selection. Each command logs on entry, returns
 * early unless the time-limited license check passes and the extension helper is enabled, and logs
 * any exception instead of rethrowing it. The commands work through the shared
 * _selectionManagerExtension, the per-layer selection extensions from SelectionHelpers, the
 * Selections and Layers collections and _mxDocument. Changes are recorded by calling
 * SetDocumentDirty.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;

using System.Windows;
using System.Windows.Input;

using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

using IxdaVan;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.Common.Extensions;
using static SoldeVik.Common.Licensing.License;

using BriteTra.Common;
using BriteTra.Resources;

namespace BriteTra.Selections
{
    internal sealed partial class SelectionsModelView : DependencyObject, IDisposable, INotifyPropertyChanged, IDragSource2, IDropTarget2
    {
        public ICommand DeactivateSelectedItemsCommand
        {
            get
            {
                // A new RelayCommand is built on every get, unlike the other two commands, which
                // are created once and cached.
                return new RelayCommand(param =>
                {
                    Logger.Info(StringLookup.Decrypt("", 60967));
                    try
                    {

                        // The parameter is expected to be the view's selected items; anything that
                        // is not an enumerable of objects becomes null and the command does
                        // nothing.
                        var selToDeactivate = param as IEnumerable<object>;
                        if (TimeLimitedLicense.Check(false, false).Equals(false) || !_ixdaVanExtensionHelper.Enabled || selToDeactivate == null ||
                            selToDeactivate.Count() == 0)
                            return;

                        // Whole selections go to DeactivateSelection and single layer queries go
                        // to DeactivateLayerQuery; items of any other type are skipped.
                        foreach (var item in selToDeactivate)
                        {
                            var sel = item as SelectionExtensionItemWrapper;
                            if (sel != null)
                                DeactivateSelection(sel);
                            else
                            {
                                var activeLayerSel = item as LayerQueryItem;
                                if (activeLayerSel != null)
                                    DeactivateLayerQuery(activeLayerSel);
                            }
                        }
                        SetDocumentDirty();
                        // The document is marked dirty and the view redrawn for every draw phase
                        // after the loop, even if no item matched either type.
                        _mxDocument.ActiveView.PartialRefresh(GetAllDrawPhases(), null, null);
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex, StringLookup.Decrypt("", 58288));
                    }
                });
            }
        }

        public ICommand RefreshSelectionCommand
        {
            get
            {
                // The command is created on first access and the same instance is returned
                // afterwards.
                if (this._refreshSelectionCommand == null)
                {
                    this._refreshSelectionCommand = new RelayCommand(param =>
                    {
                        Logger.Info(StringLookup.Decrypt("", 61731));

                        try
                        {
                            if (TimeLimitedLicense.Check(false, false).Equals(false) || !_ixdaVanExtensionHelper.Enabled)
                                return;

                            var swrap = param as SelectionExtensionItemWrapper;
                            bool modDoc = false;
                            var activeSel = _selectionManagerExtension.Items.FirstOrDefault(item => item.UID == swrap.UID);
                            
                            // Walks the layer query items from last to first, so removing the item
                            // at layerSel never shifts an item that has not been visited yet.
                            var layerSel = swrap.LayersQueryItems.Count - 1;
                            
                            while (layerSel >= 0)
                            {   
                                var sel = swrap.LayersQueryItems[layerSel];
                                var fc = ((IDisplayTable)sel.Layer).DisplayTable as IFeatureClass;

                                // If a layer's display table is not a feature class, the whole
                                // command stops here, so later layers are not refreshed and the
                                // document is not marked dirty.
                                if(fc == null)
                                    return;

                                // fids keeps only the stored object ids that still exist in the
                                // feature class, while fidsByExpression holds the ids the stored
                                // where clause matches now.
                                var fids = SelectionHelpers.GetObjectIdsByIds(fc, sel.QueryItem.FeatureIDs);
                                var fidsByExpression = SelectionHelpers.GetObjectIdsWhere(fc, sel.QueryItem.Expression);
                                var newFeatIDs = fids.Union(fidsByExpression);

                                // An expression that matches nothing is cleared; this counts as a
                                // document change only if there was an expression to clear.
                                if (fidsByExpression.Count() == 0)
                                {
                                    if (string.IsNullOrEmpty(sel.QueryItem.Expression).Equals(false))
                                        modDoc = true;
                                    sel.QueryItem.Expression = string.Empty;
                                }

                                // Example: FeaturesCount 3, stored ids {1,2,3} of which only 1 and
                                // 2 remain, and no expression; the union has 2 ids, so the item is
                                // rewritten with ids {1,2} and a count of 2.
                                if (newFeatIDs.Count() != sel.QueryItem.FeaturesCount) //We must update the selection query item
                                {
                                    modDoc = true;
                                    if (newFeatIDs.Count() == 0)
                                    {
                                        // When nothing is left, the query item is removed from the
                                        // layer's selection extension, from the matching selection
                                        // in the manager, and from the wrapper's list.
                                        var layerSelMan = SelectionHelpers.GetLayerSelectionsExtension(sel.Layer);
                                        layerSelMan.Remove(sel.QueryItem.UID);
                                        activeSel.RemoveLayerSelByID(sel.QueryItem.UID);
                                        swrap.LayersQueryItems.RemoveAt(layerSel);
                                    }
                                    else //We keep the selection 
                                    {
                                        // The item is taken out and put back at the same index
                                        // after its ids are replaced, so its position in the list
                                        // is kept.
                                        swrap.LayersQueryItems.RemoveAt(layerSel);
                                        sel.QueryItem.ClearFeaturesIDs();
                                        sel.QueryItem.AddListIDs(fids);
                                        sel.QueryItem.FeaturesCount= fids.Count() + fidsByExpression.Count();

                                        swrap.LayersQueryItems.Insert(layerSel, sel);
                                    }
                                }
                                --layerSel;
                            }

                            if (modDoc)
                                SetDocumentDirty();
                        }
                        catch (Exception ex)
                        { 
                            Logger.Error(ex, StringLookup.Decrypt("", 58099));
                        }
                    });
                }
                return this._refreshSelectionCommand;
            }
        }

        public ICommand IntersectSelectionsCommand
        {
            get
            {
                if (this._intersectSelectionCommand == null)
                {
                    this._intersectSelectionCommand = new RelayCommand(param =>
                    {
                        Logger.Info(StringLookup.Decrypt("", 62263));
                        try
                        {
                            if (TimeLimitedLicense.Check(false, false).Equals(false) || !_ixdaVanExtensionHelper.Enabled)
                                return;

                            // The parameter carries the drop target selection and the dragged
                            // data, and both must be present.
                            var swrapDrop = param as DraggedDataSelection;
                            if (swrapDrop.DraggedData == null || swrapDrop.Selection == null)
                                return;

                            object swrapDragObj;
                            // The dragged selection wrapper is looked up in the dragged data under
                            // its type's full name.
                            if (swrapDrop.DraggedData.Values.TryGetValue(typeof(SelectionExtensionItemWrapper).FullName, out swrapDragObj) && swrapDragObj != null)
                            {
                                var swrapTarget = swrapDrop.Selection;
                                var swrapDrag = swrapDragObj as SelectionExtensionItemWrapper;

                                if (swrapTarget == null || swrapDrag == null)
                                    return;

                                // The new selection gets a name built from the intersection
                                // template that does not clash with any existing selection name.
                                var newName = SelectionHelpers.GenerateUniqueName(this.Selections.Select(s => s.Name), Resource.SelectionManagerIntersectionsSelectionNameTemplate);
                                // The new selection starts with an empty list of layer selection
                                // ids; ids are added below for each layer whose intersection is
                                // not empty.
                                var newSelItem = _selectionManagerExtension.Add(newName, new List<string>());
                                foreach (var layDraggTmp in swrapTarget.LayersQueryItems)
                                {
                                    ILayer layerDrag = layDraggTmp.Layer;

                                    // Layers are matched by reference, so a target layer with no
                                    // entry in the dragged selection adds nothing to the new
                                    // selection.
                                    var layerDragSelItem = swrapDrag.LayersQueryItems.FirstOrDefault(q => q.Layer == layerDrag);
                                    var layerSelMan = SelectionHelpers.GetLayerSelectionsExtension(layerDrag);

                                    if(layerDragSelItem != null && layerSelMan != null)
                                    {
                                        var fcDrag = ((IDisplayTable)layDraggTmp.Layer).DisplayTable as IFeatureClass;
                                        if (fcDrag == null)
                                            continue;

                                        var fidsDragByExpre = SelectionHelpers.GetObjectIdsWhere(fcDrag, layDraggTmp.QueryItem.Expression);
                                        // Each side's set of features is its stored ids united
                                        // with whatever its where clause matches now, queried on
                                        // the target's feature class for that layer.
                                        var dragFids = layDraggTmp.QueryItem.FeatureIDs.Union(fidsDragByExpre);

                                        var refFeaturesFids = layerDragSelItem.QueryItem.FeatureIDs.Union(SelectionHelpers.GetObjectIdsWhere(fcDrag, layerDragSelItem.QueryItem.Expression));

                                        // Example: the target layer has ids {1,2,3} and an
                                        // expression that matches {4}, and the dragged selection
                                        // has {3,4,5}; the intersection is {3,4} and gets a count
                                        // of 2.
                                        var fids = refFeaturesFids.Intersect(dragFids);

                                        if (fids.Count() != 0)
                                        {
                                            // The query item is created by the layer's own
                                            // selection extension, and only its UID is stored on
                                            // the new selection.
                                            var qSelItem = layerSelMan.CreateSelectionQueryItem();
                                            qSelItem.AddListIDs(fids);
                                            qSelItem.FeaturesCount = fids.Count();
                                            newSelItem.AddLayersSelID(qSelItem.UID);
                                        }
                                    }
                                }
                                
                                // The wrapper is added to Selections even when no layer produced a
                                // non-empty intersection.
                                var newWrapSel = new SelectionExtensionItemWrapper(newSelItem, Layers.Select(x => x.Layer), _mxDocument);
                                this.Selections.Add(newWrapSel);

                            }
                            // This is reached whenever the checks above pass, even if the dragged
                            // data holds no selection wrapper.
                            SetDocumentDirty();
                        }
                        catch (Exception ex)
                        {
                            Logger.Error(ex, StringLookup.Decrypt("", 59094));
                        }
                    });
                }
                return this._intersectSelectionCommand;
            }
        }
    }
}
