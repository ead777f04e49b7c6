/*
 * Decompresses a DEFLATE-style bit stream: InflateReader reads block headers and Huffman-coded
 * symbols through a BitReader over the input, writes literal bytes to the caller's buffer, and
 * resolves length/distance back-references from a SlidingWindow that records every byte it emits.
 * Read is the public decoding path, and Skip, Drain and the static Inflate all loop over it. State
 * such as the current block type and a back-reference cut short by a full caller buffer carries
 * over between Read calls, so one reader must be consumed in order from one stream. IntList is a
 * separate growable int array.
 */
using System;
using System.IO;

namespace IxdaVan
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
		/// Stores the value at the next free slot and returns that slot's index, doubling capacity
		/// when full (16 to 32 to 64).
		/// </summary>
		public int Add(int value)
		{
			if (count == items.Length)
			{
				int[] array = new int[count * 2];
				global::System.Array.Copy(items, 0, array, 0, count);
				items = array;
			}
			items[count] = value;
			return count++;
		}

		public int[] ToArray()
		{
			int[] array = new int[count];
			global::System.Array.Copy(items, 0, array, 0, count);
			return array;
		}
	}

	internal sealed class HuffmanNode
	{
		internal bool IsLeaf;

		internal ushort Symbol;

		internal HuffmanNode Left;

		internal HuffmanNode Right;
	}

	internal sealed class HuffmanCodeSet
	{
		internal HuffmanNode LengthTree;

		internal HuffmanNode DistanceTree;
	}

	internal sealed class Inflater
	{
		public sealed class InflateReader
		{
			private BitReader bitReader;

			private HuffmanCodeSet codes;

			/// <summary>
			/// Holds the last 32769 output bytes so back-references can copy from earlier output.
			/// </summary>
			private SlidingWindow window = new SlidingWindow(32769);

			/// <summary>
			/// A value of -1 means no block is active, so the next Read parses a new header first.
			/// </summary>
			private int blockType = -1;

			private int copyDistance = -1;

			private bool isFinalBlock;

			private int storedRemaining;

			private long blockStartPosition;

			private long blockEndPosition;

			private bool endOfStream;

			/// <summary>
			/// Bytes of a back-reference not yet copied because the caller's buffer filled,
			/// finished at the start of the next ReadBlockData.
			/// </summary>
			private int pendingLength;

			private bool blockEnded;

			public InflateReader(Stream input)
			{
				bitReader = new BitReader(input);
			}

			public int Read(byte[] buffer, int offset, int count)
			{
				if (count == 0)
				{
					return 0;
				}
				if (endOfStream)
				{
					return 0;
				}
				int total = 0;
				// A ReadBlockData result of 0 means the current block is exhausted, so blockType
				// is reset and the next pass reads a new header; the loop ends when the buffer is
				// full or the final block is done.
				while (total < count)
				{
					while (blockType < 0 && !endOfStream)
					{
						endOfStream = !ReadBlockHeader();
					}
					if (endOfStream)
					{
						break;
					}
					int read = ReadBlockData(buffer, offset + total, count - total);
					if (read > 0)
					{
						total += read;
					}
					else
					{
						blockType = -1;
					}
				}
				return total;
			}

			/// <summary>
			/// Returns false once the block flagged final has been read, which Read treats as end
			/// of stream. Only types 1, 2 and 5 set up codes; type 1 leaves blockEnded true so only
			/// its byte count drives reading.
			/// </summary>
			private bool ReadBlockHeader()
			{
				if (isFinalBlock)
				{
					return false;
				}
				blockStartPosition = bitReader.bitPosition;
				isFinalBlock = bitReader.ReadBits(1) > 0;
				blockType = bitReader.ReadBits(3);
				if (blockType == 1)
				{
					bitReader.AlignToByte();
					// The stored-block byte count is read only after aligning to a byte boundary
					// and is XOR-masked with a constant before use.
					storedRemaining = bitReader.ReadBits(16) ^ 4996;
					codes = null;
					blockEnded = true;
				}
				else if (blockType == 2)
				{
					storedRemaining = 0;
					codes = nd.byh;
					blockEnded = false;
				}
				else if (blockType == 5)
				{
					Offset[] lengthCodes;
					Offset[] distanceCodes;
					ReadDynamicCodes(bitReader, out lengthCodes, out distanceCodes);
					storedRemaining = 0;
					codes = nd.byp(lengthCodes, distanceCodes);
					blockEnded = false;
				}
				blockEndPosition = bitReader.bitPosition;
				return true;
			}

			private int ReadBlockData(byte[] buffer, int offset, int count)
			{
				int start = offset;
				// A stored block copies raw bytes straight from the stream into both the buffer
				// and the window, at most storedRemaining per call.
				if (blockType == 1)
				{
					if (storedRemaining > 0)
					{
						int chunk = Math.Min(count, storedRemaining);
						bitReader.ReadBytes(buffer, offset, chunk);
						window.WriteBytes(buffer, offset, chunk);
						storedRemaining -= chunk;
						count -= chunk;
						offset += chunk;
					}
				}
				else if (!blockEnded)
				{
					if (pendingLength > 0)
					{
						CopyFromHistory(buffer, ref offset, ref count);
					}
					while (count > 0)
					{
						int symbol = DecodeSymbol(bitReader, codes.LengthTree);
						// Symbol 256 ends the block, values below 256 are literal bytes, and 257
						// to 285 start a length/distance copy.
						blockEnded = symbol == 256;
						if (blockEnded)
						{
							break;
						}
						if (symbol < 256)
						{
							buffer[offset++] = (byte)symbol;
							window.WriteByte((byte)symbol);
							count--;
						}
						else if (symbol <= 285)
						{
							int length = ReadLength(bitReader, symbol);
							int distance = ReadDistance(bitReader, codes.DistanceTree);
							copyDistance = distance;
							pendingLength = length;
							CopyFromHistory(buffer, ref offset, ref count);
						}
					}
				}
				blockEndPosition = bitReader.bitPosition;
				return offset - start;
			}

			private void CopyFromHistory(byte[] buffer, ref int offset, ref int count)
			{
				// Copies at most what fits in the caller's buffer; the remainder stays in
				// pendingLength. When the distance is shorter than the length, the history slice
				// is repeated: distance 2, length 5 copies 2, 2, then 1 byte, reproducing an
				// overlapping run.
				int length = Math.Min(pendingLength, count);
				byte[] history = window.ReadHistory(copyDistance, Math.Min(length, copyDistance));
				count -= length;
				pendingLength -= length;
				while (length > history.Length)
				{
					global::System.Array.Copy(history, 0, buffer, offset, history.Length);
					offset += history.Length;
					length -= history.Length;
					window.WriteBytes(history, 0, history.Length);
				}
				global::System.Array.Copy(history, 0, buffer, offset, length);
				offset += length;
				window.WriteBytes(history, 0, length);
			}

			public bool Skip(int count)
			{
				byte[] buffer = new byte[1024];
				int read = default(int);
				while (true)
				{
					if (count <= 0)
					{
						break;
					}
					if ((read = Read(buffer, 0, global::System.Math.Min(1024, count))) != 0)
					{
						count -= read;
						continue;
					}
					break;
				}
				// True only when all requested bytes were consumed before the stream ended.
				return count <= 0;
			}

			public void Drain()
			{
				byte[] buffer = new byte[1024];
				int read = default(int);
				do
				{
					read = Read(buffer, 0, 1024);
				}
				while (read > 0);
			}

			private static int DecodeSymbol(BitReader reader, HuffmanNode node)
			{
				while (node != null && !node.IsLeaf)
				{
					// A 1 bit moves to Right and a 0 bit to Left until a leaf is reached.
					node = reader.ReadBits(1) > 0 ? node.Right : node.Left;
				}
				return node.Symbol;
			}

			private static int ReadLength(BitReader reader, int symbol)
			{
				int length;
				int extraBits;
				nd.byp(symbol, out length, out extraBits);
				if (extraBits > 0)
				{
					return length + reader.ReadBits(extraBits);
				}
				return length;
			}

			private static int ReadDistance(BitReader reader, HuffmanNode tree)
			{
				int code = DecodeSymbol(reader, tree);
				int distance = nd.byl[code];
				int extraBits = nd.bym[code];
				if (extraBits > 0)
				{
					return distance + reader.ReadBits(extraBits);
				}
				return distance;
			}

			private void ReadDynamicCodes(BitReader reader, out Offset[] lengthCodes, out Offset[] distanceCodes)
			{
				// Counts are stored minus their minimum: 257 literal/length codes, 1 distance code
				// and 4 code-length codes at least.
				int literalCount = reader.ReadBits(5) + 257;
				int distanceCount = reader.ReadBits(5) + 1;
				int codeLengthCount = reader.ReadBits(4) + 4;
				int[] order = nd.byi;
				int[] codeLengthLengths = new int[19];
				for (int i = 0; i < codeLengthCount; i++)
				{
					// Code-length code lengths arrive in the permuted order from nd.byi; entries
					// not sent stay 0.
					codeLengthLengths[order[i]] = reader.ReadBits(3);
				}
				HuffmanNode codeLengthTree = nd.cfe(nd.byp(codeLengthLengths));
				int[] codeLengths = ReadCodeLengths(reader, codeLengthTree, literalCount + distanceCount);
				lengthCodes = new Offset[literalCount];
				for (int i = 0; i < literalCount; i++)
				{
					lengthCodes[i].Y = codeLengths[i];
				}
				nd.byp(lengthCodes);
				distanceCodes = new Offset[distanceCount];
				for (int i = 0; i < distanceCount; i++)
				{
					distanceCodes[i].Y = codeLengths[i + literalCount];
				}
				nd.byp(distanceCodes);
			}

			private static int[] ReadCodeLengths(BitReader reader, HuffmanNode tree, int count)
			{
				int[] lengths = new int[count];
				int index = 0;
				while (index < count)
				{
					int symbol = DecodeSymbol(reader, tree);
					// Below 16 is a literal length; 16 repeats the previous length 3 to 6 times;
					// 17 and 18 skip 3 to 10 or 11 to 138 entries, which stay 0 from array
					// initialisation.
					if (symbol < 16)
					{
						lengths[index] = symbol;
					}
					else if (symbol == 16)
					{
						int repeat = reader.ReadBits(2) + 3;
						for (int i = 0; i < repeat; i++)
						{
							lengths[index + i] = lengths[index - 1];
						}
						// Advance by repeat minus one because the shared index++ below adds the
						// last step.
						index += repeat - 1;
					}
					else if (symbol == 17)
					{
						int repeat = reader.ReadBits(3) + 3;
						index += repeat - 1;
					}
					else if (symbol == 18)
					{
						int repeat = reader.ReadBits(7) + 11;
						index += repeat - 1;
					}
					index++;
				}
				return lengths;
			}
		}

		private sealed class BitReader
		{
			private uint bitBuffer;

			private int bitOffset;

			private int bitCount;

			private Stream stream;

			internal long bitPosition;

			internal BitReader(Stream input)
			{
				stream = input;
			}

			/// <summary>
			/// Bits are consumed least-significant first. Example from empty: ReadBits(3) loads one
			/// byte (bitCount 8) and returns its low 3 bits; ReadBits(6) then needs 1 more bit,
			/// loads a second byte above the first, returns bits 3 to 8, and shifts out 9 bits
			/// leaving bitCount 7.
			/// </summary>
			internal int ReadBits(int count)
			{
				bitPosition += count;
				int missing = count - (bitCount - bitOffset);
				while (missing > 0)
				{
					// At end of input ReadByte returns -1 and the checked cast raises
					// OverflowException.
					bitBuffer = bitBuffer | checked((uint)stream.ReadByte()) << bitCount;
					bitCount += 8;
					missing -= 8;
				}
				int result = (int)(bitBuffer >> bitOffset) & ((1 << count) - 1);
				bitOffset += count;
				if (bitCount == bitOffset)
				{
					bitCount = (bitOffset = 0);
					bitBuffer = 0u;
					return result;
				}
				if (bitOffset >= 8)
				{
					bitBuffer >>= bitOffset;
					bitCount -= bitOffset;
					bitOffset = 0;
				}
				return result;
			}

			/// <summary>
			/// Discards leftover bits in the buffer but still counts them in bitPosition.
			/// </summary>
			internal void AlignToByte()
			{
				if (bitCount != bitOffset)
				{
					bitPosition += bitCount - bitOffset;
				}
				bitCount = (bitOffset = 0);
				bitBuffer = 0u;
			}

			internal void ReadBytes(byte[] buffer, int offset, int count)
			{
				int read = stream.Read(buffer, offset, count);
				bitPosition += read << 3;
			}
		}

		private sealed class SlidingWindow
		{
			private byte[] buffer;

			private int position;

			internal int windowSize;

			internal long totalWritten;

			internal SlidingWindow(int size)
			{
				windowSize = size;
				buffer = new byte[size];
			}

			internal void WriteByte(byte value)
			{
				buffer[position++] = value;
				if (position >= windowSize)
				{
					position = 0;
				}
				totalWritten++;
			}

			internal void WriteBytes(byte[] data, int offset, int count)
			{
				totalWritten += count;
				// A write of at least the window size keeps only its first windowSize bytes and
				// resets position to 0.
				if (count >= windowSize)
				{
					global::System.Array.Copy(data, offset, buffer, 0, windowSize);
					position = 0;
					return;
				}
				if (position + count > windowSize)
				{
					// Wrap example with size 10, position 8, count 5: 2 bytes go to the end, 3 to
					// the start, and position becomes 3.
					int firstPart = windowSize - position;
					int secondPart = position + count - windowSize;
					global::System.Array.Copy(data, offset, buffer, position, firstPart);
					global::System.Array.Copy(data, offset + firstPart, buffer, 0, secondPart);
					position = secondPart;
					return;
				}
				global::System.Array.Copy(data, offset, buffer, position, count);
				position += count;
				if (position == windowSize)
				{
					position = 0;
				}
			}

			internal byte[] ReadHistory(int distance, int length)
			{
				byte[] array = new byte[length];
				// When distance reaches back past index 0, part comes from the end of the buffer.
				// Example with size 10, position 2, distance 5, length 4: tail 3 copies
				// buffer[7..9], then buffer[0].
				if (position < distance)
				{
					int tail = distance - position;
					if (tail >= length)
					{
						global::System.Array.Copy(buffer, windowSize - tail, array, 0, length);
					}
					else
					{
						global::System.Array.Copy(buffer, windowSize - tail, array, 0, tail);
						global::System.Array.Copy(buffer, 0, array, tail, length - tail);
					}
				}
				else
				{
					global::System.Array.Copy(buffer, position - distance, array, 0, length);
				}
				return array;
			}
		}

		/// <summary>
		/// Copies the whole decompressed stream to output in 4096-byte chunks until Read returns 0.
		/// </summary>
		public static void Inflate(Stream input, Stream output)
		{
			byte[] buffer = new byte[4096];
			InflateReader reader = new InflateReader(input);
			int read;
			while ((read = reader.Read(buffer, 0, buffer.Length)) > 0)
			{
				output.Write(buffer, 0, read);
			}
		}
	}
}
