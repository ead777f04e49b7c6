/*
 * Routes the attribute grid's menu and toolbar tokens to ArcGIS dialogs and operations on the
 * table held by RelatedTableManager, with AttributeGridPresenter supplying the layer, selection
 * and row state. Most commands build a temporary ArcGIS object, such as a wizard, table view or
 * hidden table window, run it modally against the handle from ColumnCount2, then refresh the
 * presenter. The query form is the exception: it is modeless, owned by myMainWindow, and raises
 * selection requests back into Query until it closes. GetTableWindow supplies the hidden table
 * window that several members use, and each caller destroys that window after use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.CartoUI;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.GeoDatabaseUI;
using ESRI.ArcGIS.Geometry;
using SoldeVik.AttributeInfo.Independent.Entities;
using SoldeVik.AttributeInfo.Presenter.Auxiliary;
using SoldeVik.AttributeInfo.Properties;
using SoldeVik.AttributeInfo.UI;
using SoldeVik.Common.UI;
using Resources = SoldeVik.AttributeInfo.Properties.Resources;
using SoldeVik.Utils.Logging;

namespace AttributeTable
{
    internal partial class TableCommandHandler
    {
        private readonly RelatedTableManager myTable;
        private readonly AttributeGridPresenter myView;
        private readonly IWin32Window myMainWindow;

        internal TableCommandHandler(AttributeGridPresenter view, RelatedTableManager table)
        {
            myView = view;
            myTable = table;
            // Wraps the same handle that is passed as the parent to every modal dialog, so
            // modeless forms and message boxes get a matching owner.
            myMainWindow = new ArcMapWindow(myView.ColumnCount2);
        }

        /// <summary>
        /// Returns true only for cases that return directly; selection, sort, zoom and query cases
        /// break and fall through to false, as do unknown tokens.
        /// </summary>
        internal bool HandleCommand(TokenKind action)
        {
            switch (action)
            {
                case TokenKind.QueryAttributes:
                    OpenQueryForm();
                    break;
                case TokenKind.SortColumns:
                    myView.BuildSortExpression();
                    break;
                case TokenKind.SwitchSelection:
                    // A null filter covers every row, so XOR flips the selection state of each
                    // row.
                    myView.SelectByFilter(null, esriSelectionResultEnum.esriSelectionResultXOR);
                    break;
                case TokenKind.SelectAll:
                    myView.SelectByFilter(null, esriSelectionResultEnum.esriSelectionResultNew);
                    break;
                case TokenKind.ZoomToSelected:
                    // Passes the presenter's IsModified flag where the zoom-to-all case below
                    // passes false; -1 is passed in both cases.
                    myView.ZoomToSelection(myView.IsModified, -1);
                    break;
                case TokenKind.ZoomToAll:
                    myView.ZoomToSelection(false, -1);
                    break;
                case TokenKind.UnselectHighlighted:
                    // These two commands do nothing unless IsModified is set; otherwise
                    // SelectedRows2 is removed from the selection (difference) or toggled against
                    // it (symmetric difference).
                    if (myView.IsModified)
                        myView.CombineSelection(myView.SelectedRows2, esriSetOperation.esriSetDifference);
                    break;
                case TokenKind.ToggleHighlighted:
                    if (myView.IsModified)
                        myView.CombineSelection(myView.SelectedRows2, esriSetOperation.esriSetSymDifference);
                    break;
                case TokenKind.AddField:
                    ShowFields();
                    return true;
                case TokenKind.Join:
                    var joinDataForm = new JoinDataClass();
                    joinDataForm.Application = myView.Application;
                    JoinDataClass joinData = joinDataForm;
                    // The layer takes precedence; with neither a layer nor a standalone table
                    // there is nothing to join, so an ApplicationException is raised.
                    if (myView.Layer != null)
                        joinData.Layer = myView.Layer;
                    else if (myView.StandaloneTable != null)
                        joinData.StandaloneTable = myTable.StandaloneTable;
                    else
                        throw new ApplicationException(ResourceLoader.LookupString(13902));
                    joinData.DoModal(myView.ColumnCount2);
                    // The join dialog can add or drop columns, so the grid re-checks its column
                    // set after the dialog closes.
                    myView.RefreshIfColumnsChanged();
                    return true;
                case TokenKind.Relate:
                    var relateDataForm = new RelateDataClass();
                    relateDataForm.Application = myView.Application;
                    relateDataForm.RelateOrigin = myTable.Table;
                    IRelateData2 relateData = relateDataForm;
                    if (myView.Layer != null)
                        relateData.Layer = myView.Layer;
                    else if (myTable.StandaloneTable != null)
                        relateData.StandaloneTable = myTable.StandaloneTable;
                    else
                        throw new ApplicationException(ResourceLoader.LookupString(13902));
                    // A null result means no relationship class was produced, and the table and
                    // grid are left unchanged.
                    var newRelationshipClass = relateData.DoModal(myView.ColumnCount2);
                    if (newRelationshipClass != null)
                    {
                        ((IRelationshipClassCollectionEdit)myTable.Table).AddRelationshipClass(newRelationshipClass);
                        myView.RefreshRelationships();
                    }
                    return true;
                case TokenKind.CreateGraph:
                    OpenGraph();
                    return true;
                case TokenKind.AddTableToLayout:
                    AddTableToLayout();
                    return true;
                case TokenKind.TableOptions:
                    ExecuteTableCommand();
                    return true;
                case TokenKind.Reports:
                    // These three commands run an application command looked up from resources and
                    // pass its success back as the return value.
                    return GeoExtensions.ExecuteCommand(myView.Application, ResourceLoader.LookupString(14323), -1);
                case TokenKind.Print:
                    return GeoExtensions.ExecuteCommand(myView.Application, ResourceLoader.LookupString(14276), -1);
                case TokenKind.Appearance:
                    return GeoExtensions.ExecuteCommand(myView.Application, ResourceLoader.LookupString(14123), -1);
                case TokenKind.Export:
                    return Export();
                case TokenKind.CalculateNulls:
                    ExecuteNullCalculator();
                    return true;
            }
            return false;
        }

        private void OpenQueryForm()
        {
            QueryAttributesForm form = new QueryAttributesForm(myTable);
            // Selection requests from the open form go to Query; FormClosed detaches both handlers
            // again.
            form.SelectionRequested += Query;
            form.FormClosed += FormClosed;
            form.Show(myMainWindow);
        }

        void FormClosed(object sender, FormClosedEventArgs e)
        {
            // Detaches both handlers so a closed form keeps no reference to this handler.
            QueryAttributesForm queryForm = sender as QueryAttributesForm;
            if (queryForm != null)
                queryForm.SelectionRequested -= Query;

            Form form = sender as Form;
            if (form != null)
                form.FormClosed -= FormClosed;
        }

        /// <summary>
        /// Applies the form's filter and selection method; a COM failure is logged and reported
        /// instead of propagating back into the form.
        /// </summary>
        void Query(object sender, SelectionEventArgs e)
        {
            try
            {
                myView.SelectByFilter(e.QueryFilter, e.SelectionResult);
            }
            catch (COMException exception)
            {
                Logger.Error(exception, ResourceLoader.LookupString(14193));
                IWin32Window owner = myMainWindow;
                Form form = sender as Form;
                // The message box is parented to the query form while its window still exists,
                // otherwise to the main window.
                if (form != null && form.IsHandleCreated)
                    owner = form;
                MessageBox.Show(owner, Resources.StringResource159, Resources.StringResource168, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        /// <summary>
        /// Each get or set builds a hidden table window, reads or writes the alias-heading setting
        /// on its control, then destroys it.
        /// </summary>
        internal bool ShowAliasNames
        {
            get
            {
                var tableWindow = GetTableWindow();
                var text = ((ITableView3) tableWindow.TableControl).ShowAliasNamesInColumnHeadings;
                ((IDataWindow2) tableWindow).Destroy();
                return text;
            }
            set
            {
                var tableWindow = GetTableWindow();
                ((ITableView3)tableWindow.TableControl).ShowAliasNamesInColumnHeadings = value;
                ((IDataWindow2)tableWindow).Destroy();
            }
        }

        private void OpenGraph()
        {
            DataGraphTWizardClass dataGraphTWizardClass = new DataGraphTWizardClass();
            dataGraphTWizardClass.Application = myView.Application;
            IDataGraphTWizard dataGraphTWizard = dataGraphTWizardClass;
            dataGraphTWizard.SelectDataSource(myTable.Table);
            dataGraphTWizard.DoModal(myView.ColumnCount2);
            IDataGraphT myDataGraph = dataGraphTWizard.DataGraphT;
            // A null graph means the wizard produced nothing, so nothing is added to the document.
            if (myDataGraph == null)
            {
                return;
            }
            ((IDataGraphCollection)myTable.MxDocument).AddDataGraph((IDataGraphBase)myDataGraph);
            DataGraphWindowClass dataGraphWindowClass = new DataGraphWindowClass();
            dataGraphWindowClass.DataGraphBase = (IDataGraphBase)myDataGraph;
            dataGraphWindowClass.Application = myView.Application;
            IDataWindow dataWindow2 = dataGraphWindowClass;
            dataWindow2.Show(true);
        }

        private void ExecuteTableCommand()
        {
            var tableWindow = GetTableWindow();
            var mView = tableWindow.TableControl;
            // Copies the table's current selection into the hidden window's control, and mirrors
            // IsModified in ShowSelected, so the option command sees the same rows as the grid.
            var newSet = ((ITableSelection)myTable.Table).SelectionSet;
            mView.UpdateSelection(newSet);
            tableWindow.ShowSelected = myView.IsModified;
            ((ITableView)tableWindow.TableControl).ShowSelected = myView.IsModified;
            ((ITableControl3)tableWindow.TableControl).ExecuteOptionCommand((esriTableViewOptions)11);
            ((IDataWindow2)tableWindow).Destroy();
        }

        /// <summary>
        /// The field calculator on the whole table, with no field chosen yet; the rows are read
        /// again afterwards.
        /// </summary>
        private void ExecuteNullCalculator()
        {
            ICalculatorUI2 calculator = new CalculatorUIClass();
            calculator.Table = myTable.Table;
            calculator.DoModal(myView.ColumnCount2);
            myView.RefreshRows();
        }

        private void AddTableToLayout()
        {
            TableFrameClass tableFrameClass = new TableFrameClass();
            tableFrameClass.Table = myTable.Table;
            tableFrameClass.StartCol = 0;
            tableFrameClass.StartRow = 0;
            ITableFrame tableFrame = tableFrameClass;

            // With the ratio flag, Expand scales around the centre: printable bounds of 10 by 8
            // page units become 6 by 4. The pixel rectangle truncates these, so a width of 6.7
            // gives 6.
            IEnvelope bounds = myTable.MxDocument.PageLayout.Page.PrintableBounds.Envelope;
            bounds.Expand(0.6, 0.5, true);
            tagRECT position = new tagRECT { top = 0, left = 0, right = (int)bounds.Width, bottom = (int)bounds.Height };

            ITableProperty tableProperty = myTable.CharacteristicsCopier.GetTableProperty(myTable);
            tableFrame.TableProperty = tableProperty;
            // The page layout is made the active view before the table view is shown and the frame
            // is added to it.
            myTable.MxDocument.ActiveView = (IActiveView)myTable.MxDocument.PageLayout;

            TableViewClass tableViewClass = new TableViewClass();
            tableViewClass.Table = myTable.Table;
            tableViewClass.SelectionSet = ((ITableSelection)myTable.Table).SelectionSet;
            tableViewClass.ShowSelected = myView.IsModified;
            ITableView tableView = tableViewClass;
            ((ITableControl3)tableView).Redraw();
            tableView.Show(myView.ColumnCount2, ref position, true);
            tableFrame.TableView = tableView;

            IObjectCopy objectCopy = new ObjectCopyClass();
            ITableFrame frameCopy = (ITableFrame)objectCopy.Copy(tableFrame);

            List<IFieldInfo> fieldInfos = new List<IFieldInfo>();
            // Collects one IFieldInfo per field index of the manager so TableFieldView can pair
            // them with the table's fields.
            for (int i = 0; i < myTable.FieldCount; i++)
            {
                fieldInfos.Add(myTable.GetFieldInfo(i));
            }

            TableFieldView tableFields = new TableFieldView(myTable.Table.Fields, fieldInfos);
            for (int i = 0; i < myTable.Table.Fields.FieldCount; i++)
            {
                // Field widths are taken from HiddenColumns2 by field position, so that list must
                // have at least as many entries as the table has fields.
                tableFields.set_FieldWidth(myTable.Table.Fields.get_Field(i).Name, myView.HiddenColumns2[i]);
            }

            StringBuilder fieldOrder = new StringBuilder();
            IList<ColumnInfo> columns = ((GridPresenterBase<RowItem>)myView).Columns;
            // The layout table follows the grid's on-screen column order and leaves out custom
            // columns. For example, fields at indexes 0, 1 and 2 displayed at positions 2, 0 and 1
            // come out as field 1, then 2, then 0, joined by the looked-up separator.
            foreach (ColumnInfo column in columns.OrderBy(c => c.IndexDisplayed).Where(c => !c.IsCustom))
            {
                if (fieldOrder.Length > 0)
                    fieldOrder.Append(ResourceLoader.LookupString(13496));
                fieldOrder.Append(myTable.Table.Fields.get_Field(column.Index).Name);
            }
            tableFields.FieldOrder = fieldOrder.ToString();
            ((ITableViewTableFields)frameCopy.TableView).TableFields = (ITableFields)tableFields;

            IGraphicsContainer graphicsContainer = (IGraphicsContainer)myTable.MxDocument.PageLayout;
            IElement element = (IElement)frameCopy;
            element.Geometry = bounds;
            // The copied frame takes the scaled bounds as its geometry, and the layout is
            // refreshed so it appears at once.
            graphicsContainer.AddElement(element, 0);
            myTable.MxDocument.ActiveView.Refresh();
        }

        private bool Export()
        {
            // The source dataset's name is what the export reads from.
            IDatasetName datasetName = myTable.Dataset.FullName as IDatasetName;

            IExportOperation exportOp = new ExportOperationClass();

            // Offers a selected-records export only when there is something to export: any rows at
            // all while IsModified is set, otherwise at least one selected row.
            bool canExportSelected = myView.IsModified
                                         ? myView.Count > 0
                                         : myView.SelectedRows2.Count > 0;
            bool addToMap;
            esriExportTableOptions exportOption;
            IDatasetName outputName = exportOp.GetOptions(null, string.Empty, canExportSelected, false,
                                                          myView.ColumnCount2, out addToMap, out exportOption);
            // A null output name means the export dialog was cancelled, and false is returned.
            if (outputName == null)
                return false;

            if (exportOption == esriExportTableOptions.esriExportAllRecords)
            {
                exportOp.ExportTable(datasetName, null, null, outputName, myView.ColumnCount2);
            }
            else
            {
                // Starts from an empty ID-based selection set and fills it with the grid's row
                // ids: all RowIds while IsModified is set, otherwise only VisibleRowIds.
                ISelectionSet selection = myTable.Table.Select(null, esriSelectionType.esriSelectionTypeIDSet,
                                                               esriSelectionOption.esriSelectionOptionEmpty,
                                                               null);
                GeoExtensions.AddIds(selection, myView.IsModified ? myView.RowIds : myView.VisibleRowIds);
                exportOp.ExportTable(datasetName, null, selection, outputName, myView.ColumnCount2);
            }
            return true;
        }

        /// <summary>
        /// Throws an ApplicationException when there is neither a layer nor a standalone table. The
        /// caller owns the returned window and must call Destroy on it when done.
        /// </summary>
        private ITableWindow2 GetTableWindow()
        {
            var tableWindow = new TableWindowClass();
            tableWindow.Application = myView.Application;
            if (myView.Layer != null)
                tableWindow.Layer = myView.Layer;
            else if (myTable.StandaloneTable != null)
                tableWindow.StandaloneTable = myTable.StandaloneTable;
            else
                throw new ApplicationException(ResourceLoader.LookupString(13902));
            tableWindow.TableSelectionAction = (esriTableSelectionActions)2;
            // Showing and then hiding creates the window and its table control while leaving
            // nothing on screen.
            tableWindow.Show(true);
            tableWindow.Show(false);
            return tableWindow;
        }

        private void ShowFields()
        {
            TableViewClass tableWindow = new TableViewClass();
            tableWindow.Table = myTable.Table;

            // The empty rectangle and false flag keep this view off screen; it exists only to run
            // the option command.
            tagRECT position = new tagRECT();
            tableWindow.Show(myView.ColumnCount2, ref position, false);

            // The field count before the command is compared afterward; the grid restarts its
            // refresh only if fields were added.
            var original = myTable.Table.Fields.FieldCount;
            ((ITableControl3) tableWindow).ExecuteOptionCommand((esriTableViewOptions)6);

            if (myTable.Table.Fields.FieldCount > original)
                myView.RestartRefresh();
        }
    }
}
