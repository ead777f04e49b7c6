/*
 * How fields were changed: picked from the list or typed.
 */
namespace SoldeVik.IxdaVan.Tools.Statistics
{
	public enum FieldsChangedByType
	{
		ListOfFields,
		Keyboard
	}
}
