/*
 * Describes two double attributes on GarminGpxExtensionBase. It shares its Tag key with
 * CoordinateExtension and its name keys with CoordinateNames, but uses different FieldInfo first
 * keys and the same 61652 third argument as FlagExtension.
 */
using System;
using SoldeVik.GPX;

namespace IxdaVan
{
    internal class ValueExtension : GarminGpxExtensionBase
    {
        public override string Tag { get { return StringLookup.Decrypt("", 57632); } }
        public override GpxAttributeDescriptor[] Attributes { get { return attributes; } }

        /// <summary>
        /// As static readonly fields, these names are computed once on first access and shared by
        /// all instances.
        /// </summary>
        public static class ValueNames
        {
            public static readonly string PrimaryName = StringLookup.Decrypt("", 61553);
            public static readonly string SecondaryName = StringLookup.Decrypt("", 62816);
        }

        readonly GpxAttributeDescriptor[] attributes = new GpxAttributeDescriptor[]
            {
                CreateAttr<double>(ValueNames.PrimaryName, FieldInfo.Create(StringLookup.Decrypt("", 60388), StringLookup.Decrypt("", 61553), GpxFieldType.Double), StringLookup.Decrypt("", 61652)),
                CreateAttr<double>(ValueNames.SecondaryName, FieldInfo.Create(StringLookup.Decrypt("", 59445), StringLookup.Decrypt("", 62816), GpxFieldType.Double), StringLookup.Decrypt("", 61652))
            };
    }
}
