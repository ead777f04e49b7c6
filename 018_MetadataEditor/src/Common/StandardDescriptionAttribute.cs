/*
 * Assembly-level attribute that describes a standard by three strings: a name, a friendly name and
 * the path of its default settings resource. All three are required and cannot change after
 * construction.
 */
using System;

namespace MetadataEditor.Common
{
    [Serializable]
    [System.Runtime.InteropServices.ComVisible(true)]
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = false, Inherited = false)]
    public class StandardDescriptionAttribute : System.Attribute
    {
        private readonly string _name;
        private readonly string _friendlyName;
        private readonly string _defaultSettingsResource;

        public StandardDescriptionAttribute(string name, string friendlyName, string defaultSettingsResourcePath)
        {
            // Each argument is checked on its own, so the exception names the first null one;
            // empty strings are accepted.
            if (name == null)
                throw new ArgumentNullException(nameof(name));
            if (friendlyName == null)
                throw new ArgumentNullException(nameof(friendlyName));
            if (defaultSettingsResourcePath == null)
                throw new ArgumentNullException(nameof(defaultSettingsResourcePath));

            _name = name;
            _friendlyName = friendlyName;
            _defaultSettingsResource = defaultSettingsResourcePath;
        }

        public string Name
        {
            get { return _name; }
        }

        public string FriendlyName
        {
            get { return _friendlyName; }
        }

        public string DefaultSettingsResource
        {
            get { return _defaultSettingsResource; }
        }
    }
}
