/*
 * Three preview modes numbered 0 to 2 in declaration order, each tagged with a localizable
 * description looked up by key in Resource.
 */
using SoldeVik.Utils.Configurator.Attributes;

namespace SoldeVik.Utils.Configurator.Configs.Interfaces {
    public enum DrawFeatureImageMode {
        [DescriptionLocalizable(typeof(Resource), "DrawFeatureImageMode_NoPreview")]
        NoPreview,
        [DescriptionLocalizable(typeof(Resource), "DrawFeatureImageMode_ColoredSymbol")]
        ColoredSymbol,
        [DescriptionLocalizable(typeof(Resource), "DrawFeatureImageMode_ShapePicture")]
        ShapePicture
    }
}
