using System;

namespace SoldeVik.Utils.Configurator.Attributes
{
    /// <summary>
    /// Attribute to manage the value name in registry of a specific propery
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ConfigValueNameAttribute : Attribute
    {
        private string _valueName;

        public string ValueName
        {
            get { return _valueName; }
            set { _valueName = value; }
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="valueName"></param>
        public ConfigValueNameAttribute(string valueName)
        {
            ValueName = valueName;
        }
    }
}
