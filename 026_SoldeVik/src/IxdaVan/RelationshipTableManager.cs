/*
 * Wraps one attribute table from an editor context (a layer or standalone table) and answers
 * questions about its fields, joins, relationship classes and table view settings. The constructor
 * stores the context's table, document, editor and map, then Reload rebuilds three caches in
 * order: the join chain of nested relationship query tables, the relationship classes keyed by
 * NamedFlag, and the view settings. Join, relationship and edit-status queries read those caches,
 * so Reload has to run again after the table's joins or relationships change. Field info for
 * raster layers is cached separately, per field.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.InteropServices;

using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Editor;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.GeoDatabaseUI;
using ESRI.ArcGIS.esriSystem;
using SoldeVik.AttributeInfo.Properties;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Logging;

namespace IxdaVan
{
	internal class RelationshipTableManager
	{
		/// <summary>
		/// Pairs a non-join table found in the join tree with the relationship query table that
		/// directly holds it; both are null when the root table is not a join at all.
		/// </summary>
		private sealed class JoinLink
		{
			private ITable sourceTable;

			private IRelQueryTable relTable;

			internal ITable SourceTable
			{
				get
				{
					return sourceTable;
				}
				private set
				{
					sourceTable = value;
				}
			}

			internal IRelQueryTable RelTable
			{
				get
				{
					return relTable;
				}
				private set
				{
					relTable = value;
				}
			}

			internal JoinLink(ITable source, IRelQueryTable rel)
			{
				SourceTable = source;
				RelTable = rel;
			}
		}

		private readonly IEditor editor;

		private readonly IEditEvents_Event editEvents;

		private readonly IAttributeTable attributeTable;

		private readonly ISubtypes subtypes;

		private readonly IMxDocument mxDocument;

		/// <summary>
		/// Every leaf table of the join tree with its parent, filled by CollectJoinTables in
		/// depth-first order, source side before destination side.
		/// </summary>
		private readonly List<JoinLink> joinLinks;

		private ReadOnlyCollection<JoinLink> joinLinksReadOnly;

		/// <summary>
		/// Only the relationship query tables on the source side of the chain, from the outermost
		/// join inward.
		/// </summary>
		private readonly List<IRelQueryTable> relQueryTables;

		private ReadOnlyCollection<IRelQueryTable> relQueryTablesReadOnly;

		/// <summary>
		/// Relationship classes that involve this table, keyed by a name built from the
		/// relationship and the class at its other end; rebuilt by LoadRelationships.
		/// </summary>
		private readonly Dictionary<NamedFlag, IRelationshipClass> relationships;

		/// <summary>
		/// Field info copied from a reloaded raster layer, keyed by the field, so the layer is
		/// serialised at most once per field.
		/// </summary>
		private readonly Dictionary<IField, IFieldInfo> fieldInfoCache;

		private IMap map;

		private TableViewSettings characteristics;

		internal IEditor Editor => editor;

		internal bool HasEditor => editor != null;

		internal IEditEvents_Event EditEvents => editEvents;

		internal bool HasEditEvents => editEvents != null;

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

		internal bool HasMap => Map != null;

		internal IActiveView ActiveView => MxDocumentSource.ActiveView;

		internal IActiveViewEvents_Event ActiveViewEvents => (IActiveViewEvents_Event)Map;

		internal ITable Table => attributeTable as ITable;

		internal ISubtypes Subtypes => subtypes;

		internal bool HasSubtypes => subtypes != null;

		internal IMxDocument MxDocumentSource => mxDocument;

		internal bool HasMxDocument => MxDocumentSource != null;

		internal TableViewSettings Characteristics
		{
			get
			{
				return characteristics;
			}
			private set
			{
				characteristics = value;
			}
		}

		internal RelationshipTableManager(EditorContext context)
		{
			joinLinks = new List<JoinLink>();
			relQueryTables = new List<IRelQueryTable>();
			relationships = new Dictionary<NamedFlag, IRelationshipClass>();
			fieldInfoCache = new Dictionary<IField, IFieldInfo>();
			if (context == null)
			{
				throw new ArgumentNullException(StringLookup.Decrypt("", 58876));
			}
			object table = context.Table;
			if (table == null)
			{
				throw new ArgumentException(StringLookup.Decrypt("", 59704), StringLookup.Decrypt("", 58876));
			}
			attributeTable = context.Table;
			// Needs attributeTable to be set first, because BaseTable reads it; null when the base
			// table has no subtypes.
			subtypes = BaseTable as ISubtypes;
			mxDocument = context.Document;
			editor = context.Editor;
			editEvents = editor as IEditEvents_Event;
			Map = context.Map;
			// Runs last because join, relationship and settings loading all read the table and
			// document stored above.
			Reload();
		}

		internal void RefreshCharacteristics()
		{
			// A fresh settings object on each call, so values from an earlier refresh never carry
			// over.
			Characteristics = new TableViewSettings();
			ITableProperties tableProperties = mxDocument.TableProperties;
			ITableCharacteristics defaultCharacteristics = (ITableCharacteristics)tableProperties;
			IEnumTableProperties enumProperties = tableProperties.IEnumTableProperties;
			enumProperties.Reset();
			ITable table = Table;
			ITableProperty3 property;
			while ((property = (ITableProperty3)enumProperties.Next()) != null)
			{
				// Matches either the layer or the standalone table entry by reference; a matching
				// entry is applied with the document defaults as its fallback.
				if ((object)property.Layer == table || (object)property.StandaloneTable == table)
				{
					Characteristics.SetCharacteristics((ITableCharacteristics)property, defaultCharacteristics);
				}
			}
			// When no entry in the document's table properties refers to this table, the document
			// defaults are used alone.
			if (!Characteristics.IsInitialized)
			{
				Characteristics.SetCharacteristics(defaultCharacteristics, defaultCharacteristics);
			}
		}

		internal void Reload()
		{
			BuildJoinChain();
			LoadRelationships();
			RefreshCharacteristics();
		}

		/// <summary>
		/// Returns the position in the layer's display order, not the table's own field index, or
		/// -1 when the layer has no ordered fields or no name matches exactly (ordinal,
		/// case-sensitive).
		/// </summary>
		internal int FindFieldIndex(string fieldName)
		{
			IOrderedLayerFields orderedFields = attributeTable as IOrderedLayerFields;
			if (orderedFields == null)
			{
				return -1;
			}
			IFieldInfoSet fieldInfos = orderedFields.FieldInfos;
			int count = fieldInfos.Count;
			for (int i = 0; i < count; i++)
			{
				if (string.Equals(fieldInfos.get_FieldName(i), fieldName))
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Converts a table field index to the display position by going through the field's name.
		/// </summary>
		internal int FindFieldIndex(int fieldIndex)
		{
			return FindFieldIndex(Table.Fields.get_Field(fieldIndex).Name);
		}

		/// <summary>
		/// Rebuilds the display order by emptying the info set and adding every entry again with
		/// the named field placed at newIndex. newIndex counts positions after the field is taken
		/// out: for A, B, C, moving "C" to 0 leaves [A, B] and then gives [C, A, B].
		/// </summary>
		internal void MoveField(string fieldName, int newIndex)
		{
			IOrderedLayerFields orderedFields = attributeTable as IOrderedLayerFields;
			if (orderedFields == null)
			{
				return;
			}
			IFieldInfoSet fieldInfos = orderedFields.FieldInfos;
			List<IFieldInfo> infos = new List<IFieldInfo>(fieldInfos.Count);
			// Names are kept by IFieldInfo because the set is cleared before re-adding, so each
			// info must be a distinct key.
			Dictionary<IFieldInfo, string> names = new Dictionary<IFieldInfo, string>(fieldInfos.Count);
			IFieldInfo movedInfo = null;
			for (int i = 0; i < fieldInfos.Count; i++)
			{
				IFieldInfo info = fieldInfos.get_FieldInfo(i);
				infos.Add(info);
				names.Add(info, fieldInfos.get_FieldName(i));
				if (string.Equals(fieldInfos.get_FieldName(i), fieldName))
				{
					movedInfo = info;
				}
			}
			fieldInfos.Clear();
			infos.Remove(movedInfo);
			infos.Insert(newIndex, movedInfo);
			foreach (IFieldInfo item in infos)
			{
				fieldInfos.Add(names[item], item);
			}
			orderedFields.SetFieldOrder(fieldInfos);
		}

		internal IDataset Dataset => (IDataset)attributeTable;

		internal IFeatureLayer FeatureLayer => attributeTable as IFeatureLayer;

		internal ILayer Layer => attributeTable as ILayer;

		internal IFeatureClass FeatureClass
		{
			get
			{
				// Returns null for non-feature layers and for layers that
				// LayerChecker.IsLayerValid rejects.
				if (FeatureLayer is IFeatureLayer featureLayer && LayerChecker.IsLayerValid((ILayer)featureLayer, true))
				{
					return featureLayer.FeatureClass;
				}
				return null;
			}
		}

		internal IStandaloneTable StandaloneTable => attributeTable as IStandaloneTable;

		internal ITable BaseTable => attributeTable.AttributeTable;

		internal IDefinitionExpressionEvents_Event DefinitionExpressionEvents => attributeTable as IDefinitionExpressionEvents_Event;

		/// <summary>
		/// For raster layers, where the layer's own lookup throws ArgumentException, the field info
		/// is read from a copy of the layer instead; any other layer type rethrows.
		/// </summary>
		internal IFieldInfo GetFieldInfo(int fieldIndex)
		{
			try
			{
				return ((ITableFields)attributeTable).get_FieldInfo(fieldIndex);
			}
			catch (ArgumentException)
			{
				if (Layer is IRasterLayer)
				{
					IField field = Table.Fields.get_Field(fieldIndex);
					IFieldInfo value;
					if (!fieldInfoCache.TryGetValue(field, out value))
					{
						// The layer is saved into a memory stream and loaded into a new
						// RasterLayer, and the copy supplies the field info.
						IMemoryBlobStream2 stream = new MemoryBlobStreamClass();
						((IPersistStream)Layer).Save((IStream)stream, 0);
						// Saving leaves the stream position at the end, so it is moved back to the
						// start before Load reads it.
						_ULARGE_INTEGER newPosition;
						((IStream)stream).RemoteSeek(new _LARGE_INTEGER
						{
							QuadPart = 0L
						}, 0u, out newPosition);
						IRasterLayer rasterLayer = new RasterLayerClass();
						((IPersistStream)rasterLayer).Load((IStream)stream);
						fieldInfoCache[field] = (value = ((ITableFields)rasterLayer).get_FieldInfo(fieldIndex));
					}
					return value;
				}
				throw;
			}
		}

		internal int FieldCount => Table.Fields.FieldCount;

		internal IWorkspace Workspace => Dataset.Workspace;

		internal ISQLSyntax SqlSyntax => Dataset.Workspace as ISQLSyntax;

		internal IRelQueryTable RelQueryTable
		{
			get
			{
				if (!IsRelationshipTable)
				{
					return null;
				}
				// The display table of a joined layer is the relationship query table at the outer
				// end of the join chain.
				return ((IDisplayTable)Table).DisplayTable as IRelQueryTable;
			}
		}

		internal IDisplayTable DisplayTable
		{
			get
			{
				if (!IsRelationshipTable)
				{
					return null;
				}
				return Table as IDisplayTable;
			}
		}

		internal bool IsRelationshipTable
		{
			get
			{
				// A COMException from reading the relationship class counts as not being a
				// relationship table.
				try
				{
					if (Table is IDisplayRelationshipClass displayRelationshipClass && displayRelationshipClass.RelationshipClass != null)
					{
						return true;
					}
				}
				catch (COMException)
				{
				}
				return false;
			}
		}

		internal bool HasRelationships => relationships.Count > 0;

		private IList<JoinLink> JoinLinks
		{
			get
			{
				// AsReadOnly wraps the live list, so the cached wrapper shows later Clear and Add
				// calls without being rebuilt.
				ReadOnlyCollection<JoinLink> obj = joinLinksReadOnly;
				if (obj == null)
				{
					obj = (joinLinksReadOnly = joinLinks.AsReadOnly());
				}
				return obj;
			}
		}

		internal int RelQueryTableCount => relQueryTables.Count;

		private IList<IRelQueryTable> RelQueryTables
		{
			get
			{
				ReadOnlyCollection<IRelQueryTable> obj = relQueryTablesReadOnly;
				if (obj == null)
				{
					obj = (relQueryTablesReadOnly = relQueryTables.AsReadOnly());
				}
				return obj;
			}
		}

		/// <summary>
		/// Asks the join for the table that a joined field name came from; null for a table without
		/// joins.
		/// </summary>
		internal ITable GetBaseTableOfField2(string fieldName)
		{
			if (!IsRelationshipTable)
			{
				return null;
			}
			return ((IRelQueryTableInfo)RelQueryTable).GetBaseTableOfField(fieldName);
		}

		internal ITable ActiveTable
		{
			get
			{
				if (!IsRelationshipTable)
				{
					return (ITable)attributeTable;
				}
				// For a joined table this is the innermost source table, reached by following
				// SourceTable through each nested join.
				return GetRootSourceTable(RelQueryTable as ITable);
			}
		}

		private ITable GetRootSourceTable(ITable table)
		{
			if (table is IRelQueryTable relQueryTable)
			{
				return GetRootSourceTable(relQueryTable.SourceTable);
			}
			return table;
		}

		/// <summary>
		/// Compares the live join chain with the cached relQueryTables, table by table from the
		/// outside in. It returns true when exactly one of the two is present or when an element
		/// differs by reference, and false when every element matches.
		/// </summary>
		internal bool IsJoinChainValid()
		{
			if (RelQueryTable == null && relQueryTables.Count > 0)
			{
				return true;
			}
			if (RelQueryTable != null && relQueryTables.Count == 0)
			{
				return true;
			}
			ITable current = (ITable)RelQueryTable;
			int index = 0;
			while (current is IRelQueryTable)
			{
				IRelQueryTable relQueryTable = (IRelQueryTable)current;
				if (relQueryTable != relQueryTables[index++])
				{
					return true;
				}
				current = relQueryTable.SourceTable;
			}
			return false;
		}

		private void BuildJoinChain()
		{
			joinLinks.Clear();
			relQueryTables.Clear();
			// When the table has no join, RelQueryTable is null and a single link with a null
			// table and parent is recorded.
			CollectJoinTables((ITable)RelQueryTable, null, true);
		}

		/// <summary>
		/// Walks the join tree depth first. For a join R1 whose source is R2 (source T0,
		/// destination T2) and whose destination is T1, relQueryTables becomes [R1, R2] and
		/// joinLinks becomes (T0,R2), (T2,R2), (T1,R1).
		/// </summary>
		private void CollectJoinTables(ITable table, IRelQueryTable parent, bool isSourceChain)
		{
			if (table is IRelQueryTable relQueryTable)
			{
				if (isSourceChain)
				{
					relQueryTables.Add(relQueryTable);
				}
				CollectJoinTables(relQueryTable.SourceTable, relQueryTable, isSourceChain);
				CollectJoinTables(relQueryTable.DestinationTable, relQueryTable, false);
			}
			else
			{
				joinLinks.Add(new JoinLink(table, parent));
			}
		}

		internal string GetJoinName(int index)
		{
			if (index >= 0 && index < relQueryTables.Count)
			{
				// Strips from the join's dataset name the text formed from the next inner
				// element's name, which for the last element is the active table's browse name.
				return ((IDataset)relQueryTables[index]).Name.Replace((index == relQueryTables.Count - 1) ? string.Format(StringLookup.Decrypt("", 60083), ((IDataset)ActiveTable).BrowseName) : string.Format(StringLookup.Decrypt("", 60083), ((IDataset)relQueryTables[index + 1]).Name), string.Empty);
			}
			throw new ArgumentException(Resources.ArcAdapter_GetJoinsLeftChainElementName_IndexNotFromList, StringLookup.Decrypt("", 58484));
		}

		/// <summary>
		/// Displays the relationship and join type of the element one step inward from index. For
		/// the last index or beyond, no relationship is passed and the join type is left inner:
		/// with three joins, index 0 uses relQueryTables[1] and index 2 passes null.
		/// </summary>
		internal void ApplyJoinType(int index)
		{
			IRelationshipClass relationshipClass = null;
			esriJoinType joinType = esriJoinType.esriLeftInnerJoin;
			if (index < relQueryTables.Count - 1)
			{
				relationshipClass = relQueryTables[index + 1].RelationshipClass;
				joinType = ((IRelQueryTableInfo)relQueryTables[index + 1]).JoinType;
			}
			((IDisplayRelationshipClass)Table).DisplayRelationshipClass(relationshipClass, joinType);
		}

		/// <summary>
		/// Checks the same three sources as LoadRelationships and returns true as soon as one
		/// reports a relationship class not in the cache. Otherwise it returns true only when the
		/// number found differs from the cache size, for example when a cached class is no longer
		/// reported.
		/// </summary>
		internal bool HasUnjoinedRelationships()
		{
			int knownCount = 0;
			IRelationshipClass relationshipClass;
			IEnumRelationshipClass enumRelationships = ((IRelationshipClassCollection)Table).RelationshipClasses;
			if (enumRelationships != null)
			{
				enumRelationships.Reset();
				while ((relationshipClass = enumRelationships.Next()) != null)
				{
					if (!relationships.Values.Contains(relationshipClass))
					{
						return true;
					}
					knownCount++;
				}
			}
			IObjectClass objectClass = BaseTable as IObjectClass;
			if (objectClass != null)
			{
				foreach (IRelationshipClass item in objectClass.get_RelationshipClasses(esriRelRole.esriRelRoleAny).AsEnumerable())
				{
					if (!relationships.Values.Contains(item))
					{
						return true;
					}
					knownCount++;
				}
			}
			IMaps maps = mxDocument.Maps;
			for (int i = 0; i < maps.Count; i++)
			{
				if ((enumRelationships = ((IRelationshipClassCollection)maps[i]).RelationshipClasses) == null)
				{
					continue;
				}
				enumRelationships.Reset();
				while ((relationshipClass = enumRelationships.Next()) != null)
				{
					// Map-level relationship classes count only when their destination is this
					// table's base class.
					if ((object)relationshipClass.DestinationClass != BaseTable)
					{
						continue;
					}
					if (!relationships.Values.Contains(relationshipClass))
					{
						return true;
					}
					knownCount++;
				}
			}
			return relationships.Count != knownCount;
		}

		/// <summary>
		/// Throws when the table cannot hold relationship classes; otherwise clears the cache
		/// before adding to it.
		/// </summary>
		internal void LoadRelationships()
		{
			IRelationshipClassCollection collection = Table as IRelationshipClassCollection;
			if (collection == null)
			{
				throw new ApplicationException(StringLookup.Decrypt("", 60179));
			}
			relationships.Clear();
			IRelationshipClass relationshipClass;
			IEnumRelationshipClass enumRelationships = ((IRelationshipClassCollection)Table).RelationshipClasses;
			if (enumRelationships != null)
			{
				enumRelationships.Reset();
				while ((relationshipClass = enumRelationships.Next()) != null)
				{
					// Entries where this table is the origin get a true flag and are keyed by the
					// destination class name.
					string key = string.Format(StringLookup.Decrypt("", 58951), ((IDataset)relationshipClass).Name, ((IDataset)relationshipClass.DestinationClass).Name);
					relationships.Add(new NamedFlag(key, true), relationshipClass);
				}
			}
			IObjectClass objectClass = BaseTable as IObjectClass;
			if (objectClass != null)
			{
				foreach (IRelationshipClass item in objectClass.get_RelationshipClasses(esriRelRole.esriRelRoleOrigin).AsEnumerable())
				{
					string key = string.Format(StringLookup.Decrypt("", 58951), ((IDataset)item).Name, ((IDataset)item.DestinationClass).Name);
					relationships.Add(new NamedFlag(key, true), item);
				}
				// Entries where this table is the destination get a false flag and are keyed by
				// the origin class name; Add throws if a key equal to an existing one is produced.
				foreach (IRelationshipClass item in objectClass.get_RelationshipClasses(esriRelRole.esriRelRoleDestination).AsEnumerable())
				{
					string key = string.Format(StringLookup.Decrypt("", 58951), ((IDataset)item).Name, ((IDataset)item.OriginClass).Name);
					relationships.Add(new NamedFlag(key, false), item);
				}
			}
			IMaps maps = mxDocument.Maps;
			for (int i = 0; i < maps.Count; i++)
			{
				if ((enumRelationships = ((IRelationshipClassCollection)maps[i]).RelationshipClasses) == null)
				{
					continue;
				}
				enumRelationships.Reset();
				while ((relationshipClass = enumRelationships.Next()) != null)
				{
					if ((object)relationshipClass.DestinationClass == BaseTable)
					{
						string key = string.Format(StringLookup.Decrypt("", 58951), ((IDataset)relationshipClass).Name, ((IDataset)relationshipClass.OriginClass).Name);
						relationships.Add(new NamedFlag(key, false), relationshipClass);
					}
				}
			}
		}

		/// <summary>
		/// NamedFlag.All is recognised by reference only and removes every relationship class. Any
		/// other flag must be in the cache, or the indexer throws KeyNotFoundException. The cache
		/// itself is left as it was until LoadRelationships runs again.
		/// </summary>
		internal void RemoveRelationship(NamedFlag flag)
		{
			IRelationshipClassCollectionEdit collection = (IRelationshipClassCollectionEdit)Table;
			if (object.ReferenceEquals(flag, NamedFlag.All))
			{
				collection.RemoveAllRelationshipClasses();
			}
			else
			{
				collection.RemoveRelationshipClass(relationships[flag]);
			}
		}

		internal IRelationshipClass GetRelationship(NamedFlag flag)
		{
			// Returns null when the flag is not in the cache.
			relationships.TryGetValue(flag, out var value);
			return value;
		}

		internal IList<NamedFlag> GetRelationshipKeys()
		{
			return relationships.Keys.ToList();
		}

		internal bool IsSameClass(IObjectClass objectClass)
		{
			return (object)objectClass == BaseTable;
		}

		/// <summary>
		/// Finds the join link whose source table is the edited object's class and returns None
		/// when the table has no joins, no link matches or the link is the active table. Otherwise
		/// it returns Changed when the relationship key field changed, Unchanged when the join is
		/// not left outer, and Changed otherwise.
		/// </summary>
		internal ResultKind GetJoinStatus(IObject editedObject)
		{
			if (!IsRelationshipTable)
			{
				return ResultKind.None;
			}
			JoinLink link = joinLinks.FirstOrDefault((JoinLink j) => (object)j.SourceTable == editedObject.Class);
			if (link == null || link.SourceTable == ActiveTable)
			{
				return ResultKind.None;
			}
			IRelationshipClass relationshipClass = link.RelTable.RelationshipClass;
			// A row buffer holding the original values of the editable fields stands for the
			// object as it was before the edit.
			IRowBuffer originalRow = link.SourceTable.CreateRowBuffer();
			for (int i = 0; i < link.SourceTable.Fields.FieldCount; i++)
			{
				if (originalRow.Fields.get_Field(i).Editable)
				{
					originalRow.set_Value(i, ((IRowChanges)editedObject).get_OriginalValue(i));
				}
			}
			// When neither the edited object nor its pre-edit state has related objects, the join
			// result cannot have changed.
			if (relationshipClass.GetObjectsRelatedToObject(editedObject).Count == 0 && relationshipClass.GetObjectsRelatedToObject((IObject)originalRow).Count == 0)
			{
				return ResultKind.None;
			}
			// The key field is the origin primary key when the link's table is the origin class;
			// otherwise it is the destination primary key for attributed relationships and the
			// origin foreign key for the rest.
			string keyField = (((object)relationshipClass.OriginClass == link.SourceTable) ? relationshipClass.OriginPrimaryKey : (relationshipClass.IsAttributed ? relationshipClass.DestinationPrimaryKey : relationshipClass.OriginForeignKey));
			int keyIndex = link.SourceTable.FindField(keyField);
			if (keyIndex > -1 && ((IRowChanges)editedObject).get_ValueChanged(keyIndex))
			{
				return ResultKind.Changed;
			}
			if (((IRelQueryTableInfo)link.RelTable).JoinType != esriJoinType.esriLeftOuterJoin)
			{
				return ResultKind.Unchanged;
			}
			return ResultKind.Changed;
		}

		internal string DatasetName => Dataset.Name;

		internal ISelectionSet SelectionSet
		{
			get
			{
				// Feature layers give their feature selection, and every other table falls back to
				// the table selection.
				if (attributeTable is IFeatureSelection featureSelection)
				{
					return featureSelection.SelectionSet;
				}
				return ((ITableSelection)attributeTable).SelectionSet;
			}
		}

		/// <summary>
		/// A table without joins checks its base table's indexes directly. A joined field name is
		/// looked up in the table it came from, first as the column name parsed by the workspace's
		/// SQL syntax and then by any base-table field name it contains. Any exception is logged
		/// and gives false.
		/// </summary>
		internal bool IsFieldIndexed(IField field)
		{
			try
			{
				string fieldName = field.Name;
				bool isRelationshipTable = IsRelationshipTable;
				if (!isRelationshipTable && BaseTable.Indexes.FindIndexesByFieldName(fieldName).AsEnumerable().Any())
				{
					return true;
				}
				ITable baseTable = GetBaseTableOfField2(fieldName);
				if (isRelationshipTable && baseTable != null)
				{
					IIndexes indexes = baseTable.Indexes;
					if (SqlSyntax != null)
					{
						string dbName;
						string ownerName;
						string tableName;
						string columnName;
						SqlSyntax.ParseColumnName(fieldName, out dbName, out ownerName, out tableName, out columnName);
						if (indexes.FindIndexesByFieldName(columnName).AsEnumerable().Any())
						{
							return true;
						}
					}
					foreach (string name in baseTable.GetFields().Select((IField f) => f.Name))
					{
						if (fieldName.Contains(name) && indexes.FindIndexesByFieldName(name).AsEnumerable().Any())
						{
							return true;
						}
					}
				}
			}
			catch (Exception e)
			{
				Logger.Error(e, StringLookup.Decrypt("", 60371));
			}
			return false;
		}
	}
}
