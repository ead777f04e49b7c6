/*
 * Growable int list: Add appends and doubles the backing array when it is full, and ToArray copies
 * out exactly Count items.
 */
namespace App.Inflate
{
	internal class IntList
	{
		private int[] items;

		private int count;

		public int Count
		{
			get
			{
				return count;
			}
		}

		public int this[int index]
		{
			get
			{
				return items[index];
			}
		}

		public IntList()
		{
			items = new int[16];
		}

		/// <summary>
		/// Once 16 items fill the array, the 17th Add moves everything into 32 slots; the return
		/// value is the new item's index.
		/// </summary>
		public int Add(int value)
		{
			if (count == items.Length)
			{
				int[] grown = new int[count * 2];
				System.Array.Copy(items, 0, grown, 0, count);
				items = grown;
			}
			items[count] = value;
			return count++;
		}

		public int[] ToArray()
		{
			int[] result = new int[count];
			System.Array.Copy(items, 0, result, 0, count);
			return result;
		}
	}
}
