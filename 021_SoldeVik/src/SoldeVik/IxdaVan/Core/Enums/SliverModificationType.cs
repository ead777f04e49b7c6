/*
 * Enumerates four ways to handle slivers: label, delete, merge by area and merge by length. Each
 * member pairs EnumRes text keys with an icon resource key for display.
 */
using System;
using SoldeVik.Utils.Configurator.Attributes;
using SoldeVik.IxdaVan.Core.Properties;
namespace SoldeVik.IxdaVan.Core.Enums
{
    [Serializable]
    public enum SliverModificationType
    {
        /// <summary>
        /// Values follow declaration order, from LABEL = 0 to MERGE_BY_LENGTH = 3. Any code that
        /// stores or compares these numbers depends on that order, and a new member placed between
        /// existing ones renumbers all that follow.
        /// </summary>
        [DisplayNameLocalizable(typeof(EnumRes), "SliverModificationType_LABEL"), IconResourceKey("SoldeVik_EliminateSlivers_LabelSlivers"), DescriptionLocalizable(typeof(EnumRes), "SliverModificationType_LABEL")]
        LABEL,
        [DisplayNameLocalizable(typeof(EnumRes), "SliverModificationType_DELETE"), IconResourceKey("SoldeVik_EliminateSlivers_DeleteSlivers"), DescriptionLocalizable(typeof(EnumRes), "SliverModificationType_DELETE")]
        DELETE,
        [DisplayNameLocalizable(typeof(EnumRes), "SliverModificationType_MERGE_BY_AREA"), IconResourceKey("SoldeVik_EliminateSlivers_MergeByArea"), DescriptionLocalizable(typeof(EnumRes), "SliverModificationType_MERGE_BY_AREA")]
        MERGE_BY_AREA,
        [DisplayNameLocalizable(typeof(EnumRes), "SliverModificationType_MERGE_BY_LENGTH"), IconResourceKey("SoldeVik_EliminateSlivers_MergeByLength"), DescriptionLocalizable(typeof(EnumRes), "SliverModificationType_MERGE_BY_LENGTH")]
        MERGE_BY_LENGTH,
    }
}
