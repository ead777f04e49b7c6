// The title of the product as shown in the main menu and component names.
internal sealed class ProductNameConstants {
    
    public const string Value = "IxdaVan";

    public ProductNameConstants() {
    }
}
