/*
 * Declares an attribute that marks a property as customizable; only the default value comes
 * through the constructor, and every other setting is a named argument.
 */
namespace SoldeVik.IxdaVan.Tools.Customization {
	using System;

	/// <summary>
	/// Inherited = false keeps overriding properties in derived classes from picking up the
	/// attribute, and AllowMultiple stays at its default of false.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, Inherited = false)]
	public sealed class XtCustomizablePropertyAttribute : Attribute {
		public XtCustomizablePropertyAttribute( object defaultValue = null ) {
			DefaultValue = defaultValue;
		}
		public object DefaultValue { get; set; }
		public object[] Values { get; set; }
		public object Min { get; set; }
		public object Max { get; set; }
		public string RegistryKey { get; set; }
		public XtCustomizablePropertyApplyOnType ApplyOn { get; set; }
		public bool IsHidden { get; set; }
		public string RegistryPath { get; set; }
		public XtSpecialCustomizablePropertyType SpecialCustomizableProperty { get; set; }
		public string DefaultValueGetterName { get; set; }

		public bool DontSaveToRegistry { get; set; }

		public string ValuesGetterName { get; set; }

		public bool DontSortValues { get; set; }

		public string ValidatorName { get; set; }
	}
}
