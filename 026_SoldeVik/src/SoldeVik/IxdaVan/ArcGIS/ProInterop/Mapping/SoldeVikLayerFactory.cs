using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.Carto;
using SoldeVik.Utils.AL;
using static SoldeVik.Common.Licensing.License;
using System;
using SoldeVik.IxdaVan.ArcGIS.ProInterop;
using SoldeVik.IxdaVan.Statistics;
using IxdaVan;

namespace SoldeVik.IxdaVan.ArcGIS.ProInterop.Mapping {
  [ComVisible(true)]
  [Guid("8DEA863E-CF69-444C-8BD8-5B77D5BB1B42")]
  [ProgId("SoldeVik.IxdaVan.ArcGIS.ProInterop.Mapping.SoldeVikLayerFactory")]
  [ClassInterface(ClassInterfaceType.None)]
  public sealed class SoldeVikLayerFactory : ILayerFactory {
    #region COM Registration Function(s)
    [ComRegisterFunction]
    [ComVisible(false)]
    static void RegisterFunction(Type registerType) {
      LayerFactory.Register(@"HKEY_CLASSES_ROOT\CLSID\{" + registerType.GUID + "}");
    }

    [ComUnregisterFunction]
    [ComVisible(false)]
    static void UnregisterFunction(Type registerType) {
      LayerFactory.Unregister(@"HKEY_CLASSES_ROOT\CLSID\{" + registerType.GUID + "}");
    }
    #endregion

    // Use this method to load layers from layer file paths you know about.
    public IEnumLayer LoadLayers() {
      List<ILayer> layers = new List<ILayer>();

      return layers.ToEnum(); // returns empty enum
    }

    // Use this method to create layers, based on the input object sent into the factory, and a context.
    // 
    // This is the preferred method so that widgets (e.g. ArcGlobe) can load your data, without assuming the filename is known.
    //
    // Unlike LoadLayers, Create should never add a layer to the map, but return just the layer.
    public IEnumLayer Create(object inputObject) {
      if(!TimeLimitedLicense.Check(false, true))
        return Enumerable.Empty<ILayer>().ToEnum();

      List<ILayer> layers = new List<ILayer>();

      try {
        if(inputObject is LyrxObjectName) {
          ILayer layer = NameUtils.Open<ILayer>((LyrxObjectName)inputObject);
          if(layer != null) {
            StatisticsRegistry.IncrementValue(StringLookup.Decrypt("", 60977), StatisticsPropertyType.AddLyrx, 1);
            layers.Add(layer);
          }
        }
        else if(inputObject is LpkxObjectName) {
          ILayer layer = NameUtils.Open<ILayer>((LpkxObjectName)inputObject);
          if(layer != null)
            layers.Add(layer);
        }
        else if(inputObject is MapxObjectName) {  // Add a map as a group layer
          IMap map = NameUtils.Open<IMap>((MapxObjectName)inputObject);
          if(map != null) {
            var mapLayers = map.GetLayers(null);
            GroupLayer group = new GroupLayerClass { Name = map.Name };
            foreach(ILayer layer in mapLayers)
              group.Add(layer);
            layers.Add(group);
          }
        }
      }
      finally {
        StatisticsRegistry.ReleaseProperties(StringLookup.Decrypt("", 60977), false, new StatisticsPropertyType[0]);
      }

      return layers.ToEnum();
    }

    // This is the display name used as the top tree root folder within ArcMap
    public string PublicName {
      get { return @"IxdaVan 19.3"; }
    }

    // This will name the folder in the user display tree. Usually you only need one.
    // Example of a display folder:
    //  Database
    //    |--Workspace
    //       |--Featuredataset
    //           |--Featureclass
    public string LayerCategory {
      get { return @"IxdaVan 19.3"; }
    }

    // The widgets will use this to ask if your layer factory supports the type of input (i.e. filter dialogs).
    // For example when adding GIS servers only layer files for GIS Server Connections or 
    // Map Services that are online get enabled for ArcGlobe.
    public bool get_CanCreate(object inputObject) { 
      if(!TimeLimitedLicense.Check(false, true))
        return false;
      return inputObject is BaseObjectName;  // IName types
    }
  }
}
