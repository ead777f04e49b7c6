/*
 * Kinds of condition for thematic rules; All is the zero default, then text comparisons.
 */
using System;
using SoldeVik.Common.Converters;
using SoldeVik.Utils.Attributes;
using SoldeVik.Utils.Configurator.Attributes;

namespace SoldeVik.IxdaVan.Tools.ThematicMapper
{
	[Serializable]
	[NotInternalized]
	public enum RuleConditionType
	{
		All,
		Equal,
		StartWith,
		EndWith,
		Contains,
		MatchRegEx
	}
}
