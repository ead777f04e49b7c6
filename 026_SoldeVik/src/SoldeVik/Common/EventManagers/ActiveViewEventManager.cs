/*
 * Relays notifications from an ArcGIS active view (a map or a page layout) as .NET events, through
 * the generic bridge base class it derives from. Each constructor reduces its argument to an
 * IActiveView and hands it to Initialize. The private On methods then forward each notification,
 * with Sender first, to whichever subscribers are attached at that moment.
 */
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geometry;
using System;
using IxdaVan;

namespace SoldeVik.Common.EventManagers
{
    public sealed class ActiveViewEventManager : ComEventBridgeBase<IActiveView>
    {
        #region Public Events
        /// <summary>
        /// The field-targeted attribute applies to the compiler-generated delegate field behind the
        /// event, so subscribers are left out when this object is serialized; each event below does
        /// the same.
        /// </summary>
        [field: NonSerialized]
        public event DrawPhaseHandler AfterDraw;

        [field: NonSerialized]
        public event DrawPhaseExtHandler AfterItemDraw;

        [field: NonSerialized]
        public event ItemActionHandler ContentsChanged;

        [field: NonSerialized]
        public event ItemEventHandler2 ContentsCleared;

        [field: NonSerialized]
        public event ItemRefreshHandler FocusMapChanged;

        [field: NonSerialized]
        public event PairActionHandler ItemAdded;

        [field: NonSerialized]
        public event PairEventHandler ItemDeleted;

        [field: NonSerialized]
        public event PairIndexHandler ItemReordered;

        [field: NonSerialized]
        public event ItemClosingHandler SelectionChanged;

        [field: NonSerialized]
        public event ItemOpenedHandler SpatialReferenceChanged;

        [field: NonSerialized]
        public event ActiveViewDrawHandler ViewRefreshed;
        #endregion

        #region Constructors
        /// <summary>
        /// Initialize is not called here, so this instance starts without a view.
        /// </summary>
        public ActiveViewEventManager() { }

        /// <summary>
        /// The as cast yields null when the layout does not implement IActiveView, and that null is
        /// passed on to Initialize unchanged.
        /// </summary>
        public ActiveViewEventManager(IPageLayout pageLayout)
            : this(pageLayout as IActiveView)
        { }

        /// <summary>
        /// As with the page layout overload, a map that is not an IActiveView reaches Initialize as
        /// null.
        /// </summary>
        public ActiveViewEventManager(IMap map)
            : this(map as IActiveView)
        { }

        public ActiveViewEventManager(IActiveView activeView)
        {
            Initialize(activeView);
        }

        public ActiveViewEventManager(ESRI.ArcGIS.Framework.IDocument document)
        {
            if (document == null)
                throw new ArgumentNullException("document");

            // A document that is not an IMxDocument is accepted without error and leaves the
            // instance without a view, as the parameterless constructor does.
            IMxDocument m = document as IMxDocument;
            if (m != null)
                Initialize(m.ActiveView);
        }
        #endregion

        private void OnAfterDraw(IDisplay Display, esriViewDrawPhase phase)
        {
            {
                // Copying the delegate into a local before the null check means a subscriber
                // removed on another thread between the check and the call cannot cause a
                // NullReferenceException; every On method below follows this pattern.
                var evt = AfterDraw;
                if (evt != null)
                    evt(Sender, Display, phase);
            }
        }

        private void OnViewRefreshed(IActiveView view, esriViewDrawPhase phase, object data, IEnvelope envelope)
        {
            {
                var evt = ViewRefreshed;
                if (evt != null)
                    evt(Sender, view, phase, data, envelope);
            }
        }

        private void OnAfterItemDraw(short index, IDisplay marginalia, ESRI.ArcGIS.esriSystem.esriDrawPhase drawPhase)
        {
            {
                // The index, display and draw phase pass through unchanged, and the display
                // argument is the one named marginalia.
                var evt = AfterItemDraw;
                if (evt != null)
                    evt(Sender, index, marginalia, drawPhase);
            }
        }

        /// <summary>
        /// This and the other parameterless notifications give subscribers nothing beyond Sender.
        /// </summary>
        private void OnFocusMapChanged()
        {
            {
                var evt = FocusMapChanged;
                if (evt != null)
                    evt(Sender);
            }
        }

        private void OnSpatialReferenceChanged()
        {
            {
                var evt = SpatialReferenceChanged;
                if (evt != null)
                    evt(Sender);
            }
        }

        private void OnContentsChanged()
        {
            {
                var evt = ContentsChanged;
                if (evt != null)
                    evt(Sender);
            }
        }

        private void OnContentsCleared()
        {
            {
                var evt = ContentsCleared;
                if (evt != null)
                    evt(Sender);
            }
        }

        private void OnSelectionChanged()
        {
            {
                var evt = SelectionChanged;
                if (evt != null)
                    evt(Sender);
            }
        }

        private void OnItemAdded(object item)
        {
            {
                var evt = ItemAdded;
                if (evt != null)
                    evt(Sender, item);
            }
        }

        private void OnItemDeleted(object item)
        {
            {
                var evt = ItemDeleted;
                if (evt != null)
                    evt(Sender, item);
            }
        }

        /// <summary>
        /// toIndex is passed on as received, and the item's previous position is not included.
        /// </summary>
        private void OnItemReordered(object item, int toIndex)
        {
            {
                var evt = ItemReordered;
                if (evt != null)
                    evt(Sender, item, toIndex);
            }
        }
    }
}
