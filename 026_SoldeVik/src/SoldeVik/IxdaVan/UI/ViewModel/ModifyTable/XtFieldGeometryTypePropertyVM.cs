/*
 * Field property view model for a geometry type, offering five choices through a bindable
 * collection view. The value is read from the field's geometry definition and stored in XML as the
 * enum member's name. Point is the default, both on construction and when a field has no geometry
 * definition. Writing back to a field does nothing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Data;
using System.Xml;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Properties;
using SoldeVik.IxdaVan.Tools.ModifyTable;
using SoldeVik.IxdaVan.UI.Common;

namespace SoldeVik.IxdaVan.UI.ViewModel.ModifyTable
{
	public sealed class XtFieldGeometryTypePropertyVM : XtFieldPropertyVM<XtGeometryType>
	{
		/// <summary>
		/// Matches the Point literal used by the constructor and ReadInternal.
		/// </summary>
		internal const XtGeometryType DefaultGeometryType = XtGeometryType.Point;

		public XtFieldGeometryTypePropertyVM()
			: base(FieldPropertyType.GeometryType)
		{
			Value = XtGeometryType.Point;
			// The list's order (Polygon, Line, Point, Multipoint, Multipatch) is the order the
			// choices appear in through the default view.
			Types = CollectionViewSource.GetDefaultView(new List<EnumUIItem<XtGeometryType>>
			{
				new EnumUIItem<XtGeometryType>(XtGeometryType.Polygon, EnumRes.GeometryType_Polygon),
				new EnumUIItem<XtGeometryType>(XtGeometryType.Line, EnumRes.GeometryType_Line),
				new EnumUIItem<XtGeometryType>(XtGeometryType.Point, EnumRes.GeometryType_Point),
				new EnumUIItem<XtGeometryType>(XtGeometryType.Multipoint, EnumRes.GeometryType_Multipoint),
				new EnumUIItem<XtGeometryType>(XtGeometryType.Multipatch, EnumRes.GeometryType_Multipatch)
			});
		}

		public ICollectionView Types { get; }

		/// <summary>
		/// Any geometry type outside the five listed maps to an empty string.
		/// </summary>
		internal string GetGeometryTypeDisplayName(XtGeometryType geometryType)
		{
			switch (geometryType)
			{
				case XtGeometryType.Point:
					return EnumRes.GeometryType_Point;

				case XtGeometryType.Multipoint:
					return EnumRes.GeometryType_Multipoint;

				case XtGeometryType.Line:
					return EnumRes.GeometryType_Line;

				case XtGeometryType.Polygon:
					return EnumRes.GeometryType_Polygon;

				case XtGeometryType.Multipatch:
					return EnumRes.GeometryType_Multipatch;
			}

			return string.Empty;
		}

		protected override XtGeometryType ReadInternal(IXtField field)
		{
			var geometryDef = field.GeometryDef;
			if (geometryDef == null)
				return XtGeometryType.Point;

			return geometryDef.GeometryType;
		}

		protected override void WriteInternal(IXtField field, XtGeometryType value)
		{
			
		}

		protected override void ReadXmlInternal(XmlReader reader)
		{
			var @event = reader.MoveToContent();
			if (@event == XmlNodeType.Element)
			{
				// Parsing ignores case, so "polygon" is accepted; unrecognized text leaves Value
				// unchanged, although the element has already been consumed.
				if (Enum.TryParse(reader.ReadElementContentAsString(), true, out XtGeometryType geometryType))
					Value = geometryType;
			}
		}

		protected override void WriteXmlInternal(XmlWriter writer)
		{
			// Writes the member name, which ReadXmlInternal parses back.
			writer.WriteValue(Enum.GetName(typeof(XtGeometryType), Value));
		}
	}
}
