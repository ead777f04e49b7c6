/*
 * Exposes the joins on an ArcMap feature layer as property-grid entries, one expandable Join entry
 * per join, and removes joins through the RemoveJoin geoprocessing tool. JoinsProperty builds its
 * descriptors from the layer's join list, and each Join shows its own fields merged with those of
 * a data-source property for the innermost joined table. Change tracking compares the layer's
 * display feature class with the one cached on the previous check.
 */
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.DataManagementTools;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessor;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using SoldeVik.Utils.AL;
using SoldeVik.Utils.Configurator.Attributes;
using SoldeVik.IxdaVan.Logging;
using IxdaVan;
using BriteTra.LayerProperties.Properties.DataSource;
using BriteTra.LayerProperties.TypeConverters;
using BriteTra.LayerProperties.TypeDescriptors;

namespace BriteTra.LayerProperties.Properties
{
	/// <summary>
	/// Acts as the grid object for a layer's joins; each GetPropertiesInternal call rebuilds the
	/// Join entries from the layer.
	/// </summary>
	class JoinsProperty: CacheTypeDescriptor, IChangeTrackable
	{
		[Browsable(false)]
		public readonly IFeatureLayer FeatureLayer;
		/// <summary>
		/// Holds the layer cast to IDisplayRelationshipClass, which is null when the layer does not
		/// implement it.
		/// </summary>
		private IDisplayRelationshipClass _displayRelationshipClass;

		#region Constructors

		public JoinsProperty(IFeatureLayer featureLayer)
		{
			FeatureLayer = featureLayer;
			_displayRelationshipClass = featureLayer as IDisplayRelationshipClass;
		}

		#endregion

		#region Overrides

		/// <summary>
		/// The list is reversed before indexing. Every entry gets the same resource label plus i
		/// unprintable characters, so names stay distinct while looking alike: index 0 adds none
		/// and index 2 adds two.
		/// </summary>
		protected override IEnumerable<PropertyDescriptor> GetPropertiesInternal(Attribute[] attributes)
		{
			return FeatureLayer.GetAllJoins().Reverse()
				.Select(x => new Join(x))
				.Select((x, i) => new CustomPropertyDescriptor<Join>(LayerPropertiesResources.ResourceText096 + new string(LayerPropertiesExtension.UnprintableCharacter, i), x, new Attribute[] { BrowsableAttribute.Yes, new MemberMarkerAttribute(), new TypeConverterAttribute(typeof(PowerFilterTypeConverter)), new DisplayNameAttribute(LayerPropertiesResources.ResourceText096 + new string(LayerPropertiesExtension.UnprintableCharacter, i)) }))
				.OfType<PropertyDescriptor>();
		}

		/// <summary>
		/// On the first call no value is cached, so this returns false. After that it returns true
		/// only when the display feature class is a different reference from the cached one. The
		/// current class is cached on every call, so a change is reported once.
		/// </summary>
		bool IChangeTrackable.HasChanges()
		{
			var isDirty = false;
			var layer = ((IGeoFeatureLayer) FeatureLayer).DisplayFeatureClass;
			var name = StringLookup.Decrypt("", 58161);
			var cache = ((IChangeTrackable) this).Cache;
			if (cache.HasValue(name) && cache[name] != layer)
			{
				isDirty = true;
			}
			cache[name] = layer;
			return isDirty;
		}

		/// <summary>
		/// Removes the given join and every join listed before it, in list order. Tracing the query
		/// with the list [A,B,C] and B gives [C,B,A], then [B,A], then [A,B], so A and then B are
		/// removed. If the join is not in the list, SkipWhile skips everything and nothing is
		/// removed.
		/// </summary>
		public void Remove(Join join)
		{
			var gp = new Geoprocessor
			{
				AddOutputsToMap = false,
				LogHistory = false,
				OverwriteOutput = true
			};
			var app = LayerPropertiesExtension.CurrentApplication;
			var mxApp = (IMxApplication2) app;
			// Drawing is paused for the whole batch. The finally block resumes it and refreshes
			// the window even when a step throws, and errors are logged, not rethrown.
			mxApp.PauseDrawing = true;
			try
			{
				var joins = (from x in FeatureLayer.GetAllJoins().Reverse().SkipWhile(x => x != @join.RelQueryTable)
					select x).Reverse().ToArray();
				for (var i = 0; i < joins.Length; i++)
				{
					var subRqTable = joins[i];
					// Each join is removed by its destination table's name.
					var removeJoin = new RemoveJoin
					{
						in_layer_or_view = FeatureLayer,
						join_name = subRqTable.DestinationTable.GetTableName()
					};
					gp.Execute(removeJoin, null);
				}
			}
			catch (Exception e)
			{
				Logger.Error(e, StringLookup.Decrypt("", 58996));
			}
			finally
			{
				mxApp.PauseDrawing = false;
				app.RefreshWindow();
			}
		}

		/// <summary>
		/// Passing the last join makes Remove keep the whole reversed list, so every join is
		/// removed; with no joins, nothing happens.
		/// </summary>
		public void RemoveAll()
		{
			try
			{
				var relQueryTable = FeatureLayer.GetAllJoins().LastOrDefault();
				if (relQueryTable != null)
				{
					Remove(new Join(relQueryTable));
				}
			}
			catch (Exception ex)
			{
				Logger.Error(StringLookup.Decrypt("", 63254));
				Logger.Error(ex);
			}
		}

		public override object GetPropertyOwner(PropertyDescriptor pd)
		{
			return this;
		}

		public override string ToString()
		{
			var displayRelationshipClass = this.FeatureLayer as IDisplayRelationshipClass;
			// Shows an empty summary when the layer has a relationship class, and the resource
			// text otherwise.
			return null != displayRelationshipClass && null != displayRelationshipClass.RelationshipClass ? String.Empty : LayerPropertiesResources.ResourceText102;
		}

		#endregion

		#region Nested type: Cardinality

		public enum Cardinality
		{
			OneToOne = 1,
			OneToMany = 2,
			ManyToMany = 3
		}

		#endregion

		#region Nested type: JoinType

		/// <summary>
		/// JoinType casts RelQueryTableInfo.JoinType directly, so these numeric values must match
		/// the ones that property returns.
		/// </summary>
		[TypeConverter(typeof(DisplayNameEnumConverter))]
		public enum JoinType
		{
			[DisplayNameLocalizable(typeof(LayerPropertiesResources), "JoinType_Inner_DisplayName")]
			Inner = 1,
			[DisplayNameLocalizable(typeof(LayerPropertiesResources), "JoinType_Outer_DisplayName")]
			Outer = 0
		}

		#endregion

		#region Nested type: Join

		[TypeConverter(typeof(PowerFilterTypeConverter))]
		public class Join: CacheTypeDescriptor
		{
			public readonly IRelQueryTable RelQueryTable;
			public readonly IRelQueryTableInfo RelQueryTableInfo;
			private IDataset _dataset;
			private BaseDataSourceProperty _sourceProperty;

			#region Constructors

			/// <summary>
			/// RelQueryTable must be set first, because RelationshipClass and Source both read it.
			/// </summary>
			public Join(IRelQueryTable relQueryTable)
			{
				RelQueryTable = relQueryTable;
				RelQueryTableInfo = relQueryTable as IRelQueryTableInfo;
				_dataset = (IDataset) RelationshipClass;
				_sourceProperty = DataSourcePropertyFactory.CreateDataSourceProperty(Source);
			}

			#endregion

			#region Properties

			[Browsable(false)]
			public IRelationshipClass RelationshipClass
			{
				get { return RelQueryTable.RelationshipClass; }
			}

			[Browsable(false)]
			public String Name
			{
				get { return _dataset.BrowseName; }
			}

			[DisplayNameLocalizable(typeof(LayerPropertiesResources), "Join_TargetTable_DisplayName")]
			public string TargetTable
			{
				get { return RelQueryTable.SourceTable.GetSourceTable().GetTableName(); }
			}

			[DisplayNameLocalizable(typeof(LayerPropertiesResources), "Join_TargetField_DisplayName")]
			public string OriginPrimaryKey
			{
				get { return RelationshipClass.OriginForeignKey; }
			}

			[DisplayNameLocalizable(typeof(LayerPropertiesResources), "Join_JoinTable_DisplayName")]
			public string RelateTable
			{
				get { return RelQueryTable.DestinationTable.GetTableName(); }
			}

			[DisplayNameLocalizable(typeof(LayerPropertiesResources), "Join_JoinField_DisplayName")]
			public string OriginForeignKey
			{
				get { return RelationshipClass.OriginPrimaryKey; }
			}

			[DisplayNameLocalizable(typeof(LayerPropertiesResources), "Join_Type_DisplayName")]
			public JoinType JoinType
			{
				get { return (JoinsProperty.JoinType) RelQueryTableInfo.JoinType; }
			}

			[Browsable(false)]
			public IDataset Source
			{
				get
				{
					var relQueryTable = RelQueryTable;
					// Joins can nest, with one RelQueryTable as another's destination, so this
					// walks down to the innermost destination table.
					while (relQueryTable.DestinationTable is IRelQueryTable)
					{
						var x = relQueryTable.DestinationTable as IRelQueryTable;
						relQueryTable = x;
					}
					return relQueryTable.DestinationTable as IDataset;
				}
			}

			#endregion

			#region Overrides

			public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
			{
				// Passing true skips this override, which avoids recursion, and the data-source
				// property's descriptors are appended after the Join's own.
				return new PropertyDescriptorCollection(TypeDescriptor.GetProperties(this, attributes, true).EnumerateDescriptors().Concat(TypeDescriptor.GetProperties(_sourceProperty, attributes).EnumerateDescriptors()).ToArray());
			}

			public override object GetPropertyOwner(PropertyDescriptor pd)
			{
				// IsSubclassOf is false for BaseDataSourceProperty itself, so only descriptors
				// declared on derived types are routed to _sourceProperty.
				var fSource = pd.ComponentType.IsSubclassOf(typeof (BaseDataSourceProperty));
				return fSource ? _sourceProperty : this;
			}

			public override string ToString()
			{
				return RelQueryTable.DestinationTable.GetTableName();
			}

			#endregion
		}

		#endregion
	}
}
