/*
 * A view model for a button that picks one value of an enum. The enum's values are wrapped in
 * EnumUIItem objects and exposed through a default collection view, sorted ascending by RealValue.
 * Setting Value raises notifications for Value and ButtonDisplayValue, re-syncs SelectedItem from
 * the items the view currently shows, and fires ValueChanged. The select command routes a picked
 * item into Value and closes the popup. The filter, custom-sort and supported-values settings
 * reshape the view or coerce the current value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;
using SoldeVik.Utils.Configurator;
using SoldeVik.IxdaVan.UI.Common;

namespace SoldeVik.IxdaVan.UI.ViewModel {

	/// <summary>
	/// 接受 <typeparamref name="TEnum"/> 枚举值作为输入的 "值" 按钮的 ViewModel。
	/// </summary>
	/// <typeparam name="TEnum"> <c>enum</c> 类型。 </typeparam>
	/// <remarks>
	/// 按钮上显示的文本可以通过将字典对象赋给属性
	/// <see cref="XtEnumValuesButtonVM{TEnum}.ButtonDisplayValues"/> 来设定。
	/// 字典中没有的枚举项显示其枚举显示名称。
	/// </remarks>
	public sealed class XtEnumValuesButtonVM<TEnum> : XtBaseVM where TEnum : struct {

		private EventHandler _valueChanged;
		private EnumUIItem<TEnum> _selectedItem;
		private TEnum _value;
		private bool _isValuesPopupOpen;
		/// <summary>
		/// The default predicate accepts every item, so all wrapped values are listed until a
		/// filter is assigned.
		/// </summary>
		private Predicate<object> _valueFilter = _ => true;
		private IComparer _customSort;
		private IEnumerable<TEnum> _separators;
		/// <summary>
		/// Stays null until SupportedValues is first assigned, so the getter can return null; after
		/// any assignment it is never null.
		/// </summary>
		private IEnumerable<TEnum> _supportedValues;


		/// <summary> 值发生变化。 </summary>
		public event EventHandler ValueChanged {
			add { this._valueChanged += value; }
			remove { this._valueChanged -= value; }
		}

		
		/// <summary> 按钮上显示的说明。 </summary>
		public string ButtonDescription { get; }

		/// <summary> 确定在不同状态下在按钮上显示的文本。 </summary>
		public IDictionary<TEnum, string> ButtonDisplayValues { get; set; }

		/// <summary> 确定哪些值应出现在值列表中的过滤器。 </summary>
		public Predicate<object> ValueFilter {
			get { return this._valueFilter; }
			set {
				if (value == this._valueFilter) {
					return;
				}

				this._valueFilter = value;
				// Refresh re-applies the predicate, so Items, and with it the SelectedItem lookup
				// in the Value setter, sees only the items that pass.
				this.Values.Filter = this._valueFilter;
				this.Values.Refresh();
			}
		}

		/// <summary> 确定当 <see cref="Value"/> 无效时默认设置的值的列表。 </summary>
		public IEnumerable<TEnum> SupportedValues {
			get { return this._supportedValues; }
			set {
				TEnum oldValue = this.Value;
				this.OnPropertyChanging(nameof(SupportedValues));
				this._supportedValues = value ?? Enumerable.Empty<TEnum>();
				this.OnPropertyChanged(nameof(SupportedValues));

				// If the old value is still supported, it is kept. Otherwise the first supported
				// value in unsorted, unfiltered source order is used. If none matches, or null was
				// assigned (stored as empty), the value becomes default(TEnum). Example: with old
				// value B and supported {C, A}, the value becomes A when A precedes C in the
				// source list.
				TEnum newValue = this._supportedValues.Contains(oldValue)
					? oldValue
					: this.Values.SourceCollection.OfType<EnumUIItem<TEnum>>().Select(i => i.RealValue).FirstOrDefault(v => this._supportedValues.Contains(v));
				this.Value = newValue;
			}
		}

		/// <summary> 排序比较器，用于输入要显示的值。 </summary>
		public IComparer CustomSort {
			get { return this._customSort; }
			set {
				if (value == this._customSort) {
					return;
				}

				// Only a ListCollectionView accepts CustomSort. For other view types the comparer
				// is not even stored and the setter does nothing.
				if (this.Values is ListCollectionView lcv) {
					this._customSort = value;
					lcv.CustomSort = value;
					this.Values.SortDescriptions.Clear();  // in case SortDescriptions are also set
					this.Values.Refresh();
				}
			}
		}

		/// <summary> 在项目中显示分隔符的项目列表。 </summary>
		public IEnumerable<TEnum> Separators {
			get { return this._separators; }
			set {
				if (value == this._separators) {
					return;
				}

				this.OnPropertyChanging(nameof(Separators));
				this._separators = value;
				this.OnPropertyChanged(nameof(Separators));
			}
		}

		/// <summary> 一个 <see cref="EnumUIItem{T}"/> 集合的视图，表示要显示的值。 </summary>
		public ICollectionView Values { get; }

		/// <summary> 与具有 <see cref="Value"/> 的枚举项对应的值。 </summary>
		public EnumUIItem<TEnum> SelectedItem {
			get { return this._selectedItem; }
			set {
				if (value == this._selectedItem) {
					return;
				}

				this.OnPropertyChanging(nameof(SelectedItem));
				this._selectedItem = value;
				this.OnPropertyChanged(nameof(SelectedItem));
			}
		}

		/// <summary> 表示枚举值的当前对象。 </summary>
		public TEnum Value {
			get { return this._value; }
			set {
				// There is no equality check, so every assignment, including the same value,
				// raises notifications and ValueChanged.
				this.OnPropertyChanging(nameof(Value));

				this._value = value;

				this.OnPropertyChanged(nameof(Value), nameof(ButtonDisplayValue));
				// The search runs over the filtered, sorted view, so a value hidden by the filter
				// leaves SelectedItem null.
				this.SelectedItem = this.Items.FirstOrDefault(i => Equals(i.RealValue, this._value));
				this.OnValueChanged();
			}
		}

		/// <summary> 按钮上显示的文本。 </summary>
		public string ButtonDisplayValue {
			get {
				string buttonDisplayValue = String.Empty;

				// A null dictionary or a missing key falls through to the enum's display name.
				if (this.ButtonDisplayValues?.TryGetValue(this.Value, out buttonDisplayValue) == true) {
					return buttonDisplayValue;
				}

				return ReflectionUtils.GetEnumDisplayName(this.Value);
			}
		}

		/// <summary> 如果值的下拉列表打开，则为 <c>true</c>。 </summary>
		public bool IsValuesPopupOpen {
			get { return this._isValuesPopupOpen; }
			set {
				if (value == this._isValuesPopupOpen) {
					return;
				}

				this.OnPropertyChanging(nameof(IsValuesPopupOpen));
				this._isValuesPopupOpen = value;
				this.OnPropertyChanged(nameof(IsValuesPopupOpen));
			}
		}

		/// <summary> 更改属性的命令 <see cref="Value"/>. </summary>
		public ICommand SelectItemCommand { get; }

		/// <summary> 要显示的 <see cref="EnumUIItem{T}"/> 项的集合，取自 <see cref="Values"/> 属性中的视图。</summary>
		public IEnumerable<EnumUIItem<TEnum>> Items => this.Values.OfType<EnumUIItem<TEnum>>();


		/// <summary> 刷新 <see cref="Values"/> 属性中的视图。 </summary>
		public void RefreshValues() {
			this.Values.Refresh();
		}

		private void SelectItem(EnumUIItem<TEnum> enumUIItem) {
			// A command parameter that is not an EnumUIItem arrives here as null through the "as"
			// cast. It is ignored, and the popup stays open.
			if (enumUIItem == null) {
				return;
			}

			this.Value = enumUIItem.RealValue;
			this.IsValuesPopupOpen = false;
		}

		private void OnValueChanged() {
			this._valueChanged?.Invoke(this, EventArgs.Empty);
		}


		public XtEnumValuesButtonVM(string buttonDescription, Func<TEnum, bool> filter = null) {
			this.ButtonDescription = buttonDescription;

			var items = EnumUIItem<TEnum>.Wrap(filter);
			// ToList gives the view a fixed snapshot list. Because the source is a list, WPF
			// creates a ListCollectionView, which CustomSort relies on.
			this.Values = CollectionViewSource.GetDefaultView(items.ToList());
			// This is the initial ordering. Assigning CustomSort clears it.
			this.Values.SortDescriptions.Add(new SortDescription(nameof(EnumUIItem<TEnum>.RealValue), ListSortDirection.Ascending));
			this.SelectItemCommand = new RelayCommand(enumUIItem => this.SelectItem(enumUIItem as EnumUIItem<TEnum>));
		}

	}  // class XtEnumValuesButtonVM<TEnum>

}
