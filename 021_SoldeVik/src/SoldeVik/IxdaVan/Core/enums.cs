namespace SoldeVik.IxdaVan.Core
{
    /// <summary>
    /// definition of supported data types for functions expression
    /// </summary>
    [System.Serializable]
    public enum ExpressionDataType 
    {
        /// <summary>
        /// Values are explicit so that serialized data keeps its meaning if members are reordered.
        /// </summary>
        Unknown = 0,
        Numeric = 1,
        String = 2,
        Date = 3,
        Geometry = 4,
        Blob = 5,
        GUID = 6
    }

    /// <summary>
    /// function's type for functions expression
    /// </summary>
    [System.Serializable]
    public enum FunctionType
    {
        /// <summary>
        /// Explicit values keep serialized expressions stable.
        /// </summary>
        Function = 0,
        Method = 1,
        Property = 2
    }
}
