/*
 * Lists the area data is extracted from. Numbering starts at 1, so 0 names no member.
 */
using System;
using SoldeVik.Utils.Configurator.Attributes;

namespace SoldeVik.Utils.Configurator.Configs
{
    [Serializable]
    public enum ExtractionAreaType
    {
        [DescriptionLocalizable(typeof(Resource), "ExtractionArea_CurrentExtent")]
        CurrentExtent = 1,
        [DescriptionLocalizable(typeof(Resource), "ExtractionArea_SelectedGraphics")]
        SelectedGraphics = 2,
        [DescriptionLocalizable(typeof(Resource), "ExtractionArea_SelectedFeatures")]
        SelectedFeatures = 3,
        /// <summary>
        /// CopyData is described by the ExtractionArea_WholeMap resource key.
        /// </summary>
        [DescriptionLocalizable(typeof(Resource), "ExtractionArea_WholeMap")]
        CopyData = 4
    }
}
