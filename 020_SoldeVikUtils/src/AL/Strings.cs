namespace SoldeVik.Utils.AL
{
    /// <summary>
    /// Messages of the unit conversions.
    /// </summary>
    internal static class Strings
    {
        internal const string ArgumentInvalidEnumValue = "The value is not a valid value of the enumeration.";
        internal const string ArcGISLayer_UnableToGetFeatureCount = "The feature count of the layer cannot be had.";
        internal const string ArcGISLayer_LayerMustImplementIFeatureLayerDefinition = "The layer has no feature layer definition.";
    }
}
