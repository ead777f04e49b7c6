/*
 * Declares a customizable tool class whose shown logic decides whether a run with given parameters
 * may go to the background. The decision first reads the output file and selected-tables
 * parameters. It then resolves a map document and map from them and gathers the input layers.
 * After that it tests a chain of conditions, and the first one that matches answers false. Apart
 * from the current ArcMap document field, the fields are not used by the shown method.
 */
namespace SoldeVik.IxdaVan.Tools
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Windows.Controls;

    using ESRI.ArcGIS.ArcMapUI;
    using ESRI.ArcGIS.Carto;
    using ESRI.ArcGIS.CatalogUI;
    using ESRI.ArcGIS.DataSourcesRaster;
    using ESRI.ArcGIS.Display;
    using ESRI.ArcGIS.Framework;
    using ESRI.ArcGIS.Geodatabase;
    using ESRI.ArcGIS.Geoprocessing;
    using ESRI.ArcGIS.Geoprocessor;
    using ESRI.ArcGIS.Schematic;
    using ESRI.ArcGIS.SystemUI;

    using global::SoldeVik.IxdaVan.Tools.Customization;
    using global::SoldeVik.IxdaVan.Utilities;
    using global::SoldeVik.Utils.AL;

    using SoldeVik.IxdaVan.Core;
    using SoldeVik.IxdaVan.Core.Geoprocessing;
    using SoldeVik.IxdaVan.Logging;
    using SoldeVik.IxdaVan.Tools.Properties;
    using SoldeVik.IxdaVan.Utilities;
    using SoldeVik.IxdaVan.UI.WinFormsControls;

    /// <summary>
    /// Extract Map tool.
    /// </summary>
    [XtCustomizableTool(XtCustomizableToolAttribute.Group.Components, RegistryKey = @"Extract Map")]
    public sealed partial class XtExtractMapMainTool : XtBaseTool
    {
        #region Constance

        private const string ArcGisLicenseStandard = "Editor";

        private const string ArcGisLicenseAdvanced = "Professional";

        #endregion

        #region Fields

        private Dictionary<string, ILayer> _pathsToLayers = new Dictionary<string, ILayer>();

        private Dictionary<string, IMap> _frameToMap = new Dictionary<string, IMap>();

        private string _currentDataFrame = string.Empty;

        private string _currentDocumentPath = string.Empty;

        private IMap _map;

        private IMxDocument _mxDocument;

        private IXtDocument _xtCurrentDocument;

        private bool? _is3dAnalystInstalled;

        private bool? _isArcMapLicenseReplicatable;

        private IMapDocument _mapDocument;

        private global::IxdaVan.DocumentEventBridge _docEvents;

        private string inMapDocParam;

        private string dataFrameParam;

        private string selectedLayersParam;

        private IDictionary<string, SdeWorkspaceInfo> _sdeWorkspaces = new Dictionary<string, SdeWorkspaceInfo>();

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="XtExtractMapMainTool"/> class.
        /// </summary>
        public XtExtractMapMainTool() : base(
#pragma warning disable 612
            TOOL_NAME
#pragma warning restore 612
            , Resources.LocalizedText253)
        {
        }

        #endregion

        #region Public Methods and Operators

        public override bool CanBeExecutedInBackground(IXtParameters parameters)
        {
            // Any exception raised inside the try, such as a parameter of an unexpected type
            // failing its cast, is swallowed, and the method falls through to answer true.
            try
            {
                var outputFile = (XtFileParameter)parameters[OutputParameterName];
                var outputLayers = (XtCollectionParameter)parameters[SelectTablesParameterName];
                IMapDocument mapDocument;
                IMap functionLayerInputs;
                GetMapAndDocument(outputFile.ValueAsText, outputLayers.ValueAsText, out mapDocument, out functionLayerInputs);
                var layers = GetInputLayers(parameters, functionLayerInputs).AllLayers;
                // A layer whose dataset or workspace is null yields null rather than true, so it
                // does not block background execution; only layers confirmed to sit in a personal
                // geodatabase do.
                if (layers.Any(layer => GetDataset(layer)?.Workspace?.IsPersonalGdbWorkspace() == true))
                {
                    return false;
                }

                // The output workspace path's extension is checked against ".GDB" through
                // FileExtensions.Equals, and a match keeps the run in the foreground.
                if (FileExtensions.Equals(Path.GetExtension(((XtWorkspaceParameter)parameters[OutputWorkspaceParameterName]).DataSourceFullPath), ".GDB"))
                {
                    return false;
                }

                // An edit session in progress keeps the run in the foreground.
                if (global::IxdaVan.NullableFlagChecks.IsEditInProgress())
                {
                    return false;
                }

                // IPersistFile.IsDirty returns 0 (S_OK) when the object has changed since it was
                // last saved, so a document with unsaved changes answers false; a document that
                // does not implement IPersistFile gives null and passes this test.
                if ((mapDocument as System.Runtime.InteropServices.ComTypes.IPersistFile)?.IsDirty() == 0)
                {
                    return false;
                }

                // Setting either "all layers" or "all data frames" forces foreground execution.
                if (((XtBooleanValueParameter)parameters[UseAllLayersParameterName]).Value)
                {
                    return false;
                }

                if (((XtBooleanValueParameter)parameters[UseAllDataFramesParameterName]).Value)
                {
                    return false;
                }

                // Only when the output file names the currently open document, compared
                // case-insensitively, must the live document's focus map match the focus map read
                // from that file.
                if (string.Equals(outputFile.ValueAsText, GetMapDocumentFilename(), StringComparison.OrdinalIgnoreCase))
                {
                    var mxDocumentFromFile = this.GetMapDocument(outputFile?.ValueAsText);
                    var mxDocument = this._mxDocument;
                    // Names are compared ordinally, so "Layers" and "layers" differ and answer
                    // false; if both sides are null they count as equal and the check passes.
                    if (!string.Equals(mxDocument?.FocusMap?.Name, mxDocumentFromFile?.ActiveView?.FocusMap?.Name, StringComparison.Ordinal))
                    {
                        return false;
                    }
                }
            }
            catch
            {
                // ignored
            }

            // Reached when no condition matched or when an exception cut the checks short.
            return true;
        }

        #endregion
    }
}
