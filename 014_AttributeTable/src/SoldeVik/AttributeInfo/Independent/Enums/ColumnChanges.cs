/*
 * Bit flags, combinable with OR, naming which column properties changed; zero means nothing
 * relevant.
 */
using System;

namespace SoldeVik.AttributeInfo.Independent.Enums
{
    [Flags]
    internal enum ColumnChanges
    {
        NothingImportant = 0,
        NeedFullRefresh = 1,
        DataTypeChanged = 2,
        VisibleChanged = 4,
        AliasChanged = 8,
        NumericFormatChanged = 16,
        MaxLengthChanged = 32,
        EsriTypeOnlyChanged = 64,
        ComboListChanged = 128,
        ReadOnlyChanged = 256,
        StaticShowedValueChanged = 512,
        HighlightedChanged = 1024,
    }
}
