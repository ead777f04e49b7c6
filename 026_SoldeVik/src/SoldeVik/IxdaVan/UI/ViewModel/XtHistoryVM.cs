/*
 * Backs a history list with the global history store; updating from another list clears the
 * favorite flag on items that list dropped, then saves.
 */
using System.Linq;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
  public class XtHistoryVM : XtItemListControlVM
  {
    /// <summary>
    /// Default constructor
    /// </summary>
    public XtHistoryVM()
      : base(true)
    {
    }

    protected override XtItems InternalItems => global::IxdaVan.FavoritesHistory.History;

    public override string ClearCommandCaption => SoldeVik.IxdaVan.UI.Properties.Resources.XtItemListControl_ClearHistory;

    /// <summary>
    /// Items stay in place, only their flags change; a null other returns before saving, so nothing
    /// is persisted.
    /// </summary>
    public override void Update(XtItemListControlVM other)
    {
      if (other == null)
        return;

      //Ensure all favorites are out of the list
      foreach (var item in Items.Where(item => item.IsFavorite).Except(other.Items))
        item.IsFavorite = false;

      base.Save();
    }
  }
}
