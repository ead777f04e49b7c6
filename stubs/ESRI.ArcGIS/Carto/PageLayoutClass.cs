// Stand-in for the host's API (ESRI.ArcGIS.Carto.PageLayoutClass): a page layout that keeps its page, guides, grid,
// ruler, snap agents, printer and the elements added to it, and finds the frame of a map among them. It draws nothing.
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Output;
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Carto
{
    public class PageLayoutClass : IPageLayout, IPageLayout2, IPageLayout3, IActiveView, IGraphicsContainer, IGraphicSnapEnvironment, IActiveViewEvents_Event
    {
        private readonly List<IElement> elements = new List<IElement>();
        private readonly List<IGraphicSnap> snapAgents = new List<IGraphicSnap>();
        private int next;

        public IPage Page { get; } = new PageClass();
        public ISnapGuides HorizontalSnapGuides { get; } = new SnapGuidesClass();
        public ISnapGuides VerticalSnapGuides { get; } = new SnapGuidesClass();
        public ISnapGrid SnapGrid { get; } = new SnapGridClass();
        public IRulerSettings RulerSettings { get; } = new RulerSettingsClass();
        public bool AlignToMargins { get; set; }
        public void ZoomToWhole() { }

        public IPrinter Printer { get; private set; }
        public void ClearContent() => DeleteAllElements();
        public bool DelayEvents { get; set; }

        public IEnvelope Extent { get; set; }
        public IEnvelope FullExtent { get; set; }
        public IScreenDisplay ScreenDisplay { get; set; }
        public IMap FocusMap { get; set; }
        public IGraphicsContainer GraphicsContainer => this;
        public bool ShowRulers { get; set; }
        public bool ShowScrollBars { get; set; }
        public bool ShowSelection { get; set; }
        public void Refresh() { }
        public void PartialRefresh(esriViewDrawPhase phase, object data, IEnvelope envelope) { }
        public void ContentsChanged() => ContentsChangedEvent?.Invoke();
        public void PrinterChanged(IPrinter printer) => Printer = printer;
        public void Output(int hDC, int Dpi, ref tagRECT pixelBounds, IEnvelope VisibleBounds, ITrackCancel trackCancel) { }

        public void AddElement(IElement Element, int zorder)
        {
            elements.Add(Element);
            ItemAdded?.Invoke(Element);
        }

        public void DeleteElement(IElement Element)
        {
            if (elements.Remove(Element))
                ItemDeleted?.Invoke(Element);
        }

        public void DeleteAllElements()
        {
            elements.Clear();
            ContentsCleared?.Invoke();
        }

        public IFrameElement FindFrame(object frameObject)
        {
            foreach (IElement element in elements)
                if ((element as IMapFrame)?.Map == frameObject || (element as IMapSurroundFrame)?.MapSurround == frameObject)
                    return element as IFrameElement;
            return null;
        }

        public void Reset() => next = 0;
        public IElement Next() => next < elements.Count ? elements[next++] : null;

        public double SnapTolerance { get; set; }
        public int SnapAgentOrder { get; set; }
        public int SnapAgentCount => snapAgents.Count;
        public IGraphicSnap get_SnapAgent(int Index) => snapAgents[Index];
        public void AddSnapAgent(IGraphicSnap snapAgent) => snapAgents.Add(snapAgent);
        public void ClearSnapAgents() => snapAgents.Clear();

        public event IActiveViewEvents_AfterDrawEventHandler AfterDraw;
        public event IActiveViewEvents_AfterItemDrawEventHandler AfterItemDraw;
        private event IActiveViewEvents_ContentsChangedEventHandler ContentsChangedEvent;
        event IActiveViewEvents_ContentsChangedEventHandler IActiveViewEvents_Event.ContentsChanged { add => ContentsChangedEvent += value; remove => ContentsChangedEvent -= value; }
        public event IActiveViewEvents_ContentsClearedEventHandler ContentsCleared;
        public event IActiveViewEvents_FocusMapChangedEventHandler FocusMapChanged;
        public event IActiveViewEvents_ItemAddedEventHandler ItemAdded;
        public event IActiveViewEvents_ItemDeletedEventHandler ItemDeleted;
        public event IActiveViewEvents_ItemReorderedEventHandler ItemReordered;
        public event IActiveViewEvents_SelectionChangedEventHandler SelectionChanged;
        public event IActiveViewEvents_SpatialReferenceChangedEventHandler SpatialReferenceChanged;
        public event IActiveViewEvents_ViewRefreshedEventHandler ViewRefreshed;
    }
}
