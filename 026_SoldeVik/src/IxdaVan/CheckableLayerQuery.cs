/*
 * Pairs a LayerQueryItem with a checked flag. Both values are plain stored properties with no
 * validation or change notification, so any caller may read or overwrite them freely.
 */
using BriteTra.Selections;

namespace IxdaVan
{
    internal class CheckableLayerQuery
    {
        LayerQueryItem _current;

        public LayerQueryItem QueryItem
        {
            get
            {
                return _current;
            }
            set
            {
                _current = value;
            }
        }

        bool _isChecked;

        public bool IsChecked
        {
            get
            {
                return _isChecked;
            }
            set
            {
                _isChecked = value;
            }
        }
    }
}
