/*
 * Chooses between two grouping index modes: DISTINCTS_AND_OTHERS (0, the default) and
 * GROUPS_INDEXES (1). Each uses one EnumRes key for both its display name and its description.
 */
using SoldeVik.Utils.Configurator.Attributes;
using System;

namespace SoldeVik.IxdaVan.Core.Enums
{
	[Serializable]
	public enum GroupingIndexType
	{
		[DescriptionLocalizable(typeof(Properties.EnumRes), "GroupingIndexType_DISTINCTS_AND_OTHERS")]
		[DisplayNameLocalizable(typeof(Properties.EnumRes), "GroupingIndexType_DISTINCTS_AND_OTHERS")]
		DISTINCTS_AND_OTHERS,

		[DescriptionLocalizable(typeof(Properties.EnumRes), "GroupingIndexType_GROUPS_INDEXES")]
		[DisplayNameLocalizable(typeof(Properties.EnumRes), "GroupingIndexType_GROUPS_INDEXES")]
		GROUPS_INDEXES
	}
}
