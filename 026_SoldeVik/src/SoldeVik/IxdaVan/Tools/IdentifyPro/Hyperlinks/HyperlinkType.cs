/*
 * Hyperlink target kinds; explicit numbers keep values fixed if members are reordered.
 */
namespace SoldeVik.IxdaVan.Tools.IdentifyPro.Hyperlinks
{
	public enum HyperlinkType
	{
		URL = 0,
		Document = 1,
		Script = 2,
		Macro = 3
	}
}
