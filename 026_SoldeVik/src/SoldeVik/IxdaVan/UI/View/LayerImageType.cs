namespace SoldeVik.IxdaVan.UI.View
{
    /// <summary>
    /// Describes type of image displayed by LayerComboBox control.
    /// </summary>
    public enum LayerImageType
    {
        /// <summary>
        /// Symbol shows the layer's symbol, and Geometry shows an image of the geometry type.
        /// </summary>
        Symbol,
        Geometry
    }
}
