/*
 * Declares enums for layer content kinds and for logical, math and number-relation operators.
 */
using System;

namespace SoldeVik.IxdaVan.UI.View
{
    /// <summary>
    /// LayerContentType values are distinct powers of two, so they combine bitwise. For example,
    /// Point | Polygon is 1 + 4 = 5, and testing a bit with &amp; shows whether a kind is included.
    /// </summary>
    [Flags]
    public enum LayerContentType
    {
        Point = 1,
        Polyline = 2,
        Polygon = 4,
        Raster = 8,
        Multipoint = 16,
        Annotation = 32,
        Multipatch = 64
    }

    public enum LogicalOperationType
    {
        Or = 0,
        And = 1,
        Xor = 2
    }

    [Serializable]
    public enum MathOperation
    {
        Addition = 0,
        Division = 1,
        Multiplication = 2,
        Subtraction = 3
    }

    public enum NumberRelationType
    {
        Equal = 0,
        NotEqual = 1,
        Greater = 2,
        GreaterOrEqual = 3,
        Less = 4,
        LessOrEqual = 5
    }
}
