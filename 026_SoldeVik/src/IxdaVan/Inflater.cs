/*
 * Decompresses a DEFLATE-like stream of bit-packed, Huffman-coded blocks into an output stream.
 * Decompress pulls chunks from InflateStream, whose Read alternates between ReadBlockHeader and
 * ReadBlock. ReadBlockHeader picks a block kind and its code trees, and ReadBlock emits bytes
 * until the block is exhausted. BitReader supplies bits least significant first, and OutputWindow
 * keeps recent output so back-references can be copied. A back-reference that does not fit in the
 * caller's buffer is parked in pendingLength and pendingDistance and resumed on the next Read.
 */
namespace IxdaVan;

using System;
using System.IO;

internal sealed class Inflater
{
    /// <summary>
    /// Copies the whole decoded stream to output in 4096-byte chunks and stops when Read returns 0;
    /// neither stream is closed here.
    /// </summary>
    public static void Decompress(Stream input, Stream output)
    {
        byte[] buffer = new byte[4096];
        InflateStream stream = new InflateStream(input);
        int read;
        while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
        {
            output.Write(buffer, 0, read);
        }
    }

    public sealed class InflateStream
    {
        public InflateStream(Stream input)
        {
            bitReader = new BitReader(input);
        }
        private BitReader bitReader;
        private OutputWindow window = new OutputWindow(0x8001);
        /// <summary>
        /// -1 means no block is active, so Read calls ReadBlockHeader before decoding further.
        /// </summary>
        private int blockType = -1;
        private int pendingDistance = -1;
        private HuffmanCodePair codes;
        private bool isFinalBlock;
        private int storedRemaining;
        private long blockStart;
        private long blockEnd;
        private bool endOfStream;
        /// <summary>
        /// Bytes of a back-reference still owed after the caller's buffer filled, with
        /// pendingDistance as its distance.
        /// </summary>
        private int pendingLength;
        private bool blockDone;
        /// <summary>
        /// Fills up to count bytes and returns how many were written, fewer than count only when
        /// the stream has ended. A block that yields nothing resets blockType, so the next pass
        /// reads a new header; a block that ends exactly at a buffer boundary therefore costs one
        /// extra empty ReadBlock call.
        /// </summary>
        public int Read(byte[] buffer, int offset, int count)
        {
            if (count == 0 || endOfStream)
            {
                return 0;
            }
            int total = 0;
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
                int read = ReadBlock(buffer, offset + total, count - total);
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
        /// Returns false once a final block has been finished, which Read turns into end of stream.
        /// Reads a 1-bit final flag and a 3-bit type: 3 is a stored block whose length follows at
        /// the next byte boundary, 6 uses the fixed tables in DeflateTables.amut, and 2 reads its
        /// trees from the stream.
        /// </summary>
        private bool ReadBlockHeader()
        {
            if (isFinalBlock)
            {
                return false;
            }
            blockStart = bitReader.bitPosition;
            isFinalBlock = bitReader.ReadBits(1) > 0;
            blockType = bitReader.ReadBits(3);
            if (blockType == 3)
            {
                bitReader.AlignToByte();
                // AlignToByte first drops the unread bits of the current byte, then the 16-bit
                // field is XORed with a constant to give the byte count.
                storedRemaining = bitReader.ReadBits(16) ^ 0xF236;
                codes = null;
                // Stored blocks ignore blockDone; they end when storedRemaining reaches zero and
                // ReadBlock returns 0.
                blockDone = true;
            }
            else if (blockType == 6)
            {
                storedRemaining = 0;
                codes = DeflateTables.amut;
                blockDone = false;
            }
            else if (blockType == 2)
            {
                GridPosition[] literalCodes;
                GridPosition[] distanceCodes;
                ReadDynamicCodes(bitReader, out literalCodes, out distanceCodes);
                storedRemaining = 0;
                codes = DeflateTables.amvb(literalCodes, distanceCodes);
                blockDone = false;
            }
            blockEnd = bitReader.bitPosition;
            return true;
        }
        /// <summary>
        /// Writes decoded bytes both to the caller's buffer and to the window, stops when count is
        /// used up or the block ends, and returns the number written. In coded blocks a symbol
        /// below 256 is a literal byte, 256 ends the block, and 257 to 285 start a length and
        /// distance pair; symbols above 285 are consumed without output.
        /// </summary>
        private int ReadBlock(byte[] buffer, int offset, int count)
        {
            int start = offset;
            if (blockType == 3)
            {
                if (storedRemaining > 0)
                {
                    int length = Math.Min(count, storedRemaining);
                    bitReader.ReadBytes(buffer, offset, length);
                    window.WriteBytes(buffer, offset, length);
                    storedRemaining -= length;
                    count -= length;
                    offset += length;
                }
            }
            else if (!blockDone)
            {
                if (codes == null)
                {
                    throw new InvalidDataException();
                }
                if (pendingLength > 0)
                {
                    // Finishes a copy left over from the previous call before decoding new
                    // symbols, so output order is kept.
                    CopyPending(buffer, ref offset, ref count);
                }
                while (count > 0)
                {
                    int symbol = DecodeSymbol(bitReader, codes.amvw);
                    blockDone = symbol == 256;
                    if (blockDone)
                    {
                        break;
                    }
                    if (symbol < 256)
                    {
                        buffer[offset++] = (byte)symbol;
                        window.WriteByte((byte)symbol);
                        count -= 1;
                    }
                    else if (symbol <= 285)
                    {
                        int length = ReadLength(bitReader, symbol);
                        int distance = ReadDistance(bitReader, codes.amvx);
                        // The distance must be at least 1, below the window size and within the
                        // bytes produced so far, so the copy reads only slots that have been
                        // written.
                        if (distance <= 0 || distance >= window.size || distance > window.totalWritten)
                        {
                            throw new InvalidDataException();
                        }
                        pendingDistance = distance;
                        pendingLength = length;
                        // The copy may stop early when count runs out; the rest stays in
                        // pendingLength for the next Read.
                        CopyPending(buffer, ref offset, ref count);
                    }
                }
            }
            blockEnd = bitReader.bitPosition;
            return offset - start;
        }
        /// <summary>
        /// Emits min(pendingLength, count) bytes of the parked back-reference. It fetches at most
        /// pendingDistance bytes of history once and repeats them, which reproduces overlapping
        /// copies: if "abc" was written last, distance 3 and length 7 give history "abc" and output
        /// "abcabca". Each repeat is also written to the window, so later references see it.
        /// </summary>
        private void CopyPending(byte[] buffer, ref int offset, ref int count)
        {
            int length = Math.Min(pendingLength, count);
            byte[] history = window.CopyFromHistory(pendingDistance, Math.Min(length, pendingDistance));
            count = count - length;
            pendingLength = pendingLength - length;
            while (length > history.Length)
            {
                Array.Copy(history, 0, buffer, offset, history.Length);
                offset = offset + history.Length;
                length -= history.Length;
                window.WriteBytes(history, 0, history.Length);
            }
            Array.Copy(history, 0, buffer, offset, length);
            offset = offset + length;
            window.WriteBytes(history, 0, length);
        }
        /// <summary>
        /// Discards up to count decoded bytes and returns false if the stream ended before that
        /// many were available.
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
        /// Reads and discards everything left, leaving the stream at its end.
        /// </summary>
        public void Drain()
        {
            byte[] buffer = new byte[1024];
            do
            {
            }
            while (Read(buffer, 0, 1024) > 0);
        }
        /// <summary>
        /// Walks the tree one bit per level, a 1 bit taking amvv and a 0 bit amvu, until it reaches
        /// a node with amvs set, and returns that node's amvt. Reaching null means the bits match
        /// no code, and InvalidDataException is thrown.
        /// </summary>
        private static int DecodeSymbol(BitReader reader, HuffmanNode node)
        {
            while (node != null && !node.amvs)
            {
                node = reader.ReadBits(1) > 0 ? node.amvv : node.amvu;
            }
            if (node == null)
            {
                throw new InvalidDataException();
            }
            return node.amvt;
        }
        /// <summary>
        /// Turns a length symbol into the base from DeflateTables.amvb plus that many extra raw
        /// bits read after the symbol.
        /// </summary>
        private static int ReadLength(BitReader reader, int symbol)
        {
            int baseLength;
            int extraBits;
            DeflateTables.amvb(symbol, out baseLength, out extraBits);
            if (extraBits > 0)
            {
                return baseLength + reader.ReadBits(extraBits);
            }
            return baseLength;
        }
        /// <summary>
        /// Decodes a distance code and adds its extra bits: amux gives the base for that code and
        /// amuy the count of extra bits.
        /// </summary>
        private static int ReadDistance(BitReader reader, HuffmanNode tree)
        {
            int code = DecodeSymbol(reader, tree);
            int distance = DeflateTables.amux[code];
            int extraBits = DeflateTables.amuy[code];
            if (extraBits <= 0)
            {
                return distance;
            }
            return distance + reader.ReadBits(extraBits);
        }
        /// <summary>
        /// Reads the header of a block with its own code trees: 5 bits give the literal count minus
        /// 257, 5 the distance count minus 1, and 4 the count of code-length lengths minus 4. Those
        /// 3-bit lengths arrive in the permuted order of DeflateTables.amuu, and entries not sent
        /// stay 0. The resulting tree decodes one combined list of lengths, which is split into
        /// literal and distance arrays held in GridPosition.Column.
        /// </summary>
        private void ReadDynamicCodes(BitReader reader, out GridPosition[] literalCodes, out GridPosition[] distanceCodes)
        {
            int literalCount = reader.ReadBits(5) + 257;
            int distanceCount = reader.ReadBits(5) + 1;
            int codeLengthCount = reader.ReadBits(4) + 4;
            int[] order = DeflateTables.amuu;
            int[] codeLengthLengths = new int[19];
            for (int i = 0; i < codeLengthCount; i++)
            {
                codeLengthLengths[order[i]] = reader.ReadBits(3);
            }
            HuffmanNode codeLengthTree = DeflateTables.aubs(DeflateTables.amvb(codeLengthLengths));
            // Literal and distance lengths are read as one run, so a repeat code may cross from
            // one table into the other.
            int[] lengths = ReadCodeLengths(reader, codeLengthTree, literalCount + distanceCount);
            literalCodes = new GridPosition[literalCount];
            for (int i = 0; i < literalCount; i++)
            {
                literalCodes[i].Column = lengths[i];
            }
            DeflateTables.amvb(literalCodes);
            distanceCodes = new GridPosition[distanceCount];
            for (int i = 0; i < distanceCount; i++)
            {
                distanceCodes[i].Column = lengths[i + literalCount];
            }
            DeflateTables.amvb(distanceCodes);
        }
        /// <summary>
        /// Expands run-length coded lengths into count entries. Symbols 0 to 15 are lengths; 16
        /// repeats the previous length 3 to 6 times, 17 writes 3 to 10 zeros and 18 writes 11 to
        /// 138 zeros, the zeros coming from the array's default. A run past count, or a 16 at the
        /// start, throws InvalidDataException.
        /// </summary>
        private static int[] ReadCodeLengths(BitReader reader, HuffmanNode tree, int count)
        {
            int[] lengths = new int[count];
            int index = 0;
            while (index < count)
            {
                int symbol = DecodeSymbol(reader, tree);
                if (symbol < 16)
                {
                    lengths[index] = symbol;
                }
                else if (symbol == 16)
                {
                    int repeat = reader.ReadBits(2) + 3;
                    if (index == 0 || index + repeat > count)
                    {
                        throw new InvalidDataException();
                    }
                    for (int i = 0; i < repeat; i++)
                    {
                        lengths[index + i] = lengths[index - 1];
                    }
                    // Advances by repeat minus one because index++ below adds the last step; at
                    // index 4 with repeat 5, entries 4 to 8 are set and index ends at 9.
                    index += repeat - 1;
                }
                else if (symbol == 17)
                {
                    int zeros = reader.ReadBits(3) + 3;
                    if (index + zeros > count)
                    {
                        throw new InvalidDataException();
                    }
                    index += zeros - 1;
                }
                else if (symbol == 18)
                {
                    int zeros = reader.ReadBits(7) + 11;
                    if (index + zeros > count)
                    {
                        throw new InvalidDataException();
                    }
                    index += zeros - 1;
                }
                index++;
            }
            return lengths;
        }
    }
    /// <summary>
    /// Serves bits least significant first from whole bytes of the stream. After every ReadBits
    /// fewer than 8 unread bits stay buffered, all from the current byte, so AlignToByte can drop
    /// them and ReadBytes can read straight from the stream.
    /// </summary>
    private sealed class BitReader
    {
        internal BitReader(Stream input)
        {
            stream = input;
        }
        private uint bitBuffer;
        private int consumedBits;
        private int availableBits;
        private Stream stream;
        internal long bitPosition;
        internal int ReadBits(int count)
        {
            // bitPosition counts bits handed out, not bytes fetched.
            bitPosition += count;
            int needed = count - (availableBits - consumedBits);
            while (needed > 0)
            {
                // ReadByte returns -1 at end of input, and the checked cast turns that into an
                // OverflowException instead of padding with zeros.
                bitBuffer |= checked((uint)stream.ReadByte()) << availableBits;
                availableBits += 8;
                needed -= 8;
            }
            // Example: with bitBuffer 0b10110110, consumedBits 1 and count 3, the shift leaves
            // 0b1011011 and the mask 0b111 yields 0b011, which is 3.
            int result = (int)(bitBuffer >> consumedBits) & ((1 << count) - 1);
            consumedBits += count;
            if (availableBits == consumedBits)
            {
                availableBits = consumedBits = 0;
                bitBuffer = 0;
                return result;
            }
            // Once at least 8 bits are used, all consumed bits are shifted out, so the uint holds
            // only unread bits plus what the next refill adds.
            if (consumedBits >= 8)
            {
                bitBuffer >>= consumedBits;
                availableBits -= consumedBits;
                consumedBits = 0;
            }
            return result;
        }
        /// <summary>
        /// Discards the rest of the current byte and advances bitPosition past those bits, so it
        /// still counts every bit passed.
        /// </summary>
        internal void AlignToByte()
        {
            if (availableBits != consumedBits)
            {
                bitPosition += availableBits - consumedBits;
            }
            availableBits = consumedBits = 0;
            bitBuffer = 0;
        }
        /// <summary>
        /// Reads raw bytes after alignment, bypassing the bit buffer; bitPosition grows by 8 for
        /// each byte actually read.
        /// </summary>
        internal void ReadBytes(byte[] buffer, int offset, int count)
        {
            int read = stream.Read(buffer, offset, count);
            bitPosition += read << 3;
        }
    }
    /// <summary>
    /// Circular buffer of the last size bytes written. position is the next slot to fill, and
    /// totalWritten counts every byte ever written, which ReadBlock checks distances against.
    /// </summary>
    private sealed class OutputWindow
    {
        private byte[] buffer;
        private int position;
        internal OutputWindow(int windowSize)
        {
            size = windowSize;
            buffer = new byte[windowSize];
        }
        internal int size;
        internal long totalWritten;
        internal void WriteByte(byte value)
        {
            buffer[position++] = value;
            if (position >= size)
            {
                position = 0;
            }
            totalWritten++;
        }
        /// <summary>
        /// Handles three cases: a write of at least size bytes keeps only its last size bytes, a
        /// write crossing the end is split in two, and anything else is one copy.
        /// </summary>
        internal void WriteBytes(byte[] data, int offset, int count)
        {
            totalWritten += count;
            if (count >= size)
            {
                Array.Copy(data, offset + count - size, buffer, 0, size);
                position = 0;
                return;
            }
            if (position + count > size)
            {
                int head = size - position;
                // Example with size 10, position 8 and count 5: 2 bytes go to slots 8 and 9, 3
                // bytes go to slots 0 to 2, and position becomes 3.
                int tail = position + count - size;
                Array.Copy(data, offset, buffer, position, head);
                Array.Copy(data, offset + head, buffer, 0, tail);
                position = tail;
                return;
            }
            Array.Copy(data, offset, buffer, position, count);
            position += count;
            if (position == size)
            {
                position = 0;
            }
        }
        /// <summary>
        /// Returns length bytes starting distance bytes before position; CopyPending keeps length
        /// at most distance. Example with size 10, position 2, distance 5 and length 4: wrapped is
        /// 3, so slots 7 to 9 are copied and then slot 0.
        /// </summary>
        internal byte[] CopyFromHistory(int distance, int length)
        {
            byte[] result = new byte[length];
            if (position >= distance)
            {
                Array.Copy(buffer, position - distance, result, 0, length);
                return result;
            }
            int wrapped = distance - position;
            if (wrapped >= length)
            {
                Array.Copy(buffer, size - wrapped, result, 0, length);
                return result;
            }
            Array.Copy(buffer, size - wrapped, result, 0, wrapped);
            Array.Copy(buffer, 0, result, wrapped, length - wrapped);
            return result;
        }
    }
}
