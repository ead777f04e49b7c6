/*
 * Internal value types and enums: a kind-tagged object payload, an integer width and height pair,
 * a flags enum and several small option sets.
 */
using System;

namespace IxdaVan
{
    internal struct TaggedValue
    {
        public ValueKind Kind;

        public object Payload;
    }
    internal struct Dimensions
    {
        public int Width;

        public int Height;
    }
    internal enum ValueKind
    {
        Empty,
        Integer,
        Text,
        Reference
    }
    [Flags]
    internal enum FeatureFlags
    {
        /// <summary>
        /// Primary follows None = 0 and so is 1, which makes Secondary 2, PrimaryAndSecondary 3,
        /// Tertiary 4, then 5 and 6. All is 7, the OR of 1, 2 and 4, and the bit 8 has no member.
        /// </summary>
        All = 7,
        None = 0,
        Primary,
        Secondary,
        PrimaryAndSecondary,
        Tertiary,
        PrimaryAndTertiary,
        SecondaryAndTertiary,
        Hidden = 16,
        Locked = 32,
        ReadOnly = 64,
        Archived = 128
    }
    internal enum PaletteIndex : byte
    {
        Slot0,
        Slot1,
        Slot2,
        Slot3,
        Slot4,
        Slot5,
        Slot6,
        Slot7,
        Slot8,
        Slot9,
        Slot10,
        Slot11,
        Slot12,
        Slot13,
        Slot14,
        Slot15,
        Slot16
    }
    internal enum ReportLevel
    {
        Off,
        Low,
        Medium,
        High,
        Maximum
    }
    internal enum ExportChoice
    {
        Embedded = 1,
        Linked
    }
    internal enum SearchScope
    {
        Unset,
        Near,
        Far,
        /// <summary>
        /// Exact is 4, so the value 3 has no member.
        /// </summary>
        Exact = 4
    }
}
