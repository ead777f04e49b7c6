using System.Reflection;
using System.Runtime.CompilerServices;

/// <summary>
/// Utility class to return IxdaVan product name
/// </summary>
[System.Reflection.Obfuscation(Feature = "renaming", ApplyToMembers = false)]
[System.Reflection.Obfuscation(Feature = "string encryption", Exclude = true)]
internal sealed class IxdaVanductName
{
	/// <summary>
	/// product name
	/// </summary>
	public const string Value = "IxdaVan";
}
