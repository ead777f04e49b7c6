/*
 * Field property view model for whether a geometry field carries M values, read from the geometry
 * definition (false without one) and stored in XML as a boolean; writing back to a field does
 * nothing.
 */
using System.Xml;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools.ModifyTable;

namespace SoldeVik.IxdaVan.UI.ViewModel.ModifyTable
{
	public sealed class XtFieldHasMPropertyVM : XtFieldPropertyVM<bool>
	{
		public XtFieldHasMPropertyVM()
			: base(FieldPropertyType.HasM)
		{

		}

		protected override bool ReadInternal(IXtField field)
		{
			var geometryDef = field.GeometryDef;
			if (geometryDef == null)
				return false;

			return geometryDef.HasM;
		}

		protected override void WriteInternal(IXtField field, bool value)
		{
			
		}

		protected override void ReadXmlInternal(XmlReader reader)
		{
			var @event = reader.MoveToContent();
			if (@event == XmlNodeType.Element)
				Value = reader.ReadElementContentAsBoolean();
		}

		protected override void WriteXmlInternal(XmlWriter writer)
		{
			// Writes "true" or "false".
			writer.WriteValue(Value);
		}
	}
}
