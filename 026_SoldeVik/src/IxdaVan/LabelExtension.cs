/*
 * Describes an extension with one string attribute. Its name key and FieldInfo arguments match
 * FlagLabelExtension's text attribute exactly.
 */
using System;
using SoldeVik.GPX;

namespace IxdaVan
{
    internal class LabelExtension : GpxxExtensionBase
    {
        public override string Tag { get { return StringLookup.Decrypt("", 59102); } }
        public override GpxAttributeDescriptor[] Attributes { get { return attributes; } }

        public static class LabelNames
        {
            public static readonly string LabelTextName = StringLookup.Decrypt("", 63375);
        }

        /// <summary>
        /// Attributes returns this same array instance on each call, so changing an element changes
        /// it for every later caller of this object.
        /// </summary>
        readonly GpxAttributeDescriptor[] attributes = new GpxAttributeDescriptor[]
            {
                CreateAttr<string>(LabelNames.LabelTextName, FieldInfo.Create(StringLookup.Decrypt("", 60637), StringLookup.Decrypt("", 58296), GpxFieldType.String), StringLookup.Decrypt("", 60669))
            };
    }
}
