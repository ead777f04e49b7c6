/*
 * Lists where an extent is taken from. Implicit values run 0 to 4 in declaration order, so
 * CurrentExtent is the default and inserting a member shifts every value after it.
 */
using System;
using SoldeVik.Utils.Configurator.Attributes;

namespace SoldeVik.Utils.Configurator.Configs
{
    [Serializable]
    public enum ExtentSource
    {
        [DescriptionLocalizable(typeof(Resource), "ExtentSource_Current")]
        CurrentExtent,
        [DescriptionLocalizable(typeof(Resource), "ExtentSource_Layer")]
        LayerExtent,
        [DescriptionLocalizable(typeof(Resource), "ExtentSource_SelectedFeatures")]
        SelectedFeaturesExtent,
        [DescriptionLocalizable(typeof(Resource), "ExtentSource_SelectedGraphics")]
        SelectedGraphicsExtent,
        [DescriptionLocalizable(typeof(Resource), "ExtentSource_Custom")]
        CustomExtent
    }
}
