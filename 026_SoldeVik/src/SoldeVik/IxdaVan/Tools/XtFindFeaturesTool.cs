/*
 * Serves the Find Features tool as static helpers. They check input values against the target
 * workspace, report which spatial and attribute operators fit the chosen layers and fields, and
 * build SQL expression objects from table-of-contents items. Each helper unwraps an IXtLayer to
 * its underlying IFeatureLayer and rejects anything else. CreateOutput is the end of the path: it
 * either copies the found object IDs into a new feature class or applies them to the layer's
 * selection, then refreshes the ArcMap views and marks the document dirty.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Tools.FindExistingLocations;

namespace SoldeVik.IxdaVan.Tools
{
  /// <summary>
  /// The constructor only passes the display caption to the base tool, and every other member is
  /// static, so callers use them without an instance.
  /// </summary>
  public sealed class XtFindFeaturesTool : XtBaseSimpleTool
  {
    private const string ShpExtension = ".shp";

    public XtFindFeaturesTool()
        : base(@"Find Features (BETA)")
    { }

    /// <summary>
    /// Appends .shp only when XtGpUtilities.IsShapePath accepts the path and the extension is
    /// missing in any letter case. For example, a shape path ending in roads becomes roads.shp,
    /// while roads.SHP and non-shape paths come back unchanged.
    /// </summary>
    public static string CorrectOutputFeatureClassPath(string path)
    {
      if (path == null) throw new ArgumentNullException(global::IxdaVan.StringLookup.Decrypt("", 58041));
      if (!XtGpUtilities.IsShapePath(path) || path.EndsWith(ShpExtension, StringComparison.OrdinalIgnoreCase))
      {
        return path;
      }

      return path + ShpExtension;
    }

    /// <summary>
    /// Asks the underlying IWorkspace for its where-clause length limit and falls back to 30000
    /// when TryGetGetMaxWhereClauseLength reports failure; a wrapper whose bridge holds no
    /// IWorkspace throws.
    /// </summary>
    public static int GetMaxWhereClauseLength(IXtWorkspace workspace)
    {
      if (workspace == null)
        throw new ArgumentNullException("workspace");

      var ws  = workspace.Bridge.Workspace as IWorkspace;
      if (ws == null)
        throw new ArgumentException("Argument is of unsupported type.", "workspace");

      int result;
      return ws.TryGetGetMaxWhereClauseLength(out result) ? result : 30000;
    }

    /// <summary>
    /// The only false result is a string value longer than 255 characters in a shapefile workspace.
    /// Every other field type and workspace passes, while a null or empty value throws instead of
    /// returning false.
    /// </summary>
    public static bool IsFieldValueOk(IXtWorkspace workspace, XtFieldType fieldType, string fieldValue)
    {
      if (workspace == null)
        throw new ArgumentNullException("workspace");

      if (string.IsNullOrEmpty(fieldValue))
        throw new ArgumentException("Value must not be empty.", "workspace");

      var ws = workspace.Bridge.Workspace as IWorkspace;
      if (ws == null)
        throw new ArgumentException("Argument is of unsupported type.", "workspace");

      if (ws.IsShapefileWorkspace())
      {
        if (fieldType == XtFieldType.String)
        {
          if (fieldValue.Length > 255) return false;
        }
      }

      return true;
    }

    /// <summary>
    /// Only the left item is required; a right item that is null or not a feature layer reaches
    /// SqlOperatorLookup as a null feature class.
    /// </summary>
    public static System.Collections.Generic.IEnumerable<XtSqlSpatialOperator> GetSupportedSpatialOperators(IXtTocItem leftTocItem, IXtTocItem rightTocItem)
    {
      if (leftTocItem == null) throw new ArgumentNullException(global::IxdaVan.StringLookup.Decrypt("", 59734));

      var leftAsXtLayer = leftTocItem as IXtLayer;
      var left = leftAsXtLayer == null ? null : (leftAsXtLayer.OriginalObject as IFeatureLayer);
      if (left == null) throw new ArgumentException(@"Expected a XtFeatureLayer (or wrapped IFeatureLayer).", global::IxdaVan.StringLookup.Decrypt("", 59734));
      var rightAsXtLayer = rightTocItem as IXtLayer;
      var right = rightAsXtLayer == null ? null : (rightAsXtLayer.OriginalObject as IFeatureLayer);
      var leftDisplayTable = left as IDisplayTable;
      var leftDataTable = leftDisplayTable == null ? null : leftDisplayTable.DisplayTable;
      var leftFeatureClass = leftDataTable as IFeatureClass;
      var rightDisplayTable = right as IDisplayTable;
      var rightDataTable = rightDisplayTable == null ? null : rightDisplayTable.DisplayTable;
      var rightFeatureClass = rightDataTable as IFeatureClass;

      return global::IxdaVan.SqlOperatorLookup.SupportedSpatialOperators(leftFeatureClass, rightFeatureClass);
    }

    /// <summary>
    /// A null left layer yields an empty sequence instead of throwing; otherwise its geometry type
    /// is converted to the Esri enum for the lookup and each result is converted back.
    /// </summary>
    public static System.Collections.Generic.IEnumerable<XtGeometryType> GetSupportedRightGeometryTypes(XtFeatureLayer leftFeatureLayer, XtSqlSpatialOperator spatialOperator)
    {
      return leftFeatureLayer == null
        ? Enumerable.Empty<XtGeometryType>()
        : global::IxdaVan.SqlOperatorLookup.SupportedRightGeometryTypes(leftFeatureLayer.GeometryType.ToEsriGeometryType(), spatialOperator).Select(gt => gt.ToXtGeometryType());
    }

    /// <summary>
    /// The layer only has to wrap a feature layer that has a feature class. The operators come from
    /// filtering every XtSqlAttributeOperator value by the field's type, so the layer itself does
    /// not change which are returned. Null arguments or a missing feature class give an empty
    /// sequence.
    /// </summary>
    public static System.Collections.Generic.IEnumerable<XtSqlAttributeOperator> GetSupportedAttributeRelations(IXtLayer layer, IXtField field)
    {
      if ((layer == null) || (field == null)) { return Enumerable.Empty<XtSqlAttributeOperator>(); }
      var featureLayer = layer.OriginalObject as IFeatureLayer;
      var featureClass = featureLayer == null ? null : featureLayer.FeatureClass;
      if (featureClass == null) { return Enumerable.Empty<XtSqlAttributeOperator>(); }

      return global::IxdaVan.SqlOperatorLookup.FilterOperatorsByFieldType(Enum.GetValues(typeof(XtSqlAttributeOperator)).OfType<XtSqlAttributeOperator>(), field.Type.ToEsriFieldType());
    }

    public static void CreateOutput(System.Collections.Generic.IEnumerable<int> ids, IXtTocItem tocItem, XtFindFeaturesOutputType outputOption, string selectionLayerName, string featureClassPath)
    {
      if (tocItem == null) throw new ArgumentNullException(global::IxdaVan.StringLookup.Decrypt("", 60581));
      var asXtLayer = tocItem as IXtLayer;
      var featureLayer = asXtLayer == null ? null : (asXtLayer.OriginalObject as IFeatureLayer);
      if (featureLayer == null) throw new ArgumentException(@"Expected a XtFeatureLayer (or wrapped IFeatureLayer).", global::IxdaVan.StringLookup.Decrypt("", 60581));
      // Materialised once, so the empty check and both output paths see the same IDs.
      var idsArray = ids.ToArray();

      // A group selection layer is made only when something was found. This option also falls
      // through to SelectFeatures below with a null combination method, because
      // getSelectionCombinationMethod sends it to its default case.
      if ((outputOption == XtFindFeaturesOutputType.CreateGroupSelectionLayer) && idsArray.Any())
      {
        featureLayer.CreateSelectionLayer(idsArray, selectionLayerName);
      }

      // Copying to a new feature class leaves the layer's selection untouched; every other option
      // goes to SelectFeatures.
      if (outputOption == XtFindFeaturesOutputType.CreateFeatureClass)
      {
        CreateFeatureClass(featureLayer, featureClassPath, idsArray);
      }
      else
      {
        featureLayer.SelectFeatures(idsArray, getSelectionCombinationMethod(outputOption));
      }

      // Both views are refreshed so the new selection or added layer shows, and then the document
      // is marked dirty; a document that is not an IMxDocument or IDocumentDirty skips those
      // steps.
      var doc = ArcGisUtils.ArcMapDocument;
      var tmp = doc as IMxDocument;
      if (tmp != null)
      {
        var cont = tmp.CurrentContentsView;
        if (cont != null)
          cont.Refresh(null);
      }
      if (tmp != null)
      {
        var act = tmp.ActivatedView;
        if (act != null)
          act.Refresh();
      }
      var dirty = doc as IDocumentDirty;
      if (dirty == null) return;
      dirty.SetDirty();
    }

    /// <summary>
    /// Builds the output schema from the layer's fields and creates an annotation class or a plain
    /// feature class at the parsed path. It then copies the features with the given IDs through an
    /// insert cursor and adds the result to the map. The COM helper and both cursors are released
    /// in the finally block whether or not copying succeeds.
    /// </summary>
    private static void CreateFeatureClass(IFeatureLayer featureLayer, string featureClassPath, System.Collections.Generic.IEnumerable<int> ids)
    {
      if (featureLayer == null) throw new ArgumentNullException(global::IxdaVan.StringLookup.Decrypt("", 63222));
      if (String.IsNullOrWhiteSpace(featureClassPath)) throw new ArgumentException("Value must be a valid path.", "featureClassPath");

      var idsArray = ids.ToArray();

      IGeoDatabaseBridge2 featuresHelper = null;
      IFeatureCursor oldCursor = null;
      IFeatureCursor newCursor = null;

      try
      {
        featuresHelper = new GeoDatabaseHelperClass();

        IFeatureClass oldFeatureClass = null;
        // The IDisplayTable.DisplayTable is used for every kind of layer.
        var displayTable = featureLayer as IDisplayTable;
        if (displayTable != null)
        {
          oldFeatureClass = displayTable.DisplayTable as IFeatureClass;
        }

        var oldTable = oldFeatureClass as ITable;
        var oldFields = oldTable == null ? null : oldTable.Fields;

        string fcname;
        IWorkspace workspace;
        IFeatureDataset featureDataset;
        // Splits the path into the new class name, the workspace that will hold it and an optional
        // feature dataset; the workspace type then decides how fields are cloned.
        XtGpUtilities.ParseTableOrFeatureClassPath(featureClassPath, out fcname, out workspace, out featureDataset, null);
        var outputTableType = ((IDataset)workspace).DetectGxTableType();

        var desiredType = esriGeometryType.esriGeometryNull;
        // CloneFields fills fieldIndexMap and UpdateFieldMapping later rewrites it. During
        // copying, an entry's position is the output field index and its value is the source field
        // index; a negative value means the field has no source.
        System.Collections.Generic.IList<int> fieldIndexMap = new System.Collections.Generic.List<int>(oldFields.FieldCount);
        var newFields = oldFields.CloneFields(outputTableType, desiredType, fieldIndexMap);

        // Strip qualifiers
        var oldDataset = oldFeatureClass as IDataset;
        // Qualifiers are stripped with the source workspace's SQL syntax, which is null when the
        // source class has no dataset or workspace.
        var workspaceSql = oldDataset == null || oldDataset.Workspace == null
          ? null : oldDataset.Workspace as ISQLSyntax;
        newFields = newFields.GetUnqualifiedFields(workspaceSql);

        // Aliases come from the layer's field settings, and CorrectFields then adjusts the field
        // set for the target workspace before any class is created.
        newFields.UpdateAliases(featureLayer as ILayerFields);
        DatasetUtils.CorrectFields(workspace, ref newFields);

        IAnnotationLayer resultLayer = null;

        var annoLayer = featureLayer as IAnnotationLayer;
        IFeatureClass resultFC;

        // Only file, personal and SDE geodatabases get an annotation class; an annotation layer
        // written to any other workspace becomes a plain feature class.
        if ((annoLayer != null) && (workspace.IsGdbWorkspace() || workspace.IsPersonalGdbWorkspace() || workspace.IsSdeWorkspace()))
        {
          resultLayer = FeatureClassUtils.CreateAnnotationLayer(annoLayer, fcname, workspace, featureDataset, null);
          resultFC = (resultLayer as IFeatureLayer).FeatureClass;
        }
        else
        {
          // The new class goes inside the feature dataset when the path names one, otherwise
          // directly in the workspace.
          object parent = featureDataset;
          if (parent == null) parent = workspace;

          var path = fcname;
          // The spatial reference is read from the layer as IGeoDataset; when the layer does not
          // expose that interface, null is passed on.
          var sr = featureLayer as IGeoDataset == null ? null : (featureLayer as IGeoDataset).SpatialReference;

          resultFC = FeatureClassUtils.CreateFeatureClass(
            parent, path, sr, oldFeatureClass.FeatureType, featureLayer.GetShapeType(), newFields, true);
        }

        // Update the fields we use to write the rows into our new feature class
        newFields.UpdateFieldMapping(resultFC.Fields, workspace as ISQLSyntax, ref fieldIndexMap);


        // Prepare the data rows
        if (idsArray.Any())
        {
          // The final true requests a recycling cursor, which reuses one feature object for every
          // row, so values must be cloned before they enter the buffer. Insert(true) buffers
          // writes, which makes the Flush after the loop necessary to commit the last rows.
          oldCursor = featuresHelper.GetFeatures(oldFeatureClass, ref idsArray, true);
          newCursor = resultFC.Insert(true);
          var csrFeature = oldCursor.NextFeature();

          // One buffer serves all rows; each mapped editable field is overwritten per row, so
          // those fields carry nothing over from the previous row.
          var buffer = resultFC.CreateFeatureBuffer();
          var fields = buffer.Fields;

          while (csrFeature != null)
          {
            // Iterate through each entry in the fieldMap adding the values into
            // the newBuffer where necessary.
            for (var idxField = 0; idxField < fieldIndexMap.Count; idxField++)
            {
              var idxNew = fieldIndexMap[idxField];
              if (idxNew < 0) continue;

              // Ignore read-only fields
              var newField = fields.get_Field(idxField);
              // Checked on the buffer's field at idxField, because that is the field being
              // written.
              if (!newField.Editable) continue;

              // Get the value
              var value = csrFeature.get_Value(idxNew);
              // Values that implement IClone, such as geometries, are copied. A DBNull headed for
              // a non-nullable field is written as null instead.
              var clone = value as IClone;

              // Clone the value so that we don't end up depleting the old
              // featureclass of its geometry :)
              if (clone != null) value = clone.Clone();

              // Copy the data in the buffer (allow NULLs, if they're permitted)
              buffer.set_Value(idxField, (!newField.IsNullable && Convert.IsDBNull(value)) ? null : value);

            }

            // If the feature is an annotation feature, copy the annotation as well
            if ((buffer as IAnnotationFeature != null) && (csrFeature as IAnnotationFeature != null))
            {
              // We need to clone the Elements, not the Features
              var currentElement = (csrFeature as IAnnotationFeature).Annotation;
              // When the element cannot be cloned, the source element itself is assigned.
              var cloneElement = (currentElement as IClone);
              var newElement = ((cloneElement == null) ? null : cloneElement.Clone() as IElement) ?? currentElement;

              (buffer as IAnnotationFeature).Annotation = newElement;
            }

            // InsertFeature takes the buffer's current values, which is what lets the same buffer
            // be refilled for the next row.
            newCursor.InsertFeature(buffer);
            csrFeature = oldCursor.NextFeature();
          }

          newCursor.Flush();
        }

        // Shapefile output is the only case without a spatial index. An empty ID list still
        // produces a class that gets the index and is added to the map.
        if (!((IDataset)resultFC).IsShapefileDataset())
          resultFC.CreateSpatialIndex();

        // Annotation output is added as the layer created with it; plain output is added from its
        // feature class.
        if (resultLayer != null)
          ArcGisUtils.ArcMapDocument.AddLayerToTheMap(resultLayer as ILayer);
        else
          ArcGisUtils.ArcMapDocument.AddFeatureClassToTheMap(resultFC);
      }
      finally
      {
        // Released in the finally block so the COM objects are freed even when creation or copying
        // throws.
        if (featuresHelper != null)
          Marshal.ReleaseComObject(featuresHelper);

        if (oldCursor != null)
          Marshal.ReleaseComObject(oldCursor);

        if (newCursor != null)
          Marshal.ReleaseComObject(newCursor);
      }
    }

    /// <summary>
    /// Maps the four selection options to set operations on the existing selection.
    /// CreateGroupSelectionLayer, CreateFeatureClass and any other value return null, which leaves
    /// the choice to SelectFeatures.
    /// </summary>
    private static esriSetOperation? getSelectionCombinationMethod(XtFindFeaturesOutputType outputOption)
    {
      switch (outputOption)
      {
        case XtFindFeaturesOutputType.AddToSelection:
          return esriSetOperation.esriSetUnion;
        case XtFindFeaturesOutputType.SubtractFromSelection:
          return esriSetOperation.esriSetDifference;
        case XtFindFeaturesOutputType.SelectFromSelection:
          return esriSetOperation.esriSetIntersection;
        case XtFindFeaturesOutputType.DeselectFromSelection:
          return esriSetOperation.esriSetSymDifference;
        default:
          return null;
      }
    }


    /// <summary>
    /// A tocItem that is null or does not wrap a feature layer throws ArgumentException rather than
    /// ArgumentNullException, as in the other two Construct methods.
    /// </summary>
    public static XtSqlCompositeExpression ConstructSqlCompositeExpression(IXtTocItem tocItem, bool useSelection, XtSqlLogicalOperators operation)
    {
      var asXtLayer = tocItem as IXtLayer;
      var featureLayer = asXtLayer == null ? null : (asXtLayer.OriginalObject as IFeatureLayer);
      if (featureLayer == null) throw new ArgumentException(@"Expected a XtFeatureLayer (or wrapped IFeatureLayer).", global::IxdaVan.StringLookup.Decrypt("", 60581));
      return new XtSqlCompositeExpression(featureLayer, useSelection, operation);
    }

    public static XtSqlAttributeExpression ConstructSqlAttributeExpression(IXtTocItem tocItem, XtSqlAttributeOperator relation, XtSqlAttributeExpression.Parameters parameters)
    {
      var asXtLayer = tocItem as IXtLayer;
      var featureLayer = asXtLayer == null ? null : (asXtLayer.OriginalObject as IFeatureLayer);
      if (featureLayer == null) throw new ArgumentException(@"Expected a XtFeatureLayer (or wrapped IFeatureLayer).", global::IxdaVan.StringLookup.Decrypt("", 60581));
      return new XtSqlAttributeExpression(featureLayer, relation, parameters);
    }

    /// <summary>
    /// Unlike GetSupportedSpatialOperators, this method requires both sides to wrap feature layers.
    /// </summary>
    public static XtSqlSpatialExpression ConstructSqlSpatialExpression(IXtTocItem leftTocItem, IXtTocItem rightTocItem, XtSqlSpatialOperator relation, XtSqlSpatialExpression.Parameters parameters)
    {
      var leftAsXtLayer = leftTocItem as IXtLayer;
      var left = leftAsXtLayer == null ? null : (leftAsXtLayer.OriginalObject as IFeatureLayer);
      if (left == null) throw new ArgumentException(@"Expected a XtFeatureLayer (or wrapped IFeatureLayer).", global::IxdaVan.StringLookup.Decrypt("", 59734));
      var rightAsXtLayer = rightTocItem as IXtLayer;
      var right = rightAsXtLayer == null ? null : (rightAsXtLayer.OriginalObject as IFeatureLayer);
      if (right == null) throw new ArgumentException(@"Expected a XtFeatureLayer (or wrapped IFeatureLayer).", global::IxdaVan.StringLookup.Decrypt("", 60087));
      return new XtSqlSpatialExpression(left, relation, right, parameters);
    }
  }
}
