using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;

namespace SoldeVik.IxdaVan.Core.Geoprocessing
{
  /// <summary>
  /// GP parameter encapsulating a collection of coded string values
  /// </summary>
  public class SoldeVikGPCollectionParameter : SoldeVikGPParameterBase
  {
    #region Public Constructors

    /// <summary>
    /// Initializes a new instance of the class with an empty parameter name and display name.
    /// </summary>
    public SoldeVikGPCollectionParameter()
        : this(string.Empty, string.Empty)
    { }

    /// <summary>
    /// Initializes a new instance of <see cref="SoldeVik.IxdaVan.Core.Geoprocessing.SoldeVikGPCollectionParameter"/> class.
    /// </summary>
    /// <param name="name">The name of the GP parameter.</param>
    /// <param name="displayName">Display name of the GP parameter.</param>
    public SoldeVikGPCollectionParameter(string name, string displayName)
        : this(name, displayName, esriGPParameterType.esriGPParameterTypeOptional)
    { }

    /// <summary>
    /// Initializes a new instance of <see cref="SoldeVik.IxdaVan.Core.Geoprocessing.SoldeVikGPCollectionParameter"/> class.
    /// </summary>
    /// <param name="name">The name of the GP parameter.</param>
    /// <param name="displayName">Display name of the GP parameter.</param>
    /// <param name="type">Type of the GP parameter.</param>
    public SoldeVikGPCollectionParameter(string name, string displayName, esriGPParameterType type)
        : this(name, displayName, type, esriGPParameterDirection.esriGPParameterDirectionInput)
    { }

    /// <summary>
    /// Initializes a new instance of <see cref="SoldeVik.IxdaVan.Core.Geoprocessing.SoldeVikGPCollectionParameter" /> class with the specified name displayName, GP parameter type and direction.
    /// </summary>
    /// <remarks>
    /// Sets the data type to <see cref="ESRI.ArcGIS.Geoprocessing.GPStringType" /> and initialized the domain.
    /// </remarks>
    /// <param name="name">The name of the GP parameter.</param>
    /// <param name="displayName">Display name of the GP parameter.</param>
    /// <param name="type">Type of the GP parameter.</param>
    /// <param name="direction">Direction of the GP parameter.</param>
    public SoldeVikGPCollectionParameter(string name, string displayName, esriGPParameterType type, esriGPParameterDirection direction)
        : base(name, displayName)
    {
      // The domain is set before the data type so the coded value list exists from construction;
      // AddValue and Count read it back through GpParameter.Domain and cast it to
      // IGPCodedValueDomain.
      this.Domain = new GPCodedValueDomainClass();
      this.DataType = new GPStringTypeClass();
      this.GpValue = new GPStringClass();
      this.ParameterType = type;
      this.Direction = direction;
    }

    #endregion

    /// <summary>
    /// Gets the count of entries in the domain.
    /// </summary>
    public int Count
    {
      // Reads the domain from GpParameter rather than the Domain property, so a domain replaced on
      // the parameter is what gets counted.
      get { return ((IGPCodedValueDomain)this.GpParameter.Domain).CodeCount; }
    }

    /// <summary>
    /// Gets or sets the value.
    /// </summary>
    public string Value
    {
      get { return this.GpValue.GetAsText(); }
      set
      {
        // The value is fetched, changed and assigned back so the base class sees the new text
        // through its setter.
        IGPValue gpValue = this.GpValue;
        gpValue.SetAsText(value);
        this.GpValue = gpValue;
      }
    }

    /// <summary>
    /// Gets the values from the domain.
    /// </summary>
    public System.Collections.Generic.IDictionary<string, string> Values
    {
      get
      {
        var vals = new System.Collections.Generic.Dictionary<string, string>();
        var domain = (IGPCodedValueDomain)this.GpParameter.Domain;
        var count = domain.CodeCount;
        string name;
        string value;
        for (int i = 0; i < count; i++)
        {
          name = domain.get_Name(i);
          value = domain.get_Value(i).GetAsText();
          // Keyed by the code's text and mapped to its display name; a code text that appears
          // twice makes Add throw.
          vals.Add(value, name);
        }
        return vals;
      }
    }

    /// <summary>
    /// Adds the value.
    /// </summary>
    /// <param name="name">The name.</param>
    /// <param name="value">The value.</param>
    public void AddValue(string name, string value)
    {
      // Name and code are separate: the name is what the user sees, the value is the text stored
      // and compared.
      AddValue(name, new GPStringClass { Value = value });
    }

    /// <summary>
    /// Adds the value.
    /// </summary>
    /// <param name="name">The name.</param>
    /// <param name="value">The value.</param>
    public void AddValue(string name, IGPString value)
    {
      IGPCodedValueDomain domain = (IGPCodedValueDomain)this.GpParameter.Domain;
      domain.AddCode((IGPValue)value, name);
    }

    /// <summary>
    /// Removes the value.
    /// </summary>
    /// <param name="value">The value  to remove.</param>
    public void RemoveValue(string value)
    {
      IGPValue gpval = new GPStringClass { Value = value };
      var d = (IGPCodedValueDomain)this.GpParameter.Domain;
      // A fresh GPString with the same text is passed, so removal relies on the domain matching
      // codes by value.
      d.DeleteCode(gpval);
    }

    /// <summary>
    /// Removes the value.
    /// </summary>
    /// <param name="value">The value  to remove.</param>
    public void RemoveValue(IGPString value)
    {
      var d = (IGPCodedValueDomain)this.GpParameter.Domain;
      d.DeleteCode((IGPValue)value);
    }

    /// <summary>
    /// Clears this instance.
    /// </summary>
    public void Clear()
    {
      var d = (IGPCodedValueDomain)this.GpParameter.Domain;
      d.Empty();
    }
  }
}
