/*
 * Copies the display order of fields from one feature layer or standalone table to another.
 * WriteProperties records the source's non-system field names in order, both in savedFieldNames
 * and in a property set, and ReadProperties can refill that list from a property set.
 * __n896a07f308ca0082cabd7083 then reorders the target: saved names it also has come first in
 * saved order, its other non-system fields follow in their current order, and system fields go
 * back to their original indexes. The target's prior order is kept in originalFieldOrder for
 * RestoreLayerState, and __ncbed2ec1955a7f1786006537 clears both lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.IxdaVan.Logging;
using BriteTra.Resources;

namespace IxdaVan
{
	internal class FieldOrderCopier : LayerPropertiesTool
	{
		public const string FieldOrderKey = "FIELD_ORDER";
		protected const string ValueKey = "VALUE";
		/// <summary>
		/// Source user field names in source order; null until WriteProperties or ReadProperties
		/// sets it, and again after a reset.
		/// </summary>
		private List<string> savedFieldNames;
		/// <summary>
		/// Every field name of the target before the last reorder, in order; RestoreLayerState
		/// reapplies exactly this list.
		/// </summary>
		private List<string> originalFieldOrder;
		public override string Caption
		{
			get
			{
				return Resource.CopyLayerProperties_FieldOrder;
			}
		}

		public FieldOrderCopier():
			base(StringLookup.Decrypt("Șƍˡ", 58435))
		{
		}

		/// <summary>
		/// CanRead, IsLayerSupported and CanRestore each narrow the base answer to feature layers
		/// and standalone tables, so other objects are rejected even when the base accepts them.
		/// </summary>
		public override bool CanRead(object a)
		{
			if (base.CanRead(a))
			{
				if (!(a is IFeatureLayer) && !(a is IStandaloneTable))
				{
					return false;
				}
				return true;
			}
			return false;
		}

		public override bool IsLayerSupported(object a)
		{
			if (base.IsLayerSupported(a))
			{
				if (!(a is IFeatureLayer) && !(a is IStandaloneTable))
				{
					return false;
				}
				return true;
			}
			return false;
		}

		public override bool CanRestore(object a)
		{
			if (base.CanRestore(a))
			{
				if (!(a is IFeatureLayer) && !(a is IStandaloneTable))
				{
					return false;
				}
				return true;
			}
			return false;
		}

		protected override bool __n896a07f308ca0082cabd7083(object a)
		{
			IOrderedLayerFields orderedLayerFields = a as IOrderedLayerFields;
			if (orderedLayerFields == null || (!(a is IFeatureLayer) && !(a is IStandaloneTable)))
			{
				return false;
			}
			IFieldInfoSet fieldInfos = orderedLayerFields.FieldInfos;
			FieldInfoSetClass fieldInfoSetClass = new FieldInfoSetClass();
			List<string> orderedNames = new List<string>();
			// Snapshot taken before SetFieldOrder so the change can be undone later.
			originalFieldOrder = Enumerable.Range(0, fieldInfos.Count).Select(index => fieldInfos.FieldName[index]).ToList();
			IEnumerable<string> userFieldNames = GetUserFieldNames(orderedLayerFields);
			// The saved names drive the join, so the result follows saved order and names the
			// target lacks drop out; saved [C, A, X] against target user fields [A, B, C] gives
			// [C, A].
			IEnumerable<string> source = JoinByKey(userFieldNames, savedFieldNames, fieldName => fieldName);
			orderedNames.AddRange(source);
			List<string> excludedNames = null;
			IFeatureLayer featureLayer;
			if ((featureLayer = (a as IFeatureLayer)) != null)
			{
				excludedNames = GetSystemFieldNames(featureLayer).ToList();
			}
			IStandaloneTable standaloneTable;
			if ((standaloneTable = (a as IStandaloneTable)) != null)
			{
				excludedNames = GetSystemFieldNames(standaloneTable).ToList();
			}
			// Continuing the example, only B remains, so orderedNames becomes [C, A, B].
			IEnumerable<string> source2 = from x in originalFieldOrder
			where !orderedNames.Contains(x) && !excludedNames.Contains(x)
			select x;
			orderedNames.AddRange(source2);
			// System fields return to their original indexes; walking upward lets each insert
			// shift later ones correctly, so a target [OID, A, B, C, Shape] ends as [OID, C, A, B,
			// Shape].
			for (int i = 0; i < fieldInfos.Count; i++)
			{
				if (excludedNames.Contains(fieldInfos.FieldName[i]))
				{
					orderedNames.Insert(i, fieldInfos.FieldName[i]);
				}
			}
			using (List<string>.Enumerator enumerator = orderedNames.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					string current = enumerator.Current;
					// Each name is paired with the target's own field info found by that name.
					fieldInfoSetClass.Add(current, fieldInfos.Find(current));
				}
			}
			orderedLayerFields.SetFieldOrder(fieldInfoSetClass);
			return true;
		}

		protected override bool WriteProperties(object a, IPropertySet b)
		{
			IOrderedLayerFields orderedLayerFields;
			if ((orderedLayerFields = (a as IOrderedLayerFields)) == null)
			{
				return false;
			}
			// Kept in memory as well, so an apply in the same session works without
			// ReadProperties.
			savedFieldNames = GetUserFieldNames(orderedLayerFields).ToList();
			b.SetProperty(StringLookup.Decrypt("ȐƆˬġ˛ӒۓФࡢनఱⅰⰎⲀⓒㅤㇲ。䉸偺䠼舾彸猿ﱁを꡸짽", 60900), string.Join(StringLookup.Decrypt("", 59818), savedFieldNames));
			return true;
		}

		protected override bool ReadProperties(IPropertySet a)
		{
			try
			{
				string property = a.GetProperty(StringLookup.Decrypt("ȐƆˬġ˛ӒۓФࡢनఱⅰⰎⲀⓒㅤㇲ。䉸偺䠼舾彸猿ﱁを꡸짽", 60900)) as string;
				// A missing or non-string property leaves savedFieldNames null.
				savedFieldNames = ((property != null) ? property.Split(' ').ToList() : null);
			}
			catch (Exception ex)
			{
				// Any failure while reading is logged and reported as false instead of
				// propagating.
				Logger.Error(ex, StringLookup.Decrypt("Ⱦƀ˩ġˍӡۊئࡽतఢⅨ⅝⥐", 59327));
				return false;
			}
			return true;
		}

		protected override void RestoreLayerState(object a)
		{
			IOrderedLayerFields orderedLayerFields;
			if ((orderedLayerFields = (a as IOrderedLayerFields)) == null)
			{
				return;
			}
			// Nothing to undo unless a reorder has run since the last reset.
			if (originalFieldOrder == null)
			{
				return;
			}
			FieldInfoSetClass fieldInfoSetClass = new FieldInfoSetClass();
			using (List<string>.Enumerator enumerator = originalFieldOrder.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					string current = enumerator.Current;
					fieldInfoSetClass.Add(current, orderedLayerFields.FieldInfos.Find(current));
				}
			}
			orderedLayerFields.SetFieldOrder(fieldInfoSetClass);
		}

		protected override void __ncbed2ec1955a7f1786006537()
		{
			savedFieldNames = null;
			originalFieldOrder = null;
			base.__ncbed2ec1955a7f1786006537();
		}

		private static IEnumerable<string> GetSystemFieldNames(IFeatureLayer a)
		{
			IFeatureClass featureClass = a.FeatureClass;
			List<string> list = new List<string>
			{
				featureClass.OIDFieldName,
				featureClass.ShapeFieldName
			};
			// Some feature classes throw NotImplementedException for AreaField or LengthField;
			// that field is then simply not added.
			try
			{
				List<string> list2 = list;
				IField areaField = featureClass.AreaField;
				list2.Add((areaField != null) ? areaField.Name : null);
			}
			catch (NotImplementedException)
			{
			}
			try
			{
				List<string> list3 = list;
				IField lengthField = featureClass.LengthField;
				list3.Add((lengthField != null) ? lengthField.Name : null);
			}
			catch (NotImplementedException)
			{
			}
			// Drops the nulls added when a feature class has no area or length field.
			return from x in list
			where !string.IsNullOrWhiteSpace(x)
			select x;
		}

		private static IEnumerable<string> GetSystemFieldNames(IStandaloneTable a)
		{
			ITable table = a.Table;
			List<string> list = new List<string>();
			list.Add(table.OIDFieldName);
			return from x in list
			where !string.IsNullOrWhiteSpace(x)
			select x;
		}
		/// <summary>
		/// Lazy iterator over the layer's current field order minus its system fields; it rereads
		/// the layer each time it is enumerated.
		/// </summary>
		private IEnumerable<string> GetUserFieldNames(IOrderedLayerFields a)
		{
			List<string> ignoreFieldNames = new List<string>();
			IFeatureLayer featureLayer;
			if ((featureLayer = (a as IFeatureLayer)) != null)
			{
				ignoreFieldNames.AddRange(FieldOrderCopier.GetSystemFieldNames(featureLayer));
			}
			IStandaloneTable standaloneTable;
			if ((standaloneTable = (a as IStandaloneTable)) != null)
			{
				ignoreFieldNames.AddRange(FieldOrderCopier.GetSystemFieldNames(standaloneTable));
			}
			IFieldInfoSet fieldInfoSet = a.FieldInfos;
			for (int i = 0; i < fieldInfoSet.Count; i++)
			{
				if (!ignoreFieldNames.Contains(fieldInfoSet.FieldName[i]))
				{
					yield return fieldInfoSet.FieldName[i];
				}
			}
		}

		/// <summary>
		/// For each key in b, yields every item of a whose selected key equals it, so a key
		/// repeated in b repeats its items and unmatched keys yield nothing.
		/// </summary>
		private IEnumerable<T0> JoinByKey<T0, T1>(IEnumerable<T0> a, IEnumerable<T1> b, Func<T0, T1> c)
		{
			return from key in b
			join item in a on key equals c(item)
			select item;
		}
	}
}
