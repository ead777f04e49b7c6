/*
 * Keeps the set of page layouts a map document holds and tracks which one is active. The manager
 * owns a private list that LayoutList exposes as an IList. List edits set each layout's Hub
 * back-reference, mark the document dirty through the application context and raise
 * CollectionChanged. Activation changes raise ActiveDocumentChanged and LayoutsChanged. Layouts
 * can be built empty, from the context's current page layout, or from a template plus cloned map
 * frames. SaveState and LoadState write and read the list through a variant stream, and the two
 * PrintDocuments overloads switch the active layout in turn to save or print each one, then
 * restore the layout that was active.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using SoldeVik.MultipleLayouts;
using SoldeVik.MultipleLayouts.Properties;
using SoldeVik.Utils.Logging;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Output;
using SoldeVik.MultipleLayouts.Utils;

namespace App.Documents
{
    /// <summary>
    /// Defines the single entry point for operations on the layout's collection.
    /// </summary>
    internal sealed class LayoutManager : IDisposable
    {
        /// <summary>
        /// Raised by SetActiveDocument and by LayoutList when the active layout changes. Handlers
        /// run before the new value is stored, so ActiveDocument still returns the previous layout
        /// inside them. The field target keeps the backing delegate out of serialization.
        /// </summary>
        [field: NonSerialized]
        public event EventHandler ActiveDocumentChanged;

        /// <summary>
        /// Raised after the active-layout field has been updated, so handlers here see the new
        /// ActiveDocument.
        /// </summary>
        [field: NonSerialized]
        public event EventHandler LayoutsChanged;

        #region Fields
        /// <summary>
        /// Held while the save overload of PrintDocuments runs. SaveState reads it to write an
        /// empty state into documents saved during that loop, and Enter throws if the loop is
        /// started again from within itself.
        /// </summary>
        private readonly ReentrancyGuard saveGuard = new ReentrancyGuard();
        /// <summary>
        /// The active layout. It may be null until a layout is added, or after Clear. LayoutList
        /// reads it directly and assigns it through SetCurrent.
        /// </summary>
        private LayoutSyncManager activeDocument;
        private ApplicationContext context;
        /// <summary>
        /// Backing store for every layout. LayoutList holds no items of its own and reads and
        /// writes this list through its parent reference.
        /// </summary>
        private List<LayoutSyncManager> layouts;
        private LayoutList layoutList;
        #endregion
        #region Properties
        /// <summary>
        /// Gets or sets the current map.
        /// </summary>
        /// <value>The current map.</value>
        public LayoutSyncManager ActiveDocument
        {
            get
            {
                return this.activeDocument;
            }
            set
            {
                // The setter always passes no data section, so ApplyFrame receives null.
                this.SetActiveDocument(value, null);
            }
        }

        public LayoutList Layouts
        {
            get
            {
                return this.layoutList;
            }
            private set
            {
                this.layoutList = value;
            }
        }
        #endregion
        #region Constructors.
        /// <summary>
        /// Initializes a new instance of the <see cref="LayoutManager"/> class.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <exception cref="System.ArgumentNullException">Thrown if <paramref name="context"/> is null.</exception>
        public LayoutManager(SoldeVik.MultipleLayouts.ApplicationContext context)
        {
            if (context == null)
            {
                throw new System.ArgumentNullException("context");
            }
            this.context = context;
            this.layouts = new List<LayoutSyncManager>();
            // LayoutList only stores this reference and reads the list created above on each
            // access.
            this.Layouts = new LayoutList(this);
        }
        #endregion
        #region Public methods.
        /// <summary>
        /// Sets the active layout.
        /// </summary>
        /// <param name="map">The map.</param>
        /// <param name="data">The data.</param>
        /// <exception cref="System.ArgumentNullException">Thrown if <b>map</b> is <c>null</c>.</exception>
        public void SetActiveDocument(LayoutSyncManager map, FrameKey data)
        {
            if (map == null)
            {
                throw new System.ArgumentNullException("map");
            }

            // Re-selecting the current layout is a no-op: nothing is deactivated, no frame is
            // applied and no events fire.
            if (this.activeDocument == map)
            {
                return;
            }

            LayoutSyncManager oldMap = this.activeDocument;
            // The outgoing layout is deactivated before any event fires.
            if (oldMap != null)
            {
                Logger.Info("Deactivating structure '{0}'.", this.activeDocument.Name);
                this.activeDocument.Deactivate();
            }
            if (data == null)
            {
                Logger.Info("Selecting (without data section) structure '{0}'.", map.Name);
            }
            else
            {
                Logger.Info("Selecting structure '{0}' for section '{1}'.", data.Name, map.Name);
            }
            // The order matters. ActiveDocumentChanged fires while the field still holds the old
            // layout, then the field is swapped, the new layout applies the data section (which
            // may be null), and LayoutsChanged fires last.
            this.OnActiveDocumentChanged(System.EventArgs.Empty);
            this.activeDocument = map;
            this.activeDocument.ApplyFrame(data);
            this.OnLayoutsChanged(System.EventArgs.Empty);
            if (data == null)
            {
                Logger.Info("Structure '{0}' selected (without data section).", map.Name);
            }
            else
            {
                Logger.Info("Structure '{0}' selected for section '{1}'.", data.Name, map.Name);
            }
        }

        /// <summary>
        /// Wraps an existing page layout without copying it and without adding the result to the
        /// list; the caller decides whether to add it.
        /// </summary>
        internal LayoutSyncManager CreateEmptyDocument(string name, IPageLayout pageLayout)
        {
            if (name == null)
            {
                throw new System.ArgumentNullException("name");
            }
            if (pageLayout == null)
            {
                throw new System.ArgumentNullException("pageLayout");
            }
            LayoutSyncManager ap = new LayoutSyncManager(this.context, name);
            ap.Layout = pageLayout;
            return ap;
        }

        /// <summary>
        /// Builds a new, unlisted layout on a fresh page layout from the context. Page settings
        /// come from the template when it has one, and map frames come from the data sections.
        /// Example: with sections [null, s1 without frame, s2 with frame], only s2 passes the
        /// filter, so the content is cleared and one cloned frame is added. If no section has a
        /// frame, the fresh page layout keeps whatever content CreatePageLayout gave it.
        /// </summary>
        public LayoutSyncManager CreateDocumentFromTemplate(string name, IList<FrameKey> dataSections, LayoutSyncManager template)
        {
            if (name == null)
            {
                throw new System.ArgumentNullException("name");
            }
            LayoutSyncManager newPageLayout = new LayoutSyncManager(this.context, name);
            IPageLayout destinationPageLayout = this.context.CreatePageLayout();
            // A null template, or one without a page layout, leaves the new page layout's defaults
            // in place.
            if (template != null)
            {
                IPageLayout templatePageLayout = template.Layout;
                if (templatePageLayout != null)
                {
                    CopyPageLayout(templatePageLayout, destinationPageLayout);
                }
            }
            if (dataSections != null)
            {
                using (IEnumerator<FrameKey> enumerator = dataSections.Where(HasMapFrame).GetEnumerator())
                {
                    // Content is cleared only once the first qualifying frame is found, so an
                    // empty or frameless list never wipes the page.
                    if (enumerator.MoveNext())
                    {
                        IPageLayout2 destinationPageLayout2 = (IPageLayout2)destinationPageLayout;
                        destinationPageLayout2.ClearContent();
                        do
                        {
                            // Each frame is deep-cloned so the new page never shares a frame
                            // object with the data section it came from.
                            IMapFrame mf = SoldeVik.MultipleLayouts.Utils.Cloneable.DeepClone<IMapFrame>(enumerator.Current.MapFrame);
                            IElement element = mf as IElement;
                            // Locked frames keep their own geometry. Unlocked ones are resized to
                            // the default frame bounds for this page and printer.
                            if (!element.Locked)
                            {
                                IEnvelope bounds = ApplicationContext.GetDefaultMapFrameBounds(destinationPageLayout,
                                    destinationPageLayout2.Printer);
                                element.Geometry = bounds;
                            }
                            SoldeVik.MultipleLayouts.Utils.GraphicsContainerUtils.AddElement(destinationPageLayout, element);
                        }
                        while (enumerator.MoveNext());
                        // Runs once, after all frames are placed.
                        destinationPageLayout.ZoomToWhole();
                    }
                }
            }
            // The page layout is attached only after it is fully built.
            newPageLayout.Layout = destinationPageLayout;
            return newPageLayout;
        }

        /// <summary>
        /// Copies page, ruler, grid, snap guide, view and snap settings from one page layout to
        /// another; graphic elements are not copied. Background, color and border go through
        /// Cloneable.Clone so the two pages do not share those objects.
        /// </summary>
        private static void CopyPageLayout(IPageLayout template, IPageLayout target)
        {
            target.AlignToMargins = template.AlignToMargins;
            target.Page.Background = SoldeVik.MultipleLayouts.Utils.Cloneable.Clone(template.Page.Background);
            target.Page.BackgroundColor = SoldeVik.MultipleLayouts.Utils.Cloneable.Clone(template.Page.BackgroundColor);
            target.Page.Border = SoldeVik.MultipleLayouts.Utils.Cloneable.Clone(template.Page.Border);
            target.Page.FormID = template.Page.FormID;
            target.Page.IsPrintableAreaVisible = template.Page.IsPrintableAreaVisible;
            target.Page.Orientation = template.Page.Orientation;
            target.Page.PageToPrinterMapping = template.Page.PageToPrinterMapping;
            target.Page.StretchGraphicsWithPage = template.Page.StretchGraphicsWithPage;
            target.Page.Units = template.Page.Units;
            target.HorizontalSnapGuides.AreVisible = template.HorizontalSnapGuides.AreVisible;
            target.HorizontalSnapGuides.DrawLevel = template.HorizontalSnapGuides.DrawLevel;
            // Guides are cleared first so the target ends with exactly the template's guides, in
            // the template's index order.
            target.HorizontalSnapGuides.RemoveAllGuides();
            for (int i = 0; i < template.HorizontalSnapGuides.GuideCount; i++)
            {
                target.HorizontalSnapGuides.AddGuide(template.HorizontalSnapGuides.get_Guide(i));
            }
            target.RulerSettings.SmallestDivision = template.RulerSettings.SmallestDivision;
            target.SnapGrid.HorizontalSpacing = template.SnapGrid.HorizontalSpacing;
            target.SnapGrid.IsVisible = template.SnapGrid.IsVisible;
            target.SnapGrid.VerticalSpacing = template.SnapGrid.VerticalSpacing;
            target.VerticalSnapGuides.AreVisible = template.VerticalSnapGuides.AreVisible;
            target.VerticalSnapGuides.DrawLevel = template.VerticalSnapGuides.DrawLevel;
            target.VerticalSnapGuides.RemoveAllGuides();
            for (int i = 0; i < template.VerticalSnapGuides.GuideCount; i++)
            {
                target.VerticalSnapGuides.AddGuide(template.VerticalSnapGuides.get_Guide(i));
            }

            IActiveView templateActiveView = (IActiveView)template;
            IActiveView targetActiveView = (IActiveView)target;
            targetActiveView.ShowRulers = templateActiveView.ShowRulers;
            targetActiveView.ShowScrollBars = templateActiveView.ShowScrollBars;
            targetActiveView.ShowSelection = templateActiveView.ShowSelection;

            IGraphicSnapEnvironment templateGraphicSnapEnvironment = (IGraphicSnapEnvironment)template;
            IGraphicSnapEnvironment targetGraphicSnapEnvironment = (IGraphicSnapEnvironment)target;

            targetGraphicSnapEnvironment.SnapTolerance = templateGraphicSnapEnvironment.SnapTolerance;
            targetGraphicSnapEnvironment.SnapAgentOrder = templateGraphicSnapEnvironment.SnapAgentOrder;
            // The agent list is rebuilt from scratch rather than sharing agent objects with the
            // template.
            targetGraphicSnapEnvironment.ClearSnapAgents();
            for (int i = 0; i < templateGraphicSnapEnvironment.SnapAgentCount; i++)
            {
                // Each agent is recreated as a new instance of the same COM class, found through
                // its persisted class ID. The type carries over, but state set on the template's
                // agent does not. A created object that is not an IGraphicSnap is skipped.
                IGraphicSnap toClone = templateGraphicSnapEnvironment.get_SnapAgent(i);
                Guid classId;
                ((IPersist)toClone).GetClassID(out classId);
                IGraphicSnap clone = Activator.CreateInstance(Type.GetTypeFromCLSID(classId)) as IGraphicSnap;
                if (clone != null)
                {
                    targetGraphicSnapEnvironment.AddSnapAgent(clone);
                }
            }

        }

        /// <summary>
        /// Saves each listed layout to its own document file. Every pair whose key is in the list
        /// and whose path is non-empty is made active and then written with SaveAsDocument. Pairs
        /// with unknown layouts or empty paths are skipped. The layout active at entry is restored
        /// in the finally block, even if a save throws.
        /// </summary>
        public void PrintDocuments(IEnumerable<KeyValuePair<LayoutSyncManager, string>> fileName)
        {
            if (fileName == null)
            {
                throw new System.ArgumentNullException("fileName");
            }

            LayoutSyncManager primaryMap = this.activeDocument;
            try
            {
                // While the guard is held, SaveState writes a zero count and an empty name, so
                // each saved file carries no multiple-layout state. A nested call throws before
                // any layout is switched.
                using (var lockObject = this.saveGuard.Enter())
                {
                    foreach (KeyValuePair<LayoutSyncManager, string> toDump in fileName)
                    {
                        if (this.layouts.Contains(toDump.Key) && !string.IsNullOrEmpty(toDump.Value))
                        {
                            // Activation goes through the property, so events fire and the layout
                            // applies a null data section before it is saved.
                            if (this.activeDocument != toDump.Key)
                            {
                                this.ActiveDocument = toDump.Key;
                            }
                            this.context.Application.SaveAsDocument(toDump.Value, true);
                        }
                    }
                }
            }
            finally
            {
                this.ActiveDocument = primaryMap;
            }
        }

        /// <summary>
        /// Prints each listed layout through a single PagePrinter, activating it first; layouts not
        /// in the list are skipped. Unlike the save overload, this one takes no guard. A layout
        /// whose printing fails is logged inside PagePrinter, and the loop moves on.
        /// </summary>
        public void PrintDocuments(IEnumerable<LayoutSyncManager> items)
        {
            if (items == null)
            {
                throw new System.ArgumentNullException("items");
            }
            LayoutSyncManager primaryMap = this.activeDocument;
            try
            {
                PagePrinter printerConnector = new PagePrinter(this);
                foreach (LayoutSyncManager map in items)
                {
                    bool exists = this.layouts.Contains(map);
                    if (exists)
                    {
                        if (this.activeDocument != map)
                        {
                            this.ActiveDocument = map;
                        }
                        printerConnector.PrintDocument(map);
                    }
                }
            }
            finally
            {
                // Restores the layout that was active on entry, firing the activation events again
                // if it changed.
                this.ActiveDocument = primaryMap;
            }
        }

        /// <summary>
        /// Creates the initial layout from the current page layout.
        /// </summary>
        internal void InitializeDocument(string name)
        {
            // Uses the context's current page layout itself, not a copy.
            IPageLayout pageLayout = this.context.PageLayout;

            // A null or empty name falls back to the default name from the resources.
            if (string.IsNullOrEmpty(name))
            {
                name = Resources.StringResource02;
            }
            LayoutSyncManager ap = this.CreateEmptyDocument(name, pageLayout);
            // Assigned directly, so no activation events fire. AddChecked below neither raises
            // CollectionChanged nor marks the document dirty.
            this.activeDocument = ap;

            this.Layouts.AddChecked(ap);

            // Activation happens last, once the layout is both current and listed.
            this.activeDocument.Activate();
        }

        /// <summary>
        /// Reads what SaveState wrote: a count, the name of the layout that was active, then that
        /// many layouts. The layout whose name equals the stored name becomes active; with
        /// duplicate names, the last one read wins. Layouts are added without events or dirtying.
        /// </summary>
        internal void LoadState(IVariantStream stream)
        {
            var cp = default(string);
            try
            {
                var count = VariantStreamUtils.ReadStruct<int>(stream);
                cp = VariantStreamUtils.ReadString(stream);
                for (var i = 0; i < count; i++)
                {
                    var ap = new LayoutSyncManager(this.context);
                    ap.LoadFromStream(stream);
                    if (string.Equals(cp, ap.Name))
                    {
                        this.activeDocument = ap;
                    }

                    this.Layouts.AddChecked(ap);
                }
            }
            finally
            {
                // The finally block runs even when reading fails part-way. If nothing was loaded,
                // for instance because the stored count was zero, one layout is built from the
                // current page layout under the stored name, or under the default name when none
                // was read. Otherwise the active layout is bound to the context's current page
                // layout and activated. If no layout is active, nothing is activated here.
                if (this.layouts.Count == 0)
                {
                    this.InitializeDocument(cp);
                }
                else if (this.activeDocument != null)
                {
                    this.activeDocument.Layout = this.context.PageLayout;

                    this.activeDocument.Activate();
                }
            }
        }
        #endregion
        #region Serialization section.
        /// <summary>
        /// Writes the count, the active layout's name, then each layout. A single layout is saved
        /// as count zero, which LoadState turns back into one layout built from the current page
        /// layout under that name. Example: with three layouts and B active, it writes 3, "B", then
        /// the three layouts in list order. While saveGuard is held, it writes 0 and an empty
        /// string.
        /// </summary>
        internal void SaveState(IVariantStream stream)
        {
            var count = 0;
            var cw = string.Empty;
            if (!this.saveGuard.IsActive)
            {
                if (this.layouts.Count > 1)
                {
                    count = this.layouts.Count;
                }
                if (this.activeDocument != null)
                {
                    cw = this.activeDocument.Name;
                }
            }
            VariantStreamUtils.WriteStruct(stream, count);
            VariantStreamUtils.WriteString(stream, cw);
            for (var i = 0; i < count; i++)
            {
                this.layouts[i].SaveToStream(stream);
            }
        }
        #endregion
        #region Overriden IDisposable members.
        /// <summary>
        /// Unsubscribes every handler from both events, disposes each layout that implements
        /// IDisposable, detaches and clears the list, and drops the context. Handlers are removed
        /// one by one from a snapshot of the invocation list.
        /// </summary>
        public void Dispose()
        {
            if (this.ActiveDocumentChanged != null)
            {
                Delegate[] delegates = this.ActiveDocumentChanged.GetInvocationList();
                foreach (Delegate del in delegates)
                {
                    EventHandler toRemove = (EventHandler)del;
                    this.ActiveDocumentChanged -= toRemove;
                }
            }
            if (this.LayoutsChanged != null)
            {
                Delegate[] delegates = this.LayoutsChanged.GetInvocationList();
                foreach (Delegate del in delegates)
                {
                    EventHandler toRemove = (EventHandler)del;
                    this.LayoutsChanged -= toRemove;
                }
            }

            foreach (LayoutSyncManager storedMap in this.layouts)
            {
                IDisposable toDispose = storedMap as IDisposable;

                if (toDispose != null)
                    toDispose.Dispose();
            }
            // Clears each layout's Hub and empties the list without raising CollectionChanged.
            this.Layouts.DetachAll();
            this.context = null;
        }
        #endregion
        #region Helper methods.
        /// <summary>
        /// Copies the delegate to a local so that a handler removed between the null check and the
        /// call cannot cause a null invocation.
        /// </summary>
        private void OnActiveDocumentChanged(EventArgs e)
        {
            EventHandler temp = this.ActiveDocumentChanged;
            if (temp != null)
            {
                temp(this, e);
            }
        }

        private void OnLayoutsChanged(EventArgs e)
        {
            // Same local-copy pattern as OnActiveDocumentChanged.
            EventHandler temp = this.LayoutsChanged;
            if (temp != null)
            {
                temp(this, e);
            }
        }
        #endregion

        /// <summary>
        /// Filter for CreateDocumentFromTemplate: keeps only non-null sections that carry a map
        /// frame.
        /// </summary>
        private static bool HasMapFrame(FrameKey e)
        {
            return e != null && e.MapFrame != null;
        }

        /// <summary>
        /// An IList view over the manager's private layout list. Public edits set or clear each
        /// layout's Hub, mark the document dirty, raise CollectionChanged with the kind of change,
        /// and make a layout current when none is. The internal AddChecked and DetachAll skip
        /// events and dirtying; they serve loading and disposal.
        /// </summary>
        [System.Diagnostics.DebuggerDisplay("Count = {Count}")]
        public class LayoutList : IList<LayoutSyncManager>, System.Collections.IList
        {
            #region Fields.
            /// <summary>
            /// Counts nested CollectionChanged dispatches. While it is above zero,
            /// CheckNotReentrant may refuse edits.
            /// </summary>
            private readonly ReentrancyCounter<LayoutSyncManager> notificationCounter = new ReentrancyCounter<LayoutSyncManager>();
            private LayoutManager parent;
            #endregion
            #region Events.
            /// <summary>
            /// Occurs when the collection has changed.
            /// </summary>
            [field: NonSerialized]
            public event ItemHandler<LayoutSyncManager> CollectionChanged;
            #endregion

            internal LayoutList(LayoutManager parent)
            {
                this.parent = parent;
            }

            #region Public methods.
            /// <summary>
            /// Appends the non-null items in order, then raises one AddRange notification holding
            /// only the items actually added. Example: with 3 layouts, adding [a, null, b] inserts
            /// a at 3 and b at 4, the count goes from 3 to 5, and the event carries [a, b]. If
            /// nothing was added, no event fires. When no layout is active, the first added one, at
            /// the old count, becomes current.
            /// </summary>
            public virtual void AddRange(IEnumerable<LayoutSyncManager> items)
            {
                this.CheckNotReentrant();
                if (items == null)
                {
                    throw new ArgumentNullException("items");
                }
                int oldCount = this.Count;
                foreach (LayoutSyncManager toAdd in items)
                {
                    if (toAdd != null)
                    {
                        this.InsertInternal(this.Count, toAdd);
                    }
                }
                int newCount = this.Count;
                if (oldCount != newCount)
                {
                    LayoutSyncManager[] newItems = new LayoutSyncManager[newCount - oldCount];
                    for (int ii = 0; ii < newItems.Length; ii++)
                    {
                        newItems[ii] = this.parent.layouts[oldCount + ii];
                    }
                    this.OnCollectionChanged(new CollectionChangedEventArgs<LayoutSyncManager>(CompressionLevel.AddRange, newItems));
                    if (this.parent.activeDocument == null)
                    {
                        this.SetCurrent(this.parent.layouts[oldCount]);
                    }
                }
            }

            /// <summary>
            /// Removes the item, then reinserts it into the shortened list, so newIndex counts
            /// positions after the removal. Example: [a, b, c] with Move(0, 2) becomes [b, c] and
            /// then [b, c, a]. The active layout and Hub are left as they are.
            /// </summary>
            public virtual void Move(int oldIndex, int newIndex)
            {
                this.CheckNotReentrant();
                LayoutSyncManager item = this.parent.layouts[oldIndex];
                this.parent.layouts.RemoveAt(oldIndex);
                this.parent.layouts.Insert(newIndex, item);
                this.OnCollectionChanged(new CollectionChangedEventArgs<LayoutSyncManager>(CompressionLevel.Move, new LayoutSyncManager[] { item }));
            }

            public int IndexOf(LayoutSyncManager item)
            {
                return this.parent.layouts.IndexOf(item);
            }

            /// <summary>
            /// No duplicate check is made. The item is inserted at index, announced with an Add
            /// notification, and becomes current when no layout is active.
            /// </summary>
            public void Insert(int index, LayoutSyncManager item)
            {
                this.CheckNotReentrant();
                if (item == null)
                {
                    throw new ArgumentNullException("item");
                }
                this.InsertInternal(index, item);
                this.OnCollectionChanged(new CollectionChangedEventArgs<LayoutSyncManager>(CompressionLevel.Add, new LayoutSyncManager[] { item }));
                if (this.parent.activeDocument == null)
                {
                    this.SetCurrent(item);
                }
            }

            /// <summary>
            /// Detaches the layout's Hub before removing it, then announces the removal. If it was
            /// the active layout, the layout that moved into its index becomes active, or the new
            /// last one when the removed layout was last. Example: [a, b, c] with c active:
            /// RemoveAt(2) leaves a count of 2, equal to the index, so b becomes active.
            /// </summary>
            public void RemoveAt(int index)
            {
                this.CheckNotReentrant();
                LayoutSyncManager old = this.parent.layouts[index];
                old.Hub = null;
                this.parent.layouts.RemoveAt(index);
                this.OnCollectionChanged(new CollectionChangedEventArgs<LayoutSyncManager>(CompressionLevel.Remove, new LayoutSyncManager[] { old }));
                if (Equals(old, this.parent.ActiveDocument))
                {
                    LayoutSyncManager newMap = null;
                    if (this.Count > 0 && this.Count > index)
                    {
                        newMap = this[index];
                    }
                    else if (this.Count > 0 && this.Count == index)
                    {
                        newMap = this[index - 1];
                    }
                    this.parent.ActiveDocument = newMap;
                }
            }
            #endregion
            #region IList<LayoutSyncManager> members.
            /// <summary>
            /// Gets or sets the layout at the specified index.
            /// </summary>
            /// <value></value>
            public LayoutSyncManager this[int index]
            {
                get
                {
                    return this.parent.layouts[index];
                }
                // Replacing with an equal item does nothing. Otherwise the old item's Hub is
                // cleared, the new item is attached and stored, and a Replace notification is
                // raised.
                set
                {
                    this.CheckNotReentrant();
                    if (value == null)
                    {
                        throw new ArgumentNullException("value");
                    }
                    if (!Equals(this.parent.layouts[index], value))
                    {
                        LayoutSyncManager current = this.parent.ActiveDocument;
                        // Computed before the slot is overwritten, since afterwards the old layout
                        // is no longer at this index.
                        bool isCurrent = current != null && Equals(this.parent.layouts[index], current);
                        this.parent.layouts[index].Hub = null;
                        value.Hub = this.parent;
                        this.parent.layouts[index] = value;
                        this.OnCollectionChanged(new CollectionChangedEventArgs<LayoutSyncManager>(CompressionLevel.Replace, new LayoutSyncManager[] { value }));
                        // The new item becomes current only if the replaced layout was active and
                        // no longer appears anywhere in the list. If it is still listed at another
                        // index, it stays active.
                        if (isCurrent && !this.Contains(current))
                        {
                            this.SetCurrent(value);
                        }
                    }
                }
            }

            /// <summary>
            /// Adds a map into the collection.
            /// </summary>
            /// <param name="item">The item.</param>
            /// <exception cref="ArgumentNullException">Thrown if <paramref name="item"/> is <c>null</c>.</exception>
            /// <exception cref="InvalidOperationException">Thrown if the collection is being notified of a change.</exception>
            public void Add(LayoutSyncManager item)
            {
                if (item == null)
                {
                    throw new ArgumentNullException("item");
                }
                // Delegates to Insert at the end, so it shares Insert's reentrancy check,
                // notification and current-layout handling.
                this.Insert(this.Count, item);
            }

            /// <summary>
            /// Removes all the items from the collection.
            /// </summary>
            public void Clear()
            {
                // Runs the reentrancy check, detaches and empties the list, and raises an
                // ItemDeleted notification with an empty array. It then clears the current layout
                // through SetCurrent, which fires both activation events but does not deactivate
                // the old layout.
                this.CheckNotReentrant();
                this.DetachAll();
                this.OnCollectionChanged(new CollectionChangedEventArgs<LayoutSyncManager>(CompressionLevel.ItemDeleted, new LayoutSyncManager[0]));
                this.SetCurrent(null);
            }

            public bool Contains(LayoutSyncManager item)
            {
                return this.parent.layouts.Contains(item);
            }

            public void CopyTo(LayoutSyncManager[] array, int arrayIndex)
            {
                this.parent.layouts.CopyTo(array, arrayIndex);
            }

            /// <summary>
            /// Gets the number of items in the collection.
            /// </summary>
            /// <value></value>
            public int Count
            {
                get
                {
                    return this.parent.layouts.Count;
                }
            }

            /// <summary>
            /// Gets a value indicating whether this collection is read-only.
            /// </summary>
            public bool IsReadOnly
            {
                get
                {
                    // Reports the backing List's flag, which is false, so the view accepts writes.
                    return ((IList<LayoutSyncManager>)this.parent.layouts).IsReadOnly;
                }
            }

            /// <summary>
            /// Removes the first occurence of specified item.
            /// </summary>
            /// <param name="item">The item to remove.</param>
            /// <returns>
            /// <strong>true</strong> if item was successfully removed from the collection; otherwise returns <strong>false</strong>. This method also returns false if item is not found in the original collection.
            /// </returns>
            public bool Remove(LayoutSyncManager item)
            {
                // Removes only the first match found by IndexOf. RemoveAt then handles the
                // notification and any change of active layout.
                int index = this.IndexOf(item);
                if (index >= 0)
                {
                    this.RemoveAt(index);
                    return true;
                }
                return false;
            }

            public IEnumerator<LayoutSyncManager> GetEnumerator()
            {
                // Returns the backing list's own enumerator, so changing the list during
                // enumeration makes the enumerator throw on its next step.
                return this.parent.layouts.GetEnumerator();
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return this.GetEnumerator();
            }

            #endregion
            #region IList members.
            int System.Collections.IList.Add(object value)
            {
                // Add always appends, so the new item's index is Count - 1. A value that is not a
                // LayoutSyncManager fails the cast before anything changes.
                this.Add((LayoutSyncManager)value);
                return this.Count - 1;
            }

            void System.Collections.IList.Clear()
            {
                this.Clear();
            }

            bool System.Collections.IList.Contains(object value)
            {
                return this.Contains((LayoutSyncManager)value);
            }

            int System.Collections.IList.IndexOf(object value)
            {
                return this.IndexOf((LayoutSyncManager)value);
            }

            void System.Collections.IList.Insert(int index, object value)
            {
                this.Insert(index, (LayoutSyncManager)value);
            }

            bool System.Collections.IList.IsFixedSize
            {
                get
                {
                    return ((System.Collections.IList)this.parent.layouts).IsFixedSize;
                }
            }

            bool System.Collections.IList.IsReadOnly
            {
                get
                {
                    return this.IsReadOnly;
                }
            }

            void System.Collections.IList.Remove(object value)
            {
                this.Remove((LayoutSyncManager)value);
            }

            void System.Collections.IList.RemoveAt(int index)
            {
                this.RemoveAt(index);
            }

            object System.Collections.IList.this[int index]
            {
                get
                {
                    return this[index];
                }
                set
                {
                    this[index] = (LayoutSyncManager)value;
                }
            }
            #endregion
            #region ICollection members.
            void System.Collections.ICollection.CopyTo(Array array, int index)
            {
                ((System.Collections.ICollection)this.parent.layouts).CopyTo(array, index);
            }

            int System.Collections.ICollection.Count
            {
                get
                {
                    return this.Count;
                }
            }

            bool System.Collections.ICollection.IsSynchronized
            {
                get
                {
                    return ((System.Collections.ICollection)this.parent.layouts).IsSynchronized;
                }
            }

            object System.Collections.ICollection.SyncRoot
            {
                get
                {
                    return ((System.Collections.ICollection)this.parent.layouts).SyncRoot;
                }
            }
            #endregion

            protected IDisposable SuppressNotifications()
            {
                // Increments the counter and returns the counter itself. Disposing it decrements
                // again, so nested suppressions unwind in order.
                this.notificationCounter.Enter();
                return this.notificationCounter;
            }

            protected void CheckNotReentrant()
            {
                // An edit is refused only when a CollectionChanged dispatch is in progress and
                // more than one handler is subscribed. With a single handler, edits made inside
                // that handler are allowed and raise a nested notification.
                if (this.notificationCounter.IsActive)
                {
                    ItemHandler<LayoutSyncManager> temp = this.CollectionChanged;
                    if (temp != null)
                    {
                        if (temp.GetInvocationList().Length > 1)
                        {
                            throw new InvalidOperationException("Layout collection locked");
                        }
                    }
                }
            }

            protected virtual void OnCollectionChanged(CollectionChangedEventArgs<LayoutSyncManager> e)
            {
                // Every notified change first marks the application document dirty. It then
                // invokes the handlers with the counter raised so CheckNotReentrant can see the
                // dispatch; the using block lowers the counter again even if a handler throws.
                ApplicationContext ap = this.parent.context;
                ap.MakeDocumentDirty();
                ItemHandler<LayoutSyncManager> handler = this.CollectionChanged;
                if (handler != null)
                {
                    using (var lck = this.SuppressNotifications())
                    {
                        handler(this, e);
                    }
                }
            }

            internal void RaiseCollectionChanged(CollectionChangedEventArgs<LayoutSyncManager> e)
            {
                // Exposes OnCollectionChanged to internal callers, with the same dirtying and
                // reentrancy tracking as list edits.
                this.OnCollectionChanged(e);
            }

            private void InsertInternal(int index, LayoutSyncManager item)
            {
                // Attaches the manager as the layout's Hub before storing it. Insert, AddRange and
                // AddChecked all go through here.
                item.Hub = this.parent;
                this.parent.layouts.Insert(index, item);
            }

            private void SetCurrent(LayoutSyncManager newMap)
            {
                // Changes the active layout without SetActiveDocument's deactivation, frame
                // application or logging, but with the same event order: ActiveDocumentChanged
                // before the field changes, LayoutsChanged after. Null is accepted.
                EventArgs e = System.EventArgs.Empty;
                this.parent.OnActiveDocumentChanged(e);
                this.parent.activeDocument = newMap;
                this.parent.OnLayoutsChanged(System.EventArgs.Empty);
            }

            internal void AddChecked(LayoutSyncManager map)
            {
                // Appends without the reentrancy check, CollectionChanged, dirtying or making the
                // layout current. InitializeDocument and LoadState use it while building the list.
                if (map == null)
                {
                    throw new ArgumentNullException("item");
                }
                this.InsertInternal(this.Count, map);
            }

            internal void DetachAll()
            {
                // Clears every Hub before emptying the list so no removed layout keeps a reference
                // to the manager. Raises nothing.
                foreach (LayoutSyncManager item in this.parent.layouts)
                {
                    item.Hub = null;
                }
                this.parent.layouts.Clear();
            }

            /// <summary>
            /// Depth counter returned by SuppressNotifications. Each Enter must be paired with a
            /// Dispose for IsActive to fall back to false.
            /// </summary>
            internal class ReentrancyCounter<T> : IDisposable
            {
                private int depth;
                public void Dispose()
                {
                    this.depth--;
                }

                public void Enter()
                {
                    this.depth++;
                }

                public bool IsActive
                {
                    get
                    {
                        return this.depth > 0;
                    }
                }
            }
        }

        /// <summary>
        /// Single-level guard. Enter throws InvalidOperationException when the guard is already
        /// held; otherwise it raises the depth to one and returns itself, so a using block releases
        /// it. Dispose is implemented explicitly, so it is reached through the returned
        /// IDisposable.
        /// </summary>
        private class ReentrancyGuard : IDisposable
        {
            private int depth;

            public bool IsActive
            {
                get
                {
                    return this.depth > 0;
                }
            }

            public IDisposable Enter()
            {
                if (this.IsActive)
                {
                    throw new System.InvalidOperationException();
                }
                this.depth++;
                return this;
            }

            void IDisposable.Dispose()
            {
                this.depth--;
            }
        }

        /// <summary>
        /// Sends a layout's pages to the context's printer through a GDI device context created for
        /// that printer.
        /// </summary>
        private class PagePrinter
        {
            [DllImport("gdi32.dll")]
            private static extern Int32 GetDeviceCaps(IntPtr hdc, Int32 nIndex);

            [DllImport("gdi32.dll")]
            private static extern IntPtr CreateDC(string lpszDriver, string lpszDevice, string lpszOutput, IntPtr lpInitData
                );

            [DllImport("gdi32.dll")]
            private static extern bool DeleteDC(IntPtr hdc);

            private readonly LayoutManager owner;

            public PagePrinter(LayoutManager parent)
            {
                this.owner = parent;
            }

            public void PrintDocument(LayoutSyncManager map)
            {
                this.PrintLayout(map);
            }

            /// <summary>
            /// Creates a device context for the printer's driver and name, asks the page how many
            /// printer pages it needs, and outputs the active view once per page between
            /// StartPrinting and FinishPrinting. Any exception is logged with the layout name
            /// rather than thrown. The device context is deleted in the finally block whenever one
            /// was created.
            /// </summary>
            private void PrintLayout(LayoutSyncManager map)
            {
                IntPtr hDC = IntPtr.Zero;
                try
                {
                    IPageLayout pageLayout = map.Layout;
                    IActiveView av = pageLayout as IActiveView;
                    IPrinter printer = this.owner.context.Printer;
                    // The spool job is named after the layout.
                    printer.SpoolFileName = map.Name;
                    hDC = CreateDC(printer.DriverName, printer.Paper.PrinterName, string.Empty, System.IntPtr.Zero);
                    IEnvelope envelope = new EnvelopeClass();
                    IEnvelope pageBounds = new EnvelopeClass();
                    short count;
                    pageLayout.Page.PrinterPageCount(printer, 0, out count);
                    // Page numbers are one-based, so the loop runs from 1 up to the reported count
                    // inclusive.
                    for (short i = 1; i <= count; i++)
                    {
                        pageLayout.Page.GetDeviceBounds(printer, i, 0, printer.Resolution, envelope);
                        tagRECT deviceRect;
                        // Shifts the page's device bounds by the values GetDeviceCaps returns for
                        // index 112 (horizontal) and index 113 (vertical), then resets the
                        // envelope to start at the origin with the same width and height. Example:
                        // XMin 100, XMax 5000 and a returned value of 50 give left 50, right 4950
                        // and an envelope width of 4900.
                        deviceRect.bottom = (int)(envelope.YMax - GetDeviceCaps(hDC, 113));
                        deviceRect.left = (int)(envelope.XMin - GetDeviceCaps(hDC, 112));
                        deviceRect.right = (int)(envelope.XMax - GetDeviceCaps(hDC, 112));
                        deviceRect.top = (int)(envelope.YMin - GetDeviceCaps(hDC, 113));
                        envelope.PutCoords(0, 0, deviceRect.right - deviceRect.left, deviceRect.bottom - deviceRect.top);
                        pageLayout.Page.GetPageBounds(printer, i, 0, pageBounds);
                        // FinishPrinting runs after every page attempt, even when StartPrinting or
                        // Output throws.
                        try
                        {
                            int setupHdc = printer.StartPrinting(envelope, hDC.ToInt32());
                            // Output draws into the handle StartPrinting returned, at the printer
                            // resolution, using the origin-based device rectangle and this page's
                            // bounds.
                            av.Output(setupHdc, (int)printer.Resolution, ref deviceRect, pageBounds, null);
                        }
                        finally
                        {
                            printer.FinishPrinting();
                        }
                    }
                }
                catch (System.Exception e)
                {
                    Logger.Error(e, "Failed to print layout '{0}'.", map.Name);
                }
                finally
                {
                    if (hDC != IntPtr.Zero)
                    {
                        DeleteDC(hDC);
                    }
                }
            }
        }
    }
}
