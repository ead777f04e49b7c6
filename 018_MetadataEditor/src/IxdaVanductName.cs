internal sealed partial class IxdaVanductName
{
   /// <summary>
   /// Compile-time constant, so referencing code embeds its value when built.
   /// </summary>
   public const string ProductName = "IxdaVan";
}
