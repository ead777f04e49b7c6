using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;

namespace SoldeVik.IxdaVan.Core.Geoprocessing
{
  // ReSharper disable once InconsistentNaming
  public sealed class SoldeVikGPFieldsListParameter : SoldeVikGPParameterBase
  {
    /// <summary>
    /// Default Constructor
    /// </summary>
    public SoldeVikGPFieldsListParameter()
      : this(string.Empty, string.Empty)
    {}

    /// <summary>
    /// Constructor with arguments for Name and displayname
    /// </summary>
    /// <param name="name">Unique name of the parameter</param>
    /// <param name="displayName">Parameter's display name</param>
    public SoldeVikGPFieldsListParameter(string name, string displayName) : base(name, displayName)
    {
      Domain = new GPFieldDomainClass();
      DataType = new GPMultiValueTypeClass { MemberDataType = new FieldTypeClass() };
      GpValue = new GPMultiValueClass { MemberDataType = new FieldTypeClass() };
      ControlClsid = new UIDClass { Value = "esriArcMapUI.FieldsCheckListBoxControl" };
    }

    /// <summary>
    /// Default table property for the fields list
    /// </summary>
    public IEnumerable<IField> SelectedFields
    {
      get
      {
        var values = (IGPMultiValue)GpValue;
        for (int i = 0; i < values.Count; i++)
          yield return (IField)values.Value[i];
      }
      set
      {
        IGPValue gpValue = GpValue;
        IGPValue vals = gpValue;
        EmptyGpValue(ref vals);
        if (value != null)
        {
          var values = (IGPMultiValue)vals;
          foreach (IField val in value)
            values.AddValue((IGPValue)val);
        }

        GpValue = vals;
      }
    }

    /// <summary>
    /// Get current fields in the multivalue list
    /// </summary>
    /// <param name="paramValues">The parameters</param>
    /// <param name="variableManager">The global variable manager</param>
    /// <returns></returns>
    public IEnumerable<IField> GetSelectedFields(IArray paramValues, IGPVariableManager variableManager)
    {
      var multiValue = (IGPMultiValue) UnpackValue(paramValues, variableManager);
      return Enumerable.Range(0, multiValue.Count)
                              .Select(i => multiValue.Value[i])
                              .OfType<IField>();
    }

    /// <summary>
    /// Validates the dependent parameters that have value and 
    /// makes sure that the dependent parameter defines a table. 
    /// If not, removes the table value.
    /// </summary>
    /// <param name="paramValues">Array of parameters</param>
    /// <param name="environmentManager">ArcGIS GP environment manager</param>
    public override void PreValidate(IArray paramValues, IGPEnvironmentManager environmentManager)
    {
      for (int i = 0, n = paramValues.Count; i < n; i++)
      {
        var param = (IGPParameter) paramValues.Element[i];

        // Ignore params that are not dependent with this one
        if (!IsDependentOn(param.Name))
          continue;

        // Make sure only params that have been already been validated are processed
        if (!param.HasBeenValidated)
          continue;

        // Check if the dependent value is valid (validation already happened)
        // In this case only if the task input is a valid feature layer too
        var mdParam = param as IMdParameter;
        if (mdParam != null && mdParam.Valid && UnpackParameter(paramValues).HasBeenValidated)
          continue;

        // Remove the value
        // This will trigger another call to process as it is 
        // nested inside a PreValidate (nested validation)
        EmptyValue(paramValues);
      }
    } // PreValidate

    /// <summary>
    /// Add a filter to the parameter
    /// </summary>
    /// <param name="type">The esri field type</param>
    public void AddFilter(esriFieldType type)
    {
      ((IGPFieldDomain)Domain).AddType(type);
    }

    /// <summary>
    /// Remove a field type as an option for the input
    /// </summary>
    /// <param name="type">The esri field type</param>
    public void RemoveFilter(esriFieldType type)
    {
      ((IGPFieldDomain)Domain).DeleteType(type);
    }

    /// <summary>
    /// Removes fields from option
    /// </summary>
    /// <param name="fieldNames">Array of field names to remove</param>
    public void RemoveFields(string[] fieldNames)
    {
      for (int i = 0; i < fieldNames.Length; i++)
        ((IGPFieldDomain) Domain).AddExcludeField(fieldNames[i]);
    }
  }
}
