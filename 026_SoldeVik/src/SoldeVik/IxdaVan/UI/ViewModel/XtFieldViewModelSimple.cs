/*
 * Wraps a field model for list display: each property forwards to the model, except that Alias
 * prefers Alias2 and TypeUiItem caches a type caption enriched with precision and scale, length or
 * geometry definition. The field view model is also a drag source that puts itself into the drag
 * payload. A comparer orders these view models by type caption, breaking ties within a type by
 * precision then scale, or by length. An abstract list view model lazily builds one filtered
 * collection view over items supplied by a derived class, optionally grouped by a time converter,
 * refreshes it when the text filter changes, and raises SelectionChanged when the selected item
 * changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using GongSolutions.Wpf.DragDrop;
using SoldeVik.Utils.Configurator;
using SoldeVik.Utils.Configurator.Attributes;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.Common;
using SoldeVik.IxdaVan.UI.Properties;
using SoldeVik.IxdaVan.UI.View;

namespace SoldeVik.IxdaVan.UI.ViewModel
{	
	public class XtFieldViewModelSimple : XtBaseVM<IXtField>, IDragSource
	{
		private EnumUIItem<XtFieldType> _typeUiItem;
		private bool _isSelected;

		#region Construction

		public XtFieldViewModelSimple(IXtField field)
		{
			Model = field;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Alias2 wins whenever it is neither null nor empty; otherwise the model's Alias is shown.
		/// </summary>
		[DisplayNameLocalizable(typeof(Resources), "XtField_Alias")]
		public string Alias => string.IsNullOrEmpty(Model.Alias2) ? Model.Alias : Model.Alias2;

		public object DefaultValue => Model.DefaultValue;

		#region Implementation of IXtField

		public XtDomain Domain => Model.Domain;

		public IXtGeometryDef GeometryDef => Model.GeometryDef;

		public bool IsVisible => Model.IsVisible;

		public bool Editable => Model.Editable;

		public bool IsNullable => Model.IsNullable;

		public int Length => Model.Length;

		[DisplayNameLocalizable(typeof(Resources), "XtField_Name")]
		public string Name => Model.Name;

		public int Precision => Model.Precision;

		public bool Required => Model.Required;

		public int Scale => Model.Scale;

		[DisplayNameLocalizable(typeof(Resources), "XtField_Type")]
		public XtFieldType Type => Model.Type;

		#endregion

		public EnumUIItem<XtFieldType> TypeUiItem
		{
			get
			{
				// The cache is rebuilt only when the model's type differs from the cached one, so
				// a caption built earlier is kept while the type stays the same.
				if (_typeUiItem == null
					|| _typeUiItem.RealValue != Type)
				{
					_typeUiItem = new EnumUIItem<XtFieldType>(Type, GetTypeName(Model));
				}
				return _typeUiItem;
			}
		}

		public bool IsSelected
		{
			get { return _isSelected; }
			set { this.SetProperty(ref _isSelected, value, PropertyNames.IsSelectedPropertyName); }
		}

		/// <summary>
		/// Builds the enum display name plus a size suffix; for example Double with precision 10
		/// and scale 2 gives the name followed by " (10.2)" under a "." separator, scale 0 gives "
		/// (10)", and precision 0 gives the bare name.
		/// </summary>
		private static string GetTypeName(IXtField field)
		{
			var typeName = ReflectionUtils.GetEnumDisplayName(typeof(XtFieldType), field.Type);
			switch (field.Type)
			{
				case XtFieldType.Float:
				case XtFieldType.Double:
					if (field.Precision > 0)
					{
						var s = $" ({field.Precision}";
						// The separator comes from the current culture, so the caption changes
						// with regional settings.
						if (field.Scale > 0)
							s += $"{System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator}{field.Scale}";
						return $"{typeName}{s})";
					}
					break;
				case XtFieldType.Blob:
				case XtFieldType.Text:
					if (field.Length > 0)
						return $"{typeName} ({field.Length})";
					break;
				case XtFieldType.Geometry:
					// The geometry definition is appended through its string conversion.
					if (field.GeometryDef != null)
						return $"{typeName} ({field.GeometryDef})";
					break;
				case XtFieldType.ObjectID:
				case XtFieldType.Date:
				case XtFieldType.SmallInteger:
				case XtFieldType.Integer:
					break;
			}
			return typeName;
		}

		#endregion // Properties

		#region IDragSource Members

		#region Implementation of IDragSource

		/// <summary>
		/// Every drag request is accepted.
		/// </summary>
		public bool CanStartDrag(IDragInfo dragInfo)
		{
			return true;
		}

		void IDragSource.DragDropOperationFinished(DragDropEffects operationResult, IDragInfo dragInfo)
		{
		}

		public void DragCancelled()
		{
		}

		bool IDragSource.TryCatchOccurredException(Exception exception)
		{
			// The exception is logged and true is returned to the drag-drop library.
			Logger.Error(exception, "Error occured during drag operation.");
			return true;
		}

		#endregion

		public void Dropped(IDropInfo dropInfo)
		{
		}

		public void StartDrag(IDragInfo dragInfo)
		{
			// The view model itself is the payload, so drop targets receive this instance rather
			// than the underlying field.
			dragInfo.Data = this;
			dragInfo.Effects = DragDropEffects.Move | DragDropEffects.Scroll;
		}

		#endregion

		#region PropertyNames
		internal abstract class PropertyNames
		{
			/// <summary>
			/// Deriving the name from the property expression keeps change notifications in step if
			/// the property is renamed.
			/// </summary>
			public static readonly string IsSelectedPropertyName = ReflectionUtils.GetPropertyName((XtFieldViewModelSimple x) => x.IsSelected);
		}
		#endregion // PropertyNames
	}

	public class XtFieldViewModelTypeDisplayValueCustomSorter : GridViewColumnComparer, IComparer<XtFieldViewModelSimple>
	{
		/// <summary>
		/// Both arguments are cast directly, so an object of any other type raises
		/// InvalidCastException.
		/// </summary>
		public override int Compare(object x, object y) => Compare((XtFieldViewModelSimple)x, (XtFieldViewModelSimple)y);

		public int Compare(XtFieldViewModelSimple x, XtFieldViewModelSimple y)
		{
			// Rather than throwing exceptions, we will simply let a null value
			// cause the source to sort first in relation to anything else.
			// This prevents exception spamming (like with a DataTemplateSelector),
			// while still allowing sort to work reasonably.
			if (x == null && y == null)
				return 0;
			// Every result is multiplied by this sign; a null Direction counts as ascending, and
			// in descending order a null item sorts after the others.
			var sqr = (Direction ?? ListSortDirection.Ascending) == ListSortDirection.Ascending ? 1 : -1;

			if (x == null && y != null)
			{
				return -1 * sqr;
			}
			else if (x != null && y == null)
			{
				return sqr;
			}
			else
			{
				var xVal = x.TypeUiItem;
				var yVal = y.TypeUiItem;

				// Equal types are ordered by size: Double (10,2) against Double (10,4) ties on
				// precision, then scale 2 against 4 gives -1 ascending; other equal types fall
				// through to the caption compare, which yields 0.
				if (xVal.RealValue == yVal.RealValue)
					switch (xVal.RealValue)
					{
						case XtFieldType.Float:
						case XtFieldType.Double:
							{
								var result = x.Precision.CompareTo(y.Precision);
								if (result == 0)
									result = x.Scale.CompareTo(y.Scale);
								return sqr * result;
							}
						case XtFieldType.Blob:
						case XtFieldType.Text:
							return sqr * x.Length.CompareTo(y.Length);
					}
				// Different types are ordered by their caption text, ignoring case, not by enum
				// value.
				return sqr * string.Compare(xVal.DisplayName, yVal.DisplayName, true);
			}
		}


	}

	/// <summary> This serves as the base class for all item list control view model variants.</summary>
	public abstract partial class XtItemListControlVM : XtBaseVM
	{
		#region Construction

		/// <summary>
		/// Timestamp grouping is fixed here because the flag is read only once, when the view is
		/// first built.
		/// </summary>
		protected XtItemListControlVM (bool useTimeStamps = false)
		{
			UseTimeStamps = useTimeStamps;
		}
		#endregion // Construction

		#region Properties

		public ICollectionView ItemsView
		{
			get
			{
				// The view is created once, over the collection Items returns at that moment.
				if (_itemsView == null)
				{
					_itemsView = new ListCollectionView(Items);

					if (_itemsView is ICollectionViewLiveShaping view)
					{
						// Live filtering is switched on only where the view supports it.
						view.IsLiveFiltering = true;
					}

					_itemsView.Filter = FilterImpl;

					var groups = _itemsView.GroupDescriptions;
					if (groups != null)
					{
						// Items are grouped by their Time property through the shared converter
						// only when timestamps were requested.
						if (UseTimeStamps)
							groups.Add(new PropertyGroupDescription(XtItem.PropertyNames.Time, _timeConverter));
					}

				}
				return _itemsView;
			}
		}


		public ObservableCollection<XtItem> Items => InternalItems.Items;

		public bool UseTimeStamps { get; }

		public XtItem SelectedItem
		{
			get { return _selectedItem; }
			set
			{
				// Assigning the same instance raises no notifications and no SelectionChanged.
				if (ReferenceEquals(_selectedItem, value))
					return;
				OnPropertyChanging(PropertyNames.SelectedItem);
				_selectedItem = value;
				OnPropertyChanged(PropertyNames.SelectedItem);
				OnSelectionChanged();
			}
		}

		public string TextFilter
		{
			get { return _textFilter; }
			set
			{
				// Because the value is trimmed and compared ignoring case, changing "abc" to "ABC
				// " raises nothing and does not refresh the view.
				if (value != null)
					value = value.Trim();
				if (string.Equals(_textFilter, value, StringComparison.CurrentCultureIgnoreCase))
					return;
				OnPropertyChanging(PropertyNames.TextFilter);
				_textFilter = value;
				OnPropertyChanged(PropertyNames.TextFilter);
				// The refresh is skipped until the view has been created.
				_itemsView?.Refresh();
			}
		}

		public virtual string ClearCommandCaption => Resources.XtItemListControl_Clear;

		protected abstract XtItems InternalItems { get; }
		#endregion // Properties

		#region Events
		public event EventHandler SelectionChanged;
		#endregion //Events

		#region Commands
		public ICommand RemoveItemCommand
		{
			// A parameter that is not an XtItem is passed on as null.
			get { return _removeCmd ?? (_removeCmd = new RelayCommand(item => Remove(item as XtItem))); }
		}

		public ICommand ClearCommand
		{
			get { return _clearCmd ?? (_clearCmd = new RelayCommand(_ => Clear())); }
		}

		public ICommand SelectItemCommand
		{
			// A parameter that is not an XtItem clears the selection.
			get { return _selectItemCmd ?? (_selectItemCmd = new RelayCommand(p => SelectedItem = p as XtItem)); }
		}
		#endregion // Commands

		#region Methods

		public void Add(XtItem item)
		{
			InternalItems.Add(item);
		}

		public void Remove(XtItem item)
		{
			InternalItems.Remove(item);
		}

		public virtual void Save()
		{
			InternalItems.SaveToXml();
		}

		public virtual void Update(XtItemListControlVM other)
		{
		}

		/// <summary>
		/// Lets callers raise SelectionChanged without changing the selected item.
		/// </summary>
		public void InvokeSelectedChanged()
		{
			OnSelectionChanged();
		}

		protected virtual void OnSelectionChanged()
		{
			SelectionChanged?.Invoke(this, EventArgs.Empty);
		}

		protected virtual void Clear()
		{
			InternalItems.Clear();
		}

		#endregion // Methods

		/// <summary>
		/// Non-items are hidden, a blank filter shows every item, otherwise the item's Value must
		/// contain the filter ignoring case, so "ab" matches "CAB".
		/// </summary>
		private bool FilterImpl(object obj)
		{
			if (!(obj is XtItem item))
				return false;
			if (!string.IsNullOrWhiteSpace(TextFilter))
			{
				return item.Value.IndexOf(TextFilter, StringComparison.CurrentCultureIgnoreCase) >= 0;
			}
			return true;
		}

		/// <summary>
		/// One static instance serves every list, so its day boundaries are fixed when the type is
		/// first initialised.
		/// </summary>
		private static readonly TimeConverter _timeConverter = new TimeConverter();

		private sealed partial class TimeConverter : IValueConverter
		{
			/// <summary>
			/// Today and yesterday are derived from this single instant captured at construction.
			/// </summary>
			private readonly DateTime _now = DateTime.Now;
			private readonly DateTime _today;
			private const string _baseFormatDay = "dddd, d MMMM yyyy";
			private readonly string _todayString;
			private readonly DateTime _yesterday;
			private readonly string _yesterdayString;
			private readonly System.Globalization.CultureInfo _culture;

			public TimeConverter()
			{
				// The culture is read from the language tool once, at construction.
				_culture = XtSingleton<XtLanguageTool>.Instance.UICulture;
				_today = _now.Date;
				// The caption is the localized word followed by the full weekday, day, month name
				// and year, formatted in the UI culture.
				_todayString = $"{Resources.XtItemListControl_Today} ({_today.ToString(_baseFormatDay, _culture)})";
				_yesterday = _today.AddDays(-1);
				_yesterdayString = $"{Resources.XtItemListControl_Yesterday} ({_yesterday.ToString(_baseFormatDay, _culture)})";
			}

		}

		private ICollectionView _itemsView;
		private XtItem _selectedItem;
		private string _textFilter;
		private ICommand _removeCmd;
		private ICommand _clearCmd;
		private ICommand _selectItemCmd;

	}
}
