/*
 * Node of a decoding tree: a leaf holds a Symbol, and an inner node branches Left for bit 0 and
 * Right for bit 1.
 */
namespace IxdaVan
{
    internal sealed class HuffmanNode
    {
        internal bool IsLeaf;
        internal ushort Symbol;
        internal HuffmanNode Left;
        internal HuffmanNode Right;
    }
}
