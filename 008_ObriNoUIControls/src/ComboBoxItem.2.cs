/*
 * Pairs a value with a display caption, so a combo box shows the caption while code reads the
 * value. It can also fill a ComboBox with one such item per enum member. Equality and hashing look
 * only at the value, so two items with different captions compare equal. The FillComboBox
 * overloads without a Type pass typeof(T) to the Type-taking version. That version builds each
 * caption from the member name, optionally cutting off a prefix and splitting the name at
 * uppercase letters.
 */
using System;
using System.Text;
using System.Windows.Forms;

namespace ObriNo.UI.Controls
{
    public class ComboBoxItem<T>
    {
        private readonly T _value;
        private readonly string _capture;

        public T Value { get { return _value; } }

        public string Capture { get { return _capture; } }

        /// <summary>
        /// The caption defaults to value.ToString(), so a null reference value throws here.
        /// </summary>
        public ComboBoxItem(T value)
            : this(value, value.ToString())
        {
        }

        public ComboBoxItem(T value, string capture)
        {
            _value = value;
            _capture = capture;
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
            // Equality delegates to the value's own Equals, so captions play no part.
            return other.Value.Equals(Value);
        }

        public override int GetHashCode()
        {
            // A default value (null for reference types) hashes to 0, so GetHashCode is never
            // called on a null value.
            if (object.Equals(Value, default(T)))
                return 0;
            return Value.GetHashCode();
        }

        public static explicit operator T(ComboBoxItem<T> item)
        {
            return item.Value;
        }

        public static void FillComboBox(ComboBox comboBox, int captionStartIndex)
        {
            // Splitting is off, so the empty separator is never used.
            FillComboBox(comboBox, captionStartIndex, false, string.Empty);
        }

        public static void FillComboBox(ComboBox comboBox, int captionStartIndex, bool splitByUpperCase)
        {
            // With splitting on, words are joined by a single space.
            FillComboBox(comboBox, captionStartIndex, splitByUpperCase, " " );
        }

        public static void FillComboBox(ComboBox comboBox, int captionStartIndex, bool splitByUpperCase, string splitStr)
        {
            FillComboBox(comboBox, typeof(T), captionStartIndex, splitByUpperCase, splitStr);
        }

        public static void FillComboBox(ComboBox comboBox, Converter<T, string> converter)
        {
            // One item per member of T, with the caption produced by the converter; T must be an
            // enum type or Enum.GetValues throws.
            foreach (T value in Enum.GetValues(typeof(T)))
                comboBox.Items.Add(new ComboBoxItem<T>(value, converter(value)));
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
            string caption;

            foreach (object value in Enum.GetValues(enumType))
            {
                caption = Enum.GetName(enumType, value);

                // Strips a fixed-length prefix only when the name is longer than it, e.g. "ctRed"
                // with index 2 gives "Red". A name no longer than the index is kept whole.
                if (caption.Length > captionStartIndex)
                    caption = caption.Substring(captionStartIndex);

                if (splitByUpperCase)
                    caption = SplitCaptionByUpperCase(caption, splitStr);

                // The boxed enum value is cast to T, so enumType has to match T.
                comboBox.Items.Add(new ComboBoxItem<T>((T)value, caption));
            }
        }

        /// <summary>
        /// Puts splitStr before every uppercase letter except the first character. For "DarkRed"
        /// with " ", 'R' at index 4 flushes "Dark " and the tail gives "Dark Red". With "ABc", the
        /// result is "A Bc".
        /// </summary>
        private static string SplitCaptionByUpperCase(string caption, string splitStr)
        {
            StringBuilder builder = new StringBuilder(caption.Length);
            int startIndex = 0;

            for (int i = 0; i < caption.Length; i++)
            {
                if (char.IsUpper(caption, i))
                {
                    if (startIndex < i)
                    {
                        builder.Append(caption.Substring(startIndex, i - startIndex));
                        builder.Append(splitStr);
                    }

                    startIndex = i;
                }
            }

            // For a non-empty caption, startIndex always points inside it, so this appends the
            // last word, which gets no separator after it.
            if (startIndex < caption.Length)
            {
                builder.Append(caption.Substring(startIndex));
                caption = builder.ToString();
            }
            else
                caption = builder.ToString(0, builder.Length - splitStr.Length);

            return caption;
        }
    }
}
