/*
 * Combines a bool flag and a text attribute under the same Tag lookup key as FlagExtension. It
 * derives from GpxxExtensionBase instead of GarminGpxExtensionBase.
 */
using System;
using SoldeVik.GPX;

namespace IxdaVan
{
    internal class FlagLabelExtension : GpxxExtensionBase
    {
        public override string Tag { get { return StringLookup.Decrypt("", 61872); } }
        public override GpxAttributeDescriptor[] Attributes { get { return attributes; } }

        /// <summary>
        /// These names use the same lookup keys as FlagNames.FlagName and LabelNames.LabelTextName.
        /// </summary>
        public static class FlagLabelNames
        {
            public static readonly string FlagLabelFlagName = StringLookup.Decrypt("", 60633);
            public static readonly string FlagLabelTextName = StringLookup.Decrypt("", 63375);
        }

        /// <summary>
        /// The element order here is the order Attributes reports: the flag first, then the text.
        /// </summary>
        readonly GpxAttributeDescriptor[] attributes = new GpxAttributeDescriptor[]
            {
                CreateAttr<bool>(FlagLabelNames.FlagLabelFlagName, FieldInfo.Create(StringLookup.Decrypt("", 60183), StringLookup.Decrypt("", 60738), GpxFieldType.String), StringLookup.Decrypt("", 60669)),
                CreateAttr<string>(FlagLabelNames.FlagLabelTextName, FieldInfo.Create(StringLookup.Decrypt("", 60637), StringLookup.Decrypt("", 58296), GpxFieldType.String), StringLookup.Decrypt("", 60669))
            };
    }
}
