/*
 * Registers the GeoRSS dataset type with ArcGIS as a COM class. The register and unregister hooks
 * pass the registry key to NativeTypes, and the two properties give the type's description and
 * identifier.
 */
using System;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.ADF.CATIDs;
using System.Runtime.InteropServices;
namespace SoldeVik.IxdaVan.ArcGIS.GeoRss  {
  [ClassInterface(ClassInterfaceType.None)]
  [Guid("5C77B540-18D7-4E1F-8053-A86596BD7B92")]
  [ProgId("SoldeVik.IxdaVan.ArcGIS.GeoRss.DataSource.GeoRssNativeType")]
  [ComVisible(true)]
  public sealed class GeoRssNativeType: INativeType {
    [ComRegisterFunction]
    static public void RegisterFunction(string regKey) {
      NativeTypes.Register(regKey);
    }

    [ComUnregisterFunction]
    static public void UnregisterFunction(string regKey) {
      NativeTypes.Unregister(regKey);
    }
    #region INativeType Members

    #region INativeType Members
    public string Description {
      get {
        return "GeoRSS Dataset";
      }
    }

    /// <summary>
    /// Builds a new UID on each read, always holding the same fixed identifier.
    /// </summary>
    public UID TypeID {
      get {
        UID uid = new UIDClass();
        uid.Value = "{1a264aae-8d62-435c-97ff-020e1f382eb3}";
        return uid;
      }
    }

    #endregion

    #endregion
  }
}
