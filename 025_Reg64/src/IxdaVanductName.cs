/// <summary>
/// Holds one string constant, which C# copies into each assembly that references it.
/// </summary>
[System.Reflection.Obfuscation(Feature = "renaming", ApplyToMembers = false)]
[System.Reflection.Obfuscation(Feature = "string encryption", Exclude = true)]
internal sealed class IxdaVanductName
{
  public const string Value = "IxdaVan";
}
