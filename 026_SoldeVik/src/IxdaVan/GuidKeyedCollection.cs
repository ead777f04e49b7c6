/*
 * Holds GuidKeyedItem objects in list order, indexed by each item's Key Guid, and adds lookup and
 * reordering helpers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Diagnostics;

namespace IxdaVan
{
	[DebuggerDisplay("Count = {Count}")]
	internal class GuidKeyedCollection : KeyedCollection<Guid, GuidKeyedItem>, IGuidCollection
	{
		protected override Guid GetKeyForItem(GuidKeyedItem item)
		{
			return item.Key;
		}

		/// <summary>
		/// With no constructor shown, the lookup Dictionary stays null until the first item is
		/// added, so an empty collection returns null, as does a missing key.
		/// </summary>
		public GuidKeyedItem FindByKey(Guid key)
		{
			if (this.Dictionary == null)
			{
				return null;
			}
			this.Dictionary.TryGetValue(key, out GuidKeyedItem item);
			return item;
		}

		/// <summary>
		/// newIndex refers to the list after removal, so in [A,B,C] moving index 0 to 2 gives
		/// [B,C,A].
		/// </summary>
		public void MoveItem(int oldIndex, int newIndex)
		{
			GuidKeyedItem _item = base.Items[oldIndex];
			this.RemoveItem(oldIndex);
			this.InsertItem(newIndex, _item);
		}

		bool IGuidCollection.Contains(Guid key)
		{
			return this.Contains(key);
		}

		bool IGuidCollection.Remove(Guid key)
		{
			return this.Remove(key);
		}
	}
}
