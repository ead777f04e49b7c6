/*
 * An abstract base that keeps an auto-complete box's state (text, highlighted index, selected
 * item, cached caret range) and turns key presses into moves through the suggestions, adding an
 * item, removing the last item, or dismissing the list. It listens to an ITextSource. Assigning
 * SelectionMode takes that text source from the new AutoCompleteSourceBase and moves the event
 * subscriptions to it. Dispose detaches them. Backspace removal reads the cached caret range, so
 * SyncSelectionRange must run beforehand for the check to see the current caret. Subclasses supply
 * IsEnabled, RefreshItems and the preview-change hook.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;

using SoldeVik.IxdaVan.UI.View;
using SoldeVik.IxdaVan.UI.ViewModel;

namespace IxdaVan
{
	internal abstract class AutoCompleteBase : IDisposable
	{
		private ITextSource textSource;
		private AutoCompleteSourceBase source;
		private object selectedItem;
		private string text;
		private IAutoCompleteBoxItemHandler itemHandler;
		private int maxSuggestions;
		private TextSearchMode searchMode;
		private EmptySearchTextMode emptyTextBehavior;
		private int itemCount;
		private bool isDropDownOpen;
		private int selectionStart;
		private int selectionLength;
		/// <summary>
		/// A value of -1 means no suggestion is highlighted. Escape and CloseDropDown both reset
		/// the index to this value.
		/// </summary>
		private int selectedIndex = -1;

		public event EventHandler Dismissed;

		public event EventHandler SelectedIndexChanged;

		public event EventHandler TextChanged;

		public event EventHandler SelectedItemChanged;

		protected AutoCompleteBase()
			{
			}

		public abstract bool IsEnabled
			{
			get;
			}

		protected internal abstract void RefreshItems();

		protected abstract void OnPreviewTextChanging();

		public IAutoCompleteBoxItemHandler ItemHandler
			{
			get
				{
				return itemHandler;
				}
			set
				{
				itemHandler = value;
				}
			}

		public object SelectedItem
			{
			get
				{
				return selectedItem;
				}
			set
				{
				// For object operands, != compares references, so an equal but distinct instance
				// still counts as a change and raises SelectedItemChanged.
				if(selectedItem != value)
					{
					selectedItem = value;
					OnSelectedItemChanged(EventArgs.Empty);
					}
				}
			}

		public int MaxSuggestions
			{
			get
				{
				return maxSuggestions;
				}
			set
				{
				maxSuggestions = value;
				}
			}

		public TextSearchMode SearchMode
			{
			get
				{
				return searchMode;
				}
			set
				{
				searchMode = value;
				}
			}

		public EmptySearchTextMode EmptyTextBehavior
			{
			get
				{
				return emptyTextBehavior;
				}
			set
				{
				emptyTextBehavior = value;
				}
			}

		public int SelectedIndex
			{
			get
				{
				return selectedIndex;
				}
			set
				{
				if(selectedIndex != value)
					{
					selectedIndex = value;
					OnSelectedIndexChanged(EventArgs.Empty);
					}
				}
			}

		public string Text
			{
			get
				{
				return text;
				}
			set
				{
				// String != compares by value, so assigning the same text again raises no
				// TextChanged.
				if(text != value)
					{
					text = value;
					OnTextChanged(EventArgs.Empty);
					}
				}
			}

		public int ItemCount
			{
			get
				{
				return itemCount;
				}
			set
				{
				itemCount = value;
				}
			}

		public bool IsDropDownOpen
			{
			get
				{
				return isDropDownOpen;
				}
			set
				{
				isDropDownOpen = value;
				}
			}

		public ITextSource TextSource
			{
			get
				{
				return textSource;
				}
			set
				{
				// The old source is unsubscribed before the new one is attached, so a replaced
				// source no longer calls into this instance. Reassigning the same instance leaves
				// exactly one subscription to each event.
				if(textSource != null)
					{
					textSource.PreviewTextChangedByUserInteraction -= OnTextSourcePreviewTextChanged;
					textSource.TextChangedByUserInteraction -= OnTextSourceTextChanged;
					textSource.SelectionChanged -= OnTextSourceSelectionChanged;
					}
				textSource = value;
				if(textSource != null)
					{
					textSource.PreviewTextChangedByUserInteraction += OnTextSourcePreviewTextChanged;
					textSource.TextChangedByUserInteraction += OnTextSourceTextChanged;
					textSource.SelectionChanged += OnTextSourceSelectionChanged;
					}
				}
			}

		public AutoCompleteSourceBase SelectionMode
			{
			get
				{
				return source;
				}
			set
				{
				if(source != value)
					{
					source = value;
					TextSource = source.TextSource;
					}
				}
			}

		internal int SelectionStart
			{
			get
				{
				return selectionStart;
				}
			set
				{
				selectionStart = value;
				}
			}

		internal int SelectionLength
			{
			get
				{
				return selectionLength;
				}
			set
				{
				selectionLength = value;
				}
			}

		public void Dispose()
			{
			// Setting TextSource to null runs the unsubscribe branch of its setter and attaches
			// nothing new.
			TextSource = null;
			}

		/// <summary>
		/// Returns true when the key counts as handled. For Escape, b set to true skips the close,
		/// but the highlight is still reset to -1.
		/// </summary>
		public virtual bool ProcessKeyDown(Key a, bool b)
			{
			var c = false;
			switch(a)
				{
				case Key.Up:
					OnKeyUp();
					c = true;
					break;
				case Key.Down:
					OnKeyDown();
					c = true;
					break;
				// Backspace is reported as handled even when RemoveSelectedItem removes nothing.
				case Key.Back:
					RemoveSelectedItem();
					c = true;
					break;
				case Key.Tab:
				case Key.Enter:
					c = PerformAdd();
					break;
				case Key.Escape:
					if(!b)
						{
						CloseDropDown();
						c = true;
						}
					SelectedIndex = -1;
					break;
				}
			return c;
			}

		/// <summary>
		/// With no highlighted item, the handler builds one from the source text. If BeforeAdd
		/// returns false, the drop-down closes and the method returns false. Without a handler, a
		/// null item adds nothing and the method returns false. Every path closes the drop-down.
		/// </summary>
		public virtual bool PerformAdd()
			{
			var a = SelectedItem;
			var b = ItemHandler;
			if(b != null)
				{
				var c = SelectionMode;
				if(a == null)
					{
					a = b.CreateDataObject(c.GetSourceText());
					}
				if(!b.BeforeAdd(a))
					{
					CloseDropDown();
					return false;
					}
				}
			var d = false;
			if(a != null)
				{
				d = true;
				SelectionMode.SelectItem(a);
				}
			CloseDropDown();
			return d;
			}

		/// <summary>
		/// When there is no text source this does nothing, so the cached range keeps its previous
		/// values.
		/// </summary>
		internal void SyncSelectionRange()
			{
			var a = TextSource;
			if(a == null)
				{
				return;
				}
			SelectionStart = TextSource.SelectionStart;
			SelectionLength = TextSource.SelectionLength;
			}

		protected virtual void OnSelectedItemChanged(EventArgs a)
			{
			var b = SelectedItemChanged;
			if(b == null)
				{
				return;
				}
			b(this, a);
			}

		protected virtual void OnSelectedIndexChanged(EventArgs a)
			{
			var b = SelectedIndexChanged;
			if(b == null)
				{
				return;
				}
			b(this, a);
			}

		protected virtual void OnTextChanged(EventArgs a)
			{
			var b = TextChanged;
			if(b == null)
				{
				return;
				}
			b(this, a);
			}

		protected virtual void OnDismissed(EventArgs a)
			{
			var b = Dismissed;
			if(b == null)
				{
				return;
				}
			b(this, a);
			}

		protected virtual void OnSelectionChanged()
			{
			}

		/// <summary>
		/// The base does no range check. Up from -1 gives -2, and Down from 4 gives 5 whatever
		/// ItemCount holds.
		/// </summary>
		protected virtual void SetSelectedIndex(int a)
			{
			SelectedIndex = a;
			}

		/// <summary>
		/// Removes the last selected item only when the cached caret sits at 0 with nothing
		/// selected. BeforeDelete can veto the removal, and with no handler the removal goes ahead.
		/// </summary>
		protected virtual void RemoveSelectedItem()
			{
			var a = SelectionStart;
			if(a == 0)
				{
				var b = SelectionLength;
				if(b == 0)
					{
					var c = SelectionMode.SelectedItems;
					if(c != null)
						{
						// LastOrDefault yields null for an empty collection, and that null is then
						// passed to BeforeDelete and TryRemoveItem.
						var a2 = System.Linq.Enumerable.LastOrDefault(System.Linq.Enumerable.OfType<object>(SelectionMode.SelectedItems));
						var b2 = ItemHandler;
						bool flag;
						if(b2 == null)
							{
							flag = true;
							}
						else
							{
							flag = b2.BeforeDelete(a2);
							}
						if(flag)
							{
							SelectionMode.TryRemoveItem(a2);
							return;
							}
						}
					}
				}
			}

		private void OnKeyDown()
			{
			SetSelectedIndex(SelectedIndex + 1);
			}

		private void OnKeyUp()
			{
			SetSelectedIndex(SelectedIndex - 1);
			}

		/// <summary>
		/// Dismissed is raised before the index is reset, so listeners still see the old highlight.
		/// IsDropDownOpen is not changed here.
		/// </summary>
		private void CloseDropDown()
			{
			OnDismissed(EventArgs.Empty);
			SelectedIndex = -1;
			}

		/// <summary>
		/// The CancelEventArgs are not inspected. Only the abstract hook runs.
		/// </summary>
		private void OnTextSourcePreviewTextChanged(object a, CancelEventArgs b)
			{
			OnPreviewTextChanging();
			}

		private void OnTextSourceSelectionChanged(object a, EventArgs b)
			{
			OnSelectionChanged();
			}

		private void OnTextSourceTextChanged(object a, TextChangedByUserInteractionEventArgs b)
			{
			}
		}
	}
