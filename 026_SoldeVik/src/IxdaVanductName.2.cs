/// <summary>
/// User interface strings.
/// </summary>
// ReSharper disable once InconsistentNaming
internal sealed class IxdaVanductName
{
	/// <summary>
	/// The product name.
	/// </summary>
	public const string Value = "IxdaVan";
}
