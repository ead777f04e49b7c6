/*
 * Keeps the selection state behind an auto-complete box that is tied to an editable text source.
 * The abstract base stores the editor, a value retriever built from the SelectedText path string,
 * a selected-items list supplied by the owner and a refresh delegate. It turns item changes into
 * WPF SelectionChangedEventArgs on its SelectionChanged event. SingleItemSource holds one item,
 * writes that item's formatted text into the editor and drops the selection when the user types.
 * MultiItemSource appends items to the shared list and empties the editor after each pick.
 * SelectedText and RefreshAction should be set before formatting or reading SelectedItems, because
 * FormatValue and the SelectedItems getter use them directly.
 */
using System;
using System.Collections;
using System.Linq;
using System.Windows.Controls;
using SoldeVik.IxdaVan.UI.View;

namespace IxdaVan
{
    /// <summary>
    /// Base source for an auto-complete box that tracks the user's selection.
    /// </summary>
    internal abstract class AutoCompleteSourceBase:IDisposable
    {
        #region 只读成员变量 -- 宿主者编辑器和属性

        
        private ITextSource _editor;//宿主者编辑器

        
        /// <summary>
        /// Path string stored through SelectedText; each change to it replaces _textValueRetriever.
        /// </summary>
        private string _separators;

        /// <summary>
        /// Created only in the SelectedText setter, so FormatValue works only after SelectedText
        /// has been assigned.
        /// </summary>
        private IValueRetriever _textValueRetriever;

        /// <summary>
        /// Supplied by the owner through SelectedItems; the sources add to, remove from and clear
        /// this list but never create it.
        /// </summary>
        private System.Collections.IList _selectedItems;

        #endregion

        #region 字段成员变量

        /// <summary>
        /// Invoked at the start of every SelectedItems read so the owner can bring the list up to
        /// date; Dispose resets it to null.
        /// </summary>
        private Action _fillAction;//填充内容的行为

        #endregion
		
		#region 构造器

		protected AutoCompleteSourceBase()
        {
        }

		#endregion

		#region 操作器属性

		public abstract object SelectedItem { get; }

		#endregion

		#region 属性-扩展保留
		public string SelectedText
		{
			get => _separators;

			set
			{
				// Only a different string rebuilds the retriever; assigning the same path keeps
				// the existing retriever.
				var oldValue = _separators != value;
				if (oldValue)
				{
                    _separators = value;
					_textValueRetriever = new BindingValueRetriever(SelectedText, null);
				}
			}
		}
		#endregion

		#region 特定实现方法

		public abstract void SelectItem(object item);

        public abstract bool TryRemoveItem(object item);

        public abstract string GetSourceText();

        #endregion

        #region 操作器成员-事件
        public event SelectionChangedEventHandler SelectionChanged;

        #endregion 操作器成员-事件

        #region 操作器属性-集合
        public System.Collections.IList SelectedItems
        {
            get
            {
                // RefreshAction runs before the list is returned, so it must be assigned before
                // any read, including the reads inside SelectItem and TryRemoveItem.
                _fillAction();
                return _selectedItems;
            }
            set { _selectedItems = value; }
        }
		#endregion 操作器属性-集合

		public Action RefreshAction
        {
            get { return _fillAction; }
            set { _fillAction = value; }
        }

        #region 操作器成员-事件
        public event EventHandler TextSourceChanged;
        #endregion 操作器成员-事件

        #region 操作器属性-宿主者编辑器

        /// <summary>
        /// 宿主者编辑器
        /// </summary>
        public ITextSource TextSource
        {
            get => _editor;

            set
            {
                var oldValue = _editor;
                // Reference comparison: assigning the same editor again raises no
                // TextSourceChanged, and in SingleItemSource it keeps the existing handler
                // subscription.
                if (oldValue != value)
                {
                    _editor = value;
                    OnTextSourceChanged(EventArgs.Empty);
                }
            }
        }
        #endregion 操作器属性-宿主者编辑器

        public string FormatValue(object value)
        {
            var valueRetrieverValue = _textValueRetriever.GetValue(value);
            // A null value from the retriever becomes an empty string.
            return valueRetrieverValue == null ? string.Empty : valueRetrieverValue.ToString();
        }

        public virtual string GetDisplayText()
        {
            return string.Empty;
        }

        public void NotifySelectionChanged(object[] removedItems, object[] addedItems)
        {
            // Tagging the args with AutoCompleteBox.SelectionChangedEvent makes them look like the
            // box's own routed selection event.
            OnSelectionChanged(new SelectionChangedEventArgs(AutoCompleteBox.SelectionChangedEvent, removedItems, addedItems));
        }

        #region 实现IDisposable
        public void Dispose()
        {
            // Going through the setter rather than the field raises TextSourceChanged, which lets
            // SingleItemSource unhook its typing handler from the old editor.
            TextSource = null;
            _fillAction = null;
        }
        #endregion 实现IDisposable

        #region 内部方法-触发操作器成员-事件
        protected virtual void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            var hasHandlers = SelectionChanged != null;
            if (!hasHandlers)
            {
                return;
            }
            SelectionChanged(this, e);
        }

        protected virtual void OnTextSourceChanged(EventArgs e)
        {
            var hasHandlers = TextSourceChanged != null;
            if (!hasHandlers)
            {
                return;
            }
            TextSourceChanged(this, e);
        }
        #endregion
    }


    /// <summary>
    /// The single selection manager.
    /// </summary>
    internal sealed class SingleItemSource : AutoCompleteSourceBase, IDisposable
    {
        #region 只读成员变量 -- 宿主者编辑器

        /// <summary>
        /// 宿主者编辑器。只用于成员变量绑定订阅事件。
        /// </summary>
        private ITextSource _containingEditor;
        #endregion 只读成员变量 -- 宿主者编辑器

        #region 字段成员变量
        /// <summary>
        /// 单向选择时 操作器内选中的元素
        /// </summary>
        private object _selectedItem;
        #endregion

        #region 构造器

        public SingleItemSource()
        {
        }

        #endregion 构造器

        #region 操作器属性-单项选择

        /// <inheritdoc />
        public override object SelectedItem => _selectedItem;
        #endregion 操作器属性-单项选择
        #region 重写基类的方法

        /// <inheritdoc />
        public override void SelectItem(object item)
        {
            // Reference check: reselecting the current item, including null when nothing is
            // selected, changes neither the editor nor the list and raises no event.
            if (item == _selectedItem)
            {
                return;
            }
            var afterItem = item;

            if (TextSource != null)
            {
                // The caret is placed after the formatted text with nothing highlighted.
                TextSource.Text = FormatValue(item);
                TextSource.SelectionStart = TextSource.Text.Length;
                TextSource.SelectionLength = 0;
            }

            var beforeItem = _selectedItem;
            _selectedItem = item;
            // Clearing and then re-adding keeps the list at zero or one entry, matching
            // _selectedItem.
            SelectedItems.Clear();
            if (SelectedItem != null)
            {
                SelectedItems.Add(SelectedItem);
            }
            // Example: selecting A while B is selected reports removed [B] and added [A];
            // selecting null while A is selected reports removed [A] and nothing added.
            RaiseSelectionChanged(afterItem, beforeItem);
        }

        /// <inheritdoc />
        public override bool TryRemoveItem(object item)
        {
            var afterItem = item;
            var beforeItem = SelectedItem;
            // Only the current non-null item can be removed; any other argument, or null, returns
            // false with no event. The editor text is left unchanged.
            if (item == SelectedItem && item != null)
            {
                _selectedItem = null;
                if (SelectedItems != null)
                {
                    SelectedItems.Clear();
                }

                RaiseSelectionChanged(afterItem, beforeItem);

                return true;
            }
            return false;
        }

        /// <inheritdoc />
        public override string GetSourceText()
        {
            // Returns an empty string while an item is selected; otherwise returns the editor
            // text, or an empty string when there is no editor.
            return SelectedItem != null ? string.Empty : TextSource?.Text ?? string.Empty;
        }

        /// <inheritdoc />
        public override string GetDisplayText()
        {
            return SelectedItem == null ? string.Empty : FormatValue(SelectedItem);
        }
        #endregion 重写基类的方法

        #region 操作器宿主者编辑器

        /// <inheritdoc />
        protected  override void OnTextSourceChanged(EventArgs e)
        {
            base.OnTextSourceChanged(e);

            // The handler moves from the previous editor to the new one, so only edits in the
            // current editor clear the selection.
            if (_containingEditor != null)
            {
                _containingEditor.PreviewTextChangedByUserInteraction -= typing;
            }
            _containingEditor = TextSource;
            if (_containingEditor != null)
            {
                _containingEditor.PreviewTextChangedByUserInteraction += typing;
            }

            SelectItem(SelectedItem);
        }
        #endregion 操作器宿主者编辑器

        private void typing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Any user edit drops the selection. With nothing selected, TryRemoveItem(null)
            // returns false and nothing happens. The edit itself is not cancelled.
            ClearSelection();
        }

        private void RaiseSelectionChanged(object addedItem, object removedItem)
        {
            // A null on either side becomes an empty array, so handlers never receive a null
            // entry.
            NotifySelectionChanged(removedItem == null ? new object[0] : new[] { removedItem }, addedItem == null ? new object[0] : new[] { addedItem });
        }

        private void ClearSelection()
        {
            TryRemoveItem(SelectedItem);
        }

    }

    /// <summary>
    /// The multiple selection manager.
    /// </summary>
    internal sealed class MultiItemSource : AutoCompleteSourceBase
    {
        /// <inheritdoc />
        public override object SelectedItem => SelectedItems.OfType<object>().FirstOrDefault();
		/// <inheritdoc />
		public override void SelectItem(object item)
		{
			// Null items are not added, but the editor is still cleared below. No Contains check
			// is made, so an item already in the list is appended again.
			if (item != null)
			{
				SelectedItems.Add(item);
				NotifySelectionChanged(new object[0], new[] { item });
			}
			if (TextSource != null)
			{
				// The editor text is emptied on every call, whether or not an item was added.
				TextSource.Text = string.Empty;
			}
		}

		/// <inheritdoc />
		public override bool TryRemoveItem(object item)
        {
            // Both Contains and Remove read SelectedItems, so each of them runs RefreshAction. A
            // removal reports the item as removed with nothing added; an item that is not in the
            // list returns false.
            if (SelectedItems.Contains(item))
            {
                SelectedItems.Remove(item);
                NotifySelectionChanged(new[] { item }, new object[0]);
                return true;
            }
            return false;
        }

        /// <inheritdoc />
        public override string GetSourceText()
        {
            var tmp = TextSource;
            // Unlike SingleItemSource, this returns the editor text even while items are selected.
            return tmp?.Text ?? string.Empty;
        }
    }
}
