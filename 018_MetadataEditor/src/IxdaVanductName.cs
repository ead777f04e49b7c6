internal sealed class IxdaVanductName
{
   public const string ProductName = "IxdaVan";
}
