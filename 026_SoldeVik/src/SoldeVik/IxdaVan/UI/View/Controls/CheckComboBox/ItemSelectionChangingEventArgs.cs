/*
 * Declares only the handler delegate for item-selection-changing events.
 */
namespace SoldeVik.IxdaVan.UI.View.Controls.CheckComboBox
{
	public delegate void ItemSelectionChangingEventHandler(object sender, ItemSelectionChangingEventArgs e);
}
