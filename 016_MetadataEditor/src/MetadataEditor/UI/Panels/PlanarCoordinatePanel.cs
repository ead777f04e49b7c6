/*
 * Hosts an editor for a list of planar coordinate entries, one per grid row, with each row's Entry
 * object kept in the row's Tag. Selecting a row fills two group boxes: one with a shared
 * coordinate or distance/bearing sub-panel chosen by the reference type cell, and one with an
 * encoding panel created fresh from the encoding type cell. Each group box's Tag holds an Action
 * that copies the hosted panel's values back into the current entry. These Actions run before the
 * selection moves and in GetMetadata, so edits reach the right Entry before it is read or
 * replaced.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;

using MetadataEditor.AL;
using Metadata.Standards.FGDC.Properties;
using static MetadataEditor.AL.Data.PlanarData;
using MetadataEditor.UI.Panels.EncodingTypePanels;
using MetadataEditor.Common;
using IxdaVan;

namespace MetadataEditor.UI.Panels
{
  public class PlanarCoordinatePanel: UserControl
  {
    /// <summary>
    /// Maps each encoding type to the panel class that edits its parameters. Several types share
    /// one class, for example the Eckert variants and Mollweide all use MillerPanel. A type with no
    /// key here gets no encoding panel, and GetEncPanel returns null for it.
    /// </summary>
    static readonly SortedList<PlanarCoordinateEncodingType, Type> encodingTypePanels = 
        new SortedList<PlanarCoordinateEncodingType, Type>();

    static PlanarCoordinatePanel()
    {
      encodingTypePanels.Add(PlanarCoordinateEncodingType.Bonne, typeof(EquirectPanel));
      encodingTypePanels.Add(PlanarCoordinateEncodingType.Cassini, typeof(TransmerPanel));
      encodingTypePanels.Add(PlanarCoordinateEncodingType.AlbersConicalEqualArea, typeof(AlbersConicalEqualAreaPanel));
      encodingTypePanels.Add(PlanarCoordinateEncodingType.AzimuthalEquidistant, typeof(AzimuthalEquidistantPanel));
      encodingTypePanels.Add(PlanarCoordinateEncodingType.Mercator, typeof(MercatorPanel));
      encodingTypePanels.Add(PlanarCoordinateEncodingType.ModifiedStereographicforAlaska, typeof(ModsakPanel));
      encodingTypePanels.Add(PlanarCoordinateEncodingType.OtherGridSystemsDefinition, typeof(OthergrdPanel));
      encodingTypePanels.Add(PlanarCoordinateEncodingType.StatePlaneCoordinateSystem, typeof(SpcsPanel));
      encodingTypePanels.Add(PlanarCoordinateEncodingType.WinkelI, typeof(EquirectPanel));
      encodingTypePanels.Add(PlanarCoordinateEncodingType.WinkelII, typeof(EquirectPanel));
      encodingTypePanels.Add(PlanarCoordinateEncodingType.Orthographic, typeof(GnomonicPanel));
      encodingTypePanels.Add(PlanarCoordinateEncodingType.PolarStereographic, typeof(PolarstPanel));
      encodingTypePanels.Add(PlanarCoordinateEncodingType.Mollweide, typeof(MillerPanel));
      encodingTypePanels.Add(PlanarCoordinateEncodingType.QuarticAuthalic, typeof(MillerPanel));
      encodingTypePanels.Add(PlanarCoordinateEncodingType.Sinusoidal, typeof(MillerPanel));
      encodingTypePanels.Add(PlanarCoordinateEncodingType.SpaceObliqueMercator, typeof(SpaceobqPanel));
      encodingTypePanels.Add(PlanarCoordinateEncodingType.Polyconic, typeof(AzimuthalEquidistantPanel));
      encodingTypePanels.Add(PlanarCoordinateEncodingType.Robinson, typeof(RobinsonPanel));
      encodingTypePanels.Add(PlanarCoordinateEncodingType.LambertAzimuthalEqualArea, typeof(GnomonicPanel));
      encodingTypePanels.Add(PlanarCoordinateEncodingType.LambertConformalConic, typeof(AlbersConicalEqualAreaPanel));
      encodingTypePanels.Add(PlanarCoordinateEncodingType.EckertV, typeof(MillerPanel));
      encodingTypePanels.Add(PlanarCoordinateEncodingType.EckertVI, typeof(MillerPanel));
      encodingTypePanels.Add(PlanarCoordinateEncodingType.MillerCylindrical, typeof(MillerPanel));
      encodingTypePanels.Add(PlanarCoordinateEncodingType.ObliqueMercator, typeof(ObqmercPanel));
      encodingTypePanels.Add(PlanarCoordinateEncodingType.GeneralVerticalNearSidedPerspective, typeof(GvnspPanel));
      encodingTypePanels.Add(PlanarCoordinateEncodingType.Gnomonic, typeof(GnomonicPanel));
      encodingTypePanels.Add(PlanarCoordinateEncodingType.Stereographic, typeof(GnomonicPanel));
      encodingTypePanels.Add(PlanarCoordinateEncodingType.TransverseMercator, typeof(TransmerPanel));
      encodingTypePanels.Add(PlanarCoordinateEncodingType.EquidistantConic, typeof(AlbersConicalEqualAreaPanel));
      encodingTypePanels.Add(PlanarCoordinateEncodingType.Equirectangular, typeof(EquirectPanel));
      encodingTypePanels.Add(PlanarCoordinateEncodingType.EckertIII, typeof(MillerPanel));
      encodingTypePanels.Add(PlanarCoordinateEncodingType.EckertIV, typeof(MillerPanel));
      encodingTypePanels.Add(PlanarCoordinateEncodingType.EckertI, typeof(MillerPanel));
      encodingTypePanels.Add(PlanarCoordinateEncodingType.EckertII, typeof(MillerPanel));
      encodingTypePanels.Add(PlanarCoordinateEncodingType.GallStereographic, typeof(MillerPanel));
      encodingTypePanels.Add(PlanarCoordinateEncodingType.Loximuthal, typeof(AzimuthalEquidistantPanel));
      encodingTypePanels.Add(PlanarCoordinateEncodingType.OtherProjectionDefinition, typeof(OtherprjPanel));
      encodingTypePanels.Add(PlanarCoordinateEncodingType.UniversalTransverseMercator, typeof(UtmPanel));
      encodingTypePanels.Add(PlanarCoordinateEncodingType.UniversalPolarStereographic, typeof(UpsPanel));
      encodingTypePanels.Add(PlanarCoordinateEncodingType.ARCCoordinateSystem, typeof(ArcsysPanel));
      encodingTypePanels.Add(PlanarCoordinateEncodingType.VanderGrinten, typeof(MillerPanel));
      encodingTypePanels.Add(PlanarCoordinateEncodingType.Behrmann, typeof(MillerPanel));
      encodingTypePanels.Add(PlanarCoordinateEncodingType.LocalPlanar, typeof(LocalPlanarPanel));
    }

    /// <summary>
    /// Caller-supplied callbacks that bracket programmatic loading, so that change events raised
    /// while controls are being filled can be told apart from user edits.
    /// </summary>
    Action beginInitMetadata;

    Action endInitMetadata;

    /// <summary>
    /// The Entry of the row whose sub-panels are shown. The commit Actions write into it, so it
    /// must still point at the previous row when they run.
    /// </summary>
    Entry entry;

    /// <summary>
    /// Kept so that encoding panels created later, on each selection change, can be wired to the
    /// same change handler.
    /// </summary>
    EventHandler changeDataHandler;

    public PlanarCoordinatePanel()
    {
      InitializeComponent();
      InitDataPanels();
      // Tags the grid's placeholder row, which is also given a fresh Entry when the user turns it
      // into a real row.
      enctypeGrid.Rows[0].Tag = new Entry();
    }
    
    public void InitHelpProvider(HelpProvider helper)
    {
      if (helper == null)
      {
        throw new ArgumentNullException("helper");
      }
      // Gives the label and grid their help text and passes the provider to both shared
      // sub-panels. The provider is also stored for encoding panels created later, and Dispose
      // disposes it, so this panel takes ownership of it.
      Common.Utils.Gui.InitHelpText(helper, lblItems, Resources.ResourceText59629);
      coordRepPanel.InitHelpProvider(helper);
      Common.Utils.Gui.InitHelpText(helper, enctypeGrid, Resources.ResourceText59629, Resources.ResourceText57902, Resources.ResourceText58682, Resources.ResourceText59939);
      helpProvider = helper;
      distbearPad.InitHelpProvider(helper);
    }

    public void SetMetadata(IList<Entry> entries)
    {
      if (entries == null)
      {
        throw new ArgumentNullException("entries");
      }
      // Clears the current entry so that no commit Action triggered while rows are rebuilt writes
      // into an entry from the old list.
      this.entry = null;
      
      try 
      {
        // The try/finally makes sure the end callback runs even if filling the grid throws.
        OnBeginInitMetadata();
        
        enctypeGrid.Rows.Clear();
        
        enctypeGrid.Rows[0].Tag = new Entry();
        
        foreach (Entry entry in entries)
        {
          PlanarCoordinateInformationData data = entry.Planci;
          
          int index = 0, jndex = 0;
          // Matches the stored reference type text, ignoring case, against the three combo items.
          // Text that matches none falls back to item 0, so a blank or unknown value shows as the
          // first reference type.
          if(string.Equals(data.Plance, (string)coordRefType.Items[0], StringComparison.CurrentCultureIgnoreCase))
          {
            index = 0;
          }
          else if(string.Equals(data.Plance, (string)coordRefType.Items[1], StringComparison.CurrentCultureIgnoreCase))
          {
            index = 1;
          }
          else if(string.Equals(data.Plance, (string)coordRefType.Items[2], StringComparison.CurrentCultureIgnoreCase))
          {
            index = 2;
          }
          // The enum value is used directly as an index into the encoding combo items, so the item
          // list must stay in the same order as PlanarCoordinateEncodingType. For example, a value
          // of 5 shows Items[5], and None shows Items[0].
          if (entry.EncodingType != PlanarCoordinateEncodingType.None)
          {
            jndex = (int)entry.EncodingType;
          }
          int rowIndex = enctypeGrid.Rows.Add(new object[] { coordRefType.Items[index], data.Plandu, enctype.Items[jndex] });
          // The loop's local entry shadows the field. The Entry instance itself becomes the row's
          // Tag, so edits made later write back into the caller's objects.
          enctypeGrid.Rows[rowIndex].Tag = entry;
        }
        // Selecting the first cell raises SelectionChanged, which loads that row's sub-panels.
        enctypeGrid.Rows[0].Cells[0].Selected = true;
      }
      finally
      {
        OnEndInitMetadata();
      }
      
    }
    
    public IList<Entry> GetMetadata()
    {
      // Flushes the values of both hosted sub-panels into the current entry first, because the
      // grid cells hold only the reference type, unit and encoding name.
      if (spGroupBox.Tag != null)
      {
        Action act = (Action) spGroupBox.Tag;
        act();
      }
      if (encPanelsGroupBox.Tag != null)
      {
        Action act = (Action) encPanelsGroupBox.Tag;
        act();
      }
      
      var entries = new List<Entry>();
      foreach (DataGridViewRow item in enctypeGrid.Rows)
      {
        // Skips the placeholder row and any row without an Entry Tag. Each kept entry gets its
        // three cell values copied back before it is returned.
        if (!item.IsNewRow)
        {
          Entry entry = item.Tag as Entry;
          if (entry != null)
          {
            entry.Planci.Plance = item.Cells[0].Value as string;
            entry.Planci.Plandu = item.Cells[1].Value as string;
            entry.EncodingType = PlanarEncodingLookup.GetEncodingType(item.Cells[2].Value as string);
            entries.Add(entry);
          }
        }
      }
      return entries;
    }
    
    /// <summary>
    /// The same handler is attached to row add/remove and dirty-state events, to both shared
    /// sub-panels, and later to each new encoding panel. Call this before rows are selected so that
    /// changeDataHandler is set when encoding panels are created.
    /// </summary>
    public void SubscribeToChangeData(EventHandler handler, Action beginInitMetadata, Action endInitMetadata)
    {
      enctypeGrid.RowsAdded += new DataGridViewRowsAddedEventHandler(handler);
      enctypeGrid.RowsRemoved += new DataGridViewRowsRemovedEventHandler(handler);
      enctypeGrid.CurrentCellDirtyStateChanged += handler;
      changeDataHandler = handler;
      this.beginInitMetadata = beginInitMetadata;
      this.endInitMetadata = endInitMetadata;
      distbearPad.SubscribeToChangeData(handler);
      coordRepPanel.SubscribeToChangeData(handler);
    }

    #region [ Notification ]

    protected void OnBeginInitMetadata()
    {
      if(beginInitMetadata != null)
      {
        beginInitMetadata();
      }
    }

    protected void OnEndInitMetadata()
    {
      if(endInitMetadata != null)
      {
        endInitMetadata();
      }
    }

    #endregion [ Notification ]

    /// <summary>
    /// Runs on every selection change, and also after a committed edit in the reference or encoding
    /// column. The pending commit Actions run and are cleared first, while entry still refers to
    /// the previously shown row.
    /// </summary>
    private void ChangeSelectedEnctype(object oCh, EventArgs arg)
    {
      if (spGroupBox.Tag != null)
      {
        Action  act = (Action) spGroupBox.Tag;
        act();
        spGroupBox.Tag = null;
      }
      
      if (encPanelsGroupBox.Tag != null)
      {
        Action act = (Action) encPanelsGroupBox.Tag;
        act();
        encPanelsGroupBox.Tag = null;
      }
      
      // With nothing selected, both boxes are emptied and disabled.
      if ( enctypeGrid.SelectedCells.Count <= 0 )
      {
        spGroupBox.Text = string.Empty;
        spGroupBox.Enabled = false;
        spGroupBox.Controls.Clear();
        
        encPanelsGroupBox.Text = string.Empty;
        encPanelsGroupBox.Enabled = false;
        encPanelsGroupBox.Controls.Clear();
        return;
      }
      DataGridViewRow row = enctypeGrid.SelectedCells[0].OwningRow;
      
      entry = row.Tag as Entry;
      if ( entry == null )
      {
        return;
      }
      spGroupBox.Enabled = true;
      
      encPanelsGroupBox.Enabled = true;                      
      try 
      {
        OnBeginInitMetadata();
        
        // Reference types 0 and 2 both show the same coordinate representation panel, and type 1
        // shows the distance/bearing panel. These panel instances are reused, moved into the box
        // and refilled rather than recreated.
        if (string.Equals((string)row.Cells[0].Value, (string)coordRefType.Items[0], StringComparison.CurrentCultureIgnoreCase))
        {
          spGroupBox.Controls.Clear();

          spGroupBox.Text = (string)coordRefType.Items[0];
          spGroupBox.Tag = new Action (SetPlanarData);
          spGroupBox.Controls.Add(coordRepPanel);
          coordRepPanel.SetMetadata(entry.Planci.Coordrep);
        }

        else if (string.Equals((string)row.Cells[0].Value, (string)coordRefType.Items[1], StringComparison.CurrentCultureIgnoreCase))
        {
          spGroupBox.Controls.Clear();
          
          spGroupBox.Text = (string)coordRefType.Items[1];
          spGroupBox.Tag = new Action (SetLocalData);
          spGroupBox.Controls.Add(distbearPad);
          distbearPad.SetMetadata(entry.Planci.Distbear);
        }

        else if (string.Equals((string)row.Cells[0].Value, (string)coordRefType.Items[2], StringComparison.CurrentCultureIgnoreCase))
        {
          spGroupBox.Controls.Clear();

          spGroupBox.Text = (string)coordRefType.Items[2];
          spGroupBox.Tag = new Action (SetPlanarData);
          spGroupBox.Controls.Add(coordRepPanel);
          coordRepPanel.SetMetadata(entry.Planci.Coordrep);
        }
      
        else
        {
          // Covers a blank or unrecognised reference type cell. No commit Action is set, so
          // nothing is written back for this box.
          spGroupBox.Text = string.Empty;
          spGroupBox.Enabled = false;
          spGroupBox.Controls.Clear();
        }
        
        encPanelsGroupBox.Controls.Clear();

        // get metadata panel for PlanarCoordinateEncodingtype
        encodingInfoPanel = GetEncPanel(row);
        
        // A new encoding panel is built for every selection, loaded from the entry's encoding
        // data, and wired to the stored change handler before its commit Action is registered.
        if (encodingInfoPanel != null)
        {
          encodingInfoPanel.SetMetadata(entry.EncodingData);
          encodingInfoPanel.SubscribeToChangeData(changeDataHandler);
          encodingInfoPanel.Dock = DockStyle.Fill;
          encPanelsGroupBox.Controls.Clear();
          encPanelsGroupBox.Controls.Add(encodingInfoPanel);
          encPanelsGroupBox.Tag = new Action (SetPlanarEncodingData);
        }
        else
        {
          encPanelsGroupBox.Text = string.Empty;
          encPanelsGroupBox.Enabled = false;
          encPanelsGroupBox.Controls.Clear();
        }
      }
      finally 
      {
        OnEndInitMetadata();
      }
    }
    
    /// <summary>
    /// Converts the encoding cell text to an enum value and creates the mapped panel type through
    /// its parameterless constructor. Every type in the map needs a public parameterless
    /// constructor, otherwise GetConstructor returns null and the Invoke call throws.
    /// </summary>
    private EncodingPanelBase GetEncPanel(DataGridViewRow row)
    {
      EncodingPanelBase panel = null;
      PlanarCoordinateEncodingType encType = PlanarEncodingLookup.GetEncodingType(
          row.Cells[2].Value as string);
      Type panelType;
      if (encodingTypePanels.TryGetValue(encType, out panelType))
      {
        panel = 
            (EncodingPanelBase)panelType.GetConstructor(Type.EmptyTypes).Invoke(
                new object[] { });
        if (helpProvider != null)
        	panel.InitHelpProvider(helpProvider);
      }
      return panel;
    }
    
    /// <summary>
    /// Attaches a fresh Entry to each row the user adds, so that later code always finds an Entry
    /// in the Tag of real rows.
    /// </summary>
    void SetEntry_OnRowAdded (object sender, DataGridViewRowEventArgs e)
    {
      e.Row.Tag = new Entry();
    }

    void InitDataPanels()
    {
      // Both shared sub-panels are created once and docked to fill whichever group box hosts them.
      distbearPad = new DistanceBearingPanel();
      distbearPad.Dock = DockStyle.Fill;
      coordRepPanel = new CoordinateRepresentationPanel();
      coordRepPanel.Dock = DockStyle.Fill;
    }

    /// <summary>
    /// Commit Action for the encoding box. It does nothing when no encoding panel or entry is
    /// current.
    /// </summary>
    void SetPlanarEncodingData()
    {
      if (encodingInfoPanel == null || entry == null)
      {
        return;
      }
      entry.EncodingData = encodingInfoPanel.GetMetadata();
    }

    void SetPlanarData()
    {
      if (entry == null)
      {
        return;
      }
      entry.Planci.Coordrep = coordRepPanel.GetMetadata();
    }

    void SetLocalData()
    {
      if (entry == null)
      {
        return;
      }
      entry.Planci.Distbear = distbearPad.GetMetadata();
    }

    /// <summary>
    /// Commits a combo edit at once so that its new value can be read immediately. Only the
    /// reference type column (0) and the encoding column (2) rebuild the sub-panels, and column 2
    /// also updates the entry's encoding type. A null value is mapped as an empty name.
    /// </summary>
    void OnDGV_enctype_CurrentCellDirtyStateChanged(object sender, EventArgs e)
    {
      if (enctypeGrid.SelectedCells.Count <= 0)
      {
        return;
      }
      if (!enctypeGrid.IsCurrentCellDirty)
      {
        return;
      }
      enctypeGrid.CommitEdit(DataGridViewDataErrorContexts.Commit);
      int columnIndex = enctypeGrid.SelectedCells[0].ColumnIndex;
      if (columnIndex != 0 && columnIndex != 2)
      {
        return;
      }
      if (entry != null && columnIndex == 2)
      {
        string encodingName = enctypeGrid.SelectedCells[0].Value as string;
        if (encodingName == null)
        {
          encodingName = string.Empty;
        }
        entry.EncodingType = PlanarEncodingLookup.GetEncodingType(encodingName);
      }
      ChangeSelectedEnctype(sender, e);
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        // The two shared sub-panels are disposed explicitly, because at most one of them sits in a
        // group box at any time.
        if (components != null)
        {
          components.Dispose();
          components = null;
        }
        if (distbearPad != null)
        {
          distbearPad.Dispose();
          distbearPad = null;
        }
        if (coordRepPanel != null)
        {
          coordRepPanel.Dispose();
          coordRepPanel = null;
        }
        if (helpProvider != null)
        {
          helpProvider.Dispose();
          helpProvider = null;
        }
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Builds the label, the grid and its three columns, and the two group boxes. Column order
    /// fixes the cell indexes 0, 1 and 2 used throughout, and the order of the combo items fixes
    /// the matching done by index in SetMetadata and ChangeSelectedEnctype.
    /// </summary>
    void InitializeComponent()
    {
      ComponentResourceManager resources = new ComponentResourceManager(typeof(PlanarCoordinatePanel));
      lblItems = new Label();
      enctypeGrid = new DataGridView();
      coordRefType = new DataGridViewComboBoxColumn();
      coordRefUnit = new DataGridViewTextBoxColumn();
      enctype = new DataGridViewComboBoxColumn();
      spGroupBox = new GroupBox();
      encPanelsGroupBox = new GroupBox();
      ((ISupportInitialize)(enctypeGrid)).BeginInit();
      this.SuspendLayout();
      // 
      // label_EncTypes
      // 
      resources.ApplyResources(lblItems, "label_EncTypes");
      lblItems.Name = "label_EncTypes";
      // 
      // DGV_EncTypes
      // 
      resources.ApplyResources(enctypeGrid, "DGV_EncTypes");
      enctypeGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      enctypeGrid.Columns.AddRange(new DataGridViewColumn[] {
            coordRefType,
            coordRefUnit,
            enctype});
      enctypeGrid.Name = "DGV_EncTypes";
      enctypeGrid.MultiSelect = false;
      enctypeGrid.SelectionChanged += new EventHandler(ChangeSelectedEnctype);
      enctypeGrid.UserAddedRow += new DataGridViewRowEventHandler(SetEntry_OnRowAdded);
      enctypeGrid.CurrentCellDirtyStateChanged += new EventHandler(OnDGV_enctype_CurrentCellDirtyStateChanged);
      // 
      // DataGridViewCombobox_refType
      // 
      coordRefType.DisplayStyleForCurrentCellOnly = true;
      coordRefType.Items.AddRange(new object[] {
            StringLookup.bkk("", 62577),
            StringLookup.bkk("", 58009),
            StringLookup.bkk("", 58415)});
      coordRefType.Name = "DataGridViewCombobox_refType";
      coordRefType.Resizable = DataGridViewTriState.True;
      coordRefType.SortMode = DataGridViewColumnSortMode.Automatic;
      resources.ApplyResources(coordRefType, "DataGridViewCombobox_refType");
      // 
      // DataGridViewTextbox_refUnit
      // 
      coordRefUnit.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
      resources.ApplyResources(coordRefUnit, "DataGridViewTextbox_refUnit");
      coordRefUnit.Name = "DataGridViewTextbox_refUnit";
      // 
      // DataGridViewCombobox_encType
      // 
      enctype.DisplayStyleForCurrentCellOnly = true;
      enctype.Items.AddRange(new object[] {
            StringLookup.bkk("", 60865),
            StringLookup.bkk("", 60115),
            StringLookup.bkk("", 59296),
            StringLookup.bkk("", 59801),
            StringLookup.bkk("", 60943),
            StringLookup.bkk("", 63204),
            StringLookup.bkk("", 58587),
            StringLookup.bkk("", 57854),
            StringLookup.bkk("", 61987),
            StringLookup.bkk("", 58270),
            StringLookup.bkk("", 63005),
            StringLookup.bkk("", 60026),
            StringLookup.bkk("", 61338),
            StringLookup.bkk("", 59933),
            StringLookup.bkk("", 62444),
            StringLookup.bkk("", 61004),
            StringLookup.bkk("", 57737),
            StringLookup.bkk("", 61520),
            StringLookup.bkk("", 59468),
            StringLookup.bkk("", 60301),
            StringLookup.bkk("", 61003),
            StringLookup.bkk("", 61687),
            StringLookup.bkk("", 60214),
            StringLookup.bkk("", 59289),
            StringLookup.bkk("", 62421),
            StringLookup.bkk("", 62754),
            StringLookup.bkk("", 61928),
            StringLookup.bkk("", 57949),
            StringLookup.bkk("", 60899),
            StringLookup.bkk("", 62304),
            StringLookup.bkk("", 60170),
            StringLookup.bkk("", 58636),
            StringLookup.bkk("", 61947),
            StringLookup.bkk("", 60663),
            StringLookup.bkk("", 61097),
            StringLookup.bkk("", 61400),
            StringLookup.bkk("", 61548),
            StringLookup.bkk("", 62745),
            StringLookup.bkk("", 62196),
            StringLookup.bkk("", 63456),
            StringLookup.bkk("", 60915),
            StringLookup.bkk("", 60706),
            StringLookup.bkk("", 57621)});
      enctype.Name = "DataGridViewCombobox_encType";
      resources.ApplyResources(enctype, "DataGridViewCombobox_encType");
      // 
      // CPlanarCoordinatePanel
      // 
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(encPanelsGroupBox);
      this.Controls.Add(spGroupBox);
      this.Controls.Add(enctypeGrid);
      this.Controls.Add(lblItems);
      this.Name = "CPlanarCoordinatePanel";
      resources.ApplyResources(this, "$this");
      // 
      // label_encTypePanels
      // 
      resources.ApplyResources(spGroupBox, "label_encTypePanels");
      spGroupBox.Name = "label_encTypePanels";
      spGroupBox.TabStop = false;
      // 
      // encPanelsGroupBox
      // 
      resources.ApplyResources(encPanelsGroupBox, "encPanelsGroupBox");
      encPanelsGroupBox.Name = "encPanelsGroupBox";
      encPanelsGroupBox.TabStop = false;
      ((ISupportInitialize)(enctypeGrid)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();
      
    }

    System.Windows.Forms.Label lblItems;
    
    System.Windows.Forms.DataGridView enctypeGrid;
    
    System.Windows.Forms.DataGridViewComboBoxColumn coordRefType;

    System.Windows.Forms.DataGridViewTextBoxColumn coordRefUnit;

    System.Windows.Forms.DataGridViewComboBoxColumn enctype;

    DistanceBearingPanel distbearPad;
    
    CoordinateRepresentationPanel coordRepPanel;
    
    /// <summary>
    /// The encoding panel currently shown, replaced on each selection change and read by
    /// SetPlanarEncodingData.
    /// </summary>
    EncodingPanelBase encodingInfoPanel;
    
    HelpProvider helpProvider;
    
    IContainer components;
    
    GroupBox spGroupBox;
    
    GroupBox encPanelsGroupBox;
  }
}
