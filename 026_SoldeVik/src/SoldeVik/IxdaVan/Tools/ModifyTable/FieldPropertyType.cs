/*
 * Names the field properties a table-modification tool works with, from alias and domain to Z and
 * M flags, precision and source field; members are alphabetical, numbered from zero.
 */
using System;
using SoldeVik.Utils;
using SoldeVik.Utils.Configurator.Attributes;
using SoldeVik.IxdaVan.Tools.Properties;

namespace SoldeVik.IxdaVan.Tools.ModifyTable
{
	[Serializable]
	public enum FieldPropertyType
	{
		Alias,
		Capitalization,
		CoordinateSystem,
		DefaultValue,
		Description,
		Domain,
		DomainFixed,
		Editable,
		ErrorValue,
		Expression,
		GeometryType,
		HasM,
		HasZ,
		IsManaged,
		Length,
		Name,
		Nullable,
		Precision,
		Required,
		Scale,
		SourceField,
		Type
	}
}
