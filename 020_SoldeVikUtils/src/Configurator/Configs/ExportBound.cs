/*
 * Lists what bounds an export: the extent, the graphics or the features. Implicit values run 0 to
 * 2 in declaration order.
 */
using System;
using SoldeVik.Utils.Configurator.Attributes;

namespace SoldeVik.Utils.Configurator.Configs
{
    [Serializable]
    public enum ExportBound
    {
        [DescriptionLocalizable(typeof(Resource), "ExportBound_Extent")]
        Extent,
        [DescriptionLocalizable(typeof(Resource), "ExportBound_Graphics")]
        Graphics,
        [DescriptionLocalizable(typeof(Resource), "ExportBound_Features")]
        Features
   }
}
