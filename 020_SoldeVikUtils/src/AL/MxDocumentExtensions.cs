using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.ExceptionServices;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;

namespace SoldeVik.Utils.AL {
  public static class MxDocumentExtensions {
    /// <summary>
    /// Remove a dataset from all maps within the given document.
    /// </summary>
    /// <param name="document"></param>
    /// <param name="dataset"></param>
    public static void RemoveDataset(this IMxDocument document, IDataset dataset) {
      if (document == null)
        throw new ArgumentNullException("document");
      if (dataset == null)
        throw new ArgumentNullException("dataset");

      IWorkspace workspace = dataset as IWorkspace;
      if (workspace != null)
        document.RemoveWorkspace(dataset as IWorkspace);
      else if (dataset is IFeatureDataset)
        document.RemoveFeatureDataset(dataset as IFeatureDataset);
      else if (dataset is IFeatureLayer) {
        IFeatureLayer featureLayer = dataset as IFeatureLayer;
        if (LayerChecker.IsFeatureLayerValid(featureLayer, true))
          document.RemoveFeatureClass(featureLayer.FeatureClass);
      } else if (dataset is IFeatureClass)
        document.RemoveFeatureClass(dataset as IFeatureClass);
      else if (dataset is IStandaloneTable) {
        IStandaloneTable standaloneTable = dataset as IStandaloneTable;
        if (TableChecker.IsTableValid(standaloneTable, true))
          if (standaloneTable.Table != null)
            document.RemoveTable(standaloneTable.Table);
      } else if (dataset is IRasterDataset)
        document.RemoveRasterDataset(dataset as IRasterDataset);
      else if (dataset is ITable)
        document.RemoveTable(dataset as ESRI.ArcGIS.Geodatabase.ITable);
      else if ((dataset != null) && (dataset.Type == esriDatasetType.esriDTTin))
        document.RemoveTinDataset(dataset);

      document.ActiveView.Refresh();
      document.UpdateContents();
      document.ActiveView.ContentsChanged();
    }

    /// <summary>
    /// This method removes all feature layers contained
    /// within the given workspace from all maps within
    /// the given document.
    /// </summary>
    /// <param name="document"></param>
    /// <param name="workspace"></param>
    public static void RemoveWorkspace(this IMxDocument document, IWorkspace workspace) {
      if (document == null)
        throw new ArgumentNullException("document");
      if (workspace == null)
        throw new ArgumentNullException("workspace");

      // Remove the given workspace from all data-frames.
      var maps = document.Maps;
      UID featureLayerUID = new UIDClass() { Value = typeof(IFeatureLayer).GUID.ToString("B") };
      for (int mapIndex = 0; mapIndex < maps.Count; mapIndex++) {
        var map = maps[mapIndex];
        foreach (var layer in map.GetLayers(featureLayerUID, true, layer => { return LayerChecker.IsLayerValid(layer, true); }).OfType<IFeatureLayer>()) {
          if (layer.FeatureClass != null) {
            IDataset featureClassDataset = layer.FeatureClass as IDataset;
            if (WorkspaceExtensions.Equals(workspace, featureClassDataset.Workspace))
              map.DeleteLayer(layer);
          }
        }

        IStandaloneTableCollection standAloneTableCollection = map as IStandaloneTableCollection;
        if (standAloneTableCollection != null) {
          for (int i = standAloneTableCollection.StandaloneTableCount - 1; i >= 0; i--) {
            IStandaloneTable standAloneTable = standAloneTableCollection.StandaloneTable[i];
            if (TableChecker.IsTableValid(standAloneTable, true)) {
              if (standAloneTable.Table != null) {
                IDataset datasetTable = standAloneTable.Table as IDataset;
                if (WorkspaceExtensions.Equals(workspace, datasetTable.Workspace))
                  standAloneTableCollection.RemoveStandaloneTable(standAloneTable);
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// This method removes all feature layers contained
    /// within the given feature dataset from all maps
    /// within the given document
    /// </summary>
    /// <param name="document"></param>
    /// <param name="featureDataset"></param>
    public static void RemoveFeatureDataset(this IMxDocument document, IFeatureDataset featureDataset) {
      if (document == null)
        throw new ArgumentNullException("document");
      if (featureDataset == null)
        throw new ArgumentNullException("featureDataset");

      IWorkspace workspace = featureDataset.Workspace;
      var maps = document.Maps;
      UID featureLayerUID = new UIDClass() { Value = typeof(IFeatureLayer).GUID.ToString("B") };
      for (int mapIndex = 0; mapIndex < maps.Count; ++mapIndex) {
        var map = maps[mapIndex];
        foreach (var layer in map.GetLayers(featureLayerUID, true, layer => { return LayerChecker.IsLayerValid(layer, true); }).OfType<IFeatureLayer>()) {
          IFeatureClass featureClass = layer.FeatureClass;
          if (featureClass != null) {
            IDataset featureClassDataset = featureClass as IDataset;
            if (featureClass.FeatureDataset != null) {
              if (WorkspaceExtensions.Equals(workspace, featureClassDataset.Workspace)) {
                if (featureDataset.Name == featureClass.FeatureDataset.Name)
                  map.DeleteLayer(layer);
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// This method removes all feature layers referencing
    /// the given feature class from all maps within the
    /// given document.
    /// </summary>
    /// <param name="document"></param>
    /// <param name="featureClass"></param>
    public static void RemoveFeatureClass(this IMxDocument document, IFeatureClass featureClass) {
      if (document == null)
        throw new ArgumentNullException("document");
      if (featureClass == null)
        throw new ArgumentNullException("featureClass");

      IDataset dataset = featureClass as IDataset;
      IWorkspace workspace = dataset.Workspace;

      // Remove the given feature class from all data-frames.
      var maps = document.Maps;
      UID featureLayerUID = new UIDClass() { Value = typeof(IFeatureLayer).GUID.ToString("B") };
      for (int mapIndex = 0; mapIndex < maps.Count; ++mapIndex) {
        var map = maps[mapIndex];
        foreach (var layer in map.GetLayers(featureLayerUID, true, layer => { return LayerChecker.IsLayerValid(layer, true); }).OfType<IFeatureLayer>()) {
          IFeatureClass layerFeatureClass = layer.FeatureClass;
          if (layerFeatureClass != null) {
            IDataset layerDataset = layerFeatureClass as IDataset;
            if (WorkspaceExtensions.Equals(workspace, layerDataset.Workspace)) {
              if (layerDataset.Name == dataset.Name) {
                if (featureClass.FeatureDataset != null) {
                  if (layerFeatureClass.FeatureDataset != null) {
                    if (featureClass.FeatureDataset.Name == layerFeatureClass.FeatureDataset.Name)
                      map.DeleteLayer(layer);
                  } else
                    map.DeleteLayer(layer);
                } else
                  map.DeleteLayer(layer);
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// This method removes the given table from 
    /// all maps within the given document.
    /// </summary>
    /// <param name="document"></param>
    /// <param name="table"></param>
    public static void RemoveTable(this IMxDocument document, ITable table) {
      if (document == null)
        throw new ArgumentNullException("document");
      if (table == null)
        throw new ArgumentNullException("table");

      var maps = document.Maps;
      IDataset dataset = table as IDataset;
      IWorkspace workspace = dataset.Workspace;
      for (int i = 0; i < maps.Count; ++i) {
        var map = maps[i] as IStandaloneTableCollection;
        if (map == null)
          continue;
        for (int z = map.StandaloneTableCount - 1; z >= 0; z--) {
          var standaloneTable = map.StandaloneTable[z];
          if (TableChecker.IsTableValid(standaloneTable, true)) {
            ITable standAloneTable = standaloneTable.Table;
            if (table != null) {
              IDataset standAloneTableDataset = standAloneTable as IDataset;
              if (WorkspaceExtensions.Equals(workspace, standAloneTableDataset.Workspace)) {
                if (dataset.Name == standAloneTableDataset.Name)
                  map.RemoveStandaloneTable(standaloneTable);
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// This method removes all references to the given
    /// raster dataset from the document layers.
    /// </summary>
    /// <param name="document"></param>
    /// <param name="rasterDataset"></param>
    public static void RemoveRasterDataset(this IMxDocument document, IRasterDataset rasterDataset) {
      if (document == null)
        throw new ArgumentNullException("document");
      if (rasterDataset == null)
        throw new ArgumentNullException("rasterDataset");

      IDataset dataset = rasterDataset as IDataset;
      IWorkspace workspace = dataset.Workspace;
      var maps = document.Maps;
      UID rasterLayerUID = new UIDClass() { Value = typeof(IRasterLayer).GUID.ToString("B") };
      for (int mapIndex = 0; mapIndex < maps.Count; ++mapIndex) {
        var map = maps[mapIndex];
        foreach (IRasterLayer layer in map.GetLayers(rasterLayerUID, true, layer => { return LayerChecker.IsLayerValid(layer, true); }).OfType<IRasterLayer>()) {
          IRasterDataset layerRasterDataset = (layer as IDataLayer).DataSourceName.Open() as IRasterDataset;
          if (layerRasterDataset != null) {
            IDataset layerRasterDataset1 = layerRasterDataset as IDataset;
            if (WorkspaceExtensions.Equals(workspace, layerRasterDataset1.Workspace)) {
              if (layerRasterDataset1.Name == dataset.Name)
                map.DeleteLayer(layer);
            }
          }
        }
      }
    }

    /// <summary>
    /// This method removes all the references to
    /// a terrain data set from its layers.
    /// </summary>
    /// <param name="document"></param>
    /// <param name="tinDataset"></param>
    public static void RemoveTinDataset(this IMxDocument document, IDataset tinDataset) {
      if (document == null)
        throw new ArgumentNullException("document");
      if (tinDataset == null)
        throw new ArgumentNullException("tinDataset");
      if (tinDataset.Type != esriDatasetType.esriDTTin)
        throw new ArgumentException("tinDataset must be of type esriDTTin.", "tinDataset");

      IWorkspace workspace = tinDataset.Workspace;
      var maps = document.Maps;
      UID gUID = new UIDClass() { Value = typeof(ITinLayer).GUID.ToString("B") };
      for (int mapIndex = 0; mapIndex < maps.Count; ++mapIndex) {
        var map = maps[mapIndex];
        foreach (var layer in map.GetLayers(gUID, true, layer => { return LayerChecker.IsLayerValid(layer, true); }).OfType<ITinLayer>()) {
          var layerDataset = layer.Dataset as IDataset;
          if (layerDataset != null) {
            if (WorkspaceExtensions.Equals(workspace, layerDataset.Workspace)) {
              if (layerDataset.Name == tinDataset.Name)
                map.DeleteLayer(layer);
            }
          }
        }
      }
    }

    /// <summary>
    /// Get the active content views.
    /// </summary>
    /// <param name="document"></param>
    /// <returns></returns>
    public static IEnumerable<IContentsView> GetContentsViews(this IMxDocument document) {
      if (document == null)
        throw new ArgumentNullException("document");

      for (int i = 0; i < document.ContentsViewCount; ++i)
        yield return document.get_ContentsView(i);
    }

    /// <summary>
    /// Get the selected item.
    /// </summary>
    /// <typeparam name="TObject"></typeparam>
    /// <param name="contentsView"></param>
    /// <returns></returns>
    [HandleProcessCorruptedStateExceptions]
    public static TObject GetSelectedObject<TObject>(this IContentsView contentsView) where TObject : class {
      if (contentsView == null)
        throw new ArgumentNullException("contentsView");

      try {
        return contentsView.SelectedItem as TObject;
      } catch {
        return default(TObject);
      }
    }

    /// <summary>
    /// Get zero or more selected items.
    /// </summary>
    /// <typeparam name="TObject"></typeparam>
    /// <param name="contentsView"></param>
    /// <returns></returns>
    [HandleProcessCorruptedStateExceptions]
    public static IEnumerable<TObject> GetSelectedObjects<TObject>(this IContentsView contentsView) where TObject : class {
      if (contentsView == null)
        throw new ArgumentNullException("contentsView");

      object selectedItem;
      try {
        selectedItem = contentsView.SelectedItem;
      } catch {
        selectedItem = null;
      }
      return GetObjects<TObject>(selectedItem);
    }

    /// <summary>
    /// Get the selected items.
    /// </summary>
    /// <param name="contentsViewSelection"></param>
    /// <returns></returns>
    [HandleProcessCorruptedStateExceptions]
    public static ISet GetSelectedObjects(this IContentsViewSelection contentsViewSelection) {
      if (contentsViewSelection == null)
        throw new ArgumentNullException("contentsViewSelection");

      try {
        return contentsViewSelection.SelectedItems;
      } catch {
        return null;
      }
    }

    /// <summary>
    /// Get the selected item.
    /// </summary>
    /// <typeparam name="TObject"></typeparam>
    /// <param name="document"></param>
    /// <returns></returns>
    [HandleProcessCorruptedStateExceptions]
    public static TObject GetSelectedObject<TObject>(this IMxDocument document) where TObject : class {
      if (document == null)
        throw new ArgumentNullException("document");

      // Try for a single selected object.
      try {
        return document.SelectedItem as TObject;
      } catch {
        return default(TObject);
      }
    }

    /// <summary>
    /// Get zero or more selected items.
    /// </summary>
    /// <typeparam name="TObject"></typeparam>
    /// <param name="document"></param>
    /// <returns></returns>
    [HandleProcessCorruptedStateExceptions]
    public static IEnumerable<TObject> GetSelectedObjects<TObject>(this IMxDocument document) where TObject : class {
      if (document == null)
        throw new ArgumentNullException("document");

      // Try for any selected objects.
      object selectedItem;
      try {
        selectedItem = document.SelectedItem;
      } catch {
        selectedItem = null;
      }
      return GetObjects<TObject>(selectedItem);
    }

    /// <summary>
    /// Get the selected AttributeTable from tables or from the TOC.
    /// </summary>
    /// <param name="mxDocument"></param>
    /// <returns></returns>
    public static IAttributeTable GetSelectedAttributeTable(this IMxDocument mxDocument) {
      if (mxDocument == null) return null;

      var selectedObject = mxDocument.GetSelectedObject<IAttributeTable>();

      IAttributeTable attributeTable = selectedObject;
      if (attributeTable != null) {
        var layer = attributeTable as ILayer;
        if (layer != null) {
          if (LayerChecker.IsLayerValid(layer, true)) {
            if (TableUtils.GetTable(attributeTable) != null)
              return attributeTable;
          }
        }

        var standaloneTable = attributeTable as IStandaloneTable;
        if (standaloneTable != null) {
          if (TableChecker.IsTableValid(standaloneTable, true)) {
            if (TableUtils.GetTable(attributeTable) != null)
              return attributeTable;
          }
        }
      }

      return null;
    }


    /// <summary>
    /// Get the selected layer.
    /// </summary>
    /// <param name="document"></param>
    /// <returns></returns>
    [HandleProcessCorruptedStateExceptions]
    public static ILayer GetSelectedLayer(this IMxDocument document) {
      if (document == null)
        throw new ArgumentNullException("document");

      // Try for a selected object.
      try {
        return document.SelectedLayer;
      } catch {
        return null;
      }
    }

    #region Private methods

    // Utility method for filtering selected object(s).
    private static IEnumerable<TObject> GetObjects<TObject>(object instance) where TObject : class {
      // Try for a single object.
      var item = instance as TObject;
      if (item != null) {
        return new TObject[] { item };
      }

      // Try for a set or a non-empty array.
      ISet itemSet = instance as ISet;
      if (itemSet != null) {
        return itemSet.AsEnumerable().OfType<TObject>();
      }
      IArray itemArray = instance as IArray;
      if (itemArray != null && itemArray.Count > 0) {
        return itemArray.AsEnumerable().OfType<TObject>();
      }

      // Try for a .NET enumerable.
      Array itemEnumerable = instance as Array;
      if (itemEnumerable != null && itemEnumerable.Length > 0) {
        return itemEnumerable.OfType<TObject>();
      }

      return Enumerable.Empty<TObject>();
    }

    #endregion

    /// <summary>
    /// Determines whether the document has been modified since it was last saved.
    /// </summary>
    /// <param name="document">The document.</param>
    /// <returns>true, if the document has been modified since it was last saved; 
    /// otherwise, false.</returns>
    public static bool IsDirty(this IDocument document) {
      if (document == null)
        throw new ArgumentNullException("document");

      // Use the IPersistFile interface to check for modifications.
      var persistFile = document as System.Runtime.InteropServices.ComTypes.IPersistFile;
      if (!(document is System.Runtime.InteropServices.ComTypes.IPersistFile))
        throw new InvalidOperationException("Document does not implement IPersistFile interface; unable to determine modified state.");

      return persistFile.IsDirty() == 0;
    }
  }
}
