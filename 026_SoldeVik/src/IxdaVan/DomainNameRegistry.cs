/*
 * Hands out domain names that do not clash with the domains already in a workspace or with names
 * registered later. The constructor loads the existing names. MakeUniqueName cleans and numbers a
 * candidate without recording it, so callers pass the chosen name to RegisterName before asking
 * for another.
 */
namespace IxdaVan
{
    using ESRI.ArcGIS.Geodatabase;
    using System;
    using System.Collections.Generic;

    internal class DomainNameRegistry
    {
        /// <summary>
        /// Uses the default string comparer, so names that differ only in case count as different.
        /// </summary>
        private System.Collections.Generic.HashSet<string> names;
        private readonly char[] invalidChars;

        public DomainNameRegistry(ESRI.ArcGIS.Geodatabase.IWorkspaceDomains domains)
        {
            // Quote and backquote characters are replaced with underscores by MakeUniqueName.
            this.invalidChars = new char[] { '\'', '`' };
            this.names = new System.Collections.Generic.HashSet<string>();
            ESRI.ArcGIS.Geodatabase.IEnumDomain domainEnum = (domains != null) ? domains.Domains : null;
            if (domainEnum != null)
            {
                System.Collections.Generic.IEnumerator<IDomain> enumerator = SoldeVik.Utils.AL.EnumExtensionMethods.AsEnumerable(domainEnum).GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        ESRI.ArcGIS.Geodatabase.IDomain domain = enumerator.Current;
                        this.names.Add(domain.Name);
                    }
                }
                finally
                {
                    if (enumerator != null)
                    {
                        enumerator.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Example: "Soil`Type" becomes "Soil_Type"; if that name and "Soil_Type1" are taken, the
        /// result is "Soil_Type2". A null name throws at IndexOfAny.
        /// </summary>
        public string MakeUniqueName(string originalName)
        {
            int index = originalName.IndexOfAny(this.invalidChars);
            while (index >= 0)
            {
                for (int j = 0; j < this.invalidChars.Length; j++)
                {
                    char invalidChar = this.invalidChars[j];
                    if (index >= 0)
                    {
                        originalName = originalName.Replace(invalidChar, '_');
                    }
                }
                index = originalName.IndexOfAny(this.invalidChars);
            }
            if (!this.names.Contains(originalName))
            {
                return originalName;
            }
            // Numbering starts at 1 and is appended with no separator.
            int suffix = 1;
            string candidate = originalName + suffix.ToString();
            while (this.names.Contains(candidate))
            {
                suffix++;
                candidate = originalName + suffix.ToString();
            }
            return candidate;
        }

        public void RegisterName(string name)
        {
            this.names.Add(name);
        }
    }
}
