/*
 * Declares an attribute that assigns a class to a group, with ShowGroupDescriptions set to true by
 * the constructor, and exposes a string derived from its RegistryKey property through
 * ReflectionUtils.
 */
namespace SoldeVik.IxdaVan.Tools.Customization {
	using System;
	using System.Linq.Expressions;
	using SoldeVik.Utils.Configurator;

	[AttributeUsage(AttributeTargets.Class, Inherited = false)]
	public sealed class XtCustomizableToolAttribute : Attribute {
		public enum Group {
			General,
			Components
		}
		public XtCustomizableToolAttribute( Group group ) {
			XGroup = group;
			ShowGroupDescriptions = true;
		}
		public Group XGroup { get; set; }
		public string RegistryKey { get; set; }
		public bool IsHidden { get; set; }
		public bool ShowGroupDescriptions { get; set; }

		public static class PropertyNames {
			/// <summary>
			/// Declared before RegistryKey because static initializers run in textual order; placed
			/// below it, the expression would still be null when used.
			/// </summary>
			private static readonly Expression<Func<XtCustomizableToolAttribute, string>> registryKeyExpression = these => these.RegistryKey;

			public static readonly string RegistryKey = ReflectionUtils.GetPropertyName( registryKeyExpression );
		}
	}
}
