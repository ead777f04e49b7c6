internal sealed partial class IxdaVanductName
{
	/// <summary>
	/// Being a compile-time constant, its value is copied into each use when compiled.
	/// </summary>
	public const string Name = "IxdaVan";
}
