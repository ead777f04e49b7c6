/*
 * Lists which layers an extraction reads from.
 */
using System;
using SoldeVik.Utils.Configurator.Attributes;

namespace SoldeVik.Utils.Configurator.Configs
{
    [Serializable]
    public enum ExtractionSourceType
    {
        /// <summary>
        /// NotSet is 0, the value of an unassigned field of this type, and it alone has no
        /// localized description.
        /// </summary>
        NotSet = 0,
        [DescriptionLocalizable(typeof(Resource), "ExtractionSource_VisibleLayers")]
        VisibleLayers = 1,
        [DescriptionLocalizable(typeof(Resource), "ExtractionSource_AllLayers")]
        AllLayers = 2,
        [DescriptionLocalizable(typeof(Resource), "ExtractionSource_SelectedLayers")]
        SelectedLayerOnly = 3,
        [DescriptionLocalizable(typeof(Resource), "ExtractionSource_ChosenLayer")]
        ChosenLayer = 4
    }
}
