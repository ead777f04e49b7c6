/*
 * A Huffman code value and its bit length, as WriteReversedBits takes them.
 */
namespace App.Documents
{
    internal struct HuffmanCode
    {
        public int Code;
        public int BitLength;
    }
}
