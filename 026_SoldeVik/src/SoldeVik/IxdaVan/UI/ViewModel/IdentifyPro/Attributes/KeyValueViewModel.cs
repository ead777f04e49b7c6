/*
 * Holds an immutable pair of an arbitrary key object and its text, both fixed in the constructor
 * and exposed only through getters.
 */
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.IxdaVan.Tools.IdentifyPro.Attributes;

namespace SoldeVik.IxdaVan.UI.ViewModel.IdentifyPro.Attributes
{
    public class KeyValueViewModel : XtBaseVM
    {
        public KeyValueViewModel(object key, string value)
        {
            Key = key;
            Value = value;
        }

        public object Key { get; }

        public string Value { get; }
    }
}
