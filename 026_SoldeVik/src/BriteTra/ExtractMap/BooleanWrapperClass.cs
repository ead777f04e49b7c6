using System.Windows;

namespace BriteTra.ExtractMap
{
    public class BooleanWrapperClass : DependencyObject
    {
        private string _name;

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public bool BooleanValue
        {
            get { return (bool)GetValue(BooleanValueProperty); }
            set { SetValue(BooleanValueProperty, value); }
        }

        // Using a DependencyProperty as the backing store for BooleanValue.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty BooleanValueProperty =
            DependencyProperty.Register("BooleanValue", typeof(bool), typeof(BooleanWrapperClass), new PropertyMetadata((o, e) => { }));
    }
}
