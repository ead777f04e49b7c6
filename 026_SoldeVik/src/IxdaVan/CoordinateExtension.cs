/*
 * Describes an extension element with two double-valued attributes. Its tag, the attribute names
 * and the field metadata all come from StringLookup.Decrypt calls, and the alias, namespace and
 * schema members are inherited from GpxxExtensionBase.
 */
using System;
using SoldeVik.GPX;

namespace IxdaVan
{
    internal class CoordinateExtension : GpxxExtensionBase
    {
        public override string Tag { get { return StringLookup.Decrypt("", 57632); } }
        public override GpxAttributeDescriptor[] Attributes { get { return attributes; } }

        public static class CoordinateNames
        {
            public static readonly string CoordinateXName = StringLookup.Decrypt("", 61553);
            public static readonly string CoordinateYName = StringLookup.Decrypt("", 62816);
        }

        /// <summary>
        /// Each descriptor pairs a name with a FieldInfo and a third argument whose lookup key
        /// matches the one behind GpxxExtensionBase.Namespace.
        /// </summary>
        readonly GpxAttributeDescriptor[] attributes = new GpxAttributeDescriptor[]
            {
                CreateAttr<double>(CoordinateNames.CoordinateXName, FieldInfo.Create(StringLookup.Decrypt("", 63633), StringLookup.Decrypt("", 61553), GpxFieldType.Double), StringLookup.Decrypt("", 60669)),
                CreateAttr<double>(CoordinateNames.CoordinateYName, FieldInfo.Create(StringLookup.Decrypt("", 62998), StringLookup.Decrypt("", 62816), GpxFieldType.Double), StringLookup.Decrypt("", 60669))
            };
    }
}
