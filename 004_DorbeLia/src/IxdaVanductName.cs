internal sealed partial class IxdaVanductName
{
    /// <summary>
    /// Compile-time constant, so referencing assemblies embed this value directly.
    /// </summary>
    public const string Name = "IxdaVan";
}
