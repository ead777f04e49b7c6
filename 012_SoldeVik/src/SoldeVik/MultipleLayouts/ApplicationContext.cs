using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.CatalogUI;
using ESRI.ArcGIS.Editor;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Output;
using SoldeVik.Common.UI;
using SoldeVik.MultipleLayouts.Utils;
using SoldeVik.Utils.Logging;

namespace SoldeVik.MultipleLayouts
{
    /// <summary>
    /// The context of the AddIn propagated by the AddIn framework.
    /// <para>Windows Forms wrapper around ArcMap.</para>
    /// </summary>
    public class ApplicationContext
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ApplicationContext"/> class.
        /// </summary>
        /// <param name="application">The application.</param>
        /// <exception cref="System.ArgumentNullException">Thrown if application is null</exception>
        public ApplicationContext(IApplication application)
        {
            if (application == null)
                throw new System.ArgumentNullException("application");

            Application = application;
        }

        /// <summary>
        /// Returns the context of the current application.
        /// </summary>
        public static ApplicationContext Current
        {
            get { return SingletonHolder.Instance; }
        }

        private static class SingletonHolder
        {
            // Explicit static constructor to tell C# compiler
            // not to mark type as beforefieldinit
            static SingletonHolder()
            {
            }

            /// <summary>
            /// The type initializer runs once, on the first read of Current, and that is when the
            /// application reference is obtained. If it throws, every later read of Current throws
            /// a TypeInitializationException.
            /// </summary>
            internal static readonly ApplicationContext Instance = new ApplicationContext(GetCurrentApplication());
        }

        /// <summary>
        /// Gets the current application.
        /// </summary>
        /// <returns></returns>
        public static IApplication GetCurrentApplication()
        {
            // The application is obtained by creating the AppRef CLSID. If the created object is
            // not an IApplication, the result is null and the constructor then throws.
            var type = System.Type.GetTypeFromCLSID(typeof(AppRefClass).GUID);
            return System.Activator.CreateInstance(type) as IApplication;
        }

        /// <summary>
        /// Get a window wrapper around an handle pointer.
        /// </summary>
        public static IWin32Window GetIWin32Window(System.IntPtr intPtr)
        {
            return new ArcMapWindow(intPtr);
        }

        /// <summary>
        /// Get a window wrapper around an handle.
        /// </summary>
        public static IWin32Window GetIWin32Window(int hWnd)
        {
            return new ArcMapWindow(hWnd);
        }

        /// <summary>
        /// Gets the application.
        /// </summary>
        /// <value>
        /// The application.
        /// </value>
        public IApplication Application { get; private set; }

        /// <summary>
        /// Gets the editor.
        /// </summary>
        public IEditor Editor
        {
            // The editor is looked up once and cached. While the lookup returns null, it is
            // retried on every read.
            get { return editor ?? (editor = FindExtension(Extension.IDs.EDITOR) as IEditor); }
        }

        /// <summary>
        /// Gets the M xapplication. Null if the application is CatalogApp or none.
        /// </summary>
        /// <value>
        /// The M xapplication.
        /// </value>
        public IMxApplication MxApplication
        {
            get { return Application as IMxApplication; }
        }

        /// <summary>
        /// Gets the G xapplication. Null if the application is ArcMapApp or none.
        /// </summary>
        /// <value>
        /// The G xapplication.
        /// </value>
        public IGxApplication GxApplication
        {
            get { return Application as IGxApplication; }
        }

        /// <summary>
        /// Gets the document.
        /// </summary>
        /// <value>
        /// The document.
        /// </value>
        public IDocument Document
        {
            get { return Application.Document; }
        }

        /// <summary>
        /// Gets the M x document. Null if the application is CatalogApp or none.
        /// </summary>
        /// <value>
        /// The M x document.
        /// </value>
        public IMxDocument MxDocument
        {
            get { return Application.Document as IMxDocument; }
        }

        /// <summary>
        /// Gets or sets the active view.
        /// </summary>
        /// <value>
        /// The active view.
        /// </value>
        /// <exception cref="System.ArgumentNullException">Thrown on set if value is null.</exception>
        public IActiveView ActiveView
        {
            // These accessors return null when the document is not an IMxDocument. The setters
            // then do nothing instead of throwing.
            get { var document = MxDocument; return document != null ? document.ActiveView : null; }
            set
            {
                if (value == null)
                    throw new System.ArgumentNullException("value");

                var document = MxDocument;
                if (document != null) document.ActiveView = value;
            }
        }

        /// <summary>
        /// Gets the focus map.
        /// </summary>
        /// <value>
        /// The focus map.
        /// </value>
        public IMap FocusMap
        {
            get { var document = MxDocument; return document != null ? document.FocusMap : null; }
        }

        /// <summary>
        /// Gets or sets the page layout.
        /// </summary>
        /// <value>
        /// The page layout.
        /// </value>
        /// <exception cref="System.ArgumentNullException">Thrown on set if value is null.</exception>
        public IPageLayout PageLayout
        {
            get { 
                var document = MxDocument; 
                return document != null ? document.PageLayout : null;
            }

            set
            {
                if (value == null)
                    throw new System.ArgumentNullException("value");

                var document = MxDocument;
                if (document != null) document.PageLayout = value;
            }
        }

        /// <summary>
        /// Gets or sets the printer of the page layout.
        /// </summary>
        /// <value>
        /// The printer.
        /// </value>
        /// <exception cref="System.ArgumentNullException">Thrown on set if value is null.</exception>
        public IPrinter Printer
        {
            get { var application = MxApplication; return application != null ? application.Printer : null; }
            set
            {
                if (value == null)
                    throw new System.ArgumentNullException("value");

                var application = MxApplication;
                if (application != null) application.Printer = value;
            }
        }

        /// <summary>
        /// Gets or sets the paper of the page layout.
        /// </summary>
        /// <value>
        /// The paper.
        /// </value>
        /// <exception cref="System.ArgumentNullException">Thrown on set if value is null.</exception>
        public IPaper Paper
        {
            get { var application = MxApplication; return application != null ? application.Paper : null; }
            set
            {
                if (value == null)
                    throw new System.ArgumentNullException("value");

                var activeView = ActiveView;
                if (activeView == null)
                    return;

                var printer = Printer;
                if (printer == null)
                    return;

                // The printer's current paper is kept before the change, so a failure while
                // assigning the paper or notifying the view can put it back.
                var previousPaper = printer.Paper;
                try
                {
                    // A paper whose printer name is not among the enumerated printers is silently
                    // ignored and nothing changes.
                    if (!PrinterNames.Any(n => string.Equals(value.PrinterName, n)))
                        return;

                    printer.Paper = value;
                    activeView.PrinterChanged(printer);
                }
                catch (System.Exception)
                {
                    // Any exception is swallowed. If there was no previous paper, the printer is
                    // left in whatever state the failure left it.
                    if (previousPaper != null)
                    {
                        printer.Paper = previousPaper;
                        activeView.PrinterChanged(printer);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the dockable window manager.
        /// </summary>
        /// <value>
        /// The dockable window manager.
        /// </value>
        public IDockableWindowManager DockableWindowManager
        {
            get { return Application as IDockableWindowManager; }
        }

        /// <summary>
        /// Gets the application window wrapper.
        /// </summary>
        /// <value>
        /// The ArcMap window wrapper.
        /// </value>
        public IWin32Window ApplicationWnd
        {
            get
            {
                // The wrapper is created on first access with the window handle at that moment and
                // is reused afterwards.
                if (applicationWnd == null)
                    applicationWnd = new ArcMapWindow(Application.hWnd);

                return applicationWnd;
            }
        }

        /// <summary>
        /// Gets the maps of the document.
        /// </summary>
        /// <value>
        /// The maps.
        /// </value>
        public IMaps2 Maps
        {
            get { var document = MxDocument; return document != null ? document.Maps as IMaps2 : null; }
        }

        /// <summary>
        /// Gets the elements of the active view.
        /// </summary>
        /// <value>
        /// The elements.
        /// </value>
        public IEnumerable<IElement> ActiveViewElements
        {
            // When there is no active view, this returns an empty sequence rather than null.
            get { var activeView = ActiveView; return activeView != null ? activeView.GraphicsContainer.GetElements() : Enumerable.Empty<IElement>(); }
        }

        /// <summary>
        /// Gets the printer names.
        /// </summary>
        /// <value>
        /// The printer names.
        /// </value>
        public IEnumerable<string> PrinterNames
        {
            get
            {
                var enumPrinterNames = Application as IEnumPrinterNames;
                if (enumPrinterNames == null)
                    yield break;

                enumPrinterNames.Reset();

                string printerName;
                // Enumeration stops at the first null or empty name. Because this is an iterator,
                // Reset runs again each time the sequence is enumerated, so every pass starts from
                // the first printer.
                while (!string.IsNullOrEmpty(printerName = enumPrinterNames.Next()))
                    yield return printerName;
            }
        }

        #region Methods

        /// <summary>
        /// Creates a page layout, initialized with a printer and a paper.
        /// </summary>
        public IPageLayout CreatePageLayout()
        {
            var application = MxApplication;
            if (application != null)
            {
                var pageLayout = new PageLayoutClass();
                ((IActiveView)pageLayout).PrinterChanged(application.Printer);
                return pageLayout;
            }

            return null;
        }

        /// <summary>
        /// Finds a dockable window.
        /// </summary>
        /// <param name="dockableWindowUidOrProgId">The Uid or ProgId of the dockable window.</param>
        /// <returns></returns>
        public IDockableWindow FindDockableWindow(string dockableWindowUidOrProgId)
        {
            var dockableWindowManager = DockableWindowManager;
            if (dockableWindowManager != null)
            {
                // UID accepts either a GUID string or a ProgID in Value.
                var uid = new UIDClass { Value = dockableWindowUidOrProgId };
                var window = dockableWindowManager.GetDockableWindow(uid);
                return window;
            }

            return null;
        }

        /// <summary>
        /// Finds the map frame that references a specified map in the page layout.
        /// </summary>
        /// <param name="map">The map.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException">Thrown if map is null.</exception>
        public IMapFrame FindMapFrame(IMap map)
        {
            if (map == null)
                throw new System.ArgumentNullException("map");
            
            var graphicsContainer = PageLayout as IGraphicsContainer;
            if (graphicsContainer != null)
                return graphicsContainer.FindFrame(map) as IMapFrame;

            return null;
        }

        /// <summary>
        /// Finds the map surround frame that references a specified map surround in the page layout.
        /// </summary>
        /// <param name="mapSurround">The map surround.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException">Thrown if map surround is null.</exception>
        public IMapSurroundFrame FindMapSurroundFrame(IMapSurround mapSurround)
        {
            if (mapSurround == null) 
                throw new System.ArgumentNullException("map");

            var graphicsContainer = PageLayout as IGraphicsContainer;
            if (graphicsContainer != null)
                return graphicsContainer.FindFrame(mapSurround) as IMapSurroundFrame;

            return null;
        }

        /// <summary>
        /// Adds map frames to the specified page layout.
        /// </summary>
        /// <param name="mapFrames">The map frames to add.</param>
        /// <param name="pageLayout">The page layout to add the frames to.</param>
        /// <exception cref="System.ArgumentNullException">Thrown if pageLayout is null.</exception>
        public void AddMapFrames(IEnumerable<IMapFrame> mapFrames, IPageLayout pageLayout)
        {
            if (mapFrames == null)
                throw new System.ArgumentNullException("mapFrames");

            if (pageLayout == null)
                throw new System.ArgumentNullException("pageLayout");

            try
            {
                (pageLayout as IPageLayout3).DelayEvents = true;

                // The bounds are computed once per call, using the layout's own printer first and
                // the application printer if it has none. Each frame then gets a clone, so no two
                // frames share one envelope instance.
                var defaultBounds = GetDefaultMapFrameBounds(pageLayout, (pageLayout as IPageLayout2).Printer ?? this.Printer);
                var graphicsContainer = pageLayout as IGraphicsContainer;
                foreach (var mapFrame in mapFrames)
                {
                    var bounds = defaultBounds.Clone();
                    bounds.SpatialReference = mapFrame.Map.SpatialReference;
                    // Each clone takes on the spatial reference of that frame's map and is snapped
                    // to it, so frames with different maps can get slightly different geometry
                    // from the same defaults.
                    bounds.SnapToSpatialReference();

                    (mapFrame as IElement).Geometry = bounds;
                    // Every frame is added with the same z-order argument of 0.
                    graphicsContainer.AddElement(mapFrame as IElement, 0);
                }
            }
            finally
            {
                (pageLayout as IPageLayout3).DelayEvents = false;
            }
        }

        /// <summary>
        /// Gets the default bounds of a new map frame.
        /// </summary>
        public IEnvelope GetDefaultMapFrameBounds()
        {
            return GetDefaultMapFrameBounds(PageLayout, Printer);
        }

        /// <summary>
        /// Gets the default bounds of a new map frame.
        /// </summary>
        /// <param name="pageLayout">The page layout.</param>
        /// <param name="printer">The printer to use, if the page layout's printer is null.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException">Thrown if pageLayout is null.</exception>
        public static IEnvelope GetDefaultMapFrameBounds(IPageLayout pageLayout, IPrinter printer)
        {
            if (pageLayout == null)
                throw new System.ArgumentNullException("pageLayout");

            IEnvelope bounds = null;
            if (printer != null)
            {
                bounds = printer.PrintableBounds;
            }

            //Allocate empty envelope instance if the printer is null
            if (bounds == null)
            {
                // An empty envelope is used here so that the IsEmpty test below falls back to the
                // page size.
                bounds = new EnvelopeClass();
                bounds.SetEmpty();
            }

            // Printable bounds are in inches: convert them in the current layout units.
            var pageUnits = pageLayout.Page.Units;
            if (pageUnits != esriUnits.esriInches)
            {
                WKSEnvelope wksEnvelope;
                bounds.QueryWKSCoords(out wksEnvelope);
                var unitConverter = new UnitConverterClass();
                wksEnvelope.XMin = unitConverter.ConvertUnits(wksEnvelope.XMin, esriUnits.esriInches, pageUnits);
                wksEnvelope.YMin = unitConverter.ConvertUnits(wksEnvelope.YMin, esriUnits.esriInches, pageUnits);
                wksEnvelope.XMax = unitConverter.ConvertUnits(wksEnvelope.XMax, esriUnits.esriInches, pageUnits);
                wksEnvelope.YMax = unitConverter.ConvertUnits(wksEnvelope.YMax, esriUnits.esriInches, pageUnits);
                bounds.PutWKSCoords(ref wksEnvelope);
            }

            // Consider the printer bounds only if the page is the same as the printer's
            // and the printer bounds are defined.
            var pageFormID = pageLayout.Page.FormID;
            // The whole page, starting at 0,0, replaces the printer bounds when there are none or
            // when the page form is not taken from the printer.
            if (bounds.IsEmpty || pageFormID != esriPageFormID.esriPageFormSameAsPrinter)
            {
                double pageWidth;
                double pageHeight;
                pageLayout.Page.QuerySize(out pageWidth, out pageHeight);

                var canvasBounds = new WKSEnvelope();
                canvasBounds.XMin = 0.0;
                canvasBounds.YMin = 0.0;
                canvasBounds.XMax = pageWidth;
                canvasBounds.YMax = pageHeight;
                bounds.PutWKSCoords(ref canvasBounds);
            }

            //shrink the bounds on each side.
            bounds.Expand(-0.75, -0.75, false);

            return bounds;
        }

        /// <summary>
        /// Adds a map to the document.
        /// </summary>
        /// <param name="map">The map.</param>
        /// <exception cref="System.ArgumentNullException">Thrown if map is null.</exception>
        public void AddMap(IMap map)
        {
            if (map == null)
                throw new System.ArgumentNullException("map");

            Maps.Add(map);
        }

        /// <summary>
        /// Adds a map to the specified page layout and document.
        /// </summary>
        /// <param name="map">The map.</param>
        /// <param name="pageLayout">The page layout.</param>
        /// <exception cref="System.ArgumentNullException">Thrown if a required input is null.</exception>
        public void AddMap(IMap map, IPageLayout pageLayout)
        {
            if (map == null)
                throw new System.ArgumentNullException("map");

            AddMaps(new IMap[] { map }, pageLayout);
        }

        /// <summary>
        /// Adds maps to the document.
        /// </summary>
        /// <param name="maps">The maps.</param>
        /// <exception cref="System.ArgumentNullException">Thrown if maps is null.</exception>
        public void AddMaps(IEnumerable<IMap> maps)
        {
            if (maps == null)
                throw new System.ArgumentNullException("maps");

            try
            {
                // Contents updates are delayed while maps are added, and the finally block always
                // turns them back on. Null entries in the sequence are skipped.
                MxDocument.DelayUpdateContents = true;

                var mapsAdd2 = Maps;
                foreach (var map in maps)
                {
                    if (map != null) mapsAdd2.Add(map);
                }
            }
            finally
            {
                MxDocument.DelayUpdateContents = false;
            }
        }

        /// <summary>
        /// Adds maps to the specified page layout and document.
        /// </summary>
        /// <param name="maps">The maps.</param>
        /// <param name="pageLayout">The page layout.</param>
        /// <exception cref="System.ArgumentNullException">Thrown if a required input is null.</exception>
        public void AddMaps(IEnumerable<IMap> maps, IPageLayout pageLayout)
        {
            if (maps == null)
                throw new System.ArgumentNullException("maps");

            if (pageLayout == null)
                throw new System.ArgumentNullException("pageLayout");

            try
            {
                (pageLayout as IPageLayout3).DelayEvents = true;

                // This works the same way as AddMapFrames, except that a new map frame is created
                // for each map.
                var defaultBounds = GetDefaultMapFrameBounds(pageLayout, (pageLayout as IPageLayout2).Printer ?? this.Printer);
                var graphicsContainer = pageLayout as IGraphicsContainer;
                foreach (var map in maps)
                {
                    var bounds = defaultBounds.Clone();
                    bounds.SpatialReference = map.SpatialReference;
                    bounds.SnapToSpatialReference();

                    var mapFrame = new MapFrameClass();
                    mapFrame.Map = map;
                    (mapFrame as IElement).Geometry = bounds;
                    graphicsContainer.AddElement(mapFrame as IElement, 0);
                }
            }
            finally
            {
                (pageLayout as IPageLayout3).DelayEvents = false;
            }
        }

        /// <summary>
        /// Make the document dirty.
        /// </summary>
        public void MakeDocumentDirty()
        {
            var documentDirty = MxDocument as IDocumentDirty;
            // This marks the document as changed so that the user is asked to save it. It does
            // nothing without an IMxDocument.
            if (documentDirty != null) documentDirty.SetDirty();
        }

        /// <summary>
        /// Finds an extension by ProgId or ClsId.
        /// </summary>
        /// <param name="progIdOrClsId">The ProgId or ClsId.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException">Thrown if progIdOrClsId is null.</exception>
        public IExtension FindExtension(string progIdOrClsId)
        {
            if (progIdOrClsId == null)
                throw new System.ArgumentNullException("progIdOrClsId");

            UID uid = new UIDClass();
            uid.Value = progIdOrClsId;
            // The string can be either a ProgID or a CLSID, as it is wrapped in a UID.
            return Application.FindExtensionByCLSID(uid);
        }

        /// <summary>
        /// Finds an extension by name.<para>If the name is not found, no extensions are returned. The name of the extension can be set in the add-in's configuration file.</para>
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException">Thrown if name is null.</exception>
        public IExtension FindExtensionByName(string name)
        {
            if (name == null)
                throw new System.ArgumentNullException("name");

            return Application.FindExtensionByName(name);
        }

        #endregion Methods

        #region Members

        private IWin32Window applicationWnd;
        private IEditor editor;

        #endregion
    }
}
