/*
 * Defines an exception that carries a message and can wrap an underlying exception, passing both
 * unchanged to System.Exception; it is sealed and visible only inside this assembly.
 */
using System;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using SoldeVik;
using ESRI.ArcGIS.CatalogUI;
using System.Security.Claims;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.esriSystem;
using Microsoft.Win32;
using System.Windows.Media.TextFormatting;
using System.Windows.Forms;

internal sealed class ToolException2 : System.Exception
{
    public ToolException2(string message) : base(message)
    {
    }

    /// <summary>
    /// Stores the causing exception as InnerException, so catch sites can still reach the original
    /// error and its stack trace.
    /// </summary>
    public ToolException2(string message, System.Exception innerException)
        : base(message, innerException)
    {
    }
}
