/*
 * Serializable text search modes: StartsWith and Contains, each with a case-sensitive form.
 */
using System;

namespace SoldeVik.IxdaVan.UI.View
{
    [Serializable]
    public enum TextSearchMode
    {
        StartsWith,
        Contains,
        StartsWithCaseSensitive,
        ContainsCaseSensitive
    }
}
