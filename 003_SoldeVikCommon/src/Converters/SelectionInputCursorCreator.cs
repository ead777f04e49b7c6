/*
 * Builds the input cursor for a table, reading only the selected rows when UseSelection is set and
 * the table exposes a non-empty selection. In every other case it defers to the simple cursor
 * creator, which then supplies both the cursor and the count.
 */
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;

namespace SoldeVik.Common.Converters
{
    public class SelectionInputCursorCreator : SimpleInputCursorCreator
    {
        private bool _useSelection;

        public bool UseSelection
        {
            get { return _useSelection; }
            set { _useSelection = value; }
        }

        public override ICursor CreateCursor(TrackCancelHelper tracker, out int count)
        {
            if (UseSelection)
            {
                ITableSelection selectable = Table as ITableSelection;
                if (selectable != null)
                {
                    ISelectionSet selection;
                    // A display table's display selection set is used in preference to the plain
                    // selection set.
                    IDisplayTable displayTable = Table as IDisplayTable;
                    if (displayTable != null)
                        selection = displayTable.DisplaySelectionSet;
                    else
                        selection = selectable.SelectionSet;
                    if (selection != null)
                    {
                        // This is the size of the selection before Filter applies, so it can
                        // exceed the number of rows the cursor returns.
                        count = selection.Count;
                        // With zero selected rows, control falls through to the base cursor, so
                        // all rows are read rather than none.
                        if (count > 0)
                        {
                            ICursor cursor;
                            // Filter further narrows the selection.
                            selection.Search(Filter, Recycling, out cursor);
                            return cursor;
                        }
                    }
                }
            }
            return base.CreateCursor(tracker, out count);
        }
    }
}
