/*
 * Builds the input cursor over the whole display table and reports how many rows match.
 */
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;

namespace SoldeVik.Common.Converters
{
  public class SimpleInputCursorCreator : InputCursorCreator
  {
    public override ICursor CreateCursor(TrackCancelHelper tracker, out int count)
    {
      var
        tableDefinition = Table as ITableDefinition;
      {
        ITableDefinition
          definition = tableDefinition;
        if (definition != null)
        {
          string
            expression = definition.DefinitionExpression;
          // Merges a non-empty definition expression into Filter, creating the filter first if it
          // is missing. An existing where clause is combined with the expression using text pieces
          // from StringLookup. Because Filter is changed in place, later calls start from the
          // merged clause.
          if (!string.IsNullOrEmpty(expression)
          )
          {
            if (Filter == null)
            {
              Filter = new QueryFilterClass();
            }

            var 
              whereClause = Filter.WhereClause;
            if (!string.IsNullOrEmpty(whereClause))
            {
              expression = global::IxdaVan.StringLookup.Decrypt("", 63552) + whereClause + global::IxdaVan.StringLookup.Decrypt("", 59814) + expression + global::IxdaVan.StringLookup.Decrypt("", 59605);
            }

            Filter.WhereClause = expression;
          }
        }
      }

      // Counts the rows with the same filter the search uses, so count matches the rows the
      // returned cursor yields.
      count = ((ITable)Table).RowCount(Filter);
      return
        ((IDisplayTable)Table).SearchDisplayTable(Filter, Recycling);
    }
  }
}
