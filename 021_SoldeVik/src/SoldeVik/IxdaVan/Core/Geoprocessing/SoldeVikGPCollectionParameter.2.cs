using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;

namespace SoldeVik.IxdaVan.Core.Geoprocessing
{
  /// <summary>
  /// GP parameter that encapsulates an enumerator type
  /// </summary>
  /// <typeparam name="T">Enumerator type</typeparam>
  public sealed class SoldeVikGPCollectionParameter<T> : SoldeVikGPCollectionParameter
  {
    private T DefaultValue;
    #region Public Constructors

    /// <summary>
    /// Initializes a new instance of <see cref="SoldeVik.IxdaVan.Core.Geoprocessing.SoldeVikGPCollectionParameter" /> class with the specified <paramref name="name"/> and <paramref name="displayName"/> of type T
    /// </summary>
    /// <param name="name">The name.</param>
    /// <param name="displayName">Display name.</param>
    /// <param name="defaultValue">The default value.</param>
    /// <param name="values">The enumerator values.</param>
    public SoldeVikGPCollectionParameter(string name, string displayName, T defaultValue, params T[] values)
        : this(name, displayName, esriGPParameterType.esriGPParameterTypeOptional, defaultValue, values)
    { }

    /// <summary>
    /// Initializes a new instance of <see cref="SoldeVik.IxdaVan.Core.Geoprocessing.SoldeVikGPCollectionParameter" /> class with the specified <paramref name="name" />, <paramref name="displayName" /> and GP parameter type.
    /// </summary>
    /// <param name="name">The name.</param>
    /// <param name="displayName">Display name.</param>
    /// <param name="type">The type.</param>
    /// <param name="defaultValue">The default value.</param>
    /// <param name="values">The enumerator values.</param>
    public SoldeVikGPCollectionParameter(string name, string displayName, esriGPParameterType type, T defaultValue, params T[] values)
        : this(name, displayName, type, esriGPParameterDirection.esriGPParameterDirectionInput, defaultValue, values)
    { }

    /// <summary>
    /// Initializes a new instance of <see cref="SoldeVik.IxdaVan.Core.Geoprocessing.SoldeVikGPCollectionParameter" /> class with the specified parameters.
    /// </summary>
    /// <param name="name">The name.</param>
    /// <param name="displayName">Display name.</param>
    /// <param name="type">The type.</param>
    /// <param name="direction">The direction.</param>
    /// <param name="defaultValue">The default value.</param>
    /// <param name="values">The enumerator values.</param>
    public SoldeVikGPCollectionParameter(string name, string displayName, esriGPParameterType type, esriGPParameterDirection direction, T defaultValue, params T[] values)
        : base(name, displayName, type, direction)
    {
      // Codes are loaded before the default is set so the default text is already a code in the
      // domain.
      LoadCodes(values);
      this.DefaultValue = defaultValue;
      // The value is stored as the enum member's name, the same text LoadCodes used as code and
      // display name.
      this.Value = defaultValue.ToString();
    }

    #endregion
    /// <summary>
    /// Gets the value given the parameter collection.
    /// </summary>
    /// <param name="paramValues">The parameter values.</param>
    /// <param name="variableManager">The variable manager.</param>
    /// <returns>Enumerator value type <see cref="T"/></returns>
    public T GetValue(IArray paramValues, IGPVariableManager variableManager)
    {
      // Empty or unparseable input falls back to the constructor default, so callers always get a
      // T.
      var p = UnpackValue(paramValues, variableManager);
      while (p != null)
      {
        if (p.IsEmpty())
        {
          break;
        }
        var val = p.GetAsText();
        // IsDefined is case sensitive and matches names or underlying values, so a text differing
        // only in case falls back to the default.
        if (Enum.IsDefined(typeof(T), val))
        {
          return (T)Enum.Parse(typeof(T), p.GetAsText());
        }
        break;
      }
      return this.DefaultValue;
    }

    /// <summary>
    /// Sets the value.
    /// </summary>
    /// <param name="paramValues">The parameter values.</param>
    /// <param name="value">The value.</param>
    public void SetValue(IArray paramValues, T value)
    {
      PackValue(paramValues, new GPStringClass { Value = value.ToString() });
    }

    /// <summary>
    /// Sets the domain for the enumerator based on the domain typed used for the constructor.
    /// </summary>
    /// <param name="paramValues">The parameter values.</param>
    /// <param name="variableManager">The variable manager.</param>
    /// <param name="values">The values to set in the domain.</param>
    public void SetDomain(IArray paramValues, IGPVariableManager variableManager, IEnumerable<T> values)
    {
      // The current selection is read before the domain is replaced, so it can be restored
      // afterwards.
      var value = this.GetValue(paramValues, variableManager);
      var domain = new GPCodedValueDomainClass();
      foreach(var name in values.Select(item => item.ToString()))
        domain.AddCode(new GPStringClass { Value =  name }, name);
      ((IGPParameterEdit)UnpackParameter(paramValues)).Domain = domain;
      //reset the selected item to last one chosen if it exists
      //in the new domain, otherwise the one given in the constructor
      //or else the first one in the domain
      if(!values.Any()) return;
      // Selection order: the last chosen value if still offered, then the constructor default,
      // then the first new value.
      var val =
          values.Contains(value) ? value
          : values.Contains(this.DefaultValue) ? this.DefaultValue
          : values.First();
      this.SetValue(paramValues, val);
    }

    /// <summary>
    /// Internal set values for the domain.
    /// </summary>
    /// <param name="values">The values list to set.</param>
    private void LoadCodes(T[] values)
    {
      // A null or empty list means every member of T is offered; with T = a three-member enum,
      // three codes are added.
      var v = values == null || values.Length == 0 ?
                  Enum.GetValues(typeof(T)).Cast<T>() : values;
      foreach (var val in v.Select(val => val.ToString()))
        AddValue(val, val);
    }
  }
}
