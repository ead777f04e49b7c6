/*
 * Decompresses Huffman-coded, LZ77-style data from a stream. Inflater.Read asks ReadBlockHeader
 * for a header whenever no block is active, then ReadBlockData fills the caller's buffer with raw
 * stored bytes or by decoding literal and length/distance symbols through BitReader. Every
 * produced byte is also written to OutputWindow so later matches can copy from recent output.
 * Fields such as blockType, storedRemaining, copyRemaining and copyDistance carry a half-finished
 * block or match from one Read call to the next, so output can be pulled in pieces of any size.
 * CopyStream drains an Inflater into another stream.
 */
using System;
using System.IO;

namespace App.Inflate
{
    internal sealed class StreamInflater
    {
        /// <summary>
        /// Maps an input by its offset from 51 to a fixed number: 56 gives offset 5 and returns 11,
        /// and 59 returns 0; offsets 2 and 4, and anything below 51 or above 61, return -1.
        /// </summary>
        internal static int NextState(int value)
        {
            switch (value - 51)
            {
                case 0:
                    return 2;
                case 1:
                    return 3;
                case 3:
                    return 4;
                case 5:
                    return 11;
                case 6:
                    return 14;
                case 7:
                    return 1;
                case 8:
                    return 0;
                case 9:
                    return 6;
                case 10:
                    return 13;
                default:
                    return -1;
            }
        }

        /// <summary>
        /// Read with a nonzero count returns 0 only once the stream is finished, so this loop
        /// writes all decompressed output in pieces of up to 4096 bytes.
        /// </summary>
        public static void CopyStream(Stream input, Stream output)
        {
            byte[] buffer = new byte[4096];
            Inflater inflater = new Inflater(input);
            int read;
            while ((read = inflater.Read(buffer, 0, buffer.Length)) > 0)
            {
                output.Write(buffer, 0, read);
            }
        }

        /// <summary>
        /// Pull-style decompressor: each Read resumes exactly where the previous one stopped, using
        /// the fields below as its saved position.
        /// </summary>
        public sealed class Inflater
        {
            private BitReader reader;

            private HuffmanTrees trees;

            /// <summary>
            /// Set from the first header bit; once it is true, the next header request returns
            /// false and ends the stream.
            /// </summary>
            private bool lastBlock;

            private int storedRemaining;

            private long blockStart;

            private long blockEnd;

            private bool finished;

            /// <summary>
            /// Match bytes not yet emitted because the caller's buffer filled first; copyDistance
            /// keeps the distance for the resumed copy.
            /// </summary>
            private int copyRemaining;

            /// <summary>
            /// True once symbol 256 ends a Huffman block; the next ReadBlockData then yields 0,
            /// which makes Read fetch a new header.
            /// </summary>
            private bool endOfBlock;

            /// <summary>
            /// Ring holding the last 32769 output bytes, which matches read back from.
            /// </summary>
            private OutputWindow window = new OutputWindow(32769);

            /// <summary>
            /// -1 means no active block, so Read must read a header before producing data.
            /// </summary>
            private int blockType = -1;

            private int copyDistance = -1;

            public Inflater(Stream input)
            {
                reader = new BitReader(input);
            }

            /// <summary>
            /// Writes as many bytes as the data allows into buffer from offset, up to count, and
            /// returns how many it wrote; fewer than count means the stream ended. For count 0 or
            /// after the end it returns 0 without touching the input.
            /// </summary>
            public int Read(byte[] buffer, int offset, int count)
            {
                if (count == 0 || finished)
                {
                    return 0;
                }
                int total = 0;
                while (total < count)
                {
                    // Reads headers until one opens a block or none remain; once finished is set,
                    // it is never cleared.
                    while (blockType < 0 && !finished)
                    {
                        finished = !ReadBlockHeader();
                    }
                    if (finished)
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
                        // Zero bytes from the current block means it is used up, so resetting
                        // blockType to -1 makes the next pass read a new header.
                        blockType = -1;
                    }
                }
                return total;
            }

            /// <summary>
            /// Prepares the state for ReadBlockData from one header and returns false only when the
            /// previous block was flagged last, reading no input in that case.
            /// </summary>
            private bool ReadBlockHeader()
            {
                if (lastBlock)
                {
                    return false;
                }
                blockStart = reader.bitPosition;
                lastBlock = reader.ReadBits(1) > 0;
                // The type comes from 4 bits: 1 is a stored block, 3 takes its trees from h.ef and
                // 7 reads its tables from the stream; other values leave trees and endOfBlock as
                // they were.
                blockType = reader.ReadBits(4);
                if (blockType == 1)
                {
                    // The stored length starts on a byte boundary. After aligning, the 16-bit read
                    // loads exactly two bytes and empties the bit buffer, so ReadBytes can then
                    // read straight from the stream without skipping held bits.
                    reader.AlignToByte();
                    // The stored block's byte count is these 16 bits XORed with the constant.
                    storedRemaining = reader.ReadBits(16) ^ 0xF937;
                    trees = null;
                    endOfBlock = true;
                }
                else if (blockType == 3)
                {
                    trees = h.ef;
                    storedRemaining = 0;
                    endOfBlock = false;
                }
                else if (blockType == 7)
                {
                    l[] literalCodes, distanceCodes;
                    // Both code arrays are filled here, and the result of h.en on them becomes
                    // trees before any symbol of this block is decoded.
                    ReadDynamicTables(reader, out literalCodes, out distanceCodes);
                    storedRemaining = 0;
                    trees = h.en(literalCodes, distanceCodes);
                    endOfBlock = false;
                }
                blockEnd = reader.bitPosition;
                return true;
            }

            /// <summary>
            /// Produces up to count bytes from the current block and returns how many; 0 tells Read
            /// the block is used up. A stored block copies raw bytes, while a Huffman block first
            /// finishes any pending match and then decodes symbols until the buffer is full or
            /// symbol 256 appears.
            /// </summary>
            private int ReadBlockData(byte[] buffer, int offset, int count)
            {
                int start = offset;
                if (blockType == 1)
                {
                    if (storedRemaining > 0)
                    {
                        int chunk = Math.Min(count, storedRemaining);
                        reader.ReadBytes(buffer, offset, chunk);
                        window.Write(buffer, offset, chunk);
                        storedRemaining -= chunk;
                        offset += chunk;
                        count -= chunk;
                    }
                }
                else if (!endOfBlock)
                {
                    // Finishes a match that filled the buffer on the previous call before any new
                    // symbol is decoded.
                    if (copyRemaining > 0)
                    {
                        CopyFromHistory(buffer, ref offset, ref count);
                    }
                    while (count > 0)
                    {
                        int symbol = DecodeSymbol(reader, trees.literals);
                        // Symbol 256 ends the block; bytes already written during this call are
                        // still returned, and the following call returns 0.
                        endOfBlock = symbol == 256;
                        if (endOfBlock)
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
                            int length = ReadLength(reader, symbol);
                            copyDistance = ReadDistance(reader, trees.distances);
                            copyRemaining = length;
                            CopyFromHistory(buffer, ref offset, ref count);
                        }
                    }
                }
                blockEnd = reader.bitPosition;
                return offset - start;
            }

            /// <summary>
            /// Emits as much of the pending match as the buffer holds and advances the caller's
            /// offset and count. When the distance is shorter than the length, the fetched piece
            /// repeats: distance 2 over "ab" with 5 bytes gives ab, ab, then a, producing "ababa".
            /// </summary>
            private void CopyFromHistory(byte[] buffer, ref int offset, ref int count)
            {
                int remaining = Math.Min(copyRemaining, count);
                // Only copyDistance bytes lie between the source and the current position, so a
                // longer match reuses this piece.
                byte[] chunk = window.ReadHistory(copyDistance, Math.Min(remaining, copyDistance));
                count -= remaining;
                copyRemaining -= remaining;
                while (remaining > chunk.Length)
                {
                    Array.Copy(chunk, 0, buffer, offset, chunk.Length);
                    offset += chunk.Length;
                    remaining -= chunk.Length;
                    // Each piece also goes into the window, so a match cut short by a full buffer
                    // resumes on the next call with the same copyDistance and still lines up.
                    window.Write(chunk, 0, chunk.Length);
                }
                Array.Copy(chunk, 0, buffer, offset, remaining);
                offset += remaining;
                window.Write(chunk, 0, remaining);
            }

            /// <summary>
            /// Decompresses and drops count bytes, returning true if all were skipped and false if
            /// the stream ended first; a count of 0 or less returns true without reading.
            /// </summary>
            public bool SkipBytes(int count)
            {
                byte[] buffer = new byte[1024];
                int read;
                while (count > 0 && (read = Read(buffer, 0, Math.Min(1024, count))) > 0)
                {
                    count -= read;
                }
                return count <= 0;
            }

            public void DiscardOutput()
            {
                byte[] buffer = new byte[1024];
                do
                {
                }
                while (Read(buffer, 0, 1024) > 0);
            }

            /// <summary>
            /// Walks from the root one bit per level, taking One for 1 and Zero for 0, until it
            /// reaches a leaf. A branch that was never set leaves node null, and reading Symbol
            /// then throws NullReferenceException.
            /// </summary>
            private static int DecodeSymbol(BitReader bits, HuffmanNode node)
            {
                while (node != null && !node.IsLeaf)
                {
                    node = bits.ReadBits(1) > 0 ? node.One : node.Zero;
                }
                return node.Symbol;
            }

            /// <summary>
            /// baseLength and extraBits are what h.en gives for the symbol; when extraBits is
            /// nonzero, that many further bits are added to the base.
            /// </summary>
            private static int ReadLength(BitReader bits, int symbol)
            {
                int baseLength, extraBits;
                h.en(symbol, out baseLength, out extraBits);
                if (extraBits > 0)
                {
                    return baseLength + bits.ReadBits(extraBits);
                }
                return baseLength;
            }

            /// <summary>
            /// The decoded code indexes both h.ej for the base and h.ek for the extra-bit count.
            /// </summary>
            private static int ReadDistance(BitReader bits, HuffmanNode tree)
            {
                int code = DecodeSymbol(bits, tree);
                int baseDistance = h.ej[code];
                int extraBits = h.ek[code];
                if (extraBits > 0)
                {
                    return baseDistance + bits.ReadBits(extraBits);
                }
                return baseDistance;
            }

            /// <summary>
            /// The header gives 5 bits plus 257 literal lengths, 5 bits plus 1 distance lengths and
            /// 4 bits plus 4 code-length lengths, so raw values 29, 29 and 15 give 286, 30 and 19.
            /// </summary>
            private void ReadDynamicTables(BitReader bits, out l[] literalCodes, out l[] distanceCodes)
            {
                int literalCount = bits.ReadBits(5) + 257;
                int distanceCount = bits.ReadBits(5) + 1;
                int codeLengthCount = bits.ReadBits(4) + 4;
                int[] order = h.eg;
                int[] codeLengthLengths = new int[19];
                // Each 3-bit length goes to the position h.eg lists next, and positions not
                // reached stay 0.
                for (int i = 0; i < codeLengthCount; i++)
                {
                    codeLengthLengths[order[i]] = bits.ReadBits(3);
                }
                l[] codeLengthCodes = h.en(codeLengthLengths);
                HuffmanNode codeLengthTree = h.ke(codeLengthCodes);
                // Both lists are decoded as one run of literalCount + distanceCount entries, so a
                // repeat may carry over from the literal part into the distance part; the run is
                // split at literalCount afterwards.
                int[] lengths = ReadCodeLengths(bits, codeLengthTree, literalCount + distanceCount);
                literalCodes = new l[literalCount];
                for (int i = 0; i < literalCount; i++)
                {
                    // Each entry's fd takes its decoded length, and the array then goes to h.en.
                    literalCodes[i].fd = lengths[i];
                }
                h.en(literalCodes);
                distanceCodes = new l[distanceCount];
                for (int i = 0; i < distanceCount; i++)
                {
                    distanceCodes[i].fd = lengths[i + literalCount];
                }
                h.en(distanceCodes);
            }

            /// <summary>
            /// Symbols 0 to 15 are lengths, 16 repeats the previous length 3 to 6 times, 17 leaves
            /// 3 to 10 entries at zero and 18 leaves 11 to 138. Each branch advances index by
            /// repeat - 1, and the shared increment adds the last step.
            /// </summary>
            private static int[] ReadCodeLengths(BitReader bits, HuffmanNode tree, int count)
            {
                int[] lengths = new int[count];
                int index = 0;
                while (index < count)
                {
                    int symbol = DecodeSymbol(bits, tree);
                    if (symbol < 16)
                    {
                        lengths[index] = symbol;
                    }
                    else if (symbol == 16)
                    {
                        int repeat = bits.ReadBits(2) + 3;
                        for (int j = 0; j < repeat; j++)
                        {
                            lengths[index + j] = lengths[index - 1];
                        }
                        index += repeat - 1;
                    }
                    else if (symbol == 17)
                    {
                        int repeat = bits.ReadBits(3) + 3;
                        // No writes are needed, because a new int array is all zeros and skipped
                        // entries stay 0.
                        index += repeat - 1;
                    }
                    else if (symbol == 18)
                    {
                        int repeat = bits.ReadBits(7) + 11;
                        index += repeat - 1;
                    }
                    index++;
                }
                return lengths;
            }
        }

        /// <summary>
        /// Reads a stream bit by bit, lowest bit of each byte first. buffer holds the loaded bits,
        /// bitCount counts how many are loaded and bitOffset how many are used.
        /// </summary>
        private sealed class BitReader
        {
            private uint buffer;

            private int bitOffset;

            private int bitCount;

            private Stream stream;

            /// <summary>
            /// Total bits consumed, including bits dropped by AlignToByte and whole bytes from
            /// ReadBytes.
            /// </summary>
            internal long bitPosition;

            internal BitReader(Stream input)
            {
                stream = input;
            }

            /// <summary>
            /// Returns the next count bits with the first one in bit 0. From an empty buffer,
            /// ReadBits(3) loads one byte; ReadBits(7) then has 5 bits, loads a second byte above
            /// them and returns bits 3 to 9, and compaction leaves 6 bits at offset 0.
            /// </summary>
            internal int ReadBits(int count)
            {
                bitPosition += count;
                int needed = count - (bitCount - bitOffset);
                while (needed > 0)
                {
                    // ReadByte returns -1 at end of stream, and the checked conversion to uint
                    // then throws OverflowException.
                    buffer |= checked((uint)stream.ReadByte()) << bitCount;
                    bitCount += 8;
                    needed -= 8;
                }
                int result = (int)(buffer >> bitOffset) & ((1 << count) - 1);
                bitOffset += count;
                // If every loaded bit is used, the buffer resets; otherwise, once 8 or more bits
                // are used, they are shifted out so bitOffset returns to 0.
                if (bitCount == bitOffset)
                {
                    bitOffset = bitCount = 0;
                    buffer = 0u;
                }
                else if (bitOffset >= 8)
                {
                    buffer >>= bitOffset;
                    bitCount -= bitOffset;
                    bitOffset = 0;
                }
                return result;
            }

            /// <summary>
            /// Drops the unread rest of the current byte and counts it in bitPosition, so the next
            /// read starts at a fresh byte.
            /// </summary>
            internal void AlignToByte()
            {
                if (bitCount != bitOffset)
                {
                    bitPosition += bitCount - bitOffset;
                }
                bitCount = bitOffset = 0;
                buffer = 0u;
            }

            /// <summary>
            /// Reads whole bytes straight from the stream, relying on an empty bit buffer as left
            /// by the stored-block header; bitPosition grows by 8 for each byte read.
            /// </summary>
            internal void ReadBytes(byte[] data, int offset, int count)
            {
                int read = stream.Read(data, offset, count);
                bitPosition += read << 3;
            }
        }

        /// <summary>
        /// Fixed-size ring of recent output, where position marks the next slot and wraps to 0 at
        /// capacity.
        /// </summary>
        private sealed class OutputWindow
        {
            private byte[] buffer;

            private int position;

            internal int capacity;

            internal long totalWritten;

            internal OutputWindow(int size)
            {
                capacity = size;
                buffer = new byte[size];
            }

            internal void WriteByte(byte value)
            {
                buffer[position++] = value;
                if (position >= capacity)
                {
                    position = 0;
                }
                totalWritten++;
            }

            /// <summary>
            /// A write of capacity bytes or more keeps only its last capacity bytes and restarts at
            /// 0. A write that crosses the end is split: with capacity 32769, position 32760 and
            /// count 20, 9 bytes go at the end and 11 at the start, leaving position 11.
            /// </summary>
            internal void Write(byte[] data, int offset, int count)
            {
                totalWritten += count;
                if (count >= capacity)
                {
                    Array.Copy(data, offset + count - capacity, buffer, 0, capacity);
                    position = 0;
                    return;
                }
                if (position + count > capacity)
                {
                    int first = capacity - position;
                    int second = position + count - capacity;
                    Array.Copy(data, offset, buffer, position, first);
                    Array.Copy(data, offset + first, buffer, 0, second);
                    position = second;
                    return;
                }
                Array.Copy(data, offset, buffer, position, count);
                position += count;
                if (position == capacity)
                {
                    position = 0;
                }
            }

            /// <summary>
            /// Returns length bytes that begin distance bytes before position, taking the wrapped
            /// part from the end of the ring first: position 10, distance 30 and length 25 give 20
            /// bytes from capacity - 20, then 5 from index 0.
            /// </summary>
            internal byte[] ReadHistory(int distance, int length)
            {
                byte[] result = new byte[length];
                if (position >= distance)
                {
                    Array.Copy(buffer, position - distance, result, 0, length);
                    return result;
                }
                int wrapped = distance - position;
                if (wrapped < length)
                {
                    Array.Copy(buffer, capacity - wrapped, result, 0, wrapped);
                    Array.Copy(buffer, 0, result, wrapped, length - wrapped);
                }
                else
                {
                    Array.Copy(buffer, capacity - wrapped, result, 0, length);
                }
                return result;
            }
        }
    }
}
