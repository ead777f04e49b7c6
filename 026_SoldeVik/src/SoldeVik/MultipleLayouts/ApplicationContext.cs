using System;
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
using IxdaVan;
using ArcMapApplicationContext = ESRI.ArcGIS.Framework.IApplication;
using ApplicationCLSID = ESRI.ArcGIS.esriSystem.UID;

namespace SoldeVik.MultipleLayouts {

  /// <summary>
  /// A friendly wrapper around the ArcMap/Catalog application context (IApplication).
  /// </summary>
  public class ApplicationContext {
    public ApplicationContext(ArcMapApplicationContext application) {
      if (application == null)
        throw new ArgumentNullException("application");

      this.Application = application;
    }

    /// <summary>
    /// The IApplication.
    /// </summary>
    public ArcMapApplicationContext Application { get; private set; }
    private IWin32Window applicationWindow;
    /// <summary>
    /// A <see cref="System.Windows.Forms.IWin32Window"/> representing the main application window.
    /// </summary>
    public IWin32Window ApplicationWnd {
      get {
        if (applicationWindow == null)
          this.applicationWindow = SoldeVik.Common.UI.Win32Window.From(Application);
        return applicationWindow;
      }
    }

    /// <summary>
    /// The IEditor
    /// </summary>
    private IEditor editor;
    public IEditor Editor {
      get {
        if (editor == null)
          editor = FindExtension("esriEditor.Editor") as IEditor;
        return editor;
      }
    }

    /// <summary>
    /// The IMxApplication.
    /// </summary>
    public IMxApplication MxApplication {
      get { return Application as IMxApplication; }
    }
    /// <summary>
    /// The IGxApplication.
    /// </summary>
    public IGxApplication GxApplication {
      get { return Application as IGxApplication; }
    }
    /// <summary>
    /// The application's IDocument.
    /// </summary>
    public IDocument Document {
      get { return Application.Document; }
    }
    /// <summary>
    /// The application's IMxDocument.
    /// </summary>
    public IMxDocument MxDocument {
      get { return Application.Document as IMxDocument; }
    }

    /// <summary>
    /// The current document's IActiveView.
    /// </summary>
    public IActiveView ActiveView {
      get {
        return MxDocument != null
          ? MxDocument.ActiveView
          : null;
      }
      set {
        if (value == null)
          throw new ArgumentNullException("value");

        if (MxDocument != null)
          MxDocument.ActiveView = value;
      }
    }
    /// <summary>
    /// The current document's IMaps.
    /// </summary>
    public IMaps2 Maps {
      get {
        return MxDocument != null
          ? (IMaps2)MxDocument.Maps
          : null;
      }
    }
    /// <summary>
    /// The current document's focus IMap.
    /// </summary>
    public IMap FocusMap {
      get {
        return MxDocument != null
          ? MxDocument.FocusMap
          : null;
      }
    }
    /// <summary>
    /// The current document's IPageLayout.
    /// </summary>
    public IPageLayout PageLayout {
      get {
        return MxDocument != null
          ? MxDocument.PageLayout
          : null;
      }
      set {
        if (value == null)
          throw new ArgumentNullException("value");

        if (MxDocument != null)
          MxDocument.PageLayout = value;
      }
    }
    /// <summary>
    /// The application IPrinter.
    /// </summary>
    public IPrinter Printer {
      get {
        return MxApplication != null
          ? MxApplication.Printer
          : null;
      }
      set {
        if (value == null)
          throw new ArgumentNullException("value");

        if (MxApplication != null)
          MxApplication.Printer = value;
      }
    }
    /// <summary>
    /// Gets or sets the active printer's IPaper.
    /// </summary>
    public IPaper Paper {
      get {
        return MxApplication != null
          ? MxApplication.Paper
          : null;
      }
      set {
        if (value == null)
          throw new ArgumentNullException("value");

        IActiveView activeView = ActiveView;
        IPrinter printer = Printer;
        if (activeView == null || printer == null)
          return;

        IPaper oldPaper = printer.Paper;
        try {
          if (!PrinterNames.Any(a => String.Equals(value.PrinterName, a)))
            return;

          printer.Paper = value;
          activeView.PrinterChanged(printer);
        }
        catch (Exception) {
          if (oldPaper != null) {
            printer.Paper = oldPaper;
            activeView.PrinterChanged(printer);
          }
        }
      }
    }

    public IDockableWindowManager DockableWindowManager {
      get { return Application as IDockableWindowManager; }
    }

    public IEnumerable<IElement> ActiveViewElements {
      get {
        IActiveView activeView = ActiveView;
        if (activeView != null)
          return PageLayoutExtensions.Elements(activeView.GraphicsContainer);

        return Enumerable.Empty<IElement>();
      }
    }

    /// <summary>
    /// Gets a list of the names of the printers specified in the ArcMap printer environment (pagesetup).
    /// </summary>
    public IEnumerable<string> PrinterNames {
      get {
        IEnumPrinterNames names = Application as IEnumPrinterNames;
        if (names != null) {
          names.Reset();
          string printerName;
          while (!string.IsNullOrEmpty(printerName = names.Next()))
            yield return printerName;
        }
      }
    }
    public bool RelativePaths {
      get {
        IMxDocument document = MxDocument;
        return document != null && document.RelativePaths;
      }
    }
    public string DocumentPath {
      get {
        IMapDocument document = Document as IMapDocument;
        if (document != null)
          return document.DocumentFilename;

        ITemplates templates = Application.Templates;
        return templates != null
          ? templates[templates.Count - 1]
          : null;
      }
    }

    /// <summary>
    /// Creates a new IPageLayout.
    /// </summary>
    /// <remarks>
    /// Copies the current applications printer if the current application is ArcMap.
    /// </remarks>
    public IPageLayout CreatePageLayout() {
      IMxApplication mxApplication = MxApplication;
      if (mxApplication != null) {
        IPageLayout pageLayout = new PageLayout();
        ((IActiveView)pageLayout).PrinterChanged(mxApplication.Printer);
        return pageLayout;
      }
      return null;
    }
    public IDockableWindow FindDockableWindow(string dockableWindowUidOrProgId) {
      IDockableWindowManager windowManager = DockableWindowManager;
      if (windowManager != null)
        return windowManager.GetDockableWindow(new UIDClass {
          Value = dockableWindowUidOrProgId
        });
      return null;
    }
    /// <summary>
    /// Finds the IMapFrame related to the specified <paramref name="map"/> on the current IPageLayout.
    /// </summary>
    /// <param name="map">The <see cref="IMapFrame.Map"/> to search for on the <see cref="PageLayout"/>.</param>
    /// <returns>The <see cref="IMapFrame"/> or <b>null</b>.</returns>
    public IMapFrame FindMapFrame(IMap map) {
      if (map == null)
        throw new ArgumentNullException("map");

      IGraphicsContainer pageLayout = PageLayout as IGraphicsContainer;
      if (pageLayout != null)
        return pageLayout.FindFrame(map) as IMapFrame;
      return null;
    }
    /// <summary>
    /// Finds the IMapSurroundFrame related to the specified <paramref name="mapSurround"/> on the current IPageLayout.
    /// </summary>
    /// <param name="mapSurround">The <see cref="IMapSurround"/> to search for on the <see cref="PageLayout"/>.</param>
    /// <returns>The <see cref="IMapSurroundFrame"/> or <b>null</b>.</returns>
    public IMapSurroundFrame FindMapSurroundFrame(IMapSurround mapSurround) {
      if (mapSurround == null)
        throw new ArgumentNullException("mapSurround");

      IGraphicsContainer pageLayout = PageLayout as IGraphicsContainer;
      if (pageLayout != null)
        return pageLayout.FindFrame(mapSurround) as IMapSurroundFrame;
      return null;
    }
    public void AddMapFrames(IEnumerable<IMapFrame> mapFrames, IPageLayout pageLayout) {
      if (mapFrames == null)
        throw new ArgumentNullException("mapFrames");
      if (pageLayout == null)
        throw new ArgumentNullException("pageLayout");

      try {
        ((IPageLayout3)pageLayout).DelayEvents = true;

        IPrinter printer = ((IPageLayout2)pageLayout).Printer;
        if (printer == null)
          printer = Printer;

        IEnvelope bounds = GetDefaultMapFrameBounds(pageLayout, printer);
        IGraphicsContainer pageLayoutContainer = pageLayout as IGraphicsContainer;
        foreach (IMapFrame mapFrame in mapFrames) {
          IEnvelope newGeometry = ObjectCloner.Clone(bounds);
          newGeometry.SpatialReference = mapFrame.Map.SpatialReference;
          newGeometry.SnapToSpatialReference();
          ((IElement)mapFrame).Geometry = newGeometry;
          pageLayoutContainer.AddElement(mapFrame as IElement, 0);
        }
      }
      finally {
        ((IPageLayout3)pageLayout).DelayEvents = false;
      }
    }
    public IEnvelope GetDefaultMapFrameBounds() {
      return GetDefaultMapFrameBounds(this.PageLayout, this.Printer);
    }
    public static IEnvelope GetDefaultMapFrameBounds(IPageLayout pageLayout, IPrinter printer) {
      if (pageLayout == null)
        throw new ArgumentNullException("pageLayout");

      IEnvelope frameBounds = null;
      if (printer != null)
        frameBounds = printer.PrintableBounds;

      if (frameBounds == null) {
        frameBounds = new Envelope();
        frameBounds.SetEmpty();
      }

      // convert to the pagelayout units
      esriUnits pageLayoutUnits = pageLayout.Page.Units;
      if (pageLayoutUnits != esriUnits.esriInches) {
        WKSEnvelope wksEnvelope;
        frameBounds.QueryWKSCoords(out wksEnvelope);
        IUnitConverter converter = new UnitConverter();
        wksEnvelope.XMin = converter.ConvertUnits(wksEnvelope.XMin, esriUnits.esriInches, pageLayoutUnits);
        wksEnvelope.YMin = converter.ConvertUnits(wksEnvelope.YMin, esriUnits.esriInches, pageLayoutUnits);
        wksEnvelope.XMax = converter.ConvertUnits(wksEnvelope.XMax, esriUnits.esriInches, pageLayoutUnits);
        wksEnvelope.YMax = converter.ConvertUnits(wksEnvelope.YMax, esriUnits.esriInches, pageLayoutUnits);
        frameBounds.PutWKSCoords(ref wksEnvelope);
      }

      // calculate the default envelope ...
      esriPageFormID pageFormID = pageLayout.Page.FormID;
      if (frameBounds.IsEmpty || pageFormID != esriPageFormID.esriPageFormSameAsPrinter) {
        // set frame bounds ...
        WKSEnvelope emptyEnvelope = new WKSEnvelope();
        emptyEnvelope.YMin = 0;
        emptyEnvelope.XMin = 0;
        double pageWidth, pageHeight;
        pageLayout.Page.QuerySize(out pageWidth, out pageHeight);
        emptyEnvelope.XMax = pageWidth;
        emptyEnvelope.YMax = pageHeight;
        frameBounds.PutWKSCoords(ref emptyEnvelope);
      }

      // shrink the frame bounds by 0.75 page units on all sides
      frameBounds.Expand(-0.75, -0.75, false);
      return frameBounds;
    }
    /// <summary>
    /// Adds the specified map to the <see cref="Maps"/> collection.
    /// </summary>
    public void AddMap(IMap map) {
      if (map == null)
        throw new ArgumentNullException("map");

      this.Maps.Add(map);
    }
    /// <summary>
    /// Adds a map frame for the specified map to the specified IPageLayout's GraphicsContainerElements.
    /// </summary>
    public void AddMap(IMap map, IPageLayout pageLayout) {
      if (map == null)
        throw new ArgumentNullException("map");

      AddMaps(new IMap[] { map }, pageLayout);
    }
    /// <summary>
    /// Adds the specified maps to the current IMaps collection.
    /// </summary>
    public void AddMaps(IEnumerable<IMap> maps) {
      if (maps == null)
        throw new ArgumentNullException("maps");

      try {
        MxDocument.DelayUpdateContents = true;
        IMaps2 documentMaps = this.Maps;
        foreach (IMap map1 in maps) {
          if (map1 != null)
            documentMaps.Add(map1);
        }
      }
      finally {
        ((IMxDocument)MxDocument).DelayUpdateContents = false;
      }
    }
    /// <summary>
    /// Adds a map frame for the specified maps to the specified IPageLayout's GraphicsContainerElements.
    /// </summary>
    public void AddMaps(IEnumerable<IMap> maps, IPageLayout pageLayout) {
      if (maps == null)
        throw new ArgumentNullException("maps");
      if (pageLayout == null)
        throw new ArgumentNullException("pageLayout");

      try {
        ((IPageLayout3)pageLayout).DelayEvents = true;
        // get printer ...
        IPrinter printer = ((IPageLayout2)pageLayout).Printer;
        if (printer == null)
          printer = Printer;

        IEnvelope bounds = GetDefaultMapFrameBounds(pageLayout, printer);
        IGraphicsContainer pageLayoutContainer = pageLayout as IGraphicsContainer;
        foreach (IMap map in maps) {
          IEnvelope newGeometry = ObjectCloner.Clone(bounds);
          newGeometry.SpatialReference = map.SpatialReference;
          newGeometry.SnapToSpatialReference();
          IMapFrame mapFrame = new MapFrame();
          mapFrame.Map = map;
          ((IElement)mapFrame).Geometry = newGeometry;
          pageLayoutContainer.AddElement(mapFrame as IElement, 0);
        }
      }
      finally {
        ((IPageLayout3)pageLayout).DelayEvents = false;
      }
    }

    /// <summary>
    /// Marks the current IMxDocument dirty so that Save (the disk icon) is enabled.
    /// </summary>
    public void MakeDocumentDirty() {
      var document = MxDocument as IDocumentDirty;
      if (document != null) {
        int count = 0;
        IMaps maps = MxDocument.Maps;
        if (maps != null)
          for (int index = 0, end = maps.Count; index < end; ++index)
            count += maps[index].LayerCount;
        if (count > 0)
          document.SetDirty();
      }
    }

    /// <summary>
    /// Finds an IExtension object in the host application based on the ProgID or CLSID of the extension.
    /// </summary>
    /// <param name="progIdOrClsId">The COM category assigned to the extension.</param>
    /// <returns>An IExtension object.</returns>
    public IExtension FindExtension(string progIdOrClsId) {
      if (progIdOrClsId == null)
        throw new ArgumentNullException("progIdOrClsId");

      var uid = new ApplicationCLSID {
        Value = progIdOrClsId
      };
      return Application.FindExtensionByCLSID(uid);
    }
    /// <summary>
    /// Finds an IExtension object in the host application based on the extension's name.
    /// </summary>
    /// <param name="name">The name of the extension.</param>
    /// <returns>An IExtension object.</returns>
    public IExtension FindExtensionByName(string name) {
      if (name == null)
        throw new ArgumentNullException("name");

      return Application.FindExtensionByName(name);
    }

    /// <summary>
    /// Returns the <paramref name="intPtr" /> as a <see cref="IWin32Window"/>.
    /// </summary>
    /// <param name="intPtr">A Windows handle.</param>
    public static IWin32Window GetIWin32Window(IntPtr intPtr) {
      return SoldeVik.Common.UI.Win32Window.From(intPtr);
    }
    /// <summary>
    /// Returns the <paramref name="hWnd" /> as a <see cref="IWin32Window"/>.
    /// </summary>
    /// <param name="hWnd">A Windows handle.</param>
    public static IWin32Window GetIWin32Window(int hWnd) {
      return GetIWin32Window(new IntPtr(hWnd));
    }
  }
}
