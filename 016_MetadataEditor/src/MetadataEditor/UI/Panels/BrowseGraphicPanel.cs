/*
 * Edits a list of browse graphics, each with a file name, description, file type and preview
 * image, in a four-column grid. SetMetadata fills the grid from BrowseGraphicData and then clears
 * the dirty flag. GetMetadata builds a new BrowseGraphicData from the grid's rows. Adding,
 * removing or editing rows reports a change through ControlContentChanged. A context menu on the
 * preview column loads an image file into the selected cell.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using MetadataEditor.AL;
using MetadataEditor.AL.Data;
using MetadataEditor.Common;
using MetadataEditor.Common.AL.Data;
using MetadataEditor.Common.Utils;
using SoldeVik.IxdaVan.Logging;
using Metadata.Standards.FGDC.Properties;

namespace MetadataEditor.UI.Panels {

  [MetadataPanel( "Browse graphic" )]
  public class BrowseGraphicPanel : MetadataPanel {

    private IContainer components;
    private DataGridView dataGridView;
    private ContextMenuStrip contextMenuStrip;
    private ToolStripMenuItem loadImageMenuItem;
    private OpenFileDialog openFileDialog;
    private DataGridViewTextBoxColumn fileNameColumn;
    private DataGridViewTextBoxColumn descriptionColumn;
    private DataGridViewTextBoxColumn fileTypeColumn;
    private DataGridViewImageColumn previewColumn;

    public BrowseGraphicPanel() {
      InitializeComponent();
      HookupEvents();
    }

    public override Type DataType {
      get { return typeof( BrowseGraphicData ); }
    }

    protected override AbstractData GetRelatedDataFrom( MetadataManager manager ) {
      return manager.GetBrowseGraphicData();
    }

    protected override void SetRelatedDataTo( MetadataManager manager, AbstractData data ) {
      manager.SetBrowseGraphicData( data as BrowseGraphicData );
    }

    public override void SetMetadata( AbstractData data ) {
      // Data of any other type is ignored, and the grid keeps its current rows.
      if ( data is BrowseGraphicData m ) {
        try {
          // The grid is cleared first so rows from an earlier load do not mix with the new ones.
          this.dataGridView.Rows.Clear();
          this.BeginInitMetadata();

          foreach ( BrowseGraphicData.ElementaryData d in m.Data ) {
            this.dataGridView.Rows.Add( new object[] {
                d.FileName,
                d.Description, 
                d.FileType, 
                d.Image
            } );
          }
        }
        finally {
          // This runs in finally, so the panel ends up not dirty and the init bracket is closed
          // even if adding a row throws.
          this.IsDataDirty = false;
          this.EndInitMetadata();
        }
      }
    }

    public override AbstractData GetMetadata() {
      BrowseGraphicData result = new BrowseGraphicData();
      foreach ( DataGridViewRow row in this.dataGridView.Rows ) {
        // The grid's trailing placeholder row holds no entry and is skipped.
        if ( !row.IsNewRow ) {
          BrowseGraphicData.ElementaryData data = new BrowseGraphicData.ElementaryData();
          // The cell indexes follow the column order set in InitializeComponent. Empty text cells
          // become empty strings, while an empty preview cell gives a null Image.
          data.FileName    = row.Cells[0].Value as string ?? string.Empty;
          data.Description = row.Cells[1].Value as string ?? string.Empty;
          data.FileType    = row.Cells[2].Value as string ?? string.Empty;
          data.Image       = row.Cells[3].Value as Image;

          result.Data.Add( data );
        }
      }
      return result;
    }

    public override void InitHelpProvider( HelpProvider helper ) {
      Gui.InitHelpText(helper, this.dataGridView, Resources.LocalizedText60348, new string[] { Resources.LocalizedText59649, Resources.LocalizedText59819, Resources.LocalizedText59712, Resources.LocalizedText57392 } );
    }

    /// <summary>
    /// Each of these grid events passes through ControlContentChanged to mark the panel as changed.
    /// </summary>
    private void HookupEvents() {
      this.dataGridView.RowsAdded += new DataGridViewRowsAddedEventHandler( this.ControlContentChanged );
      this.dataGridView.RowsRemoved += new DataGridViewRowsRemovedEventHandler( this.ControlContentChanged );
      // This event fires when the user starts editing a cell, before the edit is committed.
      this.dataGridView.CurrentCellDirtyStateChanged += new EventHandler( this.ControlContentChanged );
    }

    private void OnDeleteItemClicked( object sender, EventArgs e ) {
      // Only OK goes on; cancelling the dialog leaves the cell as it was.
      DialogResult result = this.openFileDialog.ShowDialog();
      if ( result == DialogResult.OK ) {

        using ( Stream file = this.openFileDialog.OpenFile() ) {
          try {
            Image image = Image.FromStream( file );
            image.RotateFlip( RotateFlipType.Rotate180FlipX );
            image.RotateFlip( RotateFlipType.Rotate180FlipX );

            // The opening check lets the menu appear only for a single selected preview cell, so
            // index 0 is that cell.
            this.dataGridView.SelectedCells[0].Value = image;

            // The change is reported here so the panel is marked changed once the image is set.
            this.ControlContentChanged( this, EventArgs.Empty );

          }
          catch ( Exception ex ) {
            // A file that cannot be read as an image is logged, and the cell keeps its old value.
            Logger.Error( ex );
            return;
          }
        }
      }
    }

    private void OnContextMenuOpening( object sender, CancelEventArgs e ) {
      // Column 3 is the preview column. Selecting two preview cells, or one description cell,
      // cancels the menu.
      if ( this.dataGridView.SelectedCells.Count != 1 || this.dataGridView.SelectedCells[0].ColumnIndex != 3 ) {
        e.Cancel = true;
      }
    }

    private void OnDataError( object sender, DataGridViewDataErrorEventArgs e ) {
      // Every grid data error is cancelled here without being shown or logged.
      e.Cancel = true;
    }

    protected override void Dispose( bool disposing ) {
      if ( disposing && this.components != null ) {
        // The context menu was created with components as its container, so it is disposed here as
        // well.
        this.components.Dispose();
      }
      base.Dispose( disposing );
    }

    /// <summary>
    /// The column order set here fixes the cell indexes used by GetMetadata and by
    /// OnContextMenuOpening.
    /// </summary>
    private void InitializeComponent() {
      this.components = new Container();
      ComponentResourceManager resources = new ComponentResourceManager( typeof( BrowseGraphicPanel ) );
      DataGridViewCellStyle previewCellStyle = new DataGridViewCellStyle();
      this.dataGridView = new DataGridView();
      this.fileNameColumn = new DataGridViewTextBoxColumn();
      this.descriptionColumn = new DataGridViewTextBoxColumn();
      this.fileTypeColumn = new DataGridViewTextBoxColumn();
      this.previewColumn = new DataGridViewImageColumn();
      this.contextMenuStrip = new ContextMenuStrip( this.components );
      this.loadImageMenuItem = new ToolStripMenuItem();
      this.openFileDialog = new OpenFileDialog();
      ( (ISupportInitialize)this.dataGridView ).BeginInit();
      this.contextMenuStrip.SuspendLayout();
      this.SuspendLayout();
      // 
      // dataGridView
      // 
      resources.ApplyResources( this.dataGridView, IxdaVan.StringLookup.bkk( "", 61112 ) );
      this.dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      this.dataGridView.Columns.AddRange( new DataGridViewColumn[] {
          this.fileNameColumn,
          this.descriptionColumn,
          this.fileTypeColumn,
          this.previewColumn
      } );
      this.dataGridView.Name = IxdaVan.StringLookup.bkk( "", 61112 );
      this.dataGridView.DataError += new DataGridViewDataErrorEventHandler( this.OnDataError );
      // 
      // fileNameColumn
      // 
      resources.ApplyResources( this.fileNameColumn, IxdaVan.StringLookup.bkk( "", 57497 ) );
      this.fileNameColumn.Name = IxdaVan.StringLookup.bkk( "", 57497 );
      // 
      // descriptionColumn
      // 
      resources.ApplyResources( this.descriptionColumn, IxdaVan.StringLookup.bkk( "", 61698 ) );
      this.descriptionColumn.Name = IxdaVan.StringLookup.bkk( "", 61698 );
      // 
      // fileTypeColumn
      // 
      resources.ApplyResources( this.fileTypeColumn, IxdaVan.StringLookup.bkk( "", 60783 ) );
      this.fileTypeColumn.Name = IxdaVan.StringLookup.bkk( "", 60783 );
      // 
      // previewColumn
      // 
      this.previewColumn.ContextMenuStrip = this.contextMenuStrip;
      previewCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
      this.previewColumn.DefaultCellStyle = previewCellStyle;
      resources.ApplyResources( this.previewColumn, IxdaVan.StringLookup.bkk( "", 60254 ) );
      this.previewColumn.Name = IxdaVan.StringLookup.bkk( "", 60254 );
      // 
      // contextMenuStrip
      // 
      this.contextMenuStrip.Items.AddRange( new ToolStripItem[] {
          this.loadImageMenuItem
      } );
      this.contextMenuStrip.Name = IxdaVan.StringLookup.bkk( "", 59734 );
      resources.ApplyResources( this.contextMenuStrip, IxdaVan.StringLookup.bkk( "", 59734 ) );
      this.contextMenuStrip.Opening += new CancelEventHandler( this.OnContextMenuOpening );
      // 
      // loadImageMenuItem
      // 
      resources.ApplyResources( this.loadImageMenuItem, IxdaVan.StringLookup.bkk( "", 62411 ) );
      this.loadImageMenuItem.Name = IxdaVan.StringLookup.bkk( "", 62411 );
      this.loadImageMenuItem.Click += new EventHandler( this.OnDeleteItemClicked );
      // 
      // openFileDialog
      // 
      resources.ApplyResources( this.openFileDialog, IxdaVan.StringLookup.bkk( "", 63519 ) );
      // 
      // BrowseGraphicPanel
      // 
      resources.ApplyResources( this, IxdaVan.StringLookup.bkk( "", 62249 ) );
      this.AutoScaleMode = AutoScaleMode.Font;
      this.Controls.Add( this.dataGridView );
      this.Name = IxdaVan.StringLookup.bkk( "", 59571 );
      ( (ISupportInitialize)this.dataGridView ).EndInit();
      this.contextMenuStrip.ResumeLayout( false );
      this.ResumeLayout( false );
    }

  }
}
