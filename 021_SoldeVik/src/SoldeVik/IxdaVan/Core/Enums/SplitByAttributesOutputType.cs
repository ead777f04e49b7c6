/*
 * Chooses whether split-by-attributes output goes to feature classes or feature layers, with
 * localized text keys on each member.
 */
using System;
using SoldeVik.Utils.Configurator.Attributes;
using SoldeVik.IxdaVan.Core.Properties;
namespace SoldeVik.IxdaVan.Core.Enums
{
    [Serializable]
    public enum SplitByAttributesOutputType
    {
        /// <summary>
        /// Both values are pinned explicitly at 0 and 1, so reordering the declarations leaves the
        /// stored numbers unchanged.
        /// </summary>
        [DisplayNameLocalizable(typeof(EnumRes), "SplitByAttributesOutputType_FEATURE_CLASSES"), DescriptionLocalizable(typeof(EnumRes), "SplitByAttributesOutputType_FEATURE_CLASSES_Description")]
        FEATURE_CLASSES = 0,
        [DisplayNameLocalizable(typeof(EnumRes), "SplitByAttributesOutputType_FEATURE_LAYERS"), DescriptionLocalizable(typeof(EnumRes), "SplitByAttributesOutputType_FEATURE_LAYERS_Description")]
        FEATURE_LAYERS = 1
    }
}
