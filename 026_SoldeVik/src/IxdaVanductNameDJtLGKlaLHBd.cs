/// <summary>
/// Exposes one compile-time string constant, Value, which the compiler copies into each caller.
/// </summary>
internal sealed class IxdaVanductNameDJtLGKlaLHBd
{
	public const string Value = "IxdaVan";
}
