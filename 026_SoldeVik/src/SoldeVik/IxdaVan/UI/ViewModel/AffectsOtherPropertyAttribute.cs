/*
 * Declares an attribute, placeable several times on one property, that records by name another
 * property the marked property affects.
 */
using System;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public sealed class AffectsOtherPropertyAttribute : Attribute
    {
        public AffectsOtherPropertyAttribute(string otherPropertyName)
        {
            AffectsProperty = otherPropertyName;
        }

        public string AffectsProperty { get; private set; }
    }
}
