/*
 * Validates the output workspace for a map extraction, reads connection and version details from
 * geodatabase workspaces, records the chosen extraction options as usage statistics, and declares
 * the tool's customizable option properties. ValidateWorkspacePath picks a workspace factory from
 * the path's extension and uses GetParentDirectory to find the folder that holds the workspace.
 * When it has to move the workspace to a fallback folder, it rewrites the map package parameter.
 * HandleNewDocument resets the cached map, document and frame mapping shared with the rest of the
 * class. The two static getters are referenced by name from the property attributes that supply
 * defaults and selectable values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;

using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geoprocessing;

using Microsoft.Win32;

using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools.Customization;
using SoldeVik.IxdaVan.Utilities;
using BriteTra.ExtractMap;


namespace SoldeVik.IxdaVan.Tools
{
	public sealed partial class XtExtractMapMainTool : XtBaseTool
	{
		/// <summary>
		/// Returns false only for an empty path, a .mpkx path or a workspace being edited, and sets
		/// errorMsg for the last two. It sets warningMsg when the opened workspace already holds a
		/// dataset. Any exception thrown while opening or inspecting the workspace is caught, and
		/// the method still returns true.
		/// </summary>
		private static bool ValidateWorkspacePath(IXtParameters parameters, string path, out string errorMsg, out string warningMsg)
		{
			string workspaceParentPath = null;
			string workspaceName = null;
			var isDefautPath = false;
			warningMsg = string.Empty;
			errorMsg = string.Empty;
			if (string.IsNullOrEmpty(path))
			{
				return false;
			}
			string extension = Path.GetExtension(path);
			var pathParam = (XtWorkspaceParameter)parameters[Resources.k_mapPackageParam];
			IWorkspaceFactory workspaceFactory;
			// The extension chooses the factory: .gdb gives a file geodatabase, .mdb a personal
			// geodatabase, and anything else a shapefile folder; .mpkx is rejected before any
			// factory is made.
			if (FileExtensions.Equals(extension, ".mpkx"))
			{
				errorMsg = Properties.Resources.Text11;
				return false;
			}
			else if (FileExtensions.Equals(extension, ".gdb"))
			{
				workspaceFactory = WorkspaceExtensions.GetFileGdbWorkspaceFactory();
			}
			else if (FileExtensions.Equals(extension, ".mdb"))
			{
				workspaceFactory = WorkspaceExtensions.GetPersonalGdbWorkspaceFactory();
			}
			else
			{
				workspaceFactory = WorkspaceExtensions.GetShapefileWorkspaceFactory();
			}
			// Trailing separators are trimmed so Path.GetFileName yields the workspace name, e.g.
			// C:\data\out.gdb\ gives out.gdb with parent C:\data.
			path = path.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
			workspaceParentPath = GetParentDirectory(path);
			workspaceName = Path.GetFileName(path);
			isDefautPath = !string.IsNullOrEmpty(workspaceParentPath);
			if (isDefautPath && !Directory.Exists(workspaceParentPath))
			{
				isDefautPath = false;
			}
			workspaceFactory.IsWorkspace(path);
			// With no usable parent folder, e.g. a bare out.gdb whose parent is empty, the folder
			// of the map package destination is tried first, then a folder resolved from the
			// ArcGIS install directory, then the temp path.
			if (!isDefautPath)
			{
				var tmp = Path.GetDirectoryName(((XtFileParameter)parameters[XtMapPackageDestinationParameter.ParameterName]).DataSourceFullPath);
				workspaceParentPath = string.IsNullOrEmpty(tmp) ? global::IxdaVan.ArcGisExtensions.ResolveUsableFolder(global::IxdaVan.ArcGisExtensions.ArcGisInstallDirectory) : tmp;
				if (string.IsNullOrEmpty(workspaceParentPath))
				{
					workspaceParentPath = Path.GetTempPath();
				}
			}
			IWorkspace workspace = null;
			try
			{
				var computedFullPath = Path.Combine(workspaceParentPath, workspaceName);
				workspace = workspaceFactory.OpenFromFile(computedFullPath, 0);

				// When the workspace was placed in a fallback folder, the combined path is written
				// back into the map package parameter and used as the new path.
				if (!string.Equals(path, computedFullPath, StringComparison.OrdinalIgnoreCase))
				{
					pathParam.ValueAsText = computedFullPath;
					path = computedFullPath;
				}

				// Only the first dataset is fetched: any existing content produces the warning,
				// not an error.
				var datasets = workspace?.get_Datasets(esriDatasetType.esriDTAny);
				datasets?.Reset();
				if (datasets?.Next() != null)
				{
					warningMsg = Properties.Resources.Text20;
				}

				if (workspace != null && workspace.IsBeingEdited())
				{
					errorMsg = BriteTra.Resources.Resource.WorkspaceIsBeingEdited;
					return false;
				}
			}
			catch (Exception)
			{
			}
			finally
			{
				// The COM reference is released on every exit path, including the early return for
				// an edited workspace.
				if (workspace != null)
				{
					System.Runtime.InteropServices.Marshal.ReleaseComObject(workspace);
				}
			}
			return true;
		}

		private static object GetDefaultOutputProjection()
		{
			return string.Empty;
		}

		/// <summary>
		/// Walks up past enclosing .gdb or .mdb folders. Example: C:\data\a.gdb\fc goes to
		/// C:\data\a.gdb, whose extension matches, then to C:\data, which is returned. A path with
		/// no folder part returns an empty string.
		/// </summary>
		private static string GetParentDirectory(string path)
		{
			string directory = path;
			string extension;
			do
			{
				directory = Path.GetDirectoryName(directory);
				extension = Path.GetExtension(directory);
			} while (!string.IsNullOrEmpty(directory) && (FileExtensions.Equals(extension, @".mdb") || FileExtensions.Equals(extension, @".gdb")));

			return directory;
		}

		/// <summary>
		/// Reads the INSTANCE connection property and appends a fixed suffix when it is non-empty.
		/// A null workspace or a missing property gives an empty string.
		/// </summary>
		private static string GetServerName(IWorkspace workspace)
		{
			string instance = string.Empty;
			if (workspace != null)
			{
				var connectionProperties = WorkspaceConnectionProperty.GetConnectionProperties(workspace);
				instance = WorkspaceConnectionProperty.GetProperty(connectionProperties, "INSTANCE") as string;
			}
			if (!string.IsNullOrEmpty(instance))
			{
				instance += "SERVER_SUFFIX";
			}
			return instance ?? string.Empty;
		}

		/// <summary>
		/// The outer loop runs at most once because it clears versionedWorkspace; a null workspace
		/// gives an empty list. Names are added in the order the version enumerator returns them.
		/// </summary>
		private static List<string> GetWorkspaceReplicaNames(IVersionedWorkspace versionedWorkspace)
		{
			var replicaNames = new List<string>();
			while (versionedWorkspace != null)
			{
				var versions = versionedWorkspace.Versions;
				versions.Reset();
				IVersionInfo version;
				while ((version = versions.Next()) != null)
				{
					replicaNames.Add(version.VersionName);
				}
				versionedWorkspace = null;
			}
			return replicaNames;
		}

        /// <summary>
        /// Records the extraction settings under the tool's Name. Source, boundaries, output
        /// workspace and coordinate system come from the parameters, while the layer count and
        /// option flags come from the model.
        /// </summary>
        private void SetStatistics(IXtParameters parameters, ExtractMapModel extractMapData)
        {
	        var mapPackage = (XtWorkspaceParameter) parameters[Resources.k_mapPackageParam];
	        var outputCS = (XtCoordinateSystemParameter) parameters[Resources.k_coordinateSystemParam];
	        var coordinateSystem = outputCS.IsEmpty ? null : outputCS.CoordinateSystem;
            var layers = extractMapData.ExtractionLayersTree.AllLayers;
	        var layersCount = layers.Count();
	        global::IxdaVan.StatisticsRegistry.SetValue(Name, StatisticsPropertyType.LayersCount, layersCount);
	        global::IxdaVan.ParameterStatistics.RecordStatistic(layers, Name, StatisticsPropertyType.MultipleInputDataType,
		        StatisticsPropertyType.MultipleInputDataDBMSType);
	        global::IxdaVan.ParameterStatistics.WriteEnumValue((XtEnumValueParameter<Core.Enums.ExtractionSourceType>)parameters[Resources.k_extractionSourceParam], Name,
		        StatisticsPropertyType.InputFeatures);
	        global::IxdaVan.ParameterStatistics.WriteEnumValue((XtEnumValueParameter<Core.Enums.ExtractionBoundaries>)parameters[Resources.k_extractionBoundariesParam],
		        Name, StatisticsPropertyType.ExtractionBoundaries);
	        global::IxdaVan.StatisticsRegistry.SetValue(Name, StatisticsPropertyType.ClipFeatures, extractMapData.IsClipFeatures);
	        global::IxdaVan.StatisticsRegistry.SetValue(Name, StatisticsPropertyType.DropEmptyLayers, extractMapData.IsDropEmptyLayers);
	        global::IxdaVan.StatisticsRegistry.SetValue(Name, StatisticsPropertyType.AddFieldsDomainAndSubtypes, extractMapData.WriteDomainDescription);
	        global::IxdaVan.StatisticsRegistry.SetValue(Name, StatisticsPropertyType.CreateReplica, extractMapData.CreateReplica);
	        global::IxdaVan.StatisticsRegistry.SetValue(Name, StatisticsPropertyType.CreateMapPackage, extractMapData.CreateMapPackage);
	        global::IxdaVan.StatisticsRegistry.SetValue(Name, StatisticsPropertyType.KeepLayout, extractMapData.KeepLayout);
	        global::IxdaVan.StatisticsRegistry.SetValue(Name, StatisticsPropertyType.OpenOutputMap, extractMapData.OpenNewSession);
	        global::IxdaVan.ParameterStatistics.WriteWorkspaceOutput(mapPackage, Name);
	        // An empty coordinate system parameter is recorded as GCS_WGS_1984.
	        global::IxdaVan.StatisticsRegistry.SetValue(Name, StatisticsPropertyType.CoordinateSystem,
		        coordinateSystem?.Name ?? "GCS_WGS_1984");
        }

        /// <summary>
        /// Drops cached map state when a new document opens and assigns inMapDocParam a fresh GUID
        /// string, so it differs from any value it held before.
        /// </summary>
        private void HandleNewDocument(object sender)
		{
			this._map = null;
			_mapDocument = null;
			_frameToMap.Clear();
			inMapDocParam = Guid.NewGuid().ToString();
		}

		#region CustomizableProperties
		/// <summary>
		/// Each attribute supplies a default value and a RegistryKey name. OutputProjection carries
		/// no attribute, while StrOutputProjection holds the coordinate system as text and takes
		/// its default from GetDefaultOutputProjection.
		/// </summary>
		[XtCustomizableProperty(default(Core.Enums.ExtractionSourceType), RegistryKey = "extractionSource", IsHidden = true)]
		public Core.Enums.ExtractionSourceType ExtractionSourceType_ { get; set; }
		[XtCustomizableProperty(default(Core.Enums.ExtractionBoundaries), RegistryKey = "extractionArea", IsHidden = true)]
		public Core.Enums.ExtractionBoundaries ExtractionBoundary { get; set; }
		[XtCustomizableProperty(true, RegistryKey = "clipFeatures", IsHidden = true)]
		public bool ClipFeatures { get; set; }
		[XtCustomizableProperty(true, RegistryKey = "skipEmptyLayers", IsHidden = true)]
		public bool DropEmptyLayers { get; set; }
		[XtCustomizableProperty(false, RegistryKey = "writeDomainDescription", IsHidden = true)]
		public bool WriteDomainDescription { get; set; }
		[XtCustomizableProperty(false, RegistryKey = "openInAnotherArcMapSession", IsHidden = true)]
		public bool OpenInAnotherSession { get; set; }
		[XtCustomizableProperty(false, RegistryKey = "keepLayout", IsHidden = true)]
		public bool KeepLayout { get; set; }
		[XtCustomizableProperty(false, RegistryKey = "createMapPackage", IsHidden = true)]
		public bool CreateMapPackage { get; set; }
		[XtCustomizableProperty(false, RegistryKey = "createReplica", IsHidden = true)]
		public bool CreateReplica { get; set; }
		public IXtSpatialReference OutputProjection { get; set; }
		[XtCustomizableProperty(null, RegistryKey= "outputCoordinateSystem", DefaultValueGetterName= "GetDefaultOutputProjection", IsHidden = true)]
		public string StrOutputProjection { get; set; }
		[XtCustomizableProperty("ALL", 
			ValuesGetterName = "GetSupportedMapPackageVersions", 
			SpecialCustomizableProperty = XtSpecialCustomizablePropertyType.MultiString)]
		public string MapPackageVersions { get; set; }

		/// <summary>
		/// Builds the choices for MapPackageVersions: 2.* and LATEST come first, then the known
		/// versions no higher than the running ArcGIS version, newest first. Example: with ArcGIS
		/// 10.8 and known versions 10.6, 10.8 and 10.9, the list is 2.*, LATEST, 10.8, 10.6. If
		/// reading the versions throws, only the two fixed entries are returned.
		/// </summary>
		private static object[] GetSupportedMapPackageVersions()
		{
			try
			{
				var esriVersion = ArcGisUtils.ArcGisVersion.ToString(2);
				var mpkVersions = MapExporter.AllMapPackageVersions.Where(x => x != "2.*" && x != "LATEST").OrderByDescending(x => x).Where(v => string.Compare(v, esriVersion, StringComparison.InvariantCulture) <= 0).ToArray();
				return new[] { "2.*", "LATEST" }.Concat(mpkVersions).Cast<object>().ToArray();
			}
			catch (Exception)
			{
				return new[] { "2.*", "LATEST" }.Cast<object>().ToArray();
			}
		}
		#endregion CustomizableProperties
	}
}
