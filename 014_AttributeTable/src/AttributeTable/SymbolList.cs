using System.Collections.Generic;

namespace AttributeTable
{
    /// <summary>
    /// The symbols and extra bit counts of one deflate block, in the order they were added.
    /// </summary>
    internal sealed class SymbolList
    {
        private readonly List<int> items = new List<int>();

        internal int cef
        {
            get { return items.Count; }
        }

        internal int this[int index]
        {
            get { return items[index]; }
        }

        internal void bge(int value)
        {
            items.Add(value);
        }
    }
}
