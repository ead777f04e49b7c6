/*
 * Wraps one table row found by an identify operation so it can be shown, edited, saved, deleted
 * and followed through relationships. The constructors fetch the row again by OID, and RefreshRow
 * reloads it through the display table after each save, so _row and _object always change
 * together. Attributes are built from the table's field order, with the OID first and the geometry
 * field right after it. Save writes dirty attribute values either to the row itself or, for joined
 * tables, to the source objects found along the join chain, each inside an edit run by Edit.
 * Relate navigation collects relationship classes from the table, the map's tables and layers, and
 * the base class, then wraps each related row or feature in a new identify object tied to a
 * matching map layer or table, or to a new one made on the spot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Hyperlink = SoldeVik.IxdaVan.Tools.IdentifyPro.Hyperlinks.Hyperlink;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.esriSystem;
using IxdaVan;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Tools.IdentifyPro.Attributes;

namespace SoldeVik.IxdaVan.Tools.IdentifyPro
{
    /// <summary>
    /// Identify result for a row of a standalone table. The protected constructor takes a layer so
    /// that subclasses can reuse the same row handling, and related features are wrapped as
    /// XtFeatureIdentifyObject.
    /// </summary>
    public class XtRowIdentifyObject : XtIdentifyObject
    {
        /// <summary>
        /// Current row. It is null when the identify result is not a row result, and RefreshRow
        /// replaces it after each save.
        /// </summary>
        protected IRow _row;
        /// <summary>
        /// The same reference as _row, cast to IObject. It is null when the row is not an object,
        /// and saving and joined lookups write through it.
        /// </summary>
        protected IObject _object;
        protected IMap _map;
        private bool _isEditable;
        /// <summary>
        /// When true, AddField puts the OID attribute at index 0 and the geometry attribute at
        /// index 1.
        /// </summary>
        protected bool _forceAddOidFirst = true;
        /// <summary>
        /// Per-class cache for GetSubtypeDal. A null value records a class without subtypes, so
        /// that class is not checked again.
        /// </summary>
        private IDictionary<IClass, SubtypeCatalog> _subtypes = new Dictionary<IClass, SubtypeCatalog>();
        /// <summary>
        /// Set once _isEditable has been computed, so the dataset is asked only on the first read.
        /// </summary>
        private bool _isEditableSet;
        /// <summary>
        /// Filled on the first read of Joins and kept for the life of this object.
        /// </summary>
        protected IList<IRelQueryTable> _joins;

        public XtRowIdentifyObject(IIdentifyObj obj, IStandaloneTable table, IMap map)
            : base(obj, table)
        {
            // The as-cast yields null for a non-row identify result, and then _row, _object and
            // the OID-based members have no row to work with.
            _row = (_identifyObject as IRowIdentifyObject)?.Row;
            if (_row != null)
                _row = _row.Table.GetRow(_row.OID);
            _object = _row as IObject;
            _map = map;
        }

        protected XtRowIdentifyObject(IIdentifyObj obj, ILayer layer, IMap map)
            : base(obj, layer)
        {
            _row = (_identifyObject as IRowIdentifyObject)?.Row;
            if (_row != null)
                _row = _row.Table.GetRow(_row.OID);
            _object = _row as IObject;
            _map = map;
        }

        internal IStandaloneTable Table => _table;

        internal virtual int OID => _row.OID;

        internal virtual IObjectClass ObjectClass => (IObjectClass)_table.Table;

        /// <summary>
        /// Computed once and cached. A dataset that is not read-only is editable, a dataset whose
        /// IsReadOnly call throws is treated as editable, and a class that is not a dataset is not
        /// editable.
        /// </summary>
        internal virtual bool IsEditable
        {
            get
            {
                if (!_isEditableSet)
                {
                    var dataset = ObjectClass as IDataset;
                    if (dataset != null)
                    {
                        try
                        {
                            _isEditable = !dataset.IsReadOnly();
                        }
                        catch
                        {
                            _isEditable = true;
                        }
                    }
                    else
                        _isEditable = false;
                    _isEditableSet = true;
                }
                return _isEditable;
            }
        }

        /// <summary>
        /// For a joined table this is the joined display table, when it is an object class, and
        /// otherwise the base class. The relate lookups use it as the map-side class.
        /// </summary>
        internal virtual IObjectClass DisplayObjectClass => (_table as IDisplayTable)?.DisplayTable as IObjectClass ?? ObjectClass;

        public override string DisplayName
        {
            // A table with a label expression evaluates it against the row wrapped as a feature.
            // Otherwise the display field's value is used, for example a display field NAME
            // holding "Main St" gives "Main St". An empty display field or any error gives an
            // empty string, and errors are logged.
            get
            {
                var str = string.Empty;
                try
                {
                    var exprDisplay = _table as IDisplayString;
                    if (exprDisplay != null)
                    {
                        var exprProperties = exprDisplay.ExpressionProperties;
                        var expr = exprProperties.Expression;
                        str = exprProperties.ExpressionParser.SetExpression("", expr)
                            .FindLabel(new RowToFeatureWrapper(_row));
                    }
                    else
                    {
                        var displayField = _table.DisplayField;
                        if (!string.IsNullOrEmpty(displayField))
                        {
                            var field = Fields.FindField(displayField);
                            str = Convert.ToString(_row.Value[field]);
                        }
                    }
                }
                catch (Exception e)
                {
                    Logger.Error(e);
                }
                return str;
            }
        }

        /// <summary>
        /// For example, OID 42 gives "Row 42".
        /// </summary>
        public override string Name => $"Row {OID}";

        public override object Row => _row;

        public override bool Deleteable => true;

        public override bool Selectable => true;

        public override bool IsSelected
        {
            // Returns false when the table has no selection support or no selection set. Otherwise
            // it checks this row's OID against the selected IDs.
            get
            {
                var tableSel = _table as ITableSelection;
                var selectionSet = tableSel?.SelectionSet;
                if (selectionSet is null)
                    return false;
                var oid = _row?.OID;
                return InSelection(oid, selectionSet);
            }
        }

        /// <summary>
        /// Returns false for an empty selection or a missing OID. Otherwise it scans the selection
        /// IDs one by one.
        /// </summary>
        protected static bool InSelection(int? oid, ISelectionSet selectionSet)
        {
            if (selectionSet.Count == 0) return false;
            if (!oid.HasValue)
                return false;
            return selectionSet.IDs.AsEnumerable().Contains(oid.Value);
        }

        /// <summary>
        /// Returns the raw value at the given field index. Non-null raster and blob values are
        /// wrapped in XtRasterValue and XtBlobValue so they can be shown, and null or DBNull is
        /// passed through unchanged. ApplyValue unwraps these wrappers again on save.
        /// </summary>
        internal virtual object GetFieldValue(int value)
        {
            var item = _row.Value[value];
            var type = _row.Fields.Field[value].Type;
            object data = item;
            if (!ObjectChecks.IsNullOrDbNull(item))
            {
                switch (type)
                {
                    case esriFieldType.esriFieldTypeRaster:
                        data = new XtRasterValue(_row.Value[value] as IRasterValue);
                        break;
                    case esriFieldType.esriFieldTypeBlob:
                        data = new XtBlobValue(_row.Value[value] as IMemoryBlobStream);
                        break;
                }
            }

            return data;

        }

        internal virtual ITableFields Fields => (ITableFields)_table;

        protected virtual IOrderedLayerFields OrderedFields => _table as IOrderedLayerFields;

        /// <summary>
        /// Uses the ordered field infos when the table provides them, mapping each field name to
        /// its index and skipping names that FindField cannot resolve (-1). Otherwise it walks
        /// every field by index. A failure on one field is logged and skipped, so the other
        /// attributes are still built. shapeField is shared across the calls so that placing the
        /// OID moves where the geometry goes.
        /// </summary>
        internal override IXtAttribute[] BuildAttributes()
        {
            var attrs = new List<IXtAttribute>();
            var ordfields = OrderedFields;
            var fields = ordfields?.FieldInfos;
            var shapeField = 0;
            if (fields != null)
            {
                for (int i = 0, count = fields.Count; i < count; i++)
                {
                    try
                    {
                        var fieldName = fields.FieldName[i];
                        var field = Fields.FindField(fieldName);
                        if(field >= 0)
                            AddField(field, ref attrs, ref shapeField);
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex);
                    }
                }
            }
            else
            {
                var fieldCount = Fields.FieldCount;
                for (var i = 0; i < fieldCount; i++)
                {
                    try
                    {
                        AddField(i, ref attrs, ref shapeField);
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex);
                    }
                }
            }
            return attrs.ToArray();
        }

        protected virtual ITableAttachments TableAttachments => _table.Table as ITableAttachments;

        public override bool CanEditAttachments => TableAttachments != null;

        public override bool HasAttachments
        {
            // Returns false when the table has no attachment support or attachments are not
            // enabled. Otherwise it asks the attachment manager for attachments whose parent is
            // this OID.
            get
            {
                var tableAttachments = TableAttachments;
                if (tableAttachments?.HasAttachments != true)
                    return false;
                // The manager looks attachments up by a list of parent IDs, so a one-element array
                // is built holding this row's OID.
                ILongArray oids = new LongArrayClass();
                oids.Add(OID);
                return tableAttachments.AttachmentManager.GetAttachmentsByParentIDs(oids, true).AsEnumerable().Any();

            }
        }

        /// <summary>
        /// Returns an empty array when attachments are not enabled. Each native attachment is
        /// paired with the manager that supplied it.
        /// </summary>
        public override Attachment[] GetAttachments()
        {
            IAttachmentManager manager;
            var tableAttachments = TableAttachments;
            if (tableAttachments?.HasAttachments != true)
                return new Attachment[0];
            ILongArray oids = new LongArrayClass();
            oids.Add(OID);
            manager = tableAttachments.AttachmentManager;
            return
                manager.GetAttachmentsByParentIDs(oids, true)
                    .AsEnumerable()
                    .Select(a => new Attachment(manager, a))
                    .ToArray();
        }

        /// <summary>
        /// Does nothing when the table lacks attachment support. The first attachment added turns
        /// on attachments for the table, and then the attachment is stored under this OID.
        /// </summary>
        public override void AddAttachment(Attachment attachment)
        {
            if (!CanEditAttachments)
                return;
            if (!TableAttachments.HasAttachments)
                TableAttachments.AddAttachments();
            TableAttachments.AttachmentManager.AddAttachment(OID, attachment.NativeAttachment);
        }

        public override void UpdateAttachment(Attachment attachment)
        {
            if (!CanEditAttachments)
                return;
            TableAttachments.AttachmentManager.UpdateAttachment(attachment.NativeAttachment);
        }

        /// <summary>
        /// Does nothing when attachments are not enabled. Otherwise it deletes by attachment ID.
        /// </summary>
        public override void DeleteAttachment(Attachment attachment)
        {
            var tableAttachments = TableAttachments;
            if (tableAttachments?.HasAttachments != true)
                return;
            TableAttachments.AttachmentManager.DeleteAttachment(attachment.AttachmentId);
        }

        public override bool CanRelate => true;

        public override bool HasRelates(IXtIdentifyObject parentRelate)
        {
            // Two views are checked. The map view uses the held row and the display class. The
            // database view uses a row fetched again by OID and the base class. A parent that is
            // not a row identify object gives null parent classes, so no relationship is excluded
            // as the way back.
            var classRCs = _table.GetRelates().ToArray();
            var mapObj = (IObject)_row;
            var mapClass = DisplayObjectClass;
            var dbObj = (IObject)_table.Table.GetRow(OID);
            var dbClass = ObjectClass;
            var parentMapClass = (parentRelate as XtRowIdentifyObject)?.DisplayObjectClass;
            var parentDbClass = (parentRelate as XtRowIdentifyObject)?.ObjectClass;

            return RelatesHasObjects(classRCs, mapObj, mapClass,  dbObj, dbClass, parentMapClass, parentDbClass);
        }

        public override IXtIdentifyObject[] GetRelates(IXtIdentifyObject parentRelate)
        {
            // Same setup as HasRelates. GetRelates also marks relate-key attributes before
            // collecting the related objects.
            var classRCs = _table.GetRelates().ToArray();
            var mapObj = (IObject)_row;
            var mapClass = DisplayObjectClass;
            var dbObj = (IObject)_table.Table.GetRow(OID);
            var dbClass = ObjectClass;
            var parentMapClass = (parentRelate as XtRowIdentifyObject)?.DisplayObjectClass;
            var parentDbClass = (parentRelate as XtRowIdentifyObject)?.ObjectClass;
            return GetRelates(classRCs, mapObj, mapClass, dbObj, dbClass, parentMapClass, parentDbClass);
        }

        /// <summary>
        /// The map-side set is the given relationship classes plus those from the map's standalone
        /// tables and layers whose destination is this class, in either its base or its display
        /// form. The database-side set holds all relationship classes of the base class in any
        /// role, except those with one fixed forward label. Returns true once either side finds a
        /// related object.
        /// </summary>
        protected bool RelatesHasObjects(IEnumerable<IRelationshipClass> classRCs, IObject mapObj,
            IObjectClass mapClass, IObject dbObj, IObjectClass dbClass, IObjectClass parentMapClass, IObjectClass parentDbClass)
        {
            var mapClassRCs = classRCs
                .Concat(_map.GetStandaloneTables()
                    .OfType<IRelationshipClassCollection>()
                    .SelectMany(coll => coll.GetRelates())
                    .Where(rc => rc.DestinationClass == dbClass || rc.DestinationClass == mapClass))
                .Concat(_map.get_Layers(null, true)
                    .AsEnumerable()
                    .OfType<IRelationshipClassCollection>()
                    .SelectMany(coll => coll.GetRelates())
                    .Where(rc => rc.DestinationClass == dbClass || rc.DestinationClass == mapClass));
            var attributedClassRCs = dbClass.get_RelationshipClasses(esriRelRole.esriRelRoleAny)
                .AsEnumerable()
                .Where(rc => rc.ForwardPathLabel != StringLookup.Decrypt("", 61498));

            return mapClassRCs.Any(rc => HasObjectAtTheDestinationClass(_map, mapObj, mapClassRCs, mapClass, parentMapClass))
                || attributedClassRCs.Any(rc => HasObjectAtTheDestinationClass(_map, dbObj, attributedClassRCs, dbClass, parentDbClass));
        }


        /// <summary>
        /// Marks relate keys and then returns the related objects from both the map view and the
        /// database view.
        /// </summary>
        protected IXtIdentifyObject[] GetRelates(IEnumerable<IRelationshipClass> classRCs, IObject mapObj, IObjectClass mapClass,
            IObject dbObj, IObjectClass dbClass, IObjectClass parentMapClass, IObjectClass parentDbClass)
        {
            var mapClassRCs = classRCs
                .Concat(_map.GetStandaloneTables()
                    .OfType<IRelationshipClassCollection>()
                    .SelectMany(coll => coll.GetRelates())
                    .Where(rc => rc.DestinationClass == dbClass || rc.DestinationClass == mapClass))
                .Concat(_map.get_Layers(null, true)
                    .AsEnumerable()
                    .OfType<IRelationshipClassCollection>()
                    .SelectMany(coll => coll.GetRelates())
                    .Where(rc => rc.DestinationClass == dbClass || rc.DestinationClass == mapClass))
                .Distinct();
            var attributedClassRCs = dbClass.get_RelationshipClasses(esriRelRole.esriRelRoleAny)
                .AsEnumerable()
                .Where(rc => rc.ForwardPathLabel != StringLookup.Decrypt("", 61498));
            // Relate keys are compared in lower case. For example, an origin primary key
            // "ParcelID" on dataset "parcels" gives "parcelid" and "parcels.parcelid", so an
            // attribute named "PARCELID" is marked as a key.
            var relationshipLabels = mapClassRCs.Union(attributedClassRCs).Select(rc => rc.OriginPrimaryKey.ToLower()).ToArray();
            var qualifiedLabels = relationshipLabels.Select(a => (dbClass as IDataset)?.Name + "." + a).ToArray();

            var attributes = this.Attributes.OfType<XtTableAttribute>().ToArray();
            for (int index = 0; index < attributes.Length; index++)
            {
                XtTableAttribute table = attributes[index];
                table.IsRelateKey = relationshipLabels.Contains(table.Name.ToLower()) ||
                    qualifiedLabels.Contains(table.Name.ToLower());
            }

            var mapRelatedObjects = RelateObjects(_map, mapObj, mapClassRCs, mapClass, parentMapClass);

            var dbRelatedObjects = RelateObjects(_map, dbObj, attributedClassRCs, dbClass, parentDbClass);

            var objects = mapRelatedObjects.Union(dbRelatedObjects).ToArray();
            return objects;
        }

        /// <summary>
        /// True when any of the relationship classes yields at least one related object for obj.
        /// </summary>
        private static bool HasObjectAtTheDestinationClass(IMap map, IObject obj, IEnumerable<IRelationshipClass> classRCs,
            IObjectClass parentClass, IObjectClass neighborClass)
        {
            return classRCs.Any(rc => HasObjectAtTheDestinationClass(map, obj, rc, parentClass, neighborClass));
        }

        /// <summary>
        /// Gathers wrappers from each relationship class in turn. A failing class adds nothing,
        /// because the single-class overload logs the error and returns an empty list.
        /// </summary>
        private static List<XtRowIdentifyObject> RelateObjects(IMap map, IObject obj, IEnumerable<IRelationshipClass> classRCs, IObjectClass currentClass, IObjectClass neighborClass)
        {
            var objects = new List<XtRowIdentifyObject>();
            foreach (var rc in classRCs)
            {
                var relObjects = RelateObjects(map, obj, rc, currentClass, neighborClass);
                objects.AddRange(relObjects);
            }
            return objects;
        }

        private static bool HasObjectAtTheDestinationClass(IMap map, IObject obj, IRelationshipClass rc, IObjectClass parentClass, IObjectClass neighborClass)
        {
            // The neighbour is the class at the other end of rc from parentClass. If parentClass
            // is on neither end, neighbour stays null and the method returns false.
            IObjectClass neighbor = null;
            if (parentClass == rc.DestinationClass)
                neighbor = rc.OriginClass;
            else if (parentClass == rc.OriginClass)
                neighbor = rc.DestinationClass;

            // Skips the way back. For example, if the user came from class A to class B and rc
            // links A and B, the neighbour is A, which equals neighborClass, so the result is
            // false.
            if (parentClass != null && neighbor == neighborClass)
                return false;
            // A feature-class neighbour counts only related features. A table neighbour counts
            // only related rows.
            if (neighbor is IFeatureClass)
                return rc.GetObjectsRelatedToObject(obj).AsEnumerable().OfType<IFeature>().Any();
            else if (neighbor is ITable)
                return rc.GetObjectsRelatedToObject(obj).AsEnumerable().OfType<IRow>().Any();
            return false;
        }

        private static List<XtRowIdentifyObject> RelateObjects(IMap map, IObject obj, IRelationshipClass rc, IObjectClass parentClass, IObjectClass neighborClass)
        {
            // Resolves the neighbour class in the same way as HasObjectAtTheDestinationClass and
            // returns an empty list for the way back. A feature on two map layers yields two
            // wrappers, one per layer. Any error is logged and whatever was collected so far is
            // returned.
            var objects = new List<XtRowIdentifyObject>();
            try
            {
                IObjectClass neighbor = null;
                if (parentClass == rc.DestinationClass)
                    neighbor = rc.OriginClass;
                else if (parentClass == rc.OriginClass)
                    neighbor = rc.DestinationClass;

                if (parentClass != null && neighbor == neighborClass)
                    return objects;

                if (neighbor is IFeatureClass)
                {
                    // A layer matches when its feature class or its display feature class is the
                    // neighbour class.
                    List<IFeatureLayer> relatedFeatureLayers = map.get_Layers(null, true).AsEnumerable().OfType<IFeatureLayer>().Where(a =>
                    {
                        if (a.FeatureClass == neighbor as IFeatureClass)
                            return true;
                        var fc = (a as IGeoFeatureLayer)?.DisplayFeatureClass;
                        return fc == neighbor as IFeatureClass;
                    }).ToList();
                    // When no map layer shows the neighbour class, a layer that is not in the map
                    // is built for it, matching annotation, coverage annotation or plain features.
                    if (relatedFeatureLayers.Count == 0)
                    {
                        IFeatureClass fc = neighbor as IFeatureClass;
                        IFeatureLayer fl;
                        if (fc.FeatureType == esriFeatureType.esriFTAnnotation)
                            fl = (IFeatureLayer)fc.OpenAnnotationLayer();
                        else if (fc.FeatureType == esriFeatureType.esriFTCoverageAnnotation)
                            fl = new CoverageAnnotationLayerClass { Name = fc.AliasName, FeatureClass = fc };
                        else
                            fl = new FeatureLayerClass { Name = fc.AliasName, FeatureClass = fc };
                        relatedFeatureLayers.Add(fl);
                    }
                    var features = rc.GetObjectsRelatedToObject(obj).AsEnumerable().OfType<IFeature>();
                    var objs = relatedFeatureLayers.SelectMany(a => LowCode(features, a, map));
                    objects.AddRange(objs);

                }
                else
                {
                    ITable table;
                    if ((table = neighbor as ITable) == null)
                        return objects;

                    // A map table matches when its table or its display table is the neighbour
                    // table. When none matches, a new standalone table named after the dataset is
                    // used.
                    List<IStandaloneTable> inTables = map.GetStandaloneTables()
                        .Where(a => a.Table == table || (a as IDisplayTable)?.DisplayTable == table).ToList();
                    if (inTables.Count == 0)
                        inTables.Add(new StandaloneTableClass { Name = (table as IDataset)?.Name, Table = table });
                    var rows = rc.GetObjectsRelatedToObject(obj).AsEnumerable().OfType<IRow>().ToList();
                    var objs = inTables.SelectMany(a => LowCode(rows, a, map));
                    objects.AddRange(objs);
                }
            }
            catch (Exception e)
            {
                Logger.Error(e, StringLookup.Decrypt("", 59792));
            }
            return objects;
        }

        /// <summary>
        /// Lazy generators that wrap each related feature or row with the layer or table it was
        /// matched to.
        /// </summary>
        private static IEnumerable<XtRowIdentifyObject> LowCode(IEnumerable<IFeature> features, ILayer layer, IMap map)
        {
            foreach (var feature in features)
                yield return new XtFeatureIdentifyObject(new SimpleIdentifyObjectClass { Row = feature }, layer, map);
        }

        private static IEnumerable<XtRowIdentifyObject> LowCode(IEnumerable<IRow> rows, IStandaloneTable table, IMap map)
        {
            foreach (var row in rows)
                yield return new XtRowIdentifyObject(new SimpleIdentifyObjectClass { Row = row }, table, map);
        }

        /// <summary>
        /// Null here, so hyperlinks are not available unless a subclass supplies a container.
        /// </summary>
        protected virtual IHyperlinkContainer HyperlinkContainer => null;


        public override bool CanEditHyperlinks => HyperlinkContainer != null;

        public override bool HasHyperlinks
        {
            // Returns false without a container. Otherwise it looks for any hyperlink in the
            // container tied to this OID.
            get
            {
                var container = HyperlinkContainer;
                if (container == null)
                    return false;
                return GeoExtensions.EnumerateHyperlinks(container, OID).Any();
            }
        }

        /// <summary>
        /// Does nothing when hyperlinks cannot be edited. The hyperlink is stamped with this row's
        /// OID before it is added, so later lookups by OID find it.
        /// </summary>
        public override void AddHyperlink(Hyperlink hyperlink)
        {
            if (!CanEditHyperlinks)
                return;

            hyperlink.NativeFeatureId = OID;
            HyperlinkContainer.AddHyperlink(hyperlink.NativeHyperlink);
        }

        /// <summary>
        /// Does nothing when this row has no hyperlinks. The hyperlink is removed by its index in
        /// the container, and an index of -1 or below means it was not found.
        /// </summary>
        public override void DeleteHyperlink(Hyperlink hyperlink)
        {
            if (!HasHyperlinks)
                return;
            var hls = HyperlinkContainer;
            var idx = GeoExtensions.IndexOfHyperlink(hls, hyperlink.NativeHyperlink);
            if (idx <= -1)
                return;
            hls.RemoveHyperlink(idx);
        }

        /// <summary>
        /// Each native hyperlink tied to this OID is wrapped in a Hyperlink.
        /// </summary>
        public override Hyperlink[] GetHyperlinks()
        {
            return !HasHyperlinks
                ? new Hyperlink[0]
                : GeoExtensions.EnumerateHyperlinks(HyperlinkContainer, OID).Select(h => new Hyperlink(h)).ToArray();
        }

        /// <summary>
        /// Plain table rows have no geometry.
        /// </summary>
        public override IGeometry Geometry => null;

        protected virtual bool HasJoins => _table.HasJoins();

        /// <summary>
        /// GetAllJoins is reversed once and cached, and FindJoinedObject searches the joins in this
        /// order.
        /// </summary>
        protected virtual IList<IRelQueryTable> Joins => _joins ?? (_joins = _table.GetAllJoins().Reverse().ToList());

        public override void Save()
        {
            // Joined tables must write each edited field to the source object that owns it, so
            // they take a separate path.
            if (HasJoins)
                SaveJoinedRow();
            else
                SaveRow();
            // Clears the dirty state only after a successful write. A thrown exception leaves the
            // edits pending.
            RefreshValues();
            // When _layer is null, the layer history update is skipped.
            if (_layer == null)
                return;
            var mapDoc = XtMetadataEditorTool.GetDataHistoryEditor();
            mapDoc?.UpdateLayerHistory(_layer);
        }

        /// <summary>
        /// Runs in a single edit. The old value of each dirty field is kept so that, if Store
        /// throws, the in-memory values are put back before rethrowing, which also marks the edit
        /// as failed. On success the row is reloaded.
        /// </summary>
        protected void SaveRow()
        {
            Edit((IDataset)_object.Class, () =>
            {
                var oldValues = new Dictionary<int, object>();
                foreach (var value in Attributes.Where(a => a.IsDirty))
                {
                    var index = value.Index;
                    oldValues.Add(index, _object.Value[index]);
                    _object.Value[index] = ApplyValue(value);
                }
                try
                {
                    _object.Store();
                }
                catch (Exception)
                {
                    foreach (var oldValue in oldValues)
                        _object.Value[oldValue.Key] = oldValue.Value;
                    throw;
                }
            });
            RefreshRow();
        }

        protected void SaveJoinedRow()
        {
            // Maps each source object to its field index and an (old, new) value pair, so every
            // object is written and stored once, in its own edit.
            Dictionary<IObject, Dictionary<int, Tuple<object, object>>> cache = new Dictionary<IObject, Dictionary<int, Tuple<object, object>>>();
            foreach (var value in Attributes.Where(a => a.IsDirty))
            {
                var name = value.Name;
                IObject sourceObject = FindJoinedObject(name);
                if (!cache.ContainsKey(sourceObject))
                    cache.Add(sourceObject, new Dictionary<int, Tuple<object, object>>());
                // A qualified field name keeps only its last segment. For example, "owners.NAME"
                // becomes "NAME", which is then looked up in the source object's fields.
                name = name.Substring(name.LastIndexOf('.') + 1);
                int index = sourceObject.Fields.FindField(name);
                cache[sourceObject].Add(index, new Tuple<object, object>(sourceObject.Value[index], ApplyValue(value)));
            }
            // Tracks the objects whose Store succeeded, so that only those are rolled back on
            // failure.
            var stored = new Dictionary<IObject, Dictionary<int, Tuple<object, object>>>();
            try
            {
                foreach (var dic in cache)
                    Edit((IDataset)dic.Key.Class, () =>
                    {
                        foreach (var cur in dic.Value)
                        {
                            dic.Key.Value[cur.Key] = cur.Value.Item2;
                        }
                        dic.Key.Store();
                        stored.Add(dic.Key, dic.Value);
                    });
            }
            catch (Exception)
            {
                // Rollback writes the old values back and stores each object in a new edit. A
                // rollback that fails is swallowed, and the object stays in stored, which leads to
                // the error log below. The original exception is then rethrown.
                foreach (var dic in stored.ToList())
                    Edit((IDataset)dic.Key.Class, () =>
                    {
                        try
                        {
                            foreach (var cur in dic.Value)
                            {
                                dic.Key.Value[cur.Key] = cur.Value.Item1;
                            }
                            dic.Key.Store();
                            stored.Remove(dic.Key);
                        }
                        catch
                        {
                        }
                    });
                if (stored.Any())
                    Logger.Error("Cannot remove all registers");
                throw;
            }
            RefreshRow();
        }

        /// <summary>
        /// Reloads the row through the display table by OID, so joined fields are included. If no
        /// row matches, NextRow gives null and both _row and _object become null. Errors are logged
        /// and leave the previous row in place.
        /// </summary>
        internal virtual void RefreshRow()
        {
            ICursor c = null;            
            try
            {
                var table = (IDisplayTable)_table;
                c = table.SearchDisplayTable(
                    new QueryFilterClass
                    {
                        WhereClause = $"{table.DisplayTable.OIDFieldName} = {OID}"
                    }, false);
                _row = c.NextRow();
                _object = _row as IObject;
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }
            finally
            {
                if (c != null)
                {
                    // The cursor is a COM object and is released in finally, whether or not the
                    // query succeeded.
                    Marshal.ReleaseComObject(c);
                }
            }
        }

        /// <summary>
        /// Discards every dirty attribute. Save calls it after a successful write, and Discard
        /// calls it to drop pending edits.
        /// </summary>
        void RefreshValues()
        {
            foreach (var value in Attributes.Where(a => a.IsDirty))
                value.Discard();
        }

        public override void Discard()
        {
            RefreshValues();
        }

        /// <summary>
        /// Fetches the row by OID from the base table and deletes it inside an edit. On failure it
        /// returns false with a localized message naming the row, and logs the error. The attribute
        /// lets .NET Framework catch corrupted-state exceptions here as well.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        public override bool Delete(out string error)
        {
            error = null;
            try
            {
                Edit((IDataset)_table.Table, () =>
                {
                    _table.Table.GetRow(OID).Delete();
                });
                return true;
            }
            catch (Exception e)
            {
                error = string.Format(IdentifyProResources.LocalizedText19, Name);
                Logger.Error(e, error);
                return false;
            }
        }

        /// <summary>
        /// obj must first be an XtFeatureIdentifyObject. The two objects are then equal when they
        /// share the same ObjectClass and the same row OID, and two missing rows also compare
        /// equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            var fromATable = obj as XtFeatureIdentifyObject;
            if (fromATable == null) return false;
            var asRowObj = obj as XtRowIdentifyObject;

            if (asRowObj == null) return false;
            var toATable = (XtRowIdentifyObject)obj;
            if (ObjectClass != toATable.ObjectClass)
                return false;
            return
                (_row?.OID is null ? (int?)null : _row?.OID)== (toATable._row?.OID is null ? (int?)null : toATable._row?.OID);
        }

        /// <summary>
        /// Returns null for a null object or class, and null for a class without subtypes. Each
        /// class is looked at once, and later calls read from _subtypes.
        /// </summary>
        internal SubtypeCatalog GetSubtypeDal(IObject obj)
        {
            var objectClass = obj?.Class;
            if (objectClass == null)
                return null;
            if (!_subtypes.ContainsKey(objectClass))
            {
                var subtypes = objectClass as ISubtypes;
                _subtypes.Add(objectClass,
                    subtypes != null && subtypes.HasSubtype ? new SubtypeCatalog(subtypes, objectClass.Fields) : null);
            }
            return _subtypes[objectClass];
        }

        /// <summary>
        /// Unwraps the raster and blob wrappers made by GetFieldValue back to native values. A null
        /// result becomes DBNull.Value, so the field is written as empty.
        /// </summary>
        private static object ApplyValue(IXtAttribute attribute)
        {
            var value = attribute.Value;
            switch (attribute.Type)
            {
                case XtAttributeType.Raster:
                    var rasterAttr = value as XtRasterValue;
                    value = rasterAttr?.Value;
                    break;
                case XtAttributeType.Blob:
                    var blobAttr = value as XtBlobValue;
                    value = blobAttr?.Value;
                    break;
            }
            if (value == null)
                value = DBNull.Value;
            return value;
        }

        /// <summary>
        /// Without joins the field belongs to this row's own object. With joins, the first join
        /// whose tables own the field supplies the object, and null is returned when none does.
        /// </summary>
        internal IObject FindJoinedObject(string name)
        {
            IObject obj = null;
            if (Joins != null && Joins.Count > 0)
                foreach (var join in Joins)
                {
                    if ((obj = FindOriginalObject(join, name, OID)) != null)
                        break;
                }
            else
                obj = _object;
            return obj;
        }

        /// <summary>
        /// Finds which table owns the field. If it is the source table, the row is read by OID. If
        /// it is the destination table, the first object related to the source row is returned. If
        /// the destination is itself a join, the search repeats inside it using that related
        /// object's OID. Returns null when the join exposes no field info or no base table.
        /// </summary>
        protected static IObject FindOriginalObject(IRelQueryTable join, string name, int oid)
        {
            var joinWithInfo = join as IRelQueryTableInfo;
            if (joinWithInfo == null)
                return null;
            var table = joinWithInfo.GetBaseTableOfField(name);
            var source = join.SourceTable;
            if (table != null)
            {
                if (table == source)
                    return join.SourceTable.GetRow(oid) as IObject;
                
                if (table == join.DestinationTable)
                {
                    var obj = join.SourceTable.GetRow(oid) as IObject;
                    return join.RelationshipClass.GetObjectsRelatedToObject(obj).AsEnumerable().OfType<IObject>()
                        .ToList().FirstOrDefault();
                }
                var relTable = join.DestinationTable as IRelQueryTable;
                if (table != null && relTable != null)
                {
                    var obj = join.SourceTable.GetRow(oid) as IObject;
                    var objRelated = join.RelationshipClass.GetObjectsRelatedToObject(obj).AsEnumerable().OfType<IObject>()
                        .ToList().FirstOrDefault();
                    return FindOriginalObject(relTable, name, objRelated.OID);
                }
            }
            return null;
        }

        /// <summary>
        /// Wraps the action in ShapefileWorkspaceEditor calls on the dataset's workspace. The
        /// closing call in finally receives failed = true when the action threw, and the exception
        /// still propagates to the caller.
        /// </summary>
        protected static void Edit(IDataset dataset, Action editOperation)
        {
            var edit = new ShapefileWorkspaceEditor(dataset.Workspace);
            var failed = false;
            edit.SetEditingState(false);
            try
            {
                editOperation?.Invoke();
            }
            catch (Exception)
            {
                failed = true;
                throw;
            }
            finally
            {
                edit.SetEditingState(failed, @"");
            }
        }

        /// <summary>
        /// Raster fields get a RasterAttribute, and every other field gets an XtTableAttribute. For
        /// example, with forcing on, fields [Name, Shape, OID] become [Name], then Shape is
        /// inserted at 0 giving [Shape, Name], then OID is inserted at 0 giving [OID, Shape, Name].
        /// With forcing off, shapeField stays 0, so the geometry always goes first.
        /// </summary>
        private void AddField(int field, ref List<IXtAttribute> attributes, ref int shapeField)
        {
            var fieldData = Fields.Field[field];
            switch (fieldData.Type)
            {
                case esriFieldType.esriFieldTypeOID:
                    if (!_forceAddOidFirst)
                        attributes.Add(new XtTableAttribute(this, field));
                    else
                    {
                        attributes.Insert(0, new XtTableAttribute(this, field));
                        shapeField = 1;
                    }
                    break;
                case esriFieldType.esriFieldTypeGeometry:
                    var shapeData = new XtTableAttribute(this, field);
                    attributes.Insert(shapeField, shapeData);
                    break;
                case esriFieldType.esriFieldTypeRaster:
                    var rasterValue = new RasterAttribute(this, field);
                    attributes.Add(rasterValue);
                    break;
                default:
                    var displayString = new XtTableAttribute(this, field);
                    attributes.Add(displayString);
                    break;
            }
        }
    }
}
