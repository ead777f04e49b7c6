/*
 * Records, per feature layer and object ID, the geometries produced by an edit, and applies them
 * as one ArcMap undoable operation. Callers fill it with Add and then call Do. For each object ID,
 * Do stores the largest polygon (by area) or the longest polyline on the existing feature, and
 * inserts every other geometry as a new feature that carries the old feature's editable
 * attributes. Each layer's changes go into their own edit operation on that layer's workspace, so
 * Undo and Redo step the workspace edit stack once per layer. Do, Undo and Redo all end by
 * refreshing the map and an open attribute table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.SystemUI;

namespace SoldeVik.IxdaVan.Tools.Interactive
{
    /// <summary>
    /// Implements IOperation, so the menu text and whether undo or redo is available come from the
    /// members below.
    /// </summary>
    public sealed class UpdateAndInsertGeometryOperation: IOperation
    {
        private readonly IMxDocument _mxDocument;
        private          string      _name;

        // Map of feature layers to the features that were mutated or inserted to.
        private Dictionary<IFeatureLayer, Dictionary<int, List<IGeometry>>> _layerToModifiedFeaturesMap = new Dictionary<IFeatureLayer, Dictionary<int, List<IGeometry>>>();

        // Map of feature layers to the collection of new feature OIDs that were inserted to. Used when we need to handle Undo/Redo operations.
        private Dictionary<IFeatureLayer, List<Int32>> _layerToNewFeatureOIDsMap = new Dictionary<IFeatureLayer, List<Int32> >();

        // Ctr.
        public UpdateAndInsertGeometryOperation( IMxDocument mxDocument, string operationName )
        {
            _mxDocument = mxDocument;
            _name       = operationName;
        }

        // Add an existing or new feature to the operation.
        public void Add( IFeatureLayer featureLayer, int oid, IGeometry geometry )
        {
            Dictionary<int, List<IGeometry>> features;

            // Geometries accumulate in call order, and a repeated object ID appends rather than
            // replaces: Add(L, 7, a) then Add(L, 7, b) gives L → {7: [a, b]}.
            if( _layerToModifiedFeaturesMap.TryGetValue( featureLayer, out features ) )
            {
                List<IGeometry> geometries;

                if( features.TryGetValue( oid, out geometries ) )
                    geometries.Add( geometry );
                else
                    features.Add( oid, new List<IGeometry>() { geometry } );
            }
            else
                _layerToModifiedFeaturesMap.Add( featureLayer, 
                                                 new Dictionary<int, List<IGeometry>>() { { oid, new List<IGeometry>() { geometry } } } );
        }

        // Name of operation.
        string IOperation.MenuString  { get { return _name; } }
        /// <summary>
        /// Undo and redo are offered only while the first recorded layer's workspace is in an edit
        /// session; an empty operation reports false.
        /// </summary>
        bool   IOperation.CanRedo     { get { return IsLayerEdited(); } }
        bool   IOperation.CanUndo     { get { return IsLayerEdited(); } }

        /// <summary>
        /// Changes the text returned by MenuString.
        /// </summary>
        public void SetName( string operationName )
        {
            _name = operationName;
        }

        // Exec.
        public void Do()
        {
            foreach( IFeatureLayer featureLayer in _layerToModifiedFeaturesMap.Keys )
            {
                Dictionary<int, List<IGeometry>> features      = _layerToModifiedFeaturesMap[featureLayer];
                IFeatureClass                    featureClass  = featureLayer.FeatureClass;
                // The workspace is fetched per layer, so layers stored in different workspaces
                // each get their own edit operation.
                IWorkspaceEdit                   workspaceEdit = ( featureClass as IDataset ).Workspace as IWorkspaceEdit;
                int                              shapeFieldIndex = featureClass.Fields.FindField( featureClass.ShapeFieldName );

                // Start and stop bracket all features of one layer, so a single UndoEditOperation
                // later reverses that layer's stores and inserts together.
                workspaceEdit.StartEditOperation();

                foreach( int oid in features.Keys )
                    DoSingleFeatureOperation( featureLayer, features[oid], shapeFieldIndex, oid );

                workspaceEdit.StopEditOperation();
            }

            UpdateDiplay();
        }

        // Exec.
        void IOperation.Redo()
        {
            // GeoDatabaseHelper is created from its COM class ID and used through
            // IGeoDatabaseBridge2, which can add an int array of IDs to a selection set.
            IGeoDatabaseBridge2 iGeoDatabaseBridge = (IGeoDatabaseBridge2)Activator.CreateInstance( Type.GetTypeFromCLSID( typeof( GeoDatabaseHelperClass ).GUID ) );

            foreach( IFeatureLayer featureLayer in _layerToModifiedFeaturesMap.Keys )
            {                
                IWorkspaceEdit workspaceEdit = ( featureLayer.FeatureClass as IDataset ).Workspace as IWorkspaceEdit;

                if( workspaceEdit != null )
                    workspaceEdit.RedoEditOperation();

                // The saved list is the selection snapshot taken at the end of Do, and it is added
                // back into the layer's current selection.
                int[] ois = _layerToNewFeatureOIDsMap[featureLayer].ToArray();

                iGeoDatabaseBridge.AddList( ( featureLayer as IFeatureSelection).SelectionSet, ref ois );
            }

            UpdateDiplay();
        }

        // Exec.
        void IOperation.Undo()
        {
            foreach( IFeatureLayer featureLayer in _layerToModifiedFeaturesMap.Keys )
            {
                IWorkspaceEdit workspaceEdit = ( ( featureLayer.FeatureClass as IDataset ).Workspace as IWorkspaceEdit );
                // Rolls back one edit operation per recorded layer, matching the one Do starts per
                // layer; the selection set is not changed here.
                workspaceEdit.UndoEditOperation();
            }

            UpdateDiplay();
        }

        // True when no feature has been added.
        public bool IsEmpty
        {
            get { return _layerToModifiedFeaturesMap.Count == 0; }
        }

        // Whether the workspace of the first layer is being edited.
        private bool IsLayerEdited()
        {
            // Only the first layer returned by the key enumeration is inspected.
            if( _layerToModifiedFeaturesMap.Count < 1 )
                return false;

            IFeatureLayer  featureLayer  = _layerToModifiedFeaturesMap.Keys.First();
            IWorkspaceEdit workspaceEdit = ( featureLayer.FeatureClass as IDataset ).Workspace as IWorkspaceEdit;

            return workspaceEdit != null && workspaceEdit.IsBeingEdited();
        }

        // Perform the single update operation.
        private void DoSingleFeatureOperation( IFeatureLayer featureLayer, List<IGeometry> geometries, int shapeFieldIndex, int oid )
        {
            IFeatureClass featureClass = featureLayer.FeatureClass;
            // geometryCount holds the index of the geometry kept on the existing feature, not a
            // count.
            int geometryCount          = GetIndexOfLargestSizeElement( geometries );

            // Update the geometries.
            IFeature        currentFeature   = featureClass.GetFeature( oid );
            ISelectionSet   selectionSet     = ( featureLayer as IFeatureSelection ).SelectionSet;

            // The chosen geometry overwrites the shape of the feature that already has this OID,
            // and Store writes it inside the edit operation that Do opened.
            currentFeature.set_Value( shapeFieldIndex, geometries[geometryCount] );
            currentFeature.Store();

            // Insert the new geometries.
            IFeatureCursor cursor = null;

            try
            {
                // Insert(true) asks for a buffered insert cursor; one cursor serves all new
                // features for this OID and is released in finally.
                cursor = featureClass.Insert( true );

                for( int index = 0; index < geometries.Count; index++ )
                {
                    if( index != geometryCount )
                    {
                        IFeatureBuffer newFeatureBuffer = featureClass.CreateFeatureBuffer();

                        newFeatureBuffer.Shape = geometries[index];

                        // copy the old attributes
                        SetNewFeatureValues( featureClass, currentFeature, newFeatureBuffer, shapeFieldIndex );
                        // InsertFeature returns the new object ID, which is added to the layer
                        // selection so the new parts are selected.
                        int insertedOID = (int)cursor.InsertFeature( newFeatureBuffer );

                        selectionSet.Add( insertedOID );
                    }
                }

                // Save the new OIDs.
                List<int> newOIDs = new List<int>( selectionSet.Count );
                IEnumIDs enumIds  = selectionSet.IDs;
                int newOID;

                enumIds.Reset();

                // Next yields -1 once the IDs run out, which ends the loop.
                while( (newOID = enumIds.Next()) >= 0 )
                    newOIDs.Add( newOID );

                // Captures every ID in the selection, including features selected before, and
                // replaces the layer's entry, so after several OIDs only the last call's snapshot
                // remains.
                _layerToNewFeatureOIDsMap[featureLayer] = newOIDs;
            }
            finally
            {
                if( cursor != null )
                    Marshal.ReleaseComObject( cursor );
            }
        }

        // Set the new feature attributes from the old one.
        private void SetNewFeatureValues( IFeatureClass featureClass, IFeature oldFeature, IFeatureBuffer newFeature, int shapeFieldIndex )
        {
            IFields fields       = featureClass.Fields;
            int     oidFieldIndex = fields.FindField( featureClass.OIDFieldName );
            int     fieldCount   = fields.FieldCount;

            for( int i = 0; i < fieldCount; i++ )
            {
                // Skip over shape and OID field.
                if( i == shapeFieldIndex || i == oidFieldIndex )
                    continue;

                // Fields whose Editable flag is not true are left at the buffer's defaults.
                if( fields.get_Field( i ).Editable != true )
                    continue;

                // Copying by field index works because the old feature and the new buffer come
                // from the same feature class.
                newFeature.set_Value( i, oldFeature.get_Value( i ) );
            }
        }

        // Iterate through each updated geometery and determine which one of them is the element to retain in the existing feature.
        private int GetIndexOfLargestSizeElement( List<IGeometry> geometryList )
        {
            // Starts at index 0 and moves only on a strictly larger value, so ties keep the
            // earliest geometry: areas [5, 9, 9] yield 1. Lists built by Add always hold at least
            // one geometry, which the read of element 0 relies on.
            int geometryIndex = 0;
            esriGeometryType geometryType = geometryList[0].GeometryType;

            if( geometryType == esriGeometryType.esriGeometryPolygon )
            {
                IArea referenceAreaGeometry = geometryList[0] as IArea;
                IArea areaGeometry          = null;
                double referenceAreaSize  = referenceAreaGeometry.Area;
                double areaSize           = 0.0;

                for( int geometryCursor = 1; geometryCursor < geometryList.Count; geometryCursor++ )
                {
                    areaGeometry = geometryList[geometryCursor] as IArea;
                    areaSize     = areaGeometry.Area;

                    if( areaSize > referenceAreaSize )
                    {
                        referenceAreaSize = areaSize;
                        geometryIndex = geometryCursor;
                    }
                }
            }
            else if( geometryType == esriGeometryType.esriGeometryPolyline )
            {
                // Polylines are compared by Length the same way that polygons are compared by
                // Area.
                IPolyline referencePolylineGeometry = geometryList[0] as IPolyline;
                IPolyline polylineGeometry          = null;
                double  referencePolylineLength   = referencePolylineGeometry.Length;
                double  polylineLength            = 0.0;

                for( int geometryCursor = 1; geometryCursor < geometryList.Count; geometryCursor++ )
                {
                    polylineGeometry = geometryList[geometryCursor] as IPolyline;
                    polylineLength = polylineGeometry.Length;

                    if( polylineLength > referencePolylineLength )
                    {
                        referencePolylineLength = polylineLength;
                        geometryIndex = geometryCursor;
                    }
                }
            }

            // For geometry types other than polygon and polyline, index 0 is kept.
            return geometryIndex;
        }

        // Return an array of the modified features.
        public IFeature[] GetFeatures()
        {
            // Re-reads each recorded OID from its layer's feature class, giving one feature per
            // OID; features inserted by Do are not included.
            return _layerToModifiedFeaturesMap.SelectMany( x => x.Value.Select( features => 
            x.Key.FeatureClass.GetFeature( features.Key ) ) ).ToArray();
        }

        // Updates display.
        private void UpdateDiplay()
        {
            // Refreshes the table of contents and redraws the active view.
            _mxDocument.UpdateContents();
            _mxDocument.ActivatedView.Refresh();

            // A TableWindow object is created only to look up an open table window bound to one of
            // the layers.
            ITableWindow2 iTableWindow2 = new TableWindowClass() as ITableWindow2;

            foreach ( IFeatureLayer featureLayer in _layerToModifiedFeaturesMap.Keys )
            {
                ITableWindow iTableWindow = iTableWindow2.FindViaLayer(featureLayer);

                if (iTableWindow != null)
                {
                    ESRI.ArcGIS.GeoDatabaseUI.ITableControl2 iTableControl2 = iTableWindow.TableControl as ESRI.ArcGIS.GeoDatabaseUI.ITableControl2;
                    iTableControl2.RemoveAndReloadCache();
                    // Drops the table's cached rows and re-reads them from the layer selection, so
                    // the changed and inserted features appear.
                    iTableControl2.RereadFIDs((featureLayer as IFeatureSelection).SelectionSet);
                    iTableWindow.Refresh();
                    // Stops after the first layer that has an open table window, so the tables of
                    // the remaining layers are not refreshed.
                    break;
                }
            }
        }
    }
}
