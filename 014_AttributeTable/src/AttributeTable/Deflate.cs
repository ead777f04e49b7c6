/*
 * Compresses bytes written to a stream into DEFLATE blocks. DeflateWriteStream gathers writes in
 * an 8192-byte buffer and hands chunks of at most 32768 bytes to DeflateBlockWriter.
 * DeflateBlockWriter runs LzEncoder to turn each chunk into a SymbolBlock of literals, matches and
 * an end marker, compares bit counts to choose stored, fixed-code or dynamic-code output, and
 * emits it through BitWriter. LzEncoder keeps recent bytes in a SlidingWindow and indexes
 * three-byte sequences in a MatchHashTable, so matches can reach back across chunk boundaries.
 * Flush and disposal end the output on a whole byte.
 */
using System;

namespace AttributeTable
{
    /// <summary>
    /// Groups the stream, block writer, encoder and bit-packing types; an instance of the outer
    /// class holds no state.
    /// </summary>
    internal sealed class Deflate
    {
        public Deflate ( )
        {
        }
        /// <summary>
        /// Write-only stream that reaches the base stream only as compressed blocks. The final
        /// block is written only by the explicit IDisposable.Dispose, which a using statement
        /// calls; Stream.Close, or Dispose() called on a variable of this class type, runs the base
        /// Stream methods instead.
        /// </summary>
        public sealed class DeflateWriteStream : System.IO.Stream, System.IDisposable
        {
            public System.IO.Stream BaseStream
            {
                get
                {
                    return baseStream;
                }
            }
            /// <summary>
            /// Without leaveOpen, disposal also closes the base stream.
            /// </summary>
            public DeflateWriteStream ( System.IO.Stream stream ) : this( stream, false )
            {
            }
            public DeflateWriteStream ( System.IO.Stream stream, bool leaveOpen )
            {
                baseStream = stream;
                this.leaveOpen = leaveOpen;
                isOpen = true;
                pending = new byte[8192];
                // The block writer writes to the same base stream, so anything written to that
                // stream directly lands between compressed blocks.
                blockWriter = new Deflate.DeflateBlockWriter( stream );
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
            /// <summary>
            /// Length, Position, Seek and Read all return 0, and SetLength and the Position setter
            /// do nothing, because the stream keeps no position.
            /// </summary>
            public override long Length
            {
                get
                {
                    return 0L;
                }
            }
            public override long Position
            {
                get
                {
                    return 0L;
                }
                set
                {
                }
            }
            public override long Seek ( long offset, System.IO.SeekOrigin origin )
            {
                return 0L;
            }
            public override void SetLength ( long value )
            {
            }
            /// <summary>
            /// Guards Write and Flush once the stream has been disposed, throwing
            /// InvalidOperationException.
            /// </summary>
            private void EnsureOpen ( )
            {
                if ( !isOpen )
                {
                    throw new System.InvalidOperationException( );
                }
            }
            public override int Read ( byte[] buffer, int offset, int count )
            {
                return 0;
            }
            /// <summary>
            /// Buffers small writes and compresses large ones at once, keeping the bytes in the
            /// order they were written.
            /// </summary>
            public override void Write ( byte[] buffer, int offset, int count )
            {
                EnsureOpen( );
                // Bytes already buffered are compressed before new ones, so output order matches
                // input order, and afterwards any write shorter than 8192 bytes fits in the
                // buffer.
                if ( pendingCount + count > 8192 )
                {
                    FlushPending( );
                }
                // Large writes skip the buffer and go out in slices of at most 32768 bytes, the
                // most LzEncoder can take in one call. For example, 70000 bytes go out as 32768,
                // 32768 and 4464.
                if ( count >= 8192 )
                {
                    int written = 0;
                    for ( ; count - written > 32768; written += 32768 )
                    {
                        blockWriter.WriteCompressed( buffer, offset + written, 32768, false );
                    }
                    blockWriter.WriteCompressed( buffer, offset + written, count - written, false );
                    return;
                }
                Array.Copy( buffer, offset, pending, pendingCount, count );
                pendingCount += count;
                // A buffer that is exactly full is compressed straight away, so pendingCount stays
                // below 8192 between calls.
                if ( pendingCount == 8192 )
                {
                    FlushPending( );
                }
            }
            /// <summary>
            /// Compresses the buffered bytes as one non-final block and empties the buffer; does
            /// nothing when the buffer is empty.
            /// </summary>
            private void FlushPending ( )
            {
                if ( pendingCount > 0 )
                {
                    blockWriter.WriteCompressed( pending, 0, pendingCount, false );
                    pendingCount = 0;
                }
            }
            /// <summary>
            /// Each call writes a non-final marker that pads the output to a byte boundary, even
            /// when nothing was buffered, so repeated flushes keep adding bytes.
            /// </summary>
            public override void Flush ( )
            {
                EnsureOpen( );
                if ( pendingCount > 0 )
                {
                    FlushPending( );
                }
                blockWriter.WriteBlockHeader( true, false );
                BaseStream.Flush( );
            }
            /// <summary>
            /// Buffered bytes become the final compressed block; with nothing buffered, an empty
            /// final block of the fixed type is written instead.
            /// </summary>
            private void WriteFinalBlock ( )
            {
                if ( pendingCount > 0 )
                {
                    blockWriter.WriteCompressed( pending, 0, pendingCount, true );
                    return;
                }
                blockWriter.WriteBlockHeader( false, true );
            }
            /// <summary>
            /// Runs the final-block logic only once: isOpen is cleared, so a second call only
            /// reaches base.Close.
            /// </summary>
            void System.IDisposable.Dispose ( )
            {
                if ( isOpen )
                {
                    WriteFinalBlock( );
                    pending = null;
                    blockWriter = null;
                    if ( !leaveOpen )
                    {
                        baseStream.Close( );
                        baseStream = null;
                    }
                    isOpen = false;
                }
                // base.Close runs on every call, whether or not the stream was still open.
                base.Close( );
            }
            private System.IO.Stream baseStream;
            private bool leaveOpen;
            private bool isOpen;
            private Deflate.DeflateBlockWriter blockWriter;
            /// <summary>
            /// Staging buffer of 8192 bytes; it is null after disposal.
            /// </summary>
            private byte[] pending;
            private int pendingCount;
        }
        /// <summary>
        /// Encodes one chunk per call as a block. The LzEncoder keeps its history between calls, so
        /// later blocks can refer back to earlier data until ResetMatcher is called.
        /// </summary>
        public sealed class DeflateBlockWriter
        {
            public System.IO.Stream OutputStream
            {
                get
                {
                    return outputStream;
                }
            }
            /// <summary>
            /// Each getter returns its static field unless the field equals the value that the
            /// getter compares against, in which case it returns a built-in constant. The setter
            /// changes the value for every instance. This property is the bit width used for the
            /// block-type codes below; the next four properties work the same way.
            /// </summary>
            public static int FixedCodeLength
            {
                get
                {
                    if ( fixedCodeLength == (unchecked(-~(-74199293 ^ 1027267911)) ^ 961998266) )
                    {
                        return unchecked(-(1305189571 ^ 1585101880 ^ -747130480)) ^ 1060728470;
                    }
                    return fixedCodeLength;
                }
                set
                {
                    fixedCodeLength = value;
                }
            }
            /// <summary>
            /// XORed with the byte count to form the 16-bit header written before stored data.
            /// </summary>
            public static int StoredBlockMask
            {
                get
                {
                    if ( storedBlockMask == ~~(-1854683192 ^ 1719443917 ^ 149985786) )
                    {
                        return ~unchecked(-~-1431319825) ^ 1431356355;
                    }
                    return storedBlockMask;
                }
                set
                {
                    storedBlockMask = value;
                }
            }
            /// <summary>
            /// Written as the block-type code before stored data and in the flush marker.
            /// </summary>
            public static int EndOfBlockCode
            {
                get
                {
                    if ( endOfBlockCode == unchecked(-~-(942293493 ^ 942293495)) )
                    {
                        return unchecked(-~(-(-283736069) ^ 283736068));
                    }
                    return endOfBlockCode;
                }
                set
                {
                    endOfBlockCode = value;
                }
            }
            /// <summary>
            /// Block-type code for blocks written with the fixed code tables.
            /// </summary>
            public static int FixedLiteralCode
            {
                get
                {
                    if ( fixedLiteralCode == (unchecked(-~-(2060321254)) ^ 2060321252) )
                    {
                        return unchecked(-(-~1447186221)) ^ -1447186220;
                    }
                    return fixedLiteralCode;
                }
                set
                {
                    fixedLiteralCode = value;
                }
            }
            /// <summary>
            /// Block-type code for blocks that carry their own code tables.
            /// </summary>
            public static int DynamicLiteralCode
            {
                get
                {
                    if ( dynamicLiteralCode == unchecked(-(-~(1061486214 ^ 1061486214))) )
                    {
                        return ~~unchecked(-(-1321033860 ^ 1321033859));
                    }
                    return dynamicLiteralCode;
                }
                set
                {
                    dynamicLiteralCode = value;
                }
            }
            public DeflateBlockWriter ( System.IO.Stream stream )
            {
                outputStream = stream;
                bitWriter = new Deflate.BitWriter( stream );
                encoder = new Deflate.LzEncoder( );
            }
            /// <summary>
            /// Counts how often each literal/length code and each distance code occurs, sized to
            /// the DEFLATE alphabets of 286 and 30, and adds up the extra bits that matches need.
            /// </summary>
            internal void CountSymbolFrequencies ( Deflate.SymbolBlock block, out int[] literalCounts, out int[] distanceCounts, out int extraBits )
            {
                literalCounts = new int[286];
                distanceCounts = new int[30];
                extraBits = 0;
                int index = 0;
                int extraIndex = 0;
                while ( index < block.Symbols.cef )
                {
                    ushort symbol = (ushort)block.Symbols[index];
                    // Symbols up to 256 take one entry: 0 to 255 are literal bytes and 256 marks
                    // the end of the block.
                    if ( symbol <= 256 )
                    {
                        literalCounts[symbol]++;
                        index++;
                    }
                    else
                    {
                        // A match takes four entries (length code, length extra value, distance
                        // code, distance extra value) and two Extras entries holding the two
                        // extra-bit widths.
                        literalCounts[symbol]++;
                        distanceCounts[(ushort)block.Symbols[index + 2]]++;
                        index += 4;
                        extraBits = extraBits + (block.Extras[extraIndex] + block.Extras[extraIndex + 1]);
                        extraIndex += 2;
                    }
                }
            }
            /// <summary>
            /// Writes a block with no data. With flush it writes the block-type code, pads to a
            /// byte boundary and adds 16 zero bits; otherwise it writes an empty fixed-code block
            /// holding only the code for symbol 256.
            /// </summary>
            public void WriteBlockHeader ( bool flush, bool isFinal )
            {
                bitWriter.WriteBit( isFinal );
                if ( flush )
                {
                    bitWriter.WriteBits( EndOfBlockCode, FixedCodeLength );
                    bitWriter.FlushBits( );
                    bitWriter.WriteBits( 0, 16 );
                }
                else
                {
                    bitWriter.WriteBits( FixedLiteralCode, FixedCodeLength );
                    CellPosition endCode = HuffmanTables.bfg[256];
                    bitWriter.WriteBitsReversed( endCode.Row, endCode.Column );
                }
                // Padding the last partial byte matters only when the block is final, because no
                // later block will fill it.
                if ( isFinal )
                {
                    bitWriter.FlushBits( );
                }
            }
            /// <summary>
            /// Writes a stored block: final bit, type code, padding to a byte boundary, the 16-bit
            /// header derived from count, then the raw bytes.
            /// </summary>
            public void WriteStored ( byte[] data, int offset, int count, bool isFinal )
            {
                bitWriter.WriteBit( isFinal );
                bitWriter.WriteBits( EndOfBlockCode, FixedCodeLength );
                bitWriter.FlushBits( );
                int header = count ^ StoredBlockMask;
                bitWriter.WriteBits( (ushort)header, 16 );
                WriteRaw( data, offset, count );
            }
            /// <summary>
            /// Encodes the chunk, then writes it as whichever of stored, fixed-code or dynamic-code
            /// the bit counts favour.
            /// </summary>
            public void WriteCompressed ( byte[] data, int offset, int count, bool isFinal )
            {
                Deflate.SymbolBlock block = encoder.Encode( data, offset, count );
                block.AddEndOfBlock( );
                int[] literalCounts, distanceCounts;
                int extraBits;
                CountSymbolFrequencies( block, out literalCounts, out distanceCounts, out extraBits );
                int[] literalLengths = HuffmanTables.che( literalCounts );
                int[] distanceLengths = HuffmanTables.che( distanceCounts );
                // Stored cost is four header bytes plus the data, plus the padding bits that
                // follow the 3-bit block header. PendingBits is the number of free bits left in
                // the current byte. If it is below 3, the header spills into the next byte and 5 +
                // PendingBits padding bits follow. For example, 1000 bytes with 5 bits buffered
                // give PendingBits 3 and 8032 bits; with nothing buffered they give 8037.
                int storedBits = (4 + count) * 8;
                if ( bitWriter.PendingBits < 3 )
                {
                    storedBits += 5 + bitWriter.PendingBits;
                }
                else
                {
                    storedBits += bitWriter.PendingBits - 3;
                }
                // Both totals include the same extra bits, so those bits cancel out when the two
                // totals are compared.
                int dynamicBits = HuffmanTables.bfo( literalLengths, literalCounts ) + HuffmanTables.bfo( distanceLengths, distanceCounts ) + extraBits;
                int fixedBits = HuffmanTables.bfp( literalLengths, distanceLengths ) + extraBits;
                // Dynamic output survives this first test only if it beats both fixed and stored
                // before its tree header is counted; otherwise the tree-header cost never has to
                // be worked out.
                bool useFixed = fixedBits <= dynamicBits || !( storedBits > dynamicBits );
                if ( !useFixed )
                {
                    // Adding the tree-header cost can bring fixed or stored back. For example,
                    // fixed 1000 and dynamic 900 plus a 150-bit header give 1050, so fixed wins.
                    int dynamicTotal = dynamicBits + GetTreeHeaderBitCount( literalLengths, distanceLengths );
                    useFixed = fixedBits <= dynamicTotal || !( storedBits > dynamicTotal );
                }
                // Stored is taken only when fixed was chosen and stored is strictly cheaper. For
                // example, stored 800, fixed 1000 and dynamic 900 give a stored block.
                bool useStored = storedBits < fixedBits;
                bitWriter.WriteBit( isFinal );
                if ( useStored && useFixed )
                {
                    bitWriter.WriteBits( EndOfBlockCode, FixedCodeLength );
                    bitWriter.FlushBits( );
                    int header = count ^ StoredBlockMask;
                    bitWriter.WriteBits( header, 16 );
                    // Raw bytes go straight to the stream through WriteRaw, bypassing BitWriter,
                    // so any buffered bits must be written out first.
                    bitWriter.FlushBits( );
                    WriteRaw( data, offset, count );
                }
                else
                {
                    CellPosition[] literalCodes, distanceCodes;
                    if ( useFixed )
                    {
                        bitWriter.WriteBits( FixedLiteralCode, FixedCodeLength );
                        literalCodes = HuffmanTables.bfg;
                        distanceCodes = HuffmanTables.bfh;
                    }
                    else
                    {
                        // Dynamic blocks send their code lengths first, and the code tables built
                        // from those lengths must be the ones used for the symbols that follow.
                        bitWriter.WriteBits( DynamicLiteralCode, FixedCodeLength );
                        WriteTreeHeader( literalLengths, distanceLengths );
                        literalCodes = HuffmanTables.bfq( literalLengths );
                        distanceCodes = HuffmanTables.bfq( distanceLengths );
                    }
                    WriteSymbols( block, literalCodes, distanceCodes );
                }
                if ( isFinal )
                {
                    bitWriter.FlushBits( );
                }
            }
            /// <summary>
            /// Replaces the encoder, dropping its window and hash history, so later blocks cannot
            /// refer to earlier data.
            /// </summary>
            public void ResetMatcher ( )
            {
                encoder = new Deflate.LzEncoder( );
            }
            /// <summary>
            /// Walks the same entry layout as CountSymbolFrequencies. Each code's Row is passed as
            /// the value and its Column as the bit count, and the bits are reversed because
            /// BitWriter packs the least significant bit first while Huffman codes go out most
            /// significant bit first.
            /// </summary>
            private void WriteSymbols ( Deflate.SymbolBlock block, CellPosition[] literalCodes, CellPosition[] distanceCodes )
            {
                int index = 0;
                int extraIndex = 0;
                while ( index < block.Symbols.cef )
                {
                    int symbol = (ushort)block.Symbols[index];
                    if ( symbol <= 256 )
                    {
                        CellPosition literalCode = literalCodes[symbol];
                        bitWriter.WriteBitsReversed( literalCode.Row, literalCode.Column );
                        index++;
                    }
                    else
                    {
                        CellPosition code = literalCodes[symbol];
                        bitWriter.WriteBitsReversed( code.Row, code.Column );
                        // Extra bits are written only when their width is non-zero; the extra
                        // value sits in the entry after its code.
                        if ( block.Extras[extraIndex] > 0 )
                        {
                            bitWriter.WriteBits( (ushort)block.Symbols[index + 1], block.Extras[extraIndex] );
                        }
                        index += 2;
                        extraIndex++;
                        code = distanceCodes[(ushort)block.Symbols[index]];
                        bitWriter.WriteBitsReversed( code.Row, code.Column );
                        if ( block.Extras[extraIndex] > 0 )
                        {
                            bitWriter.WriteBits( (ushort)block.Symbols[index + 1], block.Extras[extraIndex] );
                        }
                        index += 2;
                        extraIndex++;
                    }
                }
            }
            private void WriteRaw ( byte[] data, int offset, int count )
            {
                OutputStream.Write( data, offset, count );
            }
            /// <summary>
            /// Writes the dynamic-block header: the three counts, the code-length code lengths in
            /// the order from bfj, then the run-length-coded literal and distance lengths.
            /// </summary>
            private void WriteTreeHeader ( int[] literalLengths, int[] distanceLengths )
            {
                int[] codeLengthCounts = new int[19];
                int literalCount = 286;
                // Trailing zero lengths are trimmed, keeping at least 257 literal codes and 1
                // distance code, because the header cannot describe fewer.
                for ( ; literalCount > 257 && literalLengths[literalCount - 1] == 0; literalCount-- )
                {
                }
                int distanceCount = 30;
                for ( ; distanceCount > 1 && distanceLengths[distanceCount - 1] == 0; distanceCount-- )
                {
                }
                // Literal and distance lengths are joined so that run-length codes can continue
                // across the boundary between them.
                int[] combined = new int[literalCount + distanceCount];
                Array.Copy( literalLengths, 0, combined, 0, literalCount );
                Array.Copy( distanceLengths, 0, combined, literalCount, distanceCount );
                int[] encodedLengths = HuffmanTables.bfq( combined, 0, combined.Length );
                // Entries of 16 or more are followed by their repeat value, which is skipped here
                // and written as extra bits later.
                for ( int i = 0; i < encodedLengths.Length; i++ )
                {
                    codeLengthCounts[encodedLengths[i]]++;
                    if ( encodedLengths[i] >= 16 )
                    {
                        i++;
                    }
                }
                int[] codeLengthLengths = HuffmanTables.bfq( codeLengthCounts, 7 );
                int[] order = HuffmanTables.bfj;
                int codeLengthCount = 19;
                // Trailing zero code-length lengths, taken in transmission order, are trimmed,
                // keeping at least 4.
                for ( ; codeLengthCount > 4 && codeLengthLengths[order[codeLengthCount - 1]] == 0; codeLengthCount-- )
                {
                }
                // Example: the last non-zero literal length at index 260 and the last distance
                // length at index 9 give header values 4 and 9.
                int literalHeader = literalCount - 257;
                int distanceHeader = distanceCount - 1;
                int codeLengthHeader = codeLengthCount - 4;
                CellPosition[] codeLengthCodes = HuffmanTables.bfq( codeLengthLengths );
                bitWriter.WriteBits( literalHeader, 5 );
                bitWriter.WriteBits( distanceHeader, 5 );
                bitWriter.WriteBits( codeLengthHeader, 4 );
                for ( int i = 0; i < codeLengthCount; i++ )
                {
                    bitWriter.WriteBits( codeLengthLengths[order[i]], 3 );
                }
                // Each code-length symbol is written with its code, and symbols of 16 or more are
                // followed by bft(length) bits of repeat value.
                for ( int i = 0; i < encodedLengths.Length; i++ )
                {
                    int length = encodedLengths[i];
                    CellPosition code = codeLengthCodes[length];
                    bitWriter.WriteBitsReversed( code.Row, code.Column );
                    if ( length >= 16 )
                    {
                        i++;
                        bitWriter.WriteBits( encodedLengths[i], HuffmanTables.bft( length ) );
                    }
                }
            }
            /// <summary>
            /// Works out the bit size of the dynamic header without writing anything, so
            /// WriteCompressed can compare block kinds; literal and distance lengths are
            /// run-length-coded separately here.
            /// </summary>
            private int GetTreeHeaderBitCount ( int[] literalLengths, int[] distanceLengths )
            {
                int[] codeLengthCounts = new int[19];
                int extraBits = 0;
                int literalCount = 286;
                for ( ; literalCount > 257 && literalLengths[literalCount - 1] == 0; literalCount-- )
                {
                }
                int[] encodedLiterals = HuffmanTables.bfq( literalLengths, 0, literalCount );
                for ( int i = 0; i < encodedLiterals.Length; i++ )
                {
                    codeLengthCounts[encodedLiterals[i]]++;
                    if ( encodedLiterals[i] >= 16 )
                    {
                        extraBits += HuffmanTables.bft( encodedLiterals[i] );
                        i++;
                    }
                }
                int distanceCount = 30;
                for ( ; distanceCount > 1 && distanceLengths[distanceCount - 1] == 0; distanceCount-- )
                {
                }
                int[] encodedDistances = HuffmanTables.bfq( distanceLengths, 0, distanceCount );
                for ( int i = 0; i < encodedDistances.Length; i++ )
                {
                    codeLengthCounts[encodedDistances[i]]++;
                    if ( encodedDistances[i] >= 16 )
                    {
                        extraBits += HuffmanTables.bft( encodedDistances[i] );
                        i++;
                    }
                }
                int[] codeLengthLengths = HuffmanTables.che( codeLengthCounts );
                int codeBits = HuffmanTables.bfo( codeLengthCounts, codeLengthLengths );
                int[] order = HuffmanTables.bfj;
                int codeLengthCount = 19;
                for ( ; codeLengthCount > 4 && codeLengthLengths[order[codeLengthCount - 1]] == 0; codeLengthCount-- )
                {
                }
                int codeLengthHeader = codeLengthCount - 4;
                // The 14 is the 5 + 5 + 4 bits of the three counts; each code-length length takes
                // 3 bits. For example, 15 code-length lengths give 14 + 45 bits before the codes
                // and extra bits are added.
                return 14 + (codeLengthHeader + 4) * 3 + codeBits + extraBits;
            }
            private System.IO.Stream outputStream;
            private Deflate.BitWriter bitWriter;
            private Deflate.LzEncoder encoder;
            private static int fixedCodeLength = -1;
            private static int storedBlockMask = -1;
            private static int endOfBlockCode = -1;
            private static int fixedLiteralCode = -1;
            private static int dynamicLiteralCode = -1;
        }
        /// <summary>
        /// Matching limits: stop searching at NiceMatchLength, quarter the chain budget once a
        /// match reaches GoodMatchLength, and try a lazy match only below MaxLazyMatch.
        /// </summary>
        private sealed class DeflateLevelConfig
        {
            public static readonly Deflate.DeflateLevelConfig Default;
            public int GoodMatchLength;
            public int MaxLazyMatch;
            public int NiceMatchLength;
            public int MaxChainLength;
            static DeflateLevelConfig ( )
            {
                Deflate.DeflateLevelConfig config = new Deflate.DeflateLevelConfig( );
                config.GoodMatchLength = 8;
                config.MaxLazyMatch = 32;
                config.NiceMatchLength = 128;
                config.MaxChainLength = 256;
                Default = config;
            }
        }
        /// <summary>
        /// Turns chunks into literal and match symbols, keeping up to 32768 bytes of earlier input
        /// as match history.
        /// </summary>
        private sealed class LzEncoder
        {
            internal Deflate.DeflateLevelConfig Config
            {
                get
                {
                    return config;
                }
            }
            internal LzEncoder ( ) : this( Deflate.DeflateLevelConfig.Default )
            {
            }
            internal LzEncoder ( Deflate.DeflateLevelConfig config )
            {
                this.config = config;
                // The window holds twice the match distance, so a chunk of up to 32768 bytes fits
                // after 32768 bytes of history are kept.
                window = new Deflate.SlidingWindow( 65536 );
                hashTable = new Deflate.MatchHashTable( 32768 );
                hashedUpTo = 0;
            }
            /// <summary>
            /// Slides the window when the new chunk would overflow it. For example, 60000 bytes
            /// held plus 8192 new gives 68192, above 65536, so the oldest 27232 bytes are dropped
            /// and the new data starts at index 32768.
            /// </summary>
            public Deflate.SymbolBlock Encode ( byte[] data, int offset, int count )
            {
                if ( window.Length3 + count > window.Capacity )
                {
                    int shift = window.Length3 - 32768;
                    window.Slide( shift );
                    // hashedUpTo is an index into the window, so it moves down with the slide. If
                    // the dropped bytes include bytes that were never hashed, the table position
                    // is advanced past them instead, keeping position differences equal to byte
                    // distances.
                    if ( hashedUpTo >= shift )
                    {
                        hashedUpTo -= shift;
                    }
                    else
                    {
                        hashTable.AdvancePosition( shift - hashedUpTo );
                        hashedUpTo = 0;
                    }
                }
                int start = window.Length3;
                // The new bytes are appended before the leftover bytes are hashed, because the
                // hash reads two bytes ahead of each index.
                window.Append( data, offset, count );
                if ( hashedUpTo < start )
                {
                    // Hashes the bytes the previous call left unhashed, up to the end of the
                    // previous chunk.
                    hashTable.InsertRange( window.Buffer, hashedUpTo, start - hashedUpTo );
                }
                Deflate.SymbolBlock block;
                // A NiceMatchLength of zero turns matching off.
                if ( Config.NiceMatchLength > 0 )
                {
                    block = EncodeWithMatches( hashTable, window.Buffer, start, count, out hashedUpTo );
                }
                else
                {
                    block = EncodeLiterals( window.Buffer, start, count );
                }
                return block;
            }
            private Deflate.SymbolBlock EncodeLiterals ( byte[] data, int offset, int count )
            {
                Deflate.SymbolBlock block = new Deflate.SymbolBlock( );
                for ( int i = 0; i < count; i++ )
                {
                    block.AddLiteral( data[i] );
                }
                return block;
            }
            /// <summary>
            /// Greedy matching with one step of lazy lookahead. Every byte of the chunk becomes a
            /// symbol, and hashedEnd reports where hashing stopped.
            /// </summary>
            private Deflate.SymbolBlock EncodeWithMatches ( Deflate.MatchHashTable table, byte[] data, int offset, int count, out int hashedEnd )
            {
                Deflate.SymbolBlock block = new Deflate.SymbolBlock( );
                LzMatch? pendingMatch = null;
                int i = 0;
                // Stops two bytes short of the end because each hash needs three bytes.
                while ( i < count - 2 )
                {
                    Deflate.MatchHashTable.MatchCursor cursor = table.GetCandidate( data, offset + i );
                    if ( cursor != null )
                    {
                        LzMatch match;
                        // A longer match found one byte ahead on the previous step is used here
                        // without a new search.
                        if ( pendingMatch.HasValue )
                        {
                            match = pendingMatch.Value;
                            pendingMatch = null;
                        }
                        else
                        {
                            match = FindLongestMatch( data, offset, count, i, cursor, 3 );
                        }
                        bool useMatch = match.Length2 >= 3;
                        // Lazy step: if the match at i+1 is longer, byte i goes out as a literal
                        // and that match is kept. For example, a 4-byte match at i and a 6-byte
                        // match at i+1 give a literal, then the 6-byte match.
                        if ( useMatch && i < count - 3 && match.Length2 < config.MaxLazyMatch )
                        {
                            Deflate.MatchHashTable.MatchCursor nextCursor = table.GetCandidate( data, offset + i + 1 );
                            if ( nextCursor != null )
                            {
                                LzMatch nextMatch = FindLongestMatch( data, offset, count, i + 1, nextCursor, match.Length2 + 1 );
                                if ( nextMatch.Length2 > match.Length2 )
                                {
                                    pendingMatch = nextMatch;
                                    useMatch = false;
                                }
                            }
                        }
                        if ( useMatch )
                        {
                            // match.Distance holds the start index of the earlier copy, so i minus
                            // it is the backward distance. For example, i = 100 and a start of 40
                            // give a distance of 60.
                            block.AddMatch( i - match.Distance, match.Length2 );
                            table.Insert( data, offset + i );
                            i += match.Length2;
                            // Only the first byte of a match is hashed; the position is advanced
                            // over the rest so it stays in step with i.
                            table.AdvancePosition( match.Length2 - 1 );
                        }
                        else
                        {
                            block.AddLiteral( data[offset + i] );
                            table.Insert( data, offset + i );
                            i++;
                        }
                    }
                    else
                    {
                        block.AddLiteral( data[offset + i] );
                        table.Insert( data, offset + i );
                        i++;
                    }
                }
                hashedEnd = offset + i;
                // The last two bytes are emitted as literals without hashing; the next Encode call
                // hashes them starting from hashedEnd.
                for ( ; i < count; i++ )
                {
                    block.AddLiteral( data[offset + i] );
                }
                return block;
            }
            /// <summary>
            /// Walks the hash chain and returns the longest match of up to 258 bytes that stays
            /// within count. It returns length 0 and start -1 when no candidate gets past the probe
            /// byte check.
            /// </summary>
            private LzMatch FindLongestMatch ( byte[] data, int offset, int count, int position, Deflate.MatchHashTable.MatchCursor cursor, int minLength )
            {
                int chainLimit = config.MaxChainLength;
                int bestLength = 0;
                int bestStart = -1;
                int steps = 0;
                // Probing the byte at index probe first rejects any candidate that cannot reach
                // the length being sought, before a full comparison.
                int probe = minLength - 1;
                int current = offset + position;
                while ( cursor.TryAdvance( ) )
                {
                    int length = 0;
                    int candidate = position - cursor.Distance;
                    // If the probe byte lies beyond the chunk, no longer match is possible.
                    if ( position + probe >= count )
                    {
                        break;
                    }
                    int candidateIndex = offset + candidate;
                    if ( data[candidateIndex + probe] == data[current + probe] )
                    {
                        for ( ; length < 258 && ( position + length < count && data[candidateIndex + length] == data[current + length] ); length++ )
                        {
                        }
                        // On equal lengths the later candidate, which lies further back, replaces
                        // the earlier best.
                        if ( length >= bestLength )
                        {
                            bestLength = length;
                            probe = length;
                            bestStart = candidate;
                            if ( bestLength >= config.NiceMatchLength )
                            {
                                break;
                            }
                        }
                        // This can happen on several candidates, so the budget shrinks each time:
                        // 256, then 64, then 16.
                        if ( bestLength >= config.GoodMatchLength )
                        {
                            chainLimit >>= 2;
                        }
                    }
                    if ( ++steps >= chainLimit )
                    {
                        break;
                    }
                }
                return new LzMatch( ) { Length2 = bestLength, Distance = bestStart };
            }
            internal struct LzMatch
            {
                public int Distance;
                public int Length2;
            }
            private Deflate.SlidingWindow window;
            private Deflate.MatchHashTable hashTable;
            private Deflate.DeflateLevelConfig config;
            private int hashedUpTo;
        }
        /// <summary>
        /// Hash chains for three-byte sequences. position goes up by one for each input byte,
        /// through Insert or AdvancePosition, so the difference between two positions is a byte
        /// distance.
        /// </summary>
        private sealed class MatchHashTable
        {
            internal MatchHashTable ( int windowSize )
            {
                this.windowSize = windowSize;
                chain = new ushort[this.windowSize];
                // One head per byte-sized hash value; 65535 marks a hash that has not been seen.
                heads = new int[256];
                for ( int i = 0; i < 256; i++ )
                {
                    heads[i] = 65535;
                }
            }
            /// <summary>
            /// Returns null when the hash has no recent occurrence or the occurrence is more than
            /// windowSize back.
            /// </summary>
            internal Deflate.MatchHashTable.MatchCursor GetCandidate ( byte[] data, int index )
            {
                int hash = Hash( data, index );
                if ( heads[hash] == 65535 || position - heads[hash] > windowSize )
                {
                    return null;
                }
                return new Deflate.MatchHashTable.MatchCursor( this, position - heads[hash] );
            }
            /// <summary>
            /// Records position under the hash, linking it to the previous occurrence by their
            /// distance, or 0 if that occurrence is too far back, then advances position.
            /// </summary>
            internal void Insert ( byte[] data, int index )
            {
                int hash = Hash( data, index );
                int slot = position % windowSize;
                if ( heads[hash] == 65535 || position - heads[hash] >= windowSize )
                {
                    chain[slot] = 0;
                }
                else
                {
                    chain[slot] = (ushort)( position - heads[hash] );
                }
                heads[hash] = position;
                // Rebases before position grows too large, subtracting a multiple of windowSize so
                // slot indices stay the same. For example, at 16777216 the shift is 16744448 and
                // position becomes 32768.
                if ( ++position >= 16777216 )
                {
                    int shift = position - windowSize;
                    shift -= shift % windowSize;
                    for ( int i = 0; i < heads.Length; i++ )
                    {
                        if ( heads[i] >= shift )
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
            internal void InsertRange ( byte[] data, int index, int count )
            {
                for ( int i = 0; i < count; i++ )
                {
                    Insert( data, index + i );
                }
            }
            internal void AdvancePosition ( int count )
            {
                position += count;
            }
            /// <summary>
            /// Adds three bytes and keeps the low 8 bits; for example, 200 + 100 + 10 = 310 hashes
            /// to 54. index + 2 must be inside the array.
            /// </summary>
            private static int Hash ( byte[] data, int index )
            {
                return (byte)( data[index] + data[index + 1] + data[index + 2] );
            }
            /// <summary>
            /// Reads table.position each time it advances, so it must be used up before the next
            /// Insert or AdvancePosition.
            /// </summary>
            internal sealed class MatchCursor
            {
                internal int Distance
                {
                    get
                    {
                        return distance;
                    }
                }
                internal MatchCursor ( Deflate.MatchHashTable table, int distance )
                {
                    this.table = table;
                    this.distance = distance;
                }
                /// <summary>
                /// The first call yields the head candidate; later calls follow the chain until a
                /// link is 0 or the distance goes past windowSize, after which it keeps returning
                /// false.
                /// </summary>
                internal bool TryAdvance ( )
                {
                    if ( state == 0 )
                    {
                        state = 1;
                        return true;
                    }
                    if ( state != 1 )
                    {
                        return false;
                    }
                    // The chain slot of the current candidate holds the gap back to the next older
                    // candidate.
                    ushort step = table.chain[( table.position - distance ) % table.windowSize];
                    if ( step != 0 )
                    {
                        distance += step;
                        if ( distance <= table.windowSize )
                        {
                            return true;
                        }
                    }
                    state = 2;
                    return false;
                }
                private Deflate.MatchHashTable table;
                private int distance;
                private int state;
            }
            private int windowSize;
            private ushort[] chain;
            private int[] heads;
            private int position;
        }
        /// <summary>
        /// Fixed-size byte buffer filled from the front; callers must keep Length3 plus each
        /// appended count within Capacity.
        /// </summary>
        private sealed class SlidingWindow
        {
            public byte[] Buffer
            {
                get
                {
                    return buffer;
                }
            }
            public int Capacity
            {
                get
                {
                    return capacity;
                }
            }
            public int Length3
            {
                get
                {
                    return length;
                }
            }
            public SlidingWindow ( int capacity )
            {
                this.capacity = capacity;
                buffer = new byte[capacity];
                length = 0;
            }
            public void Append ( byte[] data, int offset, int count )
            {
                Array.Copy( data, offset, buffer, length, count );
                length += count;
            }
            /// <summary>
            /// Drops the first shift bytes and moves the rest to the front.
            /// </summary>
            public void Slide ( int shift )
            {
                Array.Copy( buffer, shift, buffer, 0, Length3 - shift );
                length -= shift;
            }
            private int capacity;
            private byte[] buffer;
            private int length;
        }
        /// <summary>
        /// Encoded symbols for one chunk. Literals and the end marker take one Symbols entry each;
        /// a match takes four Symbols entries and two Extras widths.
        /// </summary>
        public sealed class SymbolBlock
        {
            public SymbolBlock ( )
            {
            }
            public void AddLiteral ( byte value )
            {
                Symbols.bge( value );
                SymbolCount++;
            }
            /// <summary>
            /// The length and distance are each stored as a code, an extra value and an extra-bit
            /// width, in the order WriteSymbols reads them back.
            /// </summary>
            public void AddMatch ( int distance, int length )
            {
                int lengthCode, lengthExtra, lengthExtraBits;
                HuffmanTables.bfr( length, out lengthCode, out lengthExtra, out lengthExtraBits );
                int distanceCode, distanceExtra, distanceExtraBits;
                HuffmanTables.bfs( distance, out distanceCode, out distanceExtra, out distanceExtraBits );
                Symbols.bge( (ushort)lengthCode );
                Symbols.bge( (ushort)lengthExtra );
                Extras.bge( (byte)lengthExtraBits );
                Symbols.bge( (ushort)distanceCode );
                Symbols.bge( (ushort)distanceExtra );
                Extras.bge( (byte)distanceExtraBits );
                // SymbolCount counts input bytes covered, so a match adds its length.
                SymbolCount += length;
            }
            /// <summary>
            /// The end marker, 256, does not change SymbolCount.
            /// </summary>
            internal void AddEndOfBlock ( )
            {
                Symbols.bge( 256 );
            }
            internal int SymbolCount;
            internal SymbolList Symbols = new SymbolList( );
            internal SymbolList Extras = new SymbolList( );
        }
        /// <summary>
        /// Packs bits least significant first into a 32-bit buffer and writes each byte as soon as
        /// it is complete, so fewer than 8 bits are held between calls.
        /// </summary>
        private sealed class BitWriter
        {
            internal System.IO.Stream Stream
            {
                get
                {
                    return stream;
                }
            }
            /// <summary>
            /// Free bits left in the current byte, 0 when aligned; for example, 5 held bits give 3.
            /// </summary>
            internal int PendingBits
            {
                get
                {
                    return ( 32 - bitCount ) % 8;
                }
            }
            internal BitWriter ( System.IO.Stream stream )
            {
                this.stream = stream;
            }
            internal void WriteBit ( bool value )
            {
                WriteBits( value ? 1 : 0, 1 );
            }
            /// <summary>
            /// The checked cast throws OverflowException on a negative value. Example: with 3 bits
            /// 101 held, WriteBits(0x1F, 5) completes and writes the byte 0xFD and leaves none
            /// held.
            /// </summary>
            internal void WriteBits ( int value, int count )
            {
                uint bits = bitBuffer | checked( (uint)value ) << bitCount;
                int total = bitCount + count;
                for ( ; total >= 8; total -= 8 )
                {
                    Stream.WriteByte( (byte)bits );
                    bits >>= 8;
                }
                bitBuffer = bits;
                bitCount = total;
            }
            /// <summary>
            /// Reverses the low count bits; for example, 110 with count 3 becomes 011.
            /// </summary>
            internal void WriteBitsReversed ( int value, int count )
            {
                int reversed = 0;
                for ( int i = count - 1; i >= 0; i-- )
                {
                    reversed <<= 1;
                    reversed |= value & 1;
                    value >>= 1;
                }
                WriteBits( reversed, count );
            }
            /// <summary>
            /// Writes any partial byte with its unused high bits set to zero.
            /// </summary>
            internal void FlushBits ( )
            {
                if ( bitCount > 0 )
                {
                    Stream.WriteByte( (byte)bitBuffer );
                    bitBuffer = 0u;
                    bitCount = 0;
                }
            }
            private uint bitBuffer;
            private int bitCount;
            private System.IO.Stream stream;
        }
    }
}
