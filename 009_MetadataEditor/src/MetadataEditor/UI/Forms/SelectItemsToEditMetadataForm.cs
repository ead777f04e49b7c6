using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using ObriNo.UI.Controls;
using MetadataEditor.UI.Properties;
using Resources = MetadataEditor.UI.Properties.Resources;
using ResourceLoading;
using SoldeVik.Common.UI;
using StringComparer = System.StringComparer;

namespace MetadataEditor.UI.Forms
{
	/// <summary>
	/// 메타데이터를 변경할 항목 선택 창 입니다.
	/// </summary>
	public class SelectItemsToEditMetadataForm : CommandDialogBase
	{
		/// <summary>
		/// <see cref="SelectItemsToEditMetadataForm"/>의 이름을 나타냅니다.
		/// </summary>
		public const string _NAME = "SelectItemsToEditMetadataForm";

		/// <summary>
		/// Placeholder shown in the template combo for "no template"; TemplateMetadataItem maps it
		/// to null, so callers never receive it.
		/// </summary>
		private readonly ItemInfo _dummyItem;
		/// <summary>
		/// Last template the user picked. It is kept while that item is unchecked so re-checking
		/// the item restores the choice.
		/// </summary>
		private object _selectedTemplateItem;
		/// <summary>
		/// Set while code changes the combo selection so SelectedIndexChanged does not overwrite
		/// _selectedTemplateItem with a choice the user never made.
		/// </summary>
		private bool _programChangedSelectedItem;
		private ItemInfoCollection _items;

		private IContainer components = null;
		private ListView _itemsListView;
		private ComboBox _templateItemComboBox;
		private GroupBox _templateGroupBox;
		private GroupBox _itemsGroupBox;
		private ColumnHeader _nameColumnHeader;
		private ColumnHeader _typeColumnHeader;

		/// <summary>
		/// <see cref="SelectItemsToEditMetadataForm"/> 클래스의 새 인스턴스를 초기화합니다.
		/// </summary>
		public SelectItemsToEditMetadataForm()
		{
			InitializeComponent();
			// ItemInfo rejects null, and a fresh object gives the placeholder its own identity.
			// ItemInfo does not override Equals, so comparisons are by reference and never match a
			// real item.
			ItemInfo item = new ItemInfo( new object() );
			item.Name = Resources.ResourceText008;
			_dummyItem = item;
			// Must run after InitializeComponent and after _dummyItem is assigned, because the
			// collection constructor inserts _dummyItem into the combo.
			Items = new ItemInfoCollection( this );
			// A failure here is ignored; the list still works, only with flicker.
			try{ StyleHelper.DisableFlicker( _itemsListView ); }catch( Exception ){}
			// SortOrder starts as None, so Compare returns 0 and rows keep insertion order until a
			// column header is clicked.
			_itemsListView.ListViewItemSorter = new ListViewItemComparer();
		}

		/// <summary>
		/// 현재 개체에서 사용할 도움말 항목의 식별자를 가져옵니다.
		/// </summary>
		/// <returns>
		///     도움말 항목의 식별자
		/// </returns>
		public override int HelpId
		{
			get { return 0x4107; }
		}

		/// <summary>
		/// 목록을 가져옵니다.
		/// </summary>
		/// <value>
		/// <see cref="ItemInfo"/>의 컬렉션.
		/// </value>
		public ItemInfoCollection Items
		{
			get { return _items; }
			private set { _items = value; }
		}

		/// <summary>
		/// 사용자가 선택한 <see cref="ItemInfo"/>를 가져옵니다.
		/// </summary>
		/// <value>
		/// <see cref="ItemInfo"/> 개체. 선택하지 않은 경우 <strong>null</strong>.
		/// </value>
		public ItemInfo TemplateMetadataItem
		{
			get
			{
				ItemInfo item = _templateItemComboBox.SelectedItem as ItemInfo;
				if( item == null )
				{
					return null;
				}
				if( Equals( item, _dummyItem ) )
				{
					return null;
				}
				return item;
			}
		}

		/// <summary>
		/// 사용자가 선택한 목록을 가져옵니다.
		/// </summary>
		/// <value>
		/// <see cref="ItemInfo"/>의 멀티 셋.
		/// </value>
		public IList<ItemInfo> SelectedItems
		{
			// Reads checked state, not row selection, so Ctrl+A highlighting does not change the
			// result.
			get { return _itemsListView.CheckedItems.Cast<ListViewItem>().Select(GetItemInfoFrom).ToList(); }
		}

		/// <summary>
		/// 리스트 뷰의 너비에 맞춰 열의 너비를 조정합니다.
		/// </summary>
		private void resizeColumns()
		{
			// Splits the client width 70/30. For example, 400 px gives 280 and 120; truncation can
			// leave a pixel unused.
			_nameColumnHeader.Width = (int)( _itemsListView.ClientSize.Width * 0.7 );
			_typeColumnHeader.Width = (int)( _itemsListView.ClientSize.Width * 0.3 );
		}

		/// <summary>
		/// 창의 크기가 변경될 때 열의 너비를 조정합니다.
		/// </summary>
		/// <param name="e">이벤트 데이터.</param>
		protected override void OnResize( EventArgs e )
		{
			// OnResize can run before InitializeComponent has created the list view, so the null
			// check is needed.
			if( _itemsListView != null )
			{
				resizeColumns();
			}
			base.OnResize( e );
		}

		/// <summary>
		/// 창이 처음 표시될 때 열의 너비를 조정합니다.
		/// </summary>
		/// <param name="e">이벤트 데이터.</param>
		protected override void OnShown( EventArgs e )
		{
			base.OnShown( e );
			resizeColumns();
		}

		private void itemsListView_ColumnClick( object sender, ColumnClickEventArgs e )
		{
			ListViewItemComparer sorter = _itemsListView.ListViewItemSorter as ListViewItemComparer;
			if( sorter == null )
			{
				return;
			}
			// Clicking the current sort column toggles the order; from None it becomes Ascending.
			// A different column always starts Ascending.
			if( e.Column == sorter.SortColumn )
			{
				sorter.SortOrder = ( sorter.SortOrder == SortOrder.Ascending )
					? SortOrder.Descending : SortOrder.Ascending;
			}
			else
			{
				sorter.SortColumn = e.Column;
				sorter.SortOrder = SortOrder.Ascending;
			}
			_itemsListView.Sort();
		}

		private void itemsListView_ItemChecked( object sender, ItemCheckedEventArgs e )
		{
			int i = _templateItemComboBox.Items.IndexOf( e.Item.Tag );
			if( e.Item.Checked )
			{
				// The check prevents a second combo entry when the same row raises ItemChecked
				// again.
				if( i < 0 )
				{
					// The combo is Sorted, so Add places the item by its Name (ItemInfo.ToString).
					_templateItemComboBox.Items.Add( e.Item.Tag );
					// This restores the user's earlier template choice when that item is checked
					// again.
					if( Equals( e.Item.Tag, _selectedTemplateItem ) )
					{
						try
						{
							_programChangedSelectedItem = true;
							_templateItemComboBox.SelectedItem = _selectedTemplateItem;
						}
						finally
						{
							_programChangedSelectedItem = false;
						}
					}
				}
				return;
			}
			if( i >= 0 )
			{
				// If the unchecked item is the current template, the selection moves to the
				// placeholder before removal. The flag keeps _selectedTemplateItem so a later
				// re-check can restore it.
				if( Equals( e.Item.Tag, _templateItemComboBox.SelectedItem ) )
				{
					try
					{
						_programChangedSelectedItem = true;
						_templateItemComboBox.SelectedItem = _dummyItem;
					}
					finally
					{
						_programChangedSelectedItem = false;
					}
				}
				_templateItemComboBox.Items.RemoveAt( i );
			}
		}

		private void templateItemComboBox_SelectedIndexChanged( object sender, EventArgs e )
		{
			if( !_programChangedSelectedItem )
			{
				// Only user-driven changes are recorded.
				_selectedTemplateItem = _templateItemComboBox.SelectedItem;
			}
		}

		/// <summary>
		/// 사용자가 대화 상자의 확인 버튼을 클릭할 때 발생합니다.
		/// </summary>
		/// <param name="args">확인 동작의 취소 여부를 지정하는 이벤트 데이터.</param>
		/// <remarks>
		/// 선택한 항목이 없으면 메시지를 표시하고 확인 동작을 취소합니다.
		/// 확인 동작을 취소하려면 매개변수의 <see cref="CancelEventArgs.Cancel"/>을 <strong>true</strong>로 설정하면 됩니다.
		/// </remarks>
		public override void OkClick( CancelEventArgs args )
		{
			// With nothing checked, the dialog shows a warning and Cancel keeps it open.
			if( _itemsListView.CheckedItems.Count == 0 )
			{
				MessageBox.Show( this, Resources.ResourceText001, Resources.ResourceText362, MessageBoxButtons.OK, MessageBoxIcon.Hand );
				args.Cancel = true;
			}
		}

		/// <summary>
		/// 키 처리를 처리합니다. Ctrl+A를 누르면 모든 항목을 선택합니다.
		/// </summary>
		/// <param name="sender">이벤트를 발생시킨 개체.</param>
		/// <param name="e">키 이벤트 데이터.</param>
		private void OnListViewKeyDown( object sender, KeyEventArgs e )
		{
			// Ctrl+A selects rows but does not check them.
			if( e.Control && ( e.KeyCode == Keys.A ) )
			{
				_itemsListView.BeginUpdate();
				foreach( ListViewItem item in _itemsListView.Items )
				{
					item.Selected = true;
				}
				_itemsListView.EndUpdate();
				// Marking the key handled stops the list view from processing Ctrl+A further.
				e.Handled = true;
			}
		}

		/// <summary>
		/// 리스트 뷰 항목이 나타내는 <see cref="ItemInfo"/>를 가져옵니다.
		/// </summary>
		/// <param name="item">리스트 뷰 항목.</param>
		/// <returns>항목의 <see cref="ItemInfo"/>.</returns>
		private static ItemInfo GetItemInfoFrom( ListViewItem item )
		{
			// Every row built by createListViewItemFrom carries its ItemInfo in Tag.
			return (ItemInfo)item.Tag;
		}

		/// <summary>
		/// 사용 중인 모든 리소스를 정리합니다.
		/// </summary>
		/// <param name="disposing">관리되는 리소스를 삭제해야 하면 true이고, 그렇지 않으면 false입니다.</param>
		protected override void Dispose( bool disposing )
		{
			if( disposing && ( components != null ) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager( typeof( SelectItemsToEditMetadataForm ) );
			_itemsListView = new ListView();
			_nameColumnHeader = new ColumnHeader();
			_typeColumnHeader = new ColumnHeader();
			_templateItemComboBox = new ComboBox();
			_templateGroupBox = new GroupBox();
			_itemsGroupBox = new GroupBox();
			_templateGroupBox.SuspendLayout();
			_itemsGroupBox.SuspendLayout();
			SuspendLayout();
			// 
			// _helpProvider
			// 
			resources.ApplyResources( _helpProvider, ResourceLoader.LookupString( 38576 ) );
			// 
			// _helpButton
			// 
			resources.ApplyResources( _helpButton, ResourceLoader.LookupString( 38606 ) );
			_helpProvider.SetHelpKeyword( _helpButton, resources.GetString( ResourceLoader.LookupString( 38618 ) ) );
			_helpProvider.SetHelpNavigator( _helpButton, (HelpNavigator)resources.GetObject( ResourceLoader.LookupString( 38626 ) ) );
			_helpProvider.SetHelpString( _helpButton, resources.GetString( ResourceLoader.LookupString( 38156 ) ) );
			_helpButton.ImageKey = Resources.ResourceText175;
			// 
			// _okButton
			// 
			resources.ApplyResources( _okButton, ResourceLoader.LookupString( 38483 ) );
			_helpProvider.SetHelpKeyword( _okButton, resources.GetString( ResourceLoader.LookupString( 38163 ) ) );
			_helpProvider.SetHelpNavigator( _okButton, (HelpNavigator)resources.GetObject( ResourceLoader.LookupString( 38201 ) ) );
			_helpProvider.SetHelpString( _okButton, resources.GetString( ResourceLoader.LookupString( 38209 ) ) );
			_okButton.ImageKey = Resources.ResourceText175;
			// 
			// _cancelButton
			// 
			resources.ApplyResources( _cancelButton, ResourceLoader.LookupString( 38230 ) );
			_cancelButton.CausesValidation = false;
			_helpProvider.SetHelpKeyword( _cancelButton, resources.GetString( ResourceLoader.LookupString( 38244 ) ) );
			_helpProvider.SetHelpNavigator( _cancelButton, (HelpNavigator)resources.GetObject( ResourceLoader.LookupString( 38286 ) ) );
			_helpProvider.SetHelpString( _cancelButton, resources.GetString( ResourceLoader.LookupString( 38314 ) ) );
			_cancelButton.ImageKey = Resources.ResourceText175;
			// 
			// _itemsListView
			// 
			resources.ApplyResources( _itemsListView, ResourceLoader.LookupString( 38323 ) );
			_itemsListView.CheckBoxes = true;
			_itemsListView.Columns.AddRange( new ColumnHeader[] { _nameColumnHeader, _typeColumnHeader } );
			_itemsListView.FullRowSelect = true;
			_helpProvider.SetHelpKeyword( _itemsListView, resources.GetString( ResourceLoader.LookupString( 38337 ) ) );
			_helpProvider.SetHelpNavigator( _itemsListView, (HelpNavigator)resources.GetObject( ResourceLoader.LookupString( 38379 ) ) );
			_helpProvider.SetHelpString( _itemsListView, resources.GetString( ResourceLoader.LookupString( 38391 ) ) );
			_itemsListView.Name = ResourceLoader.LookupString( 38323 );
			_itemsListView.UseCompatibleStateImageBehavior = false;
			_itemsListView.View = View.Details;
			_itemsListView.ColumnClick += new ColumnClickEventHandler( itemsListView_ColumnClick );
			_itemsListView.ItemChecked += new ItemCheckedEventHandler( itemsListView_ItemChecked );
			_itemsListView.KeyDown += new KeyEventHandler( OnListViewKeyDown );
			// 
			// _nameColumnHeader
			// 
			resources.ApplyResources( _nameColumnHeader, ResourceLoader.LookupString( 37904 ) );
			// 
			// _typeColumnHeader
			// 
			resources.ApplyResources( _typeColumnHeader, ResourceLoader.LookupString( 37926 ) );
			// 
			// _templateItemComboBox
			// 
			resources.ApplyResources( _templateItemComboBox, ResourceLoader.LookupString( 37964 ) );
			_templateItemComboBox.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
			_templateItemComboBox.AutoCompleteSource = AutoCompleteSource.ListItems;
			_templateItemComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			_templateItemComboBox.FormattingEnabled = true;
			_helpProvider.SetHelpKeyword( _templateItemComboBox, resources.GetString( ResourceLoader.LookupString( 37973 ) ) );
			_helpProvider.SetHelpNavigator( _templateItemComboBox, (HelpNavigator)resources.GetObject( ResourceLoader.LookupString( 38026 ) ) );
			_helpProvider.SetHelpString( _templateItemComboBox, resources.GetString( ResourceLoader.LookupString( 38049 ) ) );
			_templateItemComboBox.Name = ResourceLoader.LookupString( 37964 );
			_templateItemComboBox.Sorted = true;
			_templateItemComboBox.SelectedIndexChanged += new EventHandler( templateItemComboBox_SelectedIndexChanged );
			// 
			// _templateGroupBox
			// 
			resources.ApplyResources( _templateGroupBox, ResourceLoader.LookupString( 38085 ) );
			_templateGroupBox.Controls.Add( _templateItemComboBox );
			_helpProvider.SetHelpKeyword( _templateGroupBox, resources.GetString( ResourceLoader.LookupString( 38111 ) ) );
			_helpProvider.SetHelpNavigator( _templateGroupBox, (HelpNavigator)resources.GetObject( ResourceLoader.LookupString( 38117 ) ) );
			_helpProvider.SetHelpString( _templateGroupBox, resources.GetString( ResourceLoader.LookupString( 37645 ) ) );
			_templateGroupBox.Name = ResourceLoader.LookupString( 38085 );
			_templateGroupBox.TabStop = false;
			// 
			// _itemsGroupBox
			// 
			resources.ApplyResources( _itemsGroupBox, ResourceLoader.LookupString( 37650 ) );
			_itemsGroupBox.Controls.Add( _itemsListView );
			_helpProvider.SetHelpKeyword( _itemsGroupBox, resources.GetString( ResourceLoader.LookupString( 37676 ) ) );
			_helpProvider.SetHelpNavigator( _itemsGroupBox, (HelpNavigator)resources.GetObject( ResourceLoader.LookupString( 37682 ) ) );
			_helpProvider.SetHelpString( _itemsGroupBox, resources.GetString( ResourceLoader.LookupString( 37722 ) ) );
			_itemsGroupBox.Name = ResourceLoader.LookupString( 37650 );
			_itemsGroupBox.TabStop = false;
			// 
			// SelectItemsToEditMetadataForm
			// 
			AcceptButton = _okButton;
			resources.ApplyResources( this, ResourceLoader.LookupString( 38570 ) );
			AutoScaleMode = AutoScaleMode.Inherit;
			CancelButton = _cancelButton;
			Controls.Add( _itemsGroupBox );
			Controls.Add( _templateGroupBox );
			HelpButton = false;
			_helpProvider.SetHelpKeyword( this, resources.GetString( ResourceLoader.LookupString( 37743 ) ) );
			_helpProvider.SetHelpNavigator( this, (HelpNavigator)resources.GetObject( ResourceLoader.LookupString( 37745 ) ) );
			_helpProvider.SetHelpString( this, resources.GetString( ResourceLoader.LookupString( 37765 ) ) );
			KeyPreview = true;
			Name = ResourceLoader.LookupString( 37782 );
			ShowInTaskbar = false;
			Controls.SetChildIndex( _templateGroupBox, 0 );
			Controls.SetChildIndex( _itemsGroupBox, 0 );
			Controls.SetChildIndex( _cancelButton, 0 );
			Controls.SetChildIndex( _okButton, 0 );
			Controls.SetChildIndex( _helpButton, 0 );
			_templateGroupBox.ResumeLayout( false );
			_itemsGroupBox.ResumeLayout( false );
			ResumeLayout( false );
		}

		/// <summary>
		/// <see cref="ListView" /> 컨트롤의 <see cref="ListView.ListViewItemSorter" />에
		/// 사용하기 위한 용도로 제공하는 <see cref="IComparer" /> 구현 클래스입니다.
		/// </summary>
		private class ListViewItemComparer : IComparer
		{
			/// <summary>
			/// Compares the displayed text using the current culture, ignoring case.
			/// </summary>
			private readonly StringComparer _comparer = StringComparer.CurrentCultureIgnoreCase;

			/// <summary>
			/// 정렬 열을 가져오거나 설정합니다.
			/// </summary>
			/// <value>
			/// 정렬 열의 인덱스.
			/// </value>
			public int SortColumn { set; get; }

			/// <summary>
			/// 정렬 순서를 가져오거나 설정합니다.
			/// </summary>
			/// <value>
			/// 정렬 순서.
			/// </value>
			/// <remarks>
			/// 제공하는 값은 <see cref="SortOrder.Ascending" /> 과 <see cref="SortOrder.Descending" /> 뿐이며,
			/// 다른 값으로 정렬할 수 없습니다. 그리고 <see cref="SortOrder.None" />은 의미없습니다.
			/// </remarks>
			public SortOrder SortOrder { set; get; }

			/// <summary>
			/// <paramref name="x"/>와 <paramref name="y"/>가 지닌 문자열의 값을 비교합니다.
			/// </summary>
			/// <param name="x">비교할 첫 번째 개체.</param>
			/// <param name="y">비교할 두 번째 개체.</param>
			/// <returns>
			/// 비교 결과. 정렬 순서가 지정되지 않았으면 0.
			/// </returns>
			/// <remarks>
			/// <see cref="IComparer.Compare" />를 참조하십시오.
			/// </remarks>
			public int Compare( object x, object y )
			{
				ListViewItem item1 = (ListViewItem)x;
				ListViewItem item2 = (ListViewItem)y;
				// SubItems[0] is the Name text and SubItems[1] is the Type sub-item, so SortColumn
				// must match the column index.
				int value = _comparer.Compare( item1.SubItems[SortColumn].Text, item2.SubItems[SortColumn].Text );
				if( SortOrder == SortOrder.Ascending )
				{
					return value;
				}
				if( SortOrder == SortOrder.Descending )
				{
					return -value;
				}
				// SortOrder.None treats all rows as equal.
				return 0;
			}
		}

		/// <summary>
		/// 메타데이터를 변경할 항목 선택 창의 내부 목록 역할인 <see cref="ItemInfo"/>의 컬렉션 클래스, 입니다.
		/// </summary>
		[DebuggerDisplay( "Count = {Count}" )]
		public class ItemInfoCollection : CollectionBase
		{
			#region 필드
			/// <summary>
			/// <see cref="ItemInfoCollection"/>이(가) 종속된 폼 입니다.
			/// </summary>
			private SelectItemsToEditMetadataForm _refForm;
			#endregion


			#region 생성자
			/// <summary>
			/// <see cref="ItemInfoCollection"/> 클래스의 새 인스턴스를 초기화합니다.
			/// </summary>
			/// <param name="refForm">이 컬렉션이 종속된 폼.</param>
			/// <remarks>
			/// 일반 사용자가 생성자를 통해 이 클래스를 초기화할 수 없도록 비공개입니다.
			/// </remarks>
			internal ItemInfoCollection( SelectItemsToEditMetadataForm refForm )
			{
				_refForm = refForm;
				// Requires the form's combo and _dummyItem to exist already.
				insertDummyItemToComboBox();
			}
			#endregion


			#region 프로퍼티
			/// <summary>
			/// 특정 인덱스에 위치한 <see cref="ItemInfo"/>를 가져오거나 설정합니다.
			/// </summary>
			/// <value>
			/// <see cref="ItemInfo"/>.
			/// </value>
			/// <exception cref="ArgumentNullException">
			/// <paramref name="value"/>이(가) <strong>null</strong> 입니다.
			/// </exception>
			public ItemInfo this[ int index ]
			{
				get { return (ItemInfo)List[index]; }
				set
				{
					if( value == null )
					{
						throw new ArgumentNullException( "value" );
					}
					List[index] = value;
				}
			}
			#endregion


			#region methods
			#region 최상위
			/// <summary>
			/// 컬렉션 끝에 개체를 추가합니다.
			/// </summary>
			/// <param name="item">개체를 추가할 사전.</param>
			/// <returns>새 요소가 추가된 인덱스를 반환합니다.</returns>
			public int Add( ItemInfo item )
			{
				return List.Add( item );
			}

			/// <summary>
			/// 지정된 컬렉션의 요소를 이 컬렉션의 끝에 추가합니다.
			/// <strong>null</strong>인 요소는 건너뜁니다.
			/// </summary>
			/// <param name="items">이 목록 끝에 추가할 개체.</param>
			/// <exception cref="ArgumentNullException">
			/// <paramref name="items"/>가 <strong>null</strong>입니다.
			/// </exception>
			public void AddRange( IEnumerable<ItemInfo> items )
			{
				if( items == null )
				{
					throw new ArgumentNullException( "items" );
				}
				// Inserts go to InnerList directly with the hooks called by hand, so the whole
				// batch redraws once. Null entries are skipped silently.
				beginUpdateListView();
				foreach( ItemInfo item in items )
				{
					if( item == null )
					{
						continue;
					}
					// Each item is appended at the current end.
					int index = InnerList.Count;
					OnInsert( index, item );
					InnerList.Insert( index, item );
					OnInsertComplete( index, item );
				}
				endUpdateListView();
			}

			/// <summary>
			/// 컬렉션에서 모든 요소를 제거합니다.
			/// </summary>
			public void Clear()
			{
				List.Clear();
			}

			/// <summary>
			/// 컬렉션에 요소가 있는지 확인합니다.
			/// </summary>
			/// <param name="item">컬렉션 내에서 찾을 개체</param>
			/// <returns>지정한 값이 목록에 있으면 true, 없으면 false.</returns>
			public bool Contains( ItemInfo item )
			{
				return List.Contains( item );
			}

			/// <summary>
			/// 이 클래스의 요소 중 항목과 같은 첫 번째 항목의 인덱스를 반환합니다.
			/// </summary>
			/// <param name="item">클래스 내에서 찾을 개체</param>
			/// <returns>항목의 인덱스(항목을 찾지 못한 경우에는 -1).</returns>
			public int IndexOf( ItemInfo item )
			{
				return List.IndexOf( item );
			}

			/// <summary>
			/// 지정한 인덱스에 항목을 삽입합니다.
			/// </summary>
			/// <param name="index">항목을 삽입할 위치.</param>
			/// <param name="item">삽입할 항목.</param>
			public void Insert( int index, ItemInfo item )
			{
				List.Insert( index, item );
			}

			/// <summary>
			/// 이 컬렉션의 항목을 제거합니다.
			/// </summary>
			/// <param name="item">이 클래스에서 제거할 항목.</param>
			public void Remove( ItemInfo item )
			{
				List.Remove( item );
			}
			#endregion


			#region 이벤트 처리 오버라이드
			/// <summary>
			/// <see cref="CollectionBase" />가 <see cref="Clear" />에 의해 목록 지우기 작업을 완료한 후에 수행됩니다.
			/// </summary>
			protected override void OnClearComplete()
			{
				beginUpdateListView();
				// The list view and the combo are cleared separately. The placeholder is re-added
				// afterwards so "no template" is always available.
				ListView.ListViewItemCollection items = _refForm._itemsListView.Items;
				items.Clear();
				endUpdateListView();
				beginUpdateCombo();
				_refForm._templateItemComboBox.Items.Clear();
				insertDummyItemToComboBox();
				endUpdateCombo();
			}

			/// <summary>
			/// 컬렉션 안에 항목이 추가된 후 수행합니다.
			/// </summary>
			/// <param name="index">
			/// 요소를 추가할 인덱스 번호.
			/// </param>
			/// <param name="value">
			/// 추가할 값.
			/// </param>
			/// <remarks>
			/// 항목이 리스트 뷰에 추가될 때 정렬은 하지 않습니다.
			/// 따라서 수동 정렬이나 항목 추가 작업 이후에 일괄적으로 정리를 해야 합니다.
			/// </remarks>
			protected override void OnInsertComplete( int index, object value )
			{
				// The row is added to the list view first, then the item is added to the combo.
				ListViewItem item = createListViewItemFrom( (ItemInfo)value );
				onAddedListViewItem( index, item );
				// A sorted combo places items by name, so the collection index applies only when
				// the combo is unsorted.
				if( _refForm._templateItemComboBox.Sorted )
				{
					_refForm._templateItemComboBox.Items.Add( value );
				}
				else
				{
					_refForm._templateItemComboBox.Items.Insert( index, value );
				}
				if( _refForm._templateItemComboBox.Items.Count > 0 )
				{
					// If nothing is selected yet, the first combo entry becomes the selection.
					if( _refForm._templateItemComboBox.SelectedIndex < 0 )
					{
						_refForm._templateItemComboBox.SelectedIndex = 0;
					}
				}
			}

			/// <summary>
			/// 컬렉션으로부터 항목이 제거된 후 수행합니다.
			/// </summary>
			/// <param name="index">
			/// 현재 요소를 제거한 인덱스 번호.
			/// </param>
			/// <param name="value">
			/// 제거된 개체.
			/// </param>
			protected override void OnRemoveComplete( int index, object value )
			{
				// The placeholder has no list view row, so there is nothing to remove for it.
				if( Equals( value, _refForm._dummyItem ) )
				{
					return;
				}
				ItemInfo templateItem = (ItemInfo)value;
				beginUpdateListView();
				// The matching rows are copied to a list first, so removing them does not change
				// the collection being enumerated.
				foreach( ListViewItem item in findListViewItemsRelatedTo( templateItem ) )
				{
					item.Remove();
				}
				endUpdateListView();
				beginUpdateCombo();
				for( int i = 0; i < _refForm._templateItemComboBox.Items.Count; i++ )
				{
					if( Equals( _refForm._templateItemComboBox.Items[i], value ) )
					{
						_refForm._templateItemComboBox.Items.RemoveAt( i );
						// Step back so the entry shifted into slot i is also checked; every equal
						// entry is removed.
						i--;
					}
				}
				endUpdateCombo();
			}

			/// <summary>
			/// 컬렉션의 요소가 변경된 후 수행합니다.
			/// </summary>
			/// <param name="index">
			/// 요소를 변경한 인덱스 번호.
			/// </param>
			/// <param name="oldValue">
			/// 이전 요소의 값.
			/// </param>
			/// <param name="newValue">
			/// 새 요소의 값.
			/// </param>
			protected override void OnSetComplete( int index, object oldValue, object newValue )
			{
				// A replacement is handled as removing the old value and then inserting the new
				// one at the same index.
				OnRemoveComplete( index, oldValue );
				OnInsertComplete( index, newValue );
			}

			/// <summary>
			/// 컬렉션 요소를 삽입, 변경하거나 제거하기 전에 수행합니다.
			/// 입력된 값의 형식이 올바르지 않을 경우 <see cref="ArgumentException"/> 예외를 발생시킵니다.
			/// </summary>
			/// <param name="value">
			/// 대상 요소.
			/// </param>
			protected override void OnValidate( object value )
			{
				// Allows only ItemInfo values; base.OnValidate already rejects null.
				base.OnValidate( value );
				if( value is ItemInfo )
				{
					return;
				}
				throw new ArgumentException(
					String.Format( ResourceLoader.LookupString( 37824 ), typeof( ItemInfo ).FullName ), "value" );
			}
			#endregion


			#region 사용자
			/// <summary>
			/// 리스트 항목 구축 작업 시작을 알림으로써 깜빡거림을 방지합니다.
			/// </summary>
			private void beginUpdateListView()
			{
				_refForm._itemsListView.BeginUpdate();
			}

			/// <summary>
			/// 리스트 항목 구축 작업 종료를 알립니다.
			/// </summary>
			private void endUpdateListView()
			{
				_refForm._itemsListView.EndUpdate();
			}

			/// <summary>
			/// 콤보 항목 구축 작업 시작을 알림으로써 깜빡거려짐을 방지합니다.
			/// </summary>
			private void beginUpdateCombo()
			{
				_refForm._templateItemComboBox.BeginUpdate();
			}

			/// <summary>
			/// 콤보 항목 구축 작업 종료를 알립니다.
			/// </summary>
			private void endUpdateCombo()
			{
				_refForm._templateItemComboBox.EndUpdate();
			}

			/// <summary>
			/// 리스트 뷰에 항목을 추가하고, 항목의 형식이 있으면 해당 형식의 그룹에 넣습니다.
			/// </summary>
			/// <param name="index">
			/// 요소를 추가할 인덱스 번호.
			/// </param>
			/// <param name="item">
			/// 리스트 뷰에 추가할 항목.
			/// </param>
			private void onAddedListViewItem( int index, ListViewItem item )
			{
				ItemInfo templateItem = (ItemInfo)item.Tag;
				if( !String.IsNullOrEmpty( templateItem.Type ) )
				{
					// Rows are grouped per distinct Type, looked up by group name. Rows with an
					// empty Type stay ungrouped.
					ListViewGroup group = _refForm._itemsListView.Groups[templateItem.Type];
					if( group == null )
					{
						group = new ListViewGroup();
						group.Name = templateItem.Type;
						group.Header = templateItem.Type;
						group.HeaderAlignment = HorizontalAlignment.Left;
						_refForm._itemsListView.Groups.Add( group );
					}
					group.Items.Add( item );
				}
				// Sorting is never set here, so it stays None and rows keep collection order.
				// Column sorting goes through ListViewItemSorter instead.
				if( _refForm._itemsListView.Sorting == SortOrder.None )
				{
					_refForm._itemsListView.Items.Insert( index, item );
				}
				else
				{
					_refForm._itemsListView.Items.Add( item );
				}
			}

			/// <summary>
			/// <see cref="SelectItemsToEditMetadataForm"/>의 추가/전환 콤보에 표시될 목록의
			/// 기본 인덱스는 <strong>0</strong>이며 이에 대한 초기화를 수행합니다.
			/// </summary>
			private void insertDummyItemToComboBox()
			{
				// Selecting the placeholder makes "no template" the starting choice.
				_refForm._templateItemComboBox.Items.Insert( 0, _refForm._dummyItem );
				_refForm._templateItemComboBox.SelectedItem = _refForm._dummyItem;
			}

			/// <summary>
			/// <see cref="SelectItemsToEditMetadataForm"/>의 리스트 뷰에 추가되고 컴포넌트의 항목과 연관된 리스트 뷰 항목을
			/// 찾아 반환합니다.
			/// </summary>
			/// <param name="templateItem">
			/// 리스트 뷰에 추가된 <see cref="ListViewItem"/> 항목들 중 연관된 항목을 찾기 위해 사용될 컴포넌트 항목.
			/// </param>
			/// <returns>
			/// 동등 비교 결과가 참인 리스트 뷰 항목.
			/// </returns>
			private List<ListViewItem> findListViewItemsRelatedTo( ItemInfo templateItem )
			{
				return (
					from ListViewItem item in _refForm._itemsListView.Items
					where Equals( item.Tag, templateItem )
					select item
				).ToList();
			}
			#endregion


			#region static methods
			/// <summary>
			/// 전달된 <see cref="ItemInfo"/>으로부터 <see cref="ListViewItem"/>을 생성해서 초기화합니다.
			/// </summary>
			/// <param name="item">
			/// 리스트 뷰 항목 컬렉션에 추가될 <see cref="ListViewItem"/>으로 표현할
			/// 컴포넌트 항목.
			/// </param>
			/// <returns>
			/// 전달된 템플릿 항목이 표현된 리스트 뷰 항목.
			/// </returns>
			private static ListViewItem createListViewItemFrom( ItemInfo item )
			{
				ListViewItem listViewItem = new ListViewItem();
				// New rows start unchecked, so OkClick refuses until the user checks at least one
				// row.
				listViewItem.Checked = false;
				listViewItem.Tag = item;
				listViewItem.Text = item.Name;
				// This sub-item fills the Type column and is what the sorter reads at index 1.
				ListViewItem.ListViewSubItem typeItem = new ListViewItem.ListViewSubItem();
				typeItem.Tag = item;
				typeItem.Text = item.Type;
				listViewItem.SubItems.Add( typeItem );
				return listViewItem;
			}
			#endregion
			#endregion
		}
	}
}
