/*
 * Decides when the multi-field delete command may run and opens its dialog, in one of two modes
 * chosen by SetSubType: subtype 2 works on the table view that is the document's context item, and
 * any other value works on the focus map. In the table mode, Enabled and DoExecute both pass the
 * table through the ITable IsEditable overload, which checks whether the workspace can delete
 * fields, whether the table has deletable fields and, when editability tracking is on, its
 * read-only, edit and lock state. DoExecute resolves the attribute table, preferring an open table
 * window that shows the view, wraps it as a TOC item and hands it to the dialog view model.
 * OnCreate must run before DoExecute because it creates the table window manager.
 */
namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
  using System;
  using System.Linq;
  using System.Runtime.InteropServices;
  using System.Windows;
  using ESRI.ArcGIS.ArcMapUI;
  using ESRI.ArcGIS.Carto;
  using ESRI.ArcGIS.Geodatabase;
  using ESRI.ArcGIS.GeoDatabaseUI;
  using ESRI.ArcGIS.SystemUI;
  using Utils.Localization2;
  using SoldeVik.IxdaVan.Core;
  using SoldeVik.IxdaVan.Tools;
  using SoldeVik.IxdaVan.UI.ViewModel;

  /// <summary>Represents the IxdaVan command to delete multiple fields at once.</summary>
  [Guid("368BE955-5FCB-4651-BCA4-EB07DB82F78B")]
  [ClassInterface(ClassInterfaceType.None)]
  [ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.DropFieldsCmd")]
  [ComVisible(true)]
  public sealed class DropFieldsCmd : SoldeVikFreeCommand, ICommandSubType
  {
    #region Private Members

    /// <summary>
    /// Set by the host through SetSubType; 2 selects the active-table mode, and every other value,
    /// including the initial 0, selects the map mode.
    /// </summary>
    private int _subType;
    /// <summary>
    /// Created in OnCreate and used by DoExecute to find an open table window hosting the current
    /// view.
    /// </summary>
    private TableWindowManager _tblWndManager;

    #endregion

    /// <summary>Initializes a new instance of the <see cref="DropFieldsCmd"/> class.</summary>
    public DropFieldsCmd() : base(Core.Utilities.XtSingleton<XtDropFieldsTool>.Instance)
    {
    }

    /// <summary>
    /// Read on each call, so a change to the behavior tool's setting affects the next Enabled or
    /// DoExecute.
    /// </summary>
    private static bool TrackEditability { get { return Core.Utilities.XtSingleton<XtBehaviorTool>.Instance.TrackDataEditability; } }
    private IMxDocument MxDocument { get { return this.Document as IMxDocument; } }

    /// <summary>Specifies if the command is enabled or not.</summary>
    public override bool Enabled
    {
      get
      {
        if (this.MxDocument == null)
        {
          return false;
        }

        // Exceptions thrown while probing the view or map are swallowed, so the command just shows
        // as disabled.
        try
        {
          switch (_subType)
          {
            case 2: // Active table
              // The view comes from the document's context item, so this mode is enabled only when
              // that item is a table view whose table passes the editability checks.
              ITableView2 tableView = CurrentTableView as ITableView2;
              if (tableView?.Table != null)
              {
                if (IsEditable(tableView.Table) == false)
                {
                  break;
                }

                return true;
              }

              break;
            default: // On visible map
              if (this.MxDocument.FocusMap != null)
              {
                return true;
              }

              break;
          }
        }
        catch (Exception)
        {
          // Ignore.
        }

        return false;
      }
    }

    #region ICommandSubType Members

    /// <summary>Returns the number of subtypes supported by the command.</summary>
    public int GetCount()
    {
      // Matches the two modes; with 1-based subtypes the host passes 1 for the map mode and 2 for
      // the active table.
      return 2;
    }

    /// <summary>Sets the current subtype to use.</summary>
    /// <param name="subType">The subtype index (1-based).</param>
    public void SetSubType(int subType)
    {
      _subType = subType;
    }

    #endregion

    #region Overridden Class Methods

    /// <summary>When overridden in a derived class, performs the creation of an object.</summary>
    protected override void OnCreate()
    {
      _tblWndManager = new TableWindowManager(this.Application);
    }

    /// <summary>When overridden in a derived class, performs the command's action.</summary>
    protected override void DoExecute()
    {
      IXtTocItem tocItemToCompact = null;
      if (_subType == 2) // Active table
      {
        ITableView2 tableView = CurrentTableView as ITableView2;
        if (tableView != null)
        {
          IAttributeTable attributeTable = null;
          if (_tblWndManager.HasOpenedTableWindows)
          {
            // Matching TableControl by reference finds the window hosting this exact view, so the
            // layer or standalone table it was opened for is used instead of one rebuilt from the
            // raw table.
            ITableWindow tblWnd = _tblWndManager.GetOpenedTableWindows()
                                                .FirstOrDefault(
                                                                _ => _.TableControl == tableView);
            if (tblWnd != null)
            {
              if (tblWnd.FeatureLayer != null)
              {
                attributeTable = (IAttributeTable) tblWnd.FeatureLayer;
              }
              else
              {
                attributeTable = (IAttributeTable) ((ITableWindow2) tblWnd).StandaloneTable;
              }
            }
          }

          // Fallback when no table window is open or none hosts this view.
          if (attributeTable == null)
          {
            attributeTable = TableUtils.ToAttributeTable(tableView.Table);
          }

          // The TOC item is built only for an editable layer or standalone table; otherwise it
          // stays null and the message below is shown.
          if (IsEditable(attributeTable.AttributeTable))
          {
            if (attributeTable is ILayer)
            {
              tocItemToCompact = XtAoFactory.Instance.ConstructLayer((ILayer) attributeTable);
            }
            else if (attributeTable is IStandaloneTable)
            {
              tocItemToCompact = XtAoFactory.Instance.ConstructStandaloneTable((IStandaloneTable) attributeTable);
            }
          }
        }

        // Also reached when the context item is not a table view.
        if (tocItemToCompact == null)
        {
          MessageBox.Show(BriteTra.Resources.Resource.DropFieldsCmd_NoFieldsToBeDeleted,
                          BriteTra.Resources.Resource.IxdaVanName, MessageBoxButton.OK,
                          MessageBoxImage.Asterisk);
          return;
        }
      }

      // In the map mode tocItemToCompact is still null here, so the view model gets no preselected
      // item.
      this.ShowToolDialog(doc => new XtDropFieldsVM(_xtTool, doc, tocItemToCompact));
    }

    #endregion

    private ITableView CurrentTableView
    {
      get { return this.MxDocument?.ContextItem as ITableView; }
    }

    /// <summary>
    /// A null dataset or any exception from CanEdit counts as not editable.
    /// </summary>
    private static bool IsEditable(IDatasetEditInfo ds)
    {
      try
      {
        if (ds != null)
        {
          return ds.CanEdit;
        }
      }
      catch (Exception)
      {
        // Ignore.
      }

      return false;
    }

    /// <summary>
    /// Returns false at the first failing check; the read-only, edit-state and lock checks run only
    /// when editability tracking is enabled.
    /// </summary>
    private static bool IsEditable(ITable tbl)
    {
      var ds = tbl as IDataset;
      if (tbl == null || ds == null)
      {
        return false;
      }

      bool canDeleteFields;
      // If the workspace gives no answer, this check is skipped and the table is not rejected on
      // this ground.
      if (ds.Workspace.TryGetCanDeleteField(out canDeleteFields))
      {
        if (!canDeleteFields)
        {
          return false;
        }
      }

      if (!tbl.HasDeletableFields())
      {
        return false;
      }

      if (!TrackEditability)
      {
        return true;
      }

      if (DatasetUtils.IsReadOnly(ds) || DatasetUtils.IsBeingEdited(ds) || DatasetUtils.HasMultipleLocks(ds))
      {
        return false;
      }

      // A dataset that does not implement IDatasetEditInfo becomes null here and so yields false.
      return IsEditable(ds as IDatasetEditInfo);
    }
  }
}
