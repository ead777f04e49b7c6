/*
 * Identified object combining attribute editing with attachment, relate and hyperlink hosting,
 * plus its source row, selection flags, parent table-of-contents item and tag, and a Delete that
 * returns success and reports an error message through an out parameter.
 */
using ESRI.ArcGIS.Display;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools.IdentifyPro.Attributes;

namespace SoldeVik.IxdaVan.Tools.IdentifyPro
{
	public interface IXtIdentifyObject :
		IObjectAttributes, global::IxdaVan.IAttachmentHost, global::IxdaVan.IRelateHost, global::IxdaVan.IHyperlinkHost
	{
		string DisplayName { get; }

		string Name { get; }

		object Row { get; }

		bool Deleteable { get; }

		bool Selectable { get; }

		bool IsSelected { get; }

		IXtTocItem ParentTocItem { get; }

		object ParentTocItemTag { get; }

		/// <summary>
		/// Deletes object
		/// </summary>
		/// <param name="error">Error message</param>
		/// <returns>Deletion result</returns>
		bool Delete(out string error);
	}
}
