/*
 * Adds the layers of the lyrx items selected in the catalog to the focused map of an ArcMap
 * document. DoExecute runs AddToMap, which returns quietly unless the document is an IMxDocument,
 * the application is also an IGxApplication, and some selected GxLyrxObject has a non-null Layer.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.CatalogUI;
using ESRI.ArcGIS.Framework;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.ArcGIS.Commands;
using SoldeVik.IxdaVan.ArcGIS.ProInterop;
using SoldeVik.IxdaVan.ArcGIS.ProInterop.GxObjects;
using SoldeVik.IxdaVan.Statistics;
using IxdaVan;

namespace SoldeVik.IxdaVan.ArcGIS.ProInterop.Menus {
  [ComVisible(true)]
  [Guid("8BB14E18-3540-444B-B838-3E858F0034B0")]
  [ClassInterface(ClassInterfaceType.None)]
  [ProgId("SoldeVik.IxdaVan.ArcGIS.ProInterop.Menus.AddLyrxToMapMenuItem")]
  public sealed class AddLyrxToMapMenuItem : SoldeVikPaidCommand, IMenuItem2, IMenuItem {
    public AddLyrxToMapMenuItem() {
      _name = @"SoldeVik_Lyrx_AddToMap";
      _caption = Resources.Lyrx_AddToMap_Caption;
      _toolTip = Resources.Lyrx_AddToMap_TooltipHeading;
      _message = Resources.Lyrx_AddToMap_Tooltip;
      _bitmap = Resources.Add;
    }

    /// <summary>
    /// The command is enabled only inside an ArcMap application.
    /// </summary>
    public override bool Enabled { get { return Application is IMxApplication; } }

    public void OnPopup(ICommandBar pParentMenu) {
    }

    public void OnClose() { }

    protected override void DoExecute() {
      AddToMap();
    }

    public void AddToMap() {
      IMxDocument doc = Document as IMxDocument;
      if(doc == null)
        return;
      IGxApplication capp = Application as IGxApplication;
      if(capp == null)
        return;
      // The query is deferred: Any only tests it, and the foreach evaluates it again, reading each
      // Layer a second time.
      var selected = capp.GetSelection().OfType<GxLyrxObject>().Select(x => x.Layer).Where(l => l != null);
      if(!selected.Any())
        return;
      try {
        // Counts one per command run, not per layer, so three selected layers add one.
        StatisticsRegistry.IncrementValue(StringLookup.Decrypt("", 60977), StatisticsPropertyType.AddLyrx, 1);
        IMap map = doc.FocusMap;
        foreach(ILayer layer in selected)
          map.AddLayer(layer);
      }
      finally {
        // Runs in finally so the properties are released even if AddLayer throws partway through
        // the loop.
        StatisticsRegistry.ReleaseProperties(StringLookup.Decrypt("", 60977), false, new StatisticsPropertyType[0]);
      }
    }
  }
}
