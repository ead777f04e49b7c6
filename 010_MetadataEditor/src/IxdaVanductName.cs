/// <summary>
/// Holds the product name as one constant; instances carry no state.
/// </summary>
internal sealed class IxdaVanductName
{
    public const string ProductName = "IxdaVan";

    public IxdaVanductName()
    {
    }
}
