/*
 * Exposes a COM-visible INativeType for GPX data: COM registration adds the class to the ArcGIS
 * native types category, and TypeID points ArcGIS at the GPX workspace factory by its ProgID.
 */
using System;
using System.Runtime.InteropServices;

using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Geodatabase;

namespace SoldeVik.IxdaVan.ArcGIS.GPX.DataSource
{
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("06EE3DD0-BF0F-474B-A3F7-25C4FE01EFC9")]
    [ComVisible(true)]
    [ProgId("SoldeVik.IxdaVan.ArcGIS.GPX.DataSource.GpxDatasetNativeType")]
    public sealed class GpxDatasetNativeType : ESRI.ArcGIS.Geodatabase.INativeType
    {
        /// <summary>
        /// Runs during COM registration and unregistration; without it ArcGIS would not find this
        /// type through the category.
        /// </summary>
        [ComRegisterFunction()]
        public static void RegisterFunction(string regKey)
        {
            ESRI.ArcGIS.ADF.CATIDs.NativeTypes.Register(regKey);
        }
        [ComUnregisterFunction()]
        public static void UnregisterFunction(string regKey)
        {
            ESRI.ArcGIS.ADF.CATIDs.NativeTypes.Unregister(regKey);
        }

        public string Description
        { get { return "SoldeVik.IxdaVan.ArcGIS.GPX.DataSource.GpxDatasetNativeType"; } }

        /// <summary>
        /// Each call builds a new UID whose Value is the workspace factory's ProgID rather than a
        /// GUID.
        /// </summary>
        public UID TypeID
        { get { return new UIDClass() { Value = "SoldeVik.IxdaVan.ArcGIS.GPX.DataSource.GpxWorkspaceFactory" }; } }
    }
}
