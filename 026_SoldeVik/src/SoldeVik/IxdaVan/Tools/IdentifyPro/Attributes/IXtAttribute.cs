using ESRI.ArcGIS.Geodatabase;
using SoldeVik.IxdaVan.Tools.IdentifyPro.Hyperlinks;

namespace SoldeVik.IxdaVan.Tools.IdentifyPro.Attributes
{
	/// <summary>
	/// A single field value with its schema details for identify display and editing.
	/// </summary>
	public interface IXtAttribute
	{
		/// <summary>
		/// Attribute alias
		/// </summary>
		string Alias { get; }

		/// <summary>
		/// Attribute name
		/// </summary>
		string Name { get; }

		/// <summary>
		/// Attribute value
		/// </summary>
		object Value { get; set; }

		/// <summary>
		/// Attribute row
		/// </summary>
		object Row { get; }

		/// <summary>
		/// Gets formatted or unformatted attribute value
		/// </summary>
		/// <param name="formatted">Output text value will be formatted</param>
		/// <returns>Text representation of the attributehav value</returns>
		string GetValueAsText(bool formatted = true);

		/// <summary>
		/// Field length taken from the field definition.
		/// </summary>
		int Length { get; }

		bool HasSubtypes { get; }

		global::IxdaVan.SubtypeCatalog Subtypes { get; }

		/// <summary>
		/// Has range definition
		/// </summary>
		bool HasRange { get; }

		/// <summary>
		/// Range
		/// </summary>
		RangeDomain Range { get; }

		/// <summary>
		/// Has coded value or sub type list 
		/// </summary>
		bool HasCodedValues { get; }

		/// <summary>
		/// Coded value or sub type list
		/// </summary>
		global::IxdaVan.CodedValueDictionary CodedValues { get; }

		/// <summary>
		/// Position of the field within the row.
		/// </summary>
		int Index { get; }

		bool IsEditable { get; }

		/// <summary>
		/// True while an edit to the value has not yet been saved or discarded.
		/// </summary>
		bool IsDirty { get; }

		bool IsVisible { get; set; }

		/// <summary>
		/// Drives formatting and the choice of editor.
		/// </summary>
		XtAttributeType Type { get; }

		bool IsJoined { get; }

		bool IsRelateKey { get; }

		/// <summary>
		/// Disgards the attribute
		/// </summary>
		void Discard();
	}
}
