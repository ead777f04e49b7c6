internal sealed class IxdaVanductNameXlflFFlzGyRx {
    public const string Value = "IxdaVan";
}
