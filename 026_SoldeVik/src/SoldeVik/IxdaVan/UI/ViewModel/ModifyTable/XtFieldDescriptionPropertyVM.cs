/*
 * Field property view model for a description text, read from a field's raster definition and
 * round-tripped through XML as element text; writing it back to a field does nothing.
 */
using System;
using System.ComponentModel;
using System.Xml;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools.ModifyTable;

namespace SoldeVik.IxdaVan.UI.ViewModel.ModifyTable
{
	public sealed class XtFieldDescriptionPropertyVM : XtFieldPropertyVM<string>
	{
		public XtFieldDescriptionPropertyVM()
			: base(FieldPropertyType.Description)
		{
			
		}

		protected override string ReadInternal(IXtField field)
		{
			string description = null;
			// Any exception while reading the raster definition is swallowed, so the result falls
			// back to an empty string.
			try
			{
				IXtRasterDef rasterDef = field.RasterDef;
				if (rasterDef != null)
					description = rasterDef.Description?.Trim();
			}
			catch
			{
			}

			return description ?? string.Empty;
		}

		protected override void WriteInternal(IXtField field, string value)
		{
			
		}

		protected override void ReadXmlInternal(XmlReader reader)
		{
			if (reader.MoveToContent() != XmlNodeType.Element)
				return;

			// Reading the content consumes the whole element; the text is stored trimmed.
			string xml = reader.ReadElementContentAsString();
			Value = xml?.Trim() ?? string.Empty;
		}

		protected override void WriteXmlInternal(XmlWriter writer)
		{
			// A blank or whitespace-only value writes no text at all.
			if (String.IsNullOrWhiteSpace(Value) == false)
				writer.WriteValue(Value);
		}
	}
}
