/*
 * Provides WPF commands that activate, add to, refine and deactivate stored selections and layer
 * queries against the ArcMap focus map. Each command body logs its trigger and returns silently
 * unless TimeLimitedLicense.Check passes and the extension helper is enabled. The commands that do
 * the work then call a helper of this class, mark the document dirty and partially redraw the
 * active view with the phases from GetAllDrawPhases. The two Activate commands clear the focus map
 * selection and then execute the matching Add command, so the checks run twice. Exceptions are
 * logged and swallowed, so a failing command never reports an error to its caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Framework;
using SoldeVik.IxdaVan.Logging;
using BriteTra.Common;
using SoldeVik.Common.Extensions;
using ESRI.ArcGIS.Geometry;
using static SoldeVik.Common.Licensing.License;
using System.ComponentModel;
using IxdaVan;

namespace BriteTra.Selections
{
    internal sealed partial class SelectionsModelView : DependencyObject, IDisposable, INotifyPropertyChanged, IDragSource2, IDropTarget2
    {
        /// <summary>
        /// Built on first read and cached in _deactivateCommand, so every binding shares one
        /// RelayCommand instance.
        /// </summary>
        public ICommand DeactivateLayerQueryCommand
        {
            get
            {
                return _deactivateCommand ?? (_deactivateCommand = new RelayCommand(param =>
                {
                    Logger.Info(@"DeactivateLayerQueryCommand triggered");
                    try
                    {
                        // The license and extension checks come before any map work, so a failed
                        // check leaves the selection, the dirty flag and the view untouched.
                        if (!TimeLimitedLicense.Check(false, false) || !_ixdaVanExtensionHelper.Enabled)
                        {
                            return;
                        }
                        // The result of the cast is passed on as it is, so a parameter that is not
                        // a LayerQueryItem reaches DeactivateLayerQuery as null.
                        var queryItem = param as LayerQueryItem;

                        DeactivateLayerQuery(queryItem);
                        SetDocumentDirty();
                        // The redraw follows SetDocumentDirty so the change to the document is
                        // recorded before the view is refreshed.
                        _mxDocument.ActiveView.PartialRefresh(GetAllDrawPhases(), null, null);
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex, @"Deactivating layer query failed.");
                    }
                }));
            }
        }

        #region commands

        /// <summary>
        /// Replaces rather than extends the current selection: the map selection is cleared, then
        /// the cached add command does the rest.
        /// </summary>
        public ICommand ActivateSelectionCommand
        {
            get
            {
                return _activateSelectionCommand ?? (_activateSelectionCommand = new RelayCommand(param =>
                {
                    Logger.Info(@"ActivateSelectionCommand triggered");
                    try
                    {
                        if (!TimeLimitedLicense.Check(false, false) || !_ixdaVanExtensionHelper.Enabled)
                        {
                            return;
                        }
                        _mxDocument.FocusMap.ClearSelection();
                        // AddToCurrentSelectionCommand repeats the license check and is the part
                        // that marks the document dirty and redraws. If param is not a
                        // SelectionExtensionItemWrapper, the inner command returns early, so the
                        // map stays cleared with no dirty flag and no redraw.
                        AddToCurrentSelectionCommand.Execute(param);
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex, @"Activating selection failed.");
                    }
                }));
            }
        }

        public ICommand ActivateSelectedItemsCommand
        {
            get
            {
                // Unlike the single-item commands, this getter builds a new RelayCommand on every
                // read instead of caching one in a field.
                return new RelayCommand(param =>
                {
                    Logger.Info(@"ActivateSelectedItemsCommand triggered");
                    try
                    {
                        // This command also returns when the document or its focus map is null,
                        // because ClearSelection is called on them directly below.
                        if (!TimeLimitedLicense.Check(false, false) || !_ixdaVanExtensionHelper.Enabled || _mxDocument == null || _mxDocument.FocusMap == null)
                        {
                            return;
                        }
                        _mxDocument.FocusMap.ClearSelection();
                        // Delegates to the batch command, which handles a mixed list of selection
                        // wrappers and layer queries.
                        AddItemsToCurrentSelectionCommand.Execute(param);
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex, @"Activating selected items failed.");
                    }
                });
            }
        }

        public ICommand AddToCurrentSelectionCommand
        {
            get
            {
                return _addToCurrentSelectionCommand ?? (_addToCurrentSelectionCommand = new RelayCommand(param =>
                {
                    Logger.Info(@"AddToCurrentSelectionCommand triggered");
                    try
                    {
                        var item = param as SelectionExtensionItemWrapper;
                        // A null or wrongly typed parameter is caught here together with the
                        // license checks, so AddToCurrentSelection only ever receives a real
                        // wrapper.
                        if (!TimeLimitedLicense.Check(false, false) || !_ixdaVanExtensionHelper.Enabled || item == null)
                        {
                            return;
                        }
                        AddToCurrentSelection(item);
                        SetDocumentDirty();
                        _mxDocument.ActiveView.PartialRefresh(GetAllDrawPhases(), null, null);
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex, @"Adding selection item failed.");
                    }
                }));
            }
        }

        /// <summary>
        /// Drawing is paused before the checks. An early return still runs the finally block, which
        /// resumes drawing and refreshes the window.
        /// </summary>
        public ICommand AddItemsToCurrentSelectionCommand
        {
            get
            {
                return new RelayCommand(param =>
                {
                    Logger.Info(@"AddItemsToCurrentSelectionCommand triggered");
                    try
                    {
                        ((IMxApplication2)_application).PauseDrawing = true;

                        var items = param as IEnumerable<object>;
                        // Count() walks the sequence once to reject an empty one, and the foreach
                        // walks it again. For example, an empty list returns here, but the finally
                        // block still refreshes the window.
                        if (!TimeLimitedLicense.Check(false, false) || !_ixdaVanExtensionHelper.Enabled || items == null || items.Count() == 0)
                        {
                            return;
                        }

                        // Items are applied in sequence order. An object that is neither a
                        // SelectionExtensionItemWrapper nor a LayerQueryItem is skipped without a
                        // log entry.
                        foreach (var item in items)
                        {
                            var selectionItem = item as SelectionExtensionItemWrapper;
                            if (selectionItem != null)
                            {
                                AddToCurrentSelection(selectionItem);
                                // The continue stops a wrapper from also being tested as a
                                // LayerQueryItem.
                                continue;
                            }
                            var layerQueryItem = item as LayerQueryItem;
                            if (layerQueryItem != null)
                            {
                                AddQueryToCurrentSelection(layerQueryItem);
                            }
                        }
                        // The document is marked dirty once for the whole batch, not once per
                        // item.
                        SetDocumentDirty();
                        _mxDocument.ActiveView.PartialRefresh(GetAllDrawPhases(), null, null);
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex, @"Adding selected item failed.");
                    }
                    finally
                    {
                        ((IMxApplication2)_application).PauseDrawing = false;
                        // Runs on success, early return and exception alike, so PauseDrawing is
                        // never left switched on. The full window refresh follows the partial view
                        // refresh done inside the try block.
                        _application.RefreshWindow();
                    }
                });
            }
        }

        /// <summary>
        /// Narrows the current map selection using one stored selection, with the work done by
        /// SelectFromCurrentSelection.
        /// </summary>
        public ICommand SelectFromCurrentSelectionCommand
        {
            get
            {
                return _selectFromCurrentSelectionCommand ?? (_selectFromCurrentSelectionCommand = new RelayCommand(param =>
                {
                    Logger.Info(@"SelectFromCurrentSelectionCommand triggered");
                    try
                    {
                        if (!TimeLimitedLicense.Check(false, false) || !_ixdaVanExtensionHelper.Enabled)
                        {
                            return;
                        }
                        var item = param as SelectionExtensionItemWrapper;
                        // The parameter is not checked for null here, so a non-wrapper argument
                        // reaches SelectFromCurrentSelection as null.
                        SelectFromCurrentSelection(item);
                        SetDocumentDirty();
                        _mxDocument.ActiveView.PartialRefresh(GetAllDrawPhases(), null, null);
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex, @"Selecting from current selection failed.");
                    }
                }));
            }
        }

        /// <summary>
        /// The batch form of the narrowing command, built anew on each read, with the same
        /// pause-and-resume drawing pattern as the batch add command.
        /// </summary>
        public ICommand SelectItemsFromCurrentSelectionCommand
        {
            get
            {
                return new RelayCommand(param =>
                {
                    Logger.Info(@"SelectItemsFromCurrentSelectionCommand triggered");
                    try
                    {
                        ((IMxApplication2)_application).PauseDrawing = true;

                        // An empty or missing item list returns before any narrowing is done, and
                        // the finally block still resumes drawing.
                        var items = param as IEnumerable<object>;
                        if (!TimeLimitedLicense.Check(false, false) || !_ixdaVanExtensionHelper.Enabled || items == null || items.Count() == 0)
                        {
                            return;
                        }

                        // Wrappers go to SelectFromCurrentSelection and layer queries to
                        // SelectQueryFromCurrentSelection, one after another in list order. Each
                        // step narrows the result left by the step before it.
                        foreach (var item in items)
                        {
                            var selectionItem = item as SelectionExtensionItemWrapper;
                            if (selectionItem != null)
                            {
                                SelectFromCurrentSelection(selectionItem);
                                continue;
                            }
                            var layerQueryItem = item as LayerQueryItem;
                            if (layerQueryItem != null)
                            {
                                SelectQueryFromCurrentSelection(layerQueryItem);
                            }
                        }

                        SetDocumentDirty();
                        _mxDocument.ActiveView.PartialRefresh(GetAllDrawPhases(), null, null);
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex, @"Selecting from current selection failed.");
                    }
                    finally
                    {
                        ((IMxApplication2)_application).PauseDrawing = false;
                        _application.RefreshWindow();
                    }
                });
            }
        }

        /// <summary>
        /// Cached in _deactivateSelectionCommand, like the other single-item commands.
        /// </summary>
        public ICommand DeactivateSelectionCommand
        {
            get
            {
                return _deactivateSelectionCommand ?? (_deactivateSelectionCommand = new RelayCommand(param =>
                {
                    Logger.Info(@"DeactivateSelectionCommand triggered");
                    try
                    {
                        if (!TimeLimitedLicense.Check(false, false) || !_ixdaVanExtensionHelper.Enabled)
                        {
                            return;
                        }
                        // As with the layer-query variant, a parameter of the wrong type is passed
                        // on as null rather than rejected.
                        var item = param as SelectionExtensionItemWrapper;
                        DeactivateSelection(item);
                        SetDocumentDirty();
                        _mxDocument.ActiveView.PartialRefresh(GetAllDrawPhases(), null, null);
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex, @"Deactivating selection failed.");
                    }
                }));
            }
        }

        #endregion
    }
}
