/*
 * Bit-flag enum: Low3Bits masks bits 0 to 2, their combinations have names, and the value 8 has
 * none.
 */
using System;

namespace IxdaVan
{
    [Flags]
    internal enum OptionFlags
    {
        Low3Bits = 7,
        None = 0,
        Bit0 = 1,
        Bit1 = 2,
        Bit0And1 = 3,
        Bit2 = 4,
        Bit0And2 = 5,
        Bit1And2 = 6,
        Bit4 = 16,
        Bit5 = 32,
        Bit6 = 64,
        Bit7 = 128
    }
}
