using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using SoldeVik.Utils.Configurator;
using SoldeVik.Utils.Configurator.Configs.Base;

namespace MetadataEditor.Common.Configurator
{
	/// <summary>
	/// Provides a <see cref="StringConverter" /> that offers the available
	/// metadata template names as standard values.
	/// </summary>
	public sealed class MetadataEditorTemplateConverter : StringConverter
	{
		/// <summary>
		/// Returns whether this object supports a standard set of values that can be picked from a list, using the specified context.
		/// </summary>
		/// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext" /> that provides a formatting context.</param>
		/// <returns>
		/// true if <see cref="M:System.ComponentModel.TypeConverter.GetStandardValues" /> should be called to find a common set of values the object supports; otherwise, false.
		/// </returns>
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		/// <summary>
		/// Returns a collection of standard values valid for the given context.
		/// </summary>
		/// <param name="context">A formatter context. This object can be used to get additional information about the environment this converter is being invoked from.<br /></param>
		/// <returns>
		/// A <see cref="T:System.ComponentModel.TypeConverter.StandardValuesCollection" /> that holds a standard set of valid values.
		/// </returns>
		/// <inheritdoc />
		public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			List<string> templateNames = new List<string>();

			templateNames.Add("(None)");

			var dynObject = context.Instance as DynamicObject<TopConfig>;
			var mmObject = dynObject != null ? dynObject.WrappedTypedObject as MetadataEditorConfig : null;

			TemplatesStorage storage = new TemplatesStorage(mmObject != null ? mmObject.MetadataStandard : string.Empty);
			var templates = storage.GetTemplatesNames();

			templateNames.AddRange(templates.Select(Path.GetFileNameWithoutExtension).Distinct());

			return new StandardValuesCollection(templateNames);
		}

		/// <summary>
		/// Returns whether the collection of standard values returned from
		/// <see cref="M:System.ComponentModel.TypeConverter.GetStandardValues" /> is an exclusive list.
		/// </summary>
		/// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext" /> that provides a formatting context.</param>
		/// <returns>
		/// true if the <see cref="T:System.ComponentModel.TypeConverter.StandardValuesCollection" /> returned from <see cref="M:System.ComponentModel.TypeConverter.GetStandardValues" />
		/// is an exhaustive list of possible values; false if other values are possible.
		/// </returns>
		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			return true;
		}
	}
}
