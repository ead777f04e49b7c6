/*
 * Keeps one named page layout's state (page settings, paper, view mode and an ordered list of map
 * frames) and swaps it into and out of the application's live page layout. Activate may first
 * re-point relative data sources when the document directory has changed. It then pushes the
 * stored layout, page settings and paper into the application context, picks a focus map and
 * active view, and calls Start to mark the layout active and subscribe to document, page layout
 * and map events. While active, the item-added, item-deleted and contents-changed handlers keep
 * frames_ in step with the live layout. Deactivate unsubscribes, copies the live layout back into
 * pageLayout_ and clears IsActive. The nested MapFrameCollection exposes frames_ as a list and
 * routes each change back through AddFrames, RemoveFrame or RefreshView, followed by
 * NotifyChanged.
 */
namespace IxdaVan
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Diagnostics;
  using System.Linq;
  using System.Runtime.ExceptionServices;

  using ESRI.ArcGIS.Carto;
  using ESRI.ArcGIS.esriSystem;
  using ESRI.ArcGIS.Geodatabase;
  using ESRI.ArcGIS.Geometry;
  using ESRI.ArcGIS.Output;

  using SoldeVik.Common.EventManagers;
  using SoldeVik.MultipleLayouts;
  using SoldeVik.IxdaVan.Logging;

  [DebuggerDisplay("Name = {Name}")]
  internal class Layout2 : IDisposable
  {
    /// <summary>
    /// Stored layout. After Activate it refers to the application's live page layout (read back
    /// from appContext_). SyncFramesFromLayout replaces it with a deep copy, so later edits in the
    /// application do not reach the stored state.
    /// </summary>
    private IPageLayout pageLayout_;
    private ApplicationContext appContext_;
    private DocumentEventBridge documentEventBridge_;
    private ActiveViewEventManager activeViewEventManager_;

    /// <summary>
    /// Frame entries whose positions are matched by index to the order in which
    /// PageLayoutExtensions.MapFrames enumerates pageLayout_, both in Activate and in
    /// SyncFramesFromLayout.
    /// </summary>
    private readonly GuidKeyedCollection frames_ = new GuidKeyedCollection();
    private string name_ = string.Empty;
    /// <summary>
    /// One manager per map in appContext_.Maps. AttachMapEvents fills it and DetachMapEvents
    /// empties it.
    /// </summary>
    private readonly List<ActiveViewEventManager> mapEventManagers_ = new List<ActiveViewEventManager>();
    private MapFrameCollection frameCollection_;
    /// <summary>
    /// Gates AttachEvents, DetachEvents and SyncFramesFromLayout, and decides whether AddFrames,
    /// RemoveFrame and RefreshView touch the application's contents and view.
    /// </summary>
    private bool isActive_;

    /// <summary>
    /// Paper and the page fields below are a snapshot taken by UpdatePageLayout and written back to
    /// the live page in Activate.
    /// </summary>
    private IPaper paper_;
    private esriPageFormID pageFormId_;
    private bool isPrintableAreaVisible_;
    private SizeClass pageOrientation_;
    private esriPageToPrinterMapping pageToPrinterMapping_;
    private bool stretchGraphicsToPage_;
    private esriUnits units_;
    private ToggleState viewMode_;
    /// <summary>
    /// When null, NotifyChanged and OnContentsChanged do nothing, and a non-recovery Activate
    /// throws when it reads RelativePaths; the outer catch logs that exception and rethrows it.
    /// </summary>
    private ItemDescriptor documentContext_;

    /// <summary>
    /// Requires a context and creates the Frames wrapper over frames_. Name stays empty until it is
    /// set.
    /// </summary>
    public Layout2(ApplicationContext value)
    {
      if (value == null)
      {
        throw new ArgumentNullException(StringLookup.Decrypt("", 59943));
      }

      appContext_ = value;
      Frames = new MapFrameCollection(this);
    }

    public Layout2(
      ApplicationContext value,
      string @string) : this(value)
    {
      if (@string == null)
      {
        throw new ArgumentNullException(StringLookup.Decrypt("", 58096));
      }

      name_ = @string;
    }

    /// <summary>
    /// Dispose(bool) does the same unhooking whatever its flag, so this path also unsubscribes the
    /// event managers.
    /// </summary>
    ~Layout2()
    {
      Dispose(false);
    }

    public string Name
    {
      get
      {
        return name_;
      }

      set
      {
        if (value == null)
        {
          throw new ArgumentNullException(StringLookup.Decrypt("", 58860));
        }

        // The comparison is ordinal, so a name differing only in case counts as a change and
        // raises a notification.
        if (string.Equals(name_, value))
        {
          return;
        }

        name_ = value;

        NotifyChanged();
      }
    }

    public MapFrameCollection Frames
    {
      get
      {
        return frameCollection_;
      }

      private set
      {
        frameCollection_ = value;
      }
    }

    public IPageLayout PageLayout
    {
      get
      {
        return pageLayout_;
      }

      // Rebuilds frames_ from the new layout and captures its page settings before storing it. The
      // layout is not pushed to the application here; that happens in Activate.
      set
      {
        if (value == null)
        {
          throw new ArgumentNullException(StringLookup.Decrypt("", 58860));
        }

        RetrieveFramesFromPageLayout(value);
        UpdatePageLayout(value);

        pageLayout_ = value;

        NotifyChanged();
      }
    }

    public bool IsActive
    {
      get
      {
        return isActive_;
      }

      private set
      {
        isActive_ = value;
      }
    }

    internal IPaper Paper
    {
      get
      {
        return paper_;
      }

      set
      {
        paper_ = value;
      }
    }

    internal esriPageFormID FormId
    {
      get
      {
        return pageFormId_;
      }

      set
      {
        pageFormId_ = value;
      }
    }

    internal bool PrintableAreaVisible
    {
      get
      {
        return isPrintableAreaVisible_;
      }

      set
      {
        isPrintableAreaVisible_ = value;
      }
    }

    internal SizeClass Orientation
    {
      get
      {
        return pageOrientation_;
      }

      set
      {
        pageOrientation_ = value;
      }
    }

    internal esriPageToPrinterMapping PageToPrinterMapping
    {
      get
      {
        return pageToPrinterMapping_;
      }

      set
      {
        pageToPrinterMapping_ = value;
      }
    }

    internal bool StretchGraphicsWithPage
    {
      get
      {
        return stretchGraphicsToPage_;
      }

      set
      {
        stretchGraphicsToPage_ = value;
      }
    }

    internal esriUnits Units
    {
      get
      {
        return units_;
      }

      set
      {
        units_ = value;
      }
    }

    internal ToggleState ViewMode
    {
      get
      {
        return viewMode_;
      }

      set
      {
        viewMode_ = value;
      }
    }

    internal ItemDescriptor DocumentContext
    {
      get
      {
        return documentContext_;
      }

      set
      {
        documentContext_ = value;
      }
    }

    /// <summary>
    /// Subscribes to the application's current PageLayout, not to pageLayout_; once Activate has
    /// run, the two refer to the same object. Map content subscriptions are added last through
    /// AttachMapEvents.
    /// </summary>
    internal void AttachEvents()
    {
      if (!IsActive)
      {
        return;
      }

      documentEventBridge_ = new DocumentEventBridge(appContext_.MxDocument);
      documentEventBridge_.ActiveViewChanged += OnActiveViewChanged;

      activeViewEventManager_ = new ActiveViewEventManager(appContext_.PageLayout);

      activeViewEventManager_.ItemAdded +=
        OnItemAdded;
      activeViewEventManager_.ItemDeleted +=
        OnItemDeleted;

      AttachMapEvents();
    }

    internal void DetachEvents()
    {
      if (!IsActive)
      {
        return;
      }

      // The null checks let DetachEvents run after Dispose or a second time without failing.
      if (documentEventBridge_ != null)
      {
        documentEventBridge_.ActiveViewChanged -= OnActiveViewChanged;
        documentEventBridge_.__neefe88bc224c114c7f95d5e9();
        documentEventBridge_ = null;
      }

      if (activeViewEventManager_ != null)
      {
        activeViewEventManager_.ItemAdded -= OnItemAdded;
        activeViewEventManager_.ItemDeleted -= OnItemDeleted;
        activeViewEventManager_.__neefe88bc224c114c7f95d5e9();

        activeViewEventManager_ = null;
      }

      DetachMapEvents();
    }

    /// <summary>
    /// IsActive has to be set first, because AttachEvents returns at once while the layout is
    /// inactive.
    /// </summary>
    internal void Start()
    {
      IsActive = true;
      AttachEvents();
    }

    /// <summary>
    /// With recovery set, failures while pushing the layout, the paper or the active view are
    /// swallowed, and path rewriting is skipped. Without it, they are logged and rethrown, so Start
    /// runs only when everything succeeded. The attribute lets the outer catch also see
    /// corrupted-state exceptions.
    /// </summary>
    [HandleProcessCorruptedStateExceptions]
    internal void Activate(GuidKeyedItem frame, bool recovery)
    {
      if (IsActive)
      {
        return;
      }

      try
      {
        // Data sources are re-pointed only for documents that use relative paths, and only when
        // the stored document directory differs from the current one, compared case-insensitively.
        if (!recovery && DocumentContext.RelativePaths)
        {
          try
          {
            Logger.Info(StringLookup.Decrypt("", 59013));

            string oldDocumentPath = DocumentContext.DocumentPath;
            if (!string.IsNullOrEmpty(oldDocumentPath))
            {
              string oldDirectory = System.IO.Path.GetDirectoryName(oldDocumentPath);
              Logger.Info(StringLookup.Decrypt("", 60541), oldDirectory);

              string newDirectory = System.IO.Path.GetDirectoryName(appContext_.DocumentPath);
              Logger.Info(StringLookup.Decrypt("", 62243), newDirectory);

              if (!string.Equals(oldDirectory, newDirectory, StringComparison.OrdinalIgnoreCase))
              {
                string separator = System.IO.Path.DirectorySeparatorChar.ToString();

                // The trailing separator makes Uri treat the path as a directory; without it,
                // MakeRelativeUri drops the last segment of the base.
                string baseDirectory = oldDirectory;
                if (!baseDirectory.EndsWith(separator))
                {
                  baseDirectory = baseDirectory + separator;
                }

                Uri baseUri = new Uri(baseDirectory, UriKind.Absolute);
                Uri dataUri = null;
                DataSourceHelperClass helper = new DataSourceHelperClass();

                UID dataLayerId = new UIDClass();
                // Restricts enumeration to layers that implement IDataLayer. The true argument
                // below also walks into group layers.
                dataLayerId.Value = typeof(IDataLayer).GUID.ToString(StringLookup.Decrypt("", 59038));

                foreach (IMapFrame mapFrame in PageLayoutExtensions.MapFrames(pageLayout_))
                {
                  IMap map = mapFrame.Map;

                  IEnumLayer layers = map.get_Layers(dataLayerId, true);
                  layers.Reset();

                  ILayer layer;
                  while ((layer = layers.Next()) != null)
                  {
                    IDatasetName datasetName = ((IDataLayer)layer).DataSourceName as IDatasetName;
                    if (datasetName == null)
                    {
                      Logger.Info(StringLookup.Decrypt("", 58467), layer.Name, map.Name, Name);
                      continue;
                    }

                    IWorkspaceName workspaceName = datasetName.WorkspaceName;
                    // Remote database workspaces are left as they are; only workspaces with a file
                    // path are re-pointed.
                    if (workspaceName.Type == esriWorkspaceType.esriRemoteDatabaseWorkspace)
                    {
                      continue;
                    }

                    string oldPath = workspaceName.PathName;
                    string dataPath = oldPath;
                    if (!dataPath.EndsWith(separator))
                    {
                      dataPath = dataPath + separator;
                    }

                    if (!Uri.TryCreate(dataPath, UriKind.Absolute, out dataUri))
                    {
                      Logger.Info(StringLookup.Decrypt("", 63068), layer.Name, map.Name, Name);
                      continue;
                    }

                    // Example: base C:\Docs\Old\ and data C:\Docs\Data\gdb\ give "../Data/gdb/".
                    // This becomes "..\Data\gdb", and combined with D:\Work\New it yields
                    // D:\Work\New\..\Data\gdb. Path.Combine does not collapse the "..".
                    Uri relativeUri = baseUri.MakeRelativeUri(dataUri);
                    string newPath = System.IO.Path.Combine(
                      newDirectory,
                      relativeUri.OriginalString
                        .Replace(System.IO.Path.AltDirectorySeparatorChar, System.IO.Path.DirectorySeparatorChar)
                        .TrimEnd(System.IO.Path.DirectorySeparatorChar));

                    // A failing layer is logged and the loop moves on to the next one.
                    try
                    {
                      helper.FindAndReplaceWorkspaceNamePath(layer, oldPath, newPath, true);
                    }
                    catch (Exception e)
                    {
                      Logger.Error(e, StringLookup.Decrypt("", 62251), layer.Name, oldPath, newPath, map.Name, Name);
                    }
                  }

                  IStandaloneTableCollection tables = map as IStandaloneTableCollection;
                  if (tables == null)
                  {
                    continue;
                  }

                  for (int index = 0, count = tables.StandaloneTableCount; index < count; ++index)
                  {
                    IStandaloneTable table = tables.get_StandaloneTable(index);
                    // Unlike layers, which are all re-pointed, a table is re-pointed only when its
                    // data could not be opened, that is, when Table is null.
                    if (table.Table != null)
                    {
                      continue;
                    }

                    IDataLayer dataLayer = table as IDataLayer;
                    if (dataLayer == null)
                    {
                      continue;
                    }

                    IDatasetName tableDatasetName = dataLayer.DataSourceName as IDatasetName;
                    if (tableDatasetName == null)
                    {
                      Logger.Info(StringLookup.Decrypt("", 60576), table.Name, map.Name, Name);
                      continue;
                    }

                    IWorkspaceName tableWorkspaceName = tableDatasetName.WorkspaceName;
                    if (tableWorkspaceName.Type == esriWorkspaceType.esriRemoteDatabaseWorkspace)
                    {
                      continue;
                    }

                    string oldTablePath = tableWorkspaceName.PathName;
                    string tablePath = oldTablePath;
                    if (!tablePath.EndsWith(separator))
                    {
                      tablePath = tablePath + separator;
                    }

                    if (!Uri.TryCreate(tablePath, UriKind.Absolute, out dataUri))
                    {
                      Logger.Info(StringLookup.Decrypt("", 61826), table.Name, map.Name, Name);
                      continue;
                    }

                    Uri relativeTableUri = baseUri.MakeRelativeUri(dataUri);
                    string newTablePath = System.IO.Path.Combine(
                      newDirectory,
                      relativeTableUri.OriginalString
                        .Replace(System.IO.Path.AltDirectorySeparatorChar, System.IO.Path.DirectorySeparatorChar)
                        .TrimEnd(System.IO.Path.DirectorySeparatorChar));

                    try
                    {
                      helper.FindAndReplaceWorkspaceNamePath(table, oldTablePath, newTablePath, true);
                    }
                    catch (Exception e)
                    {
                      Logger.Error(e, StringLookup.Decrypt("", 59893), table.Name, oldTablePath, newTablePath, map.Name, Name);
                    }
                  }
                }
              }
            }
          }
          catch (Exception e)
          {
            // Any failure in the rewriting block is logged and activation continues.
            Logger.Error(e, StringLookup.Decrypt("", 60914));
          }
        }

        // Captured before the swap so the same map can be focused again afterwards.
        IMap focusMap = ((IActiveView)pageLayout_).FocusMap;

        try
        {
          appContext_.PageLayout = pageLayout_;
        }
        catch (Exception)
        {
          // In recovery, a failed swap falls back to the map the application already has in focus.
          if (!recovery)
          {
            throw;
          }

          focusMap = appContext_.FocusMap;
        }

        // Reading back keeps pageLayout_ on the object the application actually holds.
        pageLayout_ = appContext_.PageLayout;

        try
        {
          // DelayEvents batches the property changes below. The finally block resets it even if
          // one of the setters throws.
          pageLayout_.Page.DelayEvents = true;

          pageLayout_.Page.FormID = FormId;
          pageLayout_.Page.IsPrintableAreaVisible = PrintableAreaVisible;
          pageLayout_.Page.Orientation = (short)Orientation;
          pageLayout_.Page.PageToPrinterMapping = PageToPrinterMapping;
          pageLayout_.Page.StretchGraphicsWithPage = StretchGraphicsWithPage;
          pageLayout_.Page.Units = Units;
        }
        finally
        {
          pageLayout_.Page.DelayEvents = false;
        }

        try
        {
          // A deep copy, so the application and this object never share one paper instance.
          appContext_.Paper = ObjectCloner.DeepCopy<IPaper>(Paper);
        }
        catch (Exception)
        {
          if (!recovery)
          {
            throw;
          }
        }

        // The requested frame's index in frames_ selects the map frame at the same position.
        // Example: the third entry focuses the map of the third enumerated frame. If no such frame
        // or map exists, the earlier focus map stays.
        if (frame != null)
        {
          if (frames_.Contains(frame.Key))
          {
            int index = frames_.IndexOf(frame);

            IMapFrame mapFrame = PageLayoutExtensions.MapFrames(pageLayout_).ElementAtOrDefault(index);
            if (mapFrame != null)
            {
              if (mapFrame.Map != null)
              {
                focusMap = mapFrame.Map;
              }
            }
          }
        }

        IActiveView activeView;
        // Off opens data view on the focus map; any other value opens layout view with that map
        // focused.
        if (ViewMode == ToggleState.Off)
        {
          activeView = focusMap as IActiveView;
        }
        else
        {
          ((IActiveView)pageLayout_).FocusMap = focusMap;
          activeView = pageLayout_ as IActiveView;
        }

        try
        {
          appContext_.ActiveView = activeView;
        }
        catch (Exception)
        {
          if (!recovery)
          {
            throw;
          }
        }
      }
      catch (Exception e)
      {
        // Logged with a message chosen by mode; rethrown only outside recovery, so in recovery
        // Start still runs.
        Trace.WriteLine(e.ToString());

        Logger.Error(e,
          recovery
            ? StringLookup.Decrypt("", 60593)
            : StringLookup.Decrypt("", 62607), Name);

        if (!recovery)
        {
          throw;
        }
      }

      Start();
    }

    /// <summary>
    /// The order is required. SyncFramesFromLayout returns early once IsActive is false, so the
    /// layout has to be copied back before the flag is cleared. If the sync throws, events are
    /// already detached but IsActive stays true.
    /// </summary>
    internal void Deactivate()
    {
      DetachEvents();
      SyncFramesFromLayout();
      IsActive = false;
    }

    /// <summary>
    /// Records the view mode from the application's active view, captures the page settings and
    /// stores a deep copy of the live layout. Frames are matched by position: existing entries are
    /// renamed and re-pointed, and extra frames are appended. Entries beyond the frame count stay;
    /// with 3 entries and 2 frames, the third is untouched.
    /// </summary>
    internal void SyncFramesFromLayout()
    {
      if (!IsActive)
      {
        return;
      }

      try
      {
        ViewMode = appContext_.ActiveView is IPageLayout
          ? ToggleState.On
          : ToggleState.Off;

        IPageLayout layout = appContext_.PageLayout;

        UpdatePageLayout(layout);
        pageLayout_ = ObjectCloner.DeepCopy<IPageLayout>(layout);

        int index = 0;
        foreach (IMapFrame mapFrame in PageLayoutExtensions.MapFrames(pageLayout_))
        {
          if (index < frames_.Count)
          {
            frames_[index].Name = mapFrame.Map.Name;
            frames_[index].MapFrame = mapFrame;
          }
          else
          {
            GuidKeyedItem item = new GuidKeyedItem(mapFrame.Map.Name)
            {
              MapFrame = mapFrame
            };

            frames_.Add(item);
          }

          ++index;
        }

        NotifyChanged();
      }
      catch (Exception e)
      {
        Trace.WriteLine(e.ToString());

        Logger.Error(e, StringLookup.Decrypt("", 62804), Name);

        throw;
      }
    }

    /// <summary>
    /// Writes the name, view mode, a paper copy and the layout in that order, so anything reading
    /// the stream has to consume them in the same order.
    /// </summary>
    internal void SaveState(
      IVariantStream stream)
    {
      VariantStreamExtensions.WriteString(stream, name_);
      VariantStreamExtensions.WriteStruct<ToggleState>(stream, ViewMode);
      VariantStreamExtensions.WriteObject<IPaper>(stream, ObjectCloner.DeepCopy<IPaper>(Paper));
      VariantStreamExtensions.WriteObject<IPageLayout>(stream, pageLayout_);
    }

    /// <summary>
    /// Inserting at index 0 leaves frames_ in reverse enumeration order. Frames A, B, C become C,
    /// B, A.
    /// </summary>
    private void RetrieveFramesFromPageLayout(IPageLayout layout)
    {
      frames_.Clear();

      foreach (IMapFrame mapFrame in PageLayoutExtensions.MapFrames(layout))
      {
        GuidKeyedItem item = new GuidKeyedItem(mapFrame.Map.Name)
        {
          MapFrame = mapFrame
        };

        frames_.Insert(0, item);
      }
    }

    private void UpdatePageLayout(IPageLayout layout)
    {
      // Paper is refreshed only when the layout has a printer; otherwise the previous Paper is
      // kept.
      IPrinter printer = ((IPageLayout2)layout).Printer;
      if (printer != null)
      {
        Paper = ObjectCloner.DeepCopy<IPaper>(printer.Paper);
      }

      FormId = layout.Page.FormID;
      PrintableAreaVisible = layout.Page.IsPrintableAreaVisible;
      Orientation = (SizeClass)layout.Page.Orientation;
      PageToPrinterMapping = layout.Page.PageToPrinterMapping;
      StretchGraphicsWithPage = layout.Page.StretchGraphicsWithPage;
      Units = layout.Page.Units;
    }

    /// <summary>
    /// The set of maps can differ after an active-view change, so all per-map subscriptions are
    /// rebuilt.
    /// </summary>
    private void OnActiveViewChanged(object value)
    {
      DetachMapEvents();
      AttachMapEvents();
    }

    /// <summary>
    /// Does not clear mapEventManagers_ first, so callers detach before attaching again, as
    /// OnActiveViewChanged does.
    /// </summary>
    private void AttachMapEvents()
    {
      IMaps2 maps = appContext_.Maps;

      for (int index = 0; index < maps.Count; ++index)
      {
        ActiveViewEventManager activeViewEventManager =
          new ActiveViewEventManager(maps[index]);

        activeViewEventManager.ContentsChanged +=
          OnContentsChanged;

        mapEventManagers_.Add(activeViewEventManager);
      }
    }

    private void DetachMapEvents()
    {
      for (int index = 0; index < mapEventManagers_.Count; ++index)
      {
        mapEventManagers_[index].__neefe88bc224c114c7f95d5e9();
        mapEventManagers_[index].ContentsChanged -=
          OnContentsChanged;
        // The slot is nulled before Clear so no list entry keeps referring to the manager.
        mapEventManagers_[index] = null;
      }

      mapEventManagers_.Clear();
    }

    /// <summary>
    /// Keeps an entry's name equal to its map's name. Maps not tracked in frames_ are ignored, and
    /// an unchanged name raises no notification.
    /// </summary>
    private void OnContentsChanged(object value)
    {
      IMap map = value as IMap;
      if (map == null ||
        DocumentContext == null)
      {
        return;
      }

      GuidKeyedItem frame =
        frames_.FirstOrDefault(
          (item) => item.MapFrame.Map == map);
      if (frame == null)
      {
        return;
      }

      if (string.Equals(frame.Name, map.Name))
      {
        return;
      }

      frame.Name = map.Name;

      NotifyChanged();
    }

    /// <summary>
    /// Frames already in frames_ are ignored. Because MapFrameCollection adds entries to frames_
    /// before AddFrames inserts the elements, any ItemAdded raised for those elements returns at
    /// this check.
    /// </summary>
    private void OnItemAdded(
      object value,
      object value3)
    {
      IPageLayout layout = value as IPageLayout;
      IMapFrame mapFrame = value3 as IMapFrame;
      if (layout == null ||
        mapFrame == null ||
        mapFrame.Map == null)
      {
        return;
      }

      if (frames_.Any(
        (item) => item.MapFrame == mapFrame))
      {
        return;
      }

      // XOR is order-independent. Known {A, B} against a layout of {A, B, N} gives equal values
      // once N is excluded, so N is appended. A layout of {A, B, C, N} differs, which triggers a
      // full rebuild.
      int x1 = frames_.Aggregate(0, (hash, frame) =>
        hash ^ frame.MapFrame.GetHashCode());

      int x2 = PageLayoutExtensions.MapFrames(layout)
        .Where((item) => item != mapFrame)
        .Aggregate(0, (hash, item) =>
          hash ^ item.GetHashCode());

      if (x1 != x2)
      {
        // Map frames were added outside of this layout's control, so the
        // whole list is rebuilt from the page layout.

        RetrieveFramesFromPageLayout(layout);
        UpdatePageLayout(layout);
      }
      else
      {
        GuidKeyedItem f =
          new GuidKeyedItem(mapFrame.Map.Name)
          {
            MapFrame = mapFrame
          };

        frames_.Add(f);
      }

      NotifyChanged();
    }

    /// <summary>
    /// Removes the entry by key when the deleted frame is tracked; unknown frames are ignored.
    /// </summary>
    private void OnItemDeleted(
      object value,
      object value3)
    {
      IPageLayout layout = value as IPageLayout;
      IMapFrame mapFrame = value3 as IMapFrame;
      if (layout == null ||
        mapFrame == null ||
        mapFrame.Map == null)
      {
        return;
      }

      GuidKeyedItem e =
        frames_.FirstOrDefault(
          (item) => item.MapFrame == mapFrame);

      if (e == null)
      {
        return;
      }

      frames_.Remove(e.Key);
      NotifyChanged();
    }

    /// <summary>
    /// Raises a Changed event carrying only this layout through DocumentContext; without a context,
    /// nothing is raised.
    /// </summary>
    protected void NotifyChanged()
    {
      if (DocumentContext == null)
      {
        return;
      }

      DocumentContext.ataf.amao(
        new CollectionChangedArgs<Layout2>(RunState.Changed, new Layout2[] { this }));
    }

    /// <summary>
    /// Skips null entries and entries without a map frame, and does nothing if none remain. While
    /// active, the active-view and map subscriptions are suspended during insertion and restored in
    /// the outer finally, which also refreshes the contents and the view.
    /// </summary>
    protected void AddFrames(
      IEnumerable<GuidKeyedItem> value)
    {
      if (value == null)
      {
        throw new ArgumentNullException(StringLookup.Decrypt("", 58198));
      }

      var acceptedFrames =
        new List<GuidKeyedItem>(
          value.Where((item) => item != null && item.MapFrame != null));

      if (acceptedFrames.Count == 0)
      {
        return;
      }

      try
      {
        if (IsActive)
        {
          documentEventBridge_.ActiveViewChanged -= OnActiveViewChanged;
          DetachMapEvents();
          if (!activeViewEventManager_.arqe)
          {
            activeViewEventManager_.__n94bbdb0b4f56e5ce33d4ce92();
          }
        }

        IPageLayout layout = pageLayout_;
        try
        {
          ((IPageLayout3)layout).DelayEvents = true;

          // Each unlocked frame gets its own clone of the default bounds, set to its map's spatial
          // reference, so frames never share one envelope. Locked frames keep their geometry.
          IEnvelope r = ApplicationContext.GetDefaultMapFrameBounds(
            pageLayout_, ((IPageLayout2)pageLayout_).Printer);
          foreach (GuidKeyedItem frame in acceptedFrames)
          {
            IMapFrame mapFrame = frame.MapFrame;
            IElement element =
              (IElement)mapFrame;

            if (!element.Locked)
            {
              IEnvelope w = ObjectCloner.Clone<IEnvelope>(r);
              w.SpatialReference =
                mapFrame.Map.SpatialReference;
              w.SnapToSpatialReference();

              element.Geometry = w;
            }

            PageLayoutExtensions.AddElement2(layout, element);
          }
        }
        finally
        {
          ((IPageLayout3)layout).DelayEvents = false;
        }
      }
      finally
      {
        if (IsActive)
        {
          documentEventBridge_.ActiveViewChanged += OnActiveViewChanged;

          AttachMapEvents();
          if (activeViewEventManager_.arqe)
          {
            activeViewEventManager_.__n77022c4c9bd86bc2abff74ba();
          }

          appContext_.MxDocument.UpdateContents();

          appContext_.ActiveView.Refresh();
        }
      }
    }

    /// <summary>
    /// Looks up the frame by reference in pageLayout_; a frame that is not on the layout is left
    /// alone.
    /// </summary>
    protected void RemoveFrame(
      GuidKeyedItem information)
    {
      IMapFrame mapFrame = PageLayoutExtensions.MapFrames(pageLayout_)
        .FirstOrDefault((item) => item == information.MapFrame);
      if (mapFrame == null)
      {
        return;
      }

      PageLayoutExtensions.RemoveElements(
        pageLayout_,
        new IElement[] { mapFrame as IElement });

      if (IsActive)
      {
        appContext_.MxDocument.UpdateContents();
        appContext_.ActiveView.Refresh();
      }
    }

    /// <summary>
    /// Clear relies on this; it removes every map frame from pageLayout_, not only the tracked
    /// ones.
    /// </summary>
    protected void RefreshView()
    {
      PageLayoutExtensions.ClearMapFrames(pageLayout_);

      if (IsActive)
      {
        appContext_.MxDocument.UpdateContents();
        appContext_.ActiveView.Refresh();
      }
    }

    #region IDisposable Members
    void IDisposable.Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Releases the context reference as well; repeated calls find the fields null and skip them.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
      if (documentEventBridge_ != null)
      {
        documentEventBridge_.ActiveViewChanged -= OnActiveViewChanged;
        documentEventBridge_.__neefe88bc224c114c7f95d5e9();
        documentEventBridge_ = null;
      }

      if (activeViewEventManager_ != null)
      {
        activeViewEventManager_.ItemAdded -= OnItemAdded;
        activeViewEventManager_.ItemDeleted -= OnItemDeleted;
        activeViewEventManager_.__neefe88bc224c114c7f95d5e9();
        activeViewEventManager_ = null;
      }

      DetachMapEvents();

      appContext_ = null;
    }
    #endregion

    /// <summary>
    /// A list over the owner's frames_. Add, Insert, AddRange, Remove, RemoveAt and Clear also
    /// change the page layout through the owner. The indexer setter and MoveRange only reorder or
    /// replace entries and then notify.
    /// </summary>
    [DebuggerDisplay("Count = {Count}")]
    public class MapFrameCollection :
      IEnumerable,
      ICollection,
      IList,
      ICollection<GuidKeyedItem>,
      IEnumerable<GuidKeyedItem>,
      IList<GuidKeyedItem>,
      IGuidCollection
    {
      private readonly Layout2 owner_;

      public MapFrameCollection(Layout2 owner)
      {
        owner_ = owner;
      }

      /// <summary>
      /// Null and duplicate items are skipped, and the new ones go to AddFrames as one batch. The
      /// list is presized when the count is known.
      /// </summary>
      public void AddRange(IEnumerable<GuidKeyedItem> items)
      {
        if (items == null)
        {
          throw new ArgumentNullException(StringLookup.Decrypt("", 58017));
        }

        List<GuidKeyedItem> added = items is ICollection<GuidKeyedItem>
          ? new List<GuidKeyedItem>(((ICollection<GuidKeyedItem>)items).Count)
          : new List<GuidKeyedItem>();

        foreach (GuidKeyedItem item in items)
        {
          if (item == null || Contains(item))
          {
            continue;
          }

          owner_.frames_.Add(item);
          added.Add(item);
        }

        if (added.Count > 0)
        {
          OnItemsAdded(added);
        }
      }

      /// <summary>
      /// Reorders frames_ only; the frames on the page layout are not moved.
      /// </summary>
      public void MoveRange(int oldIndex, int newIndex)
      {
        owner_.frames_.MoveItem(oldIndex, newIndex);
        owner_.NotifyChanged();
      }

      public int IndexOf(GuidKeyedItem item)
      {
        if (item == null)
        {
          throw new ArgumentNullException(StringLookup.Decrypt("", 61713));
        }

        return owner_.frames_.IndexOf(item);
      }

      /// <summary>
      /// A duplicate is ignored without an exception or a notification.
      /// </summary>
      public void Insert(int index, GuidKeyedItem item)
      {
        if (item == null)
        {
          throw new ArgumentNullException(StringLookup.Decrypt("", 61713));
        }

        if (Contains(item))
        {
          return;
        }

        owner_.frames_.Insert(index, item);
        OnItemsAdded(new GuidKeyedItem[] { item });
      }

      public void RemoveAt(int index)
      {
        // Read before removal so the removed item can be passed to RemoveFrame.
        GuidKeyedItem item = owner_.frames_[index];

        owner_.frames_.RemoveAt(index);
        OnItemRemoved(item);
      }

      public GuidKeyedItem this[int index]
      {
        get
        {
          return owner_.frames_[index];
        }

        // Replaces the entry in frames_ without touching the page layout.
        set
        {
          if (value == null)
          {
            throw new ArgumentNullException(StringLookup.Decrypt("", 58860));
          }

          owner_.frames_[index] = value;
          owner_.NotifyChanged();
        }
      }

      public void Add(GuidKeyedItem item)
      {
        if (item == null)
        {
          throw new ArgumentNullException(StringLookup.Decrypt("", 61713));
        }

        // Insert at Count appends the item, so its duplicate and notification rules apply here
        // too.
        Insert(Count, item);
      }

      public void Clear()
      {
        owner_.frames_.Clear();
        OnCleared();
      }

      public bool Contains(GuidKeyedItem item)
      {
        if (item == null)
        {
          throw new ArgumentNullException(StringLookup.Decrypt("", 61713));
        }

        return owner_.frames_.Contains(item);
      }

      public void CopyTo(GuidKeyedItem[] array, int arrayIndex)
      {
        owner_.frames_.CopyTo(array, arrayIndex);
      }

      public int Count
      {
        get
        {
          return owner_.frames_.Count;
        }
      }

      public bool IsReadOnly
      {
        get
        {
          return ((ICollection<GuidKeyedItem>)owner_.frames_).IsReadOnly;
        }
      }

      public bool Remove(GuidKeyedItem item)
      {
        if (item == null)
        {
          throw new ArgumentNullException(StringLookup.Decrypt("", 61713));
        }

        if (!owner_.frames_.Remove(item))
        {
          return false;
        }

        OnItemRemoved(item);
        return true;
      }

      public IEnumerator<GuidKeyedItem> GetEnumerator()
      {
        return owner_.frames_.GetEnumerator();
      }

      IEnumerator IEnumerable.GetEnumerator()
      {
        return GetEnumerator();
      }

      /// <summary>
      /// The casts throw for values that are not GuidKeyedItem. On a duplicate nothing is inserted,
      /// yet the returned value is still Count - 1.
      /// </summary>
      int IList.Add(object value)
      {
        Add((GuidKeyedItem)value);
        return Count - 1;
      }

      void IList.Clear()
      {
        Clear();
      }

      bool IList.Contains(object value)
      {
        return Contains((GuidKeyedItem)value);
      }

      int IList.IndexOf(object value)
      {
        return IndexOf((GuidKeyedItem)value);
      }

      void IList.Insert(int index, object value)
      {
        Insert(index, (GuidKeyedItem)value);
      }

      bool IList.IsFixedSize
      {
        get
        {
          return ((IList)owner_.frames_).IsFixedSize;
        }
      }

      bool IList.IsReadOnly
      {
        get
        {
          return IsReadOnly;
        }
      }

      void IList.Remove(object value)
      {
        Remove((GuidKeyedItem)value);
      }

      void IList.RemoveAt(int index)
      {
        RemoveAt(index);
      }

      object IList.this[int index]
      {
        get
        {
          return this[index];
        }

        set
        {
          this[index] = (GuidKeyedItem)value;
        }
      }

      void ICollection.CopyTo(Array array, int index)
      {
        ((ICollection)owner_.frames_).CopyTo(array, index);
      }

      int ICollection.Count
      {
        get
        {
          return Count;
        }
      }

      bool ICollection.IsSynchronized
      {
        get
        {
          return ((ICollection)owner_.frames_).IsSynchronized;
        }
      }

      object ICollection.SyncRoot
      {
        get
        {
          return ((ICollection)owner_.frames_).SyncRoot;
        }
      }

      public bool Contains(Guid key)
      {
        return owner_.frames_.Contains(key);
      }

      public GuidKeyedItem FindByKey(Guid key)
      {
        return owner_.frames_.FindByKey(key);
      }

      /// <summary>
      /// Returns false when the key is unknown or the removal fails.
      /// </summary>
      public bool Remove(Guid key)
      {
        GuidKeyedItem item = FindByKey(key);

        return item != null && Remove(item);
      }

      /// <summary>
      /// Each change hook updates the page layout first and then raises the owner's change event.
      /// </summary>
      private void OnItemsAdded(IEnumerable<GuidKeyedItem> items)
      {
        owner_.AddFrames(items);
        owner_.NotifyChanged();
      }

      private void OnItemRemoved(GuidKeyedItem item)
      {
        owner_.RemoveFrame(item);
        owner_.NotifyChanged();
      }

      private void OnCleared()
      {
        owner_.RefreshView();
        owner_.NotifyChanged();
      }
    }
  }
}
