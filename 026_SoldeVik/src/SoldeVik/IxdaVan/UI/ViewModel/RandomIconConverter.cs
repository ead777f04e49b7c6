/*
 * Converts a bound value into a randomly picked entry of a resource dictionary loaded from Source.
 * Setting Source loads the dictionary at once; a failed load is written to the console and leaves
 * any earlier dictionary in place. Convert returns the input unchanged while no dictionary is
 * loaded, and binding back always throws.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public sealed class RandomIconConverter : IValueConverter
    {
        public string Source
        {
            get { return _source; }
            set
            {
                _source = value;
                InitializeDict();
            }
        }

        private void InitializeDict()
        {
            try
            {
                var dictionary = new ResourceDictionary();
                dictionary.Source = new Uri(Source, UriKind.RelativeOrAbsolute);
                Resources = dictionary;
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
            }
        }

        private string _source;

        private ResourceDictionary Resources { get; set; }

        public Object Convert(Object value,
                              Type targetType,
                              Object parameter,
                              CultureInfo culture)
        {
            if (Resources == null)
                return value;
            // pick one of the icons randomly
            var rnd = new Random(Guid.NewGuid().GetHashCode());
            // Next(Count) yields 0 to Count-1; for an empty dictionary it yields 0, and
            // FirstOrDefault then returns null.
            var r = rnd.Next(Resources.Count);
            return Resources.Values.OfType<Object>().Skip(r).
                             FirstOrDefault();
        }

        public Object ConvertBack(Object value,
                                  Type targetType,
                                  Object parameter,
                                  CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
