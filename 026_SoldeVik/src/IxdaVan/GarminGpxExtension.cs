/*
 * Describes a GPX extension element whose tag and five attributes are resolved through
 * StringLookup. Each attribute is a descriptor built by the inherited CreateAttr, pairing a name
 * with a FieldInfo and a namespace. The namespace comes from the same lookup key as the base
 * Namespace property. Order in the attributes array is significant, because
 * GpxExtension.WriteAttributes pairs Attributes[i] with the caller's value at index i, and
 * ReadAttributes returns values in the same order.
 */
using System;
using SoldeVik.GPX;

namespace IxdaVan
{
    class GarminGpxExtension : GarminGpxExtensionBase
    {
        public override string Tag => StringLookup.Decrypt("", 57585);
        public override GpxAttributeDescriptor[] Attributes => attributes;
        public static class AttributeNames
        {
            public static readonly string PrimaryAttributeName;
            public static readonly string SecondaryAttributeName;
            public static readonly string TertiaryAttributeName;
            public static readonly string TextAttributeName;
            public static readonly string ValuesAttributeName;
            /// <summary>
            /// Runs before the attributes field initializer reads these names, so every name is
            /// resolved once and shared by all instances.
            /// </summary>
            static AttributeNames()
            {
                PrimaryAttributeName = StringLookup.Decrypt("", 62156);
                SecondaryAttributeName = StringLookup.Decrypt("", 61553);
                TertiaryAttributeName = StringLookup.Decrypt("", 62816);
                TextAttributeName = StringLookup.Decrypt("", 61511);
                ValuesAttributeName = StringLookup.Decrypt("", 58803);
            }
        }

        /// <summary>
        /// The first three entries hold doubles, then one string, then a StringArrayValue. Any
        /// caller's value array must follow this same order.
        /// </summary>
        private readonly GpxAttributeDescriptor[] attributes = new[]
        {
            CreateAttr<double>(AttributeNames.PrimaryAttributeName, FieldInfo.Create(StringLookup.Decrypt("", 62853), StringLookup.Decrypt("", 62156), GpxFieldType.Double), StringLookup.Decrypt("", 61652)),
            CreateAttr<double>(AttributeNames.SecondaryAttributeName, FieldInfo.Create(StringLookup.Decrypt("", 60388), StringLookup.Decrypt("", 61553), GpxFieldType.Double), StringLookup.Decrypt("", 61652)),
            CreateAttr<double>(AttributeNames.TertiaryAttributeName, FieldInfo.Create(StringLookup.Decrypt("", 59445), StringLookup.Decrypt("", 62816), GpxFieldType.Double), StringLookup.Decrypt("", 61652)),
            CreateAttr<string>(AttributeNames.TextAttributeName, FieldInfo.Create(StringLookup.Decrypt("", 59009), StringLookup.Decrypt("", 60566), GpxFieldType.String), StringLookup.Decrypt("", 61652)),
            CreateAttr<StringArrayValue>(AttributeNames.ValuesAttributeName, FieldInfo.Create(StringLookup.Decrypt("", 62110), StringLookup.Decrypt("", 58803), GpxFieldType.String), StringLookup.Decrypt("", 61652))
        };
    }
}
