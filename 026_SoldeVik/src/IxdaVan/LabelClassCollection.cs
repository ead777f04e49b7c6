/*
 * Presents the label classes in a feature layer's annotation properties as property-grid entries,
 * and adds, removes and names classes in that live collection. GetLabelClasses reads the
 * collection afresh on every call. GetProperties builds one descriptor per class and reuses
 * LabelClassProperty wrappers from its previous call through a map keyed by the class object.
 * HasInternalChanges compares the cached wrappers with the live collection before it asks them for
 * changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using BriteTra.LayerProperties;
using BriteTra.LayerProperties.Properties;
using BriteTra.LayerProperties.TypeConverters;
using BriteTra.LayerProperties.TypeDescriptors;
using SoldeVik.IxdaVan.Logging;
using AttributeCollection = System.ComponentModel.AttributeCollection;

namespace IxdaVan
{
	internal sealed class LabelClassCollection : CacheTypeDescriptor
	{
		public readonly IGeoFeatureLayer FeatureLayer;
		/// <summary>
		/// The map is keyed by the annotation object, so a class's wrapper and its state last
		/// between GetProperties calls; the list is compared with the live collection by index.
		/// </summary>
		private Dictionary<IAnnotateLayerProperties, LabelClassProperty> labelClassMap = new Dictionary<IAnnotateLayerProperties, LabelClassProperty>();
		private List<LabelClassProperty> labelClassList = new List<LabelClassProperty>();

		public LabelClassCollection(IGeoFeatureLayer geoFeatureLayer)
		{
			this.FeatureLayer = geoFeatureLayer;
		}

		[RefreshProperties(RefreshProperties.All)]
		public void Add(string name)
		{
			try
			{
				// A new class labels features with the layer's current display field.
				LabelEngineLayerPropertiesClass lelp = new LabelEngineLayerPropertiesClass { Class = name, Expression = this.FeatureLayer.DisplayField };
				this.FeatureLayer.AnnotationProperties.Add(lelp);
			}
			catch (Exception ex)
			{
				Logger.Error(ex, LayerPropertiesErrorResources.ex20053);
			}
		}

		[RefreshProperties(RefreshProperties.All)]
		public void RemoveByName(string name)
		{
			try
			{
				// This match is case-sensitive and removes only the first class found, unlike
				// ContainsClassName and GenerateUniqueName, which ignore case.
				var annotateLayerProperties = this.GetLabelClasses().FirstOrDefault(delegate(IAnnotateLayerProperties a)
				{
					return a.Class == name;
				});
				if (annotateLayerProperties != null)
				{
					this.FeatureLayer.AnnotationProperties.Remove(annotateLayerProperties);
				}
			}
			catch (Exception ex)
			{
				Logger.Error(ex, LayerPropertiesErrorResources.ex25038);
			}
		}

		[RefreshProperties(RefreshProperties.All)]
		public void Remove(IAnnotateLayerProperties annotateLayerProperties)
		{
			try
			{
				if (annotateLayerProperties != null)
				{
					this.FeatureLayer.AnnotationProperties.Remove(annotateLayerProperties);
				}
			}
			catch (Exception ex)
			{
				Logger.Error(ex, LayerPropertiesErrorResources.ex20053);
			}
		}

		public string GenerateUniqueName()
		{
			var names = this.GetLabelClasses().Select(x => x.Class).ToArray();
			// The counter goes up until the prefix plus the number is unused, ignoring case; if
			// prefix1 and prefix2 exist, prefix3 is returned.
			int i = 1;
			for (; names.Any(delegate(string a)
			{
				return a.Equals(LayerPropertiesResources.ResourceText105 + i, StringComparison.CurrentCultureIgnoreCase);
			}); i++)
			{
			}
			return LayerPropertiesResources.ResourceText105 + i;
		}

		public bool ContainsClassName(string name)
		{
			return this.GetLabelClasses().Any(delegate (IAnnotateLayerProperties a)
			{
				return a.Class.Equals(name, StringComparison.CurrentCultureIgnoreCase);
			});
		}

		public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
		{
			var labelingClasses = this.GetLabelClasses().ToArray();
			// The member note attribute is only added when the layer has more than one class.
			Attribute[] attributes2 = (labelingClasses.Count() > 1)
				? (new Attribute[] { new TypeConverterAttribute(typeof(PowerFilterTypeConverter)), new MemberNoteAttribute() })
				: (new Attribute[] { new TypeConverterAttribute(typeof(PowerFilterTypeConverter)) });

			var newLabelClassMap = new Dictionary<IAnnotateLayerProperties, LabelClassProperty>();

			PropertyDescriptor[] propertyDescriptors = (labelingClasses.Select(delegate(IAnnotateLayerProperties a, int b)
			{
				// The index adds that many unprintable characters, so every descriptor name is
				// distinct while the visible prefix is the same: index 0 adds none and index 2
				// adds two.
				string name = LayerPropertiesResources.ResourceText106 + new string(LayerPropertiesExtension.UnprintableCharacter, b);
				// Existing wrappers are reused; classes that have left the collection are dropped
				// because the map is replaced below.
				if (!this.labelClassMap.TryGetValue(a, out var ilp))
				{
					ilp = new LabelClassProperty(a, this.FeatureLayer);
				}
				newLabelClassMap[a] = ilp;
				List<Attribute> value = new List<Attribute>(attributes2);
				value.Add(new DisplayNameAttribute(name));
				return new CustomPropertyDescriptor<LabelClassProperty>(name, ilp, value.ToArray());
			})).OfType<PropertyDescriptor>().ToArray();
			this.labelClassMap = newLabelClassMap;
			this.labelClassList = newLabelClassMap.Values.ToList();
			return new PropertyDescriptorCollection(propertyDescriptors, true);
		}

		protected override bool HasInternalChanges()
		{
			int count;
			bool flag;
			var labelingClasses = this.GetLabelClasses().ToArray();
			// A different count means classes were added or removed outside the cached wrappers.
			if (flag = (this.labelClassList.Count != (count = labelingClasses.Length)))
			{
				// Rebuilding gives every live class a wrapper and refreshes the cached map and
				// list.
				this.GetProperties(new Attribute[0]);
				(from x in this.labelClassMap.Values.OfType<IChangeTrackable>() select x.HasChanges()).ToArray<bool>();
			}
			else
			{
				// With equal counts, a wrapper whose position now holds a different object is
				// rebound to it, for example after classes are reordered.
				for (int k = 0; k < count; k++)
				{
					var ilp = this.labelClassList[k];
					if (ilp.AnnotateLayerProperties != labelingClasses[k])
					{
						ilp.SetLayerProperties(labelingClasses[k]);
					}
				}
			}
			return flag || this.labelClassMap.Values.OfType<IChangeTrackable>().Any(x => x.HasChanges());
		}

		public IEnumerable<IAnnotateLayerProperties> GetLabelClasses()
		{
			IAnnotateLayerPropertiesCollection collection = FeatureLayer.AnnotationProperties;
			// The result is copied into an array, so later changes to the collection do not alter
			// an enumeration already taken.
			return (from i in Enumerable.Range(0, collection.Count) select ItemAt(collection, i)).ToArray();
		}

		private static IAnnotateLayerProperties ItemAt(IAnnotateLayerPropertiesCollection collection, int index)
		{
			IAnnotateLayerProperties properties;
			IElementCollection placedElements, unplacedElements;
			// Only the properties are used; the placed and unplaced element collections are
			// ignored.
			collection.QueryItem(index, out properties, out placedElements, out unplacedElements);
			return properties;
		}

		public override string ToString()
		{
			// One text is shown for exactly one class, another for zero or several.
			if (this.FeatureLayer.AnnotationProperties.Count != 1)
			{
				return LayerPropertiesResources.ResourceText124;
			}
			return LayerPropertiesResources.ResourceText125;
		}
	}
}
