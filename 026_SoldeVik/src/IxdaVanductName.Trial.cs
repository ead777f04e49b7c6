/// <summary>
/// User interface strings.
/// </summary>
// ReSharper disable once InconsistentNaming
internal sealed class IxdaVanductTitle
{
	/// <summary>
	/// The product name.
	/// </summary>
	public const string Value = "IxdaVan";
}
