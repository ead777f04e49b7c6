/// <summary>
/// Declares a single compile-time string constant, "IxdaVan", and nothing else.
/// </summary>
internal sealed class IxdaVanductName
{
    public const string Value = "IxdaVan";
}
