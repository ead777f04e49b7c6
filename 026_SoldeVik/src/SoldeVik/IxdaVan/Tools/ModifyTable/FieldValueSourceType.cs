/*
 * Where a field's new value comes from: nothing, another field, or an expression. Each member
 * carries display-name and description keys looked up on the imported Resources type, and explicit
 * numbers keep stored values fixed if members move.
 */
using System;
using SoldeVik.Utils.Configurator.Attributes;
using SoldeVik.IxdaVan.Tools.Tools.ModifyTable;

namespace SoldeVik.IxdaVan.Tools.ModifyTable
{
	[Serializable]
	public enum FieldValueSourceType
	{
		[DisplayNameLocalizable(typeof(Resources), "FieldValueSourceType_None_DisplayName")]
		[DescriptionLocalizable(typeof(Resources), "FieldValueSourceType_None_Description")]
		None = 0,
		[DisplayNameLocalizable(typeof(Resources), "FieldValueSourceType_Field_DisplayName")]
		[DescriptionLocalizable(typeof(Resources), "FieldValueSourceType_Field_Description")]
		Field = 1,
		[DisplayNameLocalizable(typeof(Resources), "FieldValueSourceType_Expression_DisplayName")]
		[DescriptionLocalizable(typeof(Resources), "FieldValueSourceType_Expression_Description")]
		Expression = 2
	}
}
