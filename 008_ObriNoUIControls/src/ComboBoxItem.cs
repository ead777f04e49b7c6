/*
 * Pairs any value with a display caption for combo boxes, which show each item's ToString text. It
 * can also fill a combo box with one item per enum value.
 */
using System;
using System.Windows.Forms;

namespace ObriNo.UI.Controls
{
    public class ComboBoxItem
    {
        private object _value;
        public object Value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;
            }
        }

        private readonly string _capture;
        public string Capture
        {
            get
            {
                return _capture;
            }
        }

        public ComboBoxItem(object value, string capture)
        {
            _value = value;
            _capture = capture;
        }

        public override string ToString()
        {
            return _capture;
        }

        public static void FillComboBox(ComboBox comboBox, Type enumType, int captionStartIndex)
        {
            foreach (object value in Enum.GetValues(enumType))
            {
                string capture = Enum.GetName(enumType, value);

                // The first captionStartIndex characters are cut from each name, so "ModeFast"
                // with 4 gives "Fast"; a name no longer than that is kept whole.
                if (capture.Length > captionStartIndex)
                    capture = capture.Substring(captionStartIndex);

                comboBox.Items.Add(new ComboBoxItem(value, capture));
            }
        }
    }
}
