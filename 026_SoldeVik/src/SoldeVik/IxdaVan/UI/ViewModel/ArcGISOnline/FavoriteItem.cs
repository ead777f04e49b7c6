/*
 * Holds one favorite portal entry as a bindable record that XmlSerializer can read and write.
 * Guid, Group and Index map to XML elements, while Caption, Name and the other descriptive fields
 * map to attributes. Only Guid, Name, Group and Index raise PropertyChanged, and only when the new
 * value differs from the stored one. Equals compares those same four fields, and the hash uses
 * Guid alone.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

namespace SoldeVik.IxdaVan.UI.ViewModel.ArcGISOnline
{
    public class FavoriteItem : INotifyPropertyChanged, IEquatable<FavoriteItem>
    {
        #region Properties

        public string PortalUrl { get; set; } = "";

        #region Mapped

        [XmlElement("Guid")]
        public string Guid
        {
            get => _guid;
            set
            {
                // Strings are compared ordinally here, so assigning the same text again raises no
                // event.
                if (_guid == value) return;
                _guid = value;
                OnPropertyChanged();
            }
        }
        [XmlAttribute("Caption")]
        public string Caption { get; set; }
        [XmlAttribute("ThumbnailPath")]
        public string ThumbnailPath { get; set; }
        [XmlAttribute("Description")]
        public string Description { get; set; }
        [XmlAttribute("Summary")]
        public string Summary { get; set; }
        [XmlAttribute("Tags")]
        public string[] Tags { get; set; }
        [XmlAttribute("PortalItemType")]
        public int PortalItemType { get; set; }
        [XmlAttribute("Name")]
        public string Name
        {
            get => _name;
            set
            {
                if (_name == value) return;
                _name = value;
                OnPropertyChanged();
            }
        }
        [XmlElement("Group")]
        public bool Group
        {
            get => _group;
            set
            {
                if (_group == value) return;
                _group = value;
                OnPropertyChanged();
            }
        }
        [XmlElement("Index")]
        public int Index
        {
            get => _index;
            set
            {
                if (_index == value) return;
                _index = value;
                OnPropertyChanged();
            }
        }

        #endregion Mapped
        #endregion Properties

        #region Fields

        private string _guid;
        private string _name;
        private bool _group;
        private int _index;
        #endregion

        /// <summary>
        /// Any object that is not a FavoriteItem becomes null here and therefore compares unequal.
        /// </summary>
        public override bool Equals(object obj) => Equals(obj as FavoriteItem);

        /// <summary>
        /// Only Guid feeds the hash, with null treated as empty and lowercased, so Guids differing
        /// only in letter case hash alike. Items that differ only in Name, Index or Group simply
        /// share a hash.
        /// </summary>
        public override int GetHashCode() => 0x383 ^ (Guid ?? string.Empty).ToLower().GetHashCode();

        public bool Equals(FavoriteItem other)
        {
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;
            // Guid and Name are compared ignoring case under the current culture, so "ABC" matches
            // "abc". Caption, Tags, PortalUrl and the other fields play no part in equality.
            if (0 == string.Compare(Guid, other.Guid, StringComparison.CurrentCultureIgnoreCase) &&
                0 == string.Compare(Name, other.Name, StringComparison.CurrentCultureIgnoreCase) &&
                Index == other.Index &&
                Group == other.Group) return true;
            return false;
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Copying the handler to a local keeps a concurrent unsubscribe from nulling it
            // between the check and the call.
            var changed = PropertyChanged;
            changed?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
