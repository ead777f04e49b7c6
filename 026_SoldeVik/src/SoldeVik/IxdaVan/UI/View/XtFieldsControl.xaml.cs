/*
 * Wraps an auto-complete box and a drop-down field list into one control whose selection is
 * exposed as the read-only SelectedFields collection. When the data context becomes an
 * XtFieldsControlVM, a TwoListSynchronizer keeps that view model's CheckedFields and
 * SelectedFields in step. On load the same collection is handed to the auto-complete box as its
 * SelectedItems, so the box and the view model work on one list. Selection changes in the box set
 * IsSelected on the fields, and in single-selection mode a click or Enter on a grid row picks that
 * row's item and closes the popup. The list button's popup events are re-raised as this control's
 * own events while it is loaded.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Collections;
using SoldeVik.IxdaVan.UI.ViewModel;
using SoldeVik.IxdaVan.UI.View.Models;
using SoldeVik.IxdaVan.UI.Common;

namespace SoldeVik.IxdaVan.UI.View
{
	/// <summary>
	/// Interaction logic for XtFieldsControl.xaml
	/// </summary>
	public partial class XtFieldsControl : UserControl, IXtCustomControl
	{
		#region Dependency Properties

		/// <summary>
		/// These AddOwner properties reuse the auto-complete box's property definitions with their
		/// default metadata, so the same names and types can be set on this control.
		/// </summary>
		public static readonly DependencyProperty AutoCompleteModeProperty = AutoCompleteBox.AutoCompleteModeProperty.AddOwner(typeof(XtFieldsControl));
		/// <summary>
		/// Registered read-only so only this class can replace the list; outside code reads the
		/// instance and changes its contents.
		/// </summary>
		private static readonly DependencyPropertyKey SelectedFieldsPropertyKey = DependencyProperty.RegisterReadOnly("SelectedFields", typeof(IList<XtFieldViewModelSimple>), typeof(XtFieldsControl), new PropertyMetadata());
		public static readonly DependencyProperty SelectedFieldsPropertyProperty = SelectedFieldsPropertyKey.DependencyProperty;
		public static readonly DependencyProperty TextSearchModeProperty = AutoCompleteBox.TextSearchModeProperty.AddOwner(typeof(XtFieldsControl));
		public static readonly DependencyProperty BoxesItemTemplateProperty = AutoCompleteBox.BoxesItemTemplateProperty.AddOwner(typeof(XtFieldsControl));
		public static readonly DependencyProperty IsDropDownOpenProperty = AutoCompleteBox.IsDropDownOpenProperty.AddOwner(typeof(XtFieldsControl));
		public static readonly DependencyProperty DropDownItemTemplateProperty = AutoCompleteBox.DropDownItemTemplateProperty.AddOwner(typeof(XtFieldsControl));

		#endregion
		#region Public Properties

		public AutoCompleteMode AutoCompleteMode
		{
			get { return (AutoCompleteMode)GetValue(AutoCompleteModeProperty); }
			set { SetValue(AutoCompleteModeProperty, value); }
		}

		public IList<XtFieldViewModelSimple> SelectedFields
		{
			get { return (IList<XtFieldViewModelSimple>)GetValue(SelectedFieldsPropertyProperty); }
			private set { SetValue(SelectedFieldsPropertyKey, value); }
		}

		public TextSearchMode TextSearchMode
		{
			get { return (TextSearchMode)GetValue(TextSearchModeProperty); }
			set { SetValue(TextSearchModeProperty, value); }
		}

		public DataTemplate BoxesItemTemplate
		{
			get { return (DataTemplate)GetValue(BoxesItemTemplateProperty); }
			set { SetValue(BoxesItemTemplateProperty, value); }
		}

		public bool IsDropDownOpen
		{
			get { return (bool)GetValue(IsDropDownOpenProperty); }
			set { SetValue(IsDropDownOpenProperty, value); }
		}

		public DataTemplate DropDownItemTemplate
		{
			get { return (DataTemplate)GetValue(DropDownItemTemplateProperty); }
			set { SetValue(DropDownItemTemplateProperty, value); }
		}

		#endregion

		#region Constructors

		public XtFieldsControl()
		{
			InitializeComponent();
			this.DataContextChanged += new DependencyPropertyChangedEventHandler(XtFieldsControl_DataContextChanged);
			// The private setter is used only here, so the synchronizer and the auto-complete box
			// always receive this same collection instance.
			this.SelectedFields = new ObservableCollection<XtFieldViewModelSimple>();
			this.Loaded += new RoutedEventHandler(FieldSelectorControl_Loaded);
			this.Unloaded += new RoutedEventHandler(FieldSelectorControl_Unloaded);
			autoCompleteBox.SelectionChanged += new SelectionChangedEventHandler(autoCompleteBox_SelectionChanged);
			XtUIManager.ApplyStyle(this);
		}

		#endregion

		#region Private Members

		void XtFieldsControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			var fieldsControl = sender as XtFieldsControl;
			if (fieldsControl == null)
				return;

			// The previous synchronizer is stopped first so the old view model's CheckedFields is
			// no longer kept in step; a null or non-XtFieldsControlVM context leaves the control
			// with none.
			if (this._checkedFieldsSynchronizer != null)
			{
				this._checkedFieldsSynchronizer.StopSynchronizing();
				this._checkedFieldsSynchronizer = null;
			}

			var viewModel = e.NewValue as XtFieldsControlVM;
			if (viewModel != null)
			{
				this._checkedFieldsSynchronizer = new TwoListSynchronizer(viewModel.CheckedFields,
																															this.SelectedFields);
				this._checkedFieldsSynchronizer.StartSynchronizing();
			}
		}

		void FieldSelectorControl_Loaded(object sender, RoutedEventArgs e)
		{
			// Loaded can run again after Unloaded; each run reassigns the same collection and
			// subscribes the popup handlers that Unloaded removes, so they are not doubled.
			autoCompleteBox.SelectedItems = SelectedFields;

			showFieldListButton.PopupOpened += new EventHandler(OnShowFieldListButtonPopupOpened);
			showFieldListButton.PopupClosed += new EventHandler(OnShowFieldListButtonPopupClosed);
		}

		void FieldSelectorControl_Unloaded(object sender, RoutedEventArgs e)
		{
			// The synchronizer is dropped here and is rebuilt only by a later data-context change,
			// not by Loaded.
			if (this._checkedFieldsSynchronizer != null)
			{
				this._checkedFieldsSynchronizer.StopSynchronizing();
				this._checkedFieldsSynchronizer = null;
			}

			// Removing with a new delegate instance works because delegates compare equal by
			// target and method.
			showFieldListButton.PopupOpened -= new EventHandler(OnShowFieldListButtonPopupOpened);
			showFieldListButton.PopupClosed -= new EventHandler(OnShowFieldListButtonPopupClosed);
		}

		private void OnShowFieldListButtonPopupClosed(object sender, EventArgs e)
		{
			// Copying the event to a local keeps the null check and the call on the same delegate
			// if a handler is removed in between.
			var handler = this.PopupClosed;
			if (handler == null) return;
			handler(this, EventArgs.Empty);
		}

		private void OnShowFieldListButtonPopupOpened(object sender, EventArgs e)
		{
			var handler = this.PopupOpened;
			if (handler == null) return;
			handler(this, EventArgs.Empty);
		}

		void autoCompleteBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// The explicit cast in foreach means every removed or added item must be an
			// XtFieldViewModelSimple, or an InvalidCastException is thrown.
			foreach (XtFieldViewModelSimple field in e.RemovedItems)
				field.IsSelected = false;

			// The first items are compared by reference: re-picking field A in single mode gives
			// Removed=[A] and Added=[A], so A is cleared above and the loop below is skipped. When
			// both lists are empty, both sides are null and the method also returns.
			if(autoCompleteBox.SelectionMode.Equals(SelectionMode.Single) &&
				e.RemovedItems.OfType<Object>().FirstOrDefault() == e.AddedItems.OfType<Object>().FirstOrDefault())
			{
				return;
			}

			foreach (XtFieldViewModelSimple field in e.AddedItems)
				field.IsSelected = true;
		}

		private void DataGridRow_Loaded(object sender, RoutedEventArgs e)
		{
			var row = sender as DataGridRow;
			if (row == null) return;
			// Passing true registers for events that the grid or a child already marked handled,
			// so the row still sees the click and the Enter key.
			row.AddHandler(DataGridRow.PreviewMouseLeftButtonUpEvent, new MouseButtonEventHandler(DataGridRow_PreviewMouseLeftButtonUp), true);
			row.AddHandler(DataGridRow.PreviewKeyDownEvent, new KeyEventHandler(DataGridRow_PreviewKeyDown), true);
		}

		private void DataGridRow_Unloaded(object sender, RoutedEventArgs e)
		{
			var row = sender as DataGridRow;
			if (row != null)
			{
				row.RemoveHandler(DataGridRow.PreviewMouseLeftButtonUpEvent, new MouseButtonEventHandler(DataGridRow_PreviewMouseLeftButtonUp));
				row.RemoveHandler(DataGridRow.PreviewKeyDownEvent, new KeyEventHandler(DataGridRow_PreviewKeyDown));
			}
		}

		private void DataGridRow_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			// A click commits only in single-selection mode; otherwise the grid keeps its normal
			// behaviour. Handled stops further handling of the release, and clearing
			// row.IsSelected leaves the grid with no selected row once the item moves to the box.
			if (this.fieldsGrid.SelectionMode.Equals(DataGridSelectionMode.Single))
			{
				var row = sender as DataGridRow;
				if (row == null) return;
				e.Handled = true;

				this.autoCompleteBox.SelectedItem = row.Item;
				this.showFieldListButton.IsPopupOpen = false;
				row.IsSelected = false;
			}
		}

		private void DataGridRow_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			// Enter does the same as a left click in single-selection mode; other keys pass
			// through untouched.
			if (e.Key == Key.Enter)
			{
				if (this.fieldsGrid.SelectionMode.Equals(DataGridSelectionMode.Single))
				{
					var row = sender as DataGridRow;
					if (row == null) return;
					e.Handled = true;

					this.autoCompleteBox.SelectedItem = row.Item;
					this.showFieldListButton.IsPopupOpen = false;
					row.IsSelected = false;
				}
			}
		}

		#endregion

		#region IXtCustomControl Members

		/// <summary>
		/// Hands out the auto-complete box as this control's default element for IXtCustomControl
		/// callers.
		/// </summary>
		public UIElement GetDefaultElement()
		{
			return autoCompleteBox as UIElement;
		}
		#endregion

		private void showFieldListButton_PopupOpened(object sender, EventArgs e)
		{
			// While the field list popup is open the view model's ChangingBy is ListOfFields, and
			// after it closes it is Keyboard; a context that is not an XtFieldsControlVM is left
			// untouched.
			var viewModel = this.DataContext as XtFieldsControlVM;
			if (viewModel != null)
				viewModel.ChangingBy = SoldeVik.IxdaVan.Tools.Statistics.FieldsChangedByType.ListOfFields;
		}

		private void showFieldListButton_PopupClosed(object sender, EventArgs e)
		{
			var viewModel = this.DataContext as XtFieldsControlVM;
			if (viewModel != null)
				viewModel.ChangingBy = SoldeVik.IxdaVan.Tools.Statistics.FieldsChangedByType.Keyboard;
		}

		/// <summary>
		/// Raised with this control as sender and EventArgs.Empty when the list button's popup
		/// opens or closes, only between Loaded and Unloaded.
		/// </summary>
		public event EventHandler PopupOpened;
		public event EventHandler PopupClosed;

		/// <summary>
		/// Non-null only while an XtFieldsControlVM context is set and the control has not been
		/// unloaded since.
		/// </summary>
		private TwoListSynchronizer _checkedFieldsSynchronizer;
	}
}
