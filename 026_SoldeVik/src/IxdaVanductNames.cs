/// <summary>
/// Seven sealed classes, each holding only a public constant string Value, and all seven constants
/// have the same text.
/// </summary>
internal sealed class IxdaVanductNameCARGioNGimTn
{
	public const string Value = "IxdaVan";
}

internal sealed class IxdaVanductNameyFGNsReVrXxG
{
	public const string Value = "IxdaVan";
}

internal sealed class IxdaVanductNameamrcrqetlwML
{
	public const string Value = "IxdaVan";
}

internal sealed class IxdaVanductNameByxcoErRXdcR
{
	public const string Value = "IxdaVan";
}

internal sealed class IxdaVanductNamemuOQdUohjgHw
{
	public const string Value = "IxdaVan";
}

internal sealed class IxdaVanductNameGZvopueliRUM
{
	public const string Value = "IxdaVan";
}

internal sealed class IxdaVanductNameBTscfhlEyBKs
{
	public const string Value = "IxdaVan";
}
