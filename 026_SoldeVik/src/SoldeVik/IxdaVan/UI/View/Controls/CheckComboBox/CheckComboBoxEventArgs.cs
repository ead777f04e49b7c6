/*
 * Declares only the handler delegate for item-selection-changed events.
 */
namespace SoldeVik.IxdaVan.UI.View.Controls.CheckComboBox
{
	public delegate void ItemSelectionChangedEventHandler(object sender, ItemSelectionChangedEventArgs e);
}
