/*
 * Class-level attribute that carries one name string, set at construction and exposed read-only
 * through Name.
 */
using System;

namespace MetadataEditor.Common
{
    [AttributeUsage(AttributeTargets.Class)]
    [Serializable]
    public class MetadataPanelAttribute : System.Attribute
    {
        private readonly string _name;

        public MetadataPanelAttribute(string name)
        {
            _name = name;
        }

        public string Name
        {
            get { return _name; }
        }
    }
}
