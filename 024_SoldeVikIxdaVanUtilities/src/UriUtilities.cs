using System;

namespace SoldeVik.IxdaVan.Utilities
{
    /// <summary>
    /// Checks and normalizes the addresses of feeds and files: an absolute URI, or a rooted file path.
    /// </summary>
    public static class UriUtilities
    {
        public static bool IsValid(string uri)
        {
            Uri result;
            return !string.IsNullOrWhiteSpace(uri) && Uri.TryCreate(uri.Trim(), UriKind.Absolute, out result);
        }

        /// <summary>
        /// The address as an absolute URI, a local file as its path; null where the address is not valid.
        /// </summary>
        public static string Normalize(string uri)
        {
            if (!IsValid(uri))
                return null;
            var result = new Uri(uri.Trim(), UriKind.Absolute);
            return result.IsFile ? result.LocalPath : result.AbsoluteUri;
        }

        public static bool IsLocal(string uri)
        {
            return IsValid(uri) && new Uri(uri.Trim(), UriKind.Absolute).IsFile;
        }
    }
}
