/*
 * A value paired with its display text for list controls, plus helpers that fill a ComboBox with
 * one item per enum member. ToString returns the caption, so the combo box shows the caption.
 * Equality and hashing use only the value, so items with the same value match whatever their text.
 * Captions come from a converter or from the member name, optionally with a prefix cut off and
 * split at capital letters.
 */
using System;
using System.Windows.Forms;

namespace SoldeVik.IxdaVan.UI.WinFormsControls
{
    public class ComboBoxItem<T>
    {
        readonly T _value;
        readonly string _capture;

        public T Value { get { return _value; } }

        public string Capture { get { return _capture; } }

        /// <summary>
        /// Without a caption, the value's own string form is used.
        /// </summary>
        public ComboBoxItem(T value)
            : this(value, Convert.ToString(value))
        { }

        public ComboBoxItem(T value, string capture)
        {
            _value = value;
            _capture = capture;
        }

        /// <summary>
        /// An explicit cast lets a selected item be turned back into its value.
        /// </summary>
        public static explicit operator T(ComboBoxItem<T> item)
        {
            return item.Value;
        }

        public override string ToString()
        {
            return _capture;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as ComboBoxItem<T>);
        }

        public bool Equals(ComboBoxItem<T> other)
        {
            if (other == null)
                return false;
            // Only the values are compared; two items with different captions but equal values are
            // equal.
            return Equals(Value, other.Value);
        }

        public override int GetHashCode()
        {
            // The default value hashes to 0, which also covers a null reference value.
            if (!Equals(Value, default(T)))
                return Value.GetHashCode();
            return 0;
        }

        public static void FillComboBox(ComboBox comboBox, int captionStartIndex)
        {
            // With splitting off, the empty separator is never used.
            FillComboBox(comboBox, captionStartIndex, false, string.Empty);
        }

        public static void FillComboBox(ComboBox comboBox, int captionStartIndex, bool splitByUpperCase)
        {
            FillComboBox(comboBox, captionStartIndex, splitByUpperCase, " ");
        }

        public static void FillComboBox(ComboBox comboBox, int captionStartIndex, bool splitByUpperCase, string splitStr)
        {
            FillComboBox(comboBox, typeof(T), captionStartIndex, splitByUpperCase, splitStr);
        }

        public static void FillComboBox(ComboBox comboBox, Converter<T, string> converter)
        {
            if (comboBox == null)
                throw new ArgumentNullException("comboBox");

            // BeginUpdate/EndUpdate stop the combo box from redrawing after each added item;
            // finally ends the update even if the converter throws.
            comboBox.BeginUpdate();
            try
            {
                // Enum.GetValues is applied to T, so T must be an enum type here.
                foreach (T value in Enum.GetValues(typeof(T)))
                    comboBox.Items.Add(new ComboBoxItem<T>(value, converter(value)));
            }
            finally
            {
                comboBox.EndUpdate();
            }
        }

        public static void FillComboBox(ComboBox comboBox, Type enumType, int captionStartIndex)
        {
            FillComboBox(comboBox, enumType, captionStartIndex, false, string.Empty);
        }

        public static void FillComboBox(ComboBox comboBox, Type enumType, int captionStartIndex, bool splitByUpperCase)
        {
            FillComboBox(comboBox, enumType, captionStartIndex, splitByUpperCase, " ");
        }

        public static void FillComboBox(ComboBox comboBox, Type enumType, int captionStartIndex, bool splitByUpperCase, string splitStr)
        {
            if (comboBox == null)
                throw new ArgumentNullException("comboBox");

            foreach (var value in Enum.GetValues(enumType))
            {
                // The caption starts as the member name. When the name is longer than
                // captionStartIndex, that many leading characters are cut; for example, index 4
                // turns ModeFast into Fast. Shorter names stay whole.
                var capture = Enum.GetName(enumType, value);
                if (capture.Length > captionStartIndex)
                    capture = capture.Substring(captionStartIndex);

                if (splitByUpperCase)
                    capture = SplitCaptionByUpperCase(capture, splitStr);

                // Each boxed value is unboxed to T, so enumType has to be T's own enum type or the
                // cast throws.
                comboBox.Items.Add(new ComboBoxItem<T>((T)value, capture));
            }
        }

        static string SplitCaptionByUpperCase(string caption, string splitStr)
        {
            var sb = new System.Text.StringBuilder(caption.Length);
            int offset = 0;
            for (int i = 0; i < caption.Length; i++)
            {
                // Each capital letter closes the previous run of text and starts a new one.
                if (char.IsUpper(caption, i))
                {
                    // Runs are written only when non-empty, so a leading capital adds no
                    // separator.
                    if (offset < i)
                    {
                        sb.Append(caption.Substring(offset, i - offset));
                        sb.Append(splitStr);
                    }
                    offset = i;
                }
            }

            // Example: DrawModeFixed with a space gives Draw, then Mode, each followed by the
            // space, and the final run Fixed is appended, so the result is Draw Mode Fixed.
            if (offset < caption.Length)
            {
                sb.Append(caption.Substring(offset));
                caption = sb.ToString();
            }
            else
            {
                caption = sb.ToString(0, sb.Length - splitStr.Length);
            }
            return caption;
        }
    }
}
