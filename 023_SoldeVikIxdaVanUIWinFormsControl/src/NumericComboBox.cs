using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

namespace SoldeVik.IxdaVan.UI.WinFormsControls
{
    /// <summary>
    /// Value is read back by parsing Text, so the control holds no separate number; whatever the
    /// user types is the value once it parses.
    /// </summary>
    [DefaultEvent("ValueChanged")]
    [DefaultProperty("Value")]
    public class NumericComboBox : ComboBox
    {
        /// <summary>
        /// Kept so that _minValue &lt;= _maxValue after any setter runs; each setter moves the
        /// other bound when they would cross.
        /// </summary>
        private double _minValue;
        private double _maxValue;
        private bool _integerOnly;

        /// <summary>
        /// Only integer values exclude symbol of decimal separator
        /// </summary>
        [DefaultValue(false)]
        public bool IntegerOnly
        {
            get { return this._integerOnly; }

            set
            {
                this._integerOnly = value;
                CheckTextOnIntegerity();
            }
        }

        /// <summary>
        /// Represent minimal value of current control
        /// </summary>
        [DefaultValue(double.MinValue)]
        public double MinValue
        {
            get { return this._minValue; }

            set
            {
                // Raising the minimum above the current value pulls Value up to it, which rewrites
                // Text and raises ValueChanged.
                this._minValue = value;
                if (this._maxValue < this._minValue)
                {
                    this._maxValue = this._minValue;
                }

                // While the constructor runs, Value is 0 and both bounds are still 0, so setting
                // MinValue to double.MinValue leaves the value alone.
                if (Value < this._minValue)
                {
                    Value = this._minValue;
                }
            }
        }

        /// <summary>
        /// Represent maximum value of current control
        /// </summary>
        [DefaultValue(double.MaxValue)]
        public double MaxValue
        {
            get { return this._maxValue; }

            set
            {
                // Lowering the maximum below the minimum drags the minimum down with it, e.g. Min
                // 5 then Max 3 leaves both at 3.
                this._maxValue = value;
                if (this._minValue > this._maxValue)
                {
                    this._minValue = this._maxValue;
                }

                if (Value > this._maxValue)
                {
                    Value = this._maxValue;
                }
            }
        }

        /// <summary>
        /// Represent value of current control
        /// </summary>
        [DefaultValue(0d)]
        public double Value
        {
            get
            {
                double value;
                // Text that does not parse (empty, a lone sign) reads as 0, which may lie outside
                // the range.
                if (!double.TryParse(Text, out value))
                {
                    return default(double);
                }
                else
                {
                    return value;
                }
            }

            set
            {
                if (value < this._minValue || value > this._maxValue)
                {
                    // Unlike MinValue and MaxValue, this setter rejects out-of-range input rather
                    // than clamping it.
                    throw new ArgumentOutOfRangeException("value", "value is too big or too small.");
                }

                // Writing Text raises OnTextChanged and so ValueChanged; CheckTextOnIntegerity may
                // then write Text again and raise it a second time.
                Text = value.ToString();
                CheckTextOnIntegerity();
            }
        }

        /// <summary>
        /// Occurs when value of the current control is changed.
        /// </summary>
        public event EventHandler<EventArgs> ValueChanged;

        /// <summary>
        /// Constructs the object.
        /// </summary>
        public NumericComboBox()
        {
            // Runs before the bounds are set, while both are still 0, so only 0 passes the range
            // check here.
            Value = 0;
            IntegerOnly = false;
            // MinValue is set before MaxValue; in the other order, MaxValue = double.MaxValue
            // would first raise the minimum to double.MaxValue, and MinValue would then pull the
            // maximum back down.
            MinValue = double.MinValue;
            MaxValue = double.MaxValue;
        }

        /// <summary>
        ///  Call method which is raised when ValueChanged event occurred.
        /// </summary>
        /// <param name="args">Information about event.</param>
        protected virtual void OnValueChanged(EventArgs args)
        {
            EventHandler<EventArgs> handler = ValueChanged;

            if (handler != null)
            {
                handler(this, args);
            }
        }

        /// <summary>
        /// Handled keydown event.
        /// </summary>
        /// <param name="e"><see cref="OnKeyDown"/>.</param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                UpdateSelectedItem();
            }

            base.OnKeyDown(e);
        }

        /// <summary>
        /// <see cref="OnLostFocus"/>.
        /// </summary>
        /// <param name="e"><see cref="OnLostFocus"/>.</param>
        protected override void OnLostFocus(EventArgs e)
        {
            UpdateSelectedItem();
            base.OnLostFocus(e);
        }

        /// <summary>
        /// Called when a character is being handled.
        /// </summary>
        /// <param name="e"><see cref="OnKeyPress"/>.</param>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            // Backspace and other control characters skip validation so that editing can always
            // shorten the text.
            if (char.IsControl(e.KeyChar))
            {
                base.OnKeyPress(e);
                return;
            }
            // Builds the text as it would look after the keystroke replaces the selection, e.g.
            // "12" with the caret after "1" and 'x' typed gives "1x2".
            string tmpUpdatedText = this.Text.Substring(0, this.SelectionStart) + e.KeyChar + this.Text.Substring(this.SelectionStart + this.SelectionLength);
            var culture = CultureInfo.CurrentCulture.NumberFormat;

            if (this._integerOnly && culture.NumberDecimalSeparator.Equals(e.KeyChar.ToString()))
            {
                e.Handled = true;
                return;
            }

            // A lone sign does not parse, yet it must be accepted or a negative number could never
            // be typed.
            if (tmpUpdatedText.Length == 1) // If string contains only one symbol
            {
                if (tmpUpdatedText == culture.NegativeSign || tmpUpdatedText == culture.PositiveSign)
                {
                    base.OnKeyPress(e);
                    return;
                }
            }

            // A trailing exponent such as "1e" does not parse; adding "0" tests "1e0" so that
            // typing can continue.
            if (this.SelectionStart == this.Text.Length)
            {
                if (e.KeyChar == 'e' || e.KeyChar == 'E') // In this case value of text is not being diven into double by method double.TryParse
                {
                    tmpUpdatedText += "0";
                }
            }

            if (this.SelectionStart == this.Text.Length)
            {
                // Likewise "1e-" is tested as "1e-0". A sign anywhere else in the text still has
                // to parse.
                if (e.KeyChar.ToString() == culture.NegativeSign || e.KeyChar.ToString() == culture.PositiveSign)
                {
                    tmpUpdatedText += "0";
                }
            }

            double resultValue;
            if (!double.TryParse(tmpUpdatedText, out resultValue))
            {
                e.Handled = true;
                return;
            }

            // Every keystroke is kept in range, so a value such as 15 with a minimum of 10 cannot
            // be typed one digit at a time ("1" is refused).
            if (resultValue < this._minValue || resultValue > this._maxValue)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// <see cref="OnTextChanged"/>.
        /// </summary>
        /// <param name="e"><see cref="OnTextChanged"/>.</param>
        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            OnValueChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Ensures that the Items collection contains this value then sets the selected index.
        /// </summary>
        private void UpdateSelectedItem()
        {
            if (IntegerOnly)
            {
                // In integer mode the value is truncated toward zero, e.g. 3.9 becomes 3, and
                // items are stored boxed as int.
                var val = (int)Value;

                // The unboxing cast needs SelectedItem to be a boxed int; items added in the other
                // mode are boxed doubles.
                if (SelectedItem != null && (int)SelectedItem == Value)
                {
                    return; //return because inner value of selected item and the value is of ComboBox are the same
                }

                // Items.Contains compares boxed values with Equals, so an int 3 and a double 3.0
                // count as different items.
                if (!Items.Contains(val))
                {
                    Items.Add(val);
                }

                SelectedItem = val;
                return;
            }

            else
            {
                double val = Value;

                if (SelectedItem != null && (double)SelectedItem == Value)
                {
                    return; //return because inner value of selected item and the value is of ComboBox are the same
                }

                if (!Items.Contains(val))
                {
                    Items.Add(val);
                }

                SelectedItem = val;
            }
        }

        /// <summary>
        /// Converts double text number to integer number.
        /// </summary>
        private void CheckTextOnIntegerity()
        {
            // Cuts the text at the first culture decimal separator, e.g. "12.7" becomes "12"; this
            // truncates and does not round.
            if (!this._integerOnly)
            {
                return;
            }

            int pointIndex = this.Text.IndexOf(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);

            if (pointIndex < 0)
            {
                return;
            }

            this.Text = this.Text.Substring(0, pointIndex);
        }
    }
}
