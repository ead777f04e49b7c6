/*
 * Static helpers for an ArcGIS Desktop add-in that clone ArcObjects, read and write per-user
 * ArcGIS registry settings, resolve the open document's path, open or create workspaces, find
 * layers and tables by their data source path, copy page layout settings between map documents,
 * and build extraction geometries and layer trees. GetTableSourcePath is the shared matching key:
 * RemoveLayersNamed and FindTableByName compare its output, not layer names, against the string
 * they are given. Many helpers swallow exceptions and return an empty string, null or partly
 * filled output instead, so callers must check results rather than expect errors.
 */
using System;
using System.Linq;
using System.IO;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Framework;
using SoldeVik.Utils.AL;
using SoldeVik.Utils.Configurator.Configs;
using BriteTra.ExtractMap;

namespace IxdaVan
{
  internal static class ArcGisExtensions
  {
    /// <summary>
    /// Clones an object that implements IClone; returns null for a null source
    /// and throws for a source that cannot be cloned
    /// </summary>
    /// <typeparam name="T">The generic type of object to return</typeparam>
    /// <param name="source">The source object to clone</param>
    /// <returns>The target object of type T</returns>
    public static T CloneObject<T>(this T source)
      where T : class
    {
      if (source != null)
      {
        IClone cloner = source as IClone;
        if (cloner != null)
          return (T)cloner.Clone();
        throw new ArgumentException("source", "Source object does not appear to implement System.ICloneable");
      }
      return default(T);
    }
    /// <summary>
    /// The installation directory for ArcGIS
    /// </summary>
    public static string ArcGisInstallDirectory
    {
      get
      {
        // Any registry failure is swallowed and falls through to the empty-string return, so
        // callers cannot tell a missing key from an access error.
        try
        {
          string key = ArcGisVersionLabel;
          if (!string.IsNullOrEmpty(key))
          {
            // The key is opened read-only under HKEY_CURRENT_USER. A missing key gives a null rk
            // and an empty result.
            using (Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(key, false))
            {
              if (rk != null)
                return Convert.ToString(rk.GetValue("InstallDir"));
            }
          }
        }
        catch
        { }
        return string.Empty;
      }
      // OpenSubKey does not create keys, so if the version key is absent nothing is written and
      // the assignment is silently ignored.
      set
      {
        try
        {
          string key = ArcGisVersionLabel;
          if (!string.IsNullOrEmpty(key))
          {
            using (Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(key, true))
            {
              if (rk != null)
                rk.SetValue("InstallDir", value);
            }
          }
        }
        catch
        { }
      }
    }

    /// <summary>
    /// Reads and writes the DocsProfileDir value rather than InstallDir, and uses the key from
    /// ArcGisVersionNumber, so on version 9.x it looks under a different key than
    /// ArcGisInstallDirectory.
    /// </summary>
    public static string ArcGisInstallDirectoryByNumber
    {
      get
      {
        try
        {
          string key = ArcGisVersionNumber;
          if (!string.IsNullOrEmpty(key))
          {
            using (Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(key, false))
            {
              if (rk != null)
                return Convert.ToString(rk.GetValue("DocsProfileDir"));
            }
          }
        }
        catch
        { }
        return string.Empty;
      }
      set
      {
        try
        {
          string key = ArcGisVersionNumber;
          if (!string.IsNullOrEmpty(key))
          {
            using (Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(key, true))
            {
              if (rk != null)
                rk.SetValue("DocsProfileDir", value);
            }
          }
        }
        catch
        { }
      }
    }

    public static string ArcGisVersionLabel
    {
      get
      {
        var av = ArcGisUtils.ArcGisVersion;
        // Every 9.x or earlier version maps to one key. For example, 9.3 gives
        // Software\ESRI\Desktop9.0, while 10.2 gives Software\ESRI\Desktop10.2.
        return av.Major <= 9 ? @"Software\ESRI\Desktop9.0" : string.Format(@"Software\ESRI\Desktop{0}.{1}", av.Major, av.Minor);
      }
    }

    public static string ArcGisVersionNumber
    {
      get
      {
        var av = ArcGisUtils.ArcGisVersion;
        // Unlike ArcGisVersionLabel, this never collapses 9.x, so 9.3 gives
        // Software\ESRI\Desktop9.3.
        return string.Format(@"Software\ESRI\Desktop{0}.{1}", av.Major, av.Minor);
      }
    }

    public static string GetCurrentDocumentPath()
    {
      return GetApplicationDocumentPath(ArcGisUtils.Application);
    }

    /// <summary>
    /// If the document is a saved IMapDocument, its file name is returned. Otherwise the last entry
    /// of the application's template list is used. An empty string means neither is available.
    /// </summary>
    public static string GetApplicationDocumentPath(this IApplication _this)
    {
      if (_this == null)
        throw new ArgumentNullException("_this");
      IMapDocument mapDoc = _this.Document as IMapDocument;
      if (mapDoc != null)
        return mapDoc.DocumentFilename;
      ITemplates templates;
      if ((templates = _this.Templates) != null && templates.Count > 0)
        return templates[templates.Count - 1];
      return string.Empty;
    }

    public static bool IsCurrentDocument(string filepath)
    {
      // The comparison is ordinal and case-insensitive. An empty filepath matches when no document
      // path could be resolved, but a null filepath never matches.
      return string.Equals(GetApplicationDocumentPath(ArcGisUtils.Application), filepath, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// For FGDB the folder is created first and opening is delegated to OpenWorkspaceFromPath, so
    /// the factory used is whichever of its probes succeeds. PersGDB keeps its own factory, and any
    /// other type value is coerced to Shapefile before CreateAndOpenWorkspace. A null lockTimeout
    /// is passed on as 0.
    /// </summary>
    public static IWorkspace OpenOrCreateWorkspace(GxTableType t, string path, int? lockTimeout = null)
    {
      switch (t)
      {
        case GxTableType.FGDB:
          {
            bool exists = Directory.Exists(path);
            if (!exists)
              Directory.CreateDirectory(path);
            bool outCreated;
            return OpenWorkspaceFromPath(path, out outCreated, lockTimeout);
          }
        case GxTableType.PersGDB:
          break;
        default:
          t = GxTableType.Shapefile;
          break;
      }
      return WorkspaceExtensions.GetWorkspaceFactory(t).CreateAndOpenWorkspace(path, null, lockTimeout.GetValueOrDefault());
    }

    /// <summary>
    /// Layers are matched by source path. A layer that is not an IAttributeTable yields an empty
    /// path, so it is removed only when workspacePath is empty.
    /// </summary>
    public static void RemoveLayersNamed(this IMxDocument _this, string workspacePath)
    {
      var maps = _this.Maps;
      for (int o = 0; o < maps.Count; o++)
      {
        var map = maps[o];
        for (int i = 0; i < map.LayerCount; i++)
        {
          var layer = map.get_Layer(i);
          if (string.Equals(workspacePath, GetTableSourcePath(layer as IAttributeTable), StringComparison.OrdinalIgnoreCase))
          {
            map.DeleteLayer(layer);
            // Deleting shifts the following layers down one index, so i is stepped back. Without
            // this, the layer right after each deleted one would be skipped.
            i--;
            continue;
          }
        }
      }
      // The active view is refreshed once, after all maps have been processed, rather than per
      // deletion.
      _this.ActiveView.Refresh();
    }

    public static IAttributeTable FindTableByName(this IMxDocument _this, string layername)
    {
      var maps = _this.Maps;
      for (int o = 0; o < maps.Count; o++)
      {
        var map = maps[o];
        // The UID filter limits the search to layers implementing IAttributeTable, and true makes
        // it recurse into group layers. layername is compared against the full source path, not
        // the display name.
        var temp = from ln in map.GetLayers(new UIDClass { Value = (typeof(IAttributeTable)).GUID.ToString("B")}, true, null)
                       where String.Equals(layername, GetTableSourcePath((IAttributeTable)ln),StringComparison.InvariantCultureIgnoreCase)
                       select ln;
        var myTable = temp.FirstOrDefault();

        if (myTable != null)
          return (IAttributeTable)myTable;

        // Standalone tables are checked only after layers, and maps are searched in order, so the
        // first matching layer of the earliest map wins. The method returns null when nothing
        // matches.
        var tables = from t in map.GetStandaloneTables(null)
                     where string.Equals(layername, GetTableSourcePath((IAttributeTable)t), StringComparison.InvariantCultureIgnoreCase)
                     select t;
        var myStandaloneTable = tables.FirstOrDefault();
        if (myStandaloneTable != null)
          return (IAttributeTable)myStandaloneTable;
      }
      return null;
    }

    /// <summary>
    /// Factories are probed in the order Shapefile, FGDB, PersGDB. A probe that throws is ignored
    /// and the next one is tried. The method returns null when every probe fails.
    /// </summary>
    public static IWorkspace OpenWorkspaceFromPath(string file, out bool inside, int? lockTimeout = null)
    {
      inside = false;
      var types = new GxTableType[] { GxTableType.Shapefile, GxTableType.FGDB, GxTableType.PersGDB };
      for (var i = 0; i < types.Length; i++)
      {
        var type = types[i];
        try
        {
          var wf = type.GetWorkspaceFactory();
          // When the Shapefile factory does not accept the path itself, its parent directory is
          // opened instead and inside reports this. For example, C:\data\roads.shp opens C:\data
          // with inside set to true.
          if (type != GxTableType.Shapefile || wf.IsWorkspace(file))
            return wf.OpenFromFile(file, lockTimeout.GetValueOrDefault());
          var workspace = wf.OpenFromFile(Path.GetDirectoryName(file), lockTimeout.GetValueOrDefault());
          inside = true;
          return workspace;
        }
        catch (Exception)
        { }
      }
      return null;
    }

    /// <summary>
    /// Layers and standalone tables that fail their validity checks give an empty string. Raster
    /// layers return their file path directly. Everything else is built from the workspace path, an
    /// optional feature dataset folder and the dataset name. Any exception also gives an empty
    /// string.
    /// </summary>
    public static string GetTableSourcePath(this IAttributeTable table, bool withExtension = false)
    {
      var l = table as ILayer;
      if (l != null)
      {
        if (!LayerChecker.IsLayerValid(l, true))
          return string.Empty;
      }
      var t = table as IStandaloneTable;
      if (t != null)
      {
        if (!TableChecker.IsTableValid(t, true))
          return string.Empty;
      }

      try
      {
        IRasterLayer r;
        if ((r = table as IRasterLayer) != null)
          return r.FilePath;

        IDataset ds;
        if ((ds = table as IDataset) != null)
        {
          var ws = ds.Workspace;
          if (ws != null)
          {
            var path = ws.PathName;
            // The separator is added only when missing and only to a non-empty path, so an empty
            // workspace PathName leaves the result as just the dataset name.
            if (!string.IsNullOrEmpty(path) && path[path.Length - 1] != Path.DirectorySeparatorChar)
              path += Path.DirectorySeparatorChar;
            var fl = table as IFeatureLayer;
            if (fl != null)
            {
              if (fl.FeatureClass != null)
              {
                // Feature classes inside a feature dataset get its name as an extra path segment.
                // For example, workspace C:\gis\city.gdb, feature dataset Roads and class Streets
                // give C:\gis\city.gdb\Roads\Streets.
                if (fl.FeatureClass.FeatureDataset != null)
                  path += fl.FeatureClass.FeatureDataset.Name + Path.DirectorySeparatorChar;
              }
            }
            path += ds.Name;

            if (withExtension)
            {
              // Extensions are added only for file-system workspaces: .shp for feature layers and
              // .dbf for other tables. For example, parcels in C:\data becomes
              // C:\data\parcels.shp.
              if (ws.Type == esriWorkspaceType.esriFileSystemWorkspace)
                path += (fl != null ? ".shp" : ".dbf");
            }
            return path;
          }
        }
      }
      catch
      {
      }

      return string.Empty;
    }

    /// <summary>
    /// path must not be null. Both separator kinds are recognised. For example, C:\a\b.tar.gz gives
    /// b.tar.gz, and with shorten it gives b.tar, because only the last extension is removed.
    /// </summary>
    public static string GetFileName(this string path, bool shorten = false)
    {
      var index = path.LastIndexOfAny(new[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar });
      var name = path;
      if (index != -1)
        name = path.Substring(index + 1);
      if (!shorten)
        return name;
      var ei = name.LastIndexOfAny(new[] { '.' });
      if (ei != -1)
        name = name.Substring(0, ei);
      return name;
    }

    /// <summary>
    /// Runs at most two passes. The first pass climbs from the given path to the nearest existing
    /// folder. If none is found, the path is replaced by a SoldeVik Data folder under the user's
    /// Documents, and the second pass climbs from there. The returned folder is never created.
    /// </summary>
    public static string ResolveUsableFolder(string workspacepath)
    {
      for (int cnt = 1; cnt <= 2; cnt++)
      {
        if (!string.IsNullOrWhiteSpace(workspacepath))
        {
          try
          {
            var shp = ".shp";
            // A path ending in .shp is climbed even if a folder with that name exists. For
            // example, C:\data\x\roads.shp, where only C:\data exists, climbs to C:\data\x and
            // then stops at C:\data.
            if (!Directory.Exists(workspacepath) || workspacepath.EndsWith(shp, StringComparison.OrdinalIgnoreCase))
            {
              do
              {
                workspacepath = Path.GetDirectoryName(workspacepath);

                // GetDirectoryName returns null or empty above a root, which ends the climb with a
                // non-existent path and triggers the fallback.
                if (string.IsNullOrEmpty(workspacepath))
                  break;
                // A parent segment that itself ends in .shp is skipped in the same step, so a
                // folder such as roads.shp is never chosen.
                if (workspacepath.EndsWith(shp, StringComparison.OrdinalIgnoreCase))
                  workspacepath = Path.GetDirectoryName(workspacepath);
              } while (!Directory.Exists(workspacepath));
            }
          }
          catch
          {
          }
        }
        // On the second pass no further fallback is applied. If SoldeVik Data is missing, the
        // climb in that pass usually lands on the Documents folder itself.
        if (!Directory.Exists(workspacepath) && cnt != 2)
          workspacepath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "SoldeVik Data");
      }
      return workspacepath;
    }

    public static void CopySpatialReferenceDomains(this ISpatialReference spatialReference, IEnvelope envelope)
    {
      if (spatialReference == null || envelope == null)
        return;
      // Project changes the caller's envelope in place. env is the same object, and its projected
      // coordinates become the XY domain.
      envelope.Project(spatialReference);
      IEnvelope env = envelope;
      double XMin;
      double YMin;
      double XMax;
      double YMax;
      env.QueryCoords(out XMin, out YMin, out XMax, out YMax);
      spatialReference.SetDomain(XMin, XMax, YMin, YMax);

      var sr = envelope.SpatialReference;
      // The XY, M and Z settings each have their own try block, so a failure in one, for example
      // on a spatial reference without M or Z support, does not stop the others.
      try
      {
        if (sr.HasXYPrecision())
        {
          double fo;
          double fo2;
          double us;
          sr.GetFalseOriginAndUnits(out fo, out fo2, out us);
          spatialReference.SetFalseOriginAndUnits(fo, fo2, us);
        }
      }
      catch { }
      try
      {
        spatialReference.SetMDomain(env.MMin, env.MMax);
        if (sr.HasMPrecision())
        {
          double fo;
          double us;
          sr.GetMFalseOriginAndUnits(out fo, out us);
          spatialReference.SetMFalseOriginAndUnits(fo, us);
        }
      }
      catch { }
      try
      {
        spatialReference.SetZDomain(env.ZMin, env.ZMax);
        if (sr.HasZPrecision())
        {
          double fo;
          double us;
          sr.GetZFalseOriginAndUnits(out fo, out us);
          spatialReference.SetZFalseOriginAndUnits(fo, us);
        }
      }
      catch { }       
    }

    /// <summary>
    /// Searches the flattened name list from EnumerateDatasetNames, so names nested in feature
    /// datasets are found too. The first case-insensitive match is returned, and a null workspace
    /// gives null.
    /// </summary>
    public static IDatasetName FindDatasetName(this IWorkspace _this, string name, esriDatasetType esriDT = esriDatasetType.esriDTAny)
    {
      if (_this != null)
      {
        foreach (IDatasetName datasetName in EnumerateDatasetNames(_this.get_DatasetNames(esriDT)))
        {
          if (name.Equals(datasetName.Name, StringComparison.InvariantCultureIgnoreCase))
            return datasetName;
        }
      }
      return null;
    }

    /// <summary>
    /// The iterator is lazy, so Reset runs only when enumeration starts. An item whose SubsetNames
    /// throws is treated as having no subsets.
    /// </summary>
    public static IEnumerable<IDatasetName> EnumerateDatasetNames(IEnumDatasetName e)
    {
      IDatasetName next = null;
      e.Reset();
      while (null!= (next = e.Next()))
      {
        IEnumDatasetName subDatasets = null;
        try
        {
          subDatasets = next.SubsetNames;
        }
        catch
        {
        }
        //Raster datasets are returned whole rather than split into their subsets.
        if (subDatasets != null && !(next is IRasterDatasetName))
        {
          foreach (var item in EnumerateDatasetNames(subDatasets))
          {
            yield return item;
          }
        }
        else
          yield return next;
      }
    }

    /// <summary>
    /// Unlike FindDatasetName, only top-level datasets are searched, so datasets inside a feature
    /// dataset are not found.
    /// </summary>
    public static IDataset FindDataset(this IWorkspace _this, string name, esriDatasetType esriDT = esriDatasetType.esriDTAny)
    {
      if (_this != null)
      {
        IEnumDataset ed = _this.get_Datasets(esriDT);
        ed.Reset();
        IDataset dataset;
        while (null != (dataset = ed.Next()))
        {
          if (name.Equals(dataset.Name, StringComparison.InvariantCultureIgnoreCase))
            return dataset;
        }
      }
      return null;
    }

    public static object CopyPersistStream(this IPersistStream ips)
    {
      if (ips == null)
        return null;
      // ObjectCopy produces a deep copy through the object's persistence stream, so the result is
      // independent of ips.
      return new ObjectCopyClass().Copy(ips);
    }

    /// <summary>
    /// Copies page size, orientation, units and stretch setting from this document's layout onto
    /// formerPageLayout. It then copies the frame geometry and decorations of map's frame onto
    /// currentMap's frame, and finally copies elements. Background, border and shadow are cloned so
    /// the two layouts share no objects.
    /// </summary>
    public static void CopyPageLayoutElements(this IMapDocument _this, IMap map, IPageLayout formerPageLayout, IMap currentMap)
    {      
      var oldPageLayout = _this.PageLayout;
      double tempWidth;
      double tempHeight;
      oldPageLayout.Page.QuerySize(out tempWidth, out tempHeight);
      formerPageLayout.Page.PutCustomSize(tempWidth, tempHeight);  // Add the current page layout settings for the new page layout.
      formerPageLayout.Page.Orientation = oldPageLayout.Page.Orientation;
      formerPageLayout.Page.Units = oldPageLayout.Page.Units;
      formerPageLayout.Page.StretchGraphicsWithPage = oldPageLayout.Page.StretchGraphicsWithPage;

      var oldGraphicContainer = oldPageLayout as IGraphicsContainer;
      var currentGraphicContainer = formerPageLayout as IGraphicsContainer;
      IFrameElement itemFrame = oldGraphicContainer.FindFrame(map);
      ISymbolBackground oldBackground = itemFrame.Background as ISymbolBackground;
      IBorder oldBorder = itemFrame.Border;
      IShadow frameShadow = ((IFrameProperties)itemFrame).Shadow;
      IFrameElement frameElement = currentGraphicContainer.FindFrame(currentMap);
      if (frameElement != null)
      {
        ((IElement)frameElement).Geometry = (((IElement)itemFrame).Geometry as IClone).Clone() as IGeometry;
        if (oldBackground != null)
          frameElement.Background = (oldBackground as IClone).Clone() as ISymbolBackground;
        if (oldBorder != null)
          frameElement.Border = (oldBorder as IClone).Clone() as IBorder;
        if (frameShadow != null)
          ((IFrameProperties)frameElement).Shadow = (frameShadow as IClone).Clone() as IShadow;
      }
      //Make sure the graphics container is pointing to the first element.
      oldGraphicContainer.Reset();      
      IElement element = null;
      // Iterate through the graphics container of the document's page layout and add elements to the other page layout.
      while ((element = oldGraphicContainer.Next()) != null)
      {
        // Copy the surround frames that belong to the source map.
        if ((element as IMapSurroundFrame) is IMapSurroundFrame mapSurroundFrame && mapSurroundFrame.MapSurround.Map == map)
          currentGraphicContainer.AddElement(element.CloneObject<IElement>(), 0);
        else
        {
          // Plain graphic elements are copied only when the document has a single map, and map
          // frames themselves are excluded from this copy.
          if (_this.MapCount == 1 && !(element is MapFrameClass) && element is IGraphicElement)
            currentGraphicContainer.AddElement(element.CloneObject<IElement>(), 0);
          else if (element is IMapFrame mapFrame && frameElement is IMapFrame mapFrame2) //Syncs the extent settings of both data frames.
          {                
            mapFrame2.ExtentType = mapFrame.ExtentType;
            var current = mapFrame2.ExtentType;
            switch (current)
            {
              case esriExtentTypeEnum.esriExtentBounds:
                // ExtentType is already copied at this point. With bounds mode and no bounds,
                // continue just moves on to the next element.
                if (mapFrame.MapBounds == null)
                  continue;
                mapFrame2.MapBounds = (mapFrame.MapBounds as IClone).Clone() as IEnvelope;
                break;
              case esriExtentTypeEnum.esriExtentScale:
                mapFrame2.MapScale = mapFrame.MapScale;
                break;
            }
          }
        }
      }      
    }

    /// <summary>
    /// Returns null for a null DataFrame, for an empty selection, for a boundary layer that does
    /// not support feature selection, or when any step throws.
    /// </summary>
    public static IGeometry GetExtractionGeometry(IMap DataFrame, ExtractMapModel model)
    {
      IGeometry g = null;
      try
      {
        if (DataFrame != null)
        {
          switch (model.ExtractionArea)
          {
            case ExtractionAreaType.DataFrame:
              g = GeometryUtils.Clone((DataFrame as IActiveView).Extent);
              break;
            case ExtractionAreaType.SelectedGraphics:
              IEnumElement graphics = (DataFrame as IGraphicsContainerSelect).SelectedElements;
              {
                graphics.Reset();//ensure at the start
                ITopologicalOperator unionedGraphics = null;
                IElement gElem;//get the graphics
                while ((gElem = graphics.Next()) != null)
                {
                  //only polygon graphics are used, the selection can contain lines or points too
                  IPolygon poly;
                  if ((poly = gElem.Geometry as IPolygon) != null)
                    unionedGraphics = (unionedGraphics == null ? poly : unionedGraphics.Union(poly)) as ITopologicalOperator;
                }
                if (unionedGraphics != null)
                  g = GeometryUtils.Clone((IGeometry)unionedGraphics);
              }
              break;
            case ExtractionAreaType.Layer:
              IFeatureSelection boundary = model.BoundaryLayer as IFeatureSelection;
              if (boundary == null)
              {
                g = null;
                break;
              }
              ISelectionSet bSet = boundary.SelectionSet;
              ICursor boundarycursor = null;
              try
              {
                // The recycling cursor (true) reuses one row object, which is why ShapeCopy rather
                // than a shared shape is unioned below.
                bSet.Search(null, true, out boundarycursor);
                IFeature boundaryfeature;
                ITopologicalOperator uFeatures = null;
                while ((boundaryfeature = (IFeature)boundarycursor.NextRow()) != null)
                  uFeatures = ((uFeatures == null)
                    ? boundaryfeature.ShapeCopy : uFeatures.Union(boundaryfeature.ShapeCopy)) as ITopologicalOperator;
                if (uFeatures != null)
                  g = uFeatures as IGeometry;
              }
              finally
              {
                // The cursor is a COM object and is released explicitly, even when the union
                // fails.
                if (boundarycursor != null)
                  Marshal.ReleaseComObject(boundarycursor);
              }
              break;
          }
        }
      }
      catch { }
      return g;
    }
    /// <summary>
    /// Both trees are created before the try, so the outputs are never null. An exception leaves
    /// them partly filled. A layer enters layersVisible only when layers accepted it and reported
    /// its node as visible.
    /// </summary>
    public static void BuildLayerTrees(IMap DataFrame, out LayersTree layers, out LayersTree layersVisible)
    {
      layers = new LayersTree();
      layersVisible = new LayersTree();
      try
      {
        if (DataFrame != null)
        {
          foreach (ILayer layer in DataFrame.GetLayers(null, true, null))
          {
            LayersTreeNode node = layers.AddLayer(layer);
            if (node != null)
            {
              if (node.IsNodeVisible)
                layersVisible.AddLayer(layer);
            }
          }
        }
      }
      catch
      {
      }
    }
  }
}
