/*
 * Limits the input cursor to the table's current selection when UseSelection is set.
 */
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;

namespace SoldeVik.Common.Converters
{
  public class SelectionInputCursorCreator : SimpleInputCursorCreator
  {
    public bool UseSelection { get; set; }
    public override ICursor CreateCursor(TrackCancelHelper tracker, out int count)
    {
      ICursor cursor = default(ICursor);
      if (UseSelection)
      {

        var 
          tableSelection = Table as ITableSelection;
        {
          ITableSelection 
            selection = tableSelection;
          if (selection != null)
          {
            var 
              table = Table as IDisplayTable;
            {
              IDisplayTable 
                displayTable = table;

              // A display table supplies its display selection set; otherwise the table's own
              // SelectionSet is used.
              ISelectionSet 
                selectionSet = table != null ? displayTable.DisplaySelectionSet : selection.SelectionSet;
              if (selectionSet != null)
              {
                count = selectionSet.Count;

                // An empty selection is not used. For example, a selection of 0 rows falls through
                // to the base creator, which searches the whole table and overwrites count with
                // its row count.
                if (count > 0)
                {
                  selectionSet.Search(Filter, Recycling, out cursor);
                  return cursor;
                }
              }
            }
          }
        }

      }


      return base.CreateCursor(tracker, out count);
    }
  }
}
