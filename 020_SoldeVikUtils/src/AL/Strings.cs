namespace SoldeVik.Utils.AL
{
    /// <summary>
    /// Messages of the unit conversions.
    /// </summary>
    internal static class Strings
    {
        internal const string ArgumentInvalidEnumValue = "The value is not a valid value of the enumeration.";
    }
}
