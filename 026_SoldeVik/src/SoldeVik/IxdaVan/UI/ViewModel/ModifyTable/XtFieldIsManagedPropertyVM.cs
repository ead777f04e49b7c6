/*
 * Field property view model for a managed flag read from a field's raster definition, false when
 * it is absent or reading it throws, and stored in XML as a boolean; writing back to a field does
 * nothing.
 */
using System.Xml;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools.ModifyTable;

namespace SoldeVik.IxdaVan.UI.ViewModel.ModifyTable
{
	public sealed class XtFieldIsManagedPropertyVM : XtFieldPropertyVM<bool>
	{
		public XtFieldIsManagedPropertyVM()
			: base(FieldPropertyType.IsManaged)
		{

		}

		protected override bool ReadInternal(IXtField field)
		{
			// Exceptions from the raster definition are swallowed and treated as false.
			try
			{
				IXtRasterDef rasterDef = field.RasterDef;
				return rasterDef?.IsManaged ?? false;
			}
			catch
			{
			}

			return false;
		}

		protected override void WriteInternal(IXtField field, bool value)
		{
			
		}

		protected override void ReadXmlInternal(XmlReader reader)
		{
			if (reader.MoveToContent() == XmlNodeType.Element)
				Value = reader.ReadElementContentAsBoolean();
		}

		protected override void WriteXmlInternal(XmlWriter writer)
		{
			writer.WriteValue(Value);
		}
	}
}
