using System;
using ESRI.ArcGIS.Catalog;

using SoldeVik.Common.UI.GxObjectFilters.Base;
using SoldeVik.Utils.AL;

namespace IxdaVan
{
    /// <summary>
    /// Provides an object filter for dBASE files.
    /// </summary>
    internal sealed class BaseFilesFilter : BaseSoldeVikGxObjectFilter, INamedItem
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public BaseFilesFilter() : base(new GxFilterdBASEFilesClass())
        {
        }

        protected override bool ValidateNameInternal(IGxObject location, string inputName, out string validName)
        {
            return FileSystemNameChecker.ValidateFileName(location.FullName, inputName, out validName);
        }

        /// <summary>
        /// Returns the file extension handled by the filter.
        /// </summary>
        public string Extension
        {
            get { return StringLookup.Decrypt("", 63529); }
        }

        /// <summary>
        /// Determines whether the specified name has the extension handled by the filter.
        /// </summary>
        public bool Matches(string name)
        {
            return string.Equals(FileSystemNameChecker.GetExtension(name), Extension, StringComparison.OrdinalIgnoreCase);
        }
    }
}
