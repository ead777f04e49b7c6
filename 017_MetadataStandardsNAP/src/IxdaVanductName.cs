internal sealed class IxdaVanductName
{
    public const string Name = "IxdaVan";

    public IxdaVanductName() { }
}
