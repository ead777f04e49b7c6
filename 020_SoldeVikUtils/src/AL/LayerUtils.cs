/*
 * Extension and helper methods over ArcObjects layers, standalone tables, graphics containers and
 * selection sets. Graphic elements are read lazily by rewinding a container and calling Next until
 * null, and group elements are flattened recursively into their leaf elements; counting and
 * deleting are built on that enumeration. Feature-layer helpers choose the table to query,
 * preferring the layer's display table over its plain feature class, and from it produce feature
 * cursors, counts, SQL IN expressions from selection sets, and chains of joins. The selection
 * helpers build ID-set selection sets, and the COM objects they create are released in finally
 * blocks. Most public methods throw ArgumentNullException on a null receiver before doing any
 * other work.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Utils;
using SoldeVik.Utils.Properties;
using SoldeVik.IxdaVan.Logging;

namespace SoldeVik.Utils.AL
{
    /// <summary>
    /// Class containing layer related utility and extension methods.
    /// </summary>
    public static class LayerUtils
    {
        /// <summary>
        /// Both counts start at zero, so a null layer, or one that is neither an attribute table
        /// nor a graphics layer, reports 0 of 0. The attribute-table test comes first, so a layer
        /// implementing both interfaces is counted as a table.
        /// </summary>
        public static void CountLayerFeatures(this ILayer layer, out int selectedCount, out int totalCount)
        {
            selectedCount = totalCount = 0;
            if (layer is IAttributeTable)
            {
                var at = (IAttributeTable)layer;
                if (at != null)
                {
                    TableUtils.GetRowsCount(at, out selectedCount, out totalCount);
                }
            }
            else if (layer is IGraphicsLayer)
            {
                var gr = (IGraphicsLayer)layer;
                if (gr != null)
                {
                    CountGraphicLayerFeatures(gr, out selectedCount, out totalCount);
                }
            }
        }

        /// <summary>
        /// Counts every leaf element, using a filter that accepts all of them.
        /// </summary>
        public static void CountGraphicLayerFeatures(IGraphicsLayer layer, out int selectedCount, out int totalCount)
        {
            CountGraphicLayerFeatures(layer, x => true, out selectedCount, out totalCount);
        }

        /// <summary>
        /// Replaces each group element with its leaf elements, recursing through nested groups, and
        /// passes other elements through in their original order. For example [A, G{B, G2{C}}, D]
        /// yields A, B, C, D; the group elements themselves are never yielded. Because this is an
        /// iterator, the null check runs on the first MoveNext, not at the call.
        /// </summary>
        public static IEnumerable<IElement> EnumerateGroups(this IEnumerable<IElement> elements)
        {
            if (elements == null)
            {
                throw new ArgumentNullException(nameof(elements));
            }

            foreach (var element in elements)
            {
                var groupElement = element as IGroupElement;
                if (groupElement != null)
                {
                    foreach (var groupedElement in groupElement.GetElements())
                    {
                        yield return groupedElement;
                    }
                }
                else
                {
                    yield return element;
                }
            }
        }

        /// <summary>
        /// Both counts are of leaf elements after flattening, so a selected group holding three
        /// elements adds 3 to selectedCount. The filter is applied to those leaves, not to the
        /// groups. The layer must also implement IGraphicsContainer.
        /// </summary>
        public static void CountGraphicLayerFeatures(IGraphicsLayer layer, Func<IElement, bool> filter, out int selectedCount, out int totalCount)
        {
            if (layer == null)
            {
                throw new ArgumentNullException(nameof(layer));
            }

            IGraphicsContainer graphicsContainer = layer as IGraphicsContainer;

            // Count forces each enumeration to finish before the next one starts. This matters
            // because both passes move the container's single shared position, and each pass
            // rewinds it with Reset.
            totalCount = graphicsContainer.GetElements().EnumerateGroups().Where(filter).Count();
            selectedCount = graphicsContainer.GetSelectedElements().EnumerateGroups().Where(filter).Count();
        }

        /// <summary>
        /// Walks depth-first, so the leaves come out in nesting order. Like EnumerateGroups, it
        /// yields no group elements, and the null check runs only once enumeration begins.
        /// </summary>
        public static IEnumerable<IElement> GetElements(this IGroupElement groupElement)
        {
            if (groupElement == null)
            {
                throw new ArgumentNullException(nameof(groupElement));
            }

            foreach (IElement element in groupElement.Elements.AsEnumerable())
            {
                if (element is IGroupElement)
                {
                    foreach (IElement groupedElement in ((IGroupElement)element).GetElements())
                    {
                        yield return groupedElement;
                    }
                }
                else
                {
                    yield return element;
                }
            }
        }

        /// <summary>
        /// The container acts as a cursor with one shared position: Reset rewinds it and Next
        /// advances it until it returns null. Because the method is lazy, Reset runs on the first
        /// MoveNext. Two enumerations of the same container must not be interleaved, and Next must
        /// not be called elsewhere while one is running, or they move each other's position.
        /// </summary>
        public static IEnumerable<IElement> GetElements(this IGraphicsContainer graphicsContainer)
        {
            if (graphicsContainer == null)
            {
                throw new ArgumentNullException(nameof(graphicsContainer));
            }

            graphicsContainer.Reset();
            IElement element;
            while ((element = graphicsContainer.Next()) != null)
            {
                yield return element;
            }
        }

        public static IEnumerable<IElement> GetSelectedElements(this IGraphicsContainer graphicsContainer)
        {
            if (graphicsContainer == null)
            {
                throw new ArgumentNullException(nameof(graphicsContainer));
            }

            // A container that cannot report selection is treated as having nothing selected, and
            // no exception is thrown.
            if (!(graphicsContainer is IGraphicsContainerSelect))
            {
                return Enumerable.Empty<IElement>();
            }

            // Only top-level elements are tested, so a selected group comes back as the group
            // itself. CountGraphicLayerFeatures flattens such groups afterwards.
            return graphicsContainer.GetElements().Where(((IGraphicsContainerSelect)graphicsContainer).ElementSelected);
        }

        /// <summary>
        /// If the element sits at the top level, it is deleted directly and nothing else is
        /// searched. Otherwise every top-level group is searched recursively, and any group left
        /// empty by the removal is deleted from the container as well. For example, deleting X from
        /// G{G2{X}} empties G2, so G2 is removed from G; G is then empty and is removed from the
        /// container.
        /// </summary>
        public static void Delete(this IGraphicsContainer container, IElement element)
        {
            // http://help.arcgis.com/en/sdk/10.0/arcobjects_net/conceptualhelp/index.html#//0001000009mq000000

            var elements = container.GetElements().ToList();

            // The == operator compares object references here, so the match depends on the element
            // object that the caller passes in.
            if (elements.Any(e => e == element))
            {
                container.DeleteElement(element);
                return;
            }

            // Each group in the snapshot is visited, even after the element has been removed from
            // an earlier group.
            foreach (var groupElement in elements.OfType<IGroupElement>().ToList())
            {
                groupElement.Delete(element);
                if (groupElement.ElementCount == 0)
                {
                    container.DeleteElement((IElement)groupElement);
                }
            }
        }

        /// <summary>
        /// Does the same as the container overload, one level down. A nested group emptied by the
        /// recursive call is removed from this group, which can in turn leave this group empty for
        /// its own caller to remove.
        /// </summary>
        public static void Delete(this IGroupElement container, IElement element)
        {
            // http://help.arcgis.com/en/sdk/10.0/arcobjects_net/conceptualhelp/index.html#//0001000009mq000000

            var elements = container.Elements.AsEnumerable().ToList();

            if (elements.Any(e => e == element))
            {
                container.DeleteElement(element);
                return;
            }

            foreach (var groupElement in elements.OfType<IGroupElement>().ToList())
            {
                groupElement.Delete(element);
                if (groupElement.ElementCount == 0)
                {
                    container.DeleteElement((IElement)groupElement);
                }
            }
        }

        /// <summary>
        /// A null selection set counts as no selection. GetSelectionSet throws
        /// NotSupportedException for a layer that is not an attribute table, and that exception
        /// propagates from here.
        /// </summary>
        public static bool HasSelection(this IFeatureLayer featureLayer)
        {
            if (featureLayer == null)
            {
                throw new ArgumentNullException(nameof(featureLayer));
            }

            var selectionSet = GetSelectionSet(featureLayer);

            return selectionSet != null && selectionSet.Count > 0;
        }

        /// <summary>
        /// Returns null when the layer cannot carry a definition query, so callers can tell that
        /// case apart from an empty expression.
        /// </summary>
        public static string GetDefinitionExpression(this IFeatureLayer layer)
        {
            if (layer == null)
            {
                throw new ArgumentNullException(nameof(layer));
            }

            IFeatureLayerDefinition featureLayerDefinition = layer as IFeatureLayerDefinition;
            if (featureLayerDefinition == null)
            {
                return null;
            }

            return featureLayerDefinition.DefinitionExpression;
        }

        /// <summary>
        /// Turns the selected object IDs into an IN expression on the table's OID field. Returns
        /// null when there is no selection set, when its ID enumeration is missing, or when no
        /// table can be found.
        /// </summary>
        public static string GetSelectionSetAsExpression(this IFeatureLayer featureLayer, ISelectionSet selectionSet)
        {
            if (featureLayer == null)
            {
                throw new ArgumentNullException(nameof(featureLayer));
            }

            if (selectionSet == null)
            {
                return null;
            }

            var enumIds = selectionSet.IDs;
            if (enumIds == null)
            {
                return null;
            }

            // Get the associated table from the layer
            ITable featureTable = featureLayer as ITable;
            // The display table replaces the layer-as-table whenever it is available, so the OID
            // field name comes from the table as displayed, including any joins.
            IDisplayTable displayTable = featureLayer as IDisplayTable;
            if (displayTable != null)
            {
                featureTable = displayTable.DisplayTable;
            }

            if (featureTable == null)
            {
                return null;
            }

            // The workspace is read through an IDataset cast of the layer itself, so a layer that
            // does not implement IDataset raises InvalidCastException here.
            return SqlUtils.GetInExpression(featureTable.OIDFieldName, enumIds.AsEnumerable().Cast<object>(), esriFieldType.esriFieldTypeOID, ((IDataset)featureLayer).Workspace);
        }

        public static string GetSelectionExpression(this IFeatureLayer featureLayer)
        {
            if (featureLayer == null)
            {
                throw new ArgumentNullException(nameof(featureLayer));
            }

            // Uses the layer's current selection set.
            return GetSelectionSetAsExpression(featureLayer, GetSelectionSet(featureLayer));
        }

        public static string GetDefinitionSelectionExpression(this IFeatureLayer featureLayer)
        {
            if (featureLayer == null)
            {
                throw new ArgumentNullException(nameof(featureLayer));
            }

            // Without IFeatureLayerDefinition2 there is no definition selection set, so the method
            // returns null.
            IFeatureLayerDefinition2 featureLayerDefinition2 = featureLayer as IFeatureLayerDefinition2;
            if (featureLayerDefinition2 == null)
            {
                return null;
            }

            return GetSelectionSetAsExpression(featureLayer, featureLayerDefinition2.DefinitionSelectionSet);
        }

        public static ISelectionSet GetSelectionSet(this IFeatureLayer featureLayer)
        {
            if (featureLayer == null)
            {
                throw new ArgumentNullException(nameof(featureLayer));
            }

            IAttributeTable attributeTable = featureLayer as IAttributeTable;

            // Only attribute-table layers are supported; any other layer raises
            // NotSupportedException, which reaches the callers of HasSelection,
            // GetSelectionExpression and GetFeatures.
            if (!(featureLayer is IAttributeTable))
            {
                throw new NotSupportedException();
            }

            return TableUtils.GetSelectionSet(attributeTable);
        }

        /// <summary>
        /// Turns on annotation display for geo feature layers and for IACFeatureLayer layers, and
        /// recurses into every child of a group layer, so nested groups are covered at any depth. A
        /// null layer, and any other kind of layer, is left untouched.
        /// </summary>
        public static void LabelLayer(ILayer layer)
        {
            IGeoFeatureLayer geoFeatureLayer;
            IACFeatureLayer acFeatureLayer;
            ICompositeLayer compositeLayer;

            if (layer != null)
            {
                #region M10.1

                // The geo feature layer test runs first, so a layer that also implements
                // IACFeatureLayer is handled only as a geo feature layer.
                if ((geoFeatureLayer = layer as IGeoFeatureLayer) != null)
                {
                    ((IGeoFeatureLayer)layer).DisplayAnnotation = true;
                }
                else if ((acFeatureLayer = layer as IACFeatureLayer) != null)
                {
                    ((IACFeatureLayer)layer).DisplayAnnotation = true;
                }
                else if (layer is IGroupLayer)
                {
                    compositeLayer = (ICompositeLayer)layer;

                    for (int i = 0; i < compositeLayer.Count; i++)
                    {
                        LabelLayer(compositeLayer.get_Layer(i));
                    }
                }

                #endregion
            }
        }

        /// <summary>
        /// Sets Selectable to the given value on every feature layer in the map and leaves all
        /// other layers as they are. The true argument asks GetLayers to search inside group layers
        /// too.
        /// </summary>
        public static void MarkAllLayersAsOnlySelectable(IMap map, bool selectable)
        {
            // The "B" format writes the interface GUID with braces and hyphens, which is the text
            // form that a UID value takes.
            UID iid = new UID { Value = typeof(IFeatureLayer).GUID.ToString("B") };
            foreach (var layer in map.GetLayers(iid, true, null).OfType<IFeatureLayer>())
            {
                layer.Selectable = selectable;
            }
        }

        /// <summary>
        /// Nothing runs until enumeration starts, including the null check and the creation of the
        /// cursor. A null filter is replaced by an empty QueryFilter, which matches every row. When
        /// recycling is true, the cursor reuses one feature object for every row, so callers must
        /// not keep references to earlier features.
        /// </summary>
        public static IEnumerable<IFeature> GetFeatures(this IFeatureLayer featureLayer, IQueryFilter filter = null, bool onlySelected = false, bool recycling = false)
        {
            if (featureLayer == null)
            {
                throw new ArgumentNullException(nameof(featureLayer));
            }

            IFeatureCursor featureCursor = null;

            if (filter == null)
            {
                filter = new QueryFilter();
            }

            if (onlySelected)
            {
                // The selection path goes through GetSelectionSet, so it throws
                // NotSupportedException for layers that are not attribute tables.
                featureLayer.GetSelectionSet().Search(filter, recycling, out ICursor cursor);
                featureCursor = (IFeatureCursor)cursor;
            }
            else
            {
                // With a display table, the search runs against the table as displayed, including
                // joins, instead of the layer's own search.
                IDisplayTable displayTable = featureLayer as IDisplayTable;

                if (displayTable != null)
                {
                    featureCursor = (IFeatureCursor)displayTable.SearchDisplayTable(filter, recycling);
                }
                else
                {
                    featureCursor = featureLayer.Search(filter, recycling);
                }
            }

            // The finally block runs when enumeration finishes and also when a consumer disposes
            // the enumerator early, as a foreach with break does. In either case the cursor is
            // released at once rather than waiting for garbage collection.
            try
            {
                IFeature currentFeature;
                while ((currentFeature = featureCursor.NextFeature()) != null)
                {
                    yield return currentFeature;
                }
            }
            finally
            {
                if (featureCursor != null)
                {
                    // ReleaseComObject throws for objects that are not COM objects, which is why
                    // this check is needed.
                    if (Marshal.IsComObject(featureCursor))
                    {
                        Marshal.ReleaseComObject(featureCursor);
                    }
                }
            }
        }

        /// <summary>
        /// The layer is validated before any dataset access. The path is the workspace's PATH
        /// connection property combined with the dataset name; for example, a PATH of
        /// C:\data\db.gdb and a name of Roads give C:\data\db.gdb\Roads.
        /// </summary>
        public static string GetDataSourcePath(this IFeatureLayer featureLayer)
        {
            if (featureLayer == null)
            {
                throw new ArgumentNullException(nameof(featureLayer));
            }

            // Throws ArgumentException with a resource message when the layer fails the
            // LayerChecker validity test.
            if (!LayerChecker.IsFeatureLayerValid(featureLayer, true))
            {
                throw new ArgumentException(Resources.Layer_invalid_invalid_connection_properties_, nameof(featureLayer));
            }

            IDataset dataset = (IDataset)featureLayer.FeatureClass;

            var connectionPathProperty = dataset.Workspace.ConnectionProperties.GetProperty("PATH");

            return Path.Combine(Convert.ToString(connectionPathProperty), dataset.Name);
        }

        public static int GetFeatureCount(this IFeatureLayer featureLayer, IQueryFilter filter = null, bool onlySelected = false)
        {
            if (featureLayer == null)
            {
                throw new ArgumentNullException(nameof(featureLayer));
            }

            bool layerIsValid = LayerChecker.IsFeatureLayerValid(featureLayer, true);

            if (!layerIsValid)
            {
                throw new ArgumentException(Resources.Layer_invalid_invalid_connection_properties_, nameof(featureLayer));
            }

            if (filter == null)
            {
                filter = new QueryFilter();
            }

            // With onlySelected, the result is the size of the whole selection set, and the filter
            // does not narrow it.
            if (onlySelected)
            {
                return featureLayer.GetSelectionSet().Count;
            }

            IDisplayTable displayTable = featureLayer as IDisplayTable;
            if (displayTable != null)
            {
                // The filtered row count comes from the display table, so any joins take part in
                // the count.
                return displayTable.DisplayTable.RowCount(filter);
            }

            // The feature class count is used only when the layer has no display table.
            return featureLayer.FeatureClass.FeatureCount(filter);
        }

        public static IEnumerable<IRelationshipClass> GetRelates(this IFeatureLayer featureLayer)
        {
            if (featureLayer == null)
            {
                throw new ArgumentNullException(nameof(featureLayer));
            }

            IRelationshipClassCollection relationshipCollection = featureLayer as IRelationshipClassCollection;

            // Layers that cannot supply relationship classes raise ArgumentException instead of
            // returning an empty sequence.
            if (!(featureLayer is IRelationshipClassCollection))
            {
                throw new ArgumentException(Resources.FeatureLayer_does_not_implement_the_IRelationshipCollection_interface, nameof(featureLayer));
            }

            return RelationshipUtilities.GetRelates(relationshipCollection);
        }

        /// <summary>
        /// Does the same as the feature layer overload, but for a standalone table.
        /// </summary>
        public static IEnumerable<IRelationshipClass> GetRelates(this IStandaloneTable table)
        {
            if (table == null)
            {
                throw new ArgumentNullException(nameof(table));
            }

            IRelationshipClassCollection relationshipCollection = table as IRelationshipClassCollection;

            if (!(table is IRelationshipClassCollection))
            {
                throw new ArgumentException(Resources.FeatureLayer_does_not_implement_the_IRelationshipCollection_interface, nameof(table));
            }

            return RelationshipUtilities.GetRelates(relationshipCollection);
        }

        public static bool HasJoins(this IFeatureLayer featureLayer)
        {
            if (featureLayer == null)
            {
                throw new ArgumentNullException(nameof(featureLayer));
            }

            // Returns false, rather than throwing, for layers that cannot hold joins.
            IDisplayRelationshipClass displayRelationshipClass = featureLayer as IDisplayRelationshipClass;

            return displayRelationshipClass != null && displayRelationshipClass.HasJoins();
        }

        public static bool HasJoins(this IStandaloneTable standaloneTable)
        {
            if (standaloneTable == null)
            {
                throw new ArgumentNullException(nameof(standaloneTable));
            }

            IDisplayRelationshipClass displayRelationshipClass = standaloneTable as IDisplayRelationshipClass;

            return displayRelationshipClass != null && displayRelationshipClass.HasJoins();
        }

        /// <summary>
        /// A join counts as present exactly when the display relationship class is non-null.
        /// </summary>
        public static bool HasJoins(this IDisplayRelationshipClass displayRelationshipClass)
        {
            if (displayRelationshipClass == null)
            {
                throw new ArgumentNullException(nameof(displayRelationshipClass));
            }

            return displayRelationshipClass.RelationshipClass != null;
        }

        /// <summary>
        /// Starts from the geo feature layer's display feature class when that is a RelQueryTable,
        /// and otherwise from the layer itself as a RelQueryTable. When neither applies, the
        /// sequence is empty; the null check runs only once enumeration begins.
        /// </summary>
        public static IEnumerable<IRelQueryTable> GetAllJoins(this IFeatureLayer featureLayer)
        {
            if (featureLayer == null)
            {
                throw new ArgumentNullException(nameof(featureLayer));
            }

            IRelQueryTable relQueryTable = ((featureLayer as IGeoFeatureLayer)?.DisplayFeatureClass as IRelQueryTable) ?? (featureLayer as IRelQueryTable);
            if (relQueryTable == null)
            {
                yield break;
            }

            foreach (IRelQueryTable rqt in GetAllJoins(relQueryTable))
            {
                yield return rqt;
            }
        }

        /// <summary>
        /// Does the same for a standalone table, which is checked only as an IRelQueryTable.
        /// </summary>
        public static IEnumerable<IRelQueryTable> GetAllJoins(this IStandaloneTable table)
        {
            if (table == null)
            {
                throw new ArgumentNullException(nameof(table));
            }

            IRelQueryTable relQueryTable = table as IRelQueryTable;
            if (relQueryTable == null)
            {
                yield break;
            }

            foreach (IRelQueryTable rqt in GetAllJoins(relQueryTable))
            {
                yield return rqt;
            }
        }

        /// <summary>
        /// Yields its argument first, without a check, and then follows SourceTable for as long as
        /// each table has a relationship class and its source is itself a RelQueryTable. For
        /// example, RQT1 whose source is RQT2, whose source is a plain table, yields RQT1 and then
        /// RQT2; the walk stops when RQT2's source is not a RelQueryTable.
        /// </summary>
        public static IEnumerable<IRelQueryTable> GetAllJoins(IRelQueryTable relQueryTable)
        {
            yield return relQueryTable;

            while (relQueryTable != null && relQueryTable.RelationshipClass != null)
            {
                if (relQueryTable.SourceTable is IRelQueryTable)
                {
                    relQueryTable = relQueryTable.SourceTable as IRelQueryTable;
                }
                else
                {
                    yield break;
                }

                if (relQueryTable != null)
                {
                    yield return relQueryTable;
                }
            }
        }

        /// <summary>
        /// Passing a null relationship class removes every join from the layer or table. The join
        /// type argument has no effect in that case.
        /// </summary>
        public static void RemoveAllJoins(this IDisplayRelationshipClass displayRelationshipClass)
        {
            if (displayRelationshipClass == null)
            {
                throw new ArgumentNullException(nameof(displayRelationshipClass));
            }

            displayRelationshipClass.DisplayRelationshipClass(null, esriJoinType.esriLeftInnerJoin);
        }

        /// <summary>
        /// Tries the layer's own ShapeType first. If reading it throws, the error is ignored and
        /// the method falls back to the feature class of a valid layer. It returns esriGeometryNull
        /// when neither source gives an answer.
        /// </summary>
        public static esriGeometryType GetShapeType(this IFeatureLayer featureLayer)
        {
            if (featureLayer == null)
            {
                throw new ArgumentNullException(nameof(featureLayer));
            }

            IFeatureLayer2 featureLayer2 = featureLayer as IFeatureLayer2;
            if (featureLayer2 != null)
            {
                try
                {
                    return featureLayer2.ShapeType;
                }
                catch (Exception)
                {
                }
            }

            if (LayerChecker.IsLayerValid(featureLayer, true))
            {
                // Geo feature layers report the shape of their display feature class instead of
                // their base feature class.
                IFeatureClass featureClass = featureLayer is IGeoFeatureLayer ? ((IGeoFeatureLayer)featureLayer).DisplayFeatureClass : featureLayer.FeatureClass;

                if (featureClass != null)
                {
                    return featureClass.ShapeType;
                }
            }

            return esriGeometryType.esriGeometryNull;
        }

        /// <summary>
        /// The null check and the Count read happen at the call, because this method is not an
        /// iterator. Each child layer is then fetched lazily by index, so children must not change
        /// between the call and enumeration.
        /// </summary>
        public static IEnumerable<ILayer> GetLayers(this ICompositeLayer compositeLayer)
        {
            if (compositeLayer == null)
            {
                throw new ArgumentNullException(nameof(compositeLayer));
            }

            return Enumerable.Range(0, compositeLayer.Count).Select(i => compositeLayer.get_Layer(i));
        }

        /// <summary>
        /// Walks depth-first in pre-order across all descendants, so a composite layer that is also
        /// a T comes before its own children. Because this is an iterator, a null argument fails
        /// only on the first MoveNext.
        /// </summary>
        public static IEnumerable<T> GetLayers<T>(this ICompositeLayer compositeLayer) where T : class, ILayer
        {
            foreach (var layer in GetLayers(compositeLayer))
            {
                T t = layer as T;
                if (t != null)
                {
                    yield return t;
                }

                if (layer is ICompositeLayer)
                {
                    foreach (var nestedLayer in ((ICompositeLayer)layer).GetLayers<T>())
                    {
                        yield return nestedLayer;
                    }
                }
            }
        }

        /// <summary>
        /// Returns false when the feature class is null or is not a dataset, because as yields null
        /// in both cases.
        /// </summary>
        public static bool IsEditing(this IFeatureLayer featureLayer)
        {
            if (featureLayer == null)
            {
                throw new ArgumentNullException(nameof(featureLayer));
            }

            IDataset dataset = featureLayer.FeatureClass as IDataset;
            if (dataset == null)
            {
                return false;
            }

            return dataset.Workspace.IsBeingEdited();
        }

        /// <summary>
        /// Replaces the layer's selection with the given IDs, or, when combineOperation has a
        /// value, combines them with the current selection. For example, with a selection of
        /// {1,2,3} and ids {3,4}, no operation gives {3,4}, a union gives {1,2,3,4} and an
        /// intersection gives {3}. A layer without IFeatureSelection is left unchanged, but the
        /// helper object is still created and then released.
        /// </summary>
        public static void SelectFeatures(this IFeatureLayer featureLayer, IEnumerable<int> ids, esriSetOperation? combineOperation)
        {
            if (featureLayer == null)
            {
                throw new ArgumentNullException(nameof(featureLayer));
            }

            if (ids == null)
            {
                throw new ArgumentNullException(nameof(ids));
            }

            // The geodatabase helper is created from its CLSID, and its AddList puts a whole int
            // array into a selection set in one call.
            IGeoDatabaseBridge2 geoDatabaseBridge2 = (IGeoDatabaseBridge2)Activator.CreateInstance(Type.GetTypeFromCLSID(typeof(GeoDatabaseHelperClass).GUID));
            // The ID sequence is read once, into an array that AddList takes by reference.
            var idsArray = ids.ToArray();
            try
            {
                IFeatureSelection featureSelection = featureLayer as IFeatureSelection;
                if (featureSelection == null)
                {
                    return;
                }

                ISelectionSet prevSelectionSet = featureSelection.SelectionSet;
                // Selecting with a null filter and the Empty option gives an empty ID set on the
                // same target as the current selection, ready to receive the IDs.
                ISelectionSet newSelectionSet = prevSelectionSet.Select(null, esriSelectionType.esriSelectionTypeIDSet, esriSelectionOption.esriSelectionOptionEmpty, null);
                ISelectionSet combinedSelectionSet = null;

                geoDatabaseBridge2.AddList(newSelectionSet, ref idsArray);

                if (combineOperation.HasValue)
                {
                    prevSelectionSet.Combine(newSelectionSet, combineOperation.Value, out combinedSelectionSet);
                    newSelectionSet = combinedSelectionSet;
                }

                featureSelection.SelectionSet = newSelectionSet;
                // Notifies selection listeners, so the display and anything watching the selection
                // pick up the change.
                featureSelection.SelectionChanged();
            }
            finally
            {
                if (geoDatabaseBridge2 != null)
                {
                    Marshal.ReleaseComObject(geoDatabaseBridge2);
                }
            }
        }

        /// <summary>
        /// Temporarily selects the given IDs, creates a named selection layer from that selection,
        /// and adds the new layer to the ArcMap document when one is available. It then puts back
        /// the selection that was current before.
        /// </summary>
        public static void CreateSelectionLayer(this IFeatureLayer featureLayer, IEnumerable<int> ids, string name)
        {
            if (featureLayer == null)
            {
                throw new ArgumentNullException(nameof(featureLayer));
            }

            if (ids == null)
            {
                throw new ArgumentNullException(nameof(ids));
            }

            if (string.IsNullOrWhiteSpace(name))
            {
                // A blank or whitespace-only name is rejected before any COM object is created.
                throw new ArgumentException(Resources.Selection_layer_name_cannot_be_empty);
            }

            IGeoDatabaseBridge2 geoDatabaseBridge2 = (IGeoDatabaseBridge2)Activator.CreateInstance(Type.GetTypeFromCLSID(typeof(GeoDatabaseHelperClass).GUID));
            var idsArray = ids.ToArray();
            try
            {
                IFeatureSelection featureSelection = featureLayer as IFeatureSelection;
                if (featureSelection == null)
                {
                    return;
                }

                ISelectionSet prevSelectionSet = featureSelection.SelectionSet;
                // The empty set is created from the feature class, not from the current selection,
                // so the new layer holds exactly the given IDs.
                ISelectionSet newSelectionSet = featureLayer.FeatureClass.Select(null, esriSelectionType.esriSelectionTypeIDSet, esriSelectionOption.esriSelectionOptionEmpty, null);

                geoDatabaseBridge2.AddList(newSelectionSet, ref idsArray);

                // SelectionChanged is not raised, because this selection lasts only while the
                // selection layer is created.
                featureSelection.SelectionSet = newSelectionSet;

                IFeatureLayerDefinition2 featureLayerDefinition2 = featureLayer as IFeatureLayerDefinition2;
                if (featureLayerDefinition2 == null)
                {
                    throw new InvalidOperationException(Resources.FeatureLayer_does_not_implement_the_IFeatureLayerDefinition2_interface);
                }

                // The true argument tells CreateSelectionLayer to build the layer from the current
                // selection, which at this point holds exactly the given IDs.
                IFeatureLayer selectionFeatureLayer = featureLayerDefinition2.CreateSelectionLayer(name, true, string.Empty, string.Empty);
                // When no ArcMap document is available, the new selection layer is not added
                // anywhere.
                IMxDocument mxd = ArcGisUtils.ArcMapDocument;
                if (mxd != null)
                {
                    mxd.AddLayer(selectionFeatureLayer);
                }

                // Puts back the selection captured before the temporary one. This line is reached
                // only when the earlier steps finished without an exception.
                featureSelection.SelectionSet = prevSelectionSet;
            }
            finally
            {
                if (geoDatabaseBridge2 != null)
                {
                    Marshal.ReleaseComObject(geoDatabaseBridge2);
                }
            }
        }

        /// <summary>
        /// Returns false for a null layer, for a layer that is not an attribute table, and for one
        /// whose attribute table is null.
        /// </summary>
        public static bool HasAttributes(this ILayer layer)
        {
            return (layer as IAttributeTable)?.AttributeTable != null;
        }

        public static bool HasAttributes(this IStandaloneTable table)
        {
            return (table as IAttributeTable)?.AttributeTable != null;
        }

        /// <summary>
        /// Only the first matching interface is used, in this order: composite layer, group layer,
        /// legend info. Legend-info layers show or hide each legend group instead of being
        /// expanded. Any exception is ignored, so a layer that cannot be expanded stays as it was.
        /// </summary>
        public static void SetExpanded(this ILayer layer, bool isExpanded)
        {
            try
            {
                if (layer is ICompositeLayer2)
                {
                    ((ICompositeLayer2)layer).Expanded = isExpanded;
                }
                else if (layer is IGroupLayer)
                {
                    ((IGroupLayer)layer).Expanded = isExpanded;
                }
                else if (layer is ILegendInfo)
                {
                    var legendInfo = (ILegendInfo)layer;

                    for (int i = 0; i < legendInfo.LegendGroupCount; i++)
                    {
                        legendInfo.get_LegendGroup(i).Visible = isExpanded;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Fixes issue where only one mxd selection listener can be added to a table selection using SetSelectionSet(selectset)
        /// </summary>
        public static void SetSelection(this ITableSelection selection, int[] ids)
        {
            // Null or empty input leaves the selection unchanged; this check also keeps ids[0]
            // from going out of range.
            if (ids == null || ids.Length == 0)
                return;
            try
            {
                // The selection object must also be an ITable so that a fresh, empty ID set can be
                // created from it.
                var selectionSet = ((ITable)selection).Select(null, esriSelectionType.esriSelectionTypeIDSet,
                    esriSelectionOption.esriSelectionOptionEmpty, null);
                // Passing the first element by reference, together with the length, hands AddList
                // the whole array in one call.
                selectionSet.AddList(ids.Length, ref ids[0]);
                selection.SelectionSet = selectionSet;
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so a failure leaves the previous selection
                // in place.
                Logger.Error(ex, Resources.LayerSelection_Error);
            }
        }
    }
}
