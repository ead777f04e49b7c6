/*
 * Int-backed enum naming ten column kinds, with consecutive values 0 through 9 in declaration
 * order.
 */
namespace IxdaVan
{
    internal enum ColumnKind : int
    {
        Id = 0,
        Alias = 1,
        Length = 2,
        Precision = 3,
        Scale = 4,
        Name = 5,
        Domain = 6,
        Text = 7,
        Index = 8,
        Default = 9,
    }
}
