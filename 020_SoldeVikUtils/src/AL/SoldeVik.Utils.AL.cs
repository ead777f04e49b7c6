/*
 * Extension and helper methods for ArcObjects workspaces cover several jobs: reading workspace and
 * table properties, classifying a workspace by kind, building workspace factories, opening or
 * creating a workspace from a path, comparing workspaces, and looking up naming and field limits
 * for each kind of database. Every property reader funnels into one private generic lookup that
 * unboxes the stored value to the caller's type. Opening a path tries a fixed list of factories in
 * order and ignores each failure, returning null when none works. One overload can also retry in
 * the folders of the Catalog's database connections. Limits come from lazily cached DbInfo
 * objects, chosen by workspace type and then by DBMS code or OLE DB provider name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.DataSourcesGDB;
using ESRI.ArcGIS.DataSourcesOleDB;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.DataSourcesRaster;

namespace SoldeVik.Utils.AL
{
	#region Database/Workspace
	/// <summary>
	/// Stateless apart from the lazily filled DbInfo cache fields below; every public member is
	/// static.
	/// </summary>
	public static class WorkspaceExtensions
	{
		/// <summary>
		/// Backing fields for the DbInfo properties in the Workspace Info region; each starts null
		/// and is filled on the first read of its property.
		/// </summary>
		private static DbInfo shapefileInfo;
		private static DbInfo fileGdbInfo;
		private static DbInfo personalGdbInfo;
		private static DbInfo oracleInfo;
		private static DbInfo informixInfo;
		private static DbInfo sqlServerInfo;
		private static DbInfo db2Info;
		private static DbInfo postgreSqlInfo;
		private static DbInfo netezzaInfo;
		private static DbInfo teradataInfo;
		private static DbInfo sqliteInfo;
		private static DbInfo hanaInfo;
		private static DbInfo altibaseInfo;
		private static DbInfo damengInfo;

		#region Generic Utility
		/// <summary>
		/// Shared by both property groups; the caller passes the property id already cast to int,
		/// so this method does no enum validation of its own.
		/// </summary>
		private static bool TryGetWorkspacePropertyValue<T>(this IWorkspace workspace, esriWorkspacePropertyGroupType propertyGroupType,
				int propertyType, out T value)
		{
			// The out value is reset first, so on a false return a caller sees default(T) (false,
			// 0 or null).
			value = default(T);

			// Workspaces that do not implement IWorkspaceProperties simply yield false instead of
			// throwing.
			IWorkspaceProperties workspaceProperties = workspace as IWorkspaceProperties;
			IWorkspaceProperty property = null;
			if (workspaceProperties != null)
			{
				property = workspaceProperties.get_Property(propertyGroupType, propertyType);
				// A property that exists but is not supported by this workspace type is reported
				// as a failed lookup, not as a default value.
				if (property != null && property.IsSupported)
				{
					// The double cast unboxes, so T must match the boxed type exactly; for
					// example, reading an int-valued property as long throws InvalidCastException
					// instead of returning false.
					value = (T)(object)property.PropertyValue;
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Public entry for the general property group; T is inferred from the out variable at each
		/// wrapper below.
		/// </summary>
		public static bool TryGetWorkspacePropertyValue<T>(this IWorkspace workspace, esriWorkspacePropertyType propertyType, out T value)
		{
			if (workspace == null)
				throw new ArgumentNullException("workspace");

			// Rejects any value cast from an integer that is not a named member of the enum,
			// before it reaches the COM call.
			if (!Enum.IsDefined(typeof(esriWorkspacePropertyType), propertyType))
				throw new InvalidEnumArgumentException("esriWorkspacePropertyType", (int)propertyType, typeof(esriWorkspacePropertyType));

			return workspace.TryGetWorkspacePropertyValue<T>(esriWorkspacePropertyGroupType.esriWorkspacePropertyGroup,
				(int)propertyType, out value);
		}
		#endregion

		#region Workspace Property

		/// <summary>
		/// Each wrapper in this region follows the same pattern: reject a null workspace, then
		/// forward a fixed esriWorkspacePropertyType to the generic reader with the out type that
		/// property is read as (bool here).
		/// </summary>
		public static bool TryGetCanExecuteSQL(this IWorkspace workspace, out bool value)
		{
			if (workspace == null)
				throw new ArgumentNullException("workspace");

			return workspace.TryGetWorkspacePropertyValue(esriWorkspacePropertyType.esriWorkspacePropCanExecuteSQL, out value);
		}
		public static bool TryGetCanEdit(this IWorkspace workspace, out bool value)
		{
			if (workspace == null)
				throw new ArgumentNullException("workspace");

			return workspace.TryGetWorkspacePropertyValue(esriWorkspacePropertyType.esriWorkspacePropCanEdit, out value);
		}
		public static bool TryGetIsReadonly(this IWorkspace workspace, out bool value)
		{
			if (workspace == null)
				throw new ArgumentNullException("workspace");

			return workspace.TryGetWorkspacePropertyValue(esriWorkspacePropertyType.esriWorkspacePropIsReadonly, out value);
		}
		public static bool TryGetSupportsQualifiedNames(this IWorkspace workspace, out bool value)
		{
			if (workspace == null)
				throw new ArgumentNullException("workspace");

			return workspace.TryGetWorkspacePropertyValue(esriWorkspacePropertyType.esriWorkspacePropSupportsQualifiedNames, out value);
		}
		public static bool TryGetSupportsMetadata(this IWorkspace workspace, out bool value)
		{
			if (workspace == null)
				throw new ArgumentNullException("workspace");

			return workspace.TryGetWorkspacePropertyValue(esriWorkspacePropertyType.esriWorkspacePropSupportsMetadata, out value);
		}
		public static bool TryGetCanAnalyze(this IWorkspace workspace, out bool value)
		{
			if (workspace == null)
				throw new ArgumentNullException("workspace");

			return workspace.TryGetWorkspacePropertyValue(esriWorkspacePropertyType.esriWorkspacePropCanAnalyze, out value);
		}
		public static bool TryGetCanGetConfigurationKeywords(this IWorkspace workspace, out bool value)
		{
			if (workspace == null)
				throw new ArgumentNullException("workspace");

			return workspace.TryGetWorkspacePropertyValue(esriWorkspacePropertyType.esriWorkspacePropCanGetConfigurationKeywords, out value);
		}
		public static bool TryGetIsGeoDatabase(this IWorkspace workspace, out bool value)
		{
			if (workspace == null)
				throw new ArgumentNullException("workspace");

			return workspace.TryGetWorkspacePropertyValue(esriWorkspacePropertyType.esriWorkspacePropIsGeoDatabase, out value);
		}
		/// <summary>
		/// Read as int, so the property must box as Int32 for the unboxing cast to succeed.
		/// </summary>
		public static bool TryGetGetMaxWhereClauseLength(this IWorkspace workspace, out int value)
		{
			if (workspace == null)
				throw new ArgumentNullException("workspace");

			return workspace.TryGetWorkspacePropertyValue(esriWorkspacePropertyType.esriWorkspacePropMaxWhereClauseLength, out value);
		}
		public static bool TryGetHasPrivateEditSession(this IWorkspace workspace, out bool value)
		{
			if (workspace == null)
				throw new ArgumentNullException("workspace");

			return workspace.TryGetWorkspacePropertyValue(esriWorkspacePropertyType.esriWorkspacePropHasPrivateEditSession, out value);
		}
		public static bool TryGetSupportsHighPrecisionStorage(this IWorkspace workspace, out bool value)
		{
			if (workspace == null)
				throw new ArgumentNullException("workspace");

			return workspace.TryGetWorkspacePropertyValue(esriWorkspacePropertyType.esriWorkspacePropSupportsHighPrecisionStorage, out value);
		}
		public static bool TryGetSupportsExtensionDatasets(this IWorkspace workspace, out bool value)
		{
			if (workspace == null)
				throw new ArgumentNullException("workspace");

			return workspace.TryGetWorkspacePropertyValue(esriWorkspacePropertyType.esriWorkspacePropSupportsExtensionDatasets, out value);
		}
		/// <summary>
		/// Read as DateTime; if the workspace stores a different boxed type, the cast throws.
		/// </summary>
		public static bool TryGetLastCompressDate(this IWorkspace workspace, out DateTime value)
		{
			if (workspace == null)
				throw new ArgumentNullException("workspace");

			return workspace.TryGetWorkspacePropertyValue(esriWorkspacePropertyType.esriWorkspacePropLastCompressDate, out value);
		}
		/// <summary>
		/// Read as string; a supported property whose value is null gives true with a null string.
		/// </summary>
		public static bool TryGetLastCompressStatus(this IWorkspace workspace, out string value)
		{
			if (workspace == null)
				throw new ArgumentNullException("workspace");

			return workspace.TryGetWorkspacePropertyValue(esriWorkspacePropertyType.esriWorkspacePropLastCompressStatus, out value);
		}
		public static bool TryGetSupportsArchiving(this IWorkspace workspace, out bool value)
		{
			if (workspace == null)
				throw new ArgumentNullException("workspace");

			return workspace.TryGetWorkspacePropertyValue(esriWorkspacePropertyType.esriWorkspacePropSupportsArchiving, out value);
		}
		public static bool TryGetSupportsMoveEditsToBase(this IWorkspace workspace, out bool value)
		{
			if (workspace == null)
				throw new ArgumentNullException("workspace");

			return workspace.TryGetWorkspacePropertyValue(esriWorkspacePropertyType.esriWorkspacePropSupportsMoveEditsToBase, out value);
		}
		#endregion

		#region Workspace Table Property
		/// <summary>
		/// Same flow as the general-group reader, but against the table property group; the
		/// wrappers below use it in the same way.
		/// </summary>
		public static bool TryGetWorkspaceTablePropertyValue<T>(this IWorkspace workspace, esriWorkspaceTablePropertyType tablePropertyType, out T value)
		{
			if (workspace == null)
				throw new ArgumentNullException("workspace");

			if (!Enum.IsDefined(typeof(esriWorkspaceTablePropertyType), tablePropertyType))
				throw new InvalidEnumArgumentException("esriWorkspaceTablePropertyType", (int)tablePropertyType, typeof(esriWorkspaceTablePropertyType));

			return workspace.TryGetWorkspacePropertyValue<T>(esriWorkspacePropertyGroupType.esriWorkspaceTablePropertyGroup,
				(int)tablePropertyType, out value);
		}

		public static bool TryGetRowCountIsCalculated(this IWorkspace workspace, out bool value)
		{
			if (workspace == null)
				throw new ArgumentNullException("workspace");

			return workspace.TryGetWorkspaceTablePropertyValue(esriWorkspaceTablePropertyType.esriTablePropRowCountIsCalculated, out value);
		}
		public static bool TryGetCanAddField(this IWorkspace workspace, out bool value)
		{
			if (workspace == null)
				throw new ArgumentNullException("workspace");

			return workspace.TryGetWorkspaceTablePropertyValue(esriWorkspaceTablePropertyType.esriTablePropCanAddField, out value);
		}
		public static bool TryGetCanDeleteField(this IWorkspace workspace, out bool value)
		{
			if (workspace == null)
				throw new ArgumentNullException("workspace");

			return workspace.TryGetWorkspaceTablePropertyValue(esriWorkspaceTablePropertyType.esriTablePropCanDeleteField, out value);
		}
		public static bool TryGetCanAddIndex(this IWorkspace workspace, out bool value)
		{
			if (workspace == null)
				throw new ArgumentNullException("workspace");

			return workspace.TryGetWorkspaceTablePropertyValue(esriWorkspaceTablePropertyType.esriTablePropCanAddIndex, out value);
		}
		public static bool TryGetCanDeleteIndex(this IWorkspace workspace, out bool value)
		{
			if (workspace == null)
				throw new ArgumentNullException("workspace");

			return workspace.TryGetWorkspaceTablePropertyValue(esriWorkspaceTablePropertyType.esriTablePropCanDeleteIndex, out value);
		}
		public static bool TryGetOIDIsRecordNumber(this IWorkspace workspace, out bool value)
		{
			if (workspace == null)
				throw new ArgumentNullException("workspace");

			return workspace.TryGetWorkspaceTablePropertyValue(esriWorkspaceTablePropertyType.esriTablePropOIDIsRecordNumber, out value);
		}
		/// <summary>
		/// Read as int, unlike the bool-valued table properties around it.
		/// </summary>
		public static bool TryGetMaxFieldNameLength(this IWorkspace workspace, out int value)
		{
			if (workspace == null)
				throw new ArgumentNullException("workspace");

			return workspace.TryGetWorkspaceTablePropertyValue(esriWorkspaceTablePropertyType.esriTablePropMaxFieldNameLength, out value);
		}
		public static bool TryGetBindCursor(this IWorkspace workspace, out bool value)
		{
			if (workspace == null)
				throw new ArgumentNullException("workspace");

			return workspace.TryGetWorkspaceTablePropertyValue(esriWorkspaceTablePropertyType.esriTablePropBindCursor, out value);
		}
		public static bool TryGetSupportsMultiColumnIndexes(this IWorkspace workspace, out bool value)
		{
			if (workspace == null)
				throw new ArgumentNullException("workspace");

			return workspace.TryGetWorkspaceTablePropertyValue(esriWorkspaceTablePropertyType.esriTablePropSupportsMultiColumnIndexes, out value);
		}
		#endregion

		/// <summary>
		/// Prefers the workspace's own property; only when that lookup fails does it infer support
		/// from the geodatabase release.
		/// </summary>
		public static bool SupportsHighPrecision(this IWorkspace workspace)
		{
			if (workspace == null)
				throw new ArgumentNullException("workspace");

			bool highPrecisionIsSupported;
			// When the lookup fails, highPrecisionIsSupported was already set to false by the out
			// reset, and that value is returned if the release check below does not apply.
			if (workspace.TryGetSupportsHighPrecisionStorage(out highPrecisionIsSupported)) return highPrecisionIsSupported;

			IGeodatabaseRelease2 geodatabaseRelease = workspace as IGeodatabaseRelease2;
			if (geodatabaseRelease != null)
			{
				// Version rule: any major above 2 is true, 2.x needs minor at least 2 (2.2 gives
				// true, 2.1 gives false), and majors below 2 give false.
				if (geodatabaseRelease.MajorVersion > 2)
					highPrecisionIsSupported = true;
				else if (geodatabaseRelease.MajorVersion == 2)
					highPrecisionIsSupported = geodatabaseRelease.MinorVersion >= 2;
				else
					highPrecisionIsSupported = false;
			}

			return highPrecisionIsSupported;
		}
		public static bool IsBeingEdited(this IWorkspace workspace)
		{
			if (workspace == null)
				throw new ArgumentNullException("workspace");

			// Workspaces without IWorkspaceEdit count as not being edited instead of throwing.
			IWorkspaceEdit workspaceEdit = workspace as IWorkspaceEdit;
			return (workspaceEdit != null) && workspaceEdit.IsBeingEdited();
		}
		public static bool IsInMemoryWorkspace(this IWorkspace workspace)
		{
			if (workspace == null)
				throw new ArgumentNullException("workspace");

			// The direct cast to IDataset throws InvalidCastException for a workspace that does
			// not implement it; the same holds for the other Is*Workspace checks that cast.
			return TableUtils.IsInMemoryDataset((IDataset)workspace);
		}
		public static bool IsSdeWorkspace(this IWorkspace workspace)
		{
			if (workspace == null)
				throw new ArgumentNullException("workspace");

			return TableUtils.IsSDEDataset((IDataset)workspace);
		}
		public static bool IsGdbWorkspace(this IWorkspace workspace)
		{
			if (workspace == null)
				throw new ArgumentNullException("workspace");

			// The result of the lookup is ignored on purpose: an unsupported or missing property
			// leaves isGdb false.
			bool isGdb;
			workspace.TryGetIsGeoDatabase(out isGdb);
			return isGdb;
		}
		public static bool IsShapefileWorkspace(this IWorkspace workspace)
		{
			if (workspace == null)
				throw new ArgumentNullException("workspace");

			return TableUtils.IsShapefileDataset((IDataset)workspace);
		}
		public static bool IsTextfileWorkspace(this IWorkspace workspace)
		{
			if (workspace == null)
				throw new ArgumentNullException("workspace");

			return TableUtils.IsTextfileDataset((IDataset)workspace);
		}
		public static bool IsCADWorkspace(this IWorkspace workspace)
		{
			if (workspace == null)
				throw new ArgumentNullException("workspace");

			return TableUtils.IsCADDataset((IDataset)workspace);
		}
		public static bool IsArcInfoWorkspace(this IWorkspace workspace)
		{
			if (workspace == null)
				throw new ArgumentNullException("workspace");

			return TableUtils.IsArcInfoDataset((IDataset)workspace);
		}
		public static bool IsPersonalGdbWorkspace(this IWorkspace workspace)
		{
			if (workspace == null)
				throw new ArgumentNullException("workspace");

			return TableUtils.IsPGDBDataset((IDataset)workspace);
		}
		public static bool IsSDCWorkspace(this IWorkspace workspace)
		{
			if (workspace == null)
				throw new ArgumentNullException("workspace");

			return TableUtils.IsSDCDataset((IDataset)workspace);
		}
		public static bool IsFileGdbWorkspace(this IWorkspace workspace)
		{
			if (workspace == null)
				throw new ArgumentNullException("workspace");

			return TableUtils.IsFGDBDataset((IDataset)workspace);
		}
		public static bool IsRasterWorkspace(this IWorkspace workspace)
		{
			if (workspace == null)
				throw new ArgumentNullException("workspace");

			return TableUtils.IsRasterDataset((IDataset)workspace);
		}

		/// <summary>
		/// Only the four table types listed map to a factory; any other value throws
		/// NotSupportedException.
		/// </summary>
		public static IWorkspaceFactory GetWorkspaceFactory(GxTableType tableType)
		{
			switch (tableType)
			{
				case GxTableType.GxShapefileTableType:
					return GetShapefileWorkspaceFactory();
				case GxTableType.GxPGDBTableType:
					return GetPersonalGdbWorkspaceFactory();
				case GxTableType.GxFGDBTableType:
					return GetFileGdbWorkspaceFactory();
				case GxTableType.GxSDETableType:
					return GetSdeWorkspaceFactory();
			}

			throw new NotSupportedException();
		}
			
		/// <summary>
		/// Each factory getter creates a new COM object from the CLSID of the named ArcObjects
		/// coclass through ComUtils.
		/// </summary>
		public static IWorkspaceFactory GetArcInfoWorkspaceFactory()
		{
			return ComUtils.CreateObjectByGuid<IWorkspaceFactory>(typeof(ESRI.ArcGIS.DataSourcesFile.ArcInfoWorkspaceFactoryClass).GUID);
		}
		public static IWorkspaceFactory GetCADWorkspaceFactory()
		{
			return ComUtils.CreateObjectByGuid<IWorkspaceFactory>(typeof(ESRI.ArcGIS.DataSourcesFile.CadWorkspaceFactoryClass).GUID);
		}
		public static IWorkspaceFactory GetShapefileWorkspaceFactory()
		{
			return ComUtils.CreateObjectByGuid<IWorkspaceFactory>(typeof(ESRI.ArcGIS.DataSourcesFile.ShapefileWorkspaceFactoryClass).GUID);
		}
		public static IWorkspaceFactory GetPersonalGdbWorkspaceFactory()
		{
			return ComUtils.CreateObjectByGuid<IWorkspaceFactory>(typeof(AccessWorkspaceFactoryClass).GUID);
		}
		public static IWorkspaceFactory GetInMemoryWorkspaceFactory()
		{
			return ComUtils.CreateObjectByGuid<IWorkspaceFactory>(typeof(InMemoryWorkspaceFactoryClass).GUID);
		}
		public static IWorkspaceFactory GetFileGdbWorkspaceFactory()
		{
			return ComUtils.CreateObjectByGuid<IWorkspaceFactory>(typeof(FileGDBWorkspaceFactoryClass).GUID);
		}
		public static IWorkspaceFactory GetSdeWorkspaceFactory()
		{
			return ComUtils.CreateObjectByGuid<IWorkspaceFactory>(typeof(SdeWorkspaceFactoryClass).GUID);
		}
		public static IWorkspaceFactory GetTinWorkspaceFactory()
		{
			return ComUtils.CreateObjectByGuid<IWorkspaceFactory>(typeof(ESRI.ArcGIS.DataSourcesFile.TinWorkspaceFactoryClass).GUID);
		}
		public static IWorkspaceFactory GetRasterWorkspaceFactory()
		{
			return ComUtils.CreateObjectByGuid<IWorkspaceFactory>(typeof(RasterWorkspaceFactoryClass).GUID);
		}
		/// <summary>
		/// Returns IScratchWorkspaceFactory, not IWorkspaceFactory, so it cannot be put in the
		/// factory arrays used by the OpenWorkspace overloads.
		/// </summary>
		public static IScratchWorkspaceFactory GetFileGdbScratchWorkspaceFactory()
		{
			return ComUtils.CreateObjectByGuid<IScratchWorkspaceFactory>(typeof(FileGDBScratchWorkspaceFactoryClass).GUID);
		}
		public static IScratchWorkspaceFactory GetScratchWorkspaceFactory()
		{
			return ComUtils.CreateObjectByGuid<IScratchWorkspaceFactory>(typeof(ScratchWorkspaceFactoryClass).GUID);
		}
		public static IWorkspaceFactory GetSdcWorkspaceFactory()
		{
			return ComUtils.CreateObjectByGuid<IWorkspaceFactory>(typeof(ESRI.ArcGIS.DataSourcesFile.SDCWorkspaceFactoryClass).GUID);
		}
		public static IWorkspaceFactory GetToolBoxWorkspaceFactory()
		{
			return ComUtils.CreateObjectByGuid<IWorkspaceFactory>(typeof(ToolboxWorkspaceFactoryClass).GUID);
		}

		/// <summary>
		/// Tries file geodatabase, shapefile, personal geodatabase and SDE in that order; the first
		/// factory that opens something wins, and null means all four failed or threw.
		/// </summary>
		public static IWorkspace OpenWorkspace(string path, out bool openedInDataset)
		{
			GxTableType[] tableOrder = new GxTableType[] {
				GxTableType.GxFGDBTableType,
				GxTableType.GxShapefileTableType,
				GxTableType.GxPGDBTableType,
				GxTableType.GxSDETableType
			};

			// Stays false unless the workspace came from the parent folder of the given path.
			openedInDataset = false;

			for (int i = 0; i < tableOrder.Length; i++)
			{
				GxTableType tableType = tableOrder[i];
				try
				{
					// A factory that cannot be created or a failed open throws, and the catch
					// below moves on to the next type.
					var workspaceFactory = GetWorkspaceFactory(tableType);

					//If the workspace file is found then return it
					if (workspaceFactory.IsWorkspace(path))
					{
						// The open is tied to the application window handle from
						// ArcGisUtils.Application.
						return workspaceFactory.OpenFromFile(path, ArcGisUtils.Application.hWnd);
					}
					else
					{
						//Workspace wasn't found, the path may point to a dataset inside the workspace
						if (tableType != GxTableType.GxShapefileTableType)
						{
							var workspace = workspaceFactory.OpenFromFile(Path.GetDirectoryName(path), ArcGisUtils.Application.hWnd);
							openedInDataset = true;
							return workspace;
						}
					}
				}
				catch (Exception) { }
			}

			return null;
		}

		/// <summary>
		/// Extension form with a different factory order (personal geodatabase, raster, shapefile,
		/// SDE, file geodatabase); all five factories are created before any is tried, so a failure
		/// there throws out of the method.
		/// </summary>
		public static IWorkspace OpenWorkspace(this string path)
		{
			if (string.IsNullOrEmpty(path)) throw new ArgumentNullException("path");

			var workspaceFactories = new IWorkspaceFactory[] {
				GetPersonalGdbWorkspaceFactory(),
				GetRasterWorkspaceFactory(),
				GetShapefileWorkspaceFactory(),
				GetSdeWorkspaceFactory(),
				GetFileGdbWorkspaceFactory()
			};

			for (int i = 0; i < workspaceFactories.Length; i++)
			{
				IWorkspace workspace = null;
				try
				{
					var workspaceInstance = workspaceFactories[i];
					// Only factories that recognise the path are tried; the rest are skipped
					// without an open attempt.
					if (!workspaceInstance.IsWorkspace(path)) continue;

					try
					{
						workspace = workspaceInstance.OpenFromFile(path, ArcGisUtils.Application.hWnd);
					} catch (Exception) {
						// If the open throws, the method looks for a same-named workspace under
						// the folders of the Catalog's database connections.
						var searchPaths = GetFileGdbPathsFromRepository();
						var inputName = Path.GetFileName(path);
						// When the path does not end in .gdb, the parent folder's name is used
						// instead. For example, a path whose last segment is a table inside a .gdb
						// folder yields that folder's name.
						if (!inputName.EndsWith(".gdb")) inputName = Path.GetFileName(Path.GetDirectoryName(path));

						foreach (var searchPath in searchPaths)
						{
							var p = Path.Combine(searchPath, inputName);
							// Only candidates that File.Exists reports as present are opened, and
							// the first non-null result is returned at once.
							if (!File.Exists(p)) continue;
							
							workspace = workspaceInstance.OpenFromFile(p, ArcGisUtils.Application.hWnd);
							if (workspace != null) return workspace;
						}
					}

					// Reached when the first open worked, or when no candidate in the search
					// folders returned a workspace.
					if (workspace != null)
						return workspace;
				}
				catch (Exception) { }
			}

			return null;
		}

		/// <summary>
		/// Splits path into a parent location and a last segment and passes both to
		/// IWorkspaceFactory.Create. Example: a path ending in \data\new.gdb gives database
		/// ...\data and name new.gdb.
		/// </summary>
		public static IWorkspaceName CreateWorkspace(IWorkspaceFactory workspaceFactory, string path, IPropertySet connectionProperties = null, int hWnd = 0)
		{
			if (workspaceFactory == null) throw new ArgumentNullException("workspaceFactory");

			if (path == null) throw new ArgumentNullException("path");
			if (path.Length == 0)
				throw new ArgumentException("path");

			string database = Path.GetDirectoryName(path);

			// Both separator kinds are checked so that paths written with forward slashes are
			// split correctly too.
			int index = path.LastIndexOfAny(new char[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar });
			// With no separator, the whole path becomes the name.
			string name = (index < 0) ? path : path.Substring(index + 1);

			return workspaceFactory.Create(database, name, connectionProperties, hWnd);
		}

		/// <summary>
		/// Open first, create second: an existing workspace is returned as is, and creation is only
		/// attempted if the open throws for any reason.
		/// </summary>
		public static IWorkspace CreateAndOpenWorkspace(IWorkspaceFactory workspaceFactory, string path, IPropertySet connectionProperties = null, int hWnd = 0)
		{
			if (workspaceFactory == null) throw new ArgumentNullException("workspaceFactory");

			if (path == null) throw new ArgumentNullException("path");
			if (path.Length == 0) 
				throw new ArgumentException("path");

			try
			{
				return workspaceFactory.OpenFromFile(path, hWnd);
				
			}
			catch (Exception) { }

			var workspaceName = CreateWorkspace(workspaceFactory, path, connectionProperties, hWnd);
			// The workspace name returned by Create is opened through IName; a creation failure is
			// not caught here and reaches the caller.
			return (IWorkspace)((IName)workspaceName).Open();
		}

		/// <summary>
		/// Decides equality in stages: same object or both null gives true; then type and factory
		/// class id must match; then connection properties are compared; the path is used only when
		/// neither side exposes comparable properties.
		/// </summary>
		public static bool Equals(IWorkspace workspace1, IWorkspace workspace2)
		{
			// The object casts route to object.Equals rather than back into this overload, so this
			// covers reference and both-null equality.
			if (Equals((object)workspace1, (object)workspace2)) return true;

			if ((workspace1 == null) || (workspace2 == null)) return false;

			if (workspace1.Type != workspace2.Type)
				return false;

			if (!workspace1.WorkspaceFactory.GetClassID().Compare(workspace2.WorkspaceFactory.GetClassID()))
				return false;

			IClone clonedWorkspace1ConnectionProperties = null;
			// Reading ConnectionProperties can throw for some workspaces; that side is then
			// treated as having no properties.
			try
			{
				clonedWorkspace1ConnectionProperties = workspace1.ConnectionProperties as IClone;
			}
			catch (Exception) { }
			IClone clonedWorkspace2ConnectionProperties = null;
			try
			{
				clonedWorkspace2ConnectionProperties = workspace2.ConnectionProperties as IClone;
			}
			catch (Exception) { }

			// When both sides have properties, they decide the result: unequal properties give
			// false and never fall through to the path comparison.
			if (((clonedWorkspace1ConnectionProperties != null) && (clonedWorkspace2ConnectionProperties != null)) 
				&& clonedWorkspace1ConnectionProperties.IsEqual(clonedWorkspace2ConnectionProperties))
			{
				return true;
			}

			// When exactly one side has properties, the result is false. When neither does, paths
			// are compared ignoring case.
			if (((clonedWorkspace1ConnectionProperties == null) && (clonedWorkspace2ConnectionProperties == null)) 
				&& string.Equals(workspace1.PathName, workspace2.PathName, StringComparison.OrdinalIgnoreCase))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Same staged comparison as the workspace overload, but the connection properties are
		/// copied and cleared of INSTANCE first, so names that differ only in that entry can
		/// compare equal.
		/// </summary>
		public static bool Equals(IWorkspaceName workspaceName1, IWorkspaceName workspaceName2)
		{
			if (Equals((object)workspaceName1, (object)workspaceName2)) return true;

			if ((workspaceName1 == null) || (workspaceName2 == null)) return false;

			if (workspaceName1.Type != workspaceName2.Type)
				return false;

			if (!workspaceName1.WorkspaceFactory.GetClassID().Compare(workspaceName2.WorkspaceFactory.GetClassID()))
				return false;

			// A side whose properties cannot be cloned becomes null here and is then handled by
			// the path rule below.
			IClone clonedWorkspaceName1ConnectionProperties = RemoveNameServerProperties(workspaceName1) as IClone;
			IClone clonedWorkspaceName2ConnectionProperties = RemoveNameServerProperties(workspaceName2) as IClone;
			if (((clonedWorkspaceName1ConnectionProperties != null) && (clonedWorkspaceName2ConnectionProperties != null)) && 
				clonedWorkspaceName1ConnectionProperties.IsEqual(clonedWorkspaceName2ConnectionProperties))
			{
				return true;
			}

			if (((clonedWorkspaceName1ConnectionProperties == null) && (clonedWorkspaceName2ConnectionProperties == null)) 
				&& string.Equals(workspaceName1.PathName, workspaceName2.PathName, StringComparison.OrdinalIgnoreCase))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// The debugger steps over this helper, so exceptions it swallows do not interrupt
		/// stepping.
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough]
		private static IPropertySet RemoveNameServerProperties(IWorkspaceName name)
		{
			try
			{
				// Works on a clone, so the name passed in keeps its own connection properties
				// unchanged.
				IPropertySet propertySet = (((IClone)name.ConnectionProperties).Clone() as IPropertySet);

				//Delete InstanceName
				WorkspaceConnectionProperty.SetProperty(propertySet, "INSTANCE", null);

				return propertySet;
			}
			catch (Exception) { }

			return null;
		}

		/// <summary>
		/// Returns the source's spatial reference adjusted to the destination's precision support;
		/// the reference is passed through unchanged when both already agree.
		/// </summary>
		public static ISpatialReference MakeCompatibleSpatialReference(this IWorkspace destinationWorkspace, IGeoDataset sourceDataset)
		{
			if (destinationWorkspace == null) throw new ArgumentNullException("destinationWorkspace");
			if (sourceDataset == null) throw new ArgumentNullException("sourceDataset");

			ISpatialReference spatialReference = sourceDataset.SpatialReference;
			bool highPrecisionIsSupported = destinationWorkspace.SupportsHighPrecision();

			// There are four cases: high source with a low-only destination is converted down
			// using the source extent; low source with a high-capable destination is converted up;
			// the two matching cases pass through.
			if (SpatialReference.IsHighPrecisionSpatialReference(spatialReference))
			{
				if (!highPrecisionIsSupported)
					spatialReference = SpatialReference.ConvertSpatialReferenceFromHighToLowPrecision(spatialReference, sourceDataset.Extent);
			}
			else if (highPrecisionIsSupported)
			{
				spatialReference = SpatialReference.ConvertSpatialReferenceFromLowToHighPrecision(spatialReference, -1, 0, 0);
			}

			return spatialReference;
		}

		#region Workspace Info

		/// <summary>
		/// Each limits property builds its DbInfo on first read and returns that same cached
		/// instance afterwards; limits not set in the initializer keep the DbInfo defaults.
		/// </summary>
		public static DbInfo ShapefileInfo { get { return shapefileInfo ?? (shapefileInfo = new DbInfo {
			MaxFieldCount = 254, MaxFieldNameLength = 10, MaxTableNameLength = 144
		}); } }
		public static DbInfo FileGdbInfo { get { return fileGdbInfo ?? (fileGdbInfo = new DbInfo {
			//Optimal limits (manual states less but in practice that often isn't the case)
			MaxFieldCount = 65534,
			MaxFieldNameLength = 64, MaxIndexNameLength = 64, MaxTableNameLength = 144,
			MaxRowCount = int.MaxValue,
			MaxTableCount = int.MaxValue,
			MaxTextFieldLength = int.MaxValue
		}); } }
		public static DbInfo PersonalGdbInfo { get { return personalGdbInfo ?? (personalGdbInfo = new DbInfo {
			//Optimal limits (manual states less but in practice that often isn't the case)
			MaxFieldCount = 255, MaxFieldNameLength = 64, MaxIndexNameLength = 64, MaxTableAliasLength = 64, MaxTableNameLength = 44, 
			MaxTableCount = 32768, MaxTextFieldLength = 255
		}); } }
		public static DbInfo OracleInfo { get { return oracleInfo ?? (oracleInfo = new DbInfo {
			//Numbers are same for 9.3 and 10
			MaxDatabaseNameLength = 30, MaxFieldNameLength = 30, MaxIndexNameLength = 30, MaxTableAliasLength = 30, MaxTableNameLength = 30,
			FieldsInfo = new DbFieldsInfo {
				MinShortFieldPrecision = 1, MaxShortFieldPrecision = 5, 
				MinLongFieldPrecision = 5, MaxLongFieldPrecision = 10, 
				MinFloatFieldPrecision = 1, MaxFloatFieldPrecision = 6, 
				MinDoubleFieldPrecision = 7, MaxDoubleFieldPrecision = 38, 
				MinFloatFieldScale = 1, MaxFloatFieldScale = 6,
				MinDoubleFieldScale = 0, MaxDoubleFieldScale = int.MaxValue
			}
		}); } }
		public static DbInfo InformixInfo { get { return informixInfo ?? (informixInfo = new DbInfo {
			MaxDatabaseNameLength = 31, MaxFieldNameLength = 31, MaxIndexNameLength = 128, MaxTableAliasLength = 31,
			MaxTableNameLength = 128,
			FieldsInfo = new DbFieldsInfo {
				MinShortFieldPrecision = 5, MaxShortFieldPrecision = 5,
				MinLongFieldPrecision = 6, MaxLongFieldPrecision = 9,
				MinFloatFieldPrecision = 1, MaxFloatFieldPrecision = 6,
				MinDoubleFieldPrecision = 7, MaxDoubleFieldPrecision = int.MaxValue, 
				MinFloatFieldScale = 1, MaxFloatFieldScale = 6, 
				MinDoubleFieldScale = 0, MaxDoubleFieldScale = int.MaxValue
			}
		}); } }
		public static DbInfo SqlServerInfo { get { return sqlServerInfo ?? (sqlServerInfo = new DbInfo {
			MaxDatabaseNameLength = 31, MaxFieldNameLength = 31, MaxIndexNameLength = 128, MaxTableAliasLength = 31,
			MaxTableNameLength = 128,
			FieldsInfo = new DbFieldsInfo {
				MinShortFieldPrecision = 1, MaxShortFieldPrecision = 5,
				MinLongFieldPrecision = 1, MaxLongFieldPrecision = 10,
				MinFloatFieldPrecision = 1, MaxFloatFieldPrecision = 6,
				MinDoubleFieldPrecision = 7, MaxDoubleFieldPrecision = int.MaxValue,
				MinFloatFieldScale = 1, MaxFloatFieldScale = 6,
				MinDoubleFieldScale = 0, MaxDoubleFieldScale = int.MaxValue
			}
		}); } }
		public static DbInfo DB2Info { get { return db2Info ?? (db2Info = new DbInfo {
			MaxDatabaseNameLength = 8, MaxFieldNameLength = 31, MaxIndexNameLength = 128, MaxTableAliasLength = 31,
			MaxTableNameLength = 128,
			FieldsInfo = new DbFieldsInfo {
				MinShortFieldPrecision = 5, MaxShortFieldPrecision = 5,
				MinLongFieldPrecision = 6, MaxLongFieldPrecision = 9,
				MinFloatFieldPrecision = 1, MaxFloatFieldPrecision = 6,
				MinDoubleFieldPrecision = 7, MaxDoubleFieldPrecision = int.MaxValue,
				MinFloatFieldScale = 1, MaxFloatFieldScale = 6,
				MinDoubleFieldScale = 0, MaxDoubleFieldScale = int.MaxValue
			}
		}); } }
		public static DbInfo PostgreSqlInfo { get { return postgreSqlInfo ?? (postgreSqlInfo = new DbInfo {	
			MaxDatabaseNameLength = 31, MaxFieldNameLength = 31, MaxIndexNameLength = 63, MaxTableAliasLength = 31,
			MaxTableNameLength = 63,
			FieldsInfo = new DbFieldsInfo {
				MinShortFieldPrecision = 1, MaxShortFieldPrecision = 4,
				MinLongFieldPrecision = 5, MaxLongFieldPrecision = 9,
				MinFloatFieldPrecision = 1, MaxFloatFieldPrecision = 6, 
				MinDoubleFieldPrecision = 7, MaxDoubleFieldPrecision = int.MaxValue,
				MinFloatFieldScale = 1, MaxFloatFieldScale = 6, 
				MinDoubleFieldScale = 0, MaxDoubleFieldScale = int.MaxValue
			}
		}); } }
		public static DbInfo NetezzaInfo { get { return netezzaInfo ?? (netezzaInfo = new DbInfo {
			FieldsInfo = new DbFieldsInfo() {
				MinShortFieldPrecision = 1, MaxShortFieldPrecision = 5, 
				MinLongFieldPrecision = 6, MaxLongFieldPrecision = 9, 
				MinFloatFieldPrecision = 1, MaxFloatFieldPrecision = 6, 
				MinDoubleFieldPrecision = 7, MaxDoubleFieldPrecision = int.MaxValue, 
				MinFloatFieldScale = 1, MaxFloatFieldScale = 6, 
				MinDoubleFieldScale = 0, MaxDoubleFieldScale = int.MaxValue
			}
		}); } }
		/// <summary>
		/// These DBMS entries carry no specific limits; each caches whatever DbInfo.Empty returns
		/// on its first read.
		/// </summary>
		public static DbInfo TeradataInfo { get { return teradataInfo ?? (teradataInfo = DbInfo.Empty); } }
		public static DbInfo SQLiteInfo { get { return sqliteInfo ?? (sqliteInfo = DbInfo.Empty); } }
		public static DbInfo HanaInfo { get { return hanaInfo ?? (hanaInfo = DbInfo.Empty); } }
		public static DbInfo AltibaseInfo { get { return altibaseInfo ?? (altibaseInfo = DbInfo.Empty); } }
		public static DbInfo DamengInfo { get { return damengInfo ?? (damengInfo = DbInfo.Empty); } }

		/// <summary>
		/// Chooses the limits by workspace type. File-system workspaces are split into shapefile
		/// and in-memory; local databases into file and personal geodatabase. Remote workspaces
		/// must be SDE and are resolved by DBMS code or provider name. Anything unmatched gets
		/// DbInfo.Empty.
		/// </summary>
		public static DbInfo GetDatabaseInfo(this IWorkspace workspace)
		{
			if (workspace == null) throw new ArgumentNullException("workspace");

			switch (workspace.Type)
			{
				case esriWorkspaceType.esriFileSystemWorkspace:
					if (workspace.IsShapefileWorkspace()) return ShapefileInfo;
					// An in-memory workspace reports the file geodatabase limits.
					if (workspace.IsInMemoryWorkspace()) return FileGdbInfo;
					break;
				case esriWorkspaceType.esriLocalDatabaseWorkspace:
					if (workspace.IsFileGdbWorkspace()) return FileGdbInfo;
					if (workspace.IsPersonalGdbWorkspace()) return PersonalGdbInfo;
					break;
				case esriWorkspaceType.esriRemoteDatabaseWorkspace:
					// Remote workspaces that are not SDE get the empty info.
					if (!workspace.IsSdeWorkspace()) break;

					//Try using IDatabaseConnectionInfo2 interface (ArcGIS 10.5)
					IDatabaseConnectionInfo2 databaseInfo;
					// When this interface is available, its DBMS code alone decides: codes 1 to 11
					// map to the cached infos, while 0 or any other code breaks out and returns
					// DbInfo.Empty without trying the PROVIDER parsing below.
					if ((databaseInfo = workspace as IDatabaseConnectionInfo2) != null)
					{
						int connectionDbms = (int)databaseInfo.ConnectionDBMS;

						switch (connectionDbms)
						{
							case 0: return DbInfo.Empty;
							case 1: return OracleInfo;
							case 2: return InformixInfo;
							case 3: return SqlServerInfo;
							case 4: return DB2Info;
							case 5: return PostgreSqlInfo;
							case 6: return NetezzaInfo;
							case 7: return TeradataInfo;
							case 8: return SQLiteInfo;
							case 9: return HanaInfo;
							case 10: return AltibaseInfo;
							case 11: return DamengInfo;
						} break;
					}

					//Try parsing PROVIDER keyword in connection properties (all versions)
					try
					{
						// Fallback for connections without IDatabaseConnectionInfo2: the OLE DB
						// provider name is matched ignoring case. A missing property, an unknown
						// name or any exception while reading it all end in DbInfo.Empty.
						object provider = workspace.ConnectionProperties.GetProperty("PROVIDER");
						if (provider == null) break;

						string providerValue = Convert.ToString(provider);
						if (string.Compare(providerValue, "SQLOLEDB.1", true) == 0) return SqlServerInfo;
						if (string.Compare(providerValue, "OraOLEDB.Oracle.1", true) == 0 || 
							string.Compare(providerValue, "MSDAORA.1", true) == 0 || 
							string.Compare(providerValue, "MSDAORA.1", true) == 0) return OracleInfo;
						if (string.Compare(providerValue, "PostgreSQL OLE DB Provider", true) == 0) return PostgreSqlInfo;
						if (string.Compare(providerValue, "Ifxoledbc.2", true) == 0) return InformixInfo;
						if (string.Compare(providerValue, "IBMDADB2.1", true) == 0 || 
							string.Compare(providerValue, "DB2OLEDB", true) == 0) return DB2Info;
					} catch {/*ignored*/}
					break;
			}
			return DbInfo.Empty;
		}
		/// <summary>
		/// Returns the table name limit for the workspace and uses 30 when it cannot be found. A
		/// null workspace, a thrown lookup, or an info with no MaxTableNameLength all give 30. A
		/// shapefile workspace gives 144 and a PostgreSQL SDE workspace gives 63.
		/// </summary>
		public static int GetMaxFeatureClassNameLength(this IWorkspace workspace)
		{
			int maxNameLength = 30;
			if (workspace == null) return maxNameLength;

			try
			{
				DbInfo databaseInfo = GetDatabaseInfo(workspace);
				return (databaseInfo != null ? databaseInfo.MaxTableNameLength : null) ?? maxNameLength;
			} catch
			{
				return maxNameLength;
			}
		}
		#endregion

		#region File Repository Paths

		/// <summary>
		/// Enumerates the folders of the database connections shown in Catalog
		/// </summary>
		private static IEnumerable<string> GetFileGdbPathsFromRepository()
		{
			// Collected eagerly into a list; the Distinct call on return then removes folders
			// shared by several connections.
			var paths = new List<string>();

			//Add database connection paths
			var databaseFolders = ((IGxObjectContainer)CreateCatalogObjectLocator()).Children.AsEnumerable()
				.Where(child => child.IsValid)
				.OfType<IGxRemoteDatabaseFolder>();
			foreach (var databaseFolder in databaseFolders)
			{
				var container = (IGxObjectContainer)databaseFolder;
				// Each valid connection that is both an IGxRemoteConnection and an IGxDatabase
				// contributes the folder of its workspace path; empty folder names are dropped.
				paths.AddRange(container.Children.AsEnumerable()
					.Where(child => child.IsValid)
					.OfType<IGxRemoteConnection>()
					.OfType<IGxDatabase>()
					.Select(gxDatabase => Path.GetDirectoryName(gxDatabase.WorkspaceName.PathName))
					.Where(path => !string.IsNullOrEmpty(path)));
			}

			return paths.Distinct();
		}

		/// <summary>
		/// Creates the COM class with the fixed CLSID and casts it to IGxCatalog; the cast throws
		/// if that object does not expose the interface.
		/// </summary>
		private static IGxCatalog CreateCatalogObjectLocator()
		{
			var type = Type.GetTypeFromCLSID(new Guid("DE5C83EA-B392-43B4-8073-3F0F1619808D"));
			return (IGxCatalog)Activator.CreateInstance(type);
		}
		#endregion

		#region Find Table/Dataset Name

		/// <summary>
		/// A null workspace yields null. Otherwise names of the requested type (any type by
		/// default) are searched through the enumeration overload below.
		/// </summary>
		public static IDatasetName FindDatasetName(this IWorkspace workspace, string dsName, esriDatasetType type = esriDatasetType.esriDTAny)
		{
			return workspace == null ? null : workspace.get_DatasetNames(type).FindDatasetName(dsName);
		}

		/// <summary>
		/// Searches only the feature classes directly inside the given feature dataset.
		/// </summary>
		public static IDatasetName FindDatasetName(this IFeatureDatasetName featureDatasetName, string dsName)
		{
			return featureDatasetName == null ? null : featureDatasetName.FeatureClassNames.FindDatasetName(dsName);
		}

		/// <summary>
		/// Returns the first name that matches ignoring case, or null when none does. dsName must
		/// be non-null whenever the enumeration has items, because it is the receiver of the
		/// comparison.
		/// </summary>
		public static IDatasetName FindDatasetName(this IEnumDatasetName enumDatasetNames, string dsName)
		{
			if (enumDatasetNames == null) return null;

			foreach (var datasetName in enumDatasetNames.AsEnumerable())
				if (dsName.Equals(datasetName.Name, StringComparison.InvariantCultureIgnoreCase)) return datasetName;

			return null;
		}
		#endregion
	}
	#endregion
}
