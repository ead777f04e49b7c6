/*
 * Binary decoding-tree node: DecodeSymbol follows Zero or One for each input bit until IsLeaf,
 * then takes Symbol.
 */
namespace App.Inflate
{
	internal sealed class HuffmanNode
	{
		internal bool IsLeaf;

		internal ushort Symbol;

		internal HuffmanNode Zero;

		internal HuffmanNode One;
	}
}
