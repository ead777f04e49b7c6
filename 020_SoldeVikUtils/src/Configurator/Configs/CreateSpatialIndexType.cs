/*
 * Lists when to build a spatial index. Numbering starts at 1, so default(CreateSpatialIndexType),
 * which is 0, names no member.
 */
using System;
using SoldeVik.Utils.Configurator.Attributes;

namespace SoldeVik.Utils.Configurator.Configs
{
    [Serializable]
    public enum CreateSpatialIndexType
    {
        [DescriptionLocalizable(typeof(Resource), "CreateSpatialIndexType_DoNotCreate")]
        Never = 1,
        [DescriptionLocalizable(typeof(Resource), "CreateSpatialIndexType_AlwaysCreate")]
        Always = 2,
        /// <summary>
        /// IfIndexExists is described by the CreateIfSourceExists resource key.
        /// </summary>
        [DescriptionLocalizable(typeof(Resource), "CreateSpatialIndexType_CreateIfSourceExists")]
        IfIndexExists = 3
    }
}
