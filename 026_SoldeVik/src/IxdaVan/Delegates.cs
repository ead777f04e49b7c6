/*
 * Declares the delegate types the assembly uses for callbacks: message prompts with optional
 * follow-up actions, single-item and item-pair notifications, predicates, ArcObjects draw-phase
 * hooks, and typed event handlers. The delegates hold no state of their own; callers bind methods
 * to them and invoke them.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace IxdaVan
{
    /// <summary>
    /// The callback and state parameters default to null when the call is made through this
    /// delegate type, so a target may receive null for both.
    /// </summary>
    public delegate void MessageCallback(string title, string message, Action<object> callback = null, object state = null);

    public delegate string ObjectToStringConverter(object value);

    public delegate bool ObjectPredicate2(object value);

    /// <summary>
    /// Unlike MessageCallback, no parameter has a default, so every invocation must pass both
    /// actions and the state explicitly.
    /// </summary>
    internal delegate void TwoStepCallback(string title, string message, Action<object> firstCallback, Action<object> secondCallback, object state);

    /// <summary>
    /// Returns a Task so the caller can await the dialog's result instead of blocking on it.
    /// </summary>
    public delegate Task<SoldeVik.IxdaVan.MahApps.Metro.Controls.Dialogs.MessageDialogResult> MessageDialogRequest(string title, string message);

    public delegate string StringPairFunction(string first, string second);

    /// <summary>
    /// Uses the Carto view draw phase, while DrawPhaseExtHandler below adds a short cache id and
    /// the esriSystem draw phase; the enum types differ, so a handler written for one signature
    /// cannot be assigned to the other.
    /// </summary>
    public delegate void DrawPhaseHandler(object sender, ESRI.ArcGIS.Display.IDisplay display, ESRI.ArcGIS.Carto.esriViewDrawPhase phase);

    public delegate void DrawPhaseExtHandler(object sender, short cacheId, ESRI.ArcGIS.Display.IDisplay display, ESRI.ArcGIS.esriSystem.esriDrawPhase phase);

    /// <summary>
    /// Many delegates here share the signature void(object item), but each is a distinct type: one
    /// method group fits all of them, yet an instance of one cannot be assigned to another.
    /// </summary>
    public delegate void ItemActionHandler(object item);

    public delegate void ItemEventHandler2(object item);

    public delegate void ItemRefreshHandler(object item);

    public delegate void PairActionHandler(object first, object second);

    public delegate void PairEventHandler(object first, object second);

    public delegate void PairIndexHandler(object first, object second, int index);

    public delegate void ItemClosingHandler(object item);

    public delegate void ItemOpenedHandler(object item);

    public delegate void ActiveViewDrawHandler(object sender, ESRI.ArcGIS.Carto.IActiveView view, ESRI.ArcGIS.Carto.esriViewDrawPhase phase, object data, ESRI.ArcGIS.Geometry.IEnvelope envelope);

    internal delegate void ItemCallback(object item);

    internal delegate bool ItemPredicate(object item);

    internal delegate void ItemNotifier(object item);

    internal delegate void ItemHandler(object item);

    internal delegate void ItemRaiser(object item);

    internal delegate bool ItemRangePredicate(object item, int first, int last);

    internal delegate void ItemTrigger(object item);

    internal delegate void RecordEventHandler(object sender, StatusEventArgs e);

    internal delegate void ItemChangedHandler(object sender, RasterCompressionArgs e);

    /// <summary>
    /// Receives the list of combo box items together with the row, the column and a RowAction,
    /// which is defined in Enums.cs.
    /// </summary>
    internal delegate void ComboBoxFillHandler(IList<SoldeVik.AttributeInfo.Independent.Entities.ComboBoxItem> items, int row, int column, RowAction action);

    internal delegate void SelectionHandler(object sender, FlagChangedEventArgs e);

    internal delegate void ValueChangedHandler(object sender, StateChangedEventArgs2 e);

    internal delegate void ValidationHandler(object sender, PointEventArgs e);

    internal delegate void ItemCommandHandler(object sender, ProblemEventArgs e);

    internal delegate void RowActionHandler(object sender, ColumnChangedEventArgs e);

    /// <summary>
    /// Generic over the element type, so one delegate declaration serves collection-change
    /// arguments for any T0.
    /// </summary>
    internal delegate void EventHandler2<T0>(object sender, CollectionChangedArgs<T0> e);
}
