/*
 * Serializable power-of-two values starting at None = 1. All omits None and Owner, so it adds up
 * to 4 + 8 + 16 + 32 + 64 + 128 + 256 = 508.
 */
using System;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    [Serializable]
    public enum XtDomainEditableProperties
    {
        None = 1,
        Owner = 2,
        Name = 4,
        Description = 8,
        DomainType = 16,
        FieldType = 32,
        SplitPolicy = 64,
        MergePolicy = 128,
        Values = 256,
        All = Name | Description | DomainType | FieldType | SplitPolicy | MergePolicy | Values
    }
}
