/*
 * Chooses whether holes are filled; FILL_IN_HOLES is implicitly 0 and therefore the default.
 */
using SoldeVik.Utils;
using System;

namespace SoldeVik.IxdaVan.Core.Enums
{
	[Serializable]
	public enum FillInHolesType
	{
		FILL_IN_HOLES,
		DONT_FILL_IN_HOLES
	}
}
