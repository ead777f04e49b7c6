using System;
using System.Windows;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.CatalogUI;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using Microsoft.Win32;
using System.Windows.Controls;
using System.IO;
using System.Windows.Threading;
using ESRI.ArcGIS.DataSourcesRaster;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geoprocessing;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools;


namespace SoldeVik.IxdaVan.UI.ViewModel
{
    /// <summary>
    /// Instances are immutable: the path is fixed at construction, so every handler sharing one
    /// event argument sees the same value.
    /// </summary>
    public class WorkspacePathSelectedEventArgs : EventArgs
    {
        /// <summary>
        /// Event arguments carrying the selected workspace path
        /// </summary>
        /// <param name="path">Path to be broadcasted</param>
        public WorkspacePathSelectedEventArgs(string path)
        {
            // No validation is done here, so a null or empty path is stored as passed and reaches
            // handlers unchanged.
            workspacePath = path;
        }
        /// <summary>
        /// Selected workspace path
        /// </summary>
        readonly string workspacePath;
        /// <summary>
        /// Exposes the path without a setter, so handlers cannot alter it.
        /// </summary>
        public string WorkspacePath
        {
            get { return workspacePath; }
        }
    }

    /// <summary>
    /// Domain Manager Tool View Model
    /// </summary>
    public sealed class XtDomainManagerToolVM : XtBaseToolVM
    {
        /// <summary>
        /// Constructor of ViewModel
        /// </summary>
        public XtDomainManagerToolVM(IXtTool tool, IXtDocument document)
            : base(tool, document)
        {
        }
    }
}
