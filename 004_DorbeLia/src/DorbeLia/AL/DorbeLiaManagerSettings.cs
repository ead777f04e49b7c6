using System;
using System.Xml.Serialization;

namespace DorbeLia.AL
{
    /// <summary>
    /// Represents the act of serializing and deserializing DorbeLiaManager settings for the IxdaVan Addin.
    /// </summary>
    [Serializable]
    public class DorbeLiaManagerSettings
    {
        /// <summary>
        /// Both arrays stay null until assigned, so readers must handle null as well as an empty
        /// array, for example when an element is absent from the XML.
        /// </summary>
        private SoldeVikActionSettings[] _actionSettings = null;
        private NavigatorSettings[] _navigatorSettings = null;

        /// <summary>
        /// Not used by IxdaVan.
        /// </summary>
        public DorbeLiaManagerSettings() { }

        /// <summary>
        /// Block of DorbeLia settings.
        /// </summary>
        [XmlArray("DorbeLia")]
        public NavigatorSettings[] NavigatorSettings
        {
            get { return _navigatorSettings; }
            set { _navigatorSettings = value; }
        }

        /// <summary>
        /// Block of SoldeVikAction settings.
        /// </summary>
        [XmlArray("SoldeVikAction")]
        public SoldeVikActionSettings[] ActionSettings
        {
            get { return _actionSettings; }
            set { _actionSettings = value; }
        }
    }

    /// <summary>
    /// Represents the act of serializing and deserializing DorbeLia settings.
    /// </summary>
    [Serializable]
    public class NavigatorSettings
    {
        private string _name;
        /// <summary>
        /// Held as object so each navigator can store its own data. The runtime type of the stored
        /// value decides whether and how it serializes.
        /// </summary>
        private object _rawData;

        /// <summary>
        /// Not used by IxdaVan.
        /// </summary>
        public NavigatorSettings() { }

        /// <summary>
        /// Contains raw settings data for the DorbeLia.
        /// </summary>
        public object Settings
        {
            get { return _rawData; }
            set { _rawData = value; }
        }

        /// <summary>
        /// The guid of the DorbeLia component that owns the objects in the Settings property.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
    }

    /// <summary>
    /// Represents the act of serializing and deserializing SoldeVikAction settings.
    /// </summary>
    [Serializable]
    public class SoldeVikActionSettings
    {
        /// <summary>
        /// Starts empty rather than null, and the constructor and setter reject null, so Name is
        /// never null.
        /// </summary>
        private string _name = string.Empty;

        /// <summary>
        /// Not used by IxdaVan.
        /// </summary>
        public SoldeVikActionSettings() { }

        /// <summary>
        /// Throws for a null name; an empty name is accepted.
        /// </summary>
        public SoldeVikActionSettings(string name, bool isFavorite)
        {
            if (name == null)
                throw new ArgumentNullException("name");
            _name = name;
            IsFavorite = isFavorite;
        }

        public bool IsFavorite { get; set; }

        /// <summary>
        /// The Name of the SoldeVikAction.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value");
                _name = value;
            }
        }
    }
}
