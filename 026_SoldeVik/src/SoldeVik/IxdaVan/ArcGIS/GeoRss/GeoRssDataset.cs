/*
 * Exposes a GeoRSS feed file to ArcGIS as a feature dataset with one feature class per geometry
 * kind the feed contains. The constructor loads the feed through a shared cache and keeps only the
 * classes whose geometry appears in it. Every class index the ArcGIS interfaces pass in is a
 * position in that active list. The fetch methods hand the cached feed, a field set and the
 * class's feed geometry type to GeoRssCursor, which yields the rows.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.GeoRss;
namespace SoldeVik.IxdaVan.ArcGIS.GeoRss {
  /// <summary>
  /// Kept out of COM registration; instances reach ArcGIS only through the plug-in interfaces it
  /// implements.
  /// </summary>
  [System.Runtime.InteropServices.ComVisible(false)]
  sealed class GeoRssDataset: IPlugInDatasetHelper, IPlugInDatasetInfo, IPlugInFileOperations {
    /// <summary>
    /// Attribute field names used when building each class's field set.
    /// </summary>
    public static class FeedFieldNames {
      public const string IdFieldName         = "Id",
                          TitleFieldName      = "Title",
                          PubDateFieldName    = "PubDate",
                          UpdTimeFieldName    = "UpdTime",
                          UrlFieldName        = "Url",
                          CategoriesFieldName = "Categories",
                          ElevFieldName       = "Elev",
                          FloorFieldName      = "Floor",
                          FNameFieldName      = "FName",
                          FTypeFieldName      = "FType",
                          RelFieldName        = "Rel";
    }
    /// <summary>
    /// Display aliases paired with the field names above in get_Fields.
    /// </summary>
    public static class FieldAliases {
      public const string IdAlias               = "ID",
                          TitleAlias            = "Title",
                          PublicationDateAlias  = "Publication Date",
                          UpdatedTimeAlias      = "Updated Time",
                          UrlAlias              = "URL",
                          CategoriesAlias       = "Categories",
                          ElevationAlias        = "Elevation",
                          FloorAlias            = "Floor",
                          FeatureNameAlias      = "Feature Name",
                          FeatureParamTypeAlias = "Feature ParamType",
                          RelationshipAlias     = "Relationship";
    }

    /// <summary>
    /// Links a class name shown in ArcGIS to the ArcGIS geometry type it is stored as and the feed
    /// geometry type it selects.
    /// </summary>
    sealed class ClassDefinition {
      public ClassDefinition(string name, esriGeometryType geometryType, GeoRssGeometryType georssGeometryType) {
        Name                = name;
        EsriGeometryType    = geometryType;
        FeedGeometryType    = georssGeometryType;
      }
      public string Name {get;private set;}
      public esriGeometryType EsriGeometryType {get;private set;}
      public GeoRssGeometryType FeedGeometryType {get;private set;}
    }

    /// <summary>
    /// Box and Polygons are both polygons in ArcGIS but select different feed geometry types, so
    /// they stay separate classes.
    /// </summary>
    static readonly ClassDefinition[] classes = new[] {
      new ClassDefinition("Points",     esriGeometryType.esriGeometryPoint,      GeoRssGeometryType.Point),
      new ClassDefinition("Lines",      esriGeometryType.esriGeometryPolyline,   GeoRssGeometryType.Line),
      new ClassDefinition("Polygons",   esriGeometryType.esriGeometryPolygon,    GeoRssGeometryType.Polygon),
      new ClassDefinition("Box",        esriGeometryType.esriGeometryPolygon,    GeoRssGeometryType.Box),
    };                        
    /// <summary>
    /// localFile holds only the file name, fullPath is the file actually read, and localName,
    /// without directory or extension, is the feed cache key.
    /// </summary>
    readonly string pathName, localFile, fullPath, localName;
    readonly List<ClassDefinition> activeClasses = new List<ClassDefinition>(
      );

    /// <summary>
    /// For example, pathName "data" and localFile "feeds/news.xml" give localFile "news.xml",
    /// fullPath "data/news.xml" and localName "news".
    /// </summary>
    public GeoRssDataset(string pathName, string localFile) {
      if (pathName == null)
        throw new ArgumentNullException("pathName");
      if (localFile == null)
        throw new ArgumentNullException("localFile");
      this.pathName   = pathName;
      this.localFile  = Path.GetFileName(localFile);
      this.fullPath   = Path.Combine(pathName, this.localFile);
      this.localName  = Path.GetFileNameWithoutExtension(localFile);
      // Reading Feed here may load the file. Classes are added in table order, so a feed holding
      // only points and boxes gives Points index 0 and Box index 1. With no feed, the list stays
      // empty and ClassCount is 0.
      var feed = Feed;
      if (feed != null)
        foreach (var cls in classes)
          if (feed.Geometries.Any(_=>_.GeometryType==cls.FeedGeometryType))
            activeClasses.Add(cls);
    }

    /// <summary>
    /// Reads the file only when the cache has no entry or a null entry under localName, then stores
    /// the result. Datasets whose files share that key share one cached feed.
    /// </summary>
    GeoRssFeed Feed {
      get {
        GeoRssFeed feed;
        if (!GeoRssFeed.ActiveFeeds.TryGetValue(localName, out feed) || feed == null)
          GeoRssFeed.ActiveFeeds[localName] = feed = GeoRssFeed.Read(fullPath);
        return feed;
      }
    }


    /// <summary>
    /// String fields default to 64 characters and allow nulls.
    /// </summary>
    static IField CreateStrField(string name, string alias, int length=64) {
      return new FieldClass {
        Name=name,
        AliasName=alias,
        Type=esriFieldType.esriFieldTypeString,
        Length=length,
        IsNullable = true,
      };
    }
    static IField CreateDateField(string name, string alias) {
      return new FieldClass {
        Name = name,
        AliasName = alias,
        Type = esriFieldType.esriFieldTypeDate,
        IsNullable = true,
      };
    }
    #region IPlugInDatasetInfo Members

    /// <summary>
    /// Returns an empty envelope when there is no feed; otherwise converts the feed's extent into
    /// its ArcGIS geometry.
    /// </summary>
    public IEnvelope Bounds {
      get {
        return Feed==null ? new EnvelopeClass() : (IEnvelope)((XtGeometry)Feed.Extent).Bridge.Geometry;
      }
    }

    public int ClassCount {
      get {
        return activeClasses.Count;
      }
    }

    /// <summary>
    /// An id of -1 and a null envelope are what FetchByID and FetchByEnvelope replace with their
    /// own filter. A fieldMap that is not an Array reaches the cursor as null.
    /// </summary>
    public IPlugInCursorHelper FetchAll(int classIndex, string whereClause, object fieldMap) {
      return new GeoRssCursor(Feed, get_Fields(classIndex), -1, fieldMap as Array, null, activeClasses[classIndex].FeedGeometryType);
    }

    public IPlugInCursorHelper FetchByEnvelope(int classIndex, IEnvelope env, bool strictSearch, string whereClause, object fieldMap) {
      return new GeoRssCursor(Feed, get_Fields(classIndex), -1, fieldMap as Array, env, activeClasses[classIndex].FeedGeometryType);
    }

    public IPlugInCursorHelper FetchByID(int classIndex, int id, object fieldMap) {
      return new GeoRssCursor(Feed, get_Fields(classIndex), id, fieldMap as Array, null, activeClasses[classIndex].FeedGeometryType);
    }

    /// <summary>
    /// The match is ordinal and case-sensitive. A null or empty name, or a name with no match,
    /// returns -1.
    /// </summary>
    public int get_ClassIndex(string name) {
      for (int i=0; !string.IsNullOrEmpty(name) && i<activeClasses.Count; i++) {
        if (string.Equals(name, activeClasses[i].Name))
          return i;
      }
      return -1;
    }

    public string get_ClassName(int index) {
      if (index<0 || index>=activeClasses.Count)
        throw new ArgumentOutOfRangeException("index");
      return activeClasses[index].Name;
    }

    /// <summary>
    /// Builds a new field set on every call: the required fields, then eight attribute fields, then
    /// the shape field's geometry definition set for the class.
    /// </summary>
    public IFields get_Fields(int classIndex) {
      IFields flds = new FeatureClassDescriptionClass().RequiredFields;
      IFieldsEdit fe = (IFieldsEdit)flds;
      fe.AddField(CreateStrField(FeedFieldNames.IdFieldName, FieldAliases.IdAlias, 64));
      fe.AddField(CreateStrField(FeedFieldNames.TitleFieldName, FieldAliases.TitleAlias, 64));
      fe.AddField(CreateDateField(FeedFieldNames.PubDateFieldName, FieldAliases.PublicationDateAlias));
      fe.AddField(CreateDateField(FeedFieldNames.UpdTimeFieldName, FieldAliases.UpdatedTimeAlias));
      fe.AddField(CreateStrField(FeedFieldNames.UrlFieldName, FieldAliases.UrlAlias, 64));
      fe.AddField(CreateStrField(FeedFieldNames.CategoriesFieldName, FieldAliases.CategoriesAlias, 64));
      fe.AddField(new FieldClass() { Name = FeedFieldNames.ElevFieldName,  AliasName = FieldAliases.ElevationAlias, Type = esriFieldType.esriFieldTypeDouble });
      fe.AddField(new FieldClass() { Name = FeedFieldNames.FloorFieldName, AliasName = FieldAliases.FloorAlias, Type = esriFieldType.esriFieldTypeInteger });
      // Finds the shape field by the name ShapeFieldName returns and sets its geometry type to the
      // class's ArcGIS type.
      var shp = flds.get_Field(flds.FindField(ShapeFieldName));
      var fe2 = (IFieldEdit)shp;
      var g = (IGeometryDefEdit)fe2.GeometryDef;
      g.GeometryType = activeClasses[classIndex].EsriGeometryType;
      if (Feed != null) {
        g.SpatialReference = (ISpatialReference)Feed.SpatialReference.OriginalObject;
        // Z values are enabled only when the feed's coordinate system has three dimensions.
        g.HasZ = Feed.CoordinateSystem.Dimension==3;
      }
      return flds;
    }

    /// <summary>
    /// Fixed positions that match the required fields at the start of every get_Fields result,
    /// ahead of the appended attributes.
    /// </summary>
    public int get_OIDFieldIndex(int classIndex) {
      return 0;
    }

    public int get_ShapeFieldIndex(int classIndex) {
      return 1;
    }

    #endregion

    #region IPlugInDatasetHelper Members

    /// <summary>
    /// Reported as a feature dataset because one file can hold several feature classes.
    /// </summary>
    public esriDatasetType DatasetType {
      get {
        return esriDatasetType.esriDTFeatureDataset;
      }
    }

    public esriGeometryType GeometryType {
      get {
        // Uses the first active class, or the null geometry type when the feed gave no classes.
        return activeClasses.Any() ? activeClasses.First().EsriGeometryType : esriGeometryType.esriGeometryNull;
      }
    }

    /// <summary>
    /// The file name including its extension, unlike the cache key.
    /// </summary>
    public string LocalDatasetName {
      get {
        return localFile;
      }
    }

    public string ShapeFieldName {
      get {
        return "Shape";
      }
    }

    #endregion

    #region IPlugInFileOperations Members

    public bool CanCopy() {
      return true;
    }

    public bool CanDelete() {
      return true;
    }

    public bool CanRename() {
      return false;
    }

    public void Copy(string copyName, IWorkspace copyWorkspace) {
    }

    public void Delete() {
    }

    public string Rename(string Name) {
      return Name;
    }

    #endregion

  }
}
