/*
 * Holds an observable list of ActiveLayer items and acts as a drag source for all of them at once.
 * GetData packs the Layer of every item, in list order, into one stream under the ESRI layers key.
 * This is the same format a single ActiveLayer produces for itself.
 */
namespace BriteTra.Selections
{
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.Linq;
  using System.Windows;
  using IxdaVan;

  public sealed class ActiveLayers :
    ObservableCollection<ActiveLayer>,
    IDragSource2
  {
    public ActiveLayers() { }
    public ActiveLayers(IEnumerable<ActiveLayer> collection) : base(collection) { }

    public DragDropEffects GetDragEffects(object dataContext)
    {
      // by default all drag drop operations are allowed
      return DragDropEffects.All;
    }

    public IDictionary<string, object> GetData(object dataContext)
    {
      // No drag data is offered when the license check fails; callers get null instead of a
      // dictionary.
      if (!SoldeVik.Common.Licensing.License.TimeLimitedLicense.Check(false, false))
      {
        return null;
      }

      IDictionary<string, object> selection = new Dictionary<string, object>();
      selection.Add(DragLayers2SelectionWrapper.DATAOBJECT_ESRILAYERS,
                    DragLayers2SelectionWrapper
                      .CreateDragedDataFromLayers(Items.Select(x => x.Layer)));
      return selection;
    }
  }
}
