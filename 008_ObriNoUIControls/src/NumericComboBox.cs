using System;
using System.Diagnostics;
using System.Globalization;
using System.Windows.Forms;
using System.ComponentModel;

namespace ObriNo.UI.Controls
{
	/// <summary>
	/// Same input rules as NumericTextBox. In addition, a value confirmed with Enter or on focus
	/// loss is added to the list and selected.
	/// </summary>
	[DefaultEvent("ValueChanged")]
	[DefaultProperty("Value")]
	public class NumericComboBox : ComboBox
	{
		private double _minValue;
		private double _maxValue;
		private bool _integerOnly;

		/// <summary>
		/// Gets or sets value which indicates whether only integer values must be entered.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if only integer values must be entered; otherwise, <c>false</c>.
		/// </value>
		[DefaultValue(false)]
		public bool IntegerOnly
		{
			get { return _integerOnly; }
			set
			{
				_integerOnly = value;
				CheckTextOnIntegerity();
			}
		}

		/// <summary>
		/// Gets or sets minimal combo box value. Default value equals <see cref="Double.MinValue"/>.
		/// </summary>
		[DefaultValue(double.MinValue)]
		public double MinValue
		{
			get { return _minValue; }
			set
			{
				_minValue = value;
				if (_maxValue < _minValue)
				{
					_maxValue = _minValue;
				}
				// Clamps the existing value; "0" becomes "5" when MinValue is set to 5.
				if (Value < _minValue)
				{
					Value = _minValue;
				}
			}
		}

		/// <summary>
		/// Gets or sets maximal combo box value. Default value equals <see cref="Double.MaxValue"/>.
		/// </summary>
		[DefaultValue(double.MaxValue)]
		public double MaxValue
		{
			get { return _maxValue; }
			set
			{
				_maxValue = value;
				if (_minValue > _maxValue)
				{
					_minValue = _maxValue;
				}
				if (Value > _maxValue)
				{
					Value = _maxValue;
				}
			}
		}

		/// <summary>
		/// Gets or sets value.
		/// </summary>
		[DefaultValue(0)]
		public double Value
		{
			get
			{
				double val;
				// return 0 if Text is null
				return double.TryParse(Text, out val) ? val : 0;
			}
			set
			{
				if (value < _minValue || value > _maxValue)
				{
					throw new ArgumentOutOfRangeException("value", "value is too big or too small.");
				}
				base.Text = value.ToString();
				CheckTextOnIntegerity();
			}
		}

		#region ValueChanged event

		/// <summary>
		/// Occurs when value is changed.
		/// </summary>
		public event EventHandler<EventArgs> ValueChanged;

		/// <summary>
		/// Raises the ValueChanged event.
		/// </summary>
		protected void OnValueChanged()
		{
			var e = new EventArgs();
			var handler = ValueChanged;
			if (handler != null)
			{
				handler(this, e);
			}
		}

		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="NumericComboBox"/> class.
		/// </summary>
		public NumericComboBox()
		{
			// Must come before the limit changes. Both limits are still 0, the only range in which
			// 0 fits.
			Value = 0;
			IntegerOnly = false;
			MinValue = double.MinValue;
			MaxValue = double.MaxValue;
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return)
			{
				// Enter and focus loss turn the typed text into a list item.
				UpdateSelectedItem();
			}
			base.OnKeyDown(e);
		}

		protected override void OnLostFocus(EventArgs e)
		{
			UpdateSelectedItem();
			base.OnLostFocus(e);
		}

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			if (char.IsControl(e.KeyChar))
			{
				base.OnKeyPress(e);
				return;
			}

			// This is the text as it would read once the key replaces the selection.
			string testStr = Text.Substring(0, SelectionStart) + e.KeyChar + Text.Substring(SelectionStart + SelectionLength);
			NumberFormatInfo nfi = CultureInfo.CurrentCulture.NumberFormat;

			if (_integerOnly)
			{
				if (nfi.NumberDecimalSeparator.Equals(e.KeyChar.ToString()))
				{
					e.Handled = true;
					return;
				}
			}

			// A lone sign would fail to parse, but it is allowed as the start of a negative
			// number.
			if (testStr.Length == 1)
			{
				if (testStr == nfi.NegativeSign || testStr == nfi.PositiveSign)
				{
					base.OnKeyPress(e);
					return;
				}
			}

			// allow define positive exponent with e or E
			if (SelectionStart == Text.Length)
			{
				if (e.KeyChar == 'e' || e.KeyChar == 'E')
				{
					// "1e" is tested as "1e0" so an exponent can be typed at the end of the text.
					testStr += "0";
				}
			}

			// allow sign at the end of text (e.g. sign of exponent)
			string keyStr = e.KeyChar.ToString();
			if (SelectionStart == Text.Length)
			{
				if (keyStr == nfi.NegativeSign || keyStr == nfi.PositiveSign)
				{
					// A trailing sign is handled the same way: "1e-" is tested as "1e-0".
					testStr += "0";
				}
			}

			double val;
			if (!double.TryParse(testStr, out val))
			{
				e.Handled = true;
				return;
			}

			// Rejects any key that would put the value outside [MinValue, MaxValue].
			if (val < _minValue || val > _maxValue)
			{
				e.Handled = true;
			}
		}

		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);
			OnValueChanged();
		}

		private void UpdateSelectedItem()
		{
			if (IntegerOnly)
			{
				// Value is truncated toward zero, so 3.9 becomes 3.
				var val = (int) Value;
				// items get text repr automatically
				if (SelectedItem == null || ((int) SelectedItem != Value))
				{
					// Items are boxed int in this mode, and the cast above throws on any other
					// item type. Contains matches by value, so 3 is added only once.
					if (!Items.Contains(val))
					{
						Items.Add(val);
					}
					SelectedItem = val;
				}
			}
			else
			{
				double val = Value;
				// items get text repr automatically
				if (SelectedItem == null || ((double) SelectedItem != Value))
				{
					// Items are boxed double in this mode, and the cast above requires that.
					if (!Items.Contains(val))
					{
						Items.Add(val);
					}
					SelectedItem = val;
				}
			}
		}

		private void CheckTextOnIntegerity()
		{
			if (!_integerOnly)
			{
				return;
			}

			NumberFormatInfo nfi = CultureInfo.CurrentCulture.NumberFormat;
			int index = Text.IndexOf(nfi.NumberDecimalSeparator);
			if (index >= 0)
			{
				Debug.Assert(!Text.Contains(nfi.PercentDecimalSeparator));
				Debug.Assert(!Text.Contains(nfi.CurrencyDecimalSeparator));

				// Truncates at the separator: "12.7" becomes "12".
				base.Text = Text.Substring(0, index);
			}
		}
	}
}
