/*
 * Packs a three-bit mode, masked by 7, with separate option bits from 16.
 */
using System;

namespace IxdaVan
{
  [Flags]
  internal enum FileFlags
  {
    ModeMask = 7,
    None = 0,
    ReadOnly = 1,
    Mode2 = 2,
    Mode3 = 3,
    Mode4 = 4,
    Mode5 = 5,
    Mode6 = 6,
    Option16 = 16,
    Option32 = 32,
    Option64 = 64,
    Option128 = 128
  }
}
