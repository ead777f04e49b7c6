/*
 * Pairs the literal/length tree and the distance tree that the inflater uses together to decode
 * one compressed block.
 */
namespace IxdaVan
{
    internal sealed class HuffmanCodes
    {
        internal HuffmanNode LiteralTree;
        internal HuffmanNode DistanceTree;
    }
}
