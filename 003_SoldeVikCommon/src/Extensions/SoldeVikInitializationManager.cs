/*
 * ArcMap extension that, on startup, turns on Windows Forms visual styles and, when an application
 * is present, initializes it. AddApplicationMenus adds a geoprocessing submenu, then the tools
 * menu on the main menu, then the same tools menu on several context menus. Each helper catches
 * and logs its own exceptions, so a failure in one menu does not stop the others. Find checks
 * before adding the tools menu keep repeated runs from duplicating it.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.SystemUI;
using SoldeVik.Common.Properties;
using SoldeVik.Utils.Logging;

namespace SoldeVik.Common.Extensions
{
  [ComVisible(true)]
  [Guid("03F1693F-A642-41E5-B7E1-E9C012E541DA"), ClassInterface(ClassInterfaceType.None), ProgId("SoldeVik.Common.Extensions.SoldeVikInitializationManager")]
  public sealed partial class SoldeVikInitializationManager : SoldeVikBaseExtension
  {
    private const string toolsMenuId = "{851FF828-D3CA-4DBD-9243-ADB5D905A65F}";
    private IDocumentEvents_Event _documentEvents;
    private IGxSelectionEvents_Event _gxEvents;

    public SoldeVikInitializationManager()
    {
    }

    public override string Name
    {
      get { return "SoldeVik.Common"; }
    }

    public override void Startup()
    {
      // Visual styles are set up even when no application is supplied, before the early return.
      InitVisualApplicationSettings();

      if (Application == null) return;

      InitializeApplication();
    }

    public static void InitVisualApplicationSettings()
    {
      try
      {
        // Skipped when visual styles are already active. SetCompatibleTextRenderingDefault throws
        // if a window has already been created, and that exception is logged rather than raised.
        if (!System.Windows.Forms.Application.RenderWithVisualStyles)
        {
          System.Windows.Forms.Application.EnableVisualStyles();
          System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false);
        }
      }
      catch (Exception exc)
      {
        Logger.Error(exc, Resources.strFailedInitializingVisualApplicationSettings);
      }
    }

    private void AddApplicationMenus()
    {
      AddGeoprocessingMenu();

      AddSoldeVik();

      AddContextMenus();
    }

    private void AddContextMenus()
    {
      // Each named context menu that exists and does not yet hold the tools menu gets it inserted
      // as a new group. It goes before the item matched by beforeMenu, or at the end when that
      // item is missing.
      string[] menus = new string[] { "esriGeoprocessing_ToolContextMenu", "esriArcMap_Map_AttributeTableTableMenu", "esriArcMap_LayerContextMenu", "esriArcMap_ToolboxToolContextMenu", "esriArcMap_CatalogTreeViewTableMenu" };
      UID toolsDocMenu = new UID { Value = "{851FF828-D3CA-4DBD-9243-ADB5D905A65F}", SubType = 2 };
      UID beforeMenu = new UID { Value = "{82af9ff6-e2ee-11d2-8f9e-000000000001}", SubType = 9 };

      foreach (string item in menus)
      {
        // Each menu has its own try block, so a missing or failing menu is logged and the loop
        // continues.
        try
        {
          UID menu = new UID { Value = item };
          ICommandBar commandBar = Application.Document.CommandBars.Find(menu, false, false) as ICommandBar;
          if ((commandBar != null) && (commandBar.Find(toolsDocMenu, true) == null))
          {
            ICommandItem beforeItem = commandBar.Find(beforeMenu, true);
            object index = (beforeItem != null) ? (object)beforeItem.Index : Type.Missing;
            ICommandItem groupItem = commandBar.Add(toolsDocMenu, ref index);
            groupItem.Group = true;
          }
        }
        catch (Exception exc)
        {
          Logger.Error(exc, Resources.strFailedInitializingContextMenu);
        }
      }
    }


    private void AddSoldeVik()
    {
      try
      {
        UID MenuUID = new UID { Value = "esriArcMap_Menu" };
        ICommandBar MenuCommandBar = Application.Document.CommandBars.Find(MenuUID, false, false) as ICommandBar;
        UID newMenuUID = new UID { Value = "{851FF828-D3CA-4DBD-9243-ADB5D905A65F}", SubType = 2 };
        // Adds the tools menu only when absent, placed right after the analysis menu item or at
        // the end of the main menu when that item is not found.
        if ((MenuCommandBar != null) && (MenuCommandBar.Find(newMenuUID, true) == null))
        {
          UID analysisMenuUID = new UID { Value = "{DC6C9FF2-A18E-11D2-8A35-0000F809AEDF}", SubType = 8 };
          ICommandItem analysisMenuItem = MenuCommandBar.Find(analysisMenuUID, true);
          object index = analysisMenuItem != null ? analysisMenuItem.Index + 1 : Type.Missing;
          MenuCommandBar.Add(newMenuUID, ref index);
        }
      }
      catch (Exception exc)
      {
        Logger.Error(exc, Resources.strFailedInitializingSoldeVikMenu);
      }
    }

    private void AddGeoprocessingMenu()
    {
      try
      {
        UID MenuUID = new UID { Value = "esriArcMap_Menu" };
        ICommandBar MenuCommandBar = Application.Document.CommandBars.Find(MenuUID, false, false) as ICommandBar;

        UID geoViewUID = new UID { SubType = 5, Value = "esriArcMap_Geoprocessing_View" };
        // A null main menu surfaces as an exception here and is logged by the catch.
        object index = FindFreeIndex(MenuCommandBar, geoViewUID);
        // The multi-item class is instantiated only to read its caption; the new submenu then
        // receives the same CLSID as its content, appended at its end.
        var toolbarMenu = Activator.CreateInstance(System.Type.GetTypeFromCLSID(new Guid("{f4a5fafe-01cf-48d7-89a2-1d363c5af79f}"))) as IMultiItem;
        var newMenuItem = MenuCommandBar.CreateMenu(toolbarMenu.Caption, ref index);
        ((ICommandItem)newMenuItem).Group = true;
        UIDClass newMenuUID = new UIDClass();
        newMenuUID.Value = "{f4a5fafe-01cf-48d7-89a2-1d363c5af79f}";
        index = Type.Missing;
        newMenuItem.Add(newMenuUID, ref index);
      }
      catch (Exception exc)
      {
        Logger.Error(exc, Resources.strFailedInitializingGeoprocessingMenu);
      }
    }

    /// <summary>
    /// Returns the index of the first group-starting item after the geoprocessing view item,
    /// clamped to the last position, or 0 when that item is not found. Example: view item at 3,
    /// items 4 and 5 not grouped, item 6 grouped gives 6; with no grouped item after it the walk
    /// reaches Count and becomes Count - 1.
    /// </summary>
    private static int FindFreeIndex(ICommandBar MenuCommandBar, UID geoViewUID)
    {
      int index = 0;
      ICommandItem geoViewItem = MenuCommandBar.Find(geoViewUID, true);
      if (geoViewItem != null)
      {
        index = geoViewItem.Index + 1;
        while (index < MenuCommandBar.Count && MenuCommandBar[index].Group == false)
          index++;
        if (index >= MenuCommandBar.Count)
          index = MenuCommandBar.Count - 1;
      }
      return index;
    }
  }
}
