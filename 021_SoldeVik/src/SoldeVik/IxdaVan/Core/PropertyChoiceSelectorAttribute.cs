using System;

namespace SoldeVik.IxdaVan.Core
{
    /// <summary>
    /// Marks a property name that a property choice lists; HideNoSelection leaves out the "no selection" entry.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class PropertyChoiceSelectorAttribute : Attribute
    {
        public bool HideNoSelection { get; set; }
    }
}
