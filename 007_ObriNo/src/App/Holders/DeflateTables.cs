using System;
using App.Inflate;

namespace App.Holders
{
	/// <summary>
	/// The code tables of the Deflater: length and distance codes with their extra bits, the fixed
	/// codes, canonical Huffman codes built from code lengths, and the code-length alphabet.
	/// </summary>
	internal static class DeflateTables
	{
		private static readonly int[] LengthBase = { 3, 4, 5, 6, 7, 8, 9, 10, 11, 13, 15, 17, 19, 23, 27, 31, 35, 43, 51, 59, 67, 83, 99, 115, 131, 163, 195, 227, 258 };

		private static readonly int[] LengthExtraBits = { 0, 0, 0, 0, 0, 0, 0, 0, 1, 1, 1, 1, 2, 2, 2, 2, 3, 3, 3, 3, 4, 4, 4, 4, 5, 5, 5, 5, 0 };

		private static readonly int[] DistanceBase = { 1, 2, 3, 4, 5, 7, 9, 13, 17, 25, 33, 49, 65, 97, 129, 193, 257, 385, 513, 769, 1025, 1537, 2049, 3073, 4097, 6145, 8193, 12289, 16385, 24577 };

		private static readonly int[] DistanceExtraBits = { 0, 0, 0, 0, 1, 1, 2, 2, 3, 3, 4, 4, 5, 5, 6, 6, 7, 7, 8, 8, 9, 9, 10, 10, 11, 11, 12, 12, 13, 13 };

		public static readonly int[] CodeLengthOrder = { 16, 17, 18, 0, 8, 7, 9, 6, 10, 5, 11, 4, 12, 3, 13, 2, 14, 1, 15 };

		public static readonly HuffmanCode[] FixedLiteralCodes = BuildCodes(FixedLiteralLengths());

		public static readonly HuffmanCode[] FixedDistanceCodes = BuildCodes(FixedDistanceLengths());

		private static int[] FixedLiteralLengths()
		{
			int[] lengths = new int[288];
			for (int i = 0; i < lengths.Length; i++)
			{
				lengths[i] = i < 144 ? 8 : i < 256 ? 9 : i < 280 ? 7 : 8;
			}
			return lengths;
		}

		private static int[] FixedDistanceLengths()
		{
			int[] lengths = new int[30];
			for (int i = 0; i < lengths.Length; i++)
			{
				lengths[i] = 5;
			}
			return lengths;
		}

		/// <summary>
		/// Gives the literal/length symbol (257–285) of a match length, and the extra value and bits.
		/// </summary>
		public static void GetLengthCode(int length, out int code, out int extra, out int extraBits)
		{
			int i = LengthBase.Length - 1;
			while (LengthBase[i] > length)
			{
				i--;
			}
			code = 257 + i;
			extra = length - LengthBase[i];
			extraBits = LengthExtraBits[i];
		}

		public static void GetDistanceCode(int distance, out int code, out int extra, out int extraBits)
		{
			int i = DistanceBase.Length - 1;
			while (DistanceBase[i] > distance)
			{
				i--;
			}
			code = i;
			extra = distance - DistanceBase[i];
			extraBits = DistanceExtraBits[i];
		}

		/// <summary>
		/// Symbol 16 repeats the previous length 3–6 times, 17 repeats zero 3–10 times and 18
		/// repeats zero 11–138 times.
		/// </summary>
		public static int GetRepeatExtraBits(int symbol)
		{
			return symbol == 16 ? 2 : symbol == 17 ? 3 : 7;
		}

		/// <summary>
		/// Run-length codes the lengths with the code-length alphabet; a repeat symbol is followed
		/// by its repeat count less the smallest count it stands for.
		/// </summary>
		public static int[] EncodeCodeLengths(int[] lengths, int offset, int count)
		{
			IntList encoded = new IntList();
			int end = offset + count;
			int i = offset;
			while (i < end)
			{
				int length = lengths[i];
				int run = 1;
				while (i + run < end && lengths[i + run] == length)
				{
					run++;
				}
				i += run;
				if (length == 0)
				{
					while (run >= 11)
					{
						int n = Math.Min(run, 138);
						encoded.Add(18);
						encoded.Add(n - 11);
						run -= n;
					}
					if (run >= 3)
					{
						encoded.Add(17);
						encoded.Add(run - 3);
						run = 0;
					}
				}
				else
				{
					encoded.Add(length);
					run--;
					while (run >= 3)
					{
						int n = Math.Min(run, 6);
						encoded.Add(16);
						encoded.Add(n - 3);
						run -= n;
					}
				}
				for (; run > 0; run--)
				{
					encoded.Add(length);
				}
			}
			return encoded.ToArray();
		}

		/// <summary>
		/// Bits taken by the symbols of the given counts when coded with the given lengths.
		/// </summary>
		public static int ComputeEncodedSize(int[] lengths, int[] counts)
		{
			int size = 0;
			for (int i = 0; i < lengths.Length; i++)
			{
				size += lengths[i] * counts[i];
			}
			return size;
		}

		/// <summary>
		/// Bits taken by the symbols of the given counts when coded with the fixed codes.
		/// </summary>
		public static int EstimateSize(int[] literalCounts, int[] distanceCounts)
		{
			int size = 0;
			for (int i = 0; i < literalCounts.Length; i++)
			{
				size += literalCounts[i] * FixedLiteralCodes[i].BitLength;
			}
			for (int i = 0; i < distanceCounts.Length; i++)
			{
				size += distanceCounts[i] * FixedDistanceCodes[i].BitLength;
			}
			return size;
		}

		public static int[] BuildCodeLengths(int[] counts)
		{
			return BuildLimitedCodeLengths(counts, 15);
		}

		/// <summary>
		/// Huffman code lengths of the counts, none longer than maxBits: while the tree is too deep
		/// the counts are halved, which flattens it. A lone symbol gets length 1, an unused one 0.
		/// </summary>
		public static int[] BuildLimitedCodeLengths(int[] counts, int maxBits)
		{
			int[] weights = (int[])counts.Clone();
			while (true)
			{
				int[] lengths = BuildHuffmanLengths(weights);
				if (Array.TrueForAll(lengths, length => length <= maxBits))
				{
					return lengths;
				}
				for (int i = 0; i < weights.Length; i++)
				{
					weights[i] = (weights[i] + 1) / 2;
				}
			}
		}

		private static int[] BuildHuffmanLengths(int[] weights)
		{
			int n = weights.Length;
			int[] lengths = new int[n];
			long[] nodeWeight = new long[2 * n];
			int[] parent = new int[2 * n];
			bool[] merged = new bool[2 * n];
			int nodes = 0;
			int[] leafNode = new int[n];
			for (int i = 0; i < n; i++)
			{
				leafNode[i] = -1;
				if (weights[i] > 0)
				{
					leafNode[i] = nodes;
					nodeWeight[nodes++] = weights[i];
				}
			}
			if (nodes == 1)
			{
				lengths[Array.FindIndex(leafNode, node => node >= 0)] = 1;
			}
			if (nodes < 2)
			{
				return lengths;
			}
			for (int open = nodes; open > 1; open--)
			{
				int first = -1;
				int second = -1;
				for (int j = 0; j < nodes; j++)
				{
					if (merged[j])
					{
						continue;
					}
					if (first < 0 || nodeWeight[j] < nodeWeight[first])
					{
						second = first;
						first = j;
					}
					else if (second < 0 || nodeWeight[j] < nodeWeight[second])
					{
						second = j;
					}
				}
				merged[first] = merged[second] = true;
				parent[first] = parent[second] = nodes;
				nodeWeight[nodes++] = nodeWeight[first] + nodeWeight[second];
			}
			int root = nodes - 1;
			for (int i = 0; i < n; i++)
			{
				for (int node = leafNode[i]; node >= 0 && node != root; node = parent[node])
				{
					lengths[i]++;
				}
			}
			return lengths;
		}

		/// <summary>
		/// Canonical codes of the lengths: shorter codes first, and within one length in symbol
		/// order. The codes are most-significant bit first.
		/// </summary>
		public static HuffmanCode[] BuildCodes(int[] lengths)
		{
			int[] lengthCounts = new int[16];
			foreach (int length in lengths)
			{
				lengthCounts[length]++;
			}
			lengthCounts[0] = 0;
			int[] nextCode = new int[16];
			int code = 0;
			for (int bits = 1; bits < 16; bits++)
			{
				code = (code + lengthCounts[bits - 1]) << 1;
				nextCode[bits] = code;
			}
			HuffmanCode[] codes = new HuffmanCode[lengths.Length];
			for (int i = 0; i < lengths.Length; i++)
			{
				if (lengths[i] > 0)
				{
					codes[i].Code = nextCode[lengths[i]]++;
					codes[i].BitLength = lengths[i];
				}
			}
			return codes;
		}
	}
}
