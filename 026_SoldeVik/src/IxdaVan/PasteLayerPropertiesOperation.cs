/*
 * Pastes copied layer properties onto a set of map members as an undoable operation and records
 * usage counts. Callers add targets with Add and supply handlers, through the constructor or
 * Handlers, before calling Do, Undo or Redo; each of those throws InvalidOperationException if no
 * handlers are set. Do runs every supported handler on every target, Undo asks each handler to
 * restore the earlier state, and Redo applies the handlers again. Undo and Redo skip targets no
 * longer found on any map of the document. Each pass ends by refreshing the table of contents, the
 * active view and a table window, and handler failures are logged without stopping the remaining
 * handlers or targets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.SystemUI;
using SoldeVik;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Statistics;
using IxdaVan.Utilities;
// ReSharper disable PatternAlwaysOfType

namespace IxdaVan
{
    internal class PasteLayerPropertiesOperation : IOperation
    {
        #region Fields

        /// <summary>
        /// Maps the exact runtime type of a handler to the counter bumped after it applies
        /// successfully. A handler type absent here, including a subclass of a listed type, is
        /// still applied but not counted.
        /// </summary>
        private static readonly Dictionary<Type, StatisticsPropertyType> PastedPropertyStatistics = new Dictionary<Type, StatisticsPropertyType>
        {
            { typeof(DefinitionQueryHandler), StatisticsPropertyType.DefinitionQueryLayerPropertyPasted },
            { typeof(LabelPropertiesCopier), StatisticsPropertyType.LabelingLayerPropertyPasted },
            { typeof(RasterRendererHandler), StatisticsPropertyType.RasterRendererLayerPropertyPasted },
            { typeof(ScaleRangePage), StatisticsPropertyType.ScaleLayerPropertyPasted },
            { typeof(ScaleSymbolsPage), StatisticsPropertyType.ScaleSymbolLayerPropertyPasted },
            { typeof(SelectablePage), StatisticsPropertyType.SelectableLayerPropertyPasted },
            { typeof(SymbologyCopyHandler), StatisticsPropertyType.SymbologyLayerPropertyPasted },
            { typeof(ShowResolutionSetting), StatisticsPropertyType.ShowResolutionLayerPropertyPasted },
            { typeof(ShowMapTipsSetting), StatisticsPropertyType.ShowMapTipsLayerPropertyPasted },
            { typeof(ContrastPropertyCopier), StatisticsPropertyType.ContrastLayerPropertyPasted },
            { typeof(BrightnessLayerEffect), StatisticsPropertyType.BrightnessLayerPropertyPasted },
            { typeof(InteractiveEffectsHandler), StatisticsPropertyType.InteractiveEffectsLayerPropertyPasted },
            { typeof(RasterDisplayQualityPage), StatisticsPropertyType.DisplayQualityLayerPropertyPasted },
            { typeof(ResamplingTypeSetting), StatisticsPropertyType.ResamplingTypeLayerPropertyPasted },
            { typeof(TransparencyCopyHandler), StatisticsPropertyType.TransparencyLayerPropertyPasted },
            { typeof(LayerVisibilityItem), StatisticsPropertyType.VisibilityLayerPropertyPasted },
            { typeof(FieldVisibilityPage), StatisticsPropertyType.FieldsVisibilityLayerPropertyPasted },
            { typeof(FieldAliasesPage), StatisticsPropertyType.FieldsAliasLayerPropertyPasted },
            { typeof(FieldNumberFormatPage), StatisticsPropertyType.FieldNumberFormatLayerPropertyPasted },
            { typeof(FieldOrderCopier), StatisticsPropertyType.FieldOrderLayerPropertyPasted },
            { typeof(LayerNameHandler), StatisticsPropertyType.NameLayerPropertyPasted },
            { typeof(DescriptionPropertyCopier), StatisticsPropertyType.DescriptionLayerPropertyPasted },
            { typeof(CreditsPropertyCopier), StatisticsPropertyType.CreditsLayerPropertyPasted },
            { typeof(TimePropertiesPage), StatisticsPropertyType.TimeLayerPropertyPasted }
        };

        /// <summary>
        /// Document whose maps decide which targets still exist. It is set only when the
        /// application's document is an IMxDocument, which Do, Undo and Redo rely on.
        /// </summary>
        private readonly IMxDocument mDocument;
        private HandlerCollection handlers;
        /// <summary>
        /// Map members to paste into, kept in an ObjectSet backed by an esriSystem set; Add rejects
        /// null.
        /// </summary>
        private readonly ObjectSet<object> targets = new ObjectSet<object>();

        #endregion

        #region Properties

        public HandlerCollection Handlers
        {
            get { return handlers; }
            // Null is rejected, so once set the handlers can be replaced but never cleared.
            set
            {
                if (value == null)
                    throw new ArgumentNullException(StringLookup.Decrypt("", 58860));

                if (!Equals(handlers, value))
                    handlers = value;
            }
        }

        /// <summary>
        /// Undo and Redo are offered only when at least one target was added and handlers are
        /// present.
        /// </summary>
        bool IOperation.CanRedo
        {
            get { return targets.Count > 0 && handlers != null; }
        }

        bool IOperation.CanUndo
        {
            get { return targets.Count > 0 && handlers != null; }
        }

        string IOperation.MenuString
        {
            get { return BriteTra.Resources.Resource.PasteLayerPropertiesCmd_Caption; }
        }

        #region Methods

        /// <summary>
        /// Initializes a new instance of the <see cref="PasteLayerPropertiesOperation"/> class.
        /// </summary>
        /// <param name="application">The application.</param>
        public PasteLayerPropertiesOperation(IApplication application)
        {
            if (application == null)
                throw new ArgumentNullException("");

            mDocument = application.Document as IMxDocument;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PasteLayerPropertiesOperation"/> class.
        /// </summary>
        /// <param name="application">The application.</param>
        /// <param name="handlers">The handlers that paste the properties.</param>
        public PasteLayerPropertiesOperation(IApplication application, HandlerCollection handlers)
            : this(application)
        {
            Handlers = handlers;
        }

        /// <summary>
        /// Registers a target. Call this before Do, since Do, Undo and Redo only visit targets
        /// already added.
        /// </summary>
        public void Add(object mapMember)
        {
            if (mapMember == null)
                throw new ArgumentNullException(StringLookup.Decrypt("", 63670));

            targets.Add(mapMember);
        }

        public void Do()
        {
            EnsureHandlers();

            foreach (object target in targets)
            {
                // The checks run in this order and stop at the first match, so a target
                // implementing more than one of these interfaces is counted once, under the
                // earliest. A target matching none is still pasted into but not counted.
                if (target is IFeatureLayer)
                    StatisticsRegistry.IncrementValue(StringLookup.Decrypt("", 61478), StatisticsPropertyType.PropertiesPastedIntoFeatureLayer, 1);
                else if (target is IRasterLayer)
                    StatisticsRegistry.IncrementValue(StringLookup.Decrypt("", 61478), StatisticsPropertyType.PropertiesPastedIntoRasterLayer, 1);
                else if (target is IMosaicLayer)
                    StatisticsRegistry.IncrementValue(StringLookup.Decrypt("", 61478), StatisticsPropertyType.PropertiesPastedIntoMosaicLayer, 1);
                else if (target is IGroupLayer)
                    StatisticsRegistry.IncrementValue(StringLookup.Decrypt("", 61478), StatisticsPropertyType.PropertiesPastedIntoGroupLayer, 1);
                else if (target is IStandaloneTable)
                    StatisticsRegistry.IncrementValue(StringLookup.Decrypt("", 61478), StatisticsPropertyType.PropertiesPastedIntoTable, 1);

                // Do applies to every target without checking map membership, unlike Undo and
                // Redo.
                ApplyHandlers(target);
            }

            RefreshViews();
        }

        void IOperation.Redo()
        {
            EnsureHandlers();

            foreach (object target in targets)
            {
                // A target removed from all maps since Do is skipped rather than changed; Undo
                // below follows the same rule.
                if (IsOnAnyMap(target))
                    ApplyHandlers(target);
            }

            RefreshViews();
        }

        void IOperation.Undo()
        {
            EnsureHandlers();

            foreach (object target in targets)
            {
                if (IsOnAnyMap(target))
                    RestoreHandlers(target);
            }

            RefreshViews();
        }

        private void EnsureHandlers()
        {
            if (handlers == null)
                throw new InvalidOperationException();
        }

        private bool IsOnAnyMap(object target)
        {
            // Builds an interface identifier for IDisplayTable from its GUID. It is passed to
            // LayerChecker.ExistsOnTheMap together with a predicate that compares references.
            UID displayTableUid = new UIDClass();
            displayTableUid.Value = typeof(IDisplayTable).GUID.ToString(StringLookup.Decrypt("", 59038));

            IMaps maps = mDocument.Maps;

            // Searches each map's layers and then its standalone tables, returning true at the
            // first map holding the target. The lambdas compare references, so an equal but
            // distinct object does not match.
            for (int index = 0; index < maps.Count; index++)
            {
                IMap map = maps[index];

                if (LayerChecker.ExistsOnTheMap(map, displayTableUid, layer => layer == target))
                    return true;

                if (MapExtensionMethods.GetStandaloneTables(map, table => table == target).Any())
                    return true;
            }

            return false;
        }

        private void ApplyHandlers(object target)
        {
            // Handlers run in collection order. One whose IsLayerSupported rejects the target is
            // skipped silently.
            foreach (LayerPropertiesTool handler in handlers)
            {
                try
                {
                    if (!handler.IsLayerSupported(target))
                        continue;

                    handler.Apply(target);

                    StatisticsPropertyType propertyType;
                    // The counter is incremented only after Apply returns without throwing. For
                    // example, a SymbologyCopyHandler that applies counts one
                    // SymbologyLayerPropertyPasted per target.
                    if (PastedPropertyStatistics.TryGetValue(handler.GetType(), out propertyType))
                        StatisticsRegistry.IncrementValue(StringLookup.Decrypt("", 61478), propertyType, 1);
                }
                catch (Exception exception)
                {
                    // Any exception from a handler is logged at info level and the loop moves to
                    // the next handler. One failure therefore still leaves later properties
                    // pasted, and the operation completes.
                    Logger.Info(exception, StringLookup.Decrypt("", 63349));
                }
            }
        }

        private void RestoreHandlers(object target)
        {
            foreach (LayerPropertiesTool handler in handlers)
            {
                try
                {
                    // Only handlers that report CanRestore for this target are undone. Failures
                    // are logged as in ApplyHandlers and do not stop the others.
                    if (handler.CanRestore(target))
                        handler.Restore(target);
                }
                catch (Exception exception)
                {
                    Logger.Info(exception, StringLookup.Decrypt("", 63353));
                }
            }
        }

        private void RefreshViews()
        {
            // Updates the table of contents and redraws the active view before looking for open
            // attribute tables.
            mDocument.UpdateContents();
            mDocument.ActivatedView.Refresh();

            // A new TableWindowClass is used only to look up existing table windows through
            // FindViaFeatureLayer and FindViaTable.
            ITableWindow tableWindow = new TableWindowClass();

            foreach (object target in targets)
            {
                // Targets no longer on any map are skipped. Feature layers are checked before
                // standalone tables.
                if (!IsOnAnyMap(target))
                    continue;

                if (target is IFeatureLayer)
                {
                    ITableWindow layerTableWindow = tableWindow.FindViaFeatureLayer(target as IFeatureLayer, true);
                    if (layerTableWindow != null)
                    {
                        layerTableWindow.Refresh();
                        // Returns after the first table window found and refreshed, so at most one
                        // table window is refreshed per call even with several targets.
                        return;
                    }
                }

                if (target is IStandaloneTable)
                {
                    ITableWindow standaloneTableWindow = tableWindow.FindViaTable(target as ITable, true);
                    if (standaloneTableWindow != null)
                    {
                        standaloneTableWindow.Refresh();
                        return;
                    }
                }
            }
        }

        #endregion
        #endregion

        #region Nested Types

        /// <summary>
        /// Typed collection over an esriSystem set object. Add rejects null, and Remove reports
        /// success by comparing the count before and after the set's Remove.
        /// </summary>
        [DebuggerDisplay("Count")]
        private class ObjectSet<T> : IEnumerable, System.Collections.ICollection, IEnumerable<T>, ICollection<T>
            where T : class
        {
            private readonly ISet set = new SetClass();

            public int Count
            {
                get { return set.Count; }
            }

            public bool IsReadOnly
            {
                get { return false; }
            }

            int System.Collections.ICollection.Count
            {
                get { return Count; }
            }

            bool System.Collections.ICollection.IsSynchronized
            {
                get { return false; }
            }

            object System.Collections.ICollection.SyncRoot
            {
                get { return this; }
            }

            public void Add(T item)
            {
                if (item == null)
                    throw new ArgumentNullException(StringLookup.Decrypt("", 61713));

                set.Add(item);
            }

            public void Clear()
            {
                set.RemoveAll();
            }

            public bool Contains(T item)
            {
                return set.Find(item);
            }

            void ICollection<T>.CopyTo(T[] array, int arrayIndex)
            {
                // Copies items in enumeration order, starting at arrayIndex.
                foreach (T item in this)
                    array[arrayIndex++] = item;
            }

            void System.Collections.ICollection.CopyTo(Array array, int index)
            {
                foreach (T item in this)
                    array.SetValue(item, index++);
            }

            public bool Remove(T item)
            {
                int countBefore = set.Count;
                set.Remove(item);
                int countAfter = set.Count;
                return countBefore > countAfter;
            }

            public IEnumerator<T> GetEnumerator()
            {
                // Enumeration drives the set's own Reset/Next cursor, so starting another
                // enumeration of the same ObjectSet restarts it. Iteration ends when Next returns
                // null or an item that is not a T.
                set.Reset();

                T item;
                while ((item = set.Next() as T) != null)
                    yield return item;
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }
        }

        #endregion
    }
}
