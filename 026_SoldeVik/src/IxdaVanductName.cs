/// <summary>
/// Exposes one compile-time string constant whose value is "IxdaVan".
/// </summary>
internal sealed class IxdaVanductName {
    
    public const string Value = "IxdaVan";
}
