using System;

namespace SoldeVik.Utils.Configurator.Attributes
{
    /// <summary>
    /// Attribute to Manager the key name in registry of a specific class or field
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Field)]
    public class ConfigKeyNameAttribute : Attribute
    {
        private string _keyName;

        public string KeyName
        {
            get { return _keyName; }
            set { _keyName = value; }
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="keyName"></param>
        public ConfigKeyNameAttribute(string keyName)
        {
            KeyName = keyName;
        }
    }
}
