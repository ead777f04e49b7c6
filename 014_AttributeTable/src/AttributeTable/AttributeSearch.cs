using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Editor;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.DataSourcesGDB;
using ESRI.ArcGIS.DataSourcesFile;
using ESRI.ArcGIS.DataSourcesRaster;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.AttributeInfo.Presenter.Auxiliary;
using SoldeVik.AttributeInfo.Independent.Enums;
using SoldeVik.AttributeInfo.Independent.Entities;
using SoldeVik.AttributeInfo.Properties;
namespace AttributeTable {
/// <summary>
/// Encapsulates the searching capabilities of the forms.
/// </summary>
internal class AttributeSearch {
/// <summary>
/// Creates a new instance of this type and associates it with the given presenter.
/// </summary>
/// <param name="gridPresenter">The grid presenter to search in.</param>
/// <param name="manager">The table shown by the grid.</param>
internal AttributeSearch(AttributeGridPresenter gridPresenter, RelatedTableManager manager) {
presenter = gridPresenter;
tableManager = manager;
Initialize();
}
/// <summary>
/// Enables us to clear the cache from other sources.
/// </summary>
internal bool NeedsRefresh {
get {
return needsRefresh;
}
set {
needsRefresh = value;
}
}
/// <summary>
/// Reads the SQL syntax of the workspace and builds the lists of searched columns.
/// </summary>
internal void Initialize() {
sqlSyntax = tableManager.SqlSyntax;
upperFunction = (sqlSyntax != null) ? sqlSyntax.GetFunctionName(esriSQLFunctionName.esriSQL_UPPER) : ResourceLoader.LookupString(15674);
castFunction = (sqlSyntax != null) ? sqlSyntax.GetFunctionName(esriSQLFunctionName.esriSQL_CAST) : ResourceLoader.LookupString(15652);
wildcard = (sqlSyntax != null) ? sqlSyntax.GetSpecialCharacter(esriSQLSpecialCharacters.esriSQL_WildcardManyMatch) : ResourceLoader.LookupString(15649);
// This must run before the column lists are built, because IsSearchable reads castFunction.
CheckCastSupport();
ClearCache();
searchColumns = ((GridPresenterBase<RowItem>)presenter).Columns.Where(IsSearchable).Select(column => column.Index).ToList();
RefreshEditColumns();
}
/// <summary>
/// Find a match.
/// </summary>
internal ItemEventArgs FindNext(SearchCriteria searchCriteria, Point startCell) {
// This check runs before any state changes, so a rejected search keeps the previous criteria,
// caches and current cell. Without that predicate bit only whole-field matching is allowed.
// Without SQL syntax the check is skipped.
if(sqlSyntax != null && (sqlSyntax.GetSupportedPredicates() & 1024) == 0 && searchCriteria.TextMatch != TextMatchType.WholeField) {
throw new ApplicationException(ResourceLoader.LookupString(15663));
}
criteria = searchCriteria;
if(searchColumns.Count == 0) {
return new ItemEventArgs(StatusCode.NotFound);
}
if(presenter.CurrentRowIndex2 != -1) {
presenter.SetLoadingState(presenter.CurrentRowIndex2 == presenter.Count);
presenter.CurrentRowIndex2 = -1;
}
if(searchCriteria.IsSameCriteria(lastCriteria) || NeedsRefresh) {
ClearCache();
BuildCache(false);
// The editable cache is filled only during an edit session. Otherwise it stays empty and any
// replace returns NotFound.
if(presenter.Editor.EditState != esriEditState.esriStateNotEditing) {
BuildCache(true);
}
searchStart = DisplayDefaults.HiddenPoint;
currentCell = startCell;
NeedsRefresh = false;
} else if(lastCriteria.Direction != criteria.Direction || (currentCell != startCell && searchStart != DisplayDefaults.HiddenPoint)) {
searchStart = DisplayDefaults.HiddenPoint;
currentCell = startCell;
}
lastCriteria = criteria;
// (-1, -1) means no selected cell, and the search then starts at (0, 0).
if(currentCell == new Point(-1, -1)) {
currentCell = Point.Empty;
}
if(matchingRows.Count == 0) {
return new ItemEventArgs(StatusCode.NotFound);
}
bool replacing = searchCriteria.Source != LoadState.Find;
if(replacing && !editableMatchingRows.Any<int>()) {
return new ItemEventArgs(StatusCode.NotFound);
}
firstMatch = new Point(GetColumnMatches(matchingRows[0], false).First<int>(), matchingRows[0]);
lastMatch = new Point(GetColumnMatches(matchingRows.Last<int>(), false).Last<int>(), matchingRows.Last<int>());
// With no editable rows these hold the hidden point, which the wrap checks compare against.
firstEditableMatch = editableMatchingRows.Any<int>() ? new Point(GetColumnMatches(editableMatchingRows.First<int>(), true).First<int>(), editableMatchingRows.First<int>()) : DisplayDefaults.HiddenPoint;
lastEditableMatch = editableMatchingRows.Any<int>() ? new Point(GetColumnMatches(editableMatchingRows.Last<int>(), true).Last<int>(), editableMatchingRows.Last<int>()) : DisplayDefaults.HiddenPoint;
StatusCode status;
string text;
string message;
if(searchCriteria.Source != LoadState.ReplaceAll) {
if(FindNextMatch(!(criteria.Direction == SearchDirection.Up), replacing)) {
if(replacing) {
text = presenter.GetRow(currentCell.Y).get_Value(currentCell.X).ToString();
text = GeoExtensions.ReplaceFirstOccurrence(text, criteria.FieldName, criteria.SearchText, !criteria.IsCaseSensitive);
// Points are (X = column, Y = row), and the message is 1-based: cell (2, 4) is reported as row 5,
// column 3.
if(presenter.GetCellDisplayValue(currentCell.X, currentCell.Y, text, out message) == ScaleLevel.Invalid) {
MessageBoxes.ShowError(message, string.Format(Resources.StringResource29, currentCell.Y + 1, currentCell.X + 1, text));
} else {
// A cell that no longer matches after the replacement drops out of the caches.
RefreshRowMatches(currentCell.Y);
}
}
// Only a find can complete here, by returning to the anchor cell.
status = (searchStart != DisplayDefaults.HiddenPoint && currentCell.Equals(searchStart) && !replacing) ? StatusCode.SearchCompleted : StatusCode.Found;
// The first match after a reset becomes the anchor for completion and wrap detection.
if(searchStart == DisplayDefaults.HiddenPoint) {
searchStart = currentCell;
}
// Moving up but landing below the start row means the search passed the top. It is reported only
// at the last match, so later matches in the wrapped pass report Found.
if(criteria.Direction == SearchDirection.Up && currentCell.Y > searchStart.Y) {
if((!replacing && currentCell == lastMatch) || (replacing && currentCell == lastEditableMatch)) {
status = StatusCode.WrappedToBottom;
}
}
if(criteria.Direction == SearchDirection.Down && currentCell.Y < searchStart.Y) {
if((!replacing && currentCell == firstMatch) || (replacing && currentCell == firstEditableMatch)) {
status = StatusCode.WrappedToTop;
}
}
if(replacing && status == StatusCode.Found) {
status = StatusCode.Replaced;
}
if(replacing && status == StatusCode.SearchCompleted) {
status = StatusCode.ReplaceCompleted;
}
} else {
status = StatusCode.NotFound;
}
return new ItemEventArgs(currentCell.X, currentCell.Y, status);
}
failedCells.Clear();
// Replace all requires an active edit session. The caches have already been rebuilt at this point.
if(!presenter.IsEditingActive()) {
return new ItemEventArgs(StatusCode.NotEditing);
}
// The result of a fully successful run points back at the cell the user started from.
Point point = currentCell;
// This is a snapshot, because RefreshRowMatches removes rows from editableMatchingRows during the
// loop.
foreach(int current in editableMatchingRows.ToArray()) {
currentCell = new Point(0, current);
RowItem rowItem = presenter.ReadRowValues(currentCell.Y, 0);
// Each pass replaces one occurrence in the same cell until the cell stops matching or lands in
// failedCells, which MatchesCell skips. The loop ends when the next match falls in another row.
while(FindNextMatch(true, true) && currentCell.Y == current) {
text = presenter.GetRow(currentCell.Y).get_Value(currentCell.X).ToString();
text = GeoExtensions.ReplaceFirstOccurrence(text, criteria.FieldName, criteria.SearchText, !criteria.IsCaseSensitive);
presenter.ApplyRowValue(rowItem, currentCell.X, text);
bool failed = false;
// An InvalidCastException during validation leaves failed false, so the row is still stored.
try {
failed = (presenter.GetCellDisplay(currentCell.X, currentCell.Y, text, out message) == ScaleLevel.Invalid);
} catch(InvalidCastException) {
}
if(failed) {
if(!failedCells.Contains(currentCell)) {
failedCells.Add(currentCell);
}
} else {
try {
presenter.StoreRow(false, current, rowItem);
} catch(COMException ex) {
// This COM error only marks the cell as failed and the loop continues. Any other error aborts the
// editor operation before rethrowing.
if(ex.ErrorCode == -2147217395) {
if(!failedCells.Contains(currentCell)) {
failedCells.Add(currentCell);
}
} else {
tableManager.Editor.AbortOperation();
throw;
}
}
}
}
RefreshRowMatches(current);
}
// All rows stored above are committed as one editor operation.
tableManager.Editor.StopOperation(Resources.StringResource08);
if(!failedCells.Any<Point>()) {
return new ItemEventArgs(point.X, point.Y, StatusCode.ReplaceCompleted);
}
List<int> failedColumns = new List<int>();
foreach(Point failedCell in failedCells) {
if(!failedColumns.Contains(failedCell.X)) {
failedColumns.Add(failedCell.X);
}
}
// Failed cells (3,0), (3,5) and (1,2) give columns 3 then 1, each listed once in order of first
// failure.
string report = failedColumns.Aggregate(Resources.StringResource157, AppendColumnLine);
// Cleared so later searches no longer skip these cells.
failedCells.Clear();
return new ItemEventArgs(currentCell.X, currentCell.Y, report, StatusCode.ReplaceFailed);
}
/// <summary>
/// Adds a column to or removes it from the searched columns.
/// </summary>
/// <param name="column">The column that was added or removed.</param>
/// <param name="change">The kind of change.</param>
internal void UpdateSearchColumn(ColumnInfo column, SortDirection change) {
switch(change) {
case SortDirection.Added:
if(!IsSearchable(column)) {
return;
}
// searchColumns stays ascending by index. A new column goes before the first larger index, and its
// editable entry is placed the same way.
if(searchColumns.Count > 0 && searchColumns.Any(index => index > column.Index)) {
int position = searchColumns.IndexOf(searchColumns.First(index => index > column.Index));
searchColumns.Insert(position, column.Index);
if(!column.IsEditable) {
return;
}
if(editColumns.Any(index => index > column.Index)) {
position = editColumns.IndexOf(editColumns.First(index => index > column.Index));
editColumns.Insert(position, column.Index);
} else {
editColumns.Add(column.Index);
}
return;
}
searchColumns.Add(column.Index);
if(column.IsEditable) {
editColumns.Add(column.Index);
}
return;
case SortDirection.Removed:
searchColumns.Remove(column.Index);
editColumns.Remove(column.Index);
return;
default:
throw new ArgumentOutOfRangeException(ResourceLoader.LookupString(15686));
}
}
/// <summary>
/// Adds a column to or removes it from the editable searched columns.
/// </summary>
/// <param name="column">The column that was added or removed.</param>
/// <param name="change">The kind of change.</param>
internal void UpdateEditColumn(ColumnInfo column, SortDirection change) {
switch(change) {
case SortDirection.Added:
if(!IsSearchable(column) || !column.IsEditable) {
return;
}
if(editColumns.Count > 0 && editColumns.Any(index => index > column.Index)) {
int position = editColumns.IndexOf(editColumns.First(index => index > column.Index));
editColumns.Insert(position, column.Index);
return;
}
editColumns.Add(column.Index);
return;
case SortDirection.Removed:
editColumns.Remove(column.Index);
return;
default:
throw new ArgumentOutOfRangeException(ResourceLoader.LookupString(15686));
}
}
/// <summary>
/// Updates the cached matches of a specific row.
/// </summary>
/// <param name="objectId">The object ID of the changed row.</param>
/// <param name="change">The kind of change.</param>
internal void UpdateRowMatch(int objectId, SortDirection change) {
// Converts the object ID into the grid row index, as BuildCache does.
int row = presenter.GetObjectId(objectId);
bool matches;
switch(change) {
case SortDirection.Added:
if(GetColumnMatches(row, false).Any<int>()) {
matchingRows.Add(row);
}
if(GetColumnMatches(row, true).Any<int>()) {
editableMatchingRows.Add(row);
}
return;
case SortDirection.Modified:
matches = GetColumnMatches(row, false).Any<int>();
if(!matches) {
matchingRows.Remove(row);
} else if(!matchingRows.Contains(row)) {
// This inserts before the first larger row to keep the list ascending. LastOrDefault returns 0 on
// an empty list, so an empty list just appends.
if(matchingRows.LastOrDefault<int>() > row) {
matchingRows.Insert(matchingRows.IndexOf(matchingRows.First(other => other > row)), row);
} else {
matchingRows.Add(row);
}
}
matches = GetColumnMatches(row, true).Any<int>();
if(!matches) {
editableMatchingRows.Remove(row);
return;
}
if(!editableMatchingRows.Contains(row)) {
if(editableMatchingRows.LastOrDefault<int>() > row) {
editableMatchingRows.Insert(editableMatchingRows.IndexOf(editableMatchingRows.First(other => other > row)), row);
return;
}
editableMatchingRows.Add(row);
}
return;
case SortDirection.Removed:
matchingRows.Remove(row);
editableMatchingRows.Remove(row);
return;
default:
return;
}
}
/// <summary>
/// Rebuilds the editable search cache, or clears it.
/// </summary>
internal void ResetMatches(bool rebuild) {
if(rebuild) {
RefreshEditColumns();
BuildCache(true);
return;
}
editColumns.Clear();
editableMatchingRows.Clear();
}
private bool IsSearchable(ColumnInfo column) {
// A column must allow nulls and be visible. XML fields are never searched, and non-string fields
// are searched only when a cast function exists.
if(!column.AllowsNullValues() || !column.IsVisible) {
return false;
}
esriFieldType type = tableManager.Table.Fields.get_Field(column.Index).Type;
if(type == esriFieldType.esriFieldTypeXML) {
return false;
}
return castFunction != null || type == esriFieldType.esriFieldTypeString;
}
private void ClearCache() {
matchingRows.Clear();
editableMatchingRows.Clear();
searchValue = string.Empty;
searchStart = DisplayDefaults.HiddenPoint;
currentCell = DisplayDefaults.HiddenPoint;
}
/// <summary>
/// Creates a cache of all matching results in the given table.
/// </summary>
private void BuildCache(bool editableOnly) {
searchValue = criteria.FieldName;
TextMatchType matchType = criteria.TextMatch;
// AnyPart puts the wildcard on both sides, StartOfField only at the end, WholeField nowhere.
// Single quotes are doubled to keep the value one SQL literal, so O'Brien becomes O''Brien.
string pattern = string.Format(ResourceLoader.LookupString(15692), matchType == TextMatchType.WholeField ? ResourceLoader.LookupString(15033) : ResourceLoader.LookupString(15036), matchType == TextMatchType.AnyPart ? wildcard : string.Empty, (searchValue ?? string.Empty).Replace("'", "''"), matchType != TextMatchType.WholeField ? wildcard : string.Empty);
// Upper-casing the pattern matches the upper-cased field expression used when case is ignored.
pattern = criteria.IsCaseSensitive ? pattern : pattern.ToUpper();
List<int> columns = editableOnly ? editColumns : searchColumns;
if(columns.Count == 0) {
return;
}
IList<ColumnInfo> gridColumns = ((GridPresenterBase<RowItem>)presenter).Columns;
// The first column starts the clause, and each further column appends one more term with the same
// pattern.
string whereClause = string.Format(ResourceLoader.LookupString(13322), BuildFieldExpression(gridColumns[columns[0]].Name, !criteria.IsCaseSensitive), pattern);
for(int i = 1; i < columns.Count; i++) {
whereClause += string.Format(ResourceLoader.LookupString(15015), BuildFieldExpression(gridColumns[columns[i]].Name, !criteria.IsCaseSensitive), pattern);
}
ICursor cursor = null;
try {
try {
cursor = tableManager.IsRelated ? GeoExtensions.SearchDisplayTable(tableManager.DisplayTable, whereClause, tableManager.Table.OIDFieldName, true) : GeoExtensions.SearchTable(tableManager.Table, whereClause, tableManager.Table.OIDFieldName, true);
}
catch(Exception ex) {
// The error is shown and then rethrown, and the finally block still releases the cursor.
MessageBoxes.ShowError(ex.ToString(), Resources.StringResource158);
throw;
}
if(cursor != null) {
IRow row;
while((row = cursor.NextRow()) != null) {
if(row.HasOID) {
int item = presenter.GetObjectId(row.OID);
if(editableOnly) {
editableMatchingRows.Add(item);
} else {
matchingRows.Add(item);
}
}
}
if(editableOnly) {
// Sorted ascending because FindNextMatch and the wrap checks rely on row order.
editableMatchingRows.Sort();
} else {
matchingRows.Sort();
}
}
}
finally {
if(cursor != null) {
// The COM cursor is released at once rather than left to the finalizer.
Marshal.ReleaseComObject(cursor);
}
}
}
/// <summary>
/// Searches the current row and then the next cached row for a value.
/// This method will short-circuit on a positive result.
/// This method returns true when it locates a result, otherwise returns false.
/// </summary>
/// <param name="forward">True to search forward, false to search backward.</param>
/// <param name="editableOnly">True to only search editable cells.</param>
/// <returns>Whatever the method found a match or not.</returns>
private bool FindNextMatch(bool forward, bool editableOnly) {
// Find moves strictly past the current cell, but replace includes it (offset 1 turns "column > X"
// into "column >= X"). After one occurrence in a cell is replaced, the same cell is tested again
// for further occurrences.
int offset = editableOnly ? 1 : 0;
List<int> columns = editableOnly ? searchColumns.Where(editColumns.Contains).ToList<int>() : searchColumns;
if(forward) {
int first = columns.FindIndex(column => column > currentCell.X - offset);
if(first >= 0) {
for(int i = first; i < columns.Count; i++) {
if(MatchesCell(currentCell.Y, i, editableOnly, false)) {
return true;
}
}
}
} else {
int last = columns.FindLastIndex(column => column < currentCell.X + offset);
if(last >= 0) {
for(int j = last; j >= 0; j--) {
if(MatchesCell(currentCell.Y, j, editableOnly, false)) {
return true;
}
}
}
}
// This guard keeps First/Last off an empty list. matchingRows is already known to be non-empty
// when FindNext reaches here.
if(editableOnly && editableMatchingRows.Count == 0) {
return false;
}
List<int> rows = editableOnly ? editableMatchingRows : matchingRows;
if(forward) {
// Take the first cached row after the current one, or wrap to the first. With rows [2, 5, 9],
// current row 5 gives 9 and current row 9 gives 2. Only that one row is scanned.
int nextRow = (rows.Last<int>() > currentCell.Y) ? rows.First(IsAfterCurrentRow) : rows.First<int>();
for(int i = 0; i < columns.Count; i++) {
if(MatchesCell(nextRow, i, editableOnly, false)) {
return true;
}
}
return false;
}
// This mirrors the forward case. With rows [2, 5, 9], current row 2 wraps to 9.
int previousRow = (rows.First<int>() < currentCell.Y) ? rows.Last(IsBeforeCurrentRow) : rows.Last<int>();
for(int j = columns.Count - 1; j >= 0; j--) {
if(MatchesCell(previousRow, j, editableOnly, false)) {
return true;
}
}
return false;
}
/// <summary>
/// Searches a given column on a particular row.
/// This method returns true when it locates a result, otherwise returns false.
/// </summary>
/// <param name="row">The row to search.</param>
/// <param name="columnPosition">The position of the column in the searched columns.</param>
/// <param name="editableOnly">True to only accept editable cells.</param>
/// <param name="peekOnly">True to leave the current cell where it is.</param>
/// <returns>Whatever the method found a match or not.</returns>
private bool MatchesCell(int row, int columnPosition, bool editableOnly, bool peekOnly) {
if(editableOnly && !editColumns.Contains(columnPosition)) {
return false;
}
// columnPosition indexes searchColumns, not the grid's columns.
int column = searchColumns[columnPosition];
if(failedCells.Contains(new Point(column, row))) {
return false;
}
string text = presenter.GetRow(row).get_Value(column).ToString();
// searchValue is the same value BuildCache queried for, so in-memory matching follows the SQL
// criteria.
if(!IsMatch(text, searchValue)) {
return false;
}
if(!peekOnly) {
currentCell = new Point(column, row);
}
return true;
}
/// <summary>
/// Returns the columns of the given row that match.
/// </summary>
private IEnumerable<int> GetColumnMatches(int row, bool editableOnly) {
List<int> columns = editableOnly ? editColumns : searchColumns;
return columns.Where((column, position) => MatchesCell(row, position, editableOnly, true));
}
/// <summary>
/// Removes a row from the caches when it no longer matches.
/// </summary>
/// <param name="row">The row.</param>
private void RefreshRowMatches(int row) {
if(!GetColumnMatches(row, false).Any<int>()) {
matchingRows.Remove(row);
editableMatchingRows.Remove(row);
return;
}
if(!GetColumnMatches(row, true).Any<int>()) {
editableMatchingRows.Remove(row);
}
}
private bool IsMatch(string value, string search) {
StringComparison stringComparison = criteria.IsCaseSensitive ? StringComparison.InvariantCulture : StringComparison.InvariantCultureIgnoreCase;
switch(criteria.TextMatch) {
case TextMatchType.AnyPart:
return value.IndexOf(search, stringComparison) >= 0;
case TextMatchType.WholeField:
return value.Equals(search, stringComparison);
case TextMatchType.StartOfField:
return value.StartsWith(search, stringComparison);
default:
throw new ArgumentOutOfRangeException();
}
}
/// <summary>
/// Creates the list of searchable columns that can be edited in the current edit session.
/// </summary>
private void RefreshEditColumns() {
// Outside an edit session no column counts as editable.
editColumns = (presenter.Editor.EditState == esriEditState.esriStateNotEditing) ? new List<int>() : ((GridPresenterBase<RowItem>)presenter).Columns.Where(column => column.IsEditable).Where(IsSearchable).Select(column => column.Index).ToList<int>();
}
/// <summary>
/// Checks to see if the underlying data table is in a workspace where non-text fields cannot be searched.
/// </summary>
private void CheckCastSupport() {
// Casting is turned off for CAD and ArcInfo workspaces, and for related tables in file geodatabase
// and raster workspaces. Only string fields are then searchable.
IWorkspaceFactory workspaceFactory = tableManager.Workspace.WorkspaceFactory;
if(IsWorkspaceFactory(workspaceFactory, typeof(CadWorkspaceFactoryClass))) {
castFunction = null;
}
if(IsWorkspaceFactory(workspaceFactory, typeof(ArcInfoWorkspaceFactoryClass))) {
castFunction = null;
}
if(IsWorkspaceFactory(workspaceFactory, typeof(FileGDBWorkspaceFactoryClass)) && tableManager.IsRelated) {
castFunction = null;
}
if(IsWorkspaceFactory(workspaceFactory, typeof(RasterWorkspaceFactoryClass)) && tableManager.IsRelated) {
castFunction = null;
}
}
private static bool IsWorkspaceFactory(IWorkspaceFactory workspaceFactory, Type factoryType) {
// The factory's class ID is compared with the class GUID, ignoring case.
return string.Equals(((IUID)workspaceFactory.GetClassID()).Value.ToString(), factoryType.GUID.ToString(ResourceLoader.LookupString(12334)), StringComparison.InvariantCultureIgnoreCase);
}
/// <summary>
/// Produces the field expression used in the WHERE clause.
/// </summary>
/// <param name="fieldName">The name of the field.</param>
/// <param name="ignoreCase">True to compare in upper case.</param>
/// <returns>The field expression.</returns>
private string BuildFieldExpression(string fieldName, bool ignoreCase) {
IWorkspaceFactory workspaceFactory = tableManager.Workspace.WorkspaceFactory;
// Access workspaces never cast the field, even when a cast function exists.
if(IsWorkspaceFactory(workspaceFactory, typeof(AccessWorkspaceFactoryClass))) {
return string.Format(ResourceLoader.LookupString(15019), ignoreCase ? upperFunction : string.Empty, fieldName);
}
if(castFunction != null) {
return string.Format(ResourceLoader.LookupString(14992), ignoreCase ? upperFunction : string.Empty, castFunction, fieldName);
}
return string.Format(ResourceLoader.LookupString(15019), ignoreCase ? upperFunction : string.Empty, fieldName);
}
/// <summary>
/// Appends a line naming the given column.
/// </summary>
/// <param name="text">The text so far.</param>
/// <param name="column">The column index.</param>
/// <returns>The finished string.</returns>
private string AppendColumnLine(string text, int column) {
// column + 1 gives the 1-based column number.
return text + string.Format(ResourceLoader.LookupString(15092), column + 1, ((GridPresenterBase<RowItem>)presenter).Columns[column].Name);
}
/// <summary>
/// Simple enough.
/// </summary>
/// <param name="row">The row index to test.</param>
/// <returns>Whatever the row is greater than the current row.</returns>
private bool IsAfterCurrentRow(int row) {
return row > currentCell.Y;
}
/// <summary>
/// Another method similar to the above, just reversed.
/// </summary>
/// <param name="row">The row index to test.</param>
/// <returns>Whatever the row is less than the current row.</returns>
private bool IsBeforeCurrentRow(int row) {
return row < currentCell.Y;
}
private readonly AttributeGridPresenter presenter;
private readonly RelatedTableManager tableManager;
private readonly List<int> matchingRows = new List<int>();
private readonly List<int> editableMatchingRows = new List<int>();
private readonly List<Point> failedCells = new List<Point>();
private ISQLSyntax sqlSyntax;
private string upperFunction;
private string castFunction;
private string wildcard;
private List<int> searchColumns;
private List<int> editColumns;
private string searchValue;
private Point searchStart;
private Point currentCell;
private SearchCriteria lastCriteria;
private SearchCriteria criteria;
private Point firstMatch;
private Point lastMatch;
private Point firstEditableMatch;
private Point lastEditableMatch;
private bool needsRefresh;
}
}
