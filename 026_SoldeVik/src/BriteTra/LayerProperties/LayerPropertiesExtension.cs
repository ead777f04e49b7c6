/*
 * Drives a dockable properties window from the selection in the map document's contents view.
 * Startup wires document events through a bridge object. Selection changes and view replacement
 * lazily create a shared refresher, and its Changed event reads the current selection and gives
 * the window's control one property source or several. Closing the document stops and discards
 * that refresher. Configuration events start or stop the refresher and clear the control, and most
 * paths end in UpdateDockableWindow, which hides the window when the license, helper extension or
 * configuration no longer allows it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using SoldeVik.Common.EventManagers;
using SoldeVik.Common.Extensions;
using SoldeVik.Utils.AL;
using SoldeVik.Utils.Configurator.Configs;
using SoldeVik.Utils.Configurator.Configs.Base;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Statistics;
using BriteTra.LayerProperties.Interfaces;
using BriteTra.UI.DockableWindows;

namespace BriteTra.LayerProperties
{
  /// <summary>
  /// <para type="description">This is an extension that fills in the current dockable window with Layer Property information.</para>
  /// </summary>
  [ClassInterface(ClassInterfaceType.None)]
  [Guid("B30A2F3D-F540-4C68-83D8-13FAC24B97A7")]
  [ProgId("BriteTra.LayerProperties.LayerPropertiesExtension")]
  [ComVisible(true)]
  public sealed class LayerPropertiesExtension : SoldeVikBaseExtension
  {
    /// <summary>
    /// Static and shared: created lazily in InitializeIfEnabled and set to null again in
    /// SwitchContent; its Changed event drives Element_ContentsSelectionChanged.
    /// </summary>
    private static IxdaVan.AutoRefresher cpDialog;
    private IxdaVan.DocumentEventBridge documentHandler;
    private ExtensionEventManager eventManager;
    /// <summary>
    /// Holds U+200B, the zero-width space.
    /// </summary>
    public static char UnprintableCharacter = '\u200B';
    private static IxdaVan.LayerStatisticsStore statisticsDB;
    /// <summary>
    /// The static constructor creates this empty; nothing in this class adds entries.
    /// </summary>
    public static Dictionary<IxdaVan.CallbackHolder.CallbackLevel, IxdaVan.CallbackHolder> Actions;

    /// <summary>
    /// Starts at MinValue, so the first single-item selection always finds more than limit elapsed
    /// and runs a license check.
    /// </summary>
    private DateTime lastLicenceCheck = DateTime.MinValue;
    /// <summary>
    /// Thirty seconds, the minimum gap between license checks made from the selection handler.
    /// </summary>
    private static readonly TimeSpan limit = new TimeSpan(0, 0, 30);
    /// <summary>
    /// Filled on the first successful lookup in propertiesDockableWindow and kept; while the lookup
    /// returns null it is retried on each access.
    /// </summary>
    private IDockableWindow dockableWindowCache;
    /// <summary>
    /// Result of the last throttled license check; false until the first check runs.
    /// </summary>
    private bool hasValidLicense = false;

    /// <summary>
    /// Element currently shown, compared by reference to skip rebuilding the control; for a
    /// multi-selection it holds the first element.
    /// </summary>
    private object currentPersistObject = null;
    /// <summary>
    /// Number of elements shown, paired with currentPersistObject to detect an unchanged
    /// multi-selection.
    /// </summary>
    private int selectedObjectCount = 0;
    private object lastShownObject = null;
    /// <summary>
    /// Static backing field so the static helpers (FocusMap, IsMultiselect, SetDocumentDirty) can
    /// reach the document.
    /// </summary>
    private static IApplication _application;

    public LayerPropertiesExtension()
    {
    }

    /// <summary>
    /// Gets the unique SoldeVik name of the extension.
    /// </summary>
    public override string Name
    {
      get { return "Layer Properties"; }
    }

    #region BaseExtension implementation

    public override void Startup()
    {
      // The break makes this loop run at most once, so it acts as a check that Application is set;
      // with no application nothing is wired and nothing is logged.
      while (Application != null)
      {
        // Set before the document events are wired, because static helpers reached from those
        // events dereference CurrentApplication.
        CurrentApplication = this.Application;

        // Called directly with the already open document instead of waiting for a load event.
        Element_LoadComplete(this.Application.Document);
        Configs.Instance.LayerProperties.EnabledChanged += LayerPropertiesConfig_EnabledChanged;
        ((TopConfig) Configs.Instance.LayerProperties).ChangesApplied += Element_ChangesApplied;

        Logger.Info("Running {0}", Name);
        break;
      }
    }

    public override void Shutdown()
    {
      // Removes the handlers Startup added; removing a handler that was never attached does
      // nothing in C#.
      Configs.Instance.LayerProperties.EnabledChanged -= LayerPropertiesConfig_EnabledChanged;
      ((TopConfig) Configs.Instance.LayerProperties).ChangesApplied -= Element_ChangesApplied;

      try
      {
        // Cleared first so the static accessors stop reaching the application being shut down.
        CurrentApplication = null;
        if (documentHandler != null)
        {
          documentHandler.Dispose();
        }
      }
      catch
      {
      } // ignore errors in shutdown.

      // Kept in its own try block so a failure disposing the document bridge does not skip
      // disposing the event manager.
      try
      {
        if (eventManager != null)
        {
          eventManager.Dispose();
        }
      }
      catch
      {
      } // ignore errors in shutdown.

      Logger.Info("Shutting down {0}", Name);
    }

    private void Element_ChangesApplied(object sender, EventArgs e)
    {
      // Skips the refresh while the application reports it is not initialized; an application
      // without IApplicationStatus is refreshed anyway.
      var app = this.Application as IApplicationStatus;
      if (app != null
          && !app.Initialized)
        return;

      var dockableWindow = this.propertiesDockableWindow;
      if (dockableWindow == null)
        return;

      ILayerPropertiesControl control;
      // A null cast result returns at once; any other value is cast again and stored in control.
      switch (dockableWindow.UserData as ILayerPropertiesControl)
      {
        case null:
          return;
        default:
          control = dockableWindow.UserData as ILayerPropertiesControl;
          break;
      }

      if (control == null)
        return;
      control.RefreshPropertyGrid();
    }

    /// <summary>
    /// Event to make sure the Layer Properties Display Window appears or disappear when
    /// the configuration is changed.
    /// </summary>
    private void LayerPropertiesConfig_EnabledChanged(object sender, System.EventArgs e)
    {
      // Starting or stopping the shared refresher decides whether selection changes reach the
      // window at all.
      if (Enabled)
        cpDialog.Start();
      else
      {
        cpDialog.Stop();

        var dockableWindow = this.propertiesDockableWindow;
        if (dockableWindow != null)
        {
          var control = dockableWindow.UserData as ILayerPropertiesControl;
          if (control != null)
          {
            // When disabled, the control and the remembered object are cleared so old properties
            // are not left on screen.
            control.Clean();
            this.lastShownObject = null;
          }
        }
      }
      // Runs in both branches and may hide the window.
      UpdateDockableWindow();
    }

    #endregion

    /// <summary>
    /// This is like a big "on" button for the Layer Properties Extension.
    /// </summary>
    public bool Enabled
    {
      get { return Configs.Instance.LayerProperties.ExtensionEnabled; }
      set
      {
        // The flag is written to the configuration and applied before the window visibility is
        // rechecked.
        Configs.Instance.LayerProperties.ExtensionEnabled = value;
        ((TopConfig) Configs.Instance.LayerProperties).ApplyChanges();
        UpdateDockableWindow();
      }
    }


    /// <summary>
    /// Update the dockable window, adjusting visibility. 
    /// </summary>
    public void UpdateDockableWindow()
    {
      // Looks the window up afresh on every call instead of using the propertiesDockableWindow
      // cache.
      var d = SoldeVik.Utils.AL.ArcGisUtils.FindDockableWindow(this.Application, IxdaVan.ComIdentifiers.ResourceLabels.LayerPropertiesDockableWindow);
      if (d == null)
        return;

      var visibility = d.IsVisible();
      // This license check runs on every call, without the 30-second throttle used by the
      // selection handler.
      var licenseValid = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Check(false, true);
      var toolsProTrialValid = IxdaVanExtensionHelper.Enabled;
      var enabled = this.Enabled;

      // Only ever hides: a visible window is hidden if any condition fails, and a hidden one is
      // left alone. Example: visible, license valid, helper enabled, Enabled false, so Show(false)
      // runs.
      if (visibility
          && (!licenseValid
              || !toolsProTrialValid
              || !enabled))
      {
        d.Show(false);
      }
    }

    /// <summary>
    /// Returns the application
    /// </summary>
    public static IApplication CurrentApplication
    {
      get
      {
        return _application;
      }
      private set
      {
        _application = value;
      }
    }

    /// <summary>
    /// True only when the current contents view has more than one IPersist selected; a missing
    /// document or view gives false. CurrentApplication must already be set.
    /// </summary>
    private static bool IsMultiselect
    {
      get
      {
        var activeView = (CurrentApplication.Document as IMxDocument);
        if (activeView == null) return false;

        IMxDocument mDoc = activeView as IMxDocument;
        if (mDoc == null) return false;
        
        IContentsView cView = mDoc.CurrentContentsView;
        if (cView == null) return false;
        
        var aa = cView.GetSelectedObjects<IPersist>().ToArray();
        return aa.Length > 1;
      }
    }

    /// <summary>
    /// Creates the statistics store and the empty Actions map before any static member is used.
    /// </summary>
    static LayerPropertiesExtension()
    {
      statisticsDB = new IxdaVan.LayerStatisticsStore();
      Actions = new Dictionary<IxdaVan.CallbackHolder.CallbackLevel, IxdaVan.CallbackHolder>();
    }

    /// <summary>
    /// Records how the shown properties were used.
    /// </summary>
    public static void IncreasePropertyStatistics(string propertyName, StatisticsPropertyType statisticsProperty)
    {
      // Records the property under one fixed category each time and, when more than one contents
      // item is selected, under a second category as well.
      statisticsDB.AddItem(propertyName, IxdaVan.StringLookup.Decrypt("", 60801));
      if (IsMultiselect)
        statisticsDB.AddItem(propertyName, IxdaVan.StringLookup.Decrypt("", 61042));

      IxdaVan.StatisticsRegistry.IncrementValue("In_Layer_Properties_Control", statisticsProperty, 1);
      // Increment then release, the same sequence SetMapElementsInTitle(IPersist[]) uses.
      IxdaVan.StatisticsRegistry.ReleaseProperties("In_Layer_Properties_Control", false, new StatisticsPropertyType[0]);
    }

    public static ESRI.ArcGIS.Carto.IMap FocusMap
    {
      // These accessors cast directly, so a document that is not an IMxDocument throws
      // InvalidCastException, and a null CurrentApplication throws NullReferenceException.
      get { return ((ESRI.ArcGIS.ArcMapUI.IMxDocument) CurrentApplication.Document).FocusMap; }
    }

    public static ESRI.ArcGIS.Carto.IActiveView ActiveView
    {
      get { return ((ESRI.ArcGIS.ArcMapUI.IMxDocument) CurrentApplication.Document).ActiveView; }
    }

    public static ESRI.ArcGIS.ArcMapUI.IContentsView ContentsView
    {
      get { return ((ESRI.ArcGIS.ArcMapUI.IMxDocument)CurrentApplication.Document).CurrentContentsView; }
    }

    /// <summary>
    /// Marks the current document as dirty.
    /// </summary>
    public static void SetDocumentDirty()
    {
      // Only documents implementing IDocumentDirty are marked; otherwise nothing happens.
      var dirty = CurrentApplication.Document as ESRI.ArcGIS.Framework.IDocumentDirty;

      if (dirty != null)
        dirty.SetDirty();
    }

    internal static IxdaVan.AutoRefresher PropertiesController
    {
      get
      {
        return cpDialog;
      }
      // Assigning a refresher stops it at once when the extension is disabled; the setter never
      // starts one.
      set
      {
        cpDialog = value;

        if (cpDialog != null && !SoldeVik.Utils.Configurator.Configs.Configs.Instance.LayerProperties.ExtensionEnabled)
          cpDialog.Stop();
      }
    }

    /// <summary>
    /// Selection changes and view replacement both go to Element_DocumentLoaded, and closing the
    /// document goes to Element_FocusMapChanged.
    /// </summary>
    private void Element_LoadComplete(IDocument document)
    {
      this.documentHandler = new IxdaVan.DocumentEventBridge(document as IMxDocument);
      this.documentHandler.SelectionChanged += Element_DocumentLoaded;
      this.documentHandler.ViewReplaced += Element_DocumentLoaded;
      this.documentHandler.CloseDocument += Element_FocusMapChanged;
    }

    private void Element_DocumentLoaded(object o)
    {
      // The event argument is cast to IDocument to log its title.
      Logger.Info("Run {0} - document handler - {1}", Name, ((IDocument) o).Title);
      InitializeIfEnabled();

      // The event manager is created on the first of these events and reused afterwards.
      if (this.eventManager == null)
      {
        this.eventManager = new ExtensionEventManager(IxdaVanExtensionHelper.ExtensionConfig);
        this.eventManager.EnabledChanged += HandleDataEditingEventManagerEnabledChanged;
      }

      // Its handler starts only while the manager's configuration reports it enabled.
      if (this.eventManager.Enabled)
      {
        this.eventManager.StartEventHandler();
      }
    }

    private void Element_FocusMapChanged(object o)
    {
      Logger.Info("Run {0} - document handler - {1}", Name, ((IDocument) o).Title);

      // The manager's handler is stopped only when it reports disabled; SwitchContent then drops
      // the refresher so the next document event builds a new one.
      if (!this.eventManager.Enabled)
      {
        this.eventManager.StopEventHandler();
      }

      SwitchContent();
    }

    private void InitializeIfEnabled()
    {
      Logger.Info("Running {0}", Name);
      try
      {
        // The refresher is built once per lifetime of cpDialog. It starts only when the
        // configuration is enabled; otherwise it waits for LayerPropertiesConfig_EnabledChanged.
        if (cpDialog == null)
        {
          cpDialog = new IxdaVan.AutoRefresher();
          cpDialog.Changed += Element_ContentsSelectionChanged;
          if (Configs.Instance.LayerProperties.ExtensionEnabled)
          {
            cpDialog.Start();
          }
        }

        this.UpdateDockableWindow();
      }
      catch (Exception ex)
      {
        // Errors are written to both the trace and the logger and then swallowed.
        Trace.WriteLine(ex.ToString());
        Logger.Error(ex, "Error while initializing {0}", Name);
      }
    }

    private IMxDocument Document
    {
      get { return Application.Document as IMxDocument; }
    }

    private IDockableWindow propertiesDockableWindow
    {
      get
      {
        if (this.dockableWindowCache == null)
          this.dockableWindowCache = SoldeVik.Utils.AL.ArcGisUtils.FindDockableWindow(this.Application, IxdaVan.ComIdentifiers.ResourceLabels.LayerPropertiesDockableWindow);
        return this.dockableWindowCache;
      }
    }

    /// <summary>
    /// On each refresher tick, reads the contents-view selection and updates the window by count:
    /// zero clears it, one builds a single property source, and more builds one per element. It
    /// does nothing while the window is missing or hidden.
    /// </summary>
    private void Element_ContentsSelectionChanged(object sender, EventArgs e)
    {
      try
      {
        var dockableWindow = this.propertiesDockableWindow;
        if (dockableWindow == null || !dockableWindow.IsVisible())
          return;

        var layerPropertiesControl = dockableWindow.UserData as ILayerPropertiesControl;
        if (layerPropertiesControl == null) return;

        var mapDocument = this.Document;
        if (mapDocument == null)
          return;

        var contentsView = mapDocument.CurrentContentsView;
        if (contentsView == null)
          return;

        var elements = contentsView.GetSelectedObjects<IPersist>().ToArray();
        // An empty selection clears the control, resets the caption to its base text and forgets
        // the shown element.
        if (elements.Length == 0)
        {
          this.currentPersistObject = null;
          layerPropertiesControl.Clean();
          SetMapElementsInTitle(LayerPropertiesResources.ResourceText128);
          this.selectedObjectCount = 0;

          return;
        }

        if (elements.Length == 1)
        {
          var element = elements[0];
          // Reference comparison: reselecting the same element only calls CheckChanges instead of
          // rebuilding the property source.
          if (currentPersistObject != element)
          {
            // Despite its name, this overload records statistics for the newly selected element
            // and leaves the caption unchanged.
            SetMapElementsInTitle(elements);

            var now = DateTime.UtcNow;
            // Throttled check. Example: checked at t=0, a selection at t=20 s reuses the result,
            // and one at t=31 s checks again. If the clock is earlier than the last check, the
            // license counts as invalid and lastLicenceCheck is not updated.
            if (now >= lastLicenceCheck)
            {
              if ((now - lastLicenceCheck) >= limit)
              {
                this.hasValidLicense = SoldeVik.Common.Licensing.License.TimeLimitedLicense.Check(false, true);
                lastLicenceCheck = now;
              }
            }
            else
              this.hasValidLicense = false;

            // With no valid license the element is forgotten, so the next selection of it tries
            // again instead of taking the CheckChanges path.
            if (!this.hasValidLicense)
            {
              layerPropertiesControl.Clean();
              currentPersistObject = null;
              layerPropertiesControl.SetBackgroundText(LayerPropertiesResources.ResourceText129);
              return;
            }


            layerPropertiesControl.SetBackgroundText(LayerPropertiesResources.ResourceText007);

            Object selectedObject = null;
            // Both branches break, so the loop body runs exactly once.
            while (true)
            {
              // Detaches the display-name handler from the object shown before, so its renames no
              // longer change the caption.
              UnsubscribeDisplayName(layerPropertiesControl.SelectedObject);
              selectedObject = IxdaVan.PropertySourceFactory.Instance.CreatePropertySource(element, Application);
              if (selectedObject != null)
              {
                string title = "";
                if (selectedObject is ILayerDisplayName)
                  title = ((ILayerDisplayName)selectedObject).Name;
                else
                {
                  title = selectedObject.ToString();
                }
                // Caption is the base text, a separator from StringLookup, then the title;
                // displayNameLayer_DisplayNameChanged builds the same format.
                SetMapElementsInTitle(LayerPropertiesResources.ResourceText128 + IxdaVan.StringLookup.Decrypt("", 61985) + title);
                layerPropertiesControl.SetSelectedObj(selectedObject);
                SubscribeDisplayName(selectedObject);
                this.currentPersistObject = element;
                this.selectedObjectCount = 1;
                break;
              }
              else
              {
                // When the factory gives no source, the control is cleared and no element is
                // remembered; selectedObjectCount keeps its old value.
                layerPropertiesControl.Clean();
                SetMapElementsInTitle(LayerPropertiesResources.ResourceText128);
                this.currentPersistObject = null;
                break;
              }
            }
          }
          else
            layerPropertiesControl.CheckChanges();

          return;
        }

        if (elements.Length > 1) //handle multiple selected TOC items
        {
          // The caption is reset before the comparison, so even an unchanged multi-selection gets
          // the base caption.
          SetMapElementsInTitle(LayerPropertiesResources.ResourceText128);

          // Only the count and the first element (by reference) are compared, not the other
          // elements.
          if (this.selectedObjectCount == elements.Length && this.currentPersistObject == elements.First())
          //the current display of multi-selected items is correct
          {
            return; //no change needed.
          }

          SetMapElementsInTitle(elements);

          // One property source per element through GeneratePropertiesObject; no display-name
          // handlers are attached in this mode.
          layerPropertiesControl.SetSelectedObjs(elements.Select<IPersist, object>(GeneratePropertiesObject).ToArray());
          this.currentPersistObject = elements.First();
          this.selectedObjectCount = elements.Length;
        }

        return;
      }
      catch (Exception ex)
      {
        // Exceptions are logged and swallowed; the state fields keep whatever was set before the
        // throw.
        Logger.Error(ex, "Exception occurred in {0}", Name);
      }
    }

    /// <summary>
    /// Statistics to tell how the Display was used..
    /// </summary>
    private void SetMapElementsInTitle(IPersist[] elements)
    {
      // Counts feature, raster and group layers separately, and an element implementing several of
      // these interfaces counts under each. Example: two feature layers and one group layer
      // increment by 2 and by 1; with none of the three types nothing is incremented or released.
      var layerElementCount = elements.OfType<IFeatureLayer>().Count();
      var rasterLayerElementCount = elements.OfType<IRasterLayer>().Count();
      var groupLayerElementCount = elements.OfType<IGroupLayer>().Count();

      if ((layerElementCount + rasterLayerElementCount + groupLayerElementCount) == 0)
        return;

      if (layerElementCount > 0)
        IxdaVan.StatisticsRegistry.IncrementValue("In_Layer_Properties_Control", StatisticsPropertyType.ShowFeatureLayerProperties, layerElementCount);

      if (rasterLayerElementCount > 0)
        IxdaVan.StatisticsRegistry.IncrementValue("In_Layer_Properties_Control", StatisticsPropertyType.ShowRasterLayerProperties, rasterLayerElementCount);

      if (groupLayerElementCount > 0)
        IxdaVan.StatisticsRegistry.IncrementValue("In_Layer_Properties_Control", StatisticsPropertyType.ShowGroupLayerProperties, groupLayerElementCount);

      IxdaVan.StatisticsRegistry.ReleaseProperties("In_Layer_Properties_Control", false, new StatisticsPropertyType[0]);
    }

    private void SetMapElementsInTitle(string title)
    {
      // Dereferences the cached window, so the window must have been found.
      this.propertiesDockableWindow.Caption = title;
    }

    private void SubscribeDisplayName(object value)
    {
      // Objects that do not implement ILayerDisplayName are skipped, so only they can update the
      // caption when renamed.
      ILayerDisplayName displayName = value as ILayerDisplayName;

      if (displayName != null)
        displayName.DisplayNameChanged += displayNameLayer_DisplayNameChanged;
    }

    private void UnsubscribeDisplayName(object value)
    {
      ILayerDisplayName displayName = value as ILayerDisplayName;

      if (displayName != null)
        displayName.DisplayNameChanged -= displayNameLayer_DisplayNameChanged;
    }

    private void displayNameLayer_DisplayNameChanged(object sender, EventArgs e)
    {
      var displayName = sender as ILayerDisplayName;

      // Uses the sender's Name when it is an ILayerDisplayName; otherwise the sender itself is
      // turned into text by the concatenation.
      object name = (displayName != null) ? ((ILayerDisplayName)sender).Name : sender;

      SetMapElementsInTitle(LayerPropertiesResources.ResourceText128 + IxdaVan.StringLookup.Decrypt("", 61985) + name);
    }

    private void SwitchContent()
    {
      Logger.Info("Switching {0}", Name);
      try
      {
        // dispose of the old UI.
        if (cpDialog != null)
        {
          // Stops and discards the refresher; InitializeIfEnabled builds a new one on the next
          // selection or view event.
          cpDialog.Stop();
          cpDialog = null;
        }
        this.UpdateDockableWindow();
      }
      catch (Exception ex)
      {
        Trace.WriteLine(ex.ToString());
        Logger.Error(ex, "Error while switching {0}", Name);
      }
    }

    void HandleDataEditingEventManagerEnabledChanged(object sender, ExtensionEventArgs e)
    {
      // A change in the event manager's state only rechecks whether the window may stay visible.
      this.UpdateDockableWindow();
    }

    private object GeneratePropertiesObject(IPersist persist)
    {
      // May return null, and SetSelectedObjs then receives that null in its array as it is.
      return IxdaVan.PropertySourceFactory.Instance.CreatePropertySource(persist, Application);
    }
  }
}
