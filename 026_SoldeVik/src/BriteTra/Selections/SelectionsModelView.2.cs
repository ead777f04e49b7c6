/*
 * Map-navigation and selection commands for the selections view, each exposed as an ICommand
 * property that wraps a RelayCommand action. Every action logs its start, checks the time-limited
 * license and that _ixdaVanExtensionHelper is enabled, and then works on the shared _mxDocument:
 * pan and zoom commands compute an envelope from the bound item or items and move the active view,
 * while the query commands change the focus map's selection, mark the document dirty and redraw.
 * Most commands are created on first access and cached in a backing field. The two "SelectedItems"
 * commands build a fresh RelayCommand on every get. Every action catches and logs its own
 * exceptions, so a failure never propagates back to the WPF binding that invoked it.
 */
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Geometry;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using BriteTra.Common;

namespace BriteTra.Selections
{
    internal sealed partial class SelectionsModelView : DependencyObject, IDisposable, INotifyPropertyChanged, IxdaVan.IDragSource2, IxdaVan.IDropTarget2
    {
        /// <summary>
        /// Pans to one LayerQueryItem. The command is built on the first get and cached in
        /// _panCommand, so every binding that reads the property shares one instance.
        /// </summary>
        public ICommand PanCommand
        {
            get
            {
                // Lazy creation: a null field means the command has not been requested yet; later
                // gets return the cached object unchanged.
                if (_panCommand == null)
                {
                    this._panCommand = new BriteTra.Common.RelayCommand((Action<object>)(param =>
                    {
                        SoldeVik.IxdaVan.Logging.Logger.Info("SelectionsModelView - PanCommand.Execute");
                        try
                        {
                            // The conditions short-circuit left to right, so the license check and
                            // the Enabled check only run once a document with an active view
                            // exists; if any condition fails, the command silently does nothing.
                            if (this._mxDocument != null && this._mxDocument.ActiveView != null && SoldeVik.Common.Licensing.License.TimeLimitedLicense.Check(false, false) && _ixdaVanExtensionHelper.Enabled)
                            {
                                // Any parameter that is not a LayerQueryItem, including null,
                                // yields a null envelope. The emptiness check below then skips the
                                // pan instead of throwing.
                                IEnvelope env = param is LayerQueryItem ? ((LayerQueryItem)param).GetExtent() : (IEnvelope)null;
                                // Panning to a null or empty envelope is skipped, so the view
                                // stays where it is when the item has no extent.
                                if (!SoldeVik.Utils.AL.GeometryUtils.IsNullOrEmpty((IGeometry)env))
                                    SoldeVik.Utils.AL.ActiveViewExtensions.PanTo(this._mxDocument.ActiveView, env);
                            }
                        }
                        catch (Exception ex)
                        {
                            // The exception is logged and swallowed, so the command stays usable
                            // for the next click.
                            SoldeVik.IxdaVan.Logging.Logger.Error(ex, "SelectionsModelView - PanCommand.Execute");
                        }
                    }));
                }
                return this._panCommand;
            }
        }

        /// <summary>
        /// Works the same way as PanCommand but for a SelectionExtensionItemWrapper parameter, and
        /// caches its instance in _panSelectionCommand.
        /// </summary>
        public ICommand PanSelectionCommand
        {
            get
            {
                if (_panSelectionCommand == null)
                {
                    this._panSelectionCommand = new BriteTra.Common.RelayCommand((Action<object>)(param =>
                    {
                        SoldeVik.IxdaVan.Logging.Logger.Info("SelectionsModelView - PanSelectionCommand.Execute");
                        try
                        {
                            if (this._mxDocument != null && this._mxDocument.ActiveView != null && SoldeVik.Common.Licensing.License.TimeLimitedLicense.Check(false, false) && _ixdaVanExtensionHelper.Enabled)
                            {
                                IEnvelope env = param is SelectionExtensionItemWrapper ? ((SelectionExtensionItemWrapper)param).GetExtent() : (IEnvelope)null;
                                if (!SoldeVik.Utils.AL.GeometryUtils.IsNullOrEmpty((IGeometry)env))
                                    SoldeVik.Utils.AL.ActiveViewExtensions.PanTo(this._mxDocument.ActiveView, env);
                            }
                        }
                        catch (Exception ex)
                        {
                            SoldeVik.IxdaVan.Logging.Logger.Error(ex, "SelectionsModelView - PanSelectionCommand.Execute");
                        }
                    }));
                }
                return this._panSelectionCommand;
            }
        }

        /// <summary>
        /// Expression-bodied: each read of this property constructs a new RelayCommand, so no
        /// instance is shared between bindings. The parameter is expected to be a sequence of
        /// items, typically a list control's selected items.
        /// </summary>
        public ICommand PanToSelectedItemsCommand => (ICommand)new BriteTra.Common.RelayCommand((Action<object>)(param =>
        {
            SoldeVik.IxdaVan.Logging.Logger.Info("SelectionsModelView - PanToSelectedItemsCommand.Execute");
            try
            {
                // The 'as' cast succeeds for any reference-type generic sequence through
                // IEnumerable covariance, for example a List of LayerQueryItem. A non-generic
                // collection fails the cast, becomes null and is rejected below.
                IEnumerable<object> enumerable = param as IEnumerable<object>;
                // Count enumerates the whole sequence once. An empty or missing item list, an
                // expired license, a disabled extension or a missing view ends the command before
                // any extent is computed.
                if (!SoldeVik.Common.Licensing.License.TimeLimitedLicense.Check(false, false) || !_ixdaVanExtensionHelper.Enabled || (this._mxDocument == null || this._mxDocument.ActiveView == null) || (enumerable == null || enumerable.Count<object>() == 0))
                    return;
                // GetItemsExtent turns the whole item set into one envelope, so a single pan
                // covers all selected items rather than one pan per item.
                IEnvelope extent = this.GetItemsExtent(enumerable);
                // A null or empty combined extent leaves the view untouched.
                if (SoldeVik.Utils.AL.GeometryUtils.IsNullOrEmpty((IGeometry)extent))
                    return;
                SoldeVik.Utils.AL.ActiveViewExtensions.PanTo(this._mxDocument.ActiveView, extent);
            }
            catch (Exception ex)
            {
                SoldeVik.IxdaVan.Logging.Logger.Error(ex, "SelectionsModelView - PanToSelectedItemsCommand.Execute");
            }
        }));

        /// <summary>
        /// Zooms the active view to a LayerQueryItem's extent and caches the command in
        /// _zoomCommand. It differs from PanCommand by calling ZoomTo with a third argument of true
        /// instead of PanTo.
        /// </summary>
        public ICommand ZoomCommand
        {
            get
            {
                if (_zoomCommand == null)
                {
                    this._zoomCommand = new BriteTra.Common.RelayCommand((Action<object>)(param =>
                    {
                        SoldeVik.IxdaVan.Logging.Logger.Info("SelectionsModelView - ZoomCommand.Execute");
                        try
                        {
                            // These are the same guards as the pan commands: document, active
                            // view, license and extension state must all pass before any geometry
                            // work happens.
                            if (this._mxDocument != null && this._mxDocument.ActiveView != null && (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Check(false, false) && _ixdaVanExtensionHelper.Enabled))
                            {
                                // The parameter is cast with 'as' and used directly. An exception
                                // raised here is caught by the surrounding handler and only
                                // logged.
                                IEnvelope envelope = (param as LayerQueryItem).GetExtent();
                                if (!SoldeVik.Utils.AL.GeometryUtils.IsNullOrEmpty((IGeometry)envelope))
                                    SoldeVik.Utils.AL.ActiveViewExtensions.ZoomTo(this._mxDocument.ActiveView, envelope, true);
                            }
                        }
                        catch (Exception ex)
                        {
                            SoldeVik.IxdaVan.Logging.Logger.Error(ex, "SelectionsModelView - ZoomCommand.Execute");
                        }
                    }));
                }
                return this._zoomCommand;
            }
        }

        /// <summary>
        /// This is the zoom counterpart of PanSelectionCommand. It takes a
        /// SelectionExtensionItemWrapper and keeps its instance in _zoomSelectionCommand.
        /// </summary>
        public ICommand ZoomSelectionCommand
        {
            get
            {
                if (_zoomSelectionCommand == null)
                {
                    this._zoomSelectionCommand = new BriteTra.Common.RelayCommand((Action<object>)(param =>
                    {
                        SoldeVik.IxdaVan.Logging.Logger.Info("SelectionsModelView - ZoomSelectionCommand.Execute");
                        try
                        {
                            if (this._mxDocument != null && this._mxDocument.ActiveView != null && (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Check(false, false) && _ixdaVanExtensionHelper.Enabled))
                            {
                                IEnvelope envelope = (param as SelectionExtensionItemWrapper).GetExtent();
                                if (!SoldeVik.Utils.AL.GeometryUtils.IsNullOrEmpty((IGeometry)envelope))
                                    SoldeVik.Utils.AL.ActiveViewExtensions.ZoomTo(this._mxDocument.ActiveView, envelope, true);
                            }
                        }
                        catch (Exception ex)
                        {
                            SoldeVik.IxdaVan.Logging.Logger.Error(ex, "SelectionsModelView - ZoomSelectionCommand.Execute");
                        }
                    }));
                }
                return this._zoomSelectionCommand;
            }
        }

        /// <summary>
        /// Like PanToSelectedItemsCommand, this is rebuilt on every property read. It zooms rather
        /// than pans to the envelope that GetItemsExtent derives from the item sequence.
        /// </summary>
        public ICommand ZoomToSelectedItemsCommand => (ICommand)new BriteTra.Common.RelayCommand((Action<object>)(param =>
        {
            SoldeVik.IxdaVan.Logging.Logger.Info("SelectionsModelView - ZoomToSelectedItemsCommand.Execute");
            try
            {
                IEnumerable<object> enumerable = param as IEnumerable<object>;
                // The early-return rules are identical to PanToSelectedItemsCommand, so an empty
                // selection or an unlicensed state is a no-op.
                if (!SoldeVik.Common.Licensing.License.TimeLimitedLicense.Check(false, false) || !_ixdaVanExtensionHelper.Enabled || (this._mxDocument == null || this._mxDocument.ActiveView == null) || (enumerable == null || enumerable.Count<object>() == 0))
                    return;
                IEnvelope extent = this.GetItemsExtent(enumerable);
                if (SoldeVik.Utils.AL.GeometryUtils.IsNullOrEmpty((IGeometry)extent))
                    return;
                SoldeVik.Utils.AL.ActiveViewExtensions.ZoomTo(this._mxDocument.ActiveView, extent, true);
            }
            catch (Exception ex)
            {
                SoldeVik.IxdaVan.Logging.Logger.Error(ex, "SelectionsModelView - ZoomToSelectedItemsCommand.Execute");
            }
        }));

        /// <summary>
        /// Replaces the map's current selection with the one produced by a LayerQueryItem. The
        /// command is cached in _activateCommand.
        /// </summary>
        public ICommand ActivateLayerQueryCommand
        {
            get
            {
                if (this._activateCommand == null)
                {
                    this._activateCommand = (ICommand)new BriteTra.Common.RelayCommand((Action<object>)(param =>
                    {
                        SoldeVik.IxdaVan.Logging.Logger.Info("SelectionsModelView - ActivateLayerQueryCommand.Execute");
                        try
                        {
                            LayerQueryItem layerQueryItem = param as LayerQueryItem;
                            // A null or non-LayerQueryItem parameter ends the command before the
                            // existing selection is touched.
                            if (!SoldeVik.Common.Licensing.License.TimeLimitedLicense.Check(false, false) || !_ixdaVanExtensionHelper.Enabled || layerQueryItem == null)
                                return;
                            // The selection is cleared before the query's selection is added.
                            // Reversing the two steps would wipe out the selection the query just
                            // produced.
                            this._mxDocument.FocusMap.ClearSelection();
                            AddQueryToCurrentSelection(layerQueryItem);
                            // The document is flagged as changed after the selection is modified.
                            // The partial refresh then repaints the phases returned by
                            // GetAllDrawPhases over the whole view, because a null envelope means
                            // the full extent in ArcObjects.
                            this.SetDocumentDirty();
                            this._mxDocument.ActiveView.PartialRefresh(GetAllDrawPhases(), (object)null, (IEnvelope)null);
                        }
                        catch (Exception ex)
                        {
                            SoldeVik.IxdaVan.Logging.Logger.Error(ex, "SelectionsModelView - ActivateLayerQueryCommand.Execute");
                        }
                    }));
                }
                return this._activateCommand;
            }
        }

        /// <summary>
        /// Adds a query's selection on top of whatever is already selected. This is
        /// ActivateLayerQueryCommand without the ClearSelection step, and it is cached in
        /// _addQueryToCurrentSelectionCommand.
        /// </summary>
        public ICommand AddQueryToCurrentSelectionCommand
        {
            get
            {
                if (this._addQueryToCurrentSelectionCommand == null)
                {
                    this._addQueryToCurrentSelectionCommand = (ICommand)new BriteTra.Common.RelayCommand((Action<object>)(param =>
                    {
                        SoldeVik.IxdaVan.Logging.Logger.Info("SelectionsModelView - AddQueryToCurrentSelectionCommand.Execute");
                        try
                        {
                            LayerQueryItem layerQueryItem = param as LayerQueryItem;
                            if (!SoldeVik.Common.Licensing.License.TimeLimitedLicense.Check(false, false) || !_ixdaVanExtensionHelper.Enabled || layerQueryItem == null)
                                return;
                            // The order matches ActivateLayerQueryCommand: the selection is
                            // changed first, then the document is marked dirty, then the view is
                            // redrawn.
                            AddQueryToCurrentSelection(layerQueryItem);
                            this.SetDocumentDirty();
                            this._mxDocument.ActiveView.PartialRefresh(GetAllDrawPhases(), (object)null, (IEnvelope)null);
                        }
                        catch (Exception ex)
                        {
                            SoldeVik.IxdaVan.Logging.Logger.Error(ex, "SelectionsModelView - AddQueryToCurrentSelectionCommand.Execute");
                        }
                    }));
                }
                return this._addQueryToCurrentSelectionCommand;
            }
        }

        /// <summary>
        /// Applies SelectQueryFromCurrentSelection for the bound query and caches the command in
        /// _selectQueryFromCurrentSelectionCommand.
        /// </summary>
        public ICommand SelectQueryFromCurrentSelectionCommand
        {
            get
            {
                if (this._selectQueryFromCurrentSelectionCommand == null)
                {
                    this._selectQueryFromCurrentSelectionCommand = (ICommand)new BriteTra.Common.RelayCommand((Action<object>)(param =>
                    {
                        SoldeVik.IxdaVan.Logging.Logger.Info("SelectionsModelView - SelectQueryFromCurrentSelectionCommand.Execute");
                        try
                        {
                            // Only the license and the extension state are checked here. There is
                            // no null test on the parameter at this point.
                            if (!SoldeVik.Common.Licensing.License.TimeLimitedLicense.Check(false, false) || !_ixdaVanExtensionHelper.Enabled)
                                return;
                            // The parameter is handed over as 'param as LayerQueryItem', so a null
                            // or wrongly typed argument reaches SelectQueryFromCurrentSelection as
                            // null, and that method decides what happens.
                            SelectQueryFromCurrentSelection(param as LayerQueryItem);
                            this.SetDocumentDirty();
                            // The view is redrawn across all draw phases so the changed selection
                            // becomes visible straight away.
                            this._mxDocument.ActiveView.PartialRefresh(GetAllDrawPhases(), (object)null, (IEnvelope)null);
                        }
                        catch (Exception ex)
                        {
                            SoldeVik.IxdaVan.Logging.Logger.Error(ex, "SelectionsModelView - SelectQueryFromCurrentSelectionCommand.Execute");
                        }
                    }));
                }
                return this._selectQueryFromCurrentSelectionCommand;
            }
        }
    }
}
