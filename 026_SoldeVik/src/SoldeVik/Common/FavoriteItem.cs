/*
 * Holds one favorite entry that maps to XML through its attributes and raises PropertyChanged
 * whenever a property is set to a different value. Two entries are equal when their guid and name
 * match ignoring case and their index and group flag match exactly.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using SoldeVik.Utils.Attributes;

namespace SoldeVik.Common
{
    [NotInternalized]
    public class FavoriteItem : INotifyPropertyChanged, IEquatable<FavoriteItem>
    {
        private int _index;
        private string _name;
        private string _guid;
        private bool _group;
        public event PropertyChangedEventHandler PropertyChanged;
        public FavoriteItem()
        {}

        [XmlElement("Index")]
        public int Index
        {
            get { return _index; }
            // Setting the same value again raises no event, and CallerMemberName supplies the
            // property name to OnPropertyChanged.
            set { if (_index != value) { _index = value; OnPropertyChanged(); } }
        }

        [XmlAttribute("Name")]
        public string Name
        {
            get { return _name; }
            set { if (_name != value) { _name = value; OnPropertyChanged(); } }
        }

        [XmlElement("Guid")]
        public string Guid
        {
            get { return _guid; }
            set { if (_guid != value) { _guid = value; OnPropertyChanged(); } }
        }

        [XmlElement("Group")]
        public bool Group
        {
            get { return _group; }
            set { if (_group != value) { _group = value; OnPropertyChanged(); } }
        }

        public override bool Equals(object obj)
        {
            // A null or non-FavoriteItem argument becomes null, which the typed Equals reports as
            // unequal.
            return Equals(obj as FavoriteItem);
        }

        public override int GetHashCode()
        {
            // Only the lowercased guid feeds the hash, with null treated as empty.
            return 899 ^ (Guid ?? string.Empty).ToLower().GetHashCode();
        }

        public bool Equals(FavoriteItem other)
        {
            if (other == null)
                return false;

            if (ReferenceEquals(this, other))
                return true;

            // Case is ignored under the current culture, so "ABC" and "abc" match.
            if (string.Compare(Guid, other.Guid, StringComparison.CurrentCultureIgnoreCase) == 0 && 
                string.Compare(Name, other.Name, StringComparison.CurrentCultureIgnoreCase) == 0 && Index == other.Index)
                return Group == other.Group;

            return false;
        }

        protected virtual void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName]string propertyName = null)
        {
            // The local copy keeps the invoke from hitting null if the last handler unsubscribes
            // after the check.
            var handler = PropertyChanged;
            handler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
