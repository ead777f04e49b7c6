/*
 * Compresses bytes written to a stream into blocks in the DEFLATE bit format. DeflateOutputStream
 * collects small writes in an 8192-byte buffer and hands each batch, or large writes in pieces of
 * at most 0x8000 bytes, to BlockEncoder. For each batch, BlockEncoder has Lz77Matcher turn the
 * bytes into literal and match symbols in a SymbolBuffer, using a SlidingWindow of earlier input
 * and a HashChain of earlier positions. It then compares the sizes of the stored, fixed and
 * dynamic forms and writes the cheapest through BitWriter. The matcher's window and chain carry
 * over between blocks, so matches can reach back into earlier writes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using App.Documents;

namespace App.Documents
{
    /// <summary>
    /// Holds only nested types; it has no members of its own.
    /// </summary>
    internal sealed class DeflateEncoder
    {
        /// <summary>
        /// Write-only stream: Read returns 0, seeking is not supported, and Length and Position
        /// report 0. Write feeds the compressor, and the final block is written only when the
        /// stream is disposed through IDisposable.
        /// </summary>
        public sealed class DeflateOutputStream : Stream, IDisposable
        {
            private Stream baseStream;
            /// <summary>
            /// When true, disposing leaves the base stream open.
            /// </summary>
            private bool leaveOpen;
            /// <summary>
            /// Cleared by Dispose; EnsureOpen throws InvalidOperationException once it is false.
            /// </summary>
            private bool isOpen;
            private BlockEncoder encoder;
            /// <summary>
            /// Holds writes smaller than 8192 bytes until 8192 bytes collect or Flush or Dispose
            /// runs; pendingCount is the number of bytes in use.
            /// </summary>
            private byte[] pending;
            private int pendingCount;
            public Stream BaseStream
            {
                get { return baseStream; }
            }
            /// <summary>
            /// Closes the base stream when disposed.
            /// </summary>
            public DeflateOutputStream(Stream stream)
                : this(stream, false)
            {
            }
            public DeflateOutputStream(Stream stream, bool leaveOpen)
            {
                baseStream = stream;
                this.leaveOpen = leaveOpen;
                isOpen = true;
                pending = new byte[8192];
                // The encoder writes to the same stream directly, bypassing this object.
                encoder = new BlockEncoder(stream);
            }
            public override bool CanSeek
            {
                get { return false; }
            }
            public override bool CanRead
            {
                get { return false; }
            }
            public override bool CanWrite
            {
                get { return true; }
            }
            public override long Length
            {
                get { return 0; }
            }
            public override long Position
            {
                get { return 0; }
                set { }
            }
            public override long Seek(long offset, SeekOrigin origin)
            {
                return 0;
            }
            public override void SetLength(long value)
            {
            }
            private void EnsureOpen()
            {
                if (!isOpen)
                {
                    throw new InvalidOperationException();
                }
            }
            public override int Read(byte[] buffer, int offset, int count)
            {
                return 0;
            }
            /// <summary>
            /// Small writes are buffered and large ones are compressed at once, so each block
            /// handed to the encoder is between 1 and 0x8000 bytes.
            /// </summary>
            public override void Write(byte[] buffer, int offset, int count)
            {
                EnsureOpen();
                // Emptying the buffer first keeps buffered bytes ahead of this write in the
                // output. It also means that when count is below 8192, pendingCount + count is at
                // most 8192, so the copy below always fits.
                if (pendingCount + count > 8192)
                {
                    FlushPending();
                }

                // Large writes skip the buffer and go out as blocks of at most 0x8000 bytes. For
                // example, count 70000 gives blocks of 32768, 32768 and 4464 bytes. Because of the
                // cap, Tokenize can always keep 0x8000 bytes of history and still fit the block in
                // its 0x10000-byte window.
                if (count >= 8192)
                {
                    int written;
                    for (written = 0; (count - written) > 0x8000; written += 0x8000)
                    {
                        encoder.WriteCompressedBlock(buffer, offset + written, 0x8000, false);
                    }

                    encoder.WriteCompressedBlock(buffer, offset + written, count - written, false);
                }
                else
                {
                    System.Array.Copy(buffer, offset, pending, pendingCount, count);
                    pendingCount += count;
                    // A buffer that is exactly full is compressed now rather than on the next
                    // call.
                    if (pendingCount == 8192)
                    {
                        FlushPending();
                    }
                }
            }
            private void FlushPending()
            {
                if (pendingCount > 0)
                {
                    encoder.WriteCompressedBlock(pending, 0, pendingCount, false);
                    pendingCount = 0;
                }
            }
            /// <summary>
            /// Compresses any buffered bytes, then writes a non-final empty stored block. Its
            /// header aligns to a byte boundary, and its zero length fills two whole bytes, so no
            /// bits stay held in BitWriter. The base stream can then be flushed with all output so
            /// far.
            /// </summary>
            public override void Flush()
            {
                EnsureOpen();
                if (pendingCount > 0)
                {
                    FlushPending();
                }
                encoder.WriteBlockHeader(true, false);
                BaseStream.Flush();
            }
            /// <summary>
            /// Buffered bytes become the final block. With nothing buffered, a final block holding
            /// only the end marker is written. Either path writes out the last partial byte.
            /// </summary>
            private void WriteFinalBlock()
            {
                if (pendingCount > 0)
                {
                    encoder.WriteCompressedBlock(pending, 0, pendingCount, true);
                }
                else
                {
                    encoder.WriteBlockHeader(false, true);
                }
            }
            /// <summary>
            /// Runs only through IDisposable, for example at the end of a using block. The isOpen
            /// check means later calls go straight to base.Close.
            /// </summary>
            void IDisposable.Dispose()
            {
                if (isOpen)
                {
                    WriteFinalBlock();
                    // With the buffer and encoder dropped, no further block can be written.
                    pending = null;
                    encoder = null;
                    if (!leaveOpen)
                    {
                        baseStream.Close();
                        baseStream = null;
                    }
                    isOpen = false;
                }
                base.Close();
            }
        }
        /// <summary>
        /// Writes DEFLATE blocks to the base stream through a single BitWriter, so a partial byte
        /// left by one non-final block is continued by the next. The matcher keeps its history
        /// across blocks until ResetMatcher replaces it.
        /// </summary>
        public sealed class BlockEncoder
        {
            private Stream baseStream;
            private BitWriter bitWriter;
            private Lz77Matcher matcher;
            /// <summary>
            /// The five static fields are shared by every BlockEncoder. A value of -1 means unset,
            /// and the matching property then returns its built-in default; a setter changes the
            /// value for all instances at once.
            /// </summary>
            private static int blockTypeBits;
            private static int storedLengthMask;
            private static int storedBlockType;
            private static int fixedBlockType;
            private static int dynamicBlockType;
            public Stream BaseStream
            {
                get { return baseStream; }
            }
            public static int BlockTypeBits
            {
                get
                {
                    if (blockTypeBits == -1)
                    {
                        return 4;
                    }
                    return blockTypeBits;
                }
                set { blockTypeBits = value; }
            }
            public static int StoredLengthMask
            {
                get
                {
                    if (storedLengthMask == -1)
                    {
                        return 4883;
                    }
                    return storedLengthMask;
                }
                set { storedLengthMask = value; }
            }
            public static int StoredBlockType
            {
                get
                {
                    if (storedBlockType == -1)
                    {
                        return 5;
                    }
                    return storedBlockType;
                }
                set { storedBlockType = value; }
            }
            public static int FixedBlockType
            {
                get
                {
                    if (fixedBlockType == -1)
                    {
                        return 10;
                    }
                    return fixedBlockType;
                }
                set { fixedBlockType = value; }
            }
            public static int DynamicBlockType
            {
                get
                {
                    if (dynamicBlockType == -1)
                    {
                        return 13;
                    }
                    return dynamicBlockType;
                }
                set { dynamicBlockType = value; }
            }
            static BlockEncoder()
            {
                blockTypeBits = -1;
                storedLengthMask = -1;
                storedBlockType = -1;
                fixedBlockType = -1;
                dynamicBlockType = -1;
            }
            public BlockEncoder(Stream stream)
            {
                baseStream = stream;
                bitWriter = new BitWriter(stream);
                matcher = new Lz77Matcher();
            }
            /// <summary>
            /// Walks the layout that SymbolBuffer writes. A value up to 0x100 (a literal byte or
            /// the end marker) takes one slot. A larger value starts a four-slot match whose third
            /// slot is the distance code, and each match uses two ExtraBits entries. literalCounts
            /// has 0x11e (286) slots and distanceCounts has 30; extraBitCount totals the extra bits
            /// all matches add.
            /// </summary>
            internal void CountSymbols(SymbolBuffer symbols, out int[] literalCounts, out int[] distanceCounts, out int extraBitCount)
            {
                literalCounts = new int[0x11e];
                distanceCounts = new int[30];
                extraBitCount = 0;
                int symbolIndex = 0;
                int extraIndex = 0;
                while (symbolIndex < symbols.Symbols.abf)
                {
                    ushort symbol = (ushort)symbols.Symbols[symbolIndex];
                    if (symbol <= 0x100)
                    {
                        literalCounts[symbol]++;
                        symbolIndex++;
                    }
                    else
                    {
                        literalCounts[symbol]++;
                        distanceCounts[(ushort)symbols.Symbols[symbolIndex + 2]]++;
                        symbolIndex += 4;
                        extraBitCount += symbols.ExtraBits[extraIndex] + symbols.ExtraBits[extraIndex + 1];
                        extraIndex += 2;
                    }
                }
            }
            /// <summary>
            /// Writes a block that holds no data. With emptyStored it is a stored block whose
            /// 16-bit length is 0, written after a byte-aligning flush. Otherwise it is a fixed
            /// block holding only entry 0x100 of the table WriteCompressedBlock uses for fixed
            /// blocks, which is the end marker AddEndOfBlock appends. Only a final block writes out
            /// its trailing partial byte.
            /// </summary>
            public void WriteBlockHeader(bool emptyStored, bool isFinal)
            {
                bitWriter.WriteBit(isFinal);
                if (emptyStored)
                {
                    bitWriter.WriteBits(StoredBlockType, BlockTypeBits);
                    bitWriter.FlushBits();
                    bitWriter.WriteBits(0, 0x10);
                }
                else
                {
                    bitWriter.WriteBits(FixedBlockType, BlockTypeBits);
                    HuffmanCode endCode = ay.sq[0x100];
                    bitWriter.WriteReversedBits(endCode.Code, endCode.BitLength);
                }
                if (isFinal)
                {
                    bitWriter.FlushBits();
                }
            }
            /// <summary>
            /// Writes count bytes verbatim after a stored-block header. The header is flushed to a
            /// byte boundary before the 16-bit length, so the raw bytes, which bypass BitWriter,
            /// start on a whole byte.
            /// </summary>
            public void WriteStoredBlock(byte[] data, int offset, int count, bool isFinal)
            {
                bitWriter.WriteBit(isFinal);
                bitWriter.WriteBits(StoredBlockType, BlockTypeBits);
                bitWriter.FlushBits();
                int maskedLength = count ^ StoredLengthMask;
                bitWriter.WriteBits((ushort)maskedLength, 0x10);
                WriteRaw(data, offset, count);
            }
            /// <summary>
            /// Tokenizes the bytes, appends the end marker, counts the symbols, then compares three
            /// bit-size estimates and writes the block in the cheapest form. Tokenizing happens
            /// even when the stored form wins, so the matcher's history also covers stored data.
            /// </summary>
            public void WriteCompressedBlock(byte[] data, int offset, int count, bool isFinal)
            {
                SymbolBuffer block = matcher.Tokenize(data, offset, count);
                block.AddEndOfBlock();
                int[] literalCounts;
                int[] distanceCounts;
                int extraBitCount;
                CountSymbols(block, out literalCounts, out distanceCounts, out extraBitCount);
                int[] literalLengths = ay.acp(literalCounts);
                int[] distanceLengths = ay.acp(distanceCounts);
                // Traced: with BitPadding 0 and count 100, storedBits = 104 * 8 + 5 = 837. With
                // BitPadding 5, it is 832 + 2 = 834.
                int storedBits = (4 + count) * 8;
                if (bitWriter.BitPadding < 3)
                {
                    storedBits += 5 + bitWriter.BitPadding;
                }
                else
                {
                    storedBits += bitWriter.BitPadding - 3;
                }
                int dynamicBits = (ay.sy(literalLengths, literalCounts) + ay.sy(distanceLengths, distanceCounts)) + extraBitCount;
                int fixedBits = ay.sz(literalLengths, distanceLengths) + extraBitCount;
                // useFixed is cleared only when the dynamic form beats both other forms even after
                // its header cost is added. The header estimate is computed only when dynamic is
                // already cheaper on symbols alone.
                bool useFixed = true;
                if ((fixedBits > dynamicBits) && (storedBits > dynamicBits))
                {
                    int dynamicTotal = dynamicBits + EstimateDynamicHeaderBits(literalLengths, distanceLengths);
                    useFixed = (fixedBits <= dynamicTotal) || (storedBits <= dynamicTotal);
                }
                // The resulting order is dynamic if useFixed was cleared, else stored if
                // storedBits < fixedBits, else fixed. Example: fixed 900, dynamic 700, stored 837
                // and a 150-bit header give a dynamic total of 850, which is not below 837. So
                // useFixed stays true, and because 837 < 900 the block is stored.
                bool useStored = storedBits < fixedBits;
                bitWriter.WriteBit(isFinal);
                if (useStored && useFixed)
                {
                    bitWriter.WriteBits(StoredBlockType, BlockTypeBits);
                    // Byte-aligns so that the 16-bit length, and after it the raw bytes written
                    // straight to the stream, start on whole bytes.
                    bitWriter.FlushBits();
                    int maskedLength = count ^ StoredLengthMask;
                    bitWriter.WriteBits(maskedLength, 0x10);
                    // Ensures no bit is still held before WriteRaw writes past BitWriter.
                    bitWriter.FlushBits();
                    WriteRaw(data, offset, count);
                }
                else
                {
                    HuffmanCode[] literalCodes;
                    HuffmanCode[] distanceCodes;
                    if (useFixed)
                    {
                        bitWriter.WriteBits(FixedBlockType, BlockTypeBits);
                        literalCodes = ay.sq;
                        distanceCodes = ay.sr;
                    }
                    else
                    {
                        bitWriter.WriteBits(DynamicBlockType, BlockTypeBits);
                        // The dynamic header goes before the symbols, and the symbol codes are
                        // built from the same length arrays the header describes.
                        WriteDynamicHeader(literalLengths, distanceLengths);
                        literalCodes = ay.ta(literalLengths);
                        distanceCodes = ay.ta(distanceLengths);
                    }
                    WriteSymbols(block, literalCodes, distanceCodes);
                }
                // Only the final block pads out its last byte. Earlier blocks leave their partial
                // bits in BitWriter for the next block to continue.
                if (isFinal)
                {
                    bitWriter.FlushBits();
                }
            }
            /// <summary>
            /// A fresh matcher has an empty window and chain, so later blocks cannot refer back to
            /// data given before this call.
            /// </summary>
            public void ResetMatcher()
            {
                matcher = new Lz77Matcher();
            }
            /// <summary>
            /// Follows the same walk as CountSymbols. For a match it writes the length code, its
            /// extra bits, the distance code and its extra bits, advancing two slots and one
            /// ExtraBits entry per part. Codes go through WriteReversedBits, so they come out most
            /// significant bit first; extra values go through WriteBits, least significant bit
            /// first.
            /// </summary>
            private void WriteSymbols(SymbolBuffer symbols, HuffmanCode[] literalCodes, HuffmanCode[] distanceCodes)
            {
                int symbolIndex = 0;
                int extraIndex = 0;
                while (symbolIndex < symbols.Symbols.abf)
                {
                    int symbol = (ushort)symbols.Symbols[symbolIndex];
                    if (symbol <= 0x100)
                    {
                        HuffmanCode literalCode = literalCodes[symbol];
                        bitWriter.WriteReversedBits(literalCode.Code, literalCode.BitLength);
                        symbolIndex++;
                    }
                    else
                    {
                        HuffmanCode code = literalCodes[symbol];
                        bitWriter.WriteReversedBits(code.Code, code.BitLength);
                        // An extra-bit count of 0 writes nothing for that part.
                        if (symbols.ExtraBits[extraIndex] > 0)
                        {
                            bitWriter.WriteBits((ushort)symbols.Symbols[symbolIndex + 1], symbols.ExtraBits[extraIndex]);
                        }
                        symbolIndex += 2;
                        extraIndex++;
                        code = distanceCodes[(ushort)symbols.Symbols[symbolIndex]];
                        bitWriter.WriteReversedBits(code.Code, code.BitLength);
                        if (symbols.ExtraBits[extraIndex] > 0)
                        {
                            bitWriter.WriteBits((ushort)symbols.Symbols[symbolIndex + 1], symbols.ExtraBits[extraIndex]);
                        }
                        symbolIndex += 2;
                        extraIndex++;
                    }
                }
            }
            /// <summary>
            /// Writes past BitWriter; every caller flushes it to a byte boundary first so the bytes
            /// do not land inside a held partial byte.
            /// </summary>
            private void WriteRaw(byte[] data, int offset, int count)
            {
                BaseStream.Write(data, offset, count);
            }
            /// <summary>
            /// Writes the dynamic-block header: the three count fields, a 3-bit length for each
            /// code-length symbol in codeLengthOrder, then the combined literal and distance
            /// lengths encoded with those code-length codes.
            /// </summary>
            private void WriteDynamicHeader(int[] literalLengths, int[] distanceLengths)
            {
                int[] codeLengths = new int[0x13];
                int literalCount = 0x11e;
                // Trailing zero lengths are trimmed, keeping at least 257 literal entries and 1
                // distance entry so the header fields never go negative. For example, if the last
                // nonzero literal length is at index 259, literalCount is 260 and the 5-bit field
                // holds 3.
                while ((literalCount > 0x101) && (literalLengths[literalCount - 1] == 0))
                {
                    literalCount--;
                }
                int distanceCount = 30;
                while ((distanceCount > 1) && (distanceLengths[distanceCount - 1] == 0))
                {
                    distanceCount--;
                }
                int[] allLengths = new int[literalCount + distanceCount];
                System.Array.Copy(literalLengths, 0, allLengths, 0, literalCount);
                System.Array.Copy(distanceLengths, 0, allLengths, literalCount, distanceCount);
                // Both length lists are passed as one array, literals first, in the order the
                // header lists them.
                int[] encodedLengths = ay.ta(allLengths, 0, allLengths.Length);
                int position = 0;
                // In the encoded sequence, a symbol of 16 or more is followed by an argument. The
                // argument is stepped over here so that only the 19 code-length symbols are
                // counted.
                while (position < encodedLengths.Length)
                {
                    int index = encodedLengths[position];
                    codeLengths[index]++;
                    if (index >= 0x10)
                    {
                        position++;
                    }
                    position++;
                }
                int[] codeLengthLengths = ay.ta(codeLengths, 7);
                int[] codeLengthOrder = ay.st;
                int codeLengthCount = 0x13;
                // Code-length lengths are sent in codeLengthOrder's order, so trailing zeros are
                // trimmed in that order, down to at least 4 entries.
                while ((codeLengthCount > 4) && (codeLengthLengths[codeLengthOrder[codeLengthCount - 1]] == 0))
                {
                    codeLengthCount--;
                }
                // Each header field stores a count minus its minimum (257, 1 and 4), in 5, 5 and 4
                // bits.
                int literalHeader = literalCount - 0x101;
                int distanceHeader = distanceCount - 1;
                int codeLengthHeader = codeLengthCount - 4;
                HuffmanCode[] codeLengthCodes = ay.ta(codeLengthLengths);
                bitWriter.WriteBits(literalHeader, 5);
                bitWriter.WriteBits(distanceHeader, 5);
                bitWriter.WriteBits(codeLengthHeader, 4);
                for (int i = 0; i < codeLengthCount; i++)
                {
                    bitWriter.WriteBits(codeLengthLengths[codeLengthOrder[i]], 3);
                }
                // Each symbol goes out as its code-length code. A symbol of 16 or more also writes
                // the following argument, using ay.td(symbol) as the bit count.
                for (int j = 0; j < encodedLengths.Length; j++)
                {
                    int lengthSymbol = encodedLengths[j];
                    HuffmanCode code = codeLengthCodes[lengthSymbol];
                    bitWriter.WriteReversedBits(code.Code, code.BitLength);
                    if (lengthSymbol >= 0x10)
                    {
                        j++;
                        bitWriter.WriteBits(encodedLengths[j], ay.td(lengthSymbol));
                    }
                }
            }
            /// <summary>
            /// Predicts the header size in bits for WriteCompressedBlock's choice. Unlike
            /// WriteDynamicHeader, it encodes the literal and distance lengths as two separate
            /// sequences. It then adds up the code-length symbols and the argument bits of symbols
            /// 16 and up.
            /// </summary>
            private int EstimateDynamicHeaderBits(int[] literalLengths, int[] distanceLengths)
            {
                int[] codeLengths = new int[0x13];
                int extraBits = 0;
                int literalCount = 0x11e;
                while ((literalCount > 0x101) && (literalLengths[literalCount - 1] == 0))
                {
                    literalCount--;
                }
                int[] encodedLiterals = ay.ta(literalLengths, 0, literalCount);
                for (int i = 0; i < encodedLiterals.Length; i++)
                {
                    codeLengths[encodedLiterals[i]]++;
                    if (encodedLiterals[i] >= 0x10)
                    {
                        extraBits += ay.td(encodedLiterals[i]);
                        i++;
                    }
                }
                int distanceCount = 30;
                while ((distanceCount > 1) && (distanceLengths[distanceCount - 1] == 0))
                {
                    distanceCount--;
                }
                int[] encodedDistances = ay.ta(distanceLengths, 0, distanceCount);
                for (int j = 0; j < encodedDistances.Length; j++)
                {
                    codeLengths[encodedDistances[j]]++;
                    if (encodedDistances[j] >= 0x10)
                    {
                        extraBits += ay.td(encodedDistances[j]);
                        j++;
                    }
                }
                int[] codeLengthLengths = ay.acp(codeLengths);
                int codeBits = ay.sy(codeLengths, codeLengthLengths);
                int[] codeLengthOrder = ay.st;
                int codeLengthCount = 0x13;
                while ((codeLengthCount > 4) && (codeLengthLengths[codeLengthOrder[codeLengthCount - 1]] == 0))
                {
                    codeLengthCount--;
                }
                int codeLengthHeader = codeLengthCount - 4;
                // The sum is 14 bits for the count fields (5 + 5 + 4), 3 bits per code-length
                // entry, and the symbol and argument bits. With all 19 entries, the fixed part is
                // 14 + 57 = 71 bits.
                return (((14 + ((codeLengthHeader + 4) * 3)) + codeBits) + extraBits);
            }
        }
        /// <summary>
        /// Match-search tuning. MaxChainLength caps the candidates tried per search, reaching
        /// GoodLength quarters that cap, reaching NiceLength ends the search, and matches shorter
        /// than MaxLazy prompt a look at the next position.
        /// </summary>
        private sealed class DeflateSettings
        {
            public static readonly DeflateSettings Default;
            public int GoodLength;
            public int MaxLazy;
            public int NiceLength;
            public int MaxChainLength;
            static DeflateSettings()
            {
                DeflateSettings level = new DeflateSettings();
                level.GoodLength = 8;
                level.MaxLazy = 0x20;
                level.NiceLength = 0x80;
                level.MaxChainLength = 0x100;
                Default = level;
            }
        }
        /// <summary>
        /// Turns each block into literals and back-references, keeping recent input in a
        /// 0x10000-byte window so matches can point into earlier blocks. hashedPosition is the
        /// first window offset not yet inserted into the chain. Every window byte must pass through
        /// exactly one Insert or Skip so that chain distances match window offsets.
        /// </summary>
        private sealed class Lz77Matcher
        {
            private SlidingWindow window;
            private HashChain hashChain;
            private DeflateSettings settings;
            private int hashedPosition;
            internal DeflateSettings Settings
            {
                get { return settings; }
            }
            internal Lz77Matcher()
                : this(DeflateSettings.Default)
            {
            }
            internal Lz77Matcher(DeflateSettings settings)
            {
                this.settings = settings;
                window = new SlidingWindow(0x10000);
                hashChain = new HashChain(0x8000);
                hashedPosition = 0;
            }
            public SymbolBuffer Tokenize(byte[] data, int offset, int count)
            {
                int discard;
                // Before the window would overflow, all but its last 0x8000 bytes are dropped.
                // Callers here pass at most 0x8000 bytes, so End exceeds 0x8000 and discard is
                // positive. Example: End 60000 and count 10000 give 70000 > 65536, so 27232 bytes
                // are discarded and 32768 are kept.
                if ((window.End + count) > window.Capacity)
                {
                    discard = window.End - 0x8000;
                    window.Discard(discard);
                    // Window offsets drop by discard. Bytes that were dropped before being hashed
                    // are skipped in the chain so its counter stays in step.
                    if (hashedPosition >= discard)
                    {
                        hashedPosition -= discard;
                    }
                    else
                    {
                        hashChain.Skip(discard - hashedPosition);
                        hashedPosition = 0;
                    }
                }
                int start = window.End;
                window.Append(data, offset, count);
                // Hashes bytes the previous call left unhashed, such as its last bytes, now that
                // the bytes after them are present.
                if (hashedPosition < start)
                {
                    hashChain.InsertRange(window.Buffer, hashedPosition, start - hashedPosition);
                }
                // A NiceLength of 0 or less turns matching off and emits only literals.
                if (Settings.NiceLength > 0)
                {
                    return TokenizeWithMatches(hashChain, window.Buffer, start, count, out hashedPosition);
                }
                return TokenizeLiterals(window.Buffer, start, count);
            }
            private SymbolBuffer TokenizeLiterals(byte[] data, int start, int count)
            {
                SymbolBuffer block = new SymbolBuffer();
                for (int i = 0; i < count; i++)
                {
                    block.AddLiteral(data[i]);
                }
                return block;
            }
            /// <summary>
            /// Greedy matching with a one-step lazy check. Positions from count - 2 on are not
            /// looked up, because Hash reads three bytes; they are emitted as literals without
            /// being inserted. nextPosition tells Tokenize where hashing has to resume.
            /// </summary>
            private SymbolBuffer TokenizeWithMatches(HashChain chain, byte[] data, int start, int count, out int nextPosition)
            {
                SymbolBuffer block = new SymbolBuffer();
                object pendingMatch = null;
                int index = 0;
                while (index < (count - 2))
                {
                    HashChain.HashCandidate candidate = chain.FindCandidate(data, start + index);
                    if (candidate != null)
                    {
                        object matchObj;
                        if (pendingMatch != null)
                        {
                            matchObj = pendingMatch;
                            pendingMatch = null;
                        }
                        else
                        {
                            // A minimum of 3 matches the acceptance test below, which needs at
                            // least 3 bytes.
                            matchObj = FindLongestMatch(data, start, count, index, candidate, 3);
                        }
                        Match match = (Match)matchObj;
                        bool accept = match.Length2 >= 3;
                        if (accept && (index < (count - 3)))
                        {
                            // Lazy step: look one byte ahead for a match at least one byte longer.
                            // If one is found, the current byte becomes a literal and that match
                            // is reused on the next pass through pendingMatch. For example, a
                            // 4-byte match here and a 6-byte one at the next byte give a literal,
                            // then the 6-byte match.
                            if (match.Length2 < settings.MaxLazy)
                            {
                                HashChain.HashCandidate next = chain.FindCandidate(data, start + index + 1);
                                if (next != null)
                                {
                                    Match nextMatch = FindLongestMatch(data, start, count, index + 1, next, match.Length2 + 1);
                                    if (nextMatch.Length2 > match.Length2)
                                    {
                                        pendingMatch = nextMatch;
                                        accept = false;
                                    }
                                }
                            }
                        }
                        if (accept)
                        {
                            // match.Distance is the start of the earlier copy relative to start,
                            // so index minus it is the backward distance.
                            block.AddMatch(index - match.Distance, match.Length2);
                            // Only the match start is hashed; Skip accounts for the other covered
                            // positions, keeping the chain counter aligned with index.
                            chain.Insert(data, start + index);
                            index += match.Length2;
                            chain.Skip(match.Length2 - 1);
                        }
                        else
                        {
                            block.AddLiteral(data[start + index]);
                            chain.Insert(data, start + index);
                            index++;
                        }

                    }
                    else
                    {
                        block.AddLiteral(data[start + index]);
                        chain.Insert(data, start + index);
                        index++;
                    }
                }

                nextPosition = start + index;
                while (index < count)
                {
                    block.AddLiteral(data[start + index]);
                    index++;
                }

                return block;
            }
            /// <summary>
            /// Walks the candidates from nearest to farthest and returns the longest match, or
            /// length 0 and Distance -1 if none matched. Each candidate is first tested at
            /// checkIndex, the byte a match needs to reach the target length, so a candidate that
            /// cannot win costs one comparison.
            /// </summary>
            private Match FindLongestMatch(byte[] data, int start, int count, int position, HashChain.HashCandidate candidate, int minLength)
            {
                int chainLimit = settings.MaxChainLength;
                int bestLength = 0;
                int bestPosition = -1;
                int steps = 0;
                int checkIndex = minLength - 1;
                int current = start + position;
                while (candidate.Advance())
                {
                    int length = 0;
                    int candidatePosition = position - candidate.Distance;
                    // There is no room before the block end for a longer match, so the search
                    // stops.
                    if ((position + checkIndex) >= count)
                    {
                        break;
                    }
                    int candidateStart = start + candidatePosition;
                    if (data[candidateStart + checkIndex] == data[current + checkIndex])
                    {
                        // Matches are capped at 0x102 (258) bytes and never run past the end of
                        // the block.
                        while (length < 0x102)
                        {
                            if ((position + length) >= count)
                            {
                                break;
                            }
                            if (data[candidateStart + length] != data[current + length])
                            {
                                break;
                            }
                            length++;
                        }
                        // With >=, a later (farther) candidate of equal length replaces the
                        // current best.
                        if (length >= bestLength)
                        {
                            bestLength = length;
                            checkIndex = length;
                            bestPosition = candidatePosition;
                            if (bestLength >= settings.NiceLength)
                            {
                                break;
                            }
                        }
                        // While a match of GoodLength or more is held, each candidate that passes
                        // the first test divides the remaining budget by 4, for example 256, then
                        // 64, then 16.
                        if (bestLength >= settings.GoodLength)
                        {
                            chainLimit /= 4;
                        }
                    }
                    // steps counts every candidate, whether or not it matched.
                    if (++steps >= chainLimit)
                    {
                        break;
                    }
                }

                return new Match() { Length2 = bestLength, Distance = bestPosition };
            }
            /// <summary>
            /// Distance is the candidate's start relative to the block start (or -1), and Length2
            /// is the match length.
            /// </summary>
            internal struct Match
            {
                public int Distance;
                public int Length2;
            }
        }
        /// <summary>
        /// Links positions with equal three-byte hashes backwards. position counts inserted and
        /// skipped bytes. heads holds, per hash, the counter value of the last insert, or 0xffff
        /// when empty. chain is indexed by counter % windowSize and holds the gap back to the
        /// previous insert with the same hash, with 0 ending the list.
        /// </summary>
        private sealed class HashChain
        {
            private int windowSize;
            private ushort[] chain;
            private int[] heads;
            private int position;
            internal HashChain(int size)
            {
                windowSize = size;
                chain = new ushort[windowSize];
                heads = new int[0x100];
                for (int i = 0; i < 0x100; i++)
                {
                    heads[i] = 0xffff;
                }
            }
            internal HashCandidate FindCandidate(byte[] data, int offset)
            {
                int index = Hash(data, offset);
                // Returns null when the hash was never inserted or its latest insert is more than
                // windowSize back. The distance is measured from the current, not yet inserted,
                // position.
                if ((heads[index] == 0xffff) || ((position - heads[index]) > windowSize))
                {
                    return null;
                }
                return new HashCandidate(this, position - heads[index]);
            }
            internal void Insert(byte[] data, int offset)
            {
                int index = Hash(data, offset);
                int slot = position % windowSize;
                // A gap of windowSize or more cannot be followed, so the link is cut with 0.
                if ((heads[index] == 0xffff) || ((position - heads[index]) >= windowSize))
                {
                    chain[slot] = 0;
                }
                else
                {
                    chain[slot] = (ushort)(position - heads[index]);
                }
                heads[index] = position;
                // At 0x1000000, the counter and all heads are lowered by a multiple of windowSize,
                // which leaves every counter % windowSize slot unchanged. With windowSize 32768,
                // position 16777216 gives shift 16744448 and a new position of 32768. Heads older
                // than the shift become 0.
                if (++position >= 0x1000000)
                {
                    int shift = position - windowSize;
                    shift -= shift % windowSize;
                    for (int i = 0; i < heads.Length; i++)
                    {
                        if (heads[i] >= shift)
                        {
                            heads[i] -= shift;
                        }
                        else
                        {
                            heads[i] = 0;
                        }
                    }
                    position -= shift;
                }
            }
            internal void InsertRange(byte[] data, int offset, int count)
            {
                for (int i = 0; i < count; i++)
                {
                    Insert(data, offset + i);
                }
            }
            /// <summary>
            /// Advances the counter without recording anything, for bytes covered by a match or
            /// discarded before being hashed.
            /// </summary>
            internal void Skip(int count)
            {
                position += count;
            }
            /// <summary>
            /// Adds the three bytes and truncates the sum to a byte, giving one of the 256 head
            /// slots; for example, 200, 100 and 1 give 45. offset + 2 must lie inside data.
            /// </summary>
            private static int Hash(byte[] data, int offset)
            {
                return (byte)((data[offset] + data[offset + 1]) + data[offset + 2]);
            }
            /// <summary>
            /// Iterates over earlier positions with the same hash. The first Advance returns true
            /// for the initial distance, and each later call adds the next gap from chain.
            /// Iteration ends for good at a zero gap or at a distance beyond windowSize.
            /// </summary>
            internal sealed class HashCandidate
            {
                private HashChain owner;
                private int distance;
                private int state;
                internal int Distance
                {
                    get { return distance; }
                }
                internal HashCandidate(HashChain owner, int distance)
                {
                    this.owner = owner;
                    this.distance = distance;
                }
                internal bool Advance()
                {
                    if (state == 0)
                    {
                        state = 1;
                        return true;
                    }
                    if (state != 1)
                    {
                        return false;
                    }
                    // (position - distance) % windowSize is the slot Insert wrote when the current
                    // candidate was added.
                    ushort step = owner.chain[(owner.position - distance) % owner.windowSize];
                    if (step != 0)
                    {
                        distance += step;
                        if (distance <= owner.windowSize)
                        {
                            return true;
                        }
                    }
                    state = 2;
                    return false;
                }
            }
        }
        /// <summary>
        /// Fixed-capacity buffer of recent input. Append does not check capacity, so Tokenize
        /// discards first. Discard moves the kept bytes to the front, shifting every offset into
        /// Buffer down by count.
        /// </summary>
        private sealed class SlidingWindow
        {
            private int capacity;
            private byte[] buffer;
            private int end;
            public byte[] Buffer
            {
                get { return buffer; }
            }
            public int Capacity
            {
                get { return capacity; }
            }
            public int End
            {
                get { return end; }
            }
            public SlidingWindow(int size)
            {
                capacity = size;
                buffer = new byte[size];
                end = 0;
            }
            public void Append(byte[] data, int offset, int count)
            {
                System.Array.Copy(data, offset, buffer, end, count);
                end += count;
            }
            public void Discard(int count)
            {
                System.Array.Copy(buffer, count, buffer, 0, End - count);
                end -= count;
            }
        }
        /// <summary>
        /// Flat symbol stream read by CountSymbols and WriteSymbols. A literal or the end marker
        /// 0x100 takes one Symbols slot. A match takes four slots (length code, length extra value,
        /// distance code, distance extra value) and two ExtraBits entries, the bit count for each
        /// extra value. InputLength counts the input bytes covered, so the end marker adds nothing
        /// to it.
        /// </summary>
        public sealed class SymbolBuffer
        {
            internal int InputLength;
            internal bb Symbols = new bb();
            internal bb ExtraBits = new bb();
            public SymbolBuffer()
            {
            }
            public void AddLiteral(byte value)
            {
                Symbols.to(value);
                InputLength++;
            }
            /// <summary>
            /// Both readers assume this exact order of four slots and two ExtraBits entries.
            /// </summary>
            public void AddMatch(int distance, int length)
            {
                int lengthCode;
                int lengthExtra;
                int lengthExtraBits;
                ay.tb(length, out lengthCode, out lengthExtra, out lengthExtraBits);
                int distanceCode;
                int distanceExtra;
                int distanceExtraBits;
                ay.tc(distance, out distanceCode, out distanceExtra, out distanceExtraBits);
                Symbols.to((ushort)lengthCode);
                Symbols.to((ushort)lengthExtra);
                ExtraBits.to((byte)lengthExtraBits);
                Symbols.to((ushort)distanceCode);
                Symbols.to((ushort)distanceExtra);
                ExtraBits.to((byte)distanceExtraBits);
                InputLength += length;
            }
            internal void AddEndOfBlock()
            {
                Symbols.to(0x100);
            }
        }
        /// <summary>
        /// Packs bits into bytes least significant bit first. bitBuffer holds bitCount bits, fewer
        /// than 8 after every call, that do not yet fill a byte.
        /// </summary>
        private sealed class BitWriter
        {
            private uint bitBuffer;
            private int bitCount;
            private Stream stream;
            internal Stream BaseStream
            {
                get { return stream; }
            }
            /// <summary>
            /// Bits still needed to reach a byte boundary: bitCount 0 gives 0, and bitCount 3 gives
            /// 5.
            /// </summary>
            internal int BitPadding
            {
                get { return (0x20 - bitCount) % 8; }
            }
            internal BitWriter(Stream stream)
            {
                this.stream = stream;
            }
            internal void WriteBit(bool value)
            {
                WriteBits(value ? 1 : 0, 1);
            }
            internal void WriteBits(int value, int count)
            {
                // value is shifted above the pending bits and whole bytes are written from the
                // bottom. value is not masked, so it has to fit in count bits, and a negative
                // value makes the checked cast throw OverflowException. Example: pending 0b101 (3
                // bits) plus 0b11111 in 5 bits gives 0b11111101, which is written as one byte,
                // leaving nothing pending.
                uint bits = bitBuffer | (checked((uint)value) << bitCount);
                int total = bitCount + count;
                while (total >= 8)
                {
                    BaseStream.WriteByte((byte)bits);
                    bits = bits >> 8;
                    total -= 8;
                }
                bitBuffer = bits;
                bitCount = total;
            }
            /// <summary>
            /// Reverses the low count bits before writing; for example, value 6 (110) with count 3
            /// becomes 3 (011).
            /// </summary>
            internal void WriteReversedBits(int value, int count)
            {
                int reversed = 0;
                for (int i = count - 1; i >= 0; i--)
                {
                    reversed = reversed << 1;
                    reversed |= value & 1;
                    value = value >> 1;
                }

                WriteBits(reversed, count);
            }
            /// <summary>
            /// Writes the held partial byte and resets, leaving the writer byte-aligned; it does
            /// nothing when already aligned.
            /// </summary>
            internal void FlushBits()
            {
                if (bitCount > 0)
                {
                    BaseStream.WriteByte((byte)bitBuffer);
                    bitBuffer = 0;
                    bitCount = 0;
                }
            }
        }
    }
}
