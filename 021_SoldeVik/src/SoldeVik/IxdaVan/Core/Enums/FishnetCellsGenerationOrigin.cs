/*
 * Names the four corners from which fishnet cells can be generated: upper or lower combined with
 * left or right. Each corner has display-name and description keys in Properties.EnumRes.
 */
using SoldeVik.Utils.Configurator.Attributes;
using System;

namespace SoldeVik.IxdaVan.Core.Enums
{
	/// <summary>
	/// Values 0 to 3 are explicit, so UPPER_LEFT is both the default and what the integer 0
	/// converts to; reordering the lines would not change any value.
	/// </summary>
	[Serializable]
	public enum FishnetCellsGenerationOrigin
	{
		[DisplayNameLocalizable(typeof(Properties.EnumRes), "FishnetCellsGenerationOrigin_UPPER_LEFT")]
		[DescriptionLocalizable(typeof(Properties.EnumRes), "FishnetCellsGenerationOrigin_UPPER_LEFT")]
		UPPER_LEFT =  0,
		[DisplayNameLocalizable(typeof(Properties.EnumRes), "FishnetCellsGenerationOrigin_LOWER_LEFT")]
		[DescriptionLocalizable(typeof(Properties.EnumRes), "FishnetCellsGenerationOrigin_LOWER_LEFT")]
		LOWER_LEFT =  1,
		[DisplayNameLocalizable(typeof(Properties.EnumRes), "FishnetCellsGenerationOrigin_UPPER_RIGHT")]
		[DescriptionLocalizable(typeof(Properties.EnumRes), "FishnetCellsGenerationOrigin_UPPER_RIGHT")]
		UPPER_RIGHT =  2,
		[DisplayNameLocalizable(typeof(Properties.EnumRes), "FishnetCellsGenerationOrigin_LOWER_RIGHT")]
		[DescriptionLocalizable(typeof(Properties.EnumRes), "FishnetCellsGenerationOrigin_LOWER_RIGHT")]
		LOWER_RIGHT =  3,
	}
}
