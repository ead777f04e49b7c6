/*
 * Holds the two tree roots that ReadBlockData decodes from: literals and lengths, and distances.
 */
namespace App.Inflate
{
	internal sealed class HuffmanTrees
	{
		internal HuffmanNode literals;

		internal HuffmanNode distances;
	}
}
