/*
 * Decompresses an LZ77-style bit stream with Huffman-coded blocks from one Stream into another.
 * Inflate drives an Inflater, which pulls bits through BitReader and parses one block header at a
 * time (stored, fixed-tree or dynamic-tree). It then decodes literals and length/distance matches
 * with HuffmanNode trees from DeflateTables and records every produced byte in an OutputWindow, so
 * later matches can copy earlier output. Inflater keeps its state across Read calls in blockType,
 * storedRemaining and the pending fields, so a block or a match can span calls. Decoding ends
 * after the block flagged final runs out.
 */
using System;
using System.IO;

namespace IxdaVan
{
    internal sealed class DeflateHelper
    {
        #region Public Methods

        /// <summary>
        /// Writes all decompressed bytes to output in 4096-byte chunks until Inflater.Read returns
        /// 0; output is written to but not flushed or closed here.
        /// </summary>
        public static void Inflate(Stream input, Stream output)
        {
            byte[] buffer = new byte[4096];
            Inflater inflater = new Inflater(input);
            int read;
            while ((read = inflater.Read(buffer, 0, buffer.Length)) > 0)
            {
                output.Write(buffer, 0, read);
            }
        }

        #endregion

        #region Inflater

        /// <summary>
        /// Pull-based decoder: each Read fills as much of the caller's buffer as the data allows
        /// and resumes mid-block on the next call.
        /// </summary>
        public sealed class Inflater
        {
            /// <summary>
            /// Block type codes, compared against the 4 bits read after the final-block flag.
            /// </summary>
            private const int StoredBlock = 10;
            private const int FixedBlock = 4;
            private const int DynamicBlock = 13;
            /// <summary>
            /// XOR key applied to the 16-bit length field of a stored block.
            /// </summary>
            private const int StoredLengthKey = 48194;
            private const int EndOfBlockSymbol = 256;
            /// <summary>
            /// Symbols 0 to 255 are literal bytes, 256 ends the block, and 257 through
            /// MaxLengthSymbol start a length/distance match.
            /// </summary>
            private const int MaxLengthSymbol = 285;

            private BitReader reader;
            private HuffmanTrees trees;
            private bool isFinalBlock;
            /// <summary>
            /// Bytes still to copy from the current stored block.
            /// </summary>
            private int storedRemaining;
            /// <summary>
            /// Bit offsets taken from reader.Position at the start of the header and after the
            /// latest header or data read.
            /// </summary>
            private long blockStart;
            private long blockEnd;
            private bool finished;
            /// <summary>
            /// Bytes of a match not yet written because the caller's buffer filled; the next Read
            /// finishes them using pendingDistance.
            /// </summary>
            private int pendingLength;
            private bool endOfBlock;
            /// <summary>
            /// History of output bytes, 32769 deep; match distances beyond its capacity or beyond
            /// the total bytes produced are rejected.
            /// </summary>
            private OutputWindow window = new OutputWindow(32769);
            /// <summary>
            /// -1 means no block is active and the next Read must parse a header first.
            /// </summary>
            private int blockType = -1;
            private int pendingDistance = -1;

            public Inflater(Stream input)
            {
                reader = new BitReader(input);
            }

            /// <summary>
            /// Returns the number of bytes written into buffer from offset; this is less than count
            /// only when the final block is exhausted, and 0 after that or when count is 0.
            /// </summary>
            public int Read(byte[] buffer, int offset, int count)
            {
                if (count == 0 || finished)
                    return 0;

                int total = 0;
                while (total < count)
                {
                    // ReadBlockHeader returns false only once the final block has been consumed,
                    // and that sets finished.
                    while (blockType < 0 && !finished)
                    {
                        finished = !ReadBlockHeader();
                    }
                    if (finished)
                        break;

                    int read = ReadBlockData(buffer, offset + total, count - total);
                    if (read > 0)
                        total += read;
                    else
                        blockType = -1;
                }
                return total;
            }

            /// <summary>
            /// Decodes and drops count bytes, returning false if the data ended first; a count of 0
            /// or less returns true without reading.
            /// </summary>
            public bool Skip(int count)
            {
                byte[] buffer = new byte[1024];
                int read;
                while (count > 0 && (read = Read(buffer, 0, Math.Min(1024, count))) > 0)
                {
                    count -= read;
                }
                return count <= 0;
            }

            /// <summary>
            /// Decodes to the end of the data and discards the output.
            /// </summary>
            public void Discard()
            {
                byte[] buffer = new byte[1024];
                while (Read(buffer, 0, 1024) > 0)
                {
                }
            }

            /// <summary>
            /// Reads a 1-bit final flag and a 4-bit block type, then sets trees and counters for
            /// that type; returns false once the block flagged final has already been read.
            /// </summary>
            private bool ReadBlockHeader()
            {
                if (isFinalBlock)
                    return false;

                blockStart = reader.Position;
                isFinalBlock = reader.ReadBits(1) > 0;
                blockType = reader.ReadBits(4);

                if (blockType == StoredBlock)
                {
                    // Stored data starts on a byte boundary, so the unread bits of the current
                    // byte are dropped before the length is read.
                    reader.AlignToByte();
                    // The 16-bit field XORed with StoredLengthKey gives the number of stored
                    // bytes.
                    storedRemaining = reader.ReadBits(16) ^ StoredLengthKey;
                    trees = null;
                    endOfBlock = true;
                }
                else if (blockType == FixedBlock)
                {
                    storedRemaining = 0;
                    // Fixed blocks reuse the shared tree pair from DeflateTables instead of
                    // reading tables.
                    trees = DeflateTables.FixedTrees;
                    endOfBlock = false;
                }
                else if (blockType == DynamicBlock)
                {
                    Dimensions[] literalLengths;
                    Dimensions[] distanceLengths;
                    ReadDynamicTables(reader, out literalLengths, out distanceLengths);
                    storedRemaining = 0;
                    trees = DeflateTables.BuildTrees(literalLengths, distanceLengths);
                    endOfBlock = false;
                }

                blockEnd = reader.Position;
                return true;
            }

            /// <summary>
            /// Writes up to count bytes of the current block into buffer from offset and returns
            /// how many; 0 means the block is exhausted. Every byte also goes into window.
            /// </summary>
            private int ReadBlockData(byte[] buffer, int offset, int count)
            {
                int start = offset;

                if (blockType == StoredBlock)
                {
                    if (storedRemaining > 0)
                    {
                        int length = Math.Min(count, storedRemaining);
                        reader.ReadBytes(buffer, offset, length);
                        // Stored bytes go into the window too, so matches in later blocks can
                        // refer back to them.
                        window.Write(buffer, offset, length);
                        storedRemaining -= length;
                        count -= length;
                        offset += length;
                    }
                }
                else if (!endOfBlock)
                {
                    // Finishes a match left over from the previous call before any new symbol is
                    // decoded.
                    if (pendingLength > 0)
                        CopyMatch(buffer, ref offset, ref count);

                    while (count > 0)
                    {
                        int symbol = DecodeSymbol(reader, trees.LiteralTree);
                        // Once set, endOfBlock makes later calls for this block skip decoding and
                        // return 0.
                        endOfBlock = symbol == EndOfBlockSymbol;
                        if (endOfBlock)
                            break;

                        if (symbol < EndOfBlockSymbol)
                        {
                            buffer[offset++] = (byte)symbol;
                            window.WriteByte((byte)symbol);
                            count--;
                        }
                        else if (symbol <= MaxLengthSymbol)
                        {
                            int length = DecodeLength(reader, symbol);
                            int distance = DecodeDistance(reader, trees.DistanceTree);
                            // The distance must lie within the window and reach no further back
                            // than the bytes produced so far; otherwise decoding throws.
                            if (distance <= 0 || distance > window.capacity || distance > window.totalWritten)
                                throw new InvalidDataException("Invalid match distance in compressed data.");
                            // Kept in fields so CopyMatch can stop when buffer is full and the
                            // rest is written on the next Read.
                            pendingDistance = distance;
                            pendingLength = length;
                            CopyMatch(buffer, ref offset, ref count);
                        }
                    }
                }

                blockEnd = reader.Position;
                return offset - start;
            }

            /// <summary>
            /// Writes min(pendingLength, count) bytes taken from pendingDistance back, and advances
            /// offset and shrinks count and pendingLength through the ref parameters and fields.
            /// </summary>
            private void CopyMatch(byte[] buffer, ref int offset, ref int count)
            {
                int length = Math.Min(pendingLength, count);
                // Only min(length, distance) bytes exist behind the cursor, so a match longer than
                // its distance repeats that chunk. Example: distance 2 over history "ab" with
                // length 5 writes ab, ab, then a, giving ababa.
                byte[] history = window.ReadHistory(pendingDistance, Math.Min(length, pendingDistance));
                count -= length;
                pendingLength -= length;

                while (length > history.Length)
                {
                    Array.Copy(history, 0, buffer, offset, history.Length);
                    offset += history.Length;
                    length -= history.Length;
                    // Each chunk is appended to the window as well, so the history stays in step
                    // with what buffer received.
                    window.Write(history, 0, history.Length);
                }

                Array.Copy(history, 0, buffer, offset, length);
                offset += length;
                window.Write(history, 0, length);
            }

            /// <summary>
            /// Walks from the root one bit at a time, 1 to Right and 0 to Left, and returns the
            /// Value of the leaf reached.
            /// </summary>
            private static int DecodeSymbol(BitReader bitReader, HuffmanNode node)
            {
                while (node != null && !node.IsLeaf)
                {
                    node = bitReader.ReadBits(1) > 0 ? node.Right : node.Left;
                }
                return node.Value;
            }

            /// <summary>
            /// DeflateTables.GetLengthCode gives the base length and extra-bit count for the
            /// symbol; the extra bits, read as a number, are added to the base.
            /// </summary>
            private static int DecodeLength(BitReader bitReader, int symbol)
            {
                int baseLength;
                int extraBits;
                DeflateTables.GetLengthCode(symbol, out baseLength, out extraBits);
                if (extraBits > 0)
                    return baseLength + bitReader.ReadBits(extraBits);
                return baseLength;
            }

            /// <summary>
            /// Decodes a symbol with the distance tree, then adds any extra bits to the base value
            /// looked up in DeflateTables for that symbol.
            /// </summary>
            private static int DecodeDistance(BitReader bitReader, HuffmanNode tree)
            {
                int symbol = DecodeSymbol(bitReader, tree);
                int baseDistance = DeflateTables.LengthBase[symbol];
                int extraBits = DeflateTables.LengthExtraBits[symbol];
                if (extraBits <= 0)
                    return baseDistance;
                return baseDistance + bitReader.ReadBits(extraBits);
            }

            /// <summary>
            /// Reads the table header of a dynamic block: counts of literal/length codes (257 to
            /// 288), distance codes (1 to 32) and code-length codes (4 to 19), then 3-bit
            /// code-length-code lengths in CodeLengthOrder. These build a small tree that decodes
            /// the real code lengths, which are split into two Dimensions arrays with the length in
            /// Height and given codes by AssignCodes.
            /// </summary>
            private void ReadDynamicTables(BitReader bitReader, out Dimensions[] literalLengths, out Dimensions[] distanceLengths)
            {
                int literalCount = bitReader.ReadBits(5) + 257;
                int distanceCount = bitReader.ReadBits(5) + 1;
                int codeLengthCount = bitReader.ReadBits(4) + 4;
                int[] order = DeflateTables.CodeLengthOrder;
                // Code-length codes beyond codeLengthCount keep length 0 because the array starts
                // zeroed.
                int[] codeLengths = new int[19];
                for (int i = 0; i < codeLengthCount; i++)
                {
                    codeLengths[order[i]] = bitReader.ReadBits(3);
                }

                HuffmanNode codeLengthTree = DeflateTables.BuildTree(DeflateTables.CreateCodes(codeLengths));
                // Literal and distance lengths are read as one run, so a repeat code may carry
                // across from one set into the other.
                int[] lengths = ReadCodeLengths(bitReader, codeLengthTree, literalCount + distanceCount);

                literalLengths = new Dimensions[literalCount];
                for (int i = 0; i < literalCount; i++)
                {
                    literalLengths[i].Height = lengths[i];
                }
                DeflateTables.AssignCodes(literalLengths);

                distanceLengths = new Dimensions[distanceCount];
                for (int i = 0; i < distanceCount; i++)
                {
                    distanceLengths[i].Height = lengths[i + literalCount];
                }
                DeflateTables.AssignCodes(distanceLengths);
            }

            /// <summary>
            /// Symbols 0 to 15 are lengths; 16 repeats the previous length 3 to 6 times; 17 skips 3
            /// to 10 entries and 18 skips 11 to 138, leaving them at their initial 0. Example: 16
            /// with extra bits 2 copies the previous length 5 times.
            /// </summary>
            private static int[] ReadCodeLengths(BitReader bitReader, HuffmanNode tree, int count)
            {
                int[] lengths = new int[count];
                int index = 0;
                while (index < count)
                {
                    int symbol = DecodeSymbol(bitReader, tree);
                    if (symbol < 16)
                    {
                        lengths[index] = symbol;
                    }
                    else if (symbol == 16)
                    {
                        int repeat = bitReader.ReadBits(2) + 3;
                        // A repeat needs a previous length and must not run past count; otherwise
                        // InvalidDataException is thrown.
                        if (index == 0 || index + repeat > count)
                            throw new InvalidDataException("Invalid code length repeat in compressed data.");
                        for (int i = 0; i < repeat; i++)
                        {
                            lengths[index + i] = lengths[index - 1];
                        }
                        // One less than the run, because the index++ at the end of the loop adds
                        // the last step.
                        index += repeat - 1;
                    }
                    else if (symbol == 17)
                    {
                        int zeros = bitReader.ReadBits(3) + 3;
                        index += zeros - 1;
                    }
                    else if (symbol == 18)
                    {
                        int zeros = bitReader.ReadBits(7) + 11;
                        index += zeros - 1;
                    }
                    index++;
                }
                return lengths;
            }
        }

        #endregion

        #region BitReader

        /// <summary>
        /// Supplies bits least-significant first from a byte stream, holding loaded bytes in a
        /// 32-bit buffer.
        /// </summary>
        private sealed class BitReader
        {
            private uint bitBuffer;
            /// <summary>
            /// bitIndex is the next unread bit in bitBuffer and bitCount the number of bits loaded
            /// into it.
            /// </summary>
            private int bitIndex;
            private int bitCount;
            private Stream stream;
            /// <summary>
            /// Running total of bits consumed, including bits dropped by AlignToByte and whole
            /// bytes taken by ReadBytes.
            /// </summary>
            internal long Position;

            internal BitReader(Stream input)
            {
                stream = input;
            }

            /// <summary>
            /// Loads whole bytes until count bits are available, then returns the count bits
            /// starting at bitIndex. Example: from empty, ReadBits(3) loads one byte and returns
            /// its bits 0 to 2 with bitIndex 3; ReadBits(5) then loads nothing, returns bits 3 to 7
            /// and, with all 8 used, resets the buffer.
            /// </summary>
            internal int ReadBits(int count)
            {
                Position += count;
                int needed = count - (bitCount - bitIndex);
                while (needed > 0)
                {
                    // At end of stream ReadByte returns -1, and the checked cast to uint throws
                    // OverflowException instead of supplying bits.
                    bitBuffer |= checked((uint)stream.ReadByte()) << bitCount;
                    bitCount += 8;
                    needed -= 8;
                }

                int result = (int)(bitBuffer >> bitIndex) & ((1 << count) - 1);
                bitIndex += count;
                if (bitCount == bitIndex)
                {
                    bitCount = bitIndex = 0;
                    bitBuffer = 0u;
                    return result;
                }
                // Shifts consumed bits out so the buffer has room for later loads.
                if (bitIndex >= 8)
                {
                    bitBuffer >>= bitIndex;
                    bitCount -= bitIndex;
                    bitIndex = 0;
                }
                return result;
            }

            /// <summary>
            /// Drops the unread bits of the partly read byte and adds them to Position, so the next
            /// read starts at a byte boundary of the stream.
            /// </summary>
            internal void AlignToByte()
            {
                if (bitCount != bitIndex)
                    Position += bitCount - bitIndex;
                bitCount = bitIndex = 0;
                bitBuffer = 0u;
            }

            /// <summary>
            /// Reads straight from the stream past any buffered bits, so it has to follow
            /// AlignToByte; Position grows by 8 bits for each byte Stream.Read returns.
            /// </summary>
            internal void ReadBytes(byte[] buffer, int offset, int count)
            {
                int read = stream.Read(buffer, offset, count);
                Position += read << 3;
            }
        }

        #endregion

        #region OutputWindow

        /// <summary>
        /// Ring buffer of recent output; position is the next write slot and totalWritten counts
        /// every byte ever written, which lets ReadBlockData reject distances that reach before the
        /// start.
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
                    position = 0;
                totalWritten++;
            }

            /// <summary>
            /// Appends count bytes, splitting the copy at the end of the ring when needed. Example
            /// with capacity 32769: position 32760 and count 20 copy 9 bytes to the end and 11 to
            /// the start, leaving position 11.
            /// </summary>
            internal void Write(byte[] data, int offset, int count)
            {
                totalWritten += count;

                if (count >= capacity)
                {
                    Array.Copy(data, offset, buffer, 0, capacity);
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
                    position = 0;
            }

            /// <summary>
            /// Returns length bytes starting distance bytes behind position, wrapping to the end of
            /// the ring when that start falls before index 0. Example: position 5, distance 8,
            /// length 6 gives tail 3, so the last 3 bytes of the ring come first, then buffer[0] to
            /// buffer[2].
            /// </summary>
            internal byte[] ReadHistory(int distance, int length)
            {
                byte[] result = new byte[length];
                if (position < distance)
                {
                    int tail = distance - position;
                    if (tail >= length)
                    {
                        Array.Copy(buffer, capacity - tail, result, 0, length);
                    }
                    else
                    {
                        Array.Copy(buffer, capacity - tail, result, 0, tail);
                        Array.Copy(buffer, 0, result, tail, length - tail);
                    }
                }
                else
                {
                    Array.Copy(buffer, position - distance, result, 0, length);
                }
                return result;
            }
        }

        #endregion
    }
}
