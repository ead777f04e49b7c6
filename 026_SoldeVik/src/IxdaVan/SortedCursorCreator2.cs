/*
 * Returns the selection-aware input cursor, sorted by SortFields when that property is set.
 */
using System;
using SoldeVik.Common.Converters;
using ESRI.ArcGIS.Geodatabase;
using System.Runtime.InteropServices;
using SoldeVik.Common.Properties;

namespace IxdaVan
{
  class SortedCursorCreator2 : SelectionInputCursorCreator
  {
    public string SortFields { get; set; }
    public override ICursor CreateCursor(TrackCancelHelper tracker, out int count)
    {
      var 
        baseCursor = base.CreateCursor(tracker, out count);
      {
        ICursor 
          cursor = baseCursor;
        // An empty SortFields returns the base cursor as it is. Otherwise TableSort reads from it,
        // reports the row count in the tracker message, and returns its own sorted rows.
        if (!string.IsNullOrEmpty(SortFields))
        {
          try
          {
            var 
              tableSort = new TableSortClass()
              {Fields = SortFields, Table = (ITable)Table, Cursor = cursor};
            tracker.Message = string.Format(Resources.TextResource26, count);
            tableSort.Sort(tracker.TrackCancel);
            return tableSort.Rows;
          }

          finally
          {
            // The base cursor is released whether sorting succeeds or throws, because the caller
            // only receives tableSort.Rows.
            if (cursor != null)
            {
              Marshal.ReleaseComObject(cursor);
            }
          }
        }

        else
        {
          return cursor;
        }
      }
    }
  }
}
