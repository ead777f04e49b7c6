/*
 * Wraps one attribute table (a layer or standalone table taken from a ToolContext) and exposes its
 * editor, map, dataset, selection, subtypes and the chain of relationship query tables (joins)
 * layered over it. The constructor checks the context, stores its parts and calls
 * InitializeRelations. That walks the join chain from the display table down to its source,
 * records every join and every leaf table with the join it hangs from, and gathers relationship
 * classes from the table and from every map whose destination is the base table. It then copies
 * display characteristics from the document's table properties. HasConsistentChain and
 * HasUnregisteredRelationships compare that cached state with the live table, and
 * GetRelatedRowStatus uses the cached leaf/join pairs to classify an edited row.
 */
namespace AttributeTable
{
    #region using directives

    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Linq;
    using System.Runtime.InteropServices;

    using ESRI.ArcGIS.ADF;
    using ESRI.ArcGIS.ArcMapUI;
    using ESRI.ArcGIS.Carto;
    using ESRI.ArcGIS.Editor;
    using ESRI.ArcGIS.esriSystem;
    using ESRI.ArcGIS.Geodatabase;
    using ESRI.ArcGIS.GeoDatabaseUI;

    using SoldeVik.AttributeInfo.Properties;
    using SoldeVik.Utils.AL;
    using SoldeVik.Utils.Logging;

    #endregion

    /// <summary>
    /// An instance stays tied to one attribute table for its whole life. The lists and the
    /// dictionary are cleared and refilled in place rather than replaced, so the read-only wrappers
    /// built over them keep showing the current contents.
    /// </summary>
    internal class RelatedTableManager
    {
        private readonly IEditor editor;
        private readonly IEditEvents_Event editEvents;
        private readonly IAttributeTable attributeTable;
        private readonly ISubtypes subtypes;
        private readonly IMxDocument mxDocument;
        /// <summary>
        /// One pair per non-join table reached while walking the chain, each with the join it was
        /// reached from. When the table is not related the walk starts from null, so the list holds
        /// a single pair whose table and join are both null.
        /// </summary>
        private readonly List<TableRelationPair> tableRelations;
        /// <summary>
        /// Joins on the source-side spine only, outermost first: index 0 is the join the display
        /// table exposes, and the last entry is the join whose source is the real table.
        /// </summary>
        private readonly List<IRelQueryTable> relQueryTables;
        /// <summary>
        /// Keyed by a formatted relationship name plus an origin flag. Dictionary.Add throws if two
        /// classes produce the same name and flag.
        /// </summary>
        private readonly Dictionary<NamedFlag, IRelationshipClass> relationships;
        /// <summary>
        /// Filled only by the raster-layer fallback in GetFieldInfo, keyed by the IField reference
        /// returned from the table's field collection.
        /// </summary>
        private readonly Dictionary<IField, IFieldInfo> fieldInfoCache;
        private ReadOnlyCollection<TableRelationPair> tableRelationsReadOnly;
        private ReadOnlyCollection<IRelQueryTable> relQueryTablesReadOnly;
        private IMap map;
        private TableAppearance characteristicsCopier;

        /// <summary>
        /// Throws ArgumentNullException for a null context and ArgumentException when the context
        /// carries no attribute table. The collections are created before these checks.
        /// </summary>
        internal RelatedTableManager(ToolContext vs)
        {
            this.tableRelations = new List<TableRelationPair>();
            this.relQueryTables = new List<IRelQueryTable>();
            this.relationships = new Dictionary<NamedFlag, IRelationshipClass>();
            this.fieldInfoCache = new Dictionary<IField, IFieldInfo>();
            if (vs == null)
            {
                throw new ArgumentNullException(ResourceLoader.LookupString(15273));
            }

            IAttributeTable attributeTable = vs.AttributeTable;

            if (attributeTable == null)
            {
                throw new ArgumentException(ResourceLoader.LookupString(15258), ResourceLoader.LookupString(15273));
            }

            this.attributeTable = vs.AttributeTable;
            // BaseTable reads through attributeTable, so this must follow its assignment. The
            // result is null when the underlying table does not implement ISubtypes.
            this.subtypes = this.BaseTable as ISubtypes;
            this.mxDocument = vs.MxDocument;
            this.editor = vs.Editor;
            // Null when there is no editor or the editor does not expose edit events. The Has*
            // properties let callers test for this.
            this.editEvents = this.editor as IEditEvents_Event;
            this.Map = vs.Map;
            // Must come last: building the chain and loading relationships read Table, and loading
            // relationships and copying characteristics read mxDocument.
            this.InitializeRelations();
        }

        /// <summary>
        /// Builds a fresh TableAppearance. Every table property whose layer or standalone table is
        /// this table is applied in turn, with the document-wide characteristics as the second
        /// argument. If no entry leaves the copier ready, the document-wide characteristics are
        /// used for both arguments.
        /// </summary>
        internal void SyncTableCharacteristics()
        {
            var enumTableProperties = this.mxDocument.TableProperties.IEnumTableProperties;
            // Reset so Next begins at the first entry, wherever an earlier walk of this enumerator
            // stopped.
            enumTableProperties.Reset();
            this.CharacteristicsCopier = new TableAppearance();
            var tableChars = (ITableCharacteristics)this.mxDocument.TableProperties;
            ITableProperty3 tableProperty;

            while ((tableProperty = (ITableProperty3)enumTableProperties.Next()) != null)
            {
                if (tableProperty.Layer == this.Table
                    || tableProperty.StandaloneTable == this.Table)
                {
                    this.CharacteristicsCopier.SetCharacteristics((ITableCharacteristics)tableProperty, tableChars);
                }
            }

            if (!this.CharacteristicsCopier.IsReady)
            {
                this.CharacteristicsCopier.SetCharacteristics(tableChars, tableChars);
            }
        }

        /// <summary>
        /// Rebuilds all cached state and can be called again after joins or relationships change:
        /// the chain lists and relationship dictionary are cleared first, and the appearance copier
        /// is replaced.
        /// </summary>
        internal void InitializeRelations()
        {
            this.BuildTableChain();
            this.LoadRelationships();
            this.SyncTableCharacteristics();
        }

        internal IEditor Editor
        {
            get
            {
                return editor;
            }
        }

        internal bool HasEditor
        {
            get
            {
                return (this.editor != null);
            }
        }

        internal IEditEvents_Event EditEvents
        {
            get
            {
                return editEvents;
            }
        }

        internal bool HasEditEvents
        {
            get
            {
                return (this.editEvents != null);
            }
        }

        internal IMap Map
        {
            get
            {
                return map;
            }
            private set
            {
                map = value;
            }
        }
        
        internal bool HasMap
        {
            get
            {
                return (this.Map != null);
            }
        }

        internal IActiveView ActiveView
        {
            get
            {
                return this.MxDocument.ActiveView;
            }
        }

        internal IActiveViewEvents_Event ActiveViewEvents
        {
            get
            {
                return (IActiveViewEvents_Event)this.Map;
            }
        }

        /// <summary>
        /// An as-cast, so this yields null for objects that are not ITable, whereas Dataset below
        /// casts directly and throws instead.
        /// </summary>
        internal ITable Table
        {
            get
            {
                return attributeTable as ITable;
            }
        }

        internal IDataset Dataset
        {
            get
            {
                return (IDataset)attributeTable;
            }
        }
        
        internal IFeatureLayer FeatureLayer
        {
            get
            {
                return this.attributeTable as IFeatureLayer;
            }
        }

        internal ILayer Layer
        {
            get
            {
                return attributeTable as ILayer;
            }
        }

        /// <summary>
        /// Null both for non-feature layers and for feature layers that report themselves invalid,
        /// so callers never reach a feature class through a broken layer.
        /// </summary>
        internal IFeatureClass FeatureClass
        {
            get
            {
                IFeatureLayer fLayer = this.FeatureLayer;
                return fLayer != null && fLayer.Valid ? fLayer.FeatureClass : null;
            }
        }

        internal IStandaloneTable StandaloneTable
        {
            get
            {
                return attributeTable as IStandaloneTable;
            }
        }

        /// <summary>
        /// The table the attribute table object reports as underlying. Subtypes, index lookups and
        /// the destination test for map relationships all use it.
        /// </summary>
        internal ITable BaseTable
        {
            get
            {
                return this.attributeTable.AttributeTable;
            }
        }

        internal IDefinitionExpressionEvents_Event DefinitionEvents
        {
            get
            {
                return this.attributeTable as IDefinitionExpressionEvents_Event;
            }
        }

        /// <summary>
        /// Tries the layer's own ITableFields first. On ArgumentException, raster layers are
        /// serialized to a memory stream, reloaded into a new RasterLayerClass, and the field info
        /// is read from that copy. The result is cached per field, so each field is serialized only
        /// once. Any other layer type rethrows the original exception.
        /// </summary>
        internal IFieldInfo GetFieldInfo(int index)
        {
            try
            {
                return ((ITableFields)this.attributeTable).get_FieldInfo(index);
            }
            catch (ArgumentException)
            {
                // Slow fallback, which caches the field info per field
                IRasterLayer rasterLayer = Layer as IRasterLayer;

                if (rasterLayer != null)
                {
                    IField field = this.Table.Fields.get_Field(index);

                    IFieldInfo clone;
                    if (!this.fieldInfoCache.TryGetValue(field, out clone))
                    {
                        // Passing 0 as fClearDirty leaves the original layer's dirty state
                        // untouched by the save.
                        IMemoryBlobStream2 stream = new MemoryBlobStreamClass();
                        ((IPersistStream)rasterLayer).Save(
                            (IStream)stream,
                            /* fClearDirty = */ 0);
                        // Save leaves the stream position at its end, and Load reads from the
                        // current position, so the stream is rewound to offset 0 first.
                        _ULARGE_INTEGER newPosition;
                        ((IStream)stream).RemoteSeek(
                            // Set to start
                            new _LARGE_INTEGER { QuadPart = 0 },
                            // STREAM_SEEK_SET = The specified offset is relative to the beginning of the stream.
                            0u,
                            out newPosition);

                        RasterLayerClass copy = new RasterLayerClass();
                        ((IPersistStream)copy).Load(
                            (IStream)stream);

                        // Stores the copy's field info in the cache and in the returned local in
                        // one step.
                        this.fieldInfoCache[field] = clone = ((ITableFields)copy).get_FieldInfo(index);
                    }

                    return clone;
                }

                // A bare throw keeps the original stack trace for non-raster layers.
                throw;
            }
        }

        internal int FieldCount
        {
            get
            {
                return this.Table.Fields.FieldCount;
            }
        }

        internal IWorkspace Workspace
        {
            get
            {
                return this.Dataset.Workspace;
            }
        }

        internal ISQLSyntax SqlSyntax
        {
            get
            {
                return this.Dataset.Workspace as ISQLSyntax;
            }
        }

        /// <summary>
        /// Null when the table is not related, and also when the display table is not itself a
        /// join.
        /// </summary>
        internal IRelQueryTable RelQueryTable
        {
            get
            {
                if (!IsRelated)
                {
                    return null;
                }

                return ((IDisplayTable)this.Table).DisplayTable as IRelQueryTable;
            }
        }

        /// <summary>
        /// Returns the layer or table object itself, not its underlying display table, but only
        /// while a relationship is displayed.
        /// </summary>
        internal IDisplayTable DisplayTable
        {
            get
            {
                if (!IsRelated)
                {
                    return null;
                }

                return Table as IDisplayTable;
            }
        }

        /// <summary>
        /// True only when the table implements IDisplayRelationshipClass and currently has a
        /// relationship class. A COMException while reading it counts as not related.
        /// </summary>
        internal bool IsRelated
        {
            get
            {
                try
                {
                    IDisplayRelationshipClass dTable = Table as IDisplayRelationshipClass;
                    if (dTable != null)
                    {
                        return dTable.RelationshipClass != null;
                    }
                }
                catch (COMException)
                {
                }

                return false;
            }
        }

        internal bool HasRelationships
        {
            get
            {
                return this.relationships.Count > 0;
            }
        }

        /// <summary>
        /// Asks the outermost join which underlying table owns a qualified field name. Returns null
        /// when nothing is joined.
        /// </summary>
        internal ITable GetBaseTable(string fieldName)
        {
            if (!IsRelated)
            {
                return null;
            }

            return ((IRelQueryTableInfo)this.RelQueryTable).GetBaseTableOfField(fieldName);
        }

        /// <summary>
        /// When related, this descends from the outermost join to the real table. Otherwise it
        /// casts the attribute table object itself to ITable, which throws if the object is not a
        /// table.
        /// </summary>
        internal ITable SourceTable
        {
            get
            {
                return this.IsRelated ? ResolveSourceTable(this.RelQueryTable as ITable) : (ITable)attributeTable;
            }
        }

        /// <summary>
        /// Builds the wrapper on first use. Because it wraps the live list, it stays current after
        /// BuildTableChain refills that list.
        /// </summary>
        private IList<TableRelationPair> TableRelations
        {
            get
            {
                ReadOnlyCollection<TableRelationPair> relQueryTables = tableRelationsReadOnly;
                if (relQueryTables == null)
                {
                    tableRelationsReadOnly = tableRelations.AsReadOnly();
                }

                return tableRelationsReadOnly;
            }
        }

        internal int RelQueryTableCount
        {
            get
            {
                return relQueryTables.Count;
            }
        }

        /// <summary>
        /// Same lazy wrapper pattern as TableRelations, over the join list.
        /// </summary>
        private IList<IRelQueryTable> RelQueryTables
        {
            get
            {
                ReadOnlyCollection<IRelQueryTable> baseTables = relQueryTablesReadOnly;
                if (baseTables == null)
                {
                    relQueryTablesReadOnly = this.relQueryTables.AsReadOnly();
                }

                return relQueryTablesReadOnly;
            }
        }

        /**
         * Get a table to update. The table argument is a table in the query 
         * table chain. The method counts down to get to the underlying table on
         * which the query is layered.
         */
        private ITable ResolveSourceTable(ITable table)
        {
            // Only source links are followed. Example: join J1 with source J2, whose source is
            // table T, returns T; destination tables are never visited.
            IRelQueryTable relQueryTable = table as IRelQueryTable;
            if (relQueryTable != null)
            {
                // Recursive call
                return this.ResolveSourceTable(relQueryTable.SourceTable);
            }

            return table;
        }

        /// <summary>
        /// Returns true when the live chain no longer matches the cached join list: one side is
        /// empty while the other is not, or a join differs by reference at the same position.
        /// Example: cached [J1, J2] and live J1→J2→T compare J1 with index 0 and J2 with index 1,
        /// then stop at T and return false.
        /// </summary>
        internal bool HasConsistentChain()
        {
            IRelQueryTable relQueryTable = this.RelQueryTable;
            if (relQueryTable == null && this.relQueryTables.Count > 0)
            {
                return true;
            }

            if (this.RelQueryTable != null && this.relQueryTables.Count == 0)
            {
                return true;
            }

            int expIndex = 0;
            ITable tempTable = (ITable)this.RelQueryTable;
            while (tempTable is IRelQueryTable)
            {
                IRelQueryTable actTable = (IRelQueryTable)tempTable;
                if (actTable != this.relQueryTables[expIndex++])
                {
                    return true;
                }

                tempTable = actTable.SourceTable;
            }

            return false;
        }

        /**
         * Updates the list of chained RelQueryTables and their base tables.
         */
        private void BuildTableChain()
        {
            // Both lists are cleared first so a rebuild does not append to the previous chain.
            this.tableRelations.Clear();
            this.relQueryTables.Clear();
            // Start recursive call
            this.CollectTableChain((ITable)this.RelQueryTable, null,
                /* bFirstCall = */ true
            );
        }

        /// <summary>
        /// A join reached on the source spine (bFirstCall true) is appended to relQueryTables
        /// before its source is walked, which keeps outermost-first order. Destination sides are
        /// walked with the flag false, so joins nested there are descended but not listed. Example:
        /// J1(source J2(source T0, dest T2), dest T1) gives joins [J1, J2] and pairs (T0,J2),
        /// (T2,J2), (T1,J1).
        /// </summary>
        private void CollectTableChain(ITable table, IRelQueryTable sourceTable, bool bFirstCall)
        {
            IRelQueryTable relQueryTable = table as IRelQueryTable;
            if (relQueryTable != null)
            {
                if (bFirstCall)
                {
                    this.relQueryTables.Add(relQueryTable);
                }

                this.CollectTableChain(relQueryTable.SourceTable, relQueryTable, bFirstCall);

                this.CollectTableChain(relQueryTable.DestinationTable, relQueryTable, false);
            }
            else
            {
                this.tableRelations.Add(new TableRelationPair(table, sourceTable));
            }
        }

        /// <summary>
        /// Indexes outside 0 to count−1 throw. The label is the join's dataset name with a
        /// resource-formatted piece removed. That piece is built from the next inner join's name,
        /// or, for the innermost join, from the source table's browse name.
        /// </summary>
        internal string GetRelationLabel(int expIndex)
        {
            if (expIndex >= this.relQueryTables.Count || expIndex < 0)
            {
                throw new ArgumentException(Resources.StringResource06, ResourceLoader.LookupString(15347));
            }

            string displayName = ((IDataset)this.relQueryTables[expIndex]).Name;

            displayName = displayName.Replace(

                expIndex == this.relQueryTables.Count - 1
                ? string.Format(CultureInfo.CurrentCulture, ResourceLoader.LookupString(15330), ((IDataset)this.SourceTable).BrowseName)
                : string.Format(CultureInfo.CurrentCulture, ResourceLoader.LookupString(15330), ((IDataset)this.relQueryTables[expIndex + 1]).Name),

                string.Empty);

            return displayName;
        }

        /// <summary>
        /// Displays the join just inside actIndex, using its relationship class and join type.
        /// Example with three joins: index 0 shows joins[1]'s relationship; index 2 has nothing
        /// inside it, so a null relationship with a left outer join is set.
        /// </summary>
        internal void UpdateDisplayJoin(int actIndex)
        {
            IRelationshipClass relClass = null;
            esriJoinType enmJoinType = esriJoinType.esriLeftOuterJoin;

            if (actIndex < this.relQueryTables.Count - 1)
            {
                relClass = this.relQueryTables[actIndex + 1].RelationshipClass;
                enmJoinType = ((IRelQueryTableInfo)relQueryTables[actIndex + 1]).JoinType;
            }

            ((IDisplayRelationshipClass)this.Table).DisplayRelationshipClass(relClass, enmJoinType);
        }

        /// <summary>
        /// Walks the same two sources as LoadRelationships and returns true at the first
        /// relationship class not among the dictionary values, using Contains with default
        /// equality. If every one is known, it compares how many were seen with the dictionary
        /// size, so a relationship removed since loading also yields true. Example: three stored,
        /// two seen, both known, gives 2 != 3, so true.
        /// </summary>
        internal bool HasUnregisteredRelationships()
        {
            IEnumRelationshipClass relClasses = ((IRelationshipClassCollection)this.Table).RelationshipClasses;
            int countKnown = 0;
            IRelationshipClass nRelClass;
            if (relClasses != null)
            {
                relClasses.Reset();
                while ((nRelClass = relClasses.Next()) != null)
                {
                    if (!this.relationships.Values.Contains(nRelClass))
                    {
                        // At least one OriginJoin not currently known
                        return true;
                    }

                    countKnown++;
                }
            }

            // Find out what maps are using this table
            for (int iMap = 0; iMap < this.mxDocument.Maps.Count; iMap++)
            {
                IMap map = this.mxDocument.Maps[iMap];
                relClasses = ((IRelationshipClassCollection)map).RelationshipClasses;
                if (relClasses == null)
                {
                    continue;
                }

                relClasses.Reset();
                while ((nRelClass = relClasses.Next()) != null)
                {
                    if (nRelClass.DestinationClass != this.BaseTable)
                    {
                        continue;
                    }

                    // At least one DestinationJoin not currently known
                    if (!this.relationships.Values.Contains(nRelClass))
                    {
                        return true;
                    }

                    countKnown++;
                }
            }

            // Check if the amount of joins known and encountered match
            return this.relationships.Count != countKnown;
        }

        /// <summary>
        /// Throws ApplicationException when the table does not expose a relationship class
        /// collection. Classes from the table's own collection get the flag true and are named with
        /// their destination. Classes held by any map whose destination is the base table get the
        /// flag false and are named with their origin.
        /// </summary>
        internal void LoadRelationships()
        {
            var cc = this.Table as IRelationshipClassCollection;
            if (cc == null)
            {
                throw new ApplicationException(ResourceLoader.LookupString(15343));
            }

            this.relationships.Clear();

            IEnumRelationshipClass relClasses = ((IRelationshipClassCollection)this.Table).RelationshipClasses;
            IRelationshipClass relClass;
            if (relClasses != null)
            {
                relClasses.Reset();
                while ((relClass = relClasses.Next()) != null)
                {
                    string name = string.Format(ResourceLoader.LookupString(15123),
                        ((IDataset)relClass).Name,
                        ((IDataset)relClass.DestinationClass).Name
                        );
                    this.relationships.Add(new NamedFlag(name, /* isOrigin = */ true), relClass);
                }
            }

            // Gather all DestinationClasses for this ITable
            // Find out what maps are using this table
            IMaps maps = this.mxDocument.Maps;
            for (int iMap = 0; iMap < maps.Count; iMap++)
            {
                relClasses = ((IRelationshipClassCollection)maps[iMap]).RelationshipClasses;
                if (relClasses == null)
                {
                    continue;
                }

                relClasses.Reset();

                while ((relClass = relClasses.Next()) != null)
                {
                    if (relClass.DestinationClass != this.BaseTable)
                    {
                        continue;
                    }

                    string name = string.Format(ResourceLoader.LookupString(15123),
                        ((IDataset)relClass).Name,
                        ((IDataset)relClass.OriginClass).Name
                        );
                    this.relationships.Add(new NamedFlag(name, /* isOrigin = */ false), relClass);
                }
            }
        }

        /**
         * Remove the logical relationship(s) between the ITable and (an) 
         * IFeatureClass(es) in the containing IMap. 
         */
        internal void RemoveRelationship(NamedFlag idx)
        {
            // Removal is done on the table's relationship collection. The dictionary is not
            // updated here, so it keeps the removed entry until LoadRelationships runs again.
            var tableEdit = (IRelationshipClassCollectionEdit)this.Table;

            // NamedFlag.Default means remove all of them; any other key goes through the
            // dictionary indexer, which throws KeyNotFoundException for an unknown key.
            if (idx == NamedFlag.Default)
            {
                tableEdit.RemoveAllRelationshipClasses();
            }
            else
            {
                tableEdit.RemoveRelationshipClass(this.relationships[idx]);
            }
        }

        /// <summary>
        /// Unlike RemoveRelationship, an unknown key gives null rather than an exception.
        /// </summary>
        internal IRelationshipClass GetRelationship(NamedFlag idx)
        {
            IRelationshipClass relClass;
            this.relationships.TryGetValue(idx, out relClass);
            return relClass;
        }

        /// <summary>
        /// Returns a copy, so later reloads do not change a list a caller already holds.
        /// </summary>
        internal IList<NamedFlag> GetRelationshipKeys()
        {
            return this.relationships.Keys.ToList();
        }

        // Subtype ///////////////////////////////////////////////////////////

        internal ISubtypes Subtypes
        {
            get
            {
                return this.subtypes;
            }
        }

        internal bool HasSubtypes
        {
            get
            {
                return (this.subtypes != null);
            }
        }

        internal IMxDocument MxDocument
        {
            get
            {
                return this.mxDocument;
            }
        }

        internal bool HasMxDocument
        {
            get
            {
                return (this.MxDocument != null);
            }
        }

        internal TableAppearance CharacteristicsCopier
        {
            get
            {
                return characteristicsCopier;
            }
            private set
            {
                characteristicsCopier = value;
            }
        }

        /// <summary>
        /// Compares by reference with the base table.
        /// </summary>
        internal bool IsBaseClass(IObjectClass test)
        {
            return test == this.BaseTable;
        }

        /// <summary>
        /// Returns None when nothing is joined, when the row's class is not a cached leaf table,
        /// when it is the source table, or when neither the edited row nor its original values
        /// relate to anything. Otherwise the row counts as Changed if its join key changed or the
        /// join is an inner join, and as Empty in every remaining case.
        /// </summary>
        internal PageAlignment GetRelatedRowStatus(IObject act)
        {
            if (!this.IsRelated)
            {
                return PageAlignment.None;
            }

            var tb = this.tableRelations.FirstOrDefault(test => test.Table == act.Class);
            if (tb == null || tb.Table == this.SourceTable)
            {
                return PageAlignment.None;
            }

            var rel = tb.RelQueryTable.RelationshipClass;

            // Build a row buffer holding the original values
            IRowBuffer row = tb.Table.CreateRowBuffer();
            for (int iField = 0; iField < tb.Table.Fields.FieldCount; iField++)
            {
                if (row.Fields.get_Field(iField).Editable)
                {
                    row.set_Value(iField,
                        ((IRowChanges)act).get_OriginalValue(iField));
                }
            }

            if (rel.GetObjectsRelatedToObject(act).Count == 0 &&
                rel.GetObjectsRelatedToObject((IObject)row).Count == 0)
            {
                return PageAlignment.None;
            }

            // The key tested depends on the leaf's role. If the leaf is the origin class, its
            // origin primary key is used. For an attributed relationship the destination primary
            // key is used, and otherwise the origin foreign key.
            string keyIn = rel.OriginClass == tb.Table
                ? rel.OriginPrimaryKey
                : rel.IsAttributed
                ? rel.DestinationPrimaryKey
                : rel.OriginForeignKey;
            int idxKeyIn = tb.Table.FindField(keyIn);
            // FindField returns −1 when the key field is absent, in which case only the join type
            // decides the result.
            if (idxKeyIn > -1)
            {
                if (((IRowChanges)act).get_ValueChanged(idxKeyIn))
                {
                    return PageAlignment.Changed;
                }
            }

            if (((IRelQueryTableInfo)tb.RelQueryTable).JoinType == esriJoinType.esriLeftInnerJoin)
            {
                return PageAlignment.Changed;
            }

            return PageAlignment.Empty;
        }

        internal string DatasetName
        {
            get
            {
                return this.Dataset.Name;
            }
        }

        internal ISelectionSet SelectionSet
        {
            get
            {
                IFeatureSelection featureSelection = this.attributeTable as IFeatureSelection;
                // Feature layers use their feature selection. Anything else is cast to
                // ITableSelection, which throws if the object does not support it.
                return featureSelection != null ? featureSelection.SelectionSet : ((ITableSelection)this.attributeTable).SelectionSet;
            }
        }

        // Rules for skipping ///////////////////////////////////////////

        internal bool HasIndexForField(IField fld)
        {
            // Any exception is logged and treated as no index.
            try
            {
                string fieldName = fld.Name;
                bool isRelated = this.IsRelated;

                // Unjoined tables are checked directly against the base table's indexes. If none
                // is found, GetBaseTable returns null and the method falls through to false.
                if (!isRelated)
                {
                    if (GeoExtensions.ToIndexEnumerable(this.BaseTable.Indexes.FindIndexesByFieldName(fieldName)).Any())
                    {
                        return true;
                    }
                }

                ITable baseTable = GetBaseTable(fieldName);
                if (isRelated && baseTable != null)
                {
                    IIndexes indexes = baseTable.Indexes;
                    // Workspaces with SQL syntax can split a qualified name into parts, so the
                    // bare column name is looked up in the owning table's indexes.
                    if (SqlSyntax != null)
                    {
                        string removedQualifier, removedOwner, removedTable, columnName;
                        SqlSyntax.ParseColumnName(fieldName,
                            out removedQualifier,
                            out removedOwner,
                            out removedTable,
                            out columnName);

                        if (GeoExtensions.ToIndexEnumerable(indexes.FindIndexesByFieldName(columnName)).Any())
                        {
                            return true;
                        }
                    }

                    // Fallback by substring: for example, a qualified name ending in OWNER matches
                    // an indexed field OWNER of the owning table.
                    IEnumerable<IField> fields = baseTable.Fields.AsEnumerable();
                    foreach (string otherFieldName in fields.Select(test => test.Name))
                    {
                        // In case only parts of the field name exist 
                        // (depends on how many tables are joined)
                        if (fieldName.Contains(otherFieldName)
                            && GeoExtensions.ToIndexEnumerable(indexes.FindIndexesByFieldName(otherFieldName)).Any())
                        {
                            // Just one index with this name is needed
                            return true;
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                Logger.Error(exc, ResourceLoader.LookupString(15129));
            }

            return false;
        }

        #region Nested type: TableRelationPair

        /// <summary>
        /// Pairs one non-join table with the join it was reached from. Both values are fixed at
        /// construction; the join is null only for the single pair built when nothing is joined.
        /// </summary>
        private sealed class TableRelationPair
        {
            private ITable table;
            private IRelQueryTable relQueryTable;

            internal TableRelationPair(ITable table, IRelQueryTable relQueryTable)
            {
                this.Table = table;
                this.RelQueryTable = relQueryTable;
            }

            internal ITable Table
            {
                get { return table; }
                private set
                {
                    table = value;
                }
            }

            internal IRelQueryTable RelQueryTable
            {
                get { return relQueryTable; }
                private set
                {
                    relQueryTable = value;
                }
            }
        }

        #endregion
    }
}
