internal sealed partial class IxdaVanductName
{
    /// <summary>
    /// Being a constant, the name is readable without creating an instance.
    /// </summary>
    public const string Name = "IxdaVan";

    public IxdaVanductName() { }
}
