using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;

namespace ObriNo.UI.Controls
{
	/// <summary>
	/// Numeric text box component which accepts numbers only in the range (and, optionally, integers only)
	/// which, according to culture settings, can be containt in <see cref="Double"/> variable.
	/// </summary>
	[DefaultProperty("Value")]
	public class NumericTextBox : System.Windows.Forms.TextBox
	{
		/// <summary>
		/// Limits are inclusive. Each limit setter drags the other one along, so _minValue &lt;=
		/// _maxValue always holds.
		/// </summary>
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
		/// Gets or sets minimal text box value. Default value equals <see cref="Double.MinValue"/>.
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
				// Clamps the existing value. For example, text "0" with MinValue set to 5 becomes
				// "5". It goes through the Value setter, so the text is also truncated when
				// IntegerOnly.
				if (Value < _minValue)
				{
					Value = _minValue;
				}
			}
		}

		/// <summary>
		/// Gets or sets maximal text box value. Default value equals <see cref="Double.MaxValue"/>.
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
				// Text that does not parse, such as "", "-" or "1e" while typing, reads as 0
				// instead of throwing.
				return double.TryParse(Text, out val) ? val : 0;
			}
			set
			{
				if (value < _minValue || value > _maxValue)
				{
					throw new ArgumentOutOfRangeException("value", "value is too big or too small.");
				}
				// base.Text is needed because this class's Text setter ignores assignments.
				base.Text = value.ToString();
				CheckTextOnIntegerity();
			}
		}

		/// <summary>
		/// Gets or sets text which is the current contents of the <see cref="Control"/>.
		/// </summary>
		/// <returns>
		/// The text associated with this control.
		/// </returns>
		public override string Text
		{
			get { return base.Text; }
			// Assignments are dropped, so the text changes only by typing or through Value.
			set { }
		}

		#region ValueChanged event

		/// <summary>
		/// Occurs when value is changed.
		/// </summary>
		public event EventHandler<EventArgs> ValueChanged;

		/// <summary>
		/// Raises the ValueChanged event.
		/// </summary>
		protected virtual void OnValueChanged()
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
		/// Initializes a new instance of the <see cref="NumericTextBox"/> class.
		/// </summary>
		public NumericTextBox()
		{
			// Must run before the limits are widened. Both limits are still 0 here, so 0 is the
			// only value the Value setter accepts.
			Value = 0;
			IntegerOnly = false;
			MinValue = double.MinValue;
			MaxValue = double.MaxValue;
		}

		/// <summary>
		/// Raises the <see cref="E:System.Windows.Forms.Control.KeyPress"/> event.
		/// </summary>
		/// <param name="e">A <see cref="T:System.Windows.Forms.KeyPressEventArgs"/> that contains the event data.</param>
		protected override void OnKeyPress(System.Windows.Forms.KeyPressEventArgs e)
		{
			// Control characters such as Backspace skip the parse and range checks.
			if (char.IsControl(e.KeyChar))
			{
				base.OnKeyPress(e);
				return;
			}

			// This is the text as it would read once the key replaces the selection. For example,
			// "12" with the caret at the end and "5" typed gives "125".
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

			// A lone sign does not parse, so it is accepted here to let a negative number be
			// started.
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
					// "1.5e" does not parse but "1.5e0" does, so a trailing exponent marker is
					// tested with a 0 appended. This applies only at the end of the text.
					testStr += "0";
				}
			}

			// allow sign at the end of text (e.g. sign of exponent)
			string keyStr = e.KeyChar.ToString();
			if (SelectionStart == Text.Length)
			{
				if (keyStr == nfi.NegativeSign || keyStr == nfi.PositiveSign)
				{
					// In the same way, "1e-" is tested as "1e-0".
					testStr += "0";
				}
			}

			double val;
			if (!double.TryParse(testStr, out val))
			{
				e.Handled = true;
				return;
			}

			// Rejects any key that would leave the value outside [MinValue, MaxValue].
			if (val < _minValue || val > _maxValue)
			{
				e.Handled = true;
			}
		}

		/// <summary>
		/// Raises the <see cref="E:System.Windows.Forms.Control.TextChanged"/> event.
		/// </summary>
		/// <param name="e">A <see cref="T:System.EventArgs"/> that contains the event data.</param>
		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);
			// ValueChanged fires on every text change: typed, set through Value, or made by
			// truncation.
			OnValueChanged();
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

				// Truncates rather than rounds: "12.7" becomes "12" and "-0.5" becomes "-0".
				base.Text = Text.Substring(0, index);
			}
		}
	}
}
