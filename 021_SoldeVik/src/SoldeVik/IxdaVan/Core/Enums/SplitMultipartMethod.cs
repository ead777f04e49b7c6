/*
 * Names the two ways to split multipart shapes, into parts or into components. Each member has
 * EnumRes text keys and an icon key.
 */
using SoldeVik.Utils.Configurator.Attributes;
using SoldeVik.IxdaVan.Core.Properties;
namespace SoldeVik.IxdaVan.Core.Enums
{
    public enum SplitMultipartMethod
    {
        /// <summary>
        /// SPLIT_INTO_PARTS is value 0 and SPLIT_INTO_COMPONENTS is 1, both by position.
        /// </summary>
        [DisplayNameLocalizable(typeof(EnumRes), "SplitMultipartMethod_SPLIT_INTO_PARTS"), DescriptionLocalizable(typeof(EnumRes), "SplitMultipartMethod_SPLIT_INTO_PARTS"), IconResourceKey("SoldeVik_SplitMultipartShapes_ToParts")]
        SPLIT_INTO_PARTS,
        [DisplayNameLocalizable(typeof(EnumRes), "SplitMultipartMethod_SPLIT_INTO_COMPONENTS"), DescriptionLocalizable(typeof(EnumRes), "SplitMultipartMethod_SPLIT_INTO_COMPONENTS"), IconResourceKey("SoldeVik_SplitMultipartShapes_ToComponents")]
        SPLIT_INTO_COMPONENTS
    }
}
