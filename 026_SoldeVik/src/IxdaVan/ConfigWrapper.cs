/*
 * Tracks pending edits to a TopConfig and commits them. DynamicConfig is built from Config on
 * first access and subscribed to its PropertyChanged, so edits are only tracked once it has been
 * read. Each change notification compares the dynamic value with the original through reflection
 * and updates changedProps. CommitChanges then writes only those properties back to Config and
 * signals that changes were applied.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using SoldeVik.Utils.Configurator;
using SoldeVik.Utils.Configurator.Configs.Base;

namespace IxdaVan
{
  internal class ConfigWrapper
  {
    private DynamicObject<TopConfig> wrappedTypedObject;
    private TopConfig config;
    /// <summary>
    /// Holds each property name at most once, and only while its dynamic value differs from the
    /// original; HasChanges and HasChangedProperty read it.
    /// </summary>
    private readonly List<string> changedProps = new List<string>();

    internal TopConfig Config
    {
      get => config;
      private set => config = value;
    }

    internal DynamicObject<TopConfig> DynamicConfig
    {
      get
      {
        if (wrappedTypedObject != null)
          return wrappedTypedObject;

        wrappedTypedObject = ConfigConverter.CreateConfigDynamicObject(Config);
        wrappedTypedObject.PropertyChanged += OnWrappedPropertyChanged;
        return wrappedTypedObject;
      }
    }

    internal string ConfigName => Config.Name;

    internal ConfigGroup ConfigGroup => Config.Group;

    internal bool HasChanges => changedProps.Count > 0;

    internal ConfigWrapper(TopConfig config) => Config = config;

    internal bool HasChangedProperty(string name)
    {
      return changedProps.Any(o=> string.Equals(o, name, StringComparison.InvariantCulture));
    }

    internal string ValidateConfig()
    {
      return DynamicConfig.WrappedTypedObject.Validate();
    }

    internal void CommitChanges()
    {
      TopConfig wrapped = DynamicConfig.WrappedTypedObject;

      wrapped.ApplyChanges();

      // Only listed properties are written back, each read by name from the dynamic object after
      // ApplyChanges has run on the wrapped object.
      foreach (string changedProp in changedProps)
      {
        object propValue = DynamicConfig[changedProp];
        ReflectionUtils.SetValue(config, changedProp, propValue);
      }

      config.InvokeChangesApplied();

      // Cleared last, so HasChanges is false after a commit.
      changedProps.Clear();
    }

    private void OnWrappedPropertyChanged(object o, PropertyChangedEventArgs propertyChangedEventArgs)
    {
      object originalValue = ReflectionUtils.GetValue(config, propertyChangedEventArgs.PropertyName);
      object wrappedValue = DynamicConfig[propertyChangedEventArgs.PropertyName];

      // Two nulls count as equal, so setting a value back to its original removes the name, and an
      // edit followed by a revert leaves HasChanges false.
      if ((wrappedValue == null && originalValue == null) ||
        wrappedValue != null && wrappedValue.Equals(originalValue))
      {
        changedProps.Remove(propertyChangedEventArgs.PropertyName);
        return;
      }

      if (!changedProps.Contains(propertyChangedEventArgs.PropertyName))
        changedProps.Add(propertyChangedEventArgs.PropertyName);
    }
  }
}
