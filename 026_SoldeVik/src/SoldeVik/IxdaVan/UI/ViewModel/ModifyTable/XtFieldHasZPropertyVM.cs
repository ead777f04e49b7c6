/*
 * Field property view model for whether a geometry field carries Z values, read from the geometry
 * definition (false without one) and stored in XML as a boolean; writing back to a field does
 * nothing.
 */
using System.Xml;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools.ModifyTable;

namespace SoldeVik.IxdaVan.UI.ViewModel.ModifyTable
{
	public sealed class XtFieldHasZPropertyVM : XtFieldPropertyVM<bool>
	{
		public XtFieldHasZPropertyVM()
			: base(FieldPropertyType.HasZ)
		{

		}

		protected override bool ReadInternal(IXtField field)
		{
			var geometryDef = field.GeometryDef;
			if (geometryDef == null)
				return false;

			return geometryDef.HasZ;
		}

		protected override void WriteInternal(IXtField field, bool value)
		{

		}

		protected override void ReadXmlInternal(XmlReader reader)
		{
			var @event = reader.MoveToContent();
			// Element text that is not a valid XML boolean such as "true", "false", "1" or "0"
			// throws instead of leaving Value unchanged.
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
