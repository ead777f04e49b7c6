/*
 * Implements the run step of the map extraction tool. It reads the tool parameters, opens the
 * source map document and the chosen map, and fills an ExtractMapModel with the layer tree,
 * boundary, output location and format, projection, replica and packaging options. That model, the
 * document and the map are then passed to MapExporter, which does the export and fills lists of
 * warnings and errors that are relayed to the geoprocessing messages. Along the way the class
 * fields _pathsToLayers, _sdeWorkspaces and _currentDocumentPath are cleared, read or reset.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using System.Xml.Serialization;

using Microsoft.Win32;

using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Editor;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.GeoDatabaseUI;
using ESRI.ArcGIS.CatalogUI;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.CartoUI;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.DisplayUI;
using ESRI.ArcGIS.SystemUI;
using ESRI.ArcGIS.Geometry;

using SoldeVik;
using SoldeVik.Common.Converters;
using SoldeVik.IxdaVan.Core;
using SoldeVik.Utils;

using SoldeVik.IxdaVan.Tools.Customization;

using BriteTra.ExtractMap;
using BriteTra.DatasetAssociations;

using SoldeVik.IxdaVan.Core.Geoprocessing;
using LogLevel = SoldeVik.IxdaVan.Logging.LogLevel;

namespace SoldeVik.IxdaVan.Tools
{
    public sealed partial class XtExtractMapMainTool : XtBaseTool
    {
        /// <summary>
        /// Выполнение разархивации слоев из карты
        /// </summary>
        /// <param name="parameters">коллекция параметров инструмента</param>
        /// <param name="tracker">Средство контроля из ArcObjects</param>
        public override void Execute(IXtParameters parameters, TrackCancelHelper tracker = null,
            XtGpEnvManager gpEnvManager = null, IGPMessages gpMessages = null)
        {
            // The informative message is added only when an environment manager is given, its
            // run-from-UI value converts to true and a message sink exists; otherwise execution
            // goes on without it.
            if (gpEnvManager != null)
            {
                bool isRunFromUI = Convert.ToBoolean(gpEnvManager.GetEnvironmentVariant(SoldeVikEnvironments.RunFromUIEnvironment));
                if (isRunFromUI)
                {
                    if (gpMessages != null)
                    {
                        gpMessages.Add(new GPMessageClass
                        {
                            Description = SoldeVikEnvironments.IxdaVanRunFromUIMessage,
                            ErrorCode = 0,
                            Type = esriGPMessageType.esriGPMessageTypeInformative
                        });
                    }
                }
            }

            var sourceDocument = (XtFileParameter)parameters[ParameterNames.KExtractMapSrcDocPath];
            var layersCollection = (XtCollectionParameter)parameters[ParameterNames.KExtractMapSrcLayers];
            var mxdDocument = (XtFileParameter)parameters[ParameterNames.KExtractMapMxDocPath];
            var target = (XtWorkspaceParameter)parameters[ParameterNames.KExtractMapTgtLocation];

            // Path.GetExtension keeps the leading dot, so a target such as C:\out\data.gdb yields
            // ".gdb" and selects the file geodatabase branch below; any other extension falls
            // through to the folder and shapefile branch.
            string extension = System.IO.Path.GetExtension(target.DataSourceFullPath);

            ESRI.ArcGIS.Carto.IMapDocument document;
            ESRI.ArcGIS.Carto.IMap map;

            // The document and map are obtained first because the model's status, document info,
            // layer tree and boundary settings are all read from them.
            GetMapAndDocument(sourceDocument.ValueAsText, layersCollection.ValueAsText,
                out document, out map);

            var extractMap = new ExtractMapModel();
            ExtractMapModel.InitialUpdateStatus(extractMap, document, map);

            extractMap.DocInfo = DocumentInfo.FromEsriDocumentInfo(sourceDocument.DataSourceFullPath, document);

            // The shared path list is emptied before the layer tree is built, so entries from an
            // earlier run of this tool instance do not remain.
            _pathsToLayers.Clear();

            extractMap.ExtractionLayersTree = GetInputLayers(parameters, map);

            SetBoundaryParameters(parameters, gpEnvManager, map, extractMap);

            extractMap.MxdFileName = mxdDocument.DataSourceFullPath;
            extractMap.DocumentFormat = GxDocumentType.GxMXDDocumentType;

            //Workspace Output
            if (SoldeVik.IxdaVan.Utilities.FileExtensions.Equals(extension, ".mdb"))
            {
                extractMap.GeodataBaseFileName = target.DataSourceFullPath;
                extractMap.OutputFormat = Localization2.GxTableType.GxMDBTableType;
            }
            else if (SoldeVik.IxdaVan.Utilities.FileExtensions.Equals(extension, ".gdb"))
            {
                extractMap.GeodataBaseFileName = target.DataSourceFullPath;
                extractMap.OutputFormat = Localization2.GxTableType.GxGDBTableType;
            }
            //Folderoutput
            else
            {
                extractMap.FeatureClassFolderName = target.DataSourceFullPath;
                extractMap.OutputFormat = Localization2.GxTableType.GxShapefileTableType;
            }

            //Projection
            var coordinateSystem = (XtCoordinateSystemParameter)parameters[ParameterNames.KExtractMapCoords];
            // A coordinate system is used only when its parameter is enabled and not empty. Output
            // is projected only if that system also has a known type, and the cast to
            // ISpatialReference gives null when the wrapped object is not one.
            IXtSpatialReference mxdSpatialReference = coordinateSystem.Enabled && !coordinateSystem.IsEmpty
                                                      ? coordinateSystem.CoordinateSystem : null;

            extractMap.IsProjectOutputData = mxdSpatialReference != null && mxdSpatialReference.SpatialReferenceType != XtSpatialReferenceType.UnknownSpatialReferenceType;
            if (extractMap.IsProjectOutputData)
                extractMap.OutputSpatialReference = coordinateSystem.CoordinateSystem
                                                            .OriginalObject as ESRI.ArcGIS.Geometry.ISpatialReference;

            //Replica
            extractMap.CreateReplica = ((XtBooleanValueParameter)parameters[ParameterNames.KExtractMapCreateReplicaFlag]).Value;
            if (extractMap.CreateReplica)
            {
                string workspacePath = ((XtCollectionParameter)parameters[ParameterNames.KExtractMapWorkspace]).ValueAsText;
                // With no workspace chosen, the replica gets a null workspace and a null layer
                // list; otherwise the SDE workspace registered under that path supplies both.
                SdeWorkspaceInfo workspaceInfo = String.IsNullOrEmpty(workspacePath) ? null : _sdeWorkspaces[workspacePath];

                extractMap.ReplicaName = ((XtStringValueParameter)parameters[ParameterNames.KExtractMapReplicaName]).Value;

                extractMap.WorkspaceForReplicate = workspaceInfo != null ? workspaceInfo.Workspace : null;
                extractMap.LayersForReplicate = workspaceInfo != null ? workspaceInfo.Layers : null;
            }


            extractMap.IsClipFeatures = ((XtBooleanValueParameter)parameters[ParameterNames.KExtractMapIsClipFeatures]).Value;
            extractMap.IsDropEmptyLayers = ((XtBooleanValueParameter)parameters[ParameterNames.KExtractDropEmptyLayers]).Value;
            extractMap.WriteDomainDescription = ((XtBooleanValueParameter)parameters[ParameterNames.KExtractMapWriteDomainDescr]).Value;
            extractMap.CreateMapPackage = ((XtBooleanValueParameter)parameters[ParameterNames.KExtractMapCreateMapPackage]).Value;
            if (extractMap.CreateMapPackage)
            {
                // The semicolon-separated property becomes an array, so "A;B" gives two entries; a
                // null property leaves the versions null.
                extractMap.MapPackageVersions = MapPackageVersions == null ? null : MapPackageVersions.Split(';');
            }
            else
            {
                extractMap.MapPackageVersions = null;
            }
            extractMap.KeepLayout = ((XtBooleanValueParameter)parameters[ParameterNames.KExtractMapKeepLayout]).Value;
            extractMap.OpenNewSession = ((XtBooleanValueParameter)parameters[ParameterNames.KExtractMapOpenNewSession]).Value;
            // Silent extraction is forced on, whatever the parameters say.
            extractMap.SilentExtraction = true;

            if (extractMap.CreateMapPackage)
            {
                // The package is placed beside the MXD under the same name, so C:\maps\out.mxd
                // becomes C:\maps\out.mpk; an empty or null comment is then given a default text.
                extractMap.MapPackageFileName = System.IO.Path.ChangeExtension(extractMap.MxdFileName, ".mpk");

                if (String.IsNullOrEmpty(extractMap.DocInfo.Comments))
                    extractMap.DocInfo.Comments = "XTExtractMap";
            }

            SetStatistics(parameters, extractMap);

            var mapExporter = new MapExporter(extractMap, null, document, map);

            _currentDocumentPath = String.Empty;

            List<string> warnings = new List<string>();
            List<string> errors = new List<string>();

            // The exporter fills the two lists instead of reporting directly. They are relayed
            // below, warnings first, and are dropped when no message sink is given.
            mapExporter.Execute(tracker.TrackCancel, warnings, errors);

            if (gpMessages != null)
            {
                for (int i = 0; i < warnings.Count; i++)
                {
                    gpMessages.AddWarning(warnings[i]);
                }
                for (int i = 0; i < errors.Count; i++)
                {
                    // Every error is reported with code 0.
                    gpMessages.AddError(0, errors[i]);
                }
            }

            try
            {
                // The second collection reclaims objects whose finalizers ran during the wait; any
                // exception from this cleanup is ignored.
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();
            }
            catch { }

            if (extractMap.OpenNewSession)
            {
                // The exported document is opened through the shell with its associated
                // application; the quotes keep a path with spaces as one argument.
                System.Diagnostics.Process.Start(new ProcessStartInfo($"\"{mapExporter.DocumentPath}\"") { UseShellExecute = true });
            }
        }
    }
}
