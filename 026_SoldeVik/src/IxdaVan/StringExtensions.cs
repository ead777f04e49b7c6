namespace IxdaVan
{
    internal static class StringExtensions
    {
        internal static bool EmptyOrNull(this string value)
        {
            return string.IsNullOrEmpty(value);
        }
    }
}
