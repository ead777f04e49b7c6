/*
 * Compresses bytes written to a stream into blocks built on the DEFLATE literal/length and
 * distance alphabets. DeflateOutputStream buffers writes and hands chunks of at most 32768 bytes
 * to BlockWriter. BlockWriter tokenizes each chunk through MatchFinder into a SymbolBlock, picks
 * stored, fixed or dynamic Huffman coding by estimated bit size, and emits the bits through
 * BitWriter. MatchFinder keeps earlier input in a SlidingWindow so matches can reach back into
 * previous blocks, and its HashChain indexes three-byte hashes. Block type codes and the stored
 * length mask come from mutable static properties that every writer shares.
 */
using System;
using System.IO;
using App.Inflate;

namespace App.Holders
{
	internal sealed class Deflater
	{
		public sealed class DeflateOutputStream : Stream, IDisposable
		{
			private Stream baseStream;

			private bool leaveOpen;

			private bool isOpen;

			private Deflater.BlockWriter writer;

			/// <summary>
			/// Holds up to 8192 bytes of small writes, with bufferCount pending. They are
			/// compressed only when the buffer fills, a large write arrives, or on Flush or
			/// disposal.
			/// </summary>
			private byte[] buffer;

			private int bufferCount;

			public DeflateOutputStream(Stream stream) : this(stream, false)
			{
			}

			/// <summary>
			/// With leaveOpen false, disposing this stream also closes the wrapped one. BlockWriter
			/// writes to the same stream, so bytes written to it directly would land between
			/// compressed blocks.
			/// </summary>
			public DeflateOutputStream(Stream stream, bool leaveOpen)
			{
				bool flag = stream == null;
				if (flag)
				{
					throw new ArgumentNullException();
				}
				this.baseStream = stream;
				this.leaveOpen = leaveOpen;
				this.isOpen = true;
				this.buffer = new byte[8192];
				this.writer = new Deflater.BlockWriter(stream);
			}

			public Stream BaseStream
			{
				get
				{
					return this.baseStream;
				}
			}

			public override bool CanSeek
			{
				get
				{
					return false;
				}
			}

			public override bool CanRead
			{
				get
				{
					return false;
				}
			}

			public override bool CanWrite
			{
				get
				{
					return true;
				}
			}

			public override long Length
			{
				get
				{
					throw new NotImplementedException();
				}
			}

			public override long Position
			{
				get
				{
					throw new NotImplementedException();
				}
				set
				{
					throw new NotImplementedException();
				}
			}

			public override long Seek(long offset, SeekOrigin origin)
			{
				throw new NotImplementedException();
			}

			public override void SetLength(long value)
			{
				throw new NotImplementedException();
			}

			private void EnsureOpen()
			{
				bool flag = !this.isOpen;
				if (flag)
				{
					throw new InvalidOperationException("Stream is closed.");
				}
			}

			public override int Read(byte[] buffer, int offset, int count)
			{
				throw new NotSupportedException();
			}

			public override void Write(byte[] buffer, int offset, int count)
			{
				bool flag = count < 0 || count > buffer.Length;
				if (flag)
				{
					throw new ArgumentOutOfRangeException("count");
				}
				bool flag2 = offset < 0 || offset > buffer.Length;
				if (flag2)
				{
					throw new ArgumentOutOfRangeException("offset");
				}
				bool flag3 = offset + count > buffer.Length;
				if (flag3)
				{
					throw new ArgumentException("offset + count out of buffer");
				}
				this.EnsureOpen();
				// Pending bytes are compressed before the new ones whenever they would overflow
				// the buffer, which includes every large write made while bytes are pending, so
				// output keeps input order.
				bool flag4 = this.bufferCount + count > 8192;
				if (flag4)
				{
					this.FlushBuffer();
				}
				// Writes of 8192 bytes or more bypass the buffer and go out in blocks of at most
				// 32768, the limit of WriteBlock. For count 70000 the loop writes 32768 twice and
				// the last call writes 4464.
				bool flag5 = count >= 8192;
				if (flag5)
				{
					int i;
					for (i = 0; count - i > 32768; i += 32768)
					{
						this.writer.WriteBlock(buffer, offset + i, 32768, false);
					}
					this.writer.WriteBlock(buffer, offset + i, count - i, false);
					return;
				}
				Array.Copy(buffer, offset, this.buffer, this.bufferCount, count);
				this.bufferCount += count;
				// A buffer filled exactly is compressed at once, so it never sits full.
				bool flag6 = this.bufferCount == 8192;
				if (flag6)
				{
					this.FlushBuffer();
				}
			}

			/// <summary>
			/// Compresses pending bytes as one non-final block and empties the buffer; with none
			/// pending it does nothing.
			/// </summary>
			private void FlushBuffer()
			{
				bool flag = this.bufferCount > 0;
				if (flag)
				{
					this.writer.WriteBlock(this.buffer, 0, this.bufferCount, false);
					this.bufferCount = 0;
				}
			}

			public override void Flush()
			{
				this.EnsureOpen();
				bool flag = this.bufferCount > 0;
				if (flag)
				{
					this.FlushBuffer();
				}
				// After the data, an empty non-final stored block is written. Its header pads the
				// bits to a byte boundary, so everything written so far reaches the base stream
				// before the base stream is flushed.
				this.writer.WriteBlockHeader(true, false);
				this.BaseStream.Flush();
			}

			/// <summary>
			/// Pending bytes become the final block. With none pending, an empty final block
			/// holding only the fixed-code end symbol is written instead.
			/// </summary>
			private void WriteFinalBlock()
			{
				bool flag = this.bufferCount > 0;
				if (flag)
				{
					this.writer.WriteBlock(this.buffer, 0, this.bufferCount, true);
				}
				else
				{
					this.writer.WriteBlockHeader(false, true);
				}
			}

			/// <summary>
			/// This explicit IDisposable re-implementation runs for a using block or an IDisposable
			/// cast and writes the final block, while calling Close or the public Stream.Dispose
			/// directly does not. The isOpen guard stops repeated disposal from writing again, and
			/// afterwards Write and Flush throw through EnsureOpen.
			/// </summary>
			void IDisposable.Dispose()
			{
				bool flag = this.isOpen;
				if (flag)
				{
					this.WriteFinalBlock();
					this.buffer = null;
					this.writer = null;
					bool flag2 = !this.leaveOpen;
					if (flag2)
					{
						this.baseStream.Close();
						this.baseStream = null;
					}
					this.isOpen = false;
				}
				// Close still runs so the base Stream disposal logic happens; with leaveOpen false
				// the wrapped stream was already closed above.
				this.Close();
			}
		}

		/// <summary>
		/// Turns one chunk at a time into one compressed block on the shared stream. The
		/// MatchFinder lives across calls, so later blocks can refer back to earlier bytes until
		/// Reset.
		/// </summary>
		public sealed class BlockWriter
		{
			private Stream baseStream;

			private Deflater.BitWriter bitWriter;

			private Deflater.MatchFinder matchFinder;

			public BlockWriter(Stream stream)
			{
				bool flag = stream == null;
				if (flag)
				{
					throw new ArgumentNullException();
				}
				this.baseStream = stream;
				this.bitWriter = new Deflater.BitWriter(stream);
				this.matchFinder = new Deflater.MatchFinder();
			}

			/// <summary>
			/// Each static field below uses -1 for unset, and its property then returns a built-in
			/// default; setting a property to -1 restores that default. Because they are static, a
			/// change affects every BlockWriter.
			/// </summary>
			private static int codeLengthBits = -1;

			private static int storedLengthMask = -1;

			private static int headerCodeBits = -1;

			private static int fixedCodeBits = -1;

			private static int dynamicCodeBits = -1;

			public Stream BaseStream
			{
				get
				{
					return this.baseStream;
				}
			}

			/// <summary>
			/// Width in bits of the block type field that follows the final-block bit; each of the
			/// type codes below is written with this width.
			/// </summary>
			public static int CodeLengthBits
			{
				get
				{
					bool flag = Deflater.BlockWriter.codeLengthBits == -1;
					int result;
					if (flag)
					{
						result = 3;
					}
					else
					{
						result = Deflater.BlockWriter.codeLengthBits;
					}
					return result;
				}
				set
				{
					Deflater.BlockWriter.codeLengthBits = value;
				}
			}

			/// <summary>
			/// Value XORed with a stored block's byte count to form its 16-bit length field.
			/// </summary>
			public static int StoredLengthMask
			{
				get
				{
					bool flag = Deflater.BlockWriter.storedLengthMask == -1;
					int result;
					if (flag)
					{
						result = 33959;
					}
					else
					{
						result = Deflater.BlockWriter.storedLengthMask;
					}
					return result;
				}
				set
				{
					Deflater.BlockWriter.storedLengthMask = value;
				}
			}

			/// <summary>
			/// Type code written for stored blocks.
			/// </summary>
			public static int HeaderCodeBits
			{
				get
				{
					bool flag = Deflater.BlockWriter.headerCodeBits == -1;
					int result;
					if (flag)
					{
						result = 6;
					}
					else
					{
						result = Deflater.BlockWriter.headerCodeBits;
					}
					return result;
				}
				set
				{
					Deflater.BlockWriter.headerCodeBits = value;
				}
			}

			/// <summary>
			/// Type code for blocks that use the fixed code tables.
			/// </summary>
			public static int FixedCodeBits
			{
				get
				{
					bool flag = Deflater.BlockWriter.fixedCodeBits == -1;
					int result;
					if (flag)
					{
						result = 1;
					}
					else
					{
						result = Deflater.BlockWriter.fixedCodeBits;
					}
					return result;
				}
				set
				{
					Deflater.BlockWriter.fixedCodeBits = value;
				}
			}

			/// <summary>
			/// Type code for blocks that carry their own code tables.
			/// </summary>
			public static int DynamicCodeBits
			{
				get
				{
					bool flag = Deflater.BlockWriter.dynamicCodeBits == -1;
					int result;
					if (flag)
					{
						result = 5;
					}
					else
					{
						result = Deflater.BlockWriter.dynamicCodeBits;
					}
					return result;
				}
				set
				{
					Deflater.BlockWriter.dynamicCodeBits = value;
				}
			}

			/// <summary>
			/// An entry of 256 or less is a literal or the end marker and takes one slot. A larger
			/// entry starts a four-slot match record (length code, length extra value, distance
			/// code, distance extra value) with two widths in extraBits. extraBitCount sums both
			/// widths of every match, e.g. widths 1 and 3 add 4.
			/// </summary>
			internal void CountSymbols(Deflater.SymbolBlock block, out int[] literalCounts, out int[] distanceCounts, out int extraBitCount)
			{
				literalCounts = new int[286];
				distanceCounts = new int[30];
				extraBitCount = 0;
				int i = 0;
				int extraIndex = 0;
				while (i < block.symbols.Count)
				{
					ushort symbol = (ushort)block.symbols[i];
					bool flag = symbol <= 256;
					if (flag)
					{
						literalCounts[(int)symbol]++;
						i++;
					}
					else
					{
						literalCounts[(int)symbol]++;
						distanceCounts[(int)block.symbols[i + 2]]++;
						i += 4;
						extraBitCount += (int)(block.extraBits[extraIndex] + block.extraBits[extraIndex + 1]);
						extraIndex += 2;
					}
				}
			}

			/// <summary>
			/// Writes an empty block. The stored form aligns to a byte and writes 16 zero bits; the
			/// other form writes the fixed type and the fixed code for end symbol 256. A final
			/// block is padded to a whole byte so nothing stays in the bit buffer.
			/// </summary>
			public void WriteBlockHeader(bool stored, bool isFinal)
			{
				this.bitWriter.WriteBit(isFinal);
				bool flag = stored;
				if (flag)
				{
					this.bitWriter.WriteBits(Deflater.BlockWriter.HeaderCodeBits, Deflater.BlockWriter.CodeLengthBits);
					this.bitWriter.FlushBits();
					this.bitWriter.WriteBits(0, 16);
				}
				else
				{
					this.bitWriter.WriteBits(Deflater.BlockWriter.FixedCodeBits, Deflater.BlockWriter.CodeLengthBits);
					HuffmanCode endCode = DeflateTables.FixedLiteralCodes[256];
					this.bitWriter.WriteReversedBits(endCode.Code, endCode.BitLength);
				}
				bool flag2 = isFinal;
				if (flag2)
				{
					this.bitWriter.FlushBits();
				}
			}

			/// <summary>
			/// Writes the final bit and type, aligns to a byte, then writes the 16-bit field count
			/// XOR StoredLengthMask followed by the raw bytes. Counts over 65535 are rejected
			/// because the field has 16 bits.
			/// </summary>
			public void WriteStoredBlock(byte[] data, int offset, int count, bool isFinal)
			{
				bool flag = count > 65535;
				if (flag)
				{
					throw new ArgumentOutOfRangeException();
				}
				this.bitWriter.WriteBit(isFinal);
				this.bitWriter.WriteBits(Deflater.BlockWriter.HeaderCodeBits, Deflater.BlockWriter.CodeLengthBits);
				this.bitWriter.FlushBits();
				int value = count ^ Deflater.BlockWriter.StoredLengthMask;
				this.bitWriter.WriteBits((ushort)value, 16);
				this.WriteRaw(data, offset, count);
			}

			/// <summary>
			/// Compresses one chunk of at most 32768 bytes: tokenize it, append the end marker,
			/// derive code lengths from symbol counts, then compare three size estimates in bits to
			/// pick the encoding.
			/// </summary>
			public void WriteBlock(byte[] data, int offset, int count, bool isFinal)
			{
				bool flag = count > 32768;
				if (flag)
				{
					throw new ArgumentOutOfRangeException();
				}
				Deflater.SymbolBlock block = this.matchFinder.Tokenize(data, offset, count);
				bool flag2 = block == null;
				if (flag2)
				{
					throw new InvalidOperationException();
				}
				// The tokens must cover every input byte; nothing has been written for this block
				// when this check runs.
				bool flag3 = block.byteCount != count;
				if (flag3)
				{
					throw new InvalidOperationException();
				}
				block.AddEndOfBlock();
				int[] literalCounts;
				int[] distanceCounts;
				int extraBitCount;
				this.CountSymbols(block, out literalCounts, out distanceCounts, out extraBitCount);
				int[] literalLengths = DeflateTables.BuildCodeLengths(literalCounts);
				int[] distanceLengths = DeflateTables.BuildCodeLengths(distanceCounts);
				// storedSize counts (4 + count) bytes plus the bits lost to byte alignment. With
				// fewer than 3 padding bits the type field spills into the next byte and costs 5 +
				// PaddingBits more; otherwise it costs PaddingBits - 3. For count 100 and
				// PaddingBits 0 that is 832 + 5 = 837.
				int storedSize = (4 + count) * 8;
				bool flag4 = this.bitWriter.PaddingBits < 3;
				if (flag4)
				{
					storedSize += 5 + this.bitWriter.PaddingBits;
				}
				else
				{
					storedSize += this.bitWriter.PaddingBits - 3;
				}
				// dynamicSize first leaves out the cost of sending the code tables. Only if
				// dynamic coding still looks smallest is the tree size added and the comparison
				// repeated. A true useFixed means dynamic coding was rejected.
				int dynamicSize = DeflateTables.ComputeEncodedSize(literalLengths, literalCounts) + DeflateTables.ComputeEncodedSize(distanceLengths, distanceCounts) + extraBitCount;
				int fixedSize = DeflateTables.EstimateSize(literalCounts, distanceCounts) + extraBitCount;
				bool useFixed = fixedSize <= dynamicSize || storedSize <= dynamicSize;
				int totalDynamicSize;
				if (!useFixed)
				{
					totalDynamicSize = dynamicSize + this.ComputeTreeSize(literalLengths, distanceLengths);
					useFixed = (fixedSize <= totalDynamicSize || storedSize <= totalDynamicSize);
				}
				// Stored output needs dynamic rejected and stored smaller than fixed. For example,
				// fixedSize 900, dynamicSize 850 and storedSize 837 give useFixed (837 <= 850) and
				// useStored (837 < 900), so the block is stored.
				bool useStored = storedSize < fixedSize;
				this.bitWriter.WriteBit(isFinal);
				bool flag7 = useStored && useFixed;
				if (flag7)
				{
					this.bitWriter.WriteBits(Deflater.BlockWriter.HeaderCodeBits, Deflater.BlockWriter.CodeLengthBits);
					this.bitWriter.FlushBits();
					int value = count ^ Deflater.BlockWriter.StoredLengthMask;
					this.bitWriter.WriteBits(value, 16);
					this.bitWriter.FlushBits();
					// Raw bytes go straight to the base stream, bypassing BitWriter, so the bit
					// buffer has to be empty at this point.
					this.WriteRaw(data, offset, count);
				}
				else
				{
					HuffmanCode[] literalCodes;
					HuffmanCode[] distanceCodes;
					if (useFixed)
					{
						this.bitWriter.WriteBits(Deflater.BlockWriter.FixedCodeBits, Deflater.BlockWriter.CodeLengthBits);
						literalCodes = DeflateTables.FixedLiteralCodes;
						distanceCodes = DeflateTables.FixedDistanceCodes;
					}
					else
					{
						this.bitWriter.WriteBits(Deflater.BlockWriter.DynamicCodeBits, Deflater.BlockWriter.CodeLengthBits);
						// The tables go right after the type field and before any symbol, and the
						// codes are built from the same lengths the tables describe.
						this.WriteDynamicTree(literalLengths, distanceLengths);
						literalCodes = DeflateTables.BuildCodes(literalLengths);
						distanceCodes = DeflateTables.BuildCodes(distanceLengths);
					}
					this.WriteSymbols(block, literalCodes, distanceCodes);
				}
				// Only the final block is padded to a byte; other blocks may leave up to 7 bits
				// pending for the next header.
				bool flag8 = isFinal;
				if (flag8)
				{
					this.bitWriter.FlushBits();
				}
			}

			/// <summary>
			/// A fresh match finder drops the window and hash chain, so later blocks find no
			/// matches in data written before the reset.
			/// </summary>
			public void Reset()
			{
				this.matchFinder = new Deflater.MatchFinder();
				bool flag = this.matchFinder == null;
				if (flag)
				{
					throw new InvalidOperationException();
				}
			}

			/// <summary>
			/// Literals and the end marker go out as one reversed Huffman code. A match goes out as
			/// its length code, its length extra value when the width is nonzero, its distance
			/// code, then its distance extra value. extraIndex advances once per extra field,
			/// staying in step with the two widths AddMatch stored.
			/// </summary>
			private void WriteSymbols(Deflater.SymbolBlock block, HuffmanCode[] literalCodes, HuffmanCode[] distanceCodes)
			{
				int i = 0;
				int extraIndex = 0;
				while (i < block.symbols.Count)
				{
					int symbol = (int)((ushort)block.symbols[i]);
					bool flag = symbol <= 256;
					if (flag)
					{
						HuffmanCode code = literalCodes[symbol];
						this.bitWriter.WriteReversedBits(code.Code, code.BitLength);
						i++;
					}
					else
					{
						HuffmanCode code2 = literalCodes[symbol];
						this.bitWriter.WriteReversedBits(code2.Code, code2.BitLength);
						bool flag2 = block.extraBits[extraIndex] > 0;
						if (flag2)
						{
							this.bitWriter.WriteBits((ushort)block.symbols[i + 1], (int)block.extraBits[extraIndex]);
						}
						i += 2;
						extraIndex++;
						code2 = distanceCodes[(int)((ushort)block.symbols[i])];
						this.bitWriter.WriteReversedBits(code2.Code, code2.BitLength);
						bool flag3 = block.extraBits[extraIndex] > 0;
						if (flag3)
						{
							this.bitWriter.WriteBits((ushort)block.symbols[i + 1], (int)block.extraBits[extraIndex]);
						}
						i += 2;
						extraIndex++;
					}
				}
			}

			private void WriteRaw(byte[] data, int offset, int count)
			{
				this.BaseStream.Write(data, offset, count);
			}

			/// <summary>
			/// Trailing zero lengths are trimmed, keeping at least 257 literal/length and 1
			/// distance lengths, and both arrays are joined and run-length encoded. The code-length
			/// alphabet then gets its own code, built with a limit argument of 7 to match the 3-bit
			/// fields that carry each length.
			/// </summary>
			private void WriteDynamicTree(int[] literalLengths, int[] distanceLengths)
			{
				int[] codeLengthCounts = new int[19];
				int literalCount = 286;
				while (literalCount > 257 && literalLengths[literalCount - 1] == 0)
				{
					literalCount--;
				}
				int distanceCount = 30;
				while (distanceCount > 1 && distanceLengths[distanceCount - 1] == 0)
				{
					distanceCount--;
				}
				int[] lengths = new int[literalCount + distanceCount];
				Array.Copy(literalLengths, 0, lengths, 0, literalCount);
				Array.Copy(distanceLengths, 0, lengths, literalCount, distanceCount);
				int[] encodedLengths = DeflateTables.EncodeCodeLengths(lengths, 0, lengths.Length);
				int i;
				// In the encoded array, a symbol of 16 or more is followed by its repeat value, so
				// the loop skips that slot when counting.
				for (i = 0; i < encodedLengths.Length; i++)
				{
					codeLengthCounts[encodedLengths[i]]++;
					bool flag = encodedLengths[i] >= 16;
					if (flag)
					{
						i++;
					}
				}
				int[] codeLengthLengths = DeflateTables.BuildLimitedCodeLengths(codeLengthCounts, 7);
				int[] order = DeflateTables.CodeLengthOrder;
				int codeLengthCount = 19;
				// Lengths are sent in CodeLengthOrder, and trailing zeros in that order are
				// dropped while at least 4 remain.
				while (codeLengthCount > 4 && codeLengthLengths[order[codeLengthCount - 1]] == 0)
				{
					codeLengthCount--;
				}
				// The header fields hold counts minus their minimums, e.g. 286 literal lengths
				// give 29 in 5 bits, 30 distance lengths give 29, and 19 code-length lengths give
				// 15 in 4 bits.
				int literalHeader = literalCount - 257;
				int distanceHeader = distanceCount - 1;
				int codeLengthHeader = codeLengthCount - 4;
				HuffmanCode[] codeLengthCodes = DeflateTables.BuildCodes(codeLengthLengths);
				this.bitWriter.WriteBits(literalHeader, 5);
				this.bitWriter.WriteBits(distanceHeader, 5);
				this.bitWriter.WriteBits(codeLengthHeader, 4);
				for (int j = 0; j < codeLengthCount; j++)
				{
					this.bitWriter.WriteBits(codeLengthLengths[order[j]], 3);
				}
				// A repeat symbol is followed by its extra value in the next slot, written as
				// plain bits with the width from GetRepeatExtraBits.
				for (int k = 0; k < encodedLengths.Length; k++)
				{
					int symbol = encodedLengths[k];
					HuffmanCode code = codeLengthCodes[symbol];
					this.bitWriter.WriteReversedBits(code.Code, code.BitLength);
					bool flag2 = symbol >= 16;
					if (flag2)
					{
						k++;
						this.bitWriter.WriteBits(encodedLengths[k], DeflateTables.GetRepeatExtraBits(symbol));
					}
				}
			}

			/// <summary>
			/// Estimates the bits WriteDynamicTree spends on tables. Literal and distance lengths
			/// are encoded separately here, so no run is counted across the join, and the
			/// code-length lengths come from BuildCodeLengths. The result is 14 header bits, 3 bits
			/// per sent code-length length, the coded run symbols and their repeat bits. With 15
			/// lengths sent, the fixed part is 14 + 45 = 59 bits.
			/// </summary>
			private int ComputeTreeSize(int[] literalLengths, int[] distanceLengths)
			{
				int[] codeLengthCounts = new int[19];
				int extraBitCount = 0;
				int literalCount = 286;
				while (literalCount > 257 && literalLengths[literalCount - 1] == 0)
				{
					literalCount--;
				}
				int[] encodedLiterals = DeflateTables.EncodeCodeLengths(literalLengths, 0, literalCount);
				int i;
				for (i = 0; i < encodedLiterals.Length; i++)
				{
					codeLengthCounts[encodedLiterals[i]]++;
					bool flag = encodedLiterals[i] >= 16;
					if (flag)
					{
						extraBitCount += DeflateTables.GetRepeatExtraBits(encodedLiterals[i]);
						i++;
					}
				}
				int distanceCount = 30;
				while (distanceCount > 1 && distanceLengths[distanceCount - 1] == 0)
				{
					distanceCount--;
				}
				int[] encodedDistances = DeflateTables.EncodeCodeLengths(distanceLengths, 0, distanceCount);
				int j;
				for (j = 0; j < encodedDistances.Length; j++)
				{
					codeLengthCounts[encodedDistances[j]]++;
					bool flag2 = encodedDistances[j] >= 16;
					if (flag2)
					{
						extraBitCount += DeflateTables.GetRepeatExtraBits(encodedDistances[j]);
						j++;
					}
				}
				int[] codeLengthLengths = DeflateTables.BuildCodeLengths(codeLengthCounts);
				int codeLengthSize = DeflateTables.ComputeEncodedSize(codeLengthCounts, codeLengthLengths);
				int[] order = DeflateTables.CodeLengthOrder;
				int codeLengthCount = 19;
				while (codeLengthCount > 4 && codeLengthLengths[order[codeLengthCount - 1]] == 0)
				{
					codeLengthCount--;
				}
				int codeLengthHeader = codeLengthCount - 4;
				return 14 + (codeLengthHeader + 4) * 3 + codeLengthSize + extraBitCount;
			}
		}

		/// <summary>
		/// goodLength is the best length after which the chain budget is quartered, and maxLazy is
		/// the length below which a match one byte later is tried. niceLength ends a search and, at
		/// 0 or less, turns matching off; maxChain caps the chain entries examined per search.
		/// </summary>
		private sealed class MatchConfig
		{
			public static readonly Deflater.MatchConfig Default;

			public int goodLength;

			public int maxLazy;

			public int niceLength;

			public int maxChain;

			static MatchConfig()
			{
				Deflater.MatchConfig config = new Deflater.MatchConfig();
				config.goodLength = 8;
				config.maxLazy = 32;
				config.niceLength = 128;
				config.maxChain = 256;
				Deflater.MatchConfig.Default = config;
			}
		}

		/// <summary>
		/// The window holds up to 65536 bytes and the hash chain spans 32768, so tokens can point
		/// into earlier chunks.
		/// </summary>
		private sealed class MatchFinder
		{
			private Deflater.SlidingWindow slidingWindow;

			private Deflater.HashChain hashChain;

			private Deflater.MatchConfig config;

			/// <summary>
			/// Window index of the first byte not yet in the hash chain; the last bytes of a chunk
			/// wait here because hashing reads three bytes.
			/// </summary>
			private int hashedPosition;

			internal MatchFinder() : this(Deflater.MatchConfig.Default)
			{
			}

			internal MatchFinder(Deflater.MatchConfig config)
			{
				this.config = config;
				this.slidingWindow = new Deflater.SlidingWindow(65536);
				this.hashChain = new Deflater.HashChain(32768);
				this.hashedPosition = 0;
			}

			internal Deflater.MatchConfig Config
			{
				get
				{
					return this.config;
				}
			}

			public Deflater.SymbolBlock Tokenize(byte[] data, int offset, int count)
			{
				// When the chunk will not fit, all but the last 32768 bytes are dropped. Chunks
				// from WriteBlock are at most 32768 bytes, so the discard is positive; e.g. Count
				// 40000 plus 30000 drops 7232. hashedPosition shifts by the same amount, or, if it
				// pointed into the dropped part, the chain counter is moved past the unhashed
				// bytes instead.
				bool flag = this.slidingWindow.Count + count > this.slidingWindow.Capacity;
				if (flag)
				{
					int discarded = this.slidingWindow.Count - 32768;
					this.slidingWindow.Discard(discarded);
					bool flag2 = this.hashedPosition >= discarded;
					if (flag2)
					{
						this.hashedPosition -= discarded;
					}
					else
					{
						this.hashChain.Skip(discarded - this.hashedPosition);
						this.hashedPosition = 0;
					}
				}
				int start = this.slidingWindow.Count;
				this.slidingWindow.Append(data, offset, count);
				// Bytes left unhashed at the end of the previous chunk are inserted now that the
				// bytes after them are present.
				bool flag3 = this.hashedPosition < start;
				if (flag3)
				{
					this.hashChain.InsertRange(this.slidingWindow.Buffer, this.hashedPosition, start - this.hashedPosition);
				}
				bool flag4 = this.Config.niceLength > 0;
				Deflater.SymbolBlock result;
				if (flag4)
				{
					result = this.TokenizeWithMatches(this.hashChain, this.slidingWindow.Buffer, start, count, out this.hashedPosition);
				}
				else
				{
					result = this.TokenizeLiterals(this.slidingWindow.Buffer, start, count);
				}
				return result;
			}

			/// <summary>
			/// Emits each byte as a literal; reached only when niceLength is 0 or less.
			/// </summary>
			private Deflater.SymbolBlock TokenizeLiterals(byte[] data, int offset, int count)
			{
				Deflater.SymbolBlock block = new Deflater.SymbolBlock();
				for (int i = 0; i < count; i++)
				{
					block.AddLiteral(data[i]);
				}
				return block;
			}

			/// <summary>
			/// Greedy matching with one step of lazy evaluation. Positions advance while three
			/// bytes remain for hashing, and each position is inserted into the chain after its
			/// lookup. After a match only its first byte is inserted, while Skip moves the counter
			/// over the rest so counters stay in step with bytes.
			/// </summary>
			private Deflater.SymbolBlock TokenizeWithMatches(Deflater.HashChain chain, byte[] data, int offset, int count, out int hashedEnd)
			{
				Deflater.SymbolBlock block = new Deflater.SymbolBlock();
				object pending = null;
				int position = 0;
				while (position < count - 2)
				{
					Deflater.HashChain.HashChainCursor cursor = chain.FindMatch(data, offset + position);
					bool flag = cursor == null;
					if (flag)
					{
						block.AddLiteral(data[offset + position]);
						chain.InsertString(data, offset + position);
						position++;
					}
					else
					{
						object o;
						// A pending match was found one byte ahead in the previous step and is
						// used here instead of searching again.
						if (pending != null)
						{
							o = pending;
							pending = null;
						}
						else
						{
							o = this.FindLongestMatch(data, offset, count, position, cursor, 3);
						}
						Deflater.MatchFinder.Match match = (Deflater.MatchFinder.Match)o;
						bool flag2 = match.length >= 3;
						if (flag2)
						{
							// A match shorter than maxLazy is deferred when the next position
							// offers a strictly longer one, which then arrives as pending. With
							// length 4 here and length 6 one byte later, the output is one literal
							// followed by the 6-byte match.
							bool flag3 = position < count - 3 && match.length < this.config.maxLazy;
							if (flag3)
							{
								Deflater.HashChain.HashChainCursor nextCursor = chain.FindMatch(data, offset + position + 1);
								bool flag4 = nextCursor != null;
								if (flag4)
								{
									Deflater.MatchFinder.Match nextMatch = this.FindLongestMatch(data, offset, count, position + 1, nextCursor, match.length + 1);
									bool flag5 = nextMatch.length > match.length;
									if (flag5)
									{
										pending = nextMatch;
										flag2 = false;
									}
								}
							}
							bool flag6 = flag2;
							if (flag6)
							{
								// Match.distance holds the candidate start relative to offset, so
								// position minus it is the backward distance.
								block.AddMatch(position - match.distance, match.length);
								chain.InsertString(data, offset + position);
								position += match.length;
								chain.Skip(match.length - 1);
							}
							else
							{
								block.AddLiteral(data[offset + position]);
								chain.InsertString(data, offset + position);
								position++;
							}
						}
						else
						{
							block.AddLiteral(data[offset + position]);
							chain.InsertString(data, offset + position);
							position++;
						}
					}
				}
				// The last bytes cannot be hashed, so they become literals, and hashedEnd records
				// where hashing stopped so Tokenize inserts them later.
				hashedEnd = offset + position;
				while (position < count)
				{
					block.AddLiteral(data[offset + position]);
					position++;
				}
				return block;
			}

			/// <summary>
			/// Walks the chain from the nearest candidate outward and stops after chainLimit
			/// entries, at niceLength, or when a longer match could not fit before the block end.
			/// Each candidate is first tested at index j, the byte that must match to beat the best
			/// so far. The full comparison then runs to at most 258 bytes, and ties go to the
			/// later, more distant candidate. Once the best reaches goodLength, every matching
			/// candidate quarters the limit, e.g. 256 becomes 64, then 16. Lengths below 3 are
			/// treated as no match by the caller.
			/// </summary>
			private Deflater.MatchFinder.Match FindLongestMatch(byte[] data, int offset, int count, int position, Deflater.HashChain.HashChainCursor cursor, int minLength)
			{
				int chainLimit = this.config.maxChain;
				int bestLength = 0;
				int bestPosition = -1;
				int i = 0;
				int j = minLength - 1;
				int current = offset + position;
				while (cursor.MoveNext())
				{
					int length = 0;
					int candidate = position - cursor.Distance;
					bool flag = position + j >= count;
					if (flag)
					{
						break;
					}
					int candidateIndex = offset + candidate;
					bool flag2 = data[candidateIndex + j] == data[current + j];
					if (flag2)
					{
						while (length < 258)
						{
							bool flag3 = position + length >= count || data[candidateIndex + length] != data[current + length];
							if (flag3)
							{
								break;
							}
							length++;
						}
						bool flag4 = length >= bestLength;
						if (flag4)
						{
							bestLength = length;
							j = length;
							bestPosition = candidate;
							bool flag5 = bestLength >= this.config.niceLength;
							if (flag5)
							{
								break;
							}
						}
						bool flag6 = bestLength >= this.config.goodLength;
						if (flag6)
						{
							chainLimit >>= 2;
						}
					}
					i++;
					bool flag7 = i >= chainLimit;
					if (flag7)
					{
						break;
					}
				}
				return new Deflater.MatchFinder.Match
				{
					length = bestLength,
					distance = bestPosition
				};
			}

			internal struct Match
			{
				public int distance;

				public int length;
			}
		}

		/// <summary>
		/// head keeps the newest position counter for each of 256 hashes, with 65535 meaning none.
		/// previous, indexed by position modulo windowSize, keeps the gap back to the prior
		/// position with the same hash, and 0 ends the chain. The counter counts inserted and
		/// skipped bytes, not window indices.
		/// </summary>
		private sealed class HashChain
		{
			private int windowSize;

			private ushort[] previous;

			private int[] head;

			private int position;

			internal HashChain(int windowSize)
			{
				this.windowSize = windowSize;
				this.previous = new ushort[this.windowSize];
				this.head = new int[256];
				for (int i = 0; i < 256; i++)
				{
					this.head[i] = 65535;
				}
			}

			/// <summary>
			/// Returns a cursor at the newest entry for this hash, as a distance from the current
			/// counter. It returns null when the hash is empty or beyond the window, and does not
			/// insert the string.
			/// </summary>
			internal Deflater.HashChain.HashChainCursor FindMatch(byte[] data, int index)
			{
				int hash = Deflater.HashChain.Hash(data, index);
				bool flag = this.head[hash] == 65535 || this.position - this.head[hash] > this.windowSize;
				Deflater.HashChain.HashChainCursor result;
				if (flag)
				{
					result = null;
				}
				else
				{
					result = new Deflater.HashChain.HashChainCursor(this, this.position - this.head[hash]);
				}
				return result;
			}

			internal void InsertString(byte[] data, int index)
			{
				int hash = Deflater.HashChain.Hash(data, index);
				int slot = this.position % this.windowSize;
				// The gap is stored as 16 bits, with 0 meaning no usable predecessor.
				this.previous[slot] = ((this.head[hash] == 65535 || this.position - this.head[hash] >= this.windowSize) ? (ushort)0 : ((ushort)(this.position - this.head[hash])));
				this.head[hash] = this.position;
				// At 2^24 the counter and heads move down by a multiple of windowSize, so slot
				// indices stay the same. With windowSize 32768 the shift is 16744448 and the
				// counter drops to 32768; heads older than the shift become 0.
				bool flag = ++this.position >= 16777216;
				if (flag)
				{
					int shift = this.position - this.windowSize;
					shift -= shift % this.windowSize;
					for (int i = 0; i < this.head.Length; i++)
					{
						bool flag2 = this.head[i] >= shift;
						if (flag2)
						{
							this.head[i] -= shift;
						}
						else
						{
							this.head[i] = 0;
						}
					}
					this.position -= shift;
				}
			}

			internal void InsertRange(byte[] data, int index, int count)
			{
				for (int i = 0; i < count; i++)
				{
					this.InsertString(data, index + i);
				}
			}

			/// <summary>
			/// Advances the counter without recording hashes, so bytes keep their place while
			/// skipping lookup.
			/// </summary>
			internal void Skip(int count)
			{
				this.position += count;
			}

			/// <summary>
			/// Sum of three bytes truncated to 8 bits, so data[index + 2] must exist; bytes 200,
			/// 100 and 10 hash to 54.
			/// </summary>
			private static int Hash(byte[] data, int index)
			{
				return (int)((byte)(data[index] + data[index + 1] + data[index + 2]));
			}

			/// <summary>
			/// The first MoveNext yields the nearest candidate; later calls add each previous gap
			/// to distance until a gap is 0 or distance passes windowSize, after which state 2
			/// keeps returning false. It reads the chain counter on every step, so it has to be
			/// consumed before the chain changes.
			/// </summary>
			internal sealed class HashChainCursor
			{
				private Deflater.HashChain chain;

				private int distance;

				private int state;

				internal HashChainCursor(Deflater.HashChain chain, int distance)
				{
					this.chain = chain;
					this.distance = distance;
				}

				internal int Distance
				{
					get
					{
						return this.distance;
					}
				}

				internal bool MoveNext()
				{
					bool flag = this.state == 0;
					bool result;
					if (flag)
					{
						this.state = 1;
						result = true;
					}
					else
					{
						bool flag2 = this.state == 1;
						if (flag2)
						{
							ushort step = this.chain.previous[(this.chain.position - this.distance) % this.chain.windowSize];
							bool flag3 = step != 0;
							if (flag3)
							{
								this.distance += (int)step;
								bool flag4 = this.distance <= this.chain.windowSize;
								if (flag4)
								{
									return true;
								}
							}
							this.state = 2;
						}
						result = false;
					}
					return result;
				}
			}
		}

		/// <summary>
		/// Fixed-capacity buffer. Append does not check capacity and relies on Tokenize to discard
		/// first; Discard moves the kept tail to the front.
		/// </summary>
		private sealed class SlidingWindow
		{
			private int capacity;

			private byte[] buffer;

			private int count;

			public SlidingWindow(int capacity)
			{
				this.capacity = capacity;
				this.buffer = new byte[capacity];
				this.count = 0;
			}

			public byte[] Buffer
			{
				get
				{
					return this.buffer;
				}
			}

			public int Capacity
			{
				get
				{
					return this.capacity;
				}
			}

			public int Count
			{
				get
				{
					return this.count;
				}
			}

			public void Append(byte[] data, int offset, int length)
			{
				Array.Copy(data, offset, this.buffer, this.count, length);
				this.count += length;
			}

			public void Discard(int length)
			{
				Array.Copy(this.buffer, length, this.buffer, 0, this.Count - length);
				this.count -= length;
			}
		}

		/// <summary>
		/// symbols holds literals and the end marker as single entries and each match as four,
		/// extraBits holds two widths per match, and byteCount is the number of input bytes the
		/// tokens cover.
		/// </summary>
		public sealed class SymbolBlock
		{
			internal int byteCount;

			internal IntList symbols = new IntList();

			internal IntList extraBits = new IntList();

			public SymbolBlock()
			{
			}

			public void AddLiteral(byte value)
			{
				this.symbols.Add((int)value);
				this.byteCount++;
			}

			/// <summary>
			/// Distance must be 1 to 32768 and length 3 to 258, else ArgumentOutOfRangeException is
			/// thrown. The codes and extra values come from DeflateTables, and the widths are
			/// stored as bytes.
			/// </summary>
			public void AddMatch(int distance, int length)
			{
				bool flag = distance < 1 || distance > 32768;
				if (flag)
				{
					throw new ArgumentOutOfRangeException();
				}
				bool flag2 = length < 3 || length > 258;
				if (flag2)
				{
					throw new ArgumentOutOfRangeException();
				}
				int lengthCode;
				int lengthExtra;
				int lengthExtraBits;
				DeflateTables.GetLengthCode(length, out lengthCode, out lengthExtra, out lengthExtraBits);
				int distanceCode;
				int distanceExtra;
				int distanceExtraBits;
				DeflateTables.GetDistanceCode(distance, out distanceCode, out distanceExtra, out distanceExtraBits);
				this.symbols.Add((int)((ushort)lengthCode));
				this.symbols.Add((int)((ushort)lengthExtra));
				this.extraBits.Add((int)((byte)lengthExtraBits));
				this.symbols.Add((int)((ushort)distanceCode));
				this.symbols.Add((int)((ushort)distanceExtra));
				this.extraBits.Add((int)((byte)distanceExtraBits));
				this.byteCount += length;
			}

			internal void AddEndOfBlock()
			{
				this.symbols.Add(256);
			}
		}

		/// <summary>
		/// Packs bits least-significant first into a 32-bit buffer and writes each completed byte
		/// to the stream; at most 7 bits stay pending between calls.
		/// </summary>
		private sealed class BitWriter
		{
			private uint bitBuffer;

			private int bitCount;

			private Stream stream;

			internal BitWriter(Stream stream)
			{
				this.stream = stream;
			}

			internal Stream OutputStream
			{
				get
				{
					return this.stream;
				}
			}

			/// <summary>
			/// Bits needed to reach the next byte boundary: bitCount 5 gives (32 - 5) % 8 = 3, and
			/// bitCount 0 gives 0.
			/// </summary>
			internal int PaddingBits
			{
				get
				{
					return (32 - this.bitCount) % 8;
				}
			}

			internal void WriteBit(bool value)
			{
				this.WriteBits(value ? 1 : 0, 1);
			}

			/// <summary>
			/// value must fit in count bits because it is ORed in without masking; with at most 7
			/// bits pending, counts up to 25 fit. A negative value throws OverflowException from
			/// the checked conversion.
			/// </summary>
			internal void WriteBits(int value, int count)
			{
				uint bits = this.bitBuffer | checked((uint)value << this.bitCount);
				int total = this.bitCount + count;
				while (total >= 8)
				{
					this.OutputStream.WriteByte((byte)bits);
					bits >>= 8;
					total -= 8;
				}
				this.bitBuffer = bits;
				this.bitCount = total;
			}

			/// <summary>
			/// Reverses the low count bits so Huffman codes go out most-significant bit first;
			/// value 0b110 with count 3 is written as 0b011.
			/// </summary>
			internal void WriteReversedBits(int value, int count)
			{
				int reversed = 0;
				for (int i = count - 1; i >= 0; i--)
				{
					reversed <<= 1;
					reversed |= (value & 1);
					value >>= 1;
				}
				this.WriteBits(reversed, count);
			}

			/// <summary>
			/// Writes pending bits as one byte with zero high bits and clears the buffer; with
			/// nothing pending it writes nothing.
			/// </summary>
			internal void FlushBits()
			{
				bool flag = this.bitCount > 0;
				if (flag)
				{
					this.OutputStream.WriteByte((byte)this.bitBuffer);
					this.bitBuffer = 0U;
					this.bitCount = 0;
				}
			}
		}
	}
}
