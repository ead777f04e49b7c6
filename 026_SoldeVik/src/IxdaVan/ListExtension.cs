/*
 * Describes an extension with a string attribute and a GeoPoint2[] attribute. Both declare
 * GpxFieldType.String in their FieldInfo.
 */
using System;
using SoldeVik.GPX;

namespace IxdaVan
{
    internal class ListExtension : GpxxExtensionBase
    {
        public override string Tag { get { return StringLookup.Decrypt("", 57763); } }
        public override GpxAttributeDescriptor[] Attributes { get { return attributes; } }

        public static class ListNames
        {
            /// <summary>
            /// The two names use different keys. ListItemName's key also serves as the first
            /// descriptor's FieldInfo second argument, while ListItemsName's key does not.
            /// </summary>
            public static readonly string ListItemName = StringLookup.Decrypt("", 57859);
            public static readonly string ListItemsName = StringLookup.Decrypt("", 59228);
        }

        readonly GpxAttributeDescriptor[] attributes = new GpxAttributeDescriptor[]
            {
                CreateAttr<string>(ListNames.ListItemName, FieldInfo.Create(StringLookup.Decrypt("", 59815), StringLookup.Decrypt("", 57859), GpxFieldType.String), StringLookup.Decrypt("", 60669)),
                CreateAttr<GeoPoint2[]>(ListNames.ListItemsName, FieldInfo.Create(StringLookup.Decrypt("", 57446), StringLookup.Decrypt("", 57983), GpxFieldType.String), StringLookup.Decrypt("", 60669))
            };
    }
}
