/*
 * Two enums. The serializable split method is numbered 1 and 2 and has localizable descriptions.
 * The buffer source runs from 0 to 2 and has no attributes.
 */
using SoldeVik.Utils.Configurator.Attributes;

namespace SoldeVik.Utils.Configurator.Configs {
    [System.Serializable]
    public enum SplitPolygonsMethod {
        [DescriptionLocalizable(typeof(Resource), "SplitPolygonsMethod_FeatureLayer")]
        BY_FEATURE_LAYER = 1,
        [DescriptionLocalizable(typeof(Resource), "SplitPolygonsMethod_DrawingLayer")]
        BY_GRAPHICS_LAYER = 2
    }

    public enum SplitPolygonsBufferSource {
        NO_BUFFER = 0,
        FIELD = 1,
        CONSTANT = 2
    }
}
