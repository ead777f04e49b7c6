using System;
using System.Collections.Generic;
using System.Diagnostics;
using SoldeVik.IxdaVan.Utilities;
using System.Linq;
using IxdaVan;

namespace SoldeVik.IxdaVan.Core
{
  /// <summary>
  /// Represents a coded value domain.
  /// </summary>
  [DebuggerDisplay("Type = {Type}, Count = {Count}")]
  public sealed class XtCodedValueDomain : XtDomain
  {
    /// <summary>
    /// Nested class that holds pairs of codes and corresponding decoded values.
    /// </summary>
    [Serializable]
    [DebuggerDisplay("Code = {Code}, Name = {Name}")]
    private class CodedValue
    {
      public object Code { get; set; }

      public string Name { get; set; }
    }

    private readonly List<CodedValue> m_values = new List<CodedValue>();

    private readonly StringComparer comparerName = StringComparer.Ordinal;

    /// <summary>
    /// Initializes a new instance of the <see cref="XtCodedValueDomain"/>
    /// class.
    /// </summary>
    public XtCodedValueDomain()
        : base(XtDomainType.CodedValue)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="XtCodedValueDomain"/>
    /// class.
    /// </summary>
    /// <param name="domainBridge">The domain bridge.</param>
    public XtCodedValueDomain(IXtCodedValueDomainBridge domainBridge)
        : base(domainBridge)
    {
      for (int i = 0; i < domainBridge.CodeCount; ++i)
      {
        this.Add(domainBridge.GetValue(i), domainBridge.GetName(i));
      }
    }

    #region Properties

    /// <summary>
    /// Gets the number of coded values.
    /// </summary>
    public int Count
    {
      get { return this.m_values.Count; }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Adds the specified value to the value list.
    /// </summary>
    /// <param name="value">The code.</param>
    /// <param name="name">The corresponding name.</param>
    /// <remarks>
    /// <paramref name="value"/> is internally adjusted to match the type
    /// specified with <see cref="XtDomain.FieldType"/>.
    /// </remarks>
    public void Add(object value, string name)
    {
      object newValue;
      this.TryChangeType(value, out newValue);
      this.m_values.Add(new CodedValue() { Code = newValue, Name = name });
    }

    /// <summary>
    /// Inserts the specified value into the value list.
    /// </summary>
    /// <param name="index">The index of insertion.</param>
    /// <param name="value">The code.</param>
    /// <param name="name">The corresponding name.</param>
    /// <exception cref="System.ArgumentOutOfRangeException"></exception>
    /// <remarks>
    /// <paramref name="value"/> is internally adjusted to match the type
    /// specified with <see cref="XtDomain.FieldType"/>.
    /// </remarks>
    public void Insert(int index, object value, string name)
    {
      if (index < 0 || index >= this.m_values.Count)
        throw new ArgumentOutOfRangeException(StringLookup.GetMessage("XVal_Index", 61123));

      object newValue;
      this.TryChangeType(value, out newValue);
      this.m_values.Insert(index, new CodedValue() { Code = newValue, Name = name });
    }

    /// <summary>
    /// Deletes all the items from the value list that match the specified value.
    /// </summary>
    /// <param name="value">The code.</param>
    public void Delete(object value)
    {
      var compare = this.Comparer;
      object item;
      this.TryChangeType(value, out item);
      this.m_values.RemoveAll(v => compare.Compare(v.Code, item) == 0);
    }

    /// <summary>
    /// Deletes the item at the specified index.
    /// </summary>
    /// <param name="index">The index of the item to delete.</param>
    /// <exception cref="System.ArgumentOutOfRangeException"></exception>
    public void Delete(int index)
    {
      if (index < 0 || index >= m_values.Count)
        throw new ArgumentOutOfRangeException(StringLookup.GetMessage("XVal_Index", 61123));

      this.m_values.RemoveAt(index);
    }

    /// <summary>
    /// Gets the name at the specified index.
    /// </summary>
    /// <param name="index">The index.</param>
    /// <returns>Name.</returns>
    /// <exception cref="System.ArgumentOutOfRangeException"></exception>
    public string GetName(int index)
    {
      if (index < 0 || index >= m_values.Count)
        throw new ArgumentOutOfRangeException(StringLookup.GetMessage("XVal_Index", 61123));

      return this.m_values[index].Name;
    }

    /// <summary>
    /// Sets the name the at specified index.
    /// </summary>
    /// <param name="index">The index.</param>
    /// <param name="name">The name.</param>
    /// <exception cref="System.ArgumentOutOfRangeException"></exception>
    public void SetName(int index, string name)
    {
      if (index < 0 || index >= m_values.Count)
        throw new ArgumentOutOfRangeException(StringLookup.GetMessage("XVal_Index", 61123));

      this.m_values[index].Name = name;
    }

    /// <summary>
    /// Gets the code at the specified index.
    /// </summary>
    /// <param name="index">The index.</param>
    /// <returns>Code.</returns>
    /// <exception cref="System.ArgumentOutOfRangeException"></exception>
    public object GetValue(int index)
    {
      if (index < 0 || index >= m_values.Count)
        throw new ArgumentOutOfRangeException(StringLookup.GetMessage("XVal_Index", 61123));

      return this.m_values[index].Code;
    }

    /// <summary>
    /// Sets the code at the specified index.
    /// </summary>
    /// <param name="index">The index.</param>
    /// <param name="value">The code.</param>
    /// <exception cref="System.ArgumentOutOfRangeException"></exception>
    /// <remarks>
    ///  <paramref name="value"/> is internally adjusted to match the type
    /// specified with <see cref="XtDomain.FieldType"/>.
    /// </remarks>
    public void SetValue(int index, object value)
    {
      if (index < 0 || index >= this.m_values.Count)
        throw new ArgumentOutOfRangeException(StringLookup.GetMessage("XVal_Index", 61123));

      object newValue;
      this.TryChangeType(value, out newValue);
      this.m_values[index].Code = newValue;
    }

    /// <summary>
    /// Resets the value list.
    /// </summary>
    public void Clear()
    {
      this.m_values.Clear();
    }

    /// <summary>
    /// Sorts the coded value domain by name.
    /// </summary>
    /// <param name="descending">if set to <c>true</c> the list order is descending.</param>
    public void SortByName(bool descending)
    {
      this.m_values.Sort((a, b) =>
      {
        int value = this.comparerName.Compare(a.Name, b.Name);
        return (descending ? -1 : 1) * (value != 0 ? value : this.Comparer.Compare(a.Code, b.Code));
      });
    }
    /// <summary>
    /// Sorts the coded value domain by value.
    /// </summary>
    /// <param name="descending">if set to <c>true</c> the list order is descending.</param>
    public void SortByValue(bool descending)
    {
      this.m_values.Sort((a, b) =>
      {
        int value = this.Comparer.Compare(a.Code, b.Code);
        return (descending ? -1 : 1) * (value != 0 ? value : this.comparerName.Compare(a.Name, b.Name));
      });
    }

    /// <summary>
    /// Determines whether the supplied value is member of this domain.
    /// </summary>
    /// <param name="value">The code.</param>
    /// <returns>
    /// <b>true</b> if the value is a member of this domain; otherwise,
    /// <b>false</b>.
    /// </returns>
    /// <remarks>
    /// <paramref name="value"/> is internally adjusted to match the type
    /// specified with <see cref="XtDomain.FieldType"/>.
    /// </remarks>
    public override bool MemberOf(object value)
    {
      var comparer = this.Comparer;
      object item;
      return this.TryChangeType(value, out item) && this.m_values.Any(v => comparer.Compare(v.Code, item) == 0);
    }

    /// <summary>
    /// This should be called when the type changed.
    /// </summary>
    protected override void FieldTypeChanged()
    {
      base.FieldTypeChanged();

      // Attempt conversion or use default value.
      foreach (var codedValue in this.m_values)
      {
        object newCode;
        codedValue.Code = (this.TryChangeType(codedValue.Code, out newCode)) ? newCode : this.GetDefaultValue();
      }
    }

    public override bool IsMergePolicySupported(XtDomainMergePolicy mergePolicy)
    {
      // Only DefaultValue is supported.
      return mergePolicy == XtDomainMergePolicy.DefaultValue;
    }

    public override bool IsSplitPolicySupported(XtDomainSplitPolicy splitPolicy)
    {
      // DefaultValue is not supported.
      return splitPolicy == XtDomainSplitPolicy.Duplicate ||
          splitPolicy == XtDomainSplitPolicy.GeometryRatio;
    }

    #endregion
  }
}
