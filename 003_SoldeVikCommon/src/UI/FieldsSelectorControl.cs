/*
 * Shows the fields of an ArcGIS attribute table as a checkable, sortable list and reports which
 * ones the user ticked. Setting AttributeTable or FilterField rebuilds the list: GetFields reads
 * the fields, the filter drops some, and each kept field becomes an unchecked ListViewItem whose
 * Tag is a ListViewItemInfo. Fields and SelectedFields read those tags back in the list's current
 * order. Column clicks cycle a shared ListViewItemComparer through ascending, descending and
 * source order. The bulk check buttons go through ItemListenerSuppressor, so the count label is
 * refreshed once rather than once per item.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using ObriNo.UI.Controls;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.Utils.UI;

namespace SoldeVik.Common.UI
{
	/// <summary>
	/// Provides the basic functionality and user interface for selecting and ordering the fields of an <see cref="IAttributeTable"/>.
	/// </summary>
	[DefaultEvent("AttributeTableChanged")]
	public partial class FieldsSelectorControl : UserControl
	{
		public FieldsSelectorControl() 
		{
			//
			// The InitializeComponent() call is required for Windows Forms designer support.
			//
			InitializeComponent();

			// Any exception from the flicker tweak is swallowed, so the control still builds if
			// that call fails.
			try
			{
				StyleHelper.DisableFlicker(this._lvwFields);
			}
			catch
			{ }
			// The same comparer instance lives for the control's lifetime, and OnColumnClickCheck
			// changes its column and order in place.
			this._lvwFields.ListViewItemSorter = new ListViewItemComparer();
		}

		event EventHandler _onAttributeTableChange;
		/// <summary>
		/// Occurs when the <see cref="AttributeTable"/> property is changed.
		/// </summary>
		public event EventHandler AttributeTableChanged
		{
			add { this._onAttributeTableChange += value; }
			remove { this._onAttributeTableChange -= value; }
		}

		IAttributeTable _attributeTable;
		/// <summary>
		/// Gets or sets the <see cref="IAttributeTable"/> for which to select fields.
		/// </summary>
		[Browsable(false)]
		[DefaultValue(null)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IAttributeTable AttributeTable
		{
			get { return this._attributeTable; }
			set
			{
				// The list is rebuilt and the event raised on every assignment, even when the same
				// table is assigned again, and any check marks are lost.
				this._attributeTable = value;
				OnChangeCheck();
				this.OnAttributeTableChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Gets a list of <see cref="IField"/>s available for the selected <see cref="AttributeTable"/>.
		/// </summary>
		[Browsable(false)]
		[DefaultValue(null)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IList<IField> Fields
		{
			// Filtered-out fields are not included; items come in the current display order, so a
			// sort changes the order of this list.
			get { return this._lvwFields.Items.Cast<ListViewItem>().Select(i => ((ListViewItemInfo)i.Tag).Field).ToList(); }
		}

		/// <summary>
		/// Gets a list of user-selected <see cref="IField"/>s available for the selected <see cref="AttributeTable"/>.
		/// </summary>
		[Browsable(false)]
		[DefaultValue(null)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IList<IField> SelectedFields
		{
			// Only ticked items, in display order; empty when nothing is checked.
			get { return this._lvwFields.CheckedItems.Cast<ListViewItem>().Select(i => ((ListViewItemInfo)i.Tag).Field).ToList(); }
		}

		/// <summary>
		/// Gets or sets a filter by field.
		/// </summary>
		[Browsable(false)]
		[DefaultValue(null)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Func<IField, bool> FilterField
		{
			get { return this._filterField; }
			set
			{
				// Rebuilding recreates every item unchecked, so changing the filter drops the
				// user's current selection.
				this._filterField = value;
				this.OnChangeCheck();
			}
		}
		Func<IField, bool> _filterField;

		protected override void OnLoad(EventArgs e)
		{
			try
			{
				// The label is first filled here; base.OnLoad sits in finally so Load handlers
				// still run if this throws.
				this.UpdateFieldsCount();
			}
			finally
			{
				base.OnLoad(e);
			}
		}

		/// <summary>
		/// Provides a method to raise the <see cref="AttributeTableChanged"/> event.
		/// </summary>
		/// <param name="e">EventArgs.</param>
		protected virtual void OnAttributeTableChanged(EventArgs e)
		{
			// The delegate is copied to a local so a handler removed between the null check and
			// the call cannot cause a null call.
			EventHandler handler = this._onAttributeTableChange;
			if (handler != null)
				handler(this, e);
		}

		static void DoToEach(IEnumerable<ListViewItem> enumerable, Action<ListViewItem> action)
		{
			if (enumerable == null)
				throw new ArgumentNullException("enumerable");
			if (action == null)
				throw new ArgumentNullException("action");

			foreach (var item in enumerable)
				action(item);
		}

		/// <summary>
		/// Lazy iterator that yields nothing for a null table or a table with no underlying
		/// attribute table. Layer field info is preferred, then table field info, and only then the
		/// raw field set, which carries no per-field info and so no alias override or visibility.
		/// Index records the position in the source, which is later used to restore the original
		/// order.
		/// </summary>
		static IEnumerable<ListViewItemInfo> GetFields(IAttributeTable table)
		{
			if (table == null || table.AttributeTable == null)
				yield break;

			var layerFields = table as ILayerFields;
			if (layerFields != null)
			{
				for (int i = 0, nCount = layerFields.FieldCount; i < nCount; i++)
				{
					var info = new ListViewItemInfo(layerFields.get_Field(i), layerFields.get_FieldInfo(i)) { Index = i };
					yield return info;
				}
			}
			else
			{
				ITableFields tableFields = table as ITableFields;
				if (tableFields != null)
				{
					for (int i = 0, nCount = tableFields.FieldCount; i < nCount; i++)
					{
						var info = new ListViewItemInfo(tableFields.get_Field(i), tableFields.get_FieldInfo(i)) { Index = i };
						yield return info;
					}
				}
				else
				{
					ITable dataTable = table as ITable;
					IFields fields = dataTable != null ? dataTable.Fields : null;
					// When the object is not itself an ITable, or gives no field set, the fields
					// come from its underlying attribute table.
					if (fields == null)
						fields = table.AttributeTable.Fields;

					for (int i = 0, nCount = fields.FieldCount; i < nCount; i++)
					{
						var info = new ListViewItemInfo(fields.get_Field(i), null) { Index = i };
						yield return info;
					}
				}
			}
		}

		/// <summary>
		/// Returns a resource key per field type; any type not listed here, for example a type
		/// added later, gets an empty string.
		/// </summary>
		static string GetImageKey(esriFieldType esriFieldType)
		{
			switch (esriFieldType)
			{
				case esriFieldType.esriFieldTypeBlob:
					return Resources.ImageBlobField;
				case esriFieldType.esriFieldTypeDate:
					return Resources.ImageDateField;
				case esriFieldType.esriFieldTypeDouble:
					return Resources.ImageDoubleField;
				case esriFieldType.esriFieldTypeGUID:
					return Resources.ImageGUIDField;
				case esriFieldType.esriFieldTypeGeometry:
					return Resources.ImageGeometryField;
				case esriFieldType.esriFieldTypeGlobalID:
					return Resources.ImageGlobalIDField;
				case esriFieldType.esriFieldTypeInteger:
					return Resources.ImageIntegerField;
				case esriFieldType.esriFieldTypeOID:
					return Resources.ImageOIDField;
				case esriFieldType.esriFieldTypeRaster:
					return Resources.ImageRasterField;
				case esriFieldType.esriFieldTypeSingle:
					return Resources.ImageSingleField;
				case esriFieldType.esriFieldTypeSmallInteger:
					return Resources.ImageSmallIntegerField;
				case esriFieldType.esriFieldTypeString:
					return Resources.ImageStringField;
				case esriFieldType.esriFieldTypeXML:
					return Resources.ImageXMLField;
				default:
					return string.Empty;
			}
		}

		void UpdateFieldsCount()
		{
			// Argument 0 is the checked count and argument 1 the total shown, for example 3 and 12
			// when three of twelve fields are ticked.
			this._lblFieldsCount.Text = string.Format(Resources.FieldsSelectionFormat, this._lvwFields.CheckedItems.Count, this._lvwFields.Items.Count);
		}

		void OnChangeCheck()
		{
			// Clearing happens before BeginUpdate; the rebuilt items below are added with painting
			// suspended.
			this._lvwFields.Items.Clear();

			try
			{
				this._lvwFields.BeginUpdate();
				foreach (var info in GetFields(this._attributeTable))
				{
					// A null filter keeps every field; otherwise only fields for which the filter
					// returns true are listed.
					if (this._filterField == null || this._filterField(info.Field))
					{
						var listItem = new ListViewItem
						{
							Name = info.FieldName,
							Text = info.FieldName,
							Checked = false,
							Tag = info,
						};

						// After the name come two subitems: the alias, then the image key string
						// from GetImageKey.
						listItem.SubItems.AddRange(new string[] { info.FieldAlias, GetImageKey(info.FieldType)});
						this._lvwFields.Items.Add(listItem);
					}
				}
			}
			finally
			{
				this._lvwFields.EndUpdate();
			}
		}

		void OnColumnClickCheck(int columnIndex)
		{
			var sorter = this._lvwFields.ListViewItemSorter as ListViewItemComparer;
			if (sorter == null)
				return;

			// Clicking a new column always starts at ascending. Repeated clicks on the same column
			// cycle ascending, descending, none, ascending; for example three clicks on column 0
			// end in source order.
			if (sorter.ColumnIndex != columnIndex)
			{
				sorter.ColumnIndex = columnIndex;
				sorter.SortOrder = SortOrder.Ascending;
			}
			else if (sorter.SortOrder == SortOrder.Ascending)
			{
				sorter.SortOrder = SortOrder.Descending;
			}
			else if (sorter.SortOrder == SortOrder.Descending)
			{
				sorter.SortOrder = SortOrder.None;
			}
			else
			{
				sorter.SortOrder = SortOrder.Ascending; 
			}

			// With SortOrder None the comparer orders by source Index, so this call also restores
			// the original field order.
			this._lvwFields.Sort();

			// Set column arrows
			foreach (ColumnHeader header in this._lvwFields.Columns)
			{
				// Only the sorted column in ascending or descending order keeps an arrow; the
				// continue skips the hide call, while the None case falls through and hides it.
				if (header.Index == sorter.ColumnIndex)
				{
					switch (sorter.SortOrder)
					{
						case SortOrder.Ascending:
							ListViewColumnHeaderImageUtils.ShowWindowsArrowUp(this._lvwFields, header.Index, ListViewColumnHeaderImageUtils.HorizontalImageAlignment.Right);
							continue;
						case SortOrder.Descending:
							ListViewColumnHeaderImageUtils.ShowWindowsArrowDown(this._lvwFields, header.Index, ListViewColumnHeaderImageUtils.HorizontalImageAlignment.Right);
							continue;
					}
				}

				ListViewColumnHeaderImageUtils.HideWindowsArrow(this._lvwFields, header.Index);
			}
		}

		void OnItemCheck(object sender, ItemCheckedEventArgs e)
		{
			UpdateFieldsCount();
		}

		void OnColumnClick(object sender, ColumnClickEventArgs e)
		{
			OnColumnClickCheck(e.Column);
		}

		void OnSelectAllClick(object sender, EventArgs e)
		{
			// Also returns when the list is empty, since 0 equals 0.
			if (this._lvwFields.Items.Count == this._lvwFields.CheckedItems.Count)
				return;

			// We do not want to receive notifications while changing multiple items.
			using (new ItemListenerSuppressor(this))
				DoToEach(this._lvwFields.Items.OfType<ListViewItem>(), i => i.Checked = true);
		}

		void OnSelectNoneClick(object sender, EventArgs e)
		{
			if (this._lvwFields.CheckedItems.Count == 0)
				return;

			// We do not want to receive notifications while changing multiple items.
			using (new ItemListenerSuppressor(this))
				DoToEach(this._lvwFields.Items.OfType<ListViewItem>(), i => i.Checked = false);
		}

		void OnInverteSelectionClick(object sender, EventArgs e)
		{
			if (this._lvwFields.Items.Count == 0)
				return;

			// We do not want to receive notifications while changing multiple items.
			using (new ItemListenerSuppressor(this))
				DoToEach(this._lvwFields.Items.OfType<ListViewItem>(), i => i.Checked = !i.Checked);
		}

		[DebuggerDisplay("Name = {Name}, Type = {Type}")]
		class ListViewItemInfo
		{
			readonly IField _field;
			readonly IFieldInfo _fieldInfo;

			int _nOrder;

			/// <summary>
			/// A field is required; Index starts at -1 until a caller sets it.
			/// </summary>
			public ListViewItemInfo(IField field)
			{
				if (field == null)
					throw new ArgumentNullException("field");
				this._field = field;
				Index = -1;
			}

			public ListViewItemInfo(IField field, IFieldInfo fieldInfo)
				: this(field)
			{
				this._fieldInfo = fieldInfo;
			}

			public IField Field
			{
				get { return this._field; }
			}

			public IFieldInfo FieldInfo
			{
				get { return this._fieldInfo; }
			}

			public string FieldName
			{
				get { return this._field.Name; }
			}

			public esriFieldType FieldType
			{
				get { return this._field.Type; }
			}

			public bool FieldEditable
			{
				get { return this._field.Editable; }
			}

			public bool FieldRequired
			{
				get { return this._field.Required; }
			}

			public string FieldAlias
			{
				// An alias from the field info takes precedence over the field's own alias.
				get { return this._fieldInfo == null ? this._field.AliasName : this._fieldInfo.Alias; }
			}

			public bool FieldLocked
			{
				get { return false; }
			}

			public bool FieldHidden
			{
				get { return false; }
			}

			public bool FieldVisible
			{
				// Fields without field info count as visible.
				get { return this._fieldInfo == null ? true : this._fieldInfo.Visible; }
			}

			public int Index
			{
				get { return this._nOrder; }
				set { this._nOrder = value; }
			}
		}

		/// <summary>
		/// Must be used in a using block: until Dispose runs, ItemChecked is not handled and list
		/// painting stays suspended. Removing a freshly created delegate still detaches the handler
		/// because delegates to the same method and target compare equal.
		/// </summary>
		class ItemListenerSuppressor : IDisposable
		{
			FieldsSelectorControl _control;

			public ItemListenerSuppressor(FieldsSelectorControl control)
			{
				this._control = control;
				this._control._lvwFields.ItemChecked -= new ItemCheckedEventHandler(this._control.OnItemCheck);
				this._control._lvwFields.BeginUpdate();
			}

			public void Dispose()
			{
				this._control._lvwFields.EndUpdate();
				this._control._lvwFields.ItemChecked += new ItemCheckedEventHandler(this._control.OnItemCheck);

				this._control.UpdateFieldsCount();
			}
		}

		class ListViewItemComparer : System.Collections.IComparer, IComparer<ListViewItem>
		{
			int _nColumnIndex;
			SortOrder _sortOrder;

			public ListViewItemComparer()
			{
				// The initial -1 column is never used to index subitems, because SortOrder None
				// takes the Index path in Compare.
				this.ColumnIndex = -1;
				this.SortOrder = SortOrder.None;
			}

			public int ColumnIndex
			{
				get { return this._nColumnIndex; }
				set { this._nColumnIndex = value; }
			}

			public SortOrder SortOrder
			{
				get { return this._sortOrder; }
				set { this._sortOrder = value; }
			}

			int System.Collections.IComparer.Compare(object x, object y)
			{
				return this.Compare(x as ListViewItem, y as ListViewItem);
			}

			public int Compare(ListViewItem x, ListViewItem y)
			{
				// Null items sort before non-null ones, and so do items without a ListViewItemInfo
				// tag in the None order.
				if (x == null && y == null)
					return 0;
				if (x == null)
					return -1;
				if (y == null)
					return 1;

				// We use the field under no sorting and the subitems for all other cases
				if (this._sortOrder == SortOrder.None)
				{
					var info1 = x.Tag as ListViewItemInfo;
					var info2 = y.Tag as ListViewItemInfo;

					if (info1 == null && info2 == null)
						return 0;
					if (info1 == null)
						return -1;
					if (info2 == null)
						return 1;

					return info1.Index.CompareTo(info2.Index);
				}

				// Current-culture text order of the clicked column; for example "Area" before
				// "Name" gives a negative result, which descending order negates so that "Name"
				// comes first.
				int nResult = StringComparer.CurrentCulture.Compare(x.SubItems[this._nColumnIndex].Text, y.SubItems[this._nColumnIndex].Text);

				return this._sortOrder == SortOrder.Ascending ? nResult : -nResult;
			}
		}
	}
}
