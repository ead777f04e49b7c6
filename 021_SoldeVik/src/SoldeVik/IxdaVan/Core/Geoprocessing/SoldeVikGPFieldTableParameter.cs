using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.esriSystem;
using SoldeVik.IxdaVan.Core.Properties;

namespace SoldeVik.IxdaVan.Core.Geoprocessing
{
  /// <summary>
  /// Represents a GP parameter based on a value table containing a field and a parameter column.  Fields are filtered by
  /// <see cref="AddFieldFilter"/> and <see cref="RemoveFieldFilter"/>, and the parameter values are the members of the
  /// <typeparamref name="ParameterType"/> enumeration.
  /// </summary>
  /// <typeparam name="ParameterType">Enumeration type of the parameter column values.</typeparam>
  public sealed class SoldeVikGPFieldTableParameter<ParameterType> : SoldeVikGPParameterBase where ParameterType : struct
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="SoldeVikGPFieldTableParameter{ParameterType}"/> class with blank parameter
    /// name and display name.
    /// </summary>
    public SoldeVikGPFieldTableParameter()
      : this(String.Empty, String.Empty) { }

    /// <summary>
    /// Initializes a new instance of the <see cref="SoldeVikGPFieldTableParameter{ParameterType}"/> class with the specified
    /// parameter name and display name.
    /// </summary>
    /// <param name="name">Parameter name</param>
    /// <param name="displayName">Parameter display name</param>
    public SoldeVikGPFieldTableParameter(string name, string displayName)
      : base(name, displayName)
    {
      // The domain is a composite of two children whose order matters: index 0 is the field domain
      // and index 1 the coded value domain, as read back by FieldFilter and ParameterValueFilter.
      IGPCompositeDomain compositeDomain = new GPCompositeDomainClass();

      // The parameter domain is a field domain.
      IGPFieldDomain fieldDomain = new GPFieldDomainClass();
      compositeDomain.AddDomain((IGPDomain)fieldDomain);

      // The parameter domain also consists of a coded value domain consisting of the available parameter column values.
      IGPCodedValueDomain codedValueDomain = new GPCodedValueDomainClass();
      // The coded value domain starts with every member of the enumeration; Parameters can later
      // narrow it.
      FillCodeValueDomain(codedValueDomain, Enum.GetValues(typeof(ParameterType)).Cast<ParameterType>());
      compositeDomain.AddDomain((IGPDomain)codedValueDomain);

      Domain = (IGPDomain)compositeDomain;

      // The field column
      var fieldType = new FieldTypeClass();

      // The parameter value column.
      IGPMultiValueType multiValueType = new GPMultiValueTypeClass
      {
        MemberDataType = new GPStringTypeClass()
      };

      // The underlying GP value is a value table.
      var fieldColumnTableType = new GPValueTableTypeClass();
      // Column 0 holds the field and column 1 the parameter value; GetFieldParameter and
      // GetParameter rely on this order.
      fieldColumnTableType.AddDataType((IGPDataType)fieldType, Resources.SoldeVikGPFieldTableParameter_FieldColumnDefaultCaption, 100, null);
      fieldColumnTableType.AddDataType((IGPDataType)multiValueType, Resources.SoldeVikGPFieldTableParameter_ParameterColumnDefaultCaption, 100, null);

      DataType = fieldColumnTableType;

      // The value table gets the same two column types in the same order as the table type, so
      // that rows built with a field then a value fit both.
      var valueTable = new GPValueTableClass();
      valueTable.AddDataType((IGPDataType)fieldType);
      valueTable.AddDataType((IGPDataType)multiValueType);

      GpValue = valueTable;
    }

    /// <summary>
    /// Gets the field filter.
    /// </summary>
    /// <value>The field filter.</value>
    IGPFieldDomain FieldFilter
    {
      // Returns null if the domain is not a composite or has fewer than one child, so callers that
      // dereference this need the constructor's domain in place.
      get { return (IGPFieldDomain)GetDomainSafe(0); }
    }

    /// <summary>
    /// Gets the parameter value filter.
    /// </summary>
    /// <value>The parameter value filter.</value>
    IGPCodedValueDomain ParameterValueFilter
    {
      get { return (IGPCodedValueDomain)GetDomainSafe(1); }
    }

    /// <summary>
    /// Gets or sets the collection of selected fields from the parameter.
    /// </summary>
    /// <value>The selected fields.</value>
    /// <remarks>The returned collection enumerates all non-<c>null</c> fields in the field column of the parameter's value.</remarks>
    public IEnumerable<IField> SelectedFields
    {
      get
      {
        var gpValue = GpValue;
        if (gpValue == null || gpValue.IsEmpty())
          yield break;

        var valueTable = (IGPValueTable)gpValue;
        for (var row = 0; row < valueTable.RecordCount; row++)
        {
          var field = GetFieldParameter(valueTable, row);
          if (field != null)
            yield return field;
        }
      }

      set
      {
        // A null GP value leaves nothing to fill, so the setter returns without change.
        var originalFieldValue = GpValue;
        var fieldValue = originalFieldValue;

        if (fieldValue == null)
          return;

        var changed = false;

        if (value == null)
        {
          // A null collection clears every row.
          EmptyGpValue(ref fieldValue);
          changed = true;
        }
        else
        {
          var fieldValueTable = (IGPValueTable)fieldValue;

          if (!fieldValue.IsEmpty())
          {
            // Existing rows are discarded first, so the new collection replaces the old selection
            // rather than adding to it.
            EmptyGpValue(ref fieldValue);
            changed = true;
          }

          // Each new row gets a clone of this value, so rows never share one GP value object; it
          // is the first available parameter, or an empty string when none exist.
          var specimenValue = GetValue();

          // Null fields are skipped, so an all-null collection leaves the table empty but still
          // counts as changed if rows were removed.
          foreach (var field in value.Where(f => null != f))
          {
            IArray row = new ArrayClass();
            row.Add(field);
            row.Add(((IClone)specimenValue).Clone() as IGPValue);
            fieldValueTable.AddRecord(row);
            changed = true;
          }
        }

        // The GP value is reassigned only on change, so an empty collection given to an already
        // empty table triggers no update.
        if (changed)
          GpValue = fieldValue;
      }
    }

    /// <summary>
    /// Gets or sets the collection of selected field and parameter column value tuples.
    /// </summary>
    /// <value>A collection of selected fields and parameter column values.</value>
    /// <remarks>
    /// <para>Rows with a <c>null</c> field are skipped.</para>
    /// <para>The returned parameter column value may be <c>null</c> if the parameter value consisted of an unrecognized
    /// value.</para>
    /// </remarks>
    public IEnumerable<Tuple<IField, ParameterType?>> SelectedParameterizedFields
    {
      get
      {
        var gpValue = GpValue;
        if (gpValue == null || gpValue.IsEmpty())
          yield break;

        var valueTable = (IGPValueTable)gpValue;
        for (var row = 0; row < valueTable.RecordCount; row++)
        {
          var field = GetFieldParameter(valueTable, row);
          if (field != null)
            yield return Tuple.Create(field, GetNumeric(valueTable, row));
        }
      }

      set
      {
        IArray row = null;
        ParameterType? parameterColumnValue = null;
        var originalFieldValue = GpValue;
        var fieldValue = originalFieldValue;

        if (fieldValue == null)
          return;

        var changed = false;

        if (value == null)
        {
          EmptyGpValue(ref fieldValue);
          changed = true;
        }
        else
        {
          var fieldValueTable = (IGPValueTable)fieldValue;

          if (!fieldValue.IsEmpty())
          {
            EmptyGpValue(ref fieldValue);
            changed = true;
          }

          // Only values still offered by the coded value domain are stored as text; anything else,
          // including null, falls back to the default value.
          var fieldValueParameters = new HashSet<ParameterType>(Parameters);
          var specimenValue = GetValue();

          var validFieldValues = value.Where(f => null != f.Item1);
          foreach (var parameterizedFieldTuple in validFieldValues)
          {
            row = new ArrayClass();
            row.Add(parameterizedFieldTuple.Item1);

            parameterColumnValue = parameterizedFieldTuple.Item2;

            IGPValue parameterValue;
            if (parameterColumnValue.HasValue && fieldValueParameters.Contains(parameterColumnValue.Value))
            {
              // The incoming value is a known parameter value: store its text.
              parameterValue = new GPStringClass
              {
                Value = parameterizedFieldTuple.Item2.ToString()
              };
            }
            else
              parameterValue = ((IClone)specimenValue).Clone() as IGPValue;

            row.Add(parameterValue);
            fieldValueTable.AddRecord(row);
            changed = true;
          }
        }

        if (changed)
          GpValue = fieldValue;
      }
    }

    /// <summary>
    /// Gets or sets the collection of available parameter values.
    /// </summary>
    /// <value>The available parameter values.</value>
    /// <remarks>Setting the collection clears the parameter column of every row whose value is not in the new collection.</remarks>
    public IEnumerable<ParameterType> Parameters
    {
      get
      {
        var codedValueDomain = ParameterValueFilter;
        if (codedValueDomain == null)
          yield break;

        for (var index = 0; index < codedValueDomain.CodeCount; index++)
        {
          if (TryParseEnum(codedValueDomain.Value[index].GetAsText(), out ParameterType parameter))
            yield return parameter;
        }
      }

      set
      {
        var gpValue = GpValue;

        if (gpValue != null && !gpValue.IsEmpty())
        {
          // A null collection leaves this set empty, so every non-empty parameter cell is cleared.
          var includedParameterValues = new HashSet<ParameterType>();
          if (value != null)
            includedParameterValues.UnionWith(value);

          var anyFiltered = false;
          var fieldValueTable = (IGPValueTable)gpValue;

          for (var count = 0; count < fieldValueTable.RecordCount; count++)
          {
            var fieldValue = GetParameter(fieldValueTable, count);
            // Empty cells are left alone and do not count as filtered.
            if (fieldValue.IsEmpty())
              continue;

            // Parsing ignores case and surrounding blanks, so text such as " foo " matches a
            // member Foo.
            if (!TryParseEnum(fieldValue.GetAsText().Trim(), out ParameterType parameter) || !includedParameterValues.Contains(parameter))
            {
              anyFiltered = true;
              // The cell is emptied and written back into the same row; the field column is kept.
              EmptyGpValue(ref fieldValue);
              SetParameter(fieldValueTable, count, fieldValue);
            }
          }

          // Make the underlying value source change only if there has been a change in the parameter table.
          if (anyFiltered)
            GpValue = gpValue;
        }

        // The domain is rebuilt after the rows are checked; a null collection leaves it with no
        // codes.
        FillCodeValueDomain(ParameterValueFilter, value);
      }
    }

    IGPDomain GetDomainSafe(int index)
    {
      var compositeDomain = Domain as IGPCompositeDomain;
      // Returns null rather than throwing when the index is past the last child domain.
      if (compositeDomain == null || compositeDomain.Count <= index)
        return null;

      return compositeDomain.Domain[index];
    }

    static void FillCodeValueDomain(IGPCodedValueDomain codedValueDomain, IEnumerable<ParameterType> values)
    {
      if (codedValueDomain == null)
        return;

      // Existing codes are always removed first, so the domain ends up holding exactly the given
      // values, or none when values is null.
      codedValueDomain.Empty();

      if (values == null)
        return;

      foreach (var value in values)
      {
        var sValue = value.ToString();
        // Each member's name serves as both code and display text, which is what TryParseEnum
        // later reads back.
        codedValueDomain.AddStringCode(sValue, sValue);
      }
    }

    static IField GetFieldParameter(IGPValueTable fieldValueTable, int row)
    {
      return (IField)GetParameter(fieldValueTable, row, 0);
    }

    static IGPValue GetParameter(IGPValueTable valueTable, int row)
    {
      return GetParameter(valueTable, row, 1);
    }

    static void SetParameter(IGPValueTable valueTable, int row, IGPValue gpValue)
    {
      valueTable.SetValue(row, 1, gpValue);
    }

    static ParameterType? GetNumeric(IGPValueTable valueTable, int row)
    {
      var fieldParameter = GetParameter(valueTable, row);

      if (fieldParameter.IsEmpty())
        return null;

      if (TryParseEnum(fieldParameter.GetAsText().Trim(), out ParameterType parameterTypeParameter))
        return parameterTypeParameter;

      return null;
    }

    static IGPValue GetParameter(IGPValueTable valueTable, int row, int col)
    {
      return valueTable.GetValue(row, col);
    }

    static bool TryParseEnum(string text, out ParameterType param)
    {
      // Case is ignored. Enum.TryParse also accepts numeric text, so a string such as "2" parses
      // even if it names no defined member.
      return Enum.TryParse<ParameterType>(text, true, out param);
    }

    IGPValue GetValue()
    {
      IGPValue value;
      var codedValueDomain = ParameterValueFilter;

      // The default is the first code of the domain; with no codes it is a new, empty string
      // value.
      if (codedValueDomain != null && codedValueDomain.CodeCount > 0)
        value = codedValueDomain.Value[0];
      else
        value = new GPStringClass();

      return value;
    }

    /// <summary>
    /// Intercepts the GP Framework's default validation.  If one of the parameters on which this one depends has not yet
    /// been validated, the underlying value is also blanked out (of tables, cleared).
    /// </summary>
    /// <param name="paramValues">Parameter array containing all the GP parameters for this tool.</param>
    /// <param name="environmentManager">Environment manager.</param>
    public override void PreValidate(IArray paramValues, IGPEnvironmentManager environmentManager)
    {
      var count = paramValues.Count;
      for (var paramIndex = 0; paramIndex < count; paramIndex++)
      {
        var param = (IGPParameter)paramValues.Element[paramIndex];
        // Only parameters this one depends on and that have not been validated yet can trigger
        // clearing.
        if (IsDependentOn(param.Name) && !param.HasBeenValidated)
        {
          // This parameter object depends on another parameter in paramValues
          // that has not been validated yet.
          var mdParameter = param as IMdParameter;
          // A multidimensional parameter that reports itself valid does not clear this value.
          if (mdParameter == null || !mdParameter.Valid)
          {
            // If this parameter has already been validated, its value is cleared.
            if (UnpackParameter(paramValues).HasBeenValidated)
            {
              EmptyValue(paramValues);
              // Clearing once is enough; the remaining parameters are not checked.
              return;
            }
          }
        }
      }
    }

    public void AddFieldFilter(esriFieldType esriFieldType)
    {
      // Throws if the domain lacks its field domain, since FieldFilter is then null.
      FieldFilter.AddType(esriFieldType);
    }

    public void RemoveFieldFilter(esriFieldType esriFieldType)
    {
      FieldFilter.DeleteType(esriFieldType);
    }

    public bool SetDefaultParameters()
    {
      var result = false;
      var gpValue = GpValue;

      if (gpValue != null && !gpValue.IsEmpty())
      {
        var gpValueTable = (IGPValueTable)gpValue;
        // One default value object is written to every row that needs it, unlike the setters,
        // which clone it per row.
        var defaultValue = GetValue();

        for (int rowIndex = 0; rowIndex < gpValueTable.RecordCount; rowIndex++)
        {
          // Rows whose parameter cell is empty or does not parse are given the default; rows with
          // a recognised value are kept.
          var parameterValue = GetNumeric(gpValueTable, rowIndex);
          if (parameterValue == null)
          {
            SetParameter(gpValueTable, rowIndex, defaultValue);
            result = true;
          }
        }
      }

      // Returns true and reassigns the GP value only when at least one row was filled in.
      if (result)
        GpValue = gpValue;

      return result;
    }
  }
}
