/*
 * Top-level configuration unit that pairs a set of settings with the IConfigManager that loads and
 * saves them. Callers read the values with LoadPropertes, check them with Validate, store them
 * with ApplyChanges and may then raise ChangesApplied through InvokeChangesApplied; ApplyChanges
 * itself only calls Save. The metadata properties are hidden with Browsable(false) and are also
 * listed as not to be converted.
 */
using System;
using System.ComponentModel;
using SoldeVik.Utils.Configurator.ConfigManager;

namespace SoldeVik.Utils.Configurator.Configs.Base
{
    public abstract class TopConfig : Config
    {
        [Browsable(false)]
        public abstract ConfigGroup Group { get; }

        [Browsable(false)]
        public abstract string Name { get; }

        public event EventHandler ChangesApplied;

        protected TopConfig(IConfigManager configManager)
        {
            ConfigManager = configManager;
        }

        [Browsable(false)]
        public IConfigManager ConfigManager { get; private set; }

        [Browsable(false)]
        public virtual String ToolTip
        {
            get { return String.Empty; }
        }

        [Browsable(false)]
        public virtual String Message
        {
            get { return String.Empty; }
        }

        /// <summary>
        /// Null means no help topic is set; UpdateNotificationConfig overrides it with a fixed id.
        /// </summary>
        public virtual int? GetHelpId()
        {
            return null;
        }

        public virtual void LoadPropertes()
        {
            // Loading without a manager fails with ApplicationException instead of failing inside
            // Load.
            if (ConfigManager == null)
            {
                throw new ApplicationException("ConfigManager is null");
            }

            ConfigManager.Load(this);
        }

        public virtual void ApplyChanges()
        {
            ConfigManager.Save(this);
        }

        public void InvokeChangesApplied()
        {
            OnChangesApplied();
        }

        /// <summary>
        /// An empty string means the values are valid; any other text is the error message.
        /// </summary>
        public virtual string Validate()
        {
            return String.Empty;
        }

        public override System.Collections.Generic.List<string> GetNotConvertedPropertyNames()
        {
            var notConvertedPropertyNamesAsIConfigValue = new System.Collections.Generic.List<string>();
            // Names are taken through ReflectionUtils.GetName from lambda expressions over the
            // properties rather than from literal strings.
            notConvertedPropertyNamesAsIConfigValue.Add(ReflectionUtils.GetName(() => Name));
            notConvertedPropertyNamesAsIConfigValue.Add(ReflectionUtils.GetName(() => Group));
            notConvertedPropertyNamesAsIConfigValue.Add(ReflectionUtils.GetName(() => ConfigManager));
            notConvertedPropertyNamesAsIConfigValue.Add(ReflectionUtils.GetName(() => ToolTip));
            notConvertedPropertyNamesAsIConfigValue.Add(ReflectionUtils.GetName(() => Message));
            return notConvertedPropertyNamesAsIConfigValue;
        }

        protected virtual void OnChangesApplied()
        {
            // Copying the delegate first keeps a handler removed on another thread between the
            // check and the call from causing a NullReferenceException.
            var handler = ChangesApplied;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }
    }
}
