/*
 * Decompresses a Huffman and LZ77 coded stream in the manner of DEFLATE and writes the result to
 * another stream. Inflate pulls 4096-byte chunks from an InflateState. InflateState reads a block
 * header whenever no block is active, then decodes that block's data into the caller's buffer
 * until the buffer is full or the block ends. BitReader supplies bits least-significant first and
 * tracks a bit position. SlidingWindow keeps the recent output so that back-references can copy
 * from it. A back-reference that does not fit in the caller's buffer is held in copyLength and
 * copyDistance and finished on the next Read.
 */
using System;
using System.IO;

namespace IxdaVan
{
    internal sealed class Inflater
    {
        /// <summary>
        /// Copies every decompressed byte to output, stopping when Read returns 0, which happens
        /// once the final block is fully decoded.
        /// </summary>
        public static void Inflate(Stream input, Stream output)
        {
            byte[] buffer = new byte[4096];
            InflateState state = new InflateState(input);
            int read;
            while ((read = state.Read(buffer, 0, buffer.Length)) > 0)
            {
                output.Write(buffer, 0, read);
            }
        }

        /// <summary>
        /// Holds decoding progress between Read calls, so a caller can take the output in pieces of
        /// any size.
        /// </summary>
        public sealed class InflateState
        {
            /// <summary>
            /// Block type values compared against the 4-bit type field that ReadBlockHeader reads.
            /// </summary>
            private const int StoredBlock = 14;
            private const int FixedBlock = 8;
            private const int DynamicBlock = 11;
            /// <summary>
            /// Literal/length symbol that ends a Huffman-coded block; smaller symbols are literal
            /// bytes.
            /// </summary>
            private const int EndOfBlock = 256;
            /// <summary>
            /// The 16-bit length field of a stored block is XORed with this value to get its byte
            /// count.
            /// </summary>
            private const int StoredLengthKey = 31561;

            private BitReader reader;
            private HuffmanCodes codes;
            /// <summary>
            /// Taken from the first header bit; once it is true, the next header request reports
            /// the end of the stream instead of reading more input.
            /// </summary>
            private bool isFinalBlock;
            private int storedRemaining;
            private long blockStartPosition;
            private long blockEndPosition;
            /// <summary>
            /// Set when no further block exists; every later Read then returns 0 at once.
            /// </summary>
            private bool finished;
            /// <summary>
            /// Bytes of a back-reference still owed because the caller's buffer filled before the
            /// copy finished.
            /// </summary>
            private int copyLength;
            /// <summary>
            /// True once a Huffman block has decoded its end symbol, and set from the start for
            /// stored blocks, so the Huffman branch of ReadBlockData is skipped.
            /// </summary>
            private bool blockDone;
            /// <summary>
            /// Back-reference distances larger than this size are rejected in ReadBlockData.
            /// </summary>
            private SlidingWindow window = new SlidingWindow(32769);
            /// <summary>
            /// A value of -1 means no block is active, so Read reads a header before decoding
            /// anything.
            /// </summary>
            private int blockType = -1;
            private int copyDistance = -1;

            public InflateState(Stream input)
            {
                reader = new BitReader(input);
            }

            /// <summary>
            /// Returns how many bytes were written; a result shorter than count means the final
            /// block ended. Example: with count 4096 and a block that ends after 1000 bytes,
            /// ReadBlockData returns 1000 and then 0. The 0 resets blockType, so the next header is
            /// read and decoding continues into the same buffer.
            /// </summary>
            public int Read(byte[] buffer, int offset, int count)
            {
                if (count == 0 || finished)
                    return 0;

                int total = 0;
                while (total < count)
                {
                    while (blockType < 0 && !finished)
                    {
                        finished = !ReadBlockHeader();
                    }

                    if (finished)
                        break;

                    // A zero return means the current block has nothing more to give, so the next
                    // pass reads a new header.
                    int read = ReadBlockData(buffer, offset + total, count - total);
                    if (read > 0)
                        total += read;
                    else
                        blockType = -1;
                }

                return total;
            }

            /// <summary>
            /// Reads a final-block bit and a 4-bit type, then prepares the block. Returns false
            /// without reading any input when the previous block was final.
            /// </summary>
            private bool ReadBlockHeader()
            {
                if (isFinalBlock)
                    return false;

                blockStartPosition = reader.position;
                isFinalBlock = reader.ReadBits(1) > 0;
                blockType = reader.ReadBits(4);

                if (blockType == StoredBlock)
                {
                    // A stored block's length field starts at a byte boundary, so leftover bits of
                    // the current byte are dropped first.
                    reader.AlignToByte();
                    storedRemaining = reader.ReadBits(16) ^ StoredLengthKey;
                    codes = null;
                    // Stored blocks are governed only by storedRemaining; setting blockDone keeps
                    // them out of the Huffman path.
                    blockDone = true;
                }
                else if (blockType == FixedBlock)
                {
                    storedRemaining = 0;
                    codes = al.blz;
                    blockDone = false;
                }
                else if (blockType == DynamicBlock)
                {
                    Position[] literalLengths;
                    Position[] distanceLengths;
                    // A dynamic block carries its code lengths in the header, so they are read and
                    // turned into trees before any data symbol.
                    ReadDynamicTables(reader, out literalLengths, out distanceLengths);
                    storedRemaining = 0;
                    codes = al.bmh(literalLengths, distanceLengths);
                    blockDone = false;
                }

                blockEndPosition = reader.position;
                return true;
            }

            /// <summary>
            /// Decodes into buffer from offset for at most count bytes and returns the number
            /// written, or 0 when the block has nothing left.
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
                        // Stored bytes also go into the window, because a later block may refer
                        // back into them.
                        window.Write(buffer, offset, length);
                        storedRemaining -= length;
                        count -= length;
                        offset += length;
                    }
                }
                else if (!blockDone)
                {
                    // Finishes a back-reference that the previous call cut short before decoding
                    // any new symbol.
                    if (copyLength > 0)
                        CopyPending(buffer, ref offset, ref count);

                    while (count > 0)
                    {
                        int symbol = DecodeSymbol(reader, codes.LiteralTree);
                        // The end symbol stops decoding here, and the next call returns 0 because
                        // blockDone is now set.
                        blockDone = symbol == EndOfBlock;
                        if (blockDone)
                            break;

                        if (symbol < EndOfBlock)
                        {
                            buffer[offset++] = (byte)symbol;
                            window.WriteByte((byte)symbol);
                            count--;
                        }
                        else if (symbol <= 285)
                        {
                            int length = ReadLength(reader, symbol);
                            copyDistance = ReadDistance(reader, codes.DistanceTree);
                            // The distance must be positive and no larger than the window, or the
                            // copy would read history that is not held.
                            if (copyDistance <= 0 || copyDistance > window.size)
                                throw new InvalidDataException("Invalid back-reference distance.");
                            // The full length is stored first; CopyPending emits what fits and
                            // leaves the rest in copyLength for the next call.
                            copyLength = length;
                            CopyPending(buffer, ref offset, ref count);
                        }
                    }
                }

                blockEndPosition = reader.position;
                return offset - start;
            }

            /// <summary>
            /// Emits min(copyLength, count) bytes of the pending back-reference. When the distance
            /// is shorter than the length, only distance bytes exist in history, so that chunk is
            /// written repeatedly. Example: distance 2 and length 5 over history "ab" write "ab",
            /// "ab", then "a".
            /// </summary>
            private void CopyPending(byte[] buffer, ref int offset, ref int count)
            {
                int length = Math.Min(copyLength, count);
                byte[] data = window.CopyFromHistory(copyDistance, Math.Min(length, copyDistance));

                count -= length;
                copyLength -= length;

                while (length > data.Length)
                {
                    Array.Copy(data, 0, buffer, offset, data.Length);
                    offset += data.Length;
                    length -= data.Length;
                    // Each chunk enters the window as soon as it is output, which keeps the
                    // history in step with the output.
                    window.Write(data, 0, data.Length);
                }

                Array.Copy(data, 0, buffer, offset, length);
                offset += length;
                window.Write(data, 0, length);
            }

            /// <summary>
            /// Decodes and discards count bytes; returns false if the stream ended before that many
            /// bytes were produced.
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

            /// <summary>
            /// Decodes and discards everything up to the end of the final block.
            /// </summary>
            public void Drain()
            {
                byte[] buffer = new byte[1024];
                while (Read(buffer, 0, 1024) > 0)
                {
                }
            }

            /// <summary>
            /// Walks the tree from the root one bit at a time until it reaches a leaf; a missing
            /// child means the bits match no code.
            /// </summary>
            private static int DecodeSymbol(BitReader reader, HuffmanNode node)
            {
                while (node != null && !node.IsLeaf)
                {
                    node = reader.ReadBits(1) > 0 ? node.Right : node.Left;
                }

                if (node == null)
                    throw new InvalidDataException("Invalid Huffman code.");

                return node.Symbol;
            }

            /// <summary>
            /// The call below fills lengthBase and extraBits for the symbol; when extraBits is
            /// positive, that many further bits are added to the base.
            /// </summary>
            private static int ReadLength(BitReader reader, int symbol)
            {
                int lengthBase;
                int extraBits;
                al.bmh(symbol, out lengthBase, out extraBits);

                if (extraBits > 0)
                    return lengthBase + reader.ReadBits(extraBits);

                return lengthBase;
            }

            /// <summary>
            /// Decodes a distance code, then adds extraBits further bits to that code's base; with
            /// no extra bits the base itself is the distance.
            /// </summary>
            private static int ReadDistance(BitReader reader, HuffmanNode tree)
            {
                int code = DecodeSymbol(reader, tree);
                int distanceBase = al.bmd[code];
                int extraBits = al.bme[code];

                if (extraBits <= 0)
                    return distanceBase;

                return distanceBase + reader.ReadBits(extraBits);
            }

            /// <summary>
            /// Reads the counts of literal/length and distance codes, then the lengths of a
            /// 19-symbol code-length code. A tree built from that code decodes the real code
            /// lengths. Example: 5-bit fields of 29 and 29 and a 4-bit field of 15 give 286 literal
            /// codes, 30 distance codes and 19 code-length lengths.
            /// </summary>
            private void ReadDynamicTables(BitReader reader, out Position[] literalLengths, out Position[] distanceLengths)
            {
                int literalCount = reader.ReadBits(5) + 257;
                int distanceCount = reader.ReadBits(5) + 1;
                int codeLengthCount = reader.ReadBits(4) + 4;
                int[] order = al.bma;
                int[] codeLengthLengths = new int[19];

                for (int i = 0; i < codeLengthCount; i++)
                {
                    // Lengths arrive in the permuted order held in order, three bits each; entries
                    // that are not sent stay 0.
                    codeLengthLengths[order[i]] = reader.ReadBits(3);
                }

                HuffmanNode codeLengthTree = al.cey(al.bmh(codeLengthLengths));
                // Literal and distance lengths are read as one run, so a repeat code can cross the
                // boundary between them; the run is then split at literalCount.
                int[] lengths = ReadCodeLengths(reader, codeLengthTree, literalCount + distanceCount);

                literalLengths = new Position[literalCount];
                for (int i = 0; i < literalCount; i++)
                {
                    literalLengths[i].Y = lengths[i];
                }
                al.bmh(literalLengths);

                distanceLengths = new Position[distanceCount];
                for (int i = 0; i < distanceCount; i++)
                {
                    distanceLengths[i].Y = lengths[i + literalCount];
                }
                al.bmh(distanceLengths);
            }

            /// <summary>
            /// Decodes total code lengths. Symbols 0 to 15 are lengths themselves, 16 repeats the
            /// previous length 3 to 6 times, and 17 and 18 give runs of 3 to 10 and 11 to 138
            /// zeros. Zero runs only advance index, because a new int array already holds zeros.
            /// </summary>
            private static int[] ReadCodeLengths(BitReader reader, HuffmanNode tree, int total)
            {
                int[] lengths = new int[total];
                int index = 0;

                while (index < total)
                {
                    int symbol = DecodeSymbol(reader, tree);

                    if (symbol < 16)
                    {
                        lengths[index] = symbol;
                    }
                    else if (symbol == 16)
                    {
                        int repeat = reader.ReadBits(2) + 3;
                        // A repeat needs an earlier length to copy and must stay within total.
                        // Example: extra bits of 2 copy lengths[index-1] into five slots.
                        if (index == 0 || index + repeat > total)
                            throw new InvalidDataException("Invalid code length repeat.");
                        for (int j = 0; j < repeat; j++)
                        {
                            lengths[index + j] = lengths[index - 1];
                        }
                        // Subtracting one here, as in the zero runs, offsets the index++ at the
                        // end of the loop.
                        index += repeat - 1;
                    }
                    else if (symbol == 17)
                    {
                        int zeros = reader.ReadBits(3) + 3;
                        index += zeros - 1;
                    }
                    else if (symbol == 18)
                    {
                        int zeros = reader.ReadBits(7) + 11;
                        index += zeros - 1;
                    }

                    index++;
                }

                return lengths;
            }
        }

        /// <summary>
        /// Buffers input bytes in bitBuffer and hands out bits least-significant first. Position
        /// counts bits, not bytes, including any skipped by alignment.
        /// </summary>
        private sealed class BitReader
        {
            private uint bitBuffer;
            private int bitOffset;
            private int bitCount;
            private Stream stream;
            internal long position;

            internal BitReader(Stream stream)
            {
                this.stream = stream;
            }

            /// <summary>
            /// Loads bytes only as needed and takes count bits from bitOffset. It then drops whole
            /// consumed bytes so bitOffset stays below 8. Example: with 3 unread bits and count 4,
            /// one byte is loaded, bitCount becomes 16 and bitOffset 9. The buffer then shifts
            /// right by 9, leaving 7 bits at offset 0.
            /// </summary>
            internal int ReadBits(int count)
            {
                position += count;

                int needed = count - (bitCount - bitOffset);
                while (needed > 0)
                {
                    // At end of stream ReadByte returns -1, which the checked cast turns into an
                    // OverflowException.
                    bitBuffer |= checked((uint)stream.ReadByte()) << bitCount;
                    bitCount += 8;
                    needed -= 8;
                }

                int result = (int)(bitBuffer >> bitOffset) & ((1 << count) - 1);
                bitOffset += count;

                // When every loaded bit has been used, the buffer is simply emptied.
                if (bitCount == bitOffset)
                {
                    bitCount = bitOffset = 0;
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
            /// Discards the unread bits of the partly used byte and counts them into position, so
            /// the next read starts on a byte boundary.
            /// </summary>
            internal void AlignToByte()
            {
                if (bitCount != bitOffset)
                    position += bitCount - bitOffset;

                bitCount = bitOffset = 0;
                bitBuffer = 0u;
            }

            /// <summary>
            /// Reads straight from the stream, past the bit buffer. In the stored-block path it
            /// follows AlignToByte and a 16-bit read, which leave the buffer empty, so no buffered
            /// bits are skipped.
            /// </summary>
            internal void ReadBytes(byte[] buffer, int offset, int count)
            {
                int read = stream.Read(buffer, offset, count);
                // Position is kept in bits, hence the shift by 3.
                position += read << 3;
            }
        }

        /// <summary>
        /// Circular history of recent output. writePos is where the next byte goes, and the byte d
        /// back sits at writePos minus d, wrapping to the end of the array.
        /// </summary>
        private sealed class SlidingWindow
        {
            private byte[] buffer;
            private int writePos;
            internal int size;
            internal long totalWritten;

            internal SlidingWindow(int size)
            {
                this.size = size;
                buffer = new byte[size];
            }

            internal void WriteByte(byte value)
            {
                buffer[writePos++] = value;
                if (writePos >= size)
                    writePos = 0;

                totalWritten++;
            }

            /// <summary>
            /// A write at least as long as the window keeps only its last size bytes. A write that
            /// passes the end of the array is split into two copies; any other write is a single
            /// copy.
            /// </summary>
            internal void Write(byte[] data, int offset, int count)
            {
                totalWritten += count;

                if (count >= size)
                {
                    Array.Copy(data, offset + count - size, buffer, 0, size);
                    writePos = 0;
                    return;
                }

                if (writePos + count > size)
                {
                    int first = size - writePos;
                    // Example: with size 10, writePos 8 and count 5, two bytes fill indexes 8 and
                    // 9, three go to 0 through 2, and writePos becomes 3.
                    int rest = writePos + count - size;
                    Array.Copy(data, offset, buffer, writePos, first);
                    Array.Copy(data, offset + first, buffer, 0, rest);
                    writePos = rest;
                    return;
                }

                Array.Copy(data, offset, buffer, writePos, count);
                writePos += count;
                if (writePos == size)
                    writePos = 0;
            }

            /// <summary>
            /// Returns length bytes starting distance bytes back. CopyPending keeps length at most
            /// distance, so the range never passes the write position.
            /// </summary>
            internal byte[] CopyFromHistory(int distance, int length)
            {
                byte[] result = new byte[length];

                if (writePos < distance)
                {
                    // Example: with size 32769, writePos 10, distance 30 and length 25, tail is
                    // 20, so 20 bytes come from index 32749 and the last 5 from index 0.
                    int tail = distance - writePos;
                    if (tail >= length)
                    {
                        Array.Copy(buffer, size - tail, result, 0, length);
                        return result;
                    }

                    Array.Copy(buffer, size - tail, result, 0, tail);
                    Array.Copy(buffer, 0, result, tail, length - tail);
                    return result;
                }

                Array.Copy(buffer, writePos - distance, result, 0, length);
                return result;
            }
        }
    }
}
