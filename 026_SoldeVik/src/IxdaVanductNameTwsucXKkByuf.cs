/// <summary>
/// Exposes one compile-time string constant, Value, which the compiler copies into each caller.
/// </summary>
internal sealed class IxdaVanductNameTwsucXKkByuf
{
	public const string Value = "IxdaVan";
}
