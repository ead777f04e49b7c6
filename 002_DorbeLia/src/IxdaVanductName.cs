internal sealed partial class IxdaVanductName
{
    /// <summary>
    /// Because this is a const, its value is compiled into every assembly that references it.
    /// </summary>
    public const string ProductTitle = "IxdaVan";

    public IxdaVanductName() 
    { 

    }
}
