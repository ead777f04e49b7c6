/*
 * Describes an extension with a single bool attribute, built on GarminGpxExtensionBase. The
 * attribute list is an instance array built once per object and returned unchanged by Attributes.
 */
using System;
using SoldeVik.GPX;

namespace IxdaVan
{
    internal class FlagExtension : GarminGpxExtensionBase
    {
        public override string Tag { get { return StringLookup.Decrypt("", 61872); } }
        public override GpxAttributeDescriptor[] Attributes { get { return attributes; } }

        public static class FlagNames
        {
            public static readonly string FlagName = StringLookup.Decrypt("", 60633);
        }

        /// <summary>
        /// The third argument here uses a different lookup key than the one used by the
        /// GpxxExtensionBase-derived classes.
        /// </summary>
        readonly GpxAttributeDescriptor[] attributes = new GpxAttributeDescriptor[]
            {
                CreateAttr<bool>(FlagNames.FlagName, FieldInfo.Create(StringLookup.Decrypt("", 58559), StringLookup.Decrypt("", 60738), GpxFieldType.String), StringLookup.Decrypt("", 61652))
            };
    }
}
