/*
 * Picks hexagonal or rectangular fishnet cells, each with localized name and description keys.
 * Members are numbered implicitly, so HEXAGONAL is 0 and therefore the default value.
 */
using SoldeVik.Utils.Configurator.Attributes;
using System;

namespace SoldeVik.IxdaVan.Core.Enums
{
	[Serializable]
	public enum FishnetCellShape
	{
		[DescriptionLocalizable(typeof(Properties.EnumRes), "FishnetCellShape_HEXAGONAL")]
		[DisplayNameLocalizable(typeof(Properties.EnumRes), "FishnetCellShape_HEXAGONAL")]
		HEXAGONAL,
		[DescriptionLocalizable(typeof(Properties.EnumRes), "FishnetCellShape_RECTANGULAR")]
		[DisplayNameLocalizable(typeof(Properties.EnumRes), "FishnetCellShape_RECTANGULAR")]
		RECTANGULAR
	}
}
