/*
 * Defines the shared base for extensions whose alias, namespace and schema URL come from
 * StringLookup.Decrypt, and also PointExtension, which has the largest descriptor set. Each
 * derived class supplies a Tag and an Attributes array. That array is an instance field whose
 * initializer reads a nested static name class, so the names must already be set when the first
 * instance is built. The runtime ensures this by running static initializers or the static
 * constructor on first access.
 */
using System;
using SoldeVik.GPX;

namespace IxdaVan
{
    internal abstract class GpxxExtensionBase : GpxExtension
    {
        protected const string Prefix = "gpxx3";
        protected const string NamespaceUri = "http://www.garmin.com/xmlschemas/GpxExtensions/v3";

        /// <summary>
        /// Each of these getters calls Decrypt on every access, and nothing is cached here.
        /// </summary>
        public override string Alias { get { return StringLookup.Decrypt("", 59475); } }
        /// <summary>
        /// The key used here, 60669, is the same one passed as the third CreateAttr argument in the
        /// derived descriptor arrays.
        /// </summary>
        public override string Namespace { get { return StringLookup.Decrypt("", 60669); } }
        public override string SchemaURL { get { return StringLookup.Decrypt("", 61149); } }
    }

    /// <summary>
    /// Describes seven attributes: three doubles, two strings, a StringArrayValue and an Address2.
    /// </summary>
    internal class PointExtension : GpxxExtensionBase
    {
        public override string Tag { get { return StringLookup.Decrypt("", 57585); } }
        public override GpxAttributeDescriptor[] Attributes { get { return attributes; } }

        public static class PointNames
        {
            public static readonly string FirstValueName;
            public static readonly string SecondValueName;
            public static readonly string ThirdValueName;
            public static readonly string TextName;
            public static readonly string SymbolName;
            public static readonly string FixName;
            public static readonly string PointLabelName;

            /// <summary>
            /// The explicit static constructor assigns all seven names. It runs before any
            /// PointNames field is first read, so the attributes initializer always sees them set.
            /// </summary>
            static PointNames()
            {
                FirstValueName = StringLookup.Decrypt("", 62156);
                
                // SecondValueName and ThirdValueName reuse the lookup keys of CoordinateNames and
                // ValueNames.
                SecondValueName = StringLookup.Decrypt("", 61553);
                
                ThirdValueName = StringLookup.Decrypt("", 62816);
                TextName = StringLookup.Decrypt("", 61511);
                SymbolName = StringLookup.Decrypt("", 58803);
                FixName = StringLookup.Decrypt("", 62678);
                PointLabelName = StringLookup.Decrypt("", 58544);
            }
        }

        /// <summary>
        /// The text and label descriptors pass a FieldInfo second key that differs from their
        /// name's key. The other five descriptors repeat their name's key.
        /// </summary>
        readonly GpxAttributeDescriptor[] attributes = new GpxAttributeDescriptor[]
            {
                CreateAttr<double>(PointNames.FirstValueName, FieldInfo.Create(StringLookup.Decrypt("", 58049), StringLookup.Decrypt("", 62156), GpxFieldType.Double), StringLookup.Decrypt("", 60669)),
                CreateAttr<double>(PointNames.SecondValueName, FieldInfo.Create(StringLookup.Decrypt("", 63633), StringLookup.Decrypt("", 61553), GpxFieldType.Double), StringLookup.Decrypt("", 60669)),
                CreateAttr<double>(PointNames.ThirdValueName, FieldInfo.Create(StringLookup.Decrypt("", 62998), StringLookup.Decrypt("", 62816), GpxFieldType.Double), StringLookup.Decrypt("", 60669)),
                CreateAttr<string>(PointNames.TextName, FieldInfo.Create(StringLookup.Decrypt("", 58549), StringLookup.Decrypt("", 60566), GpxFieldType.String), StringLookup.Decrypt("", 60669)),
                CreateAttr<StringArrayValue>(PointNames.SymbolName, FieldInfo.Create(StringLookup.Decrypt("", 58769), StringLookup.Decrypt("", 58803), GpxFieldType.String), StringLookup.Decrypt("", 60669)),
                CreateAttr<Address2>(PointNames.FixName, FieldInfo.Create(StringLookup.Decrypt("", 60375), StringLookup.Decrypt("", 62678), GpxFieldType.String), StringLookup.Decrypt("", 60669)),
                CreateAttr<string>(PointNames.PointLabelName, FieldInfo.Create(StringLookup.Decrypt("", 59401), StringLookup.Decrypt("", 58892), GpxFieldType.String), StringLookup.Decrypt("", 60669))
            };
    }
}
