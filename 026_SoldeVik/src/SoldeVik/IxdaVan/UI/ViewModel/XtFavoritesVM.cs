using System.Linq;
using SoldeVik.IxdaVan.UI.Properties;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
  public class XtFavoritesVM : XtItemListControlVM
  {
    /// <summary>
    /// Default constructor
    /// </summary>
    public XtFavoritesVM() : base(false)
    {
    }

    protected override XtItems InternalItems => global::IxdaVan.FavoritesHistory.Favorites;

    public override string ClearCommandCaption => Resources.XtItemListControl_ClearFavorites;

    public override void Save()
    {
      //Ensure that all non-favorited history items are removed
      foreach (var item in (from item in Items where !item.IsFavorite select item).ToList())
        Items.Remove(item);

      base.Save();
    }

    public override void Update(XtItemListControlVM other)
    {
      if (other == null)
        return;

      //Ensure all current favorites and history items are stored in the new list
      foreach (var item in other.Items.Where(item => !item.IsFavorite).Intersect(Items.Where(item => item.IsFavorite)))
        Items.Remove(item);

      // Add the other list's favourites that are not already present, so nothing is duplicated.
      foreach (var item in other.Items.Where(item => item.IsFavorite).Except(Items))
        Items.Add(item);

      Save();
    }

    protected override void Clear()
    {
      // Un-mark before clearing so that items shared with the history list stop showing as
      // favourites.
      foreach (var item in Items)
        item.IsFavorite = false;

      base.Clear();
    }
  }
}
