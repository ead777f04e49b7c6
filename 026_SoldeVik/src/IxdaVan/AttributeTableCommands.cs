/*
 * Runs attribute-table menu commands against ArcMap. ExecuteCommand maps each CommandId either to
 * a call on the grid presenter (selection changes, tool dialogs) or to a private helper that
 * drives an ArcMap object such as the join, relate, graph wizard, export operation or a table
 * window. The presenter and the relationship table manager supply the shared state: the layer or
 * standalone table, the table and its selection set, the map document and the application. Helpers
 * that need a table control get a hidden one from GetTableWindow, act on it and then call Destroy
 * on it. The selection cases and unmatched ids return false; the others return true or the result
 * of the call they make.
 */
namespace IxdaVan
{
    using ESRI.ArcGIS.ArcMapUI;
    using ESRI.ArcGIS.Carto;
    using ESRI.ArcGIS.esriSystem;
    using ESRI.ArcGIS.Geodatabase;
    using ESRI.ArcGIS.Geometry;
    using ESRI.ArcGIS.EditorExt;
    using ESRI.ArcGIS.GeoDatabaseUI;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Windows.Forms;
    using SoldeVik.AttributeInfo.UI;
    using SoldeVik.AttributeInfo.Independent.Entities;
    using SoldeVik.AttributeInfo.Properties;
    using SoldeVik.Common.UI;
    using SoldeVik.IxdaVan.Logging;

    internal partial class AttributeTableCommands
    {
        #region Private Fields

        /// <summary>
        /// Raw values cast to ESRI enums. ShowAllFieldsOption is run on a throwaway table view in
        /// ShowAllFields, and LayerViewOption on the hidden table window in SetSelectedFeatures.
        /// </summary>
        private const esriTableViewOptions ShowAllFieldsOption = (esriTableViewOptions)6;
        private const esriTableViewOptions LayerViewOption = (esriTableViewOptions)11;
        /// <summary>
        /// Assigned as the selection action of every table window built by GetTableWindow.
        /// </summary>
        private const esriTableSelectionActions DefaultSelectionAction = (esriTableSelectionActions)2;

        /// <summary>
        /// Supplies the table, standalone table, dataset, map document and field info that the
        /// helpers read.
        /// </summary>
        private readonly RelationshipTableManager m_wrapper;
        private readonly AttributeGridPresenter m_dataManager;
        /// <summary>
        /// Owner for the modeless query form and, when that form has no handle, for its error
        /// message box.
        /// </summary>
        private readonly IWin32Window m_owner;

        #endregion Private Fields

        #region Internal Constructors

        internal AttributeTableCommands(AttributeGridPresenter dataManager, RelationshipTableManager wrapper)
        {
            m_dataManager = dataManager;
            m_wrapper = wrapper;
            // The presenter's ColumnCount value is wrapped as a window handle. The same value is
            // passed as the parent handle to the ArcMap dialogs, views and export operation below.
            m_owner = Win32Window.From((IntPtr)m_dataManager.ColumnCount);
        }

        #endregion Internal Constructors

        #region Internal Methods

        /// <summary>
        /// Selection cases fall through to return false after acting. Every other matched case
        /// returns true, or the result of the call it makes.
        /// </summary>
        internal bool ExecuteCommand(CommandId action)
        {
            switch (action)
            {
                case CommandId.UserQuery:
                    UserQuery();
                    break;

                case CommandId.ClearSelection:
                    m_dataManager.ClearSelection();
                    break;

                case CommandId.InvertSelection:
                    m_dataManager.SelectByFilter(null, esriSelectionResultEnum.esriSelectionResultXOR);
                    break;

                case CommandId.SelectAll:
                    m_dataManager.SelectByFilter(null, esriSelectionResultEnum.esriSelectionResultNew);
                    break;

                case CommandId.ModifyByLocation:
                    // Both cases refresh with index -1. ModifyByLocation passes the presenter's
                    // IsBusy flag, whereas ModifyByAttribute always passes false.
                    m_dataManager.RefreshSelection(m_dataManager.IsBusy, -1);
                    break;

                case CommandId.ModifyByAttribute:
                    m_dataManager.RefreshSelection(false, -1);
                    break;

                case CommandId.UnselectRows:
                    // Acts only when IsBusy is set. It removes the presenter's SelectedRows by set
                    // difference, while SwitchSelectedRows below toggles them by symmetric
                    // difference.
                    if (m_dataManager.IsBusy)
                    {
                        m_dataManager.CombineSelection(m_dataManager.SelectedRows, esriSetOperation.esriSetDifference);
                    }
                    break;

                case CommandId.SwitchSelectedRows:
                    if (m_dataManager.IsBusy)
                    {
                        m_dataManager.CombineSelection(m_dataManager.SelectedRows, esriSetOperation.esriSetSymDifference);
                    }
                    break;

                case CommandId.ShowAllFields:
                    ShowAllFields();
                    return true;

                case CommandId.JoinData:
                {
                    // Targets the layer if there is one, otherwise the standalone table. With
                    // neither, an ApplicationException is thrown before any dialog opens. The
                    // field set is refreshed after the modal dialog returns, because a join can
                    // add fields.
                    JoinDataClass esriJoin = new JoinDataClass { Application = m_dataManager.Application };
                    if (m_dataManager.Layer != null)
                    {
                        esriJoin.Layer = m_dataManager.Layer;
                    }
                    else if (m_dataManager.StandaloneTable != null)
                    {
                        esriJoin.StandaloneTable = m_wrapper.StandaloneTable;
                    }
                    else
                    {
                        throw new ApplicationException(Strings.CannotLocateDatasource);
                    }
                    esriJoin.DoModal(m_dataManager.ColumnCount);
                    m_dataManager.RefreshFieldSet();
                    return true;
                }
                case CommandId.RelateTables:
                {
                    // RelateOrigin is the wrapped table. A relationship class returned by the
                    // dialog is added to that table's relationship collection and the source is
                    // committed. A null result leaves the table unchanged.
                    IRelateData2 esriRelate = new RelateDataClass {
                        Application = m_dataManager.Application,
                        RelateOrigin = m_wrapper.Table
                    };
                    if (m_dataManager.Layer != null)
                    {
                        esriRelate.Layer = m_dataManager.Layer;
                    }
                    else if (m_wrapper.StandaloneTable != null)
                    {
                        esriRelate.StandaloneTable = m_wrapper.StandaloneTable;
                    }
                    else
                    {
                        throw new ApplicationException(Strings.CannotLocateDatasource);
                    }
                    IRelationshipClass relationshipClass = esriRelate.DoModal(m_dataManager.ColumnCount);
                    if (relationshipClass != null)
                    {
                        ((IRelationshipClassCollectionEdit) m_wrapper.Table).AddRelationshipClass(relationshipClass);
                        m_dataManager.CommitSource();
                    }
                    return true;
                }
                case CommandId.CreateGraph:
                    CreateDatagraph();
                    return true;

                case CommandId.CreateMap:
                    CreateMap();
                    return true;

                case CommandId.SetSelectedFeatures:
                    SetSelectedFeatures();
                    return true;

                case CommandId.ShowTableOptions:
                    // The ShowDockableWindow result is returned directly, so a window that fails
                    // to show reports the command as not handled.
                    return FieldTypeFormatter.ShowDockableWindow(m_dataManager.Application, AcxtUtilities.TableOptionsGuid, -1);

                case CommandId.ShowChartWindow:
                    return FieldTypeFormatter.ShowDockableWindow(m_dataManager.Application, AcxtUtilities.ChartWindowGuid, -1);

                case CommandId.ShowDetailsWindow:
                    return FieldTypeFormatter.ShowDockableWindow(m_dataManager.Application, StringLookup.Decrypt("", 61304), -1);

                case CommandId.ExportTable:
                    return ExportDataText();

                case CommandId.AddToReport:
                    AddToReport();
                    return true;

                case CommandId.DropFields:
                    m_dataManager.ShowDropFields();
                    return true;

                case CommandId.Help:
                    m_dataManager.ShowHelp();
                    return true;

                case CommandId.AddXYZ:
                    m_dataManager.ShowAddXYZ();
                    return true;

                case CommandId.TableStatistics:
                    m_dataManager.ShowTableStatistics();
                    return true;

                case CommandId.Table2File:
                    m_dataManager.ShowTable2File();
                    return true;

                case CommandId.Table2Excel:
                    m_dataManager.ShowTable2Excel();
                    return true;

                case CommandId.Table2ExcelTemplate:
                    m_dataManager.ShowTable2ExcelTemplate();
                    return true;

                case CommandId.SplitByAttributes:
                    m_dataManager.ShowSplitByAttributes();
                    return true;

                case CommandId.Aggregate:
                    m_dataManager.ShowAggregate();
                    return true;

                case CommandId.EditInExcel:
                    m_dataManager.EditInExcel();
                    return true;

                case CommandId.ImportEditsFromExcel:
                    m_dataManager.ImportEditsFromExcel();
                    return true;
            }
            return false;
        }

        #endregion Internal Methods

        #region Private Methods

        /// <summary>
        /// Shows the query form modelessly. Its selection requests go to the SelectionEventArgs
        /// overload, and closing it runs the FormClosedEventArgs overload, which detaches both
        /// handlers.
        /// </summary>
        private void UserQuery()
        {
            QueryAttributesForm form = new QueryAttributesForm(m_wrapper);
            form.SelectionRequested += UserQuery;
            form.FormClosed += UserQuery;
            form.Show(m_owner);
        }

        /// <summary>
        /// The type checks let this handler unhook itself from any Form sender, not only a
        /// QueryAttributesForm.
        /// </summary>
        private void UserQuery(object sender, FormClosedEventArgs e)
        {
            if (sender is QueryAttributesForm) ((QueryAttributesForm)sender).SelectionRequested -= UserQuery;
            if (sender is Form) ((Form)sender).FormClosed -= UserQuery;
        }

        /// <summary>
        /// Applies the query filter and mode from the form. A COMException is logged and shown in a
        /// message box, and is not rethrown.
        /// </summary>
        private void UserQuery(object sender, SelectionEventArgs e)
        {
            Form f;
            IWin32Window owner;
            try
            {
                m_dataManager.SelectByFilter(e.QueryFilter, e.SelectionMode);
            }
            catch (COMException ex)
            {
                Logger.Error(ex, Strings.SelectByAttributes_Exception);
                owner = m_owner;
                // The query form owns the message box if its handle exists; otherwise the owner
                // built from ColumnCount is used.
                if ((null != (f = sender as Form)) && f.IsHandleCreated) owner = f;
                MessageBox.Show(owner, Resources.SelectByAttributes_InvalidSQLStatement, Resources.IxdaVanName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        /// <summary>
        /// Each get or set builds a hidden table window through GetTableWindow and reads or writes
        /// the alias-name flag on its control. It then destroys the window. The getter reads the
        /// flag before Destroy.
        /// </summary>
        internal bool ShowAliasNames
        {
            get
            {
                var tableWindow = GetTableWindow();
                var result = ((ITableView3)tableWindow.TableControl).ShowAliasNamesInColumnHeadings;
                ((IDataWindow2)tableWindow).Destroy();
                return result;
            }
            set
            {
                var tableWindow = GetTableWindow();
                ((ITableView3)tableWindow.TableControl).ShowAliasNamesInColumnHeadings = value;
                ((IDataWindow2)tableWindow).Destroy();
            }
        }

        /// <summary>
        /// Runs the graph wizard on the wrapped table. If the wizard produces no graph, nothing is
        /// added. Otherwise the graph is registered in the map document's graph collection before a
        /// window opens to display it.
        /// </summary>
        private void CreateDatagraph()
        {
            var wizard = new DataGraphTWizardClass {Application = m_dataManager.Application};
            wizard.SelectDataSource(m_wrapper.Table);
            wizard.DoModal(m_dataManager.ColumnCount);

            var graph = wizard.DataGraphT;
            if (graph == null)
                return;

            ((IDataGraphCollection)m_wrapper.MxDocumentSource).AddDataGraph((IDataGraphBase)graph);

            var window = new DataGraphWindowClass {DataGraphBase = (IDataGraphBase)graph, Application = m_dataManager.Application};
            window.Show(true);
        }

        /// <summary>
        /// Pushes the table's current selection set into a hidden table window's control. It sets
        /// ShowSelected on both the window and its view from IsBusy, runs LayerViewOption, and then
        /// destroys the window.
        /// </summary>
        private void SetSelectedFeatures()
        {
            var tableWindow = GetTableWindow();
            tableWindow.TableControl.UpdateSelection(((ITableSelection)m_wrapper.Table).SelectionSet);
            tableWindow.ShowSelected = m_dataManager.IsBusy;
            ((ITableView)tableWindow.TableControl).ShowSelected = m_dataManager.IsBusy;
            ((ITableControl3)tableWindow.TableControl).ExecuteOptionCommand(LayerViewOption);
            ((IDataWindow2)tableWindow).Destroy();
        }
        /// <summary>
        /// Places the table on the page layout as a table frame. A table view is built and shown,
        /// the frame is deep-copied, and field widths and order are applied to the copy. The copy
        /// is then added as a graphic element sized from the printable page.
        /// </summary>
        private void CreateMap()
        {
            IEnvelope pageSize = null;
            tagRECT frameBounds = new tagRECT();
            var tableFrame = new TableFrameClass
            {
                Table = m_wrapper.Table,
                StartCol = 0,
                StartRow = 0
            };

            // Expand with asRatio true scales the printable envelope about its centre. For
            // example, a 10 x 8 area becomes 6 x 4.
            pageSize = m_wrapper.MxDocumentSource.PageLayout.Page.PrintableBounds.Envelope;
            pageSize.Expand(0.6, 0.5, true);

            frameBounds.top = 0;
            frameBounds.left = 0;
            // The envelope's width and height are truncated to int, so fractional units are
            // dropped; a width of 6.9 becomes 6.
            frameBounds.right = (int)pageSize.Width;
            frameBounds.bottom = (int)pageSize.Height;

            var tableProperty = m_wrapper.Characteristics.GetTableProperty(m_wrapper);
            tableFrame.TableProperty = tableProperty;

            // Switches the active view to the page layout, so the element added below is drawn
            // there when the view is refreshed.
            m_wrapper.MxDocumentSource.ActiveView = (IActiveView)m_wrapper.MxDocumentSource.PageLayout;

            var tableView = new TableViewClass
            {
                Table = m_wrapper.Table,
                SelectionSet = ((ITableSelection)m_wrapper.Table).SelectionSet,
                ShowSelected = m_dataManager.IsBusy
            };

            (tableView as ITableControl3).Redraw();
            tableView.Show(m_dataManager.ColumnCount, ref frameBounds, true);
            tableFrame.TableView = tableView;

            // Widths, field order and the final element all apply to this copy. The view and frame
            // built above are not changed afterwards.
            var frameCopy = (ITableFrame)((IObjectCopy)new ObjectCopyClass()).Copy(tableFrame);

            var fieldInfos = new List<IFieldInfo>();
            for (var i = 0; i < m_wrapper.FieldCount; i++)
            {
                fieldInfos.Add(m_wrapper.GetFieldInfo(i));
            }

            // Then adjust the width of each column.
            var fieldInfoHandler = new FieldTableInfo(m_wrapper.Table.Fields, fieldInfos);
            // Widths are taken from FrozenColumns by field position. FrozenColumns must therefore
            // hold at least one entry per table field, or indexing fails.
            for (var i = 0; i < m_wrapper.Table.Fields.FieldCount; i++)
            {
                fieldInfoHandler.set_FieldWidth(m_wrapper.Table.Fields.get_Field(i).Name, m_dataManager.FrozenColumns[i]);
            }

            // Build the field order string
            var sb = new StringBuilder();
            // Columns are ordered by DisplayIndex and custom columns are skipped. Each remaining
            // column's Index picks a table field name. Columns with display indices 0, 2, 1 on
            // fields A, B, C give "A,C,B".
            foreach (var info in m_dataManager.Columns.OrderBy(info => info.DisplayIndex).Where(columnInfo => !columnInfo.IsCustom))
            {
                if (sb.Length > 0) sb.Append(",");
                sb.Append(m_wrapper.Table.Fields.get_Field(info.Index).Name);
            }
            fieldInfoHandler.FieldOrder = sb.ToString();

            ((ITableViewTableFields)frameCopy.TableView).TableFields = (ITableFields)fieldInfoHandler;

            var graphicsContainer = (IGraphicsContainer)m_wrapper.MxDocumentSource.PageLayout;

            var element = (IElement) frameCopy;
            // The frame element takes the expanded page envelope as its geometry and is added at
            // z-order 0.
            element.Geometry = pageSize;
            graphicsContainer.AddElement(element, 0);

            m_wrapper.MxDocumentSource.ActiveView.Refresh();
        }

        /// <summary>
        /// Shows a throwaway table view with zero bounds and runs ShowAllFieldsOption on it. The
        /// presenter is refreshed only if the table's field count grew; an unchanged count skips
        /// the refresh.
        /// </summary>
        private void ShowAllFields()
        {
            // Show all fields in the table view.
            var tableView = new TableViewClass { Table = m_wrapper.Table };
            var frameBounds = new tagRECT { bottom = 0, left = 0, right = 0, top = 0 };
            (tableView as ITableView).Show(m_dataManager.ColumnCount, ref frameBounds, false);

            var iColCnt = m_wrapper.Table.Fields.FieldCount;
            (tableView as ITableControl3).ExecuteOptionCommand(ShowAllFieldsOption);
            if (m_wrapper.Table.Fields.FieldCount > iColCnt)
            {
                m_dataManager.RefreshAfterFieldChange();
            }
        }

        private bool ExportDataText()
        {
            var outTable = m_wrapper.Dataset.FullName as IDatasetName;
            IExportOperation exportOp = new ExportOperationClass();

            // Decides whether exporting selected records is offered. With IsBusy, the presenter's
            // Count must be positive; otherwise SelectedRows must be non-empty.
            var select = m_dataManager.IsBusy
                ? m_dataManager.Count > 0
                : m_dataManager.SelectedRows.Count > 0;

            bool prompted;
            esriExportTableOptions exportType;
            var outDataset = exportOp.GetOptions(null, string.Empty, select, false, m_dataManager.ColumnCount, out prompted,
                out exportType);
            // A null dataset means the options dialog produced no output, so nothing is exported
            // and the command reports false.
            if (outDataset == null)
            {
                return false;
            }

            // For all records, the export runs with no selection set.
            if (exportType == esriExportTableOptions.esriExportAllRecords)
            {
                exportOp.ExportTable(outTable, null, null, outDataset, m_dataManager.ColumnCount);
                return true;
            }

            // Otherwise an empty ID-set selection is built. It is filled from SelectedRowIds when
            // IsBusy is set, else from SelectedRowSequence, and only those rows are exported.
            var selectionSet = m_wrapper.Table.Select(null, esriSelectionType.esriSelectionTypeIDSet,
                esriSelectionOption.esriSelectionOptionEmpty, null);
            FieldTypeFormatter.AddToSelection(selectionSet, m_dataManager.IsBusy ? m_dataManager.SelectedRowIds : m_dataManager.SelectedRowSequence);

            exportOp.ExportTable(outTable, null, selectionSet, outDataset, m_dataManager.ColumnCount);
            return true;
        }

        /// <summary>
        /// Returns a hidden table window bound to the layer, or else to the standalone table. The
        /// caller must call Destroy on it. With no data source, an ApplicationException is thrown.
        /// </summary>
        private ITableWindow2 GetTableWindow()
        {
            var newTableWindow = (ITableWindow2)new TableWindowClass {Application = m_dataManager.Application};

            if (m_dataManager.Layer != null)
                newTableWindow.Layer = m_dataManager.Layer;
            else if (m_wrapper.StandaloneTable != null)
                newTableWindow.StandaloneTable = m_wrapper.StandaloneTable;
            else
                throw new ApplicationException(Strings.CannotLocateDatasource);

            newTableWindow.TableSelectionAction = DefaultSelectionAction;

            // The window is shown and then immediately hidden, so callers work with a table
            // control that is not visible.
            newTableWindow.Show(true);
            newTableWindow.Show(false);

            ISet openTableWindows;
            // A second TableWindowClass is created only to ask for the open table windows. If that
            // set is null, an exception is thrown.
            ITableWindow3 newTableWindow3 = new TableWindowClass();
            newTableWindow3.FindOpenTableWindows(out openTableWindows);

            if (openTableWindows == null)
                throw new ApplicationException(StringLookup.Decrypt("", 58229));

            // When at most one table window is open, the dockable window with this fixed id is
            // looked up and hidden. If it cannot be found, InternalError is thrown.
            if (openTableWindows.Count <= 1)
            {
                var currentDockableWindow = FieldTypeFormatter.FindDockableWindow(m_dataManager.Application, @"{daf1c6b8-45f1-11d2-80a8-00c04fa37842}");

                if (currentDockableWindow == null)
                    throw new ApplicationException(Strings.InternalError);

                currentDockableWindow.Show(false);
            }

            return newTableWindow;
        }

        private void ReloadDomainValues()
        {
            m_dataManager.ReloadDomainValues();
        }

        #endregion Private Methods
    }
}
