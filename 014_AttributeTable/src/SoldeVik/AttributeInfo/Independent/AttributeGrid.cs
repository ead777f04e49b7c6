/*
 * Shows the attribute table of an IAttributesPresenter in a virtual-mode DataGridView, with a
 * navigation bar, a toolbar and drop-down menus around it. The grid pulls cell values, combo lists
 * and row heights through its virtual-mode events and pushes edits back to the presenter, while
 * most commands are forwarded as TokenKind values to presenter.TryApplyFilter. A presenter must be
 * set through Presenter or PresenterType before OnLoad, which attaches it and builds the UI once
 * with event subscriptions; later reloads go through ReadTable and do not subscribe again. Row
 * selection flows both ways, and temporary initiator marks in presenter.CurrentSorting, the
 * suppressSelect flag and SelectionEvents keep programmatic selection changes from echoing back.
 * Pressing and holding on a custom column shows a floating image preview.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using AttributeTable;
using SoldeVik.AttributeInfo.Independent.Entities;
using SoldeVik.AttributeInfo.Independent.Enums;
using SoldeVik.AttributeInfo.Independent.Interfaces;

namespace SoldeVik.AttributeInfo.Independent
{
	/// <summary>
	/// Компонент для работы с таблицей данных.
	/// </summary>
	internal class AttributeGrid
		: UserControl
	{

		#region Types & Constants

		/// <summary>
		/// Property-grid category under which PresenterType and AllowEditing are listed.
		/// </summary>
		private const string behaviorCategory = "Custom";
		/// <summary>
		/// Default for PresenterType; the constructor stores it in the field directly, so no
		/// presenter instance is created from it.
		/// </summary>
		private const string presenterDefaultValue = "SoldeVik.AttributeInfo.Presenter.ArcPresenter";

		/// <summary>
		/// Метка ячеек со списком, созданных при входе в ячейку.
		/// </summary>
		private readonly object monitor = new object();

		/// <summary>
		/// Отключение и подключение обработчиков выделения таблицы.
		/// </summary>
		private class SelectionEvents
		{
			/// <summary>
			/// Control whose grid handlers are detached and reattached; the detach and attach calls
			/// must come in pairs.
			/// </summary>
			private readonly AttributeGrid owner;

			/// <summary>
			/// Keeps a reference to the owning control so the grid handlers can be reached from
			/// outside it.
			/// </summary>
			internal SelectionEvents(AttributeGrid owner)
			{
				this.owner = owner;
			}

			/// <summary>
			/// Removes the row-state and selection handlers so that deleting rows or clearing the
			/// selection does not push a selection to the presenter. The cast subscribes to the
			/// event as declared on DataGridView, apart from the grid.SelectionChanged subscription
			/// that InitializeGrid makes without the cast.
			/// </summary>
			internal void DetachSelectionEvents()
			{
				owner.grid.RowStateChanged -= owner.Dgv_RowStateChanged;
				((DataGridView)owner.grid).SelectionChanged -= owner.Dgv_SelectionChanged;
			}

			/// <summary>
			/// Restores both handlers; it is called from finally blocks so they come back even when
			/// a delete throws.
			/// </summary>
			internal void AttachSelectionEvents()
			{
				owner.grid.RowStateChanged += owner.Dgv_RowStateChanged;
				((DataGridView)owner.grid).SelectionChanged += owner.Dgv_SelectionChanged;
			}
		}

		#endregion

		#region Component Designer generated code (Конструктор компонента)

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Every index-based handler assumes grid.Columns[i] matches presenter.ColumnInfos[i],
		/// which CreateColumns sets up by adding one grid column per ColumnInfo in order.
		/// </summary>
		internal CustomDgv grid;
		private System.Windows.Forms.Label lbRowCount;
		private System.Windows.Forms.ToolStripButton bnMoveFirst;
		private System.Windows.Forms.ToolStripButton bnMovePrevious;
		private System.Windows.Forms.ToolStripButton bnMoveNext;
		private System.Windows.Forms.ToolStripButton bnMoveLast;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator10;
		internal System.Windows.Forms.BindingNavigator navigator;
		/// <summary>
		/// Its TextBox is data-bound to grid.CurrentRowIndex in BindEvents, so the typed position
		/// and the current row track each other.
		/// </summary>
		internal System.Windows.Forms.ToolStripTextBox positionBox;
		private System.Windows.Forms.ToolStripButton bnShowAll;
		private System.Windows.Forms.ToolStripButton bnShowSelected;
		private System.Windows.Forms.PictureBox picReadOnly;
		private System.Windows.Forms.ToolStrip toolStrip;
		private System.Windows.Forms.ToolStripDropDownButton toolStripDropDownButton2;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripDropDownButton toolStripDropDownButton1;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
		private System.Windows.Forms.ToolStripButton bnZoomTo;
		private System.Windows.Forms.ToolStripButton bnFlash;
		private System.Windows.Forms.ToolStripButton bnPanTo;
		private System.Windows.Forms.ToolStripButton bnCalculate;
		private System.Windows.Forms.ToolStripButton bnDeleteRows;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator13;
		private System.Windows.Forms.ToolStripButton bnSelectAll;
		private System.Windows.Forms.ToolStripButton bnInvertSelection;
		private System.Windows.Forms.ToolStripButton bnIdentify;
		private System.Windows.Forms.ToolStripButton bnDeleteSelected;
		private System.Windows.Forms.ToolStripMenuItem miNoHighlights;
		private System.Windows.Forms.ToolStripMenuItem miExport;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		private System.Windows.Forms.ToolStripMenuItem miZoomTo;
		private System.Windows.Forms.ToolStripMenuItem miPanTo;
		private System.Windows.Forms.ToolStripMenuItem miFlash;
		private System.Windows.Forms.ToolStripMenuItem miSyncSelection;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
		private System.Windows.Forms.ToolStripMenuItem miFieldProperties;
		private System.Windows.Forms.ToolStripMenuItem miVisibleFieldShowAll;
		private System.Windows.Forms.ToolStripMenuItem miVisibleFieldIndexOrder;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
		private System.Windows.Forms.ToolStripMenuItem miAdjustColumnWidth;
		private System.Windows.Forms.ToolStripMenuItem miResetColumnOrdering;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
		private System.Windows.Forms.ToolStripMenuItem miFieldOptions;
		private System.Windows.Forms.ToolStripMenuItem miRemoveHighlight;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
		private System.Windows.Forms.ToolStripMenuItem miLoadSettings;
		private System.Windows.Forms.ToolStripMenuItem miSaveSettings;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator9;
		private System.Windows.Forms.ToolStripMenuItem miStatistics;
		private System.Windows.Forms.ToolStripMenuItem miExportTo;
		private System.Windows.Forms.ToolStripMenuItem miExportText;
		private System.Windows.Forms.ToolStripMenuItem miExportExcel;
		private System.Windows.Forms.ToolStripMenuItem miExportDbf;
		private System.Windows.Forms.ToolStripMenuItem miPrint;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator11;
		private System.Windows.Forms.ToolStripMenuItem miOptions;
		private System.Windows.Forms.ToolStripMenuItem miEditAliases;
		private System.Windows.Forms.ToolStripMenuItem miAliases;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator12;
		private System.Windows.Forms.ToolStripMenuItem miEditHighlights;
		private System.Windows.Forms.ToolStripMenuItem miHighlights;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator8;
		private System.Windows.Forms.ToolStripMenuItem miReload;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator17;
		private System.Windows.Forms.ToolStripButton bnReload;

		/// <summary>
		/// Null until Presenter or PresenterType is set; most handlers dereference it without a
		/// check and rely on OnLoad having found it non-null.
		/// </summary>
		private IAttributesPresenter presenter;
		/// <summary>
		/// Full type name of the current presenter, or empty when Presenter was set to null.
		/// </summary>
		private string presenterType;
		private SelectionEvents selectionEvents;
		/// <summary>
		/// Row last selected by keyboard, or -1 for none; Dgv_SelectionChanged deselects it when it
		/// restores excluded rows.
		/// </summary>
		private int lastRowIndex = -1;
		/// <summary>
		/// Set while Dgv_SelectionChanged reselects rows itself, so the handlers it triggers return
		/// early instead of recursing.
		/// </summary>
		private bool suppressSelect;
		/// <summary>
		/// One height shared by every row in virtual mode; the handlers never let it fall below the
		/// row template height.
		/// </summary>
		private int rowHeight;
		/// <summary>
		/// Cell back color for highlighted columns, applied in CreateColumns and
		/// Presenter_HighlightChanged.
		/// </summary>
		private readonly Color rowTypeRowCellsBackColor = Color.FromArgb(255, 255, 255, 180);
		/// <summary>
		/// Header back color for highlighted columns, set together with the cell color.
		/// </summary>
		private readonly Color columnLegendCellsBackColor = Color.FromArgb(255, 224, 224, 0);
		/// <summary>
		/// True from the moment ViewAttachmentCell shows the preview until FreePictureCell hides
		/// it; Dgv_CellMouseMove only tracks the mouse while it is true.
		/// </summary>
		private bool isShowingPictureBox;
		/// <summary>
		/// Created on first use in ViewAttachmentCell and then reused, only hidden and shown again.
		/// </summary>
		private System.Windows.Forms.PictureBox picAttachmentView;
		/// <summary>
		/// Created on the first press in a custom column with a one-second interval, and used as a
		/// one-shot delay before the preview appears.
		/// </summary>
		private System.Windows.Forms.Timer timer;
		/// <summary>
		/// Cell and point waiting for the preview; -1 and Point.Empty mean none, which Timer_Tick
		/// checks before showing anything.
		/// </summary>
		private int pictureColumnIndex = -1;
		private int pictureRowIndex = -1;
		private Point pictureLocation = Point.Empty;
		/// <summary>
		/// Empty 1x1 image given to custom-column cells of the new row by Dgv_CellFormatting;
		/// released in Dispose.
		/// </summary>
		private Bitmap blank = new Bitmap(1, 1);

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">
		/// true if managed resources should be disposed; otherwise, false.
		/// </param>
		protected override void Dispose(bool disposing)
		{
			// Managed parts are released only when disposing is true: the timer, the blank bitmap,
			// the presenter and the designer container.
			if (disposing)
			{
				if (timer != null)
					timer.Dispose();
				if (blank != null)
					blank.Dispose();
				if (presenter != null)
					presenter.Dispose();
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AttributeGrid));
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
			this.lbRowCount = new System.Windows.Forms.Label();
			this.navigator = new System.Windows.Forms.BindingNavigator(this.components);
			this.bnMoveFirst = new System.Windows.Forms.ToolStripButton();
			this.bnMovePrevious = new System.Windows.Forms.ToolStripButton();
			this.positionBox = new System.Windows.Forms.ToolStripTextBox();
			this.bnMoveNext = new System.Windows.Forms.ToolStripButton();
			this.bnMoveLast = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator10 = new System.Windows.Forms.ToolStripSeparator();
			this.bnShowAll = new System.Windows.Forms.ToolStripButton();
			this.bnShowSelected = new System.Windows.Forms.ToolStripButton();
			this.picReadOnly = new System.Windows.Forms.PictureBox();
			this.toolStrip = new System.Windows.Forms.ToolStrip();
			this.toolStripDropDownButton2 = new System.Windows.Forms.ToolStripDropDownButton();
			this.miExport = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.miZoomTo = new System.Windows.Forms.ToolStripMenuItem();
			this.miPanTo = new System.Windows.Forms.ToolStripMenuItem();
			this.miFlash = new System.Windows.Forms.ToolStripMenuItem();
			this.miSyncSelection = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
			this.miFieldProperties = new System.Windows.Forms.ToolStripMenuItem();
			this.miVisibleFieldShowAll = new System.Windows.Forms.ToolStripMenuItem();
			this.miVisibleFieldIndexOrder = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
			this.miAdjustColumnWidth = new System.Windows.Forms.ToolStripMenuItem();
			this.miResetColumnOrdering = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
			this.miFieldOptions = new System.Windows.Forms.ToolStripMenuItem();
			this.miEditAliases = new System.Windows.Forms.ToolStripMenuItem();
			this.miAliases = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator12 = new System.Windows.Forms.ToolStripSeparator();
			this.miEditHighlights = new System.Windows.Forms.ToolStripMenuItem();
			this.miHighlights = new System.Windows.Forms.ToolStripMenuItem();
			this.miRemoveHighlight = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
			this.miLoadSettings = new System.Windows.Forms.ToolStripMenuItem();
			this.miSaveSettings = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
			this.miReload = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
			this.miStatistics = new System.Windows.Forms.ToolStripMenuItem();
			this.miExportTo = new System.Windows.Forms.ToolStripMenuItem();
			this.miExportText = new System.Windows.Forms.ToolStripMenuItem();
			this.miExportExcel = new System.Windows.Forms.ToolStripMenuItem();
			this.miExportDbf = new System.Windows.Forms.ToolStripMenuItem();
			this.miPrint = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator11 = new System.Windows.Forms.ToolStripSeparator();
			this.miOptions = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator17 = new System.Windows.Forms.ToolStripSeparator();
			this.bnReload = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripDropDownButton1 = new System.Windows.Forms.ToolStripDropDownButton();
			this.miNoHighlights = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
			this.bnZoomTo = new System.Windows.Forms.ToolStripButton();
			this.bnFlash = new System.Windows.Forms.ToolStripButton();
			this.bnPanTo = new System.Windows.Forms.ToolStripButton();
			this.bnCalculate = new System.Windows.Forms.ToolStripButton();
			this.bnDeleteRows = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator13 = new System.Windows.Forms.ToolStripSeparator();
			this.bnSelectAll = new System.Windows.Forms.ToolStripButton();
			this.bnInvertSelection = new System.Windows.Forms.ToolStripButton();
			this.bnIdentify = new System.Windows.Forms.ToolStripButton();
			this.bnDeleteSelected = new System.Windows.Forms.ToolStripButton();
			this.grid = new CustomDgv();
			((System.ComponentModel.ISupportInitialize)(this.navigator)).BeginInit();
			this.navigator.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.picReadOnly)).BeginInit();
			this.toolStrip.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
			this.SuspendLayout();
			// 
			// lbRowCount
			// 
			resources.ApplyResources(this.lbRowCount, ResourceLoader.LookupString(14692));
			this.lbRowCount.Name = ResourceLoader.LookupString(14692);
			// 
			// navigator
			// 
			this.navigator.AddNewItem = null;
			resources.ApplyResources(this.navigator, ResourceLoader.LookupString(14679));
			this.navigator.CountItem = null;
			this.navigator.DeleteItem = null;
			this.navigator.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.navigator.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.bnMoveFirst,
            this.bnMovePrevious,
            this.positionBox,
            this.bnMoveNext,
            this.bnMoveLast,
            this.toolStripSeparator10,
            this.bnShowAll,
            this.bnShowSelected});
			this.navigator.MoveFirstItem = this.bnMoveFirst;
			this.navigator.MoveLastItem = this.bnMoveLast;
			this.navigator.MoveNextItem = this.bnMoveNext;
			this.navigator.MovePreviousItem = this.bnMovePrevious;
			this.navigator.Name = ResourceLoader.LookupString(14679);
			this.navigator.PositionItem = this.positionBox;
			// 
			// bnMoveFirst
			// 
			this.bnMoveFirst.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.bnMoveFirst, ResourceLoader.LookupString(14687));
			this.bnMoveFirst.Name = ResourceLoader.LookupString(14687);
			// 
			// bnMovePrevious
			// 
			this.bnMovePrevious.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.bnMovePrevious, ResourceLoader.LookupString(14664));
			this.bnMovePrevious.Name = ResourceLoader.LookupString(14664);
			// 
			// positionBox
			// 
			resources.ApplyResources(this.positionBox, ResourceLoader.LookupString(9888));
			this.positionBox.Name = ResourceLoader.LookupString(9888);
			// 
			// bnMoveNext
			// 
			this.bnMoveNext.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.bnMoveNext, ResourceLoader.LookupString(9884));
			this.bnMoveNext.Name = ResourceLoader.LookupString(9884);
			// 
			// bnMoveLast
			// 
			this.bnMoveLast.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.bnMoveLast, ResourceLoader.LookupString(9864));
			this.bnMoveLast.Name = ResourceLoader.LookupString(9864);
			// 
			// toolStripSeparator10
			// 
			this.toolStripSeparator10.Name = ResourceLoader.LookupString(9956);
			resources.ApplyResources(this.toolStripSeparator10, ResourceLoader.LookupString(9956));
			// 
			// bnShowAll
			// 
			this.bnShowAll.Checked = true;
			this.bnShowAll.CheckOnClick = true;
			this.bnShowAll.CheckState = System.Windows.Forms.CheckState.Checked;
			this.bnShowAll.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.bnShowAll, ResourceLoader.LookupString(9948));
			this.bnShowAll.Name = ResourceLoader.LookupString(9948);
			// 
			// bnShowSelected
			// 
			this.bnShowSelected.CheckOnClick = true;
			this.bnShowSelected.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.bnShowSelected, ResourceLoader.LookupString(9933));
			this.bnShowSelected.Name = ResourceLoader.LookupString(9933);
			// 
			// picReadOnly
			// 
			resources.ApplyResources(this.picReadOnly, ResourceLoader.LookupString(9767));
			this.picReadOnly.Name = ResourceLoader.LookupString(9767);
			this.picReadOnly.TabStop = false;
			// 
			// toolStrip
			// 
			this.toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripDropDownButton2,
            this.toolStripSeparator17,
            this.bnReload,
            this.toolStripSeparator1,
            this.toolStripDropDownButton1,
            this.toolStripSeparator3,
            this.bnZoomTo,
            this.bnFlash,
            this.bnPanTo,
            this.bnCalculate,
            this.bnDeleteRows,
            this.toolStripSeparator13,
            this.bnSelectAll,
            this.bnInvertSelection,
            this.bnIdentify,
            this.bnDeleteSelected});
			resources.ApplyResources(this.toolStrip, ResourceLoader.LookupString(9749));
			this.toolStrip.Name = ResourceLoader.LookupString(9749);
			// 
			// toolStripDropDownButton2
			// 
			this.toolStripDropDownButton2.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripDropDownButton2.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miExport,
            this.toolStripSeparator2,
            this.miZoomTo,
            this.miPanTo,
            this.miFlash,
            this.miSyncSelection,
            this.toolStripSeparator4,
            this.miFieldProperties,
            this.miVisibleFieldShowAll,
            this.miVisibleFieldIndexOrder,
            this.toolStripSeparator5,
            this.miAdjustColumnWidth,
            this.miResetColumnOrdering,
            this.toolStripSeparator6,
            this.miFieldOptions,
            this.miRemoveHighlight,
            this.toolStripSeparator7,
            this.miLoadSettings,
            this.miSaveSettings,
            this.toolStripSeparator8,
            this.miReload,
            this.toolStripSeparator9,
            this.miStatistics,
            this.miExportTo,
            this.miPrint,
            this.toolStripSeparator11,
            this.miOptions});
			resources.ApplyResources(this.toolStripDropDownButton2, ResourceLoader.LookupString(9755));
			this.toolStripDropDownButton2.Name = ResourceLoader.LookupString(9755);
			// 
			// miExport
			// 
			resources.ApplyResources(this.miExport, ResourceLoader.LookupString(9845));
			this.miExport.Name = ResourceLoader.LookupString(9845);
			this.miExport.Click += new System.EventHandler(this.MiExport_Click);
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = ResourceLoader.LookupString(9836);
			resources.ApplyResources(this.toolStripSeparator2, ResourceLoader.LookupString(9836));
			// 
			// miZoomTo
			// 
			resources.ApplyResources(this.miZoomTo, ResourceLoader.LookupString(9816));
			this.miZoomTo.Name = ResourceLoader.LookupString(9816);
			this.miZoomTo.Click += new System.EventHandler(this.MiZoomTo_Click);
			// 
			// miPanTo
			// 
			resources.ApplyResources(this.miPanTo, ResourceLoader.LookupString(10172));
			this.miPanTo.Name = ResourceLoader.LookupString(10172);
			this.miPanTo.Click += new System.EventHandler(this.MiPanTo_Click);
			// 
			// miFlash
			// 
			resources.ApplyResources(this.miFlash, ResourceLoader.LookupString(10135));
			this.miFlash.Name = ResourceLoader.LookupString(10135);
			this.miFlash.Click += new System.EventHandler(this.MiFlash_Click);
			// 
			// miSyncSelection
			// 
			resources.ApplyResources(this.miSyncSelection, ResourceLoader.LookupString(10127));
			this.miSyncSelection.Name = ResourceLoader.LookupString(10127);
			this.miSyncSelection.Click += new System.EventHandler(this.MiSyncSelection_Click);
			// 
			// toolStripSeparator4
			// 
			this.toolStripSeparator4.Name = ResourceLoader.LookupString(10232);
			resources.ApplyResources(this.toolStripSeparator4, ResourceLoader.LookupString(10232));
			// 
			// miFieldProperties
			// 
			this.miFieldProperties.Name = ResourceLoader.LookupString(10196);
			resources.ApplyResources(this.miFieldProperties, ResourceLoader.LookupString(10196));
			this.miFieldProperties.Click += new System.EventHandler(this.MiFieldProperties_Click);
			// 
			// miVisibleFieldShowAll
			// 
			this.miVisibleFieldShowAll.Name = ResourceLoader.LookupString(10176);
			resources.ApplyResources(this.miVisibleFieldShowAll, ResourceLoader.LookupString(10176));
			this.miVisibleFieldShowAll.Click += new System.EventHandler(this.MiVisibleFieldShowAll_Click);
			// 
			// miVisibleFieldIndexOrder
			// 
			this.miVisibleFieldIndexOrder.Checked = true;
			this.miVisibleFieldIndexOrder.CheckOnClick = true;
			this.miVisibleFieldIndexOrder.CheckState = System.Windows.Forms.CheckState.Checked;
			this.miVisibleFieldIndexOrder.Name = ResourceLoader.LookupString(10042);
			resources.ApplyResources(this.miVisibleFieldIndexOrder, ResourceLoader.LookupString(10042));
			this.miVisibleFieldIndexOrder.Click += new System.EventHandler(this.MiVisibleIndexOrder_Click);
			// 
			// toolStripSeparator5
			// 
			this.toolStripSeparator5.Name = ResourceLoader.LookupString(10015);
			resources.ApplyResources(this.toolStripSeparator5, ResourceLoader.LookupString(10015));
			// 
			// miAdjustColumnWidth
			// 
			this.miAdjustColumnWidth.Name = ResourceLoader.LookupString(9995);
			resources.ApplyResources(this.miAdjustColumnWidth, ResourceLoader.LookupString(9995));
			this.miAdjustColumnWidth.Click += new System.EventHandler(this.MiAdjustColumnWidth_Click);
			// 
			// miResetColumnOrdering
			// 
			this.miResetColumnOrdering.Name = ResourceLoader.LookupString(10090);
			resources.ApplyResources(this.miResetColumnOrdering, ResourceLoader.LookupString(10090));
			this.miResetColumnOrdering.Click += new System.EventHandler(this.MiResetColumnOrdering_Click);
			// 
			// toolStripSeparator6
			// 
			this.toolStripSeparator6.Name = ResourceLoader.LookupString(10060);
			resources.ApplyResources(this.toolStripSeparator6, ResourceLoader.LookupString(10060));
			// 
			// miFieldOptions
			// 
			this.miFieldOptions.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miEditAliases,
            this.miAliases,
            this.toolStripSeparator12,
            this.miEditHighlights,
            this.miHighlights});
			this.miFieldOptions.Name = ResourceLoader.LookupString(9400);
			resources.ApplyResources(this.miFieldOptions, ResourceLoader.LookupString(9400));
			// 
			// miEditAliases
			// 
			this.miEditAliases.Name = ResourceLoader.LookupString(9360);
			resources.ApplyResources(this.miEditAliases, ResourceLoader.LookupString(9360));
			this.miEditAliases.Click += new System.EventHandler(this.MiEditAliases_Click);
			// 
			// miAliases
			// 
			this.miAliases.Name = ResourceLoader.LookupString(9355);
			resources.ApplyResources(this.miAliases, ResourceLoader.LookupString(9355));
			// 
			// toolStripSeparator12
			// 
			this.toolStripSeparator12.Name = ResourceLoader.LookupString(9442);
			resources.ApplyResources(this.toolStripSeparator12, ResourceLoader.LookupString(9442));
			// 
			// miEditHighlights
			// 
			this.miEditHighlights.Name = ResourceLoader.LookupString(9439);
			resources.ApplyResources(this.miEditHighlights, ResourceLoader.LookupString(9439));
			this.miEditHighlights.Click += new System.EventHandler(this.MiEditHighlights_Click);
			// 
			// miHighlights
			// 
			this.miHighlights.Name = ResourceLoader.LookupString(9268);
			resources.ApplyResources(this.miHighlights, ResourceLoader.LookupString(9268));
			// 
			// miRemoveHighlight
			// 
			this.miRemoveHighlight.Name = ResourceLoader.LookupString(9261);
			resources.ApplyResources(this.miRemoveHighlight, ResourceLoader.LookupString(9261));
			// 
			// toolStripSeparator7
			// 
			this.toolStripSeparator7.Name = ResourceLoader.LookupString(9228);
			resources.ApplyResources(this.toolStripSeparator7, ResourceLoader.LookupString(9228));
			// 
			// miLoadSettings
			// 
			resources.ApplyResources(this.miLoadSettings, ResourceLoader.LookupString(9336));
			this.miLoadSettings.Name = ResourceLoader.LookupString(9336);
			this.miLoadSettings.Click += new System.EventHandler(this.MiLoadSettings_Click);
			// 
			// miSaveSettings
			// 
			this.miSaveSettings.Name = ResourceLoader.LookupString(9299);
			resources.ApplyResources(this.miSaveSettings, ResourceLoader.LookupString(9299));
			this.miSaveSettings.Click += new System.EventHandler(this.MiSaveSettings_Click);
			// 
			// toolStripSeparator8
			// 
			this.toolStripSeparator8.Name = ResourceLoader.LookupString(9289);
			resources.ApplyResources(this.toolStripSeparator8, ResourceLoader.LookupString(9289));
			// 
			// miReload
			// 
			resources.ApplyResources(this.miReload, ResourceLoader.LookupString(9634));
			this.miReload.Name = ResourceLoader.LookupString(9634);
			this.miReload.Click += new System.EventHandler(this.MiReload_Click);
			// 
			// toolStripSeparator9
			// 
			this.toolStripSeparator9.Name = ResourceLoader.LookupString(9629);
			resources.ApplyResources(this.toolStripSeparator9, ResourceLoader.LookupString(9629));
			// 
			// miStatistics
			// 
			resources.ApplyResources(this.miStatistics, ResourceLoader.LookupString(9609));
			this.miStatistics.Name = ResourceLoader.LookupString(9609);
			this.miStatistics.Click += new System.EventHandler(this.MiStatistics_Click);
			// 
			// miExportTo
			// 
			this.miExportTo.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miExportText,
            this.miExportExcel,
            this.miExportDbf});
			this.miExportTo.Name = ResourceLoader.LookupString(9702);
			resources.ApplyResources(this.miExportTo, ResourceLoader.LookupString(9702));
			// 
			// miExportText
			// 
			resources.ApplyResources(this.miExportText, ResourceLoader.LookupString(9685));
			this.miExportText.Name = ResourceLoader.LookupString(9685);
			this.miExportText.Click += new System.EventHandler(this.MiExportText_Click);
			// 
			// miExportExcel
			// 
			resources.ApplyResources(this.miExportExcel, ResourceLoader.LookupString(9674));
			this.miExportExcel.Name = ResourceLoader.LookupString(9674);
			this.miExportExcel.Click += new System.EventHandler(this.MiExportExcel_Click);
			// 
			// miExportDbf
			// 
			resources.ApplyResources(this.miExportDbf, ResourceLoader.LookupString(9509));
			this.miExportDbf.Name = ResourceLoader.LookupString(9509);
			this.miExportDbf.Click += new System.EventHandler(this.MiExportDbf_Click);
			// 
			// miPrint
			// 
			this.miPrint.Name = ResourceLoader.LookupString(9503);
			resources.ApplyResources(this.miPrint, ResourceLoader.LookupString(9503));
			this.miPrint.Click += new System.EventHandler(this.MiPrint_Click);
			// 
			// toolStripSeparator11
			// 
			this.toolStripSeparator11.Name = ResourceLoader.LookupString(9485);
			resources.ApplyResources(this.toolStripSeparator11, ResourceLoader.LookupString(9485));
			// 
			// miOptions
			// 
			this.miOptions.Name = ResourceLoader.LookupString(9574);
			resources.ApplyResources(this.miOptions, ResourceLoader.LookupString(9574));
			this.miOptions.Click += new System.EventHandler(this.MiOptions_Click);
			// 
			// toolStripSeparator17
			// 
			this.toolStripSeparator17.Name = ResourceLoader.LookupString(9552);
			resources.ApplyResources(this.toolStripSeparator17, ResourceLoader.LookupString(9552));
			// 
			// bnReload
			// 
			this.bnReload.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.bnReload, ResourceLoader.LookupString(9549));
			this.bnReload.Name = ResourceLoader.LookupString(9549);
			this.bnReload.Click += new System.EventHandler(this.MiReload_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = ResourceLoader.LookupString(2786);
			resources.ApplyResources(this.toolStripSeparator1, ResourceLoader.LookupString(2786));
			// 
			// toolStripDropDownButton1
			// 
			this.toolStripDropDownButton1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripDropDownButton1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miNoHighlights});
			resources.ApplyResources(this.toolStripDropDownButton1, ResourceLoader.LookupString(8870));
			this.toolStripDropDownButton1.Name = ResourceLoader.LookupString(8870);
			// 
			// miNoHighlights
			// 
			resources.ApplyResources(this.miNoHighlights, ResourceLoader.LookupString(8859));
			this.miNoHighlights.Name = ResourceLoader.LookupString(8859);
			// 
			// toolStripSeparator3
			// 
			this.toolStripSeparator3.Name = ResourceLoader.LookupString(8948);
			resources.ApplyResources(this.toolStripSeparator3, ResourceLoader.LookupString(8948));
			// 
			// bnZoomTo
			// 
			this.bnZoomTo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.bnZoomTo, ResourceLoader.LookupString(8928));
			this.bnZoomTo.Name = ResourceLoader.LookupString(8928);
			this.bnZoomTo.Click += new System.EventHandler(this.BnZoomTo_Click);
			// 
			// bnFlash
			// 
			this.bnFlash.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.bnFlash, ResourceLoader.LookupString(8902));
			this.bnFlash.Name = ResourceLoader.LookupString(8902);
			this.bnFlash.Click += new System.EventHandler(this.BnFlash_Click);
			// 
			// bnPanTo
			// 
			this.bnPanTo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.bnPanTo, ResourceLoader.LookupString(8752));
			this.bnPanTo.Name = ResourceLoader.LookupString(8752);
			this.bnPanTo.Click += new System.EventHandler(this.BnPanTo_Click);
			// 
			// bnCalculate
			// 
			this.bnCalculate.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.bnCalculate, ResourceLoader.LookupString(8749));
			this.bnCalculate.Name = ResourceLoader.LookupString(8749);
			this.bnCalculate.Click += new System.EventHandler(this.BnCalculate_Click);
			// 
			// bnDeleteRows
			// 
			this.bnDeleteRows.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.bnDeleteRows, ResourceLoader.LookupString(8711));
			this.bnDeleteRows.Name = ResourceLoader.LookupString(8711);
			this.bnDeleteRows.Click += new System.EventHandler(this.BnDeleteRows_Click);
			// 
			// toolStripSeparator13
			// 
			this.toolStripSeparator13.Name = ResourceLoader.LookupString(8817);
			resources.ApplyResources(this.toolStripSeparator13, ResourceLoader.LookupString(8817));
			// 
			// bnSelectAll
			// 
			this.bnSelectAll.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.bnSelectAll, ResourceLoader.LookupString(8813));
			this.bnSelectAll.Name = ResourceLoader.LookupString(8813);
			this.bnSelectAll.Click += new System.EventHandler(this.BnSelectAll_Click);
			// 
			// bnInvertSelection
			// 
			this.bnInvertSelection.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.bnInvertSelection, ResourceLoader.LookupString(8768));
			this.bnInvertSelection.Name = ResourceLoader.LookupString(8768);
			this.bnInvertSelection.Click += new System.EventHandler(this.BnInvertSelection_Click);
			// 
			// bnIdentify
			// 
			this.bnIdentify.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.bnIdentify, ResourceLoader.LookupString(9127));
			this.bnIdentify.Name = ResourceLoader.LookupString(9127);
			this.bnIdentify.Click += new System.EventHandler(this.BnIdentify_Click);
			// 
			// bnDeleteSelected
			// 
			this.bnDeleteSelected.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			resources.ApplyResources(this.bnDeleteSelected, ResourceLoader.LookupString(9118));
			this.bnDeleteSelected.Name = ResourceLoader.LookupString(9118);
			this.bnDeleteSelected.Click += new System.EventHandler(this.BnDeleteSelected_Click);
			// 
			// grid
			// 
			this.grid.AllowUserToOrderColumns = true;
			resources.ApplyResources(this.grid, ResourceLoader.LookupString(9207));
			this.grid.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.EnableAlwaysIncludeHeaderText;
			dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
			dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
			dataGridViewCellStyle1.Font = new System.Drawing.Font(ResourceLoader.LookupString(9215), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
			this.grid.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
			this.grid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.grid.CurrentRowIndex = 0;
			this.grid.Name = ResourceLoader.LookupString(9207);
			this.grid.VirtualMode = true;
			this.grid.CancelRowEdit += new System.Windows.Forms.QuestionEventHandler(this.Dgv_CancelRowEdit);
			this.grid.CellContextMenuStripNeeded += new System.Windows.Forms.DataGridViewCellContextMenuStripNeededEventHandler(this.Dgv_CellContextMenuStripNeeded);
			this.grid.CellEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.Dgv_CellEnter);
			this.grid.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.Dgv_CellFormatting);
			this.grid.CellLeave += new System.Windows.Forms.DataGridViewCellEventHandler(this.Dgv_CellLeave);
			this.grid.CellMouseDown += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.Dgv_CellMouseDown);
			this.grid.CellMouseMove += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.Dgv_CellMouseMove);
			this.grid.CellMouseUp += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.Dgv_CellMouseUp);
			this.grid.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.Dgv_CellPainting);
			this.grid.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.Dgv_CellValidating);
			this.grid.CellValueNeeded += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.Dgv_CellValueNeeded);
			this.grid.CellValuePushed += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.Dgv_CellValuePushed);
			this.grid.ColumnDisplayIndexChanged += new System.Windows.Forms.DataGridViewColumnEventHandler(this.Dgv_ColumnDisplayIndexChanged);
			this.grid.ColumnDividerDoubleClick += new System.Windows.Forms.DataGridViewColumnDividerDoubleClickEventHandler(this.Dgv_ColumnDividerDoubleClick);
			this.grid.ColumnHeaderMouseDoubleClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.Dgv_ColumnHeaderMouseDoubleClick);
			this.grid.ColumnStateChanged += new System.Windows.Forms.DataGridViewColumnStateChangedEventHandler(this.Dgv_ColumnStateChanged);
			this.grid.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.Dgv_DataError);
			this.grid.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.Dgv_EditingControlShowing);
			this.grid.RowDirtyStateNeeded += new System.Windows.Forms.QuestionEventHandler(this.Dgv_RowDirtyStateNeeded);
			this.grid.RowDividerDoubleClick += new System.Windows.Forms.DataGridViewRowDividerDoubleClickEventHandler(this.Dgv_RowDividerDoubleClick);
			this.grid.RowHeightInfoNeeded += new System.Windows.Forms.DataGridViewRowHeightInfoNeededEventHandler(this.Dgv_RowHeightInfoNeeded);
			this.grid.RowHeightInfoPushed += new System.Windows.Forms.DataGridViewRowHeightInfoPushedEventHandler(this.Dgv_RowHeightInfoPushed);
			this.grid.RowStateChanged += new System.Windows.Forms.DataGridViewRowStateChangedEventHandler(this.Dgv_RowStateChanged);
			this.grid.RowValidated += new System.Windows.Forms.DataGridViewCellEventHandler(this.Dgv_RowValidated);
			((System.Windows.Forms.DataGridView)this.grid).SelectionChanged += new System.EventHandler(this.Dgv_SelectionChanged);
			this.grid.UserAddedRow += new System.Windows.Forms.DataGridViewRowEventHandler(this.Dgv_UserAddedRow);
			this.grid.UserDeletingRow += new System.Windows.Forms.DataGridViewRowCancelEventHandler(this.Dgv_UserDeletingRow);
			// 
			// AttributeGrid
			// 
			resources.ApplyResources(this, ResourceLoader.LookupString(3451));
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
			this.Controls.Add(this.toolStrip);
			this.Controls.Add(this.picReadOnly);
			this.Controls.Add(this.navigator);
			this.Controls.Add(this.lbRowCount);
			this.Controls.Add(this.grid);
			this.Name = ResourceLoader.LookupString(9192);
			((System.ComponentModel.ISupportInitialize)(this.navigator)).EndInit();
			this.navigator.ResumeLayout(false);
			this.navigator.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.picReadOnly)).EndInit();
			this.toolStrip.ResumeLayout(false);
			this.toolStrip.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		/// <summary>
		/// Инициализировать новый экземпляр класса <see cref="AttributeGrid"/> .
		/// </summary>
		internal AttributeGrid()
		{
			// Это необходимо для поддержки конструктора форм Windows Forms.
			InitializeComponent();
			// Must exist before any handler calls DetachSelectionEvents or AttachSelectionEvents.
			selectionEvents = new SelectionEvents(this);

			// Presenter is still null here, so adding and deleting rows are switched off; the grid
			// has no columns yet, so the loop that reads presenter.ColumnInfos does not run.
			AllowEditing = false;
			// Assigning the field rather than the property keeps the presenter null; OnLoad then
			// does nothing unless a presenter is supplied later.
			presenterType = presenterDefaultValue;
		}

		#region Properties

		/// <summary>
		/// Экземпляр объекта, управляющего заполнением таблицы.
		/// </summary>
		[Browsable(false)]
		internal IAttributesPresenter Presenter
		{
			// Returns the instance last given through either Presenter or PresenterType.
			get { return presenter; }
			set
			{
				presenter = value;
				// Keeps PresenterType in step with the instance; for example an instance of type
				// N.P gives "N.P", and null gives an empty string.
				presenterType = presenter != null ? presenter.GetType().FullName : string.Empty;
			}
		}

		/// <summary>
		/// Тип объекта, управляющего построением таблицы.
		/// </summary>
		[Browsable(true)]
		[Description("Choose type of presenter (IAttributesPresenter), which will handle table work with data. Must be fully qualified type name.")]
		[Category(behaviorCategory)]
		[DefaultValue(presenterDefaultValue)]
		internal string PresenterType
		{
			// Returns the stored name, which may differ from the live presenter after a failed
			// set.
			get { return presenterType; }
			set
			{
				// The field is updated before the checks, so after an exception it holds the
				// rejected name.
				presenterType = value;
				// Type.GetType resolves a plain full name only in the calling assembly or
				// mscorlib; a type elsewhere needs an assembly-qualified name, or this returns
				// null and the setter throws.
				var presenterTypeObj = Type.GetType(presenterType);
				if (string.IsNullOrEmpty(presenterType) || presenterTypeObj == null)
					throw new ApplicationException(ResourceLoader.LookupString(9006));
				// Uses the type's parameterless constructor; a type that does not implement
				// IAttributesPresenter yields null here, leaving presenter null when the next line
				// throws.
				presenter = Activator.CreateInstance(presenterTypeObj) as IAttributesPresenter;
				if (presenter == null)
					throw new ApplicationException(ResourceLoader.LookupString(9042));
			}
		}

		/// <summary>
		/// Режим редактирования таблицы.
		/// </summary>
		[DefaultValue(false)]
		[Description("Can user modify the table cells values.")]
		[Category(behaviorCategory)]
		[Browsable(true)]
		internal bool AllowEditing
		{
			// Reports grid.ReadOnly, so a true value means the grid is read-only.
			get
			{
				// Same value that the setter writes last.
				return grid.ReadOnly;
			}
			// True makes the whole grid read-only and forbids adding and deleting rows; false lets
			// those follow the presenter flags and takes each column's ReadOnly from its
			// ColumnInfo.
			set
			{
				// For example with value false and DenyAddRows set in presenter.DataSource,
				// CanAddRows is false and so is AllowUserToAddRows.
				grid.AllowUserToAddRows = value ? false : CanAddRows;
				grid.AllowUserToDeleteRows = value ? false : CanDeleteRows;
				grid.ReadOnly = value;
				if (value)
					return;
				// Needs a non-null presenter whose ColumnInfos has at least as many entries as the
				// grid has columns.
				for (int i = 0; i < grid.Columns.Count; i++)
				{
					grid.Columns[i].ReadOnly = presenter.ColumnInfos[i].IsReadOnly;
				}
			}
		}

		/// <summary>
		/// Минимальная высота строки.
		/// </summary>
		private int MinimumRowHeightNeeded
		{
			// Row template height; used as the floor for the shared row height.
			get { return grid.RowTemplate.Height; }
		}

		/// <summary>
		/// False when there is no presenter or when presenter.DataSource has the DenyAddRows bit.
		/// </summary>
		internal bool CanAddRows
		{
			get
			{
				return presenter != null && (presenter.DataSource & AttributeFlags.DenyAddRows) == 0;
			}
		}

		/// <summary>
		/// False when there is no presenter or when presenter.DataSource has the DenyDeleteRows
		/// bit.
		/// </summary>
		internal bool CanDeleteRows
		{
			get
			{
				return presenter != null && (presenter.DataSource & AttributeFlags.DenyDeleteRows) == 0;
			}
		}

		/// <summary>
		/// False when there is no presenter or when presenter.DataSource has the DenyResizeColumns
		/// bit.
		/// </summary>
		internal bool CanResizeColumns
		{
			get
			{
				return presenter != null && (presenter.DataSource & AttributeFlags.DenyResizeColumns) == 0;
			}
		}

		#endregion

		#region Initialization

		/// <summary>
		/// Обработчик события "Перед загрузкой компонента".
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			// Without a presenter the control stays as the designer built it.
			if (presenter == null)
				return;
			// Attaches the presenter before the UI is built, since UpdateUi reads columns, rows
			// and selection from it.
			presenter.AttachGrid(true, this);
			grid.ClipboardCopyMode = DataGridViewClipboardCopyMode.EnableAlwaysIncludeHeaderText;
			// True makes this the only build that subscribes grid, presenter and control events;
			// ReadTable later rebuilds with false.
			UpdateUi(true);
			// HasSelection is the flag SetShowingModes writes; when the presenter starts with it
			// set, the grid opens in selected-rows mode.
			if (presenter.HasSelection)
				SetShowingModes(true);
		}

		/// <summary>
		/// Обработчик события "Нужно выдать значение ячейки".
		/// </summary>
		private void Dgv_CellValueNeeded(object sender,
			DataGridViewCellValueEventArgs e)
		{
			// Virtual-mode value source: the grid stores no values and asks for each visible cell
			// here.
			int rowIndex = e.RowIndex;
			int colIndex = e.ColumnIndex;
			if (grid.Rows[rowIndex].IsNewRow)
				return; // The new row cell values must remain null.
			if (rowIndex < 0)
				return;
			// Rows past presenter.Count and columns outside ColumnInfos get no value.
			if (rowIndex >= presenter.Count || colIndex < 0 || colIndex >= presenter.ColumnInfos.Count)
				return;

			var column = presenter.ColumnInfos[colIndex];
			// Only editable columns that allow nulls take the combo-list path below.
			if (column.AllowsNullValues() && column.IsEditable)
			{
				// A dynamic combo cell created on entry carries the monitor tag and keeps its
				// list; every other cell asks the presenter again, passing the list it already
				// holds if it is a combo cell.
				if (column.FieldType != ViewState.DynamicComboBox || grid[colIndex, rowIndex].Tag != monitor)
				{
					var cell = grid[colIndex, rowIndex] as DataGridViewComboBoxCell;
					object dataSource = cell != null ? cell.DataSource : null;
					IList<ComboBoxItem> items;
					var state = presenter.GetComboBoxItems(colIndex, rowIndex, dataSource as IList<ComboBoxItem>, out items);
					if (state != EditAction.Ready)
					{
						// The cell cannot be replaced inside this event, so CreateComboBox is
						// queued on the UI thread and runs after the handler returns.
						IAsyncResult result = BeginInvoke(new ComboBoxUpdateHandler(CreateComboBox), items, colIndex, rowIndex, state);
						// While the queued call is pending the cell shows empty text; only a
						// Failed state falls through to read the real value, since CreateComboBox
						// will turn the cell into a plain text cell.
						if (!result.IsCompleted)
						{
							e.Value = string.Empty;
							if (state != EditAction.Failed)
								return;
						}
					}
				}
			}

			// The presenter gets the row height, which it may use to size what it returns, such as
			// images.
			e.Value = presenter.GetCellValue(colIndex, rowIndex, grid.Rows[rowIndex].Height);
			// The marker string that Dgv_CellValidating also uses for blank input is shown as
			// empty text while the cell is being edited.
			if (e.Value != null && e.Value.Equals(ResourceLoader.LookupString(12976)) && grid[colIndex, rowIndex].IsInEditMode)
				e.Value = string.Empty;
			// The marker and DBNull are drawn left-aligned, apart from the column's default
			// alignment.
			if (e.Value != null && (e.Value.Equals(ResourceLoader.LookupString(12976)) || Convert.IsDBNull(e.Value)))
			{
				grid[colIndex, rowIndex].Style.Alignment = DataGridViewContentAlignment.MiddleLeft;
				return;
			}
			// Once a real value comes back, a leftover MiddleLeft is cleared so the column
			// default, such as right alignment for numbers, applies again.
			if (grid[colIndex, rowIndex].Style.Alignment == DataGridViewContentAlignment.MiddleLeft)
			{
				grid[colIndex, rowIndex].Style.Alignment = DataGridViewContentAlignment.NotSet;
			}
		}

		/// <summary>
		/// Обработчик события "Вход в ячейку".
		/// </summary>
		private void Dgv_CellEnter(object sender, DataGridViewCellEventArgs e)
		{
			// Swaps in a combo cell when the user enters a dynamic combo column, since such
			// columns are built with the column-level list only.
			var columnIndex = e.ColumnIndex;
			var rowIndex = e.RowIndex;
			if (rowIndex < 0)
				return;
			// A read-only grid (AllowEditing true) and row headers are left alone.
			if ((columnIndex < 0) || AllowEditing)
				return;

			// Создадим ComboBoxCell.
			if (!presenter.ColumnInfos[columnIndex].IsEditable)
				return;
			if (presenter.ColumnInfos[columnIndex].FieldType != ViewState.DynamicComboBox)
				return;
			// A cell that is already a combo cell keeps its list.
			if (grid[columnIndex, rowIndex] is DataGridViewComboBoxCell)
				return;

			// The monitor tag tells Dgv_CellValueNeeded and Dgv_CellLeave that this cell was
			// created on entry.
			grid[columnIndex, rowIndex] = new DataGridViewComboBoxCell
			{
				DisplayStyle = DataGridViewComboBoxDisplayStyle.DropDownButton,
				DisplayStyleForCurrentCellOnly = true,
				DataSource = presenter.ColumnInfos[columnIndex].ComboBoxItems,
				ValueMember = ResourceLoader.LookupString(12376),
				DisplayMember = ResourceLoader.LookupString(3441),
				Style = { Alignment = DataGridViewContentAlignment.MiddleRight },
				Tag = monitor
			};
		}

		/// <summary>
		/// Обработчик события "Выход из ячейки".
		/// </summary>
		private void Dgv_CellLeave(object sender, DataGridViewCellEventArgs e)
		{
			// Releases the on-entry combo cell's tag when the user leaves it unchanged.
			var columnIndex = e.ColumnIndex;
			var rowIndex = e.RowIndex;
			if (rowIndex < 0)
				return;
			if ((columnIndex < 0) || AllowEditing)
				return;
			if (!presenter.ColumnInfos[columnIndex].IsEditable)
				return;
			// Only cells marked by Dgv_CellEnter are affected.
			if (grid[columnIndex, rowIndex].Tag != monitor)
				return;

			// Clearing the tag makes Dgv_CellValueNeeded fetch a row-specific list next time; a
			// dirty cell keeps the tag until its edit is committed.
			if (!grid.IsCurrentCellDirty)
				grid[columnIndex, rowIndex].Tag = null;
		}

		/// <summary>
		/// Обработчик события "Перед отображением ячейки".
		/// </summary>
		private void Dgv_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
		{
			// Custom columns of the new row show the empty bitmap instead of the image column's
			// default for a null value.
			var isNewRow = grid.Rows[e.RowIndex].IsNewRow;
			if (isNewRow && presenter.ColumnInfos[e.ColumnIndex].IsCustom)
			{
				e.Value = blank;
			}
		}

		/// <summary>
		/// Обработчик события "При вводе данных пользователем".
		/// </summary>
		private void Dgv_CellValuePushed(object sender,
			DataGridViewCellValueEventArgs e)
		{
			// SetCellValue takes no row index, so when SortColumnIndex is -1 the presenter is
			// first moved to this existing row with ScrollToRow.
			if (e.RowIndex < presenter.Count && presenter.SortColumnIndex == -1)
				presenter.ScrollToRow(e.RowIndex, grid.Rows[e.RowIndex].Height);

			// The value is written to whatever row the presenter is on after the step above.
			presenter.SetCellValue(e.ColumnIndex, e.Value);
		}

		/// <summary>
		/// Обработчик события "Добавление данных пользователем".
		/// </summary>
		private void Dgv_UserAddedRow(object sender, DataGridViewRowEventArgs e)
		{
			// Reloads presenter data so the placeholder row that became a real row is read again.
			presenter.RefreshAll();
			grid.InvalidateRow(e.Row.Index);
		}

		/// <summary>
		/// Обработчик события "Нужно состояние изменения строки".
		/// </summary>
		private void Dgv_RowDirtyStateNeeded(object sender,
			QuestionEventArgs e)
		{
			// The row counts as dirty exactly while the current cell holds an uncommitted edit.
			e.Response = grid.IsCurrentCellDirty;
		}

		/// <summary>
		/// Обработчик события "Завершение редактирования строки".
		/// </summary>
		private void Dgv_RowValidated(object sender,
			DataGridViewCellEventArgs e)
		{
			// A read-only grid has nothing to commit.
			if (AllowEditing)
				return;

			// A row beyond the data that sits just above the new-row placeholder was just added;
			// for example Count 5 and RowCount 7 after adding validate row 5. The presenter is
			// told with SetLoadingState(true).
			if (e.RowIndex >= presenter.Count && e.RowIndex == grid.RowCount - 2)
			{
				presenter.SetLoadingState(true);
				presenter.SortColumnIndex = -1;
				grid.InvalidateRow(e.RowIndex);
				return;
			}

			// An existing row with a pending SortColumnIndex is committed with
			// SetLoadingState(false), unless the ContextMenuPaste slot in CurrentSorting has an
			// initiator.
			if (presenter.SortColumnIndex != -1 && e.RowIndex < presenter.Count &&
				presenter.CurrentSorting[ActionType.ContextMenuPaste] == Initiator.None)
			{
				presenter.SetLoadingState(false);
				presenter.SortColumnIndex = -1;
				grid.InvalidateRow(e.RowIndex);
				return;
			}

			// Otherwise SortColumnIndex is reset only while the grid holds focus.
			if (grid.ContainsFocus)
				presenter.SortColumnIndex = -1;
		}

		/// <summary>
		/// Обработчик события "Отмена редактирования строки".
		/// </summary>
		private void Dgv_CancelRowEdit(object sender, QuestionEventArgs e)
		{
			// When SortColumnIndex names the pending added row (RowCount - 2 equals Count) the
			// presenter reloads everything; otherwise the pending mark is dropped.
			if (presenter.SortColumnIndex == grid.RowCount - 2 && presenter.SortColumnIndex == presenter.Count)
			{
				presenter.RefreshAll();
				return;
			}

			presenter.SortColumnIndex = -1;
		}

		/// <summary>
		/// Обработчик запроса таблицы на удаление строк.
		/// </summary>
		private void Dgv_DeleteRequested(object sender, EventArgs e)
		{
			// Selection handlers stay off until Dgv_DataChanged reattaches them, so the two events
			// are expected as a pair.
			selectionEvents.DetachSelectionEvents();
		}

		/// <summary>
		/// Обработчик события "Перед удалением строки".
		/// </summary>
		private void Dgv_UserDeletingRow(object sender,
			DataGridViewRowCancelEventArgs e)
		{
			// Deleting the row that SortColumnIndex marks as pending, while it is still the
			// uncommitted added row, drops the mark.
			if (presenter.SortColumnIndex == grid.RowCount - 2 &&
				presenter.SortColumnIndex == presenter.Count &&
				presenter.SortColumnIndex == e.Row.Index)
				presenter.SortColumnIndex = -1;
		}

		/// <summary>
		/// Обработчик изменения данных таблицы после удаления строк.
		/// </summary>
		private void Dgv_DataChanged(object sender, EventArgs e)
		{
			// Runs after the grid has removed rows; the finally block reattaches the handlers that
			// Dgv_DeleteRequested detached, even when deleting throws.
			try
			{
				// Selected-rows mode deletes the rows in Highlighted state; otherwise the Selected
				// ones.
				presenter.DeleteRows(presenter.HasSelection ? ItemSelectedState.Highlighted : ItemSelectedState.Selected);
				UpdateRowCount();
				UpdateButtonsStates();
			}
			finally
			{
				selectionEvents.AttachSelectionEvents();
			}
		}

		/// <summary>
		/// Обработчик события "Ошибка данных".
		/// </summary>
		private void Dgv_DataError(object sender, DataGridViewDataErrorEventArgs e)
		{
			// Only errors on the current row of an editable grid in edit mode are handled; any
			// other error is left to the grid's default handling.
			if (AllowEditing || !grid.IsCurrentCellInEditMode || grid.CurrentRowIndex != e.RowIndex)
				return;

			var ex = e.Exception as FormatException;
			if (ex != null)
			{
				// Row and column numbers are shown 1-based; for example column 0, row 4 appears as
				// 1 and 5.
				MessageBoxes.ShowError(string.Format(Properties.Resources.StringResource100,
					grid[e.ColumnIndex, e.RowIndex].EditedFormattedValue, e.Context, e.Exception.Message),
					string.Format(Properties.Resources.StringResource101, e.ColumnIndex + 1, e.RowIndex + 1));
				// The error has been reported here, so the grid does not rethrow it.
				e.ThrowException = false;
				return;
			}
			// A combo cell whose value is not in its list is cancelled without a message.
			if ((e.Exception is ArgumentException) && (grid[e.ColumnIndex, e.RowIndex] is DataGridViewComboBoxCell))
			{
				e.Cancel = true;
				e.ThrowException = false;
				return;
			}
			// Any other exception is shown with its stack trace; ThrowException is left as the
			// grid set it.
			MessageBoxes.ShowError(e.Exception.Message + Environment.NewLine + e.Exception.StackTrace + Environment.NewLine + e.Exception.Source,
				string.Format(Properties.Resources.StringResource99, e.ColumnIndex + 1, e.RowIndex + 1));
		}

		/// <summary>
		/// Обработчик события "Проверка корректности ввода данных пользователем".
		/// </summary>
		private void Dgv_CellValidating(object sender,
			DataGridViewCellValidatingEventArgs e)
		{
			// Cleared first so that returning early never blocks leaving the cell.
			e.Cancel = false;
			var columnIndex = e.ColumnIndex;
			var rowIndex = e.RowIndex;
			// Read-only grids, cells not being edited and the new row are not checked.
			if (AllowEditing || !grid.IsCurrentCellInEditMode || grid.Rows[rowIndex].IsNewRow)
				return;

			string description;
			var validationState = presenter.GetCellDisplay(columnIndex, rowIndex, e.FormattedValue, out description);
			// An Error level cancels validation, which keeps the user in the cell; Warning accepts
			// the value after telling the user.
			e.Cancel = validationState == ScaleLevel.Error;

			// Blank input is shown in messages as the marker string, other input as trimmed text.
			var value = GeoExtensions.IsBlankValue(grid[columnIndex, rowIndex].EditedFormattedValue)
				? ResourceLoader.LookupString(12976)
				: grid[columnIndex, rowIndex].EditedFormattedValue.ToString().Trim();

			if (e.Cancel)
			{
				MessageBoxes.ShowError(description,
					string.Format(Properties.Resources.StringResource97, columnIndex + 1, rowIndex + 1, value));
				return;
			}

			if (validationState == ScaleLevel.Warning)
			{
				MessageBoxes.ShowWarning(description,
					string.Format(Properties.Resources.StringResource98, columnIndex + 1, rowIndex + 1, value));
			}
		}

		/// <summary>
		/// Обработчик события "Нужно вызвать всплывающее контекстное меню ячейки".
		/// </summary>
		private void Dgv_CellContextMenuStripNeeded(object sender,
			DataGridViewCellContextMenuStripNeededEventArgs e)
		{
			// Custom (image) columns get no context menu.
			if (e.ColumnIndex >= 0 && presenter.ColumnInfos[e.ColumnIndex].IsCustom)
				return;
			// The clicked data cell becomes current first, so the presenter builds the menu for
			// that cell.
			if (e.ColumnIndex >= 0 && e.RowIndex >= 0)
				ClickCell(e.ColumnIndex, e.RowIndex);
			// Header cells pass -1 for their row or column index, and the presenter decides what
			// menu, if any, they get.
			e.ContextMenuStrip = presenter.GetContextMenu(e.ColumnIndex, e.RowIndex, null);
			// The strip opens at the cell's top-left corner in screen coordinates.
			if (e.ContextMenuStrip != null)
				e.ContextMenuStrip.Show(
					grid.PointToScreen(grid.GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, false).Location));
		}

		/// <summary>
		/// Обработчик события "Показ элемента редактирования ячейки".
		/// </summary>
		private void Dgv_EditingControlShowing(object sender,
			DataGridViewEditingControlShowingEventArgs e)
		{
			// Unhooks Menu_Popup from any menu the editing control already has, so a control that
			// is shown again does not keep a second subscription.
			var contextMenu = e.Control.ContextMenu;
			if (contextMenu != null)
				contextMenu.Popup -= Menu_Popup;
			// The empty ContextMenu serves only to raise Popup, where the real strip is built.
			var newContextMenu = new ContextMenu();
			e.Control.ContextMenu = newContextMenu;
			newContextMenu.Popup += Menu_Popup;
		}

		/// <summary>
		/// Показ контекстного меню редактируемой ячейки.
		/// </summary>
		private void Menu_Popup(object sender, EventArgs e)
		{
			// The text box is passed so the presenter can act on the text being edited; other
			// editing controls give null.
			var sourceControl = ((ContextMenu)sender).SourceControl;
			var contextMenuStrip = presenter.GetContextMenu(grid.CurrentCell.ColumnIndex, grid.CurrentCell.RowIndex,
				sourceControl as DataGridViewTextBoxEditingControl);
			if (contextMenuStrip != null)
				contextMenuStrip.Show(sourceControl, sourceControl.PointToClient(Cursor.Position));
		}

		/// <summary>
		/// Обработчик события "После изменения выделения в таблице".
		/// </summary>
		private void Dgv_SelectionChanged(object sender, EventArgs e)
		{
			// Keeps the horizontal scroll position the grid recorded, within the current column
			// count.
			if (grid.ScrollColumnIndex >= 0 && grid.ScrollColumnIndex < grid.ColumnCount)
				grid.FirstDisplayedScrollingColumnIndex = grid.ScrollColumnIndex;

			// Changes made while selection is being restored from the presenter, or during
			// reselection here, are not sent back.
			if (suppressSelect ||
				presenter.CurrentSorting[ActionType.ChangeSelectedRows] == Initiator.ArcMap)
				return;

			// Only when no showing-mode switch is under way is the grid selection pushed to the
			// presenter.
			if (presenter.CurrentSorting[ActionType.ChangeShowingMode] == Initiator.None)
			{
				// Rows that lost selection during a click, a programmatic current-cell change or
				// keyboard selection are selected again and the last key-selected row is dropped,
				// without telling the presenter.
				if (grid.ExcludedRows != null && grid.ExcludedRows.Count > 0 &&
					(grid.IsSelectingCell || grid.IsSettingCurrentCell || grid.IsKeySelecting))
				{
					// Set before changing Selected so the events raised here return early.
					suppressSelect = true;
					try
					{
						if (lastRowIndex != -1)
							grid.Rows[lastRowIndex].Selected = false;
						foreach (int index in grid.ExcludedRows.ToArray())
							grid.Rows[index].Selected = true;
					}
					finally
					{
						suppressSelect = false;
					}
					return;
				}

				// Otherwise the exclusion record and interaction flags are reset and the real
				// selection is collected.
				if (grid.ExcludedRows != null)
					grid.ExcludedRows.Clear();
				lastRowIndex = -1;
				grid.IsSelectingCell = false;
				grid.IsKeySelecting = false;

				var selectedIndexes = new List<int>(grid.Rows.GetRowCount(DataGridViewElementStates.Selected));
				// The new-row placeholder is never reported; for example RowCount 11 with adding
				// allowed gives limit 10, so row 10 is skipped.
				var limitIndex = grid.AllowUserToAddRows ? grid.RowCount - 1 : grid.RowCount;
				var index1 = grid.Rows.GetFirstRow(DataGridViewElementStates.Selected);
				while ((index1 >= 0) && (index1 < limitIndex))
				{
					selectedIndexes.Add(index1);
					index1 = grid.Rows.GetNextRow(index1, DataGridViewElementStates.Selected);
				}
				// Indexes are collected in ascending row order.
				presenter.SelectedRows = selectedIndexes;
			}

			UpdateTableRecordCounter();
			UpdateButtonsStates();
		}

		/// <summary>
		/// Обработчик события "После изменения состояния строки таблицы".
		/// </summary>
		private void Dgv_RowStateChanged(object sender,
			DataGridViewRowStateChangedEventArgs e)
		{
			// The new-row placeholder is never left selected.
			if (e.Row.IsNewRow)
			{
				// Новая строка не выделяется.
				if ((e.StateChanged & DataGridViewElementStates.Selected) != 0 && e.Row.Selected)
					e.Row.Selected = false;
				return;
			}

			// Reselection done by Dgv_SelectionChanged is not recorded.
			if (suppressSelect)
				return;
			grid.IsSelectingCell = false;

			if ((e.StateChanged & DataGridViewElementStates.Selected) == 0)
				return;

			// A row already recorded as excluded stays recorded, even when it is selected again.
			if (grid.ExcludedRows.Contains(e.Row.Index))
				return;

			// A deselected row is remembered so Dgv_SelectionChanged can restore it.
			if (!e.Row.Selected)
			{
				grid.ExcludedRows.Add(e.Row.Index);
				return;
			}

			// During keyboard selection the newest selected row is kept for later undo.
			if (grid.IsKeySelecting)
				lastRowIndex = e.Row.Index;
		}

		/// <summary>
		/// Обработчик события "Отрисовка ячейки".
		/// </summary>
		private void Dgv_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
		{
			// The current cell gets a double inset border.
			if (grid.CurrentRow != null && grid.CurrentCell != null &&
				grid.CurrentRow.Index == e.RowIndex && grid.CurrentCell.ColumnIndex == e.ColumnIndex)
				e.AdvancedBorderStyle.All = DataGridViewAdvancedCellBorderStyle.InsetDouble;

			// Only column headers with a sort glyph are drawn here; everything else is painted by
			// the grid.
			if (e.RowIndex != -1 || e.ColumnIndex < 0 ||
				grid.Columns[e.ColumnIndex].HeaderCell.SortGlyphDirection == SortOrder.None)
				return;

			var sortOrder = grid.Columns[e.ColumnIndex].HeaderCell.SortGlyphDirection;
			Image glyph = sortOrder == SortOrder.Ascending
				? Properties.Resources.BitmapResource08
				: Properties.Resources.BitmapResource09;
			// The background is filled by hand, and the Background part is left out of the Paint
			// call below so it is not drawn twice.
			e.Graphics.FillRectangle(SystemBrushes.Control, e.CellBounds);
			e.Paint(e.ClipBounds, DataGridViewPaintParts.Border | DataGridViewPaintParts.ContentBackground |
				DataGridViewPaintParts.ContentForeground | DataGridViewPaintParts.ErrorIcon |
				DataGridViewPaintParts.Focus | DataGridViewPaintParts.SelectionBackground);
			// The glyph sits 15 px from the right edge, centred vertically; for example bounds X
			// 100, width 80, height 24 and an 8 px glyph give (165, 8).
			e.Graphics.DrawImage(glyph, new Point(e.CellBounds.X + e.CellBounds.Width - 15,
				e.CellBounds.Y + e.CellBounds.Height / 2 - glyph.Height / 2));
			// Handled stops the grid from drawing the header again over the custom glyph.
			e.Handled = true;
		}

		/// <summary>
		/// Обработчик события "При изменении высоты строки".
		/// </summary>
		private void Dgv_RowHeightInfoPushed(object sender,
			DataGridViewRowHeightInfoPushedEventArgs e)
		{
			// A row resized by the user sets the height for all rows, never below the template;
			// for example a drag to 15 with a 22 template gives 22.
			rowHeight = Math.Max(e.Height, MinimumRowHeightNeeded);
			// Rows on screen are updated at once; others get the height from
			// Dgv_RowHeightInfoNeeded when they are shown.
			for (int index = grid.Rows.GetFirstRow(DataGridViewElementStates.Displayed);
				index >= 0; index = grid.Rows.GetNextRow(index, DataGridViewElementStates.Displayed))
			{
				grid.Rows[index].Height = rowHeight;
			}
		}

		/// <summary>
		/// Обработчик события "Нужно выдать значение высоты строки".
		/// </summary>
		private void Dgv_RowHeightInfoNeeded(object sender,
			DataGridViewRowHeightInfoNeededEventArgs e)
		{
			// Every row reports the same shared height.
			e.Height = Math.Max(rowHeight, MinimumRowHeightNeeded);
		}

		/// <summary>
		/// Обработчик события "При изменении состояния колонки таблицы".
		/// </summary>
		private void Dgv_ColumnStateChanged(object sender,
			DataGridViewColumnStateChangedEventArgs e)
		{
			// Only exact ReadOnly or Visible changes are forwarded to the presenter; other states
			// are ignored.
			switch (e.StateChanged)
			{
				case DataGridViewElementStates.ReadOnly:
					presenter.SetColumnFormat(e.Column.Index,
						ItemKind.ReadOnly, e.Column.ReadOnly);
					break;
				case DataGridViewElementStates.Visible:
					presenter.SetColumnFormat(e.Column.Index,
						ItemKind.Visible, e.Column.Visible);
					break;
			}
		}

		/// <summary>
		/// Обработчик события "При изменении порядка колонок таблицы".
		/// </summary>
		private void Dgv_ColumnDisplayIndexChanged(object sender,
			DataGridViewColumnEventArgs e)
		{
			// When the last column is custom, its display position is written to
			// presenter.CurrentRowIndex.
			var index = presenter.ColumnInfos.Count - 1;
			if (presenter.ColumnInfos[index].IsCustom)
				presenter.CurrentRowIndex = grid.Columns[index].DisplayIndex;
			// Moves made by RestoreColumnsPosition carry its initiator and are not written back;
			// user moves and MiResetColumnOrdering are.
			if (presenter.CurrentSorting[ActionType.ChangeColumnOrder] != Initiator.ArcMap)
				presenter.ColumnInfos[e.Column.Index].IndexDisplayed = e.Column.DisplayIndex;
		}

		/// <summary>
		/// Обработчик двойного щелчка по заголовку колонки: смена сортировки.
		/// </summary>
		private void Dgv_ColumnHeaderMouseDoubleClick(object sender,
			DataGridViewCellMouseEventArgs e)
		{
			// Row headers and non-left buttons do nothing.
			var columnIndex = e.ColumnIndex;
			if (columnIndex < 0)
				return;
			if (e.Button != MouseButtons.Left)
				return;

			// Sorting cycles on one column: none, then ascending (second argument true), then
			// descending (false), then no sort at all when the list stays empty.
			var newSortingOptions = new List<SortingOption>();
			var current = presenter.SortingOptions.FirstOrDefault(so => so.ColumnIndex == columnIndex);
			if (current == null || current.IsAscending)
				newSortingOptions.Add(new SortingOption(0, current == null, presenter.ColumnInfos[columnIndex]));
			// Assigning replaces all sort options, so any sort on another column is dropped.
			presenter.SortingOptions = newSortingOptions;
		}

		/// <summary>
		/// Обработчик события "При двойном щелчке мыши по разделителю колонки".
		/// </summary>
		private void Dgv_ColumnDividerDoubleClick(object sender,
			DataGridViewColumnDividerDoubleClickEventArgs e)
		{
			// Another handler may already have processed the double-click.
			if (e.Handled)
				return;
			if (e.Button != MouseButtons.Left)
				return;
			if (e.ColumnIndex < 0)
				return;
			// Fits the width to the cells on screen rather than to every row, since all rows in
			// virtual mode would each have to be read.
			grid.AutoResizeColumn(e.ColumnIndex, DataGridViewAutoSizeColumnMode.DisplayedCells);
			e.Handled = true;
		}

		/// <summary>
		/// Обработчик события "При двойном щелчке мыши по разделителю строки".
		/// </summary>
		private void Dgv_RowDividerDoubleClick(object sender,
			DataGridViewRowDividerDoubleClickEventArgs e)
		{
			if (e.Handled)
				return;
			if (e.Button != MouseButtons.Left)
				return;
			if (e.RowIndex < 0)
				return;
			// Resets the shared height to the template and makes the grid ask again through
			// Dgv_RowHeightInfoNeeded.
			rowHeight = MinimumRowHeightNeeded;
			grid.UpdateRowHeightInfo(e.RowIndex, true);
			e.Handled = true;
		}

		/// <summary>
		/// Обработчик события "При нажатии кнопки мыши на ячейке".
		/// </summary>
		private void Dgv_CellMouseDown(object sender,
			DataGridViewCellMouseEventArgs e)
		{
			// Any mouse press ends keyboard selection, so Dgv_RowStateChanged stops recording
			// lastRowIndex.
			grid.IsKeySelecting = false;
			if (e.Button != MouseButtons.Left)
				return;
			if (e.ColumnIndex < 0 || e.RowIndex < 0)
				return;

			// In custom columns a press only arms the preview timer; if the button is still held
			// after one second, Timer_Tick shows the image.
			if (presenter.ColumnInfos[e.ColumnIndex].IsCustom)
			{
				// A preview already shown or pending is not restarted.
				if (isShowingPictureBox || ((timer != null) && timer.Enabled))
					return;
				pictureColumnIndex = e.ColumnIndex;
				pictureRowIndex = e.RowIndex;
				pictureLocation = e.Location;
				if (timer == null)
				{
					timer = new System.Windows.Forms.Timer(components);
					timer.Interval = 1000;
					timer.Enabled = false;
					timer.Tick += Timer_Tick;
				}
				timer.Start();
				return;
			}

			if (presenter.ColumnInfos[e.ColumnIndex].FieldType != ViewState.PushButton)
				return;
			// SharedRow reads the cell without unsharing the row.
			var buttonCell = grid.Rows.SharedRow(e.RowIndex).Cells[e.ColumnIndex] as global::IxdaVan.ButtonCell;
			// Only a cell that reports itself pushed is forwarded to the presenter, with the mouse
			// position in screen coordinates.
			if (buttonCell == null || !buttonCell.IsPushed)
				return;
			presenter.OnCellMouseDown(e.ColumnIndex, e.RowIndex, Control.MousePosition);
		}

		/// <summary>
		/// Обработчик события "При отпускании кнопки мыши на ячейке".
		/// </summary>
		private void Dgv_CellMouseUp(object sender,
			DataGridViewCellMouseEventArgs e)
		{
			// Releasing the left button over a custom column hides the preview and cancels a
			// pending one.
			if (e.Button != MouseButtons.Left)
				return;
			if (e.ColumnIndex < 0 || e.RowIndex < 0)
				return;
			if (presenter.ColumnInfos[e.ColumnIndex].IsCustom)
				FreePictureCell();
		}

		/// <summary>
		/// Обработчик события "При перемещении мыши над ячейкой".
		/// </summary>
		private void Dgv_CellMouseMove(object sender,
			DataGridViewCellMouseEventArgs e)
		{
			// Tracking only happens while the left button is held and a preview is on screen.
			if (e.Button != MouseButtons.Left || !isShowingPictureBox)
				return;

			// Leaving the custom columns hides the preview.
			if (e.ColumnIndex < 0 || !presenter.ColumnInfos[e.ColumnIndex].IsCustom)
			{
				FreePictureCell();
				return;
			}
			// Moving within the same row keeps the current preview.
			if ((e.RowIndex < 0) || (pictureRowIndex == e.RowIndex))
				return;

			// Moving to another row in a custom column shows that row's image at the new point.
			pictureColumnIndex = e.ColumnIndex;
			pictureRowIndex = e.RowIndex;
			pictureLocation = e.Location;
			ViewAttachmentCell(pictureColumnIndex, pictureRowIndex, pictureLocation.X, pictureLocation.Y);
		}

		/// <summary>
		/// Сделать ячейку текущей.
		/// </summary>
		private void ClickCell(int columnIndex, int rowIndex)
		{
			// The flag lets Dgv_SelectionChanged tell this programmatic change apart; it is
			// cleared right after.
			grid.IsSettingCurrentCell = true;
			grid.CurrentCell = grid[columnIndex, rowIndex];
			grid.IsSettingCurrentCell = false;
		}

		/// <summary>
		/// Обработчик сообщения таймера.
		/// </summary>
		private void Timer_Tick(object sender, EventArgs e)
		{
			// Stopped first so the timer acts as a one-shot delay.
			timer.Stop();
			// FreePictureCell resets these values, so a release before the tick leaves nothing to
			// show.
			if (pictureColumnIndex < 0)
				return;
			if (pictureRowIndex < 0)
				return;
			if (pictureLocation.IsEmpty)
				return;

			ViewAttachmentCell(pictureColumnIndex, pictureRowIndex, pictureLocation.X, pictureLocation.Y);
		}

		/// <summary>
		/// Показ изображения из ячейки.
		/// </summary>
		private void ViewAttachmentCell(int columnIndex, int rowIndex, int x, int y)
		{
			// Asks for an image sized for the 200 px box; no image means no preview.
			var picture = presenter.GetFeatureImage(columnIndex, rowIndex, 200);
			if (picture == null)
				return;
			if (picAttachmentView == null)
			{
				// Fixed 200x200 box added to this control, not to the grid, so it can cover the
				// toolbar and navigator.
				picAttachmentView = new PictureBox
				{
					Dock = DockStyle.None,
					Margin = new Padding(0),
					MaximumSize = new Size(200, 200),
					MinimumSize = new Size(200, 200),
					Name = ResourceLoader.LookupString(8440),
					Size = new Size(200, 200),
					Visible = false
				};
				Controls.Add(picAttachmentView);
			}
			// The event point is relative to the cell, so the cell rectangle and the grid position
			// are added to get control coordinates.
			var cellRect = grid.GetCellDisplayRectangle(columnIndex, rowIndex, true);
			// Centres the box on the mouse point and clamps it inside the control; for example x
			// 10, cell X 300, grid X 0 gives 210, and a width of 400 clamps it to 200.
			var left = x + cellRect.X + grid.Location.X - 100;
			left = Math.Min(Width - 200, Math.Max(left, 0));
			var top = y + cellRect.Y + grid.Location.Y - 100;
			top = Math.Min(Height - 200, Math.Max(top, 0));
			picAttachmentView.Location = new Point(left, top);
			picAttachmentView.Image = picture;
			picAttachmentView.Show();
			// Brought to the front so the grid does not cover it.
			picAttachmentView.BringToFront();
			isShowingPictureBox = true;
		}

		/// <summary>
		/// Скрытие изображения ячейки.
		/// </summary>
		private void FreePictureCell()
		{
			// Also cancels a preview that is still waiting on the timer.
			if (timer != null)
				timer.Stop();
			if (picAttachmentView != null)
			{
				picAttachmentView.Hide();
				isShowingPictureBox = false;
			}
			// Resetting the position makes a pending Timer_Tick return without showing anything.
			pictureColumnIndex = -1;
			pictureRowIndex = -1;
			pictureLocation = Point.Empty;
		}

		#endregion

		#region Methods for UI Interactions

		/// <summary>
		/// Загрузка таблицы.
		/// </summary>
		private void ReadTable()
		{
			// Calls from other threads are run synchronously on the UI thread.
			if (InvokeRequired)
			{
				Invoke(new Action(ReadTable));
				return;
			}

			SuspendLayout();
			// Reattaches the presenter and rebuilds without subscribing events again, since OnLoad
			// already did.
			presenter.AttachGrid(false, this);
			UpdateUi(false);
			ResumeLayout(true);
		}

		/// <summary>
		/// Обновление структуры таблицы.
		/// </summary>
		private void UpdateUi(bool attachEvents)
		{
			// The whole rebuild runs with a temporary initiator on ChangeSelectedRows, so
			// selection changes it causes are not pushed back to the presenter.
			using (presenter.CurrentSorting.SetTemporary(ActionType.ChangeSelectedRows, Initiator.ArcMap))
			{
				InitializeGrid(attachEvents);
				if (attachEvents)
				{
					// Subscribed only on the first build; a second subscription would run every
					// handler twice.
					BindPresenterEvents();
					BindEvents();
				}
				UpdateSelection();
				UpdateAliasesMenu();
			}
			// Repaint is forced only on reloads.
			if (!attachEvents)
				grid.Refresh();
		}

		/// <summary>
		/// Настройка таблицы и построение колонок.
		/// </summary>
		private void InitializeGrid(bool attachEvents)
		{
			grid.VirtualMode = true;
			grid.AllowUserToResizeColumns = true;
			if (attachEvents)
			{
				// These grid events are subscribed once, on the first build only.
				grid.SelectionChanged += Dgv_SelectionRequested;
				grid.DataChanged += Dgv_DataChanged;
				grid.DeleteRequested += Dgv_DeleteRequested;
			}
			grid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.EnableResizing;
			grid.RowHeadersWidth = 23;
			grid.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
			// The shared height starts at the template height on every build.
			rowHeight = MinimumRowHeightNeeded;
			grid.ColumnHeadersDefaultCellStyle.WrapMode = DataGridViewTriState.False;
			BeginCells();
			if (presenter == null)
				throw new ApplicationException(ResourceLoader.LookupString(8425));
			// A read-only presenter makes the grid read-only.
			AllowEditing = presenter.IsReadOnly;
			miVisibleFieldIndexOrder.Checked = presenter.AutoRefresh;
			// Columns are rebuilt before the row count is set and column widths are fitted to the
			// headers.
			CreateColumns();
			UpdateRowCount();
			grid.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.ColumnHeader);
			UpdateButtonsStates();
		}

		/// <summary>
		/// Обновление стиля ячеек таблицы.
		/// </summary>
		private void BeginCells()
		{
			// With an active query scheme, fonts and colours come from it; otherwise fixed colours
			// are used.
			var scheme = presenter.ActiveQuery;
			if (scheme != null)
			{
				grid.EnableHeadersVisualStyles = false;
				grid.DefaultCellStyle.Font = scheme.HeaderFont;
				grid.ColumnHeadersDefaultCellStyle.Font = scheme.ContentFont;
				grid.DefaultCellStyle.ForeColor = scheme.BackColor;
				grid.DefaultCellStyle.SelectionForeColor = scheme.BackColor;
				grid.ColumnHeadersDefaultCellStyle.ForeColor = scheme.ForeColor;
				// In selected-rows mode the normal back colour and selection colour differ from
				// the all-rows mode, so the two modes look different.
				if (presenter.HasSelection)
				{
					grid.DefaultCellStyle.SelectionBackColor = scheme.HoverColor;
					grid.DefaultCellStyle.BackColor = scheme.SelectionColor;
					return;
				}
				grid.DefaultCellStyle.SelectionBackColor = scheme.SelectionColor;
				grid.DefaultCellStyle.BackColor = Color.White;
				return;
			}

			grid.DefaultCellStyle.SelectionForeColor = Color.Black;
			// Fixed colours: all-rows mode selects in cyan on white; selected-rows mode paints
			// rows cyan and selects in yellow.
			if (presenter.HasSelection)
			{
				grid.DefaultCellStyle.SelectionBackColor = Color.Yellow;
				grid.DefaultCellStyle.BackColor = Color.Cyan;
			}
			else
			{
				grid.DefaultCellStyle.SelectionBackColor = Color.Cyan;
				grid.DefaultCellStyle.BackColor = Color.White;
			}
		}

		/// <summary>
		/// Обновление числа строк таблицы.
		/// </summary>
		private void UpdateRowCount()
		{
			int count = presenter.Count;
			// One extra row holds the new-row placeholder when adding is allowed; for example 50
			// records give 51 grid rows.
			grid.RowCount = grid.AllowUserToAddRows ? count + 1 : count;
			UpdateTableRecordCounter();
		}

		/// <summary>
		/// Восстановление выделения строк таблицы.
		/// </summary>
		private void UpdateSelection()
		{
			// The temporary initiator keeps the selection changes made here from going back to the
			// presenter.
			using (presenter.CurrentSorting.SetTemporary(ActionType.ChangeSelectedRows, Initiator.ArcMap))
			{
				grid.ClearSelection();
				global::IxdaVan.ProgressDialogHost progress = null;
				int count = presenter.SelectedRows.Count;
				// Above 10000 selected rows a progress dialog is shown; a true result from
				// UpdateProgress ends the loop and leaves the remaining rows unselected.
				bool showProgress = count > 10000;
				if (showProgress)
					progress = new global::IxdaVan.ProgressDialogHost(count, presenter.ColumnCount,
						Properties.Resources.StringResource28, Properties.Resources.StringResource27);
				for (int i = 0; i < count; i++)
				{
					grid.Rows[presenter.SelectedRows[i]].Selected = true;
					if (showProgress && progress.UpdateProgress(i, i == count - 1))
						break;
				}
				// ClearSelection above made Dgv_RowStateChanged record deselected rows; those
				// records are dropped so they are not reselected later.
				grid.ExcludedRows.Clear();
			}
			UpdateTableRecordCounter();
			UpdateButtonsStates();
		}

		/// <summary>
		/// Построение колонок таблицы.
		/// </summary>
		private void CreateColumns()
		{
			// Rebuilt from scratch, one grid column per ColumnInfo, in ColumnInfos order.
			grid.Columns.Clear();
			foreach (var column in presenter.ColumnInfos)
			{
				DataGridViewColumn columnInfo;
				switch (column.FieldType)
				{
					case ViewState.Text:
						columnInfo = new DataGridViewTextBoxColumn();
						// A MaxLength of 0 or less leaves input length unlimited.
						if (column.MaxLength > 0)
							((DataGridViewTextBoxColumn)columnInfo).MaxInputLength = column.MaxLength;
						// Numeric text columns are right-aligned.
						if (column.IsNumeric)
							columnInfo.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
						break;
					case ViewState.PushButton:
						columnInfo = new CenteredColumn();
						break;
					case ViewState.Formatted:
					case ViewState.FormattedNumber:
						var formatColumn = new FormatTextColumn();
						// Formatted columns take their format string from StaticShowedValue.
						formatColumn.FormatString = column.StaticShowedValue;
						columnInfo = formatColumn;
						break;
					case ViewState.Image:
						columnInfo = new DataGridViewImageColumn();
						// Custom image columns scale the image to fit the cell.
						if (column.IsCustom)
							((DataGridViewImageColumn)columnInfo).ImageLayout = DataGridViewImageCellLayout.Zoom;
						break;
					case ViewState.ComboBox:
					case ViewState.DynamicComboBox:
						// Combo columns cannot be built without a list, so a null list throws with
						// the column name.
						if (column.ComboBoxItems == null)
							throw new ApplicationException(string.Format(ResourceLoader.LookupString(8220), column.Name));
						var comboColumnInfo = new DataGridViewComboBoxColumn
						{
							DisplayStyle = DataGridViewComboBoxDisplayStyle.DropDownButton,
							DisplayStyleForCurrentCellOnly = true,
							DataSource = column.ComboBoxItems,
							ValueMember = ResourceLoader.LookupString(12376),
							DisplayMember = ResourceLoader.LookupString(3441),
							DefaultCellStyle = { Alignment = DataGridViewContentAlignment.MiddleRight }
						};
						columnInfo = comboColumnInfo;
						break;
					case ViewState.Button:
						columnInfo = new DataGridViewButtonColumn();
						break;
					default:
						columnInfo = new DataGridViewColumn();
						break;
				}

				// Set header text
				columnInfo.HeaderText = presenter.GetColumnTitle(column, miVisibleFieldIndexOrder.Checked);

				// Configure options and add column to grid
				columnInfo.Name = column.Name;
				columnInfo.Visible = column.IsVisible;
				columnInfo.SortMode = DataGridViewColumnSortMode.Programmatic;
				// A new column is not read-only by default, so this takes the value from
				// IsEditable.
				if (!columnInfo.ReadOnly)
					columnInfo.ReadOnly = !column.IsEditable;
				columnInfo.ValueType = column.DataType;
				// The Tag keeps the ColumnInfo the column was built from.
				columnInfo.Tag = column;
				grid.Columns.Add(columnInfo);
			}

			// Highlighted columns get their colours after all columns exist.
			for (var column = 0; column < presenter.ColumnInfos.Count; column++)
			{
				if (presenter.ColumnInfos[column].IsHighlighted)
				{
					var colInfo = grid.Columns[column];
					colInfo.DefaultCellStyle.BackColor = rowTypeRowCellsBackColor;
					colInfo.HeaderCell.Style.BackColor = columnLegendCellsBackColor;
				}
			}

			// Display order and sort glyphs are reapplied after the rebuild.
			RestoreColumnsPosition();
			UpdateControlColumnState();
		}

		/// <summary>
		/// Восстановление порядка колонок.
		/// </summary>
		private void RestoreColumnsPosition()
		{
			// The temporary initiator keeps Dgv_ColumnDisplayIndexChanged from writing these moves
			// back.
			using (presenter.CurrentSorting.SetTemporary(ActionType.ChangeColumnOrder, Initiator.ArcMap))
			{
				// Columns sorted by IndexDisplayed get positions 0, 1, 2 in that order; for
				// example A 2, B 0, C 1 gives B first, then C, then A.
				var columnsByDispIndex = presenter.ColumnInfos.OrderBy(c => c.IndexDisplayed).ToList();
				for (var i = 0; i < columnsByDispIndex.Count; i++)
					grid.Columns[columnsByDispIndex[i].Index].DisplayIndex = i;
			}
		}

		/// <summary>
		/// Обновление значков сортировки в заголовках колонок.
		/// </summary>
		private void UpdateControlColumnState()
		{
			// All glyphs are cleared before the current sort options set theirs.
			for (var i = 0; i < grid.Columns.Count; i++)
			{
				grid.Columns[i].HeaderCell.SortGlyphDirection = SortOrder.None;
			}
			foreach (var option in presenter.SortingOptions)
			{
				// Assumes each option's ColumnIndex is a valid grid column.
				grid.Columns[option.ColumnIndex].HeaderCell.SortGlyphDirection = option.IsAscending ? SortOrder.Ascending : SortOrder.Descending;
			}
		}

		/// <summary>
		/// Создание ячейки со списком по результату получения элементов.
		/// </summary>
		private void CreateComboBox(
			IList<ComboBoxItem> items, int columnIndex, int rowIndex, EditAction resultState)
		{
			// Runs after Dgv_CellValueNeeded through BeginInvoke, with the state the presenter
			// returned.
			switch (resultState)
			{
				case EditAction.None:
				case EditAction.Ready:
					// Dgv_CellValueNeeded never queues a call for Ready, so these states here
					// throw.
					throw new ArgumentException(Properties.Resources.StringResource15, ResourceLoader.LookupString(8635));
				case EditAction.Create:
					// The new combo cell has no monitor tag, so the next value request passes its
					// list back to the presenter.
					grid[columnIndex, rowIndex] = new DataGridViewComboBoxCell
					{
						DisplayStyle = DataGridViewComboBoxDisplayStyle.DropDownButton,
						DisplayStyleForCurrentCellOnly = true,
						DataSource = items,
						ValueMember = ResourceLoader.LookupString(12376),
						DisplayMember = ResourceLoader.LookupString(3441),
						Style = { Alignment = DataGridViewContentAlignment.MiddleRight },
						ValueType = typeof(string)
					};
					return;
				case EditAction.Failed:
					// A failed lookup turns the cell into plain text.
					grid[columnIndex, rowIndex] = new DataGridViewTextBoxCell();
					return;
				// Update rebinds the list of a cell that must already be a combo cell; any other
				// cell type makes the cast throw.
				case EditAction.Update:
					((DataGridViewComboBoxCell)grid[columnIndex, rowIndex]).DataSource = items;
					return;
				default:
					return;
			}
		}

		/// <summary>
		/// Удаление строк в заданном состоянии.
		/// </summary>
		internal void SelectItems(ItemSelectedState stateResult)
		{
			// Deletes the rows in the given state; undefined values and None are ignored.
			if (!Enum.IsDefined(typeof(ItemSelectedState), stateResult))
				return;

			if (stateResult == ItemSelectedState.None)
				return;

			// Handlers are detached so that clearing the selection after the delete is not pushed
			// to the presenter; finally reattaches them.
			selectionEvents.DetachSelectionEvents();
			try
			{
				presenter.DeleteRows(stateResult);
				grid.ClearSelection();
				grid.ExcludedRows.Clear();
				UpdateData();
			}
			finally
			{
				selectionEvents.AttachSelectionEvents();
			}
		}

		/// <summary>
		/// Сохранение ширины колонок, их порядка и высоты строк.
		/// </summary>
		private void SaveGridLayout()
		{
			// Column widths are written to presenter.HiddenColumns and row heights to
			// presenter.ReadOnlyColumns, along with each column's display index.
			presenter.AutoRefresh = miVisibleFieldIndexOrder.Checked;
			presenter.HiddenColumns.Clear();
			presenter.ReadOnlyColumns.Clear();
			for (int i = 0; i < grid.Columns.Count; i++)
			{
				presenter.HiddenColumns.Add(grid.Columns[i].Width);
				presenter.ColumnInfos[i].IndexDisplayed = grid.Columns[i].DisplayIndex;
			}
			for (int row = 0; row < grid.Rows.Count; row++)
			{
				// SharedRow reads the height without unsharing each row.
				presenter.ReadOnlyColumns.Add(grid.Rows.SharedRow(row).Height);
			}
		}

		/// <summary>
		/// Обновление данных таблицы.
		/// </summary>
		private void UpdateData()
		{
			// Calls from other threads are run synchronously on the UI thread.
			if (InvokeRequired)
			{
				Invoke(new Action(UpdateData));
				return;
			}

			UpdateRowCount();
			grid.Refresh();
			UpdateButtonsStates();
		}

		/// <summary>
		/// Обновление подписи с числом записей.
		/// </summary>
		private void UpdateTableRecordCounter()
		{
			// Selected-rows mode counts all presenter rows; otherwise the number of selected rows.
			int count = presenter.HasSelection ? presenter.Count : presenter.SelectedRows.Count;
			lbRowCount.Text = string.Format(Properties.Resources.StringResource25, count, presenter.FirstRow);
		}

		/// <summary>Установка режима показа строк.</summary>
		private void SetShowingModes(bool on)
		{
			// The temporary initiator keeps Dgv_SelectionChanged from pushing the grid selection
			// while rows are swapped.
			using (presenter.CurrentSorting.SetTemporary(ActionType.ChangeShowingMode, Initiator.AttributeGrid))
			{
				// The two toolbar buttons act as a pair; exactly one ends up checked.
				bnShowAll.Checked = !on;
				bnShowSelected.Checked = on;
				presenter.HasSelection = on;
				UpdateRowCount();
				grid.Refresh();
				UpdateSelection();
				BeginCells();
				// Rows deselected while switching must not be restored later.
				grid.ExcludedRows.Clear();
				UpdateButtonsStates();
			}
		}

		#endregion

		#region Button Management

		/// <summary>Подписка на события объекта, управляющего таблицей.</summary>
		private void BindPresenterEvents()
		{
			// Subscribed once from OnLoad through UpdateUi(true).
			presenter.ColumnsChanged += Presenter_ColumnsChanged;
			presenter.SelectionChanged += Presenter_SelectionChanged;
			presenter.FilterApplied += Presenter_FilterApplied;
			presenter.DataLoaded += Presenter_DataLoaded;
			presenter.DataRefreshed += Presenter_DataRefreshed;
			presenter.SortChanged += Presenter_SortChanged;
			presenter.EditingStarted += Presenter_EditingStarted;
			presenter.CellEdited += Presenter_CellEdited;
			presenter.HighlightChanged += Presenter_HighlightChanged;
			presenter.ContextMenuRequested += Presenter_ContextMenuRequested;
			presenter.ShowingModeChanged += Presenter_ShowingModeChanged;
			presenter.ColumnOrderChanged += Presenter_ColumnOrderChanged;
		}

		/// <summary>Подписка на события элементов управления.</summary>
		private void BindEvents()
		{
			// Enables navigation and wires the buttons; called once, from the first build.
			navigator.Enabled = true;
			bnMoveFirst.Enabled = true;
			bnMoveFirst.Click += BnMoveFirst_Click;
			bnMoveLast.Enabled = true;
			bnMoveLast.Click += BnMoveLast_Click;
			bnMoveNext.Enabled = true;
			bnMoveNext.Click += BnMoveNext_Click;
			bnMovePrevious.Enabled = true;
			bnMovePrevious.Click += BnMovePrevious_Click;

			if (positionBox.TextBox == null)
				throw new ApplicationException(ResourceLoader.LookupString(8610));
			positionBox.TextBox.Enabled = true;
			// Binds the box's Text to the grid's CurrentRowIndex, so moving rows updates the box.
			positionBox.TextBox.DataBindings.Add(ResourceLoader.LookupString(14493), grid, "CurrentRowIndex");
			positionBox.TextBox.TextChanged += TxtCurrentPosition_TextChanged;
			positionBox.TextBox.KeyPress += TxtCurrentPosition_KeyPress;

			// The read-only icon shows while the grid is editable; when it is hidden the row-count
			// label moves 18 px left to close the gap, and Dgv_ReadOnlyChanged shifts it by the
			// same amount.
			picReadOnly.Visible = !grid.ReadOnly;
			if (grid.ReadOnly)
				lbRowCount.Left -= 18;
			grid.ReadOnlyChanged += Dgv_ReadOnlyChanged;

			bnShowAll.Click += BnShowAll_Click;
			bnShowSelected.Click += BnShowSelected_Click;

			// The Activated handler is removed when this control is disposed, so the form does not
			// keep calling it.
			var form = navigator.FindForm();
			if (form != null)
			{
				form.Activated += PatchIssue2_OnActivated;
				Disposed += (sender, e) => form.Activated -= PatchIssue2_OnActivated;
			}
		}

		private void TxtCurrentPosition_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Only Enter commits the typed position.
			if (e.KeyChar != (char)13) // Enter.
				return;
			int numberEntered;
			// Non-numeric text is ignored.
			if (!int.TryParse(positionBox.Text, out numberEntered))
				return;
			grid.CurrentRowIndex = numberEntered;
			grid.Focus();
			grid.Select();
			// The key is marked handled once the position is applied.
			e.Handled = true;
		}

		/// <summary>Нажатие кнопки, по которой щёлкнули при активации формы.</summary>
		private void PatchIssue2_OnActivated(object sender, EventArgs e)
		{
			// When the form is activated by a click, replays that click on the navigator or
			// toolbar item under the cursor, so one click both activates the form and presses the
			// button.
			ToolStripItem toolStripItem = navigator.GetItemAt(navigator.PointToClient(Cursor.Position));
			if (toolStripItem != null)
				toolStripItem.PerformClick();
			toolStripItem = toolStrip.GetItemAt(toolStrip.PointToClient(Cursor.Position));
			if (toolStripItem != null)
				toolStripItem.PerformClick();
		}

		/// <summary>Обновление доступности кнопок.</summary>
		private void UpdateButtonsStates()
		{
			// hasSelection means some rows are selected in the presenter.
			bool hasSelection = presenter.SelectedRows.Count > 0;
			// In selected-rows mode hasData means rows beyond the placeholder exist, more than 1
			// for an editable presenter and more than 0 for a read-only one; otherwise it equals
			// hasSelection.
			bool hasData = presenter.HasSelection
				? grid.RowCount > (presenter.IsReadOnly ? 0 : 1)
				: hasSelection;

			miSaveSettings.Enabled = true;
			miOptions.Enabled = true;
			miLoadSettings.Enabled = true;
			miPrint.Enabled = true;
			miFieldProperties.Enabled = presenter.IsReadOnly;
			miVisibleFieldShowAll.Enabled = true;
			miVisibleFieldIndexOrder.Enabled = true;
			miExport.Enabled = true;
			miEditAliases.Enabled = true;
			miStatistics.Enabled = true;
			miEditHighlights.Enabled = true;
			miExportText.Enabled = true;
			miExportExcel.Enabled = true;
			miExportDbf.Enabled = true;
			miResetColumnOrdering.Enabled = true;
			miAdjustColumnWidth.Enabled = true;
			miSyncSelection.Enabled = true;
			miZoomTo.Enabled = true;
			miPanTo.Enabled = hasData;
			miFlash.Enabled = true;

			// Deleting needs selected rows, an editable presenter and no DenyDeleteRows flag.
			bnDeleteSelected.Enabled = hasSelection && !presenter.IsReadOnly && CanDeleteRows;
			// The selection tools and their separator are shown only in selected-rows mode.
			bnDeleteSelected.Visible = presenter.HasSelection;
			bnInvertSelection.Enabled = hasSelection;
			bnInvertSelection.Visible = presenter.HasSelection;
			bnSelectAll.Enabled = hasSelection;
			bnSelectAll.Visible = presenter.HasSelection;
			bnIdentify.Enabled = hasSelection && ((int)presenter.CurrentSourceType & 4) > 0;
			bnIdentify.Visible = presenter.HasSelection;
			toolStripSeparator13.Visible = presenter.HasSelection;
			bnZoomTo.Enabled = true;
			bnPanTo.Enabled = hasData;
			bnDeleteRows.Enabled = hasData && !presenter.IsReadOnly && CanDeleteRows;
			bnFlash.Enabled = true;
			bnCalculate.Enabled = hasData && ((int)presenter.CurrentSourceType & 4) > 0;
		}

		#region Button Click Events

		/// <summary>
		/// Like most menu and toolbar commands, export is carried out by the presenter from the
		/// TokenKind it receives.
		/// </summary>
		private void MiExport_Click(object sender, EventArgs e)
		{
			presenter.TryApplyFilter(TokenKind.Export);
		}

		private void MiZoomTo_Click(object sender, EventArgs e)
		{
			presenter.TryApplyFilter(TokenKind.ZoomTo);
		}

		private void MiPanTo_Click(object sender, EventArgs e)
		{
			presenter.TryApplyFilter(TokenKind.PanTo);
		}

		private void MiFlash_Click(object sender, EventArgs e)
		{
			presenter.TryApplyFilter(TokenKind.Flash);
		}

		private void MiSyncSelection_Click(object sender, EventArgs e)
		{
			presenter.TryApplyFilter(TokenKind.SyncSelection);
		}

		private void MiFieldProperties_Click(object sender, EventArgs e)
		{
			presenter.TryApplyFilter(TokenKind.FieldProperties);
		}

		/// <summary>Показ всех колонок.</summary>
		private void MiVisibleFieldShowAll_Click(object sender, EventArgs e)
		{
			// Each Visible change raises Dgv_ColumnStateChanged, which passes it to the presenter.
			foreach (DataGridViewColumn column in grid.Columns)
			{
				column.Visible = true;
			}
		}

		/// <summary>Обновление заголовков колонок.</summary>
		private void MiVisibleIndexOrder_Click(object sender, EventArgs e)
		{
			// The menu check decides whether titles include the column index; the presenter stores
			// it too.
			presenter.AutoRefresh = miVisibleFieldIndexOrder.Checked;
			foreach (var column in presenter.ColumnInfos)
			{
				grid.Columns[column.Index].HeaderText = presenter.GetColumnTitle(column, miVisibleFieldIndexOrder.Checked);
			}
		}

		/// <summary>Подбор ширины колонок по заголовкам.</summary>
		private void MiAdjustColumnWidth_Click(object sender, EventArgs e)
		{
			grid.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.ColumnHeader);
		}

		/// <summary>Сброс порядка колонок.</summary>
		private void MiResetColumnOrdering_Click(object sender, EventArgs e)
		{
			// Runs with this control as the initiator, so Dgv_ColumnDisplayIndexChanged stores the
			// reset order.
			using (presenter.CurrentSorting.SetTemporary(ActionType.ChangeColumnOrder, Initiator.AttributeGrid))
			{
				foreach (DataGridViewColumn column in grid.Columns)
				{
					// Columns are unfrozen before being moved back to their natural positions.
					column.Frozen = false;
					column.DisplayIndex = column.Index;
				}
			}
		}

		private void MiEditAliases_Click(object sender, EventArgs e)
		{
			presenter.TryApplyFilter(TokenKind.EditAliases);
		}

		private void MiEditHighlights_Click(object sender, EventArgs e)
		{
			presenter.TryApplyFilter(TokenKind.EditHighlights);
		}

		private void MiLoadSettings_Click(object sender, EventArgs e)
		{
			presenter.TryApplyFilter(TokenKind.LoadSettings);
		}

		private void MiSaveSettings_Click(object sender, EventArgs e)
		{
			// Layout is copied into the presenter first, so the saved settings hold current widths
			// and order.
			SaveGridLayout();
			presenter.TryApplyFilter(TokenKind.SaveSettings);
		}

		private void MiStatistics_Click(object sender, EventArgs e)
		{
			// The presenter gets the current title setting before computing statistics.
			presenter.AutoRefresh = miVisibleFieldIndexOrder.Checked;
			presenter.TryApplyFilter(TokenKind.Statistics);
		}

		private void MiExportText_Click(object sender, EventArgs e)
		{
			presenter.TryApplyFilter(TokenKind.ExportText);
		}

		private void MiExportExcel_Click(object sender, EventArgs e)
		{
			presenter.TryApplyFilter(TokenKind.ExportExcel);
		}

		private void MiExportDbf_Click(object sender, EventArgs e)
		{
			presenter.TryApplyFilter(TokenKind.ExportDbf);
		}

		private void MiPrint_Click(object sender, EventArgs e)
		{
			presenter.TryApplyFilter(TokenKind.Print);
		}

		private void MiOptions_Click(object sender, EventArgs e)
		{
			presenter.TryApplyFilter(TokenKind.Options);
		}

		/// <summary>Перезагрузка таблицы.</summary>
		private void MiReload_Click(object sender, EventArgs e)
		{
			// Rebuilds the grid from the presenter without subscribing events again.
			ReadTable();
		}

		private void BnZoomTo_Click(object sender, EventArgs e)
		{
			presenter.TryApplyFilter(TokenKind.ZoomTo);
		}

		private void BnPanTo_Click(object sender, EventArgs e)
		{
			presenter.TryApplyFilter(TokenKind.PanTo);
		}

		private void BnFlash_Click(object sender, EventArgs e)
		{
			presenter.TryApplyFilter(TokenKind.Flash);
		}

		private void BnCalculate_Click(object sender, EventArgs e)
		{
			presenter.TryApplyFilter(TokenKind.Calculate);
		}

		private void BnDeleteRows_Click(object sender, EventArgs e)
		{
			// Deletes the rows in Selected state.
			SelectItems(ItemSelectedState.Selected);
		}

		private void BnSelectAll_Click(object sender, EventArgs e)
		{
			// The grid selection is cleared after the presenter has handled the command.
			presenter.TryApplyFilter(TokenKind.SelectAll);
			grid.ClearSelection();
		}

		private void BnInvertSelection_Click(object sender, EventArgs e)
		{
			presenter.TryApplyFilter(TokenKind.InvertSelection);
			grid.ClearSelection();
		}

		private void BnIdentify_Click(object sender, EventArgs e)
		{
			presenter.TryApplyFilter(TokenKind.Identify);
		}

		private void BnDeleteSelected_Click(object sender, EventArgs e)
		{
			// Repeats the checks that enable the button, since a click can come from
			// PatchIssue2_OnActivated.
			if (!CanDeleteRows)
				return;
			if (presenter.IsReadOnly)
				return;
			if (!presenter.HasSelection)
				return;
			// Deletes the rows in Highlighted state.
			SelectItems(ItemSelectedState.Highlighted);
		}

		/// <summary>Синхронизация выделения по запросу таблицы.</summary>
		private void Dgv_SelectionRequested(object sender, EventArgs e)
		{
			// Wired to the grid's own SelectionChanged in InitializeGrid and asks the presenter to
			// sync selection.
			presenter.TryApplyFilter(TokenKind.SyncSelection);
		}

		private void BnMoveFirst_Click(object sender, EventArgs e)
		{
			// The navigator treats CurrentRowIndex as 1-based: first is 1 and last is RowCount.
			grid.CurrentRowIndex = 1;
		}

		private void BnMoveLast_Click(object sender, EventArgs e)
		{
			grid.CurrentRowIndex = grid.RowCount;
		}

		private void BnMoveNext_Click(object sender, EventArgs e)
		{
			// Stops at RowCount.
			if (grid.CurrentRowIndex < grid.RowCount)
				grid.CurrentRowIndex += 1;
		}

		private void BnMovePrevious_Click(object sender, EventArgs e)
		{
			// Stops at 1.
			if (grid.CurrentRowIndex > 1)
				grid.CurrentRowIndex -= 1;
		}

		private void TxtCurrentPosition_TextChanged(object sender, EventArgs e)
		{
			// Read-only grids have no placeholder row to hide.
			if (AllowEditing)
				return;
			// When the box shows the placeholder row's 1-based number it is replaced by the last
			// data row's; for example with 10 rows NewRowIndex is 10, so "11" becomes "10".
			if (positionBox.TextBox.Text.Equals((grid.NewRowIndex + 1).ToString(CultureInfo.InvariantCulture)))
				positionBox.TextBox.Text = grid.NewRowIndex.ToString(CultureInfo.InvariantCulture);
		}

		private void Dgv_ReadOnlyChanged(object sender, EventArgs e)
		{
			// Keeps the icon and the 18 px label shift in step with the grid's ReadOnly state.
			picReadOnly.Visible = !grid.ReadOnly;

			if (grid.ReadOnly) lbRowCount.Left -= 18;
			else lbRowCount.Left += 18;
		}

		private void BnShowAll_Click(object sender, EventArgs e)
		{
			// Shows all rows.
			SetShowingModes(false);
		}

		private void BnShowSelected_Click(object sender, EventArgs e)
		{
			// Shows only selected rows.
			SetShowingModes(true);
		}

		#endregion

		/// <summary>Перестроение меню псевдонимов колонок.</summary>
		private void UpdateAliasesMenu()
		{
			// Rebuilt unless it already holds only the single item and there are no aliases.
			int count = presenter.ColumnAliases.Count;
			if (miAliases.DropDownItems.Count != 1 || count > 0)
			{
				DisposeMenuItems(miAliases.DropDownItems);
				// A trailing item is always added; it stays disabled without aliases and otherwise
				// carries the last alias index.
				var btnItem = new ToolStripMenuItem();
				miAliases.DropDownItems.Add(btnItem);
				btnItem.Enabled = false;
				btnItem.Name = ResourceLoader.LookupString(12002);
				btnItem.Text = Properties.Resources.StringResource24;
				if (count > 0)
				{
					btnItem.Tag = count - 1;
					btnItem.Enabled = true;
					btnItem.Click += MiAlias_Click;
					// Alias items go above the trailing item; for example aliases [A, B] give A
					// (0), B (1) and the trailing item (1).
					for (int i = 0; i < count; i++)
					{
						btnItem = new ToolStripMenuItem();
						miAliases.DropDownItems.Insert(i, btnItem);
						btnItem.Name = string.Format(ResourceLoader.LookupString(11992), presenter.ColumnAliases[i]);
						btnItem.Text = presenter.ColumnAliases[i];
						btnItem.Tag = i;
						btnItem.Click += MiAlias_Click;
					}
				}
			}
			// The highlights menus are refreshed with every alias refresh.
			UpdateHighlightsMenu();
		}

		/// <summary>Перестроение меню подсветки.</summary>
		private void UpdateHighlightsMenu()
		{
			// Skipped when the remove menu holds only its disabled placeholder and there are no
			// highlights.
			int count = presenter.Highlights.Count;
			if (miRemoveHighlight.DropDownItems.Count == 1 && !miRemoveHighlight.DropDownItems[0].Enabled && count <= 0)
				return;

			// All three menus are emptied before rebuilding.
			DisposeMenuItems(miHighlights.DropDownItems);
			DisposeMenuItems(miRemoveHighlight.DropDownItems);
			DisposeMenuItems(toolStripDropDownButton1.DropDownItems);
			ToolStripMenuItem btnItem = CreateHighlightsHeader();
			miHighlights.DropDownItems.Add(btnItem);
			// Without highlights, the remove menus get disabled placeholders and the header stays
			// disabled.
			if (count == 0)
			{
				miRemoveHighlight.DropDownItems.Add(CreateEmptyMenuItem());
				toolStripDropDownButton1.DropDownItems.Add(CreateEmptyMenuItem());
				return;
			}

			// With any active highlight, the header turns into an item that adds all active ones
			// (Tag NamedFlag.Default).
			if (presenter.Highlights.Any(h => h.IsActive))
			{
				btnItem.Tag = NamedFlag.Default;
				btnItem.Enabled = true;
				btnItem.Click += MiAddHighlight_Click;
			}

			for (int i = 0; i < count; i++)
			{
				var highlight = presenter.Highlights[i];
				// Only active highlights can be added from miHighlights.
				if (highlight.IsActive)
				{
					btnItem = new ToolStripMenuItem
					{
						Name = string.Format(ResourceLoader.LookupString(11834), highlight.Label),
						Text = highlight.Label,
						Tag = highlight
					};
					miHighlights.DropDownItems.Insert(i, btnItem);
					btnItem.Click += MiAddHighlight_Click;
				}

				// Every highlight gets a remove item in both remove menus; an item can belong to
				// only one collection, so each menu gets its own.
				var removeItem = new ToolStripMenuItem
				{
					Name = string.Format(ResourceLoader.LookupString(11800), highlight.Label),
					Text = highlight.Label,
					Tag = highlight
				};
				removeItem.Click += MiRemoveHighlight_Click;
				miRemoveHighlight.DropDownItems.Add(removeItem);

				removeItem = new ToolStripMenuItem
				{
					Name = string.Format(ResourceLoader.LookupString(11800), highlight.Label),
					Text = highlight.Label,
					Tag = highlight
				};
				removeItem.Click += MiRemoveHighlight_Click;
				toolStripDropDownButton1.DropDownItems.Add(removeItem);
			}
		}

		/// <summary>Выбор набора псевдонимов колонок.</summary>
		private void MiAlias_Click(object sender, EventArgs e)
		{
			// The Tag holds the alias set index; choosing one reloads the whole table.
			int index = (int)((ToolStripMenuItem)sender).Tag;
			presenter.SelectColumnAliases(index);
			ReadTable();
		}

		/// <summary>Добавление подсветки.</summary>
		private void MiAddHighlight_Click(object sender, EventArgs e)
		{
			// NamedFlag.Default means all active highlights.
			var flag = (NamedFlag)((ToolStripMenuItem)sender).Tag;
			presenter.AddHighlight(flag);
			IEnumerable<NamedFlag> flags = ReferenceEquals(flag, NamedFlag.Default)
				? presenter.Highlights.Where(h => h.IsActive)
				: new[] { flag };
			// Items for each added highlight are removed from all three menus by matching the Tag
			// reference.
			foreach (var item in flags)
			{
				FindMenuItem(miHighlights.DropDownItems, item).Dispose();
				FindMenuItem(miRemoveHighlight.DropDownItems, item).Dispose();
				FindMenuItem(toolStripDropDownButton1.DropDownItems, item).Dispose();
			}
			// When only the header is left, it is disabled and the remove menus get placeholders.
			if (miHighlights.DropDownItems.Count == 1)
			{
				miHighlights.DropDownItems[0].Enabled = false;
				miRemoveHighlight.DropDownItems.Add(CreateEmptyMenuItem());
				toolStripDropDownButton1.DropDownItems.Add(CreateEmptyMenuItem());
			}
		}

		/// <summary>Снятие подсветки.</summary>
		private void MiRemoveHighlight_Click(object sender, EventArgs e)
		{
			// The Tag holds the highlight to remove; the presenter does the work.
			presenter.RemoveHighlight((NamedFlag)((ToolStripMenuItem)sender).Tag);
		}

		/// <summary>Удаление всех пунктов меню.</summary>
		private static void DisposeMenuItems(ToolStripItemCollection items)
		{
			// Copied first because disposing an item removes it from the collection, which would
			// shift indexes while looping.
			var menuItems = new ToolStripItem[items.Count];
			items.CopyTo(menuItems, 0);
			for (var i = 0; i < menuItems.Length; i++)
			{
				menuItems[i].Dispose();
			}
		}

		/// <summary>Поиск пункта меню по подсветке.</summary>
		private static ToolStripItem FindMenuItem(ToolStripItemCollection items, NamedFlag flag)
		{
			// Matches by reference on the Tag and returns null when nothing matches; every Tag in
			// the collection must be a NamedFlag or null, or the cast throws.
			return items.Cast<ToolStripItem>().FirstOrDefault(toolItem => ReferenceEquals((NamedFlag)toolItem.Tag, flag));
		}

		private static ToolStripMenuItem CreateHighlightsHeader()
		{
			// Disabled by default; UpdateHighlightsMenu enables it when there are active
			// highlights.
			var menuItem = new ToolStripMenuItem();
			menuItem.Enabled = false;
			menuItem.Name = ResourceLoader.LookupString(11900);
			menuItem.Text = Properties.Resources.StringResource26;
			return menuItem;
		}

		private static ToolStripMenuItem CreateEmptyMenuItem()
		{
			// Disabled placeholder shown when a menu has nothing to offer.
			var menuItem = new ToolStripMenuItem();
			menuItem.Enabled = false;
			menuItem.Name = ResourceLoader.LookupString(11856);
			menuItem.Text = Properties.Resources.StringResource135;
			return menuItem;
		}

		#endregion

		#region Callback Event Handlers

		private void Presenter_ColumnsChanged(object sender, EventArgs e)
		{
			// Only the row count and painting are updated; columns are not rebuilt.
			UpdateData();
		}

		private void Presenter_SelectionChanged(object sender, EventArgs e)
		{
			// A presenter selection change reloads the whole table.
			ReadTable();
		}

		/// <summary>Результат применения значения к ячейке.</summary>
		private void Presenter_FilterApplied(object sender, ItemEventArgs e)
		{
			// Every status except Error and NotFound makes the affected cell current and repaints
			// it afterwards.
			bool selectCell = false;
			string caption = Properties.Resources.StringResource17;
			switch (e.Cell)
			{
				case StatusCode.None:
					// None and any status not listed throw.
					throw new ApplicationException(ResourceLoader.LookupString(8692));
				case StatusCode.Error:
					MessageBoxes.ShowError(string.Format(Properties.Resources.StringResource16, e.Text), caption);
					break;
				case StatusCode.NotFound:
					MessageBoxes.ShowInfo(Properties.Resources.StringResource20, caption);
					break;
				case StatusCode.Success:
					selectCell = true;
					break;
				case StatusCode.Unchanged:
					selectCell = true;
					break;
				case StatusCode.Warning:
					MessageBoxes.ShowWarning(string.Format(Properties.Resources.StringResource21, e.Text), caption);
					selectCell = true;
					break;
				case StatusCode.ReadOnly:
					MessageBoxes.ShowInfo(Properties.Resources.StringResource22, caption);
					selectCell = true;
					break;
				case StatusCode.Locked:
					MessageBoxes.ShowInfo(Properties.Resources.StringResource18, caption);
					selectCell = true;
					break;
				case StatusCode.Invalid:
					MessageBoxes.ShowInfo(Properties.Resources.StringResource19, caption);
					selectCell = true;
					break;
				case StatusCode.Truncated:
					MessageBoxes.ShowInfo(Properties.Resources.StringResource23, caption);
					selectCell = true;
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}
			if (selectCell)
			{
				ClickCell(e.ColumnIndex, e.RowIndex);
				grid.InvalidateCell(e.ColumnIndex, e.RowIndex);
			}
		}

		private void Presenter_DataLoaded(object sender, EventArgs e)
		{
			// In selected-rows mode the row count changes with the data, so rows are recounted
			// under a showing-mode initiator before selection is restored.
			if (presenter.HasSelection)
			{
				using (presenter.CurrentSorting.SetTemporary(ActionType.ChangeShowingMode, Initiator.ArcMap))
				{
					UpdateData();
					grid.ExcludedRows.Clear();
					UpdateSelection();
				}
				return;
			}
			// In all-rows mode only selection and buttons need refreshing.
			UpdateSelection();
			UpdateButtonsStates();
		}

		private void Presenter_DataRefreshed(object sender, EventArgs e)
		{
			// A data refresh rebuilds the highlights menus.
			UpdateHighlightsMenu();
		}

		private void Presenter_SortChanged(object sender, ChangedFlagEventArgs e)
		{
			// The event value goes into AllowEditing, so true makes the grid read-only.
			AllowEditing = e.Value;
			UpdateData();
		}

		/// <summary>Обновление заголовков и списков колонок.</summary>
		private void Presenter_EditingStarted(object sender, EventArgs e)
		{
			// Titles are rebuilt and static combo columns rebound to their current lists; dynamic
			// combo columns load lists per cell.
			for (int i = 0; i < presenter.ColumnInfos.Count; i++)
			{
				var column = presenter.ColumnInfos[i];
				grid.Columns[i].HeaderText = presenter.GetColumnTitle(column, miVisibleFieldIndexOrder.Checked);
				if (column.FieldType == ViewState.ComboBox)
					((DataGridViewComboBoxColumn)grid.Columns[i]).DataSource = column.ComboBoxItems;
			}
			BeginCells();
		}

		private void Presenter_CellEdited(object sender, StateChangedEventArgs e)
		{
			// The event value switches between selected-rows and all-rows mode.
			SetShowingModes(e.Value);
		}

		/// <summary>Применение изменений свойств колонки.</summary>
		private void Presenter_HighlightChanged(object sender, ColumnChangedEventArgs e)
		{
			int index = e.Index;
			ColumnChanges changes = e.Change;
			// Enum.IsDefined accepts a combination of flags only if the enum declares it as a
			// member, so other combinations throw.
			if (!Enum.IsDefined(typeof(ColumnChanges), changes))
				throw new ApplicationException(ResourceLoader.LookupString(8468));
			// A full refresh cannot be applied here and throws.
			if ((changes & ColumnChanges.NeedFullRefresh) != 0)
				throw new ApplicationException(ResourceLoader.LookupString(8517));

			var gridColumn = grid.Columns[index];
			var column = presenter.ColumnInfos[index];
			if ((changes & ColumnChanges.DataTypeChanged) != 0)
				gridColumn.ValueType = column.DataType;
			// The cast needs a text box column, so this flag is valid only for Text columns.
			if ((changes & ColumnChanges.MaxLengthChanged) != 0)
				((DataGridViewTextBoxColumn)gridColumn).MaxInputLength = column.MaxLength;
			if ((changes & (ColumnChanges.StaticShowedValueChanged | ColumnChanges.EsriTypeOnlyChanged)) != 0)
				grid.InvalidateColumn(index);
			if ((changes & ColumnChanges.VisibleChanged) != 0)
				gridColumn.Visible = column.IsVisible;
			if ((changes & ColumnChanges.AliasChanged) != 0)
				gridColumn.HeaderText = presenter.GetColumnTitle(column, miVisibleFieldIndexOrder.Checked);
			if ((changes & ColumnChanges.ReadOnlyChanged) != 0)
				gridColumn.ReadOnly = !column.IsEditable;
			if ((changes & ColumnChanges.HighlightedChanged) != 0)
			{
				if (column.IsHighlighted)
				{
					gridColumn.DefaultCellStyle.BackColor = rowTypeRowCellsBackColor;
					gridColumn.HeaderCell.Style.BackColor = columnLegendCellsBackColor;
				}
				else
				{
					// Color.Empty lets the column fall back to the grid's default colours.
					gridColumn.DefaultCellStyle.BackColor = Color.Empty;
					gridColumn.HeaderCell.Style.BackColor = Color.Empty;
				}
			}
			// The cast needs a FormatTextColumn, which CreateColumns builds for Formatted and
			// FormattedNumber columns.
			if ((changes & ColumnChanges.NumericFormatChanged) != 0)
			{
				((FormatTextColumn)gridColumn).FormatString = column.StaticShowedValue;
				grid.InvalidateColumn(index);
			}
		}

		/// <summary>Выдача адреса текущей ячейки.</summary>
		private void Presenter_ContextMenuRequested(object sender, LocationEventArgs e)
		{
			// Reports the current cell as (column, row); the grid gives (-1, -1) when there is
			// none.
			e.Location = grid.CurrentCellAddress;
		}

		private void Presenter_ShowingModeChanged(object sender, EventArgs e)
		{
			// The presenter's showing-mode event reapplies the stored column order.
			RestoreColumnsPosition();
		}

		private void Presenter_ColumnOrderChanged(object sender, EventArgs e)
		{
			// The presenter's column-order event redraws the sort glyphs.
			UpdateControlColumnState();
		}

		#endregion
	}
}
