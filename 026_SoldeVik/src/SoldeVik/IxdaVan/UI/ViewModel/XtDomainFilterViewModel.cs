/*
 * Holds one editable filter condition for domains, made of a property to test, an operator and a
 * value, and evaluates it against an XtDomainViewModel. Each setter rejects undefined enum values,
 * normalizes values through TryConvert, raises change notifications, reruns the validators that
 * publish per-property errors to Messages, and counts the edit in the statistics registry. Check
 * requires IsValid first. It then reads the chosen domain property and hands off to string
 * matching, enum equality, or CheckValues for the domain's range bounds or coded values. The
 * IEditableObject methods snapshot the three backing fields in BeginEdit, restore them in
 * CancelEdit and revalidate in EndEdit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;

using SoldeVik;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.UI.Properties;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
  /// <summary>
  /// A single filter row whose PropertyType decides which domain property Check reads and which
  /// type PropertyValue is converted to. OperatorType is checked against that type by
  /// ValidateOperatorType.
  /// </summary>
  [DebuggerDisplay("Property = {PropertyType}, Operator = {OperatorType}, Value = {PropertyValue}")]
  public class XtDomainFilterViewModel : XtBaseVM, IEditableObject, ICloneable
  {
    /// <summary>
    /// Maps each filterable property to the type TryConvert produces for it. Object means the value
    /// is passed through unchanged and is matched later by CheckValues using the domain's own
    /// model.
    /// </summary>
    private static readonly IReadOnlyDictionary<XtDomainFilterPropertyType, Type> _propertyTypeMapping =
      new Dictionary<XtDomainFilterPropertyType, Type>() 
        {
          { XtDomainFilterPropertyType.Description, typeof(String) },
          { XtDomainFilterPropertyType.FieldType, typeof(XtFieldType) },
          { XtDomainFilterPropertyType.MergePolicy, typeof(XtDomainMergePolicy) },
          { XtDomainFilterPropertyType.Name, typeof(String) },
          { XtDomainFilterPropertyType.Owner, typeof(String) },
          { XtDomainFilterPropertyType.SplitPolicy, typeof(XtDomainSplitPolicy) },
          { XtDomainFilterPropertyType.Type, typeof(XtDomainType) },
          { XtDomainFilterPropertyType.Value, typeof(Object) },
          { XtDomainFilterPropertyType.ValueDescription, typeof(String) },
        };

    /// <summary>
    /// Property types whose values can carry over when PropertyType switches between them.
    /// Switching from Name to Owner keeps the value, while switching from Name to Type clears it.
    /// </summary>
    private static readonly XtDomainFilterPropertyType[][] _propertyTypesGroups =
      new XtDomainFilterPropertyType[][]
        {
          new XtDomainFilterPropertyType[] 
            {
              XtDomainFilterPropertyType.Description,
              XtDomainFilterPropertyType.Name,
              XtDomainFilterPropertyType.Owner,
              XtDomainFilterPropertyType.ValueDescription,
              XtDomainFilterPropertyType.Value,
            }
        };

    private XtDomainFilterPropertyType _propertyType;
    /// <summary>
    /// Contains is the starting operator. ValidateOperatorType rejects it for the enum-valued
    /// properties, so those filters need Equal or NotEqual.
    /// </summary>
    private XtDomainFilterOperatorType _operatorType = XtDomainFilterOperatorType.Contains;
    private Object _value;

    /// <summary>
    /// Snapshots taken by BeginEdit. A null property or operator snapshot means CancelEdit has
    /// nothing to restore for that field.
    /// </summary>
    private XtDomainFilterPropertyType? _propertyTypeCached;
    private XtDomainFilterOperatorType? _operatorTypeCached;
    private Object _valueCached;


    /// <summary>
    /// Key under which every edit to this filter is counted in the statistics registry.
    /// </summary>
    private String ToolName
    {
      get { return XtSingleton<XtDomainManagerTool>.Instance.Name; }
    }

    public XtDomainFilterPropertyType PropertyType
    {
      get { return _propertyType; }
      set 
      {
        // The range check also guards the _propertyTypeMapping lookup that TryConvert performs for
        // the new type.
        if ( Enum.IsDefined( typeof( XtDomainFilterPropertyType ), value ) == false )
        {
          throw new InvalidEnumArgumentException( Globals.Resources.SoldeVikAPI_ExceptionMessage_PropertyValueOutOfRange,
                                                  (Int32) value, typeof( XtDomainFilterPropertyType ) );
        }

        // Assigning the current value returns here, so it raises no notifications, reruns no
        // validation and counts no statistic.
        if ( _propertyType == value )
          return;

        // If the current and the new PropertyType values are not in the same group of _propertyTypesGroups
        // set the PropertyValue to null since it may not be valid for another type of filter.
        if ( _propertyTypesGroups.Any( g => g.Contains( _propertyType ) && g.Contains( value ) ) == false )
        {
          // This runs while _propertyType still holds the old type, so the null is converted with
          // the old mapping. Leaving Name for Type turns null into an empty string through the
          // String mapping. The later ValidatePropertyValue then reports an invalid Type, because
          // an empty string is not an enum name.
          PropertyValue = null;
        }

        OnPropertyChanging( "PropertyType" );

        _propertyType = value;

        OnPropertyChanged( "PropertyType" );

        // Operator and value validity both depend on the property type, so all three validators
        // run again after the change.
        ValidatePropertyType();

        ValidateOperatorType();
        ValidatePropertyValue();

        // Counted only when the property type actually changed.
        global::IxdaVan.StatisticsRegistry.IncrementValue( ToolName, StatisticsPropertyType.FilterEditorEdit, 1 );
      }
    }


    public XtDomainFilterOperatorType OperatorType 
    {
      get { return _operatorType; }
      set 
        {
          if ( Enum.IsDefined( typeof( XtDomainFilterOperatorType ), value ) == false )
          {
            throw new InvalidEnumArgumentException( Globals.Resources.SoldeVikAPI_ExceptionMessage_PropertyValueOutOfRange,
                                                    (Int32) value, typeof( XtDomainFilterOperatorType ) );
          }

          if ( _operatorType == value )
            return;

          OnPropertyChanging( "OperatorType" );

          _operatorType = value;

          OnPropertyChanged( "OperatorType" ); 

          ValidateOperatorType();
          ValidatePropertyValue();

          global::IxdaVan.StatisticsRegistry.IncrementValue( ToolName, StatisticsPropertyType.FilterEditorEdit, 1 );
        }
    }


    public Object PropertyValue
    {
      get { return _value; }
      set { 
            Object convertedValue;

            // If conversion fails, the raw value is stored anyway and ValidatePropertyValue
            // reports the error. For the Type property, the string "Range" is stored as
            // XtDomainType.Range, while "range" stays a string and is flagged.
            if ( TryConvert( PropertyType, value, out convertedValue ) == true )
            {
              value = convertedValue;
            }

            // The comparison uses the converted value, so setting an equivalent value again counts
            // as no change.
            if ( Object.Equals( _value, value ) == true )
              return;

            OnPropertyChanging( "PropertyValue" );

            _value = value;

            OnPropertyChanged( "PropertyValue" ); 

            ValidatePropertyValue();

            global::IxdaVan.StatisticsRegistry.IncrementValue( ToolName, StatisticsPropertyType.FilterEditorEdit, 1 );
          }
    }


    /// <summary>
    /// A filter is usable only when its value is non-empty and converts for the current property.
    /// String results pass. Enum results pass only with Equal or NotEqual, which matches the rule
    /// ValidateOperatorType enforces.
    /// </summary>
    public Boolean IsValid
    {
      get
        {
          if ( PropertyValue == null || String.IsNullOrEmpty( PropertyValue.ToString() ) == true )
            return false;

          Object convertedValue;

          if ( TryConvert( PropertyType, PropertyValue, out convertedValue ) == false )
            return false;

          Type type = convertedValue.GetType();

          if ( type == typeof( String ) || type == typeof( Object ) )
          {
            return true;
          }

          if ( type.IsEnum == true )
          {
            XtDomainFilterOperatorType operatorType = OperatorType;
            
            if ( operatorType == XtDomainFilterOperatorType.Equal || 
                 operatorType == XtDomainFilterOperatorType.NotEqual )
            {
              return true;
            }
          }

          return false;
      }
    }


    /// <summary>
    /// Tests one domain against this filter. It throws if the filter is not valid or the domain is
    /// null. The result is false when no rule below matches the property and value types.
    /// </summary>
    public Boolean Check( XtDomainViewModel domain )
    {
      if ( IsValid == false )
        throw new InvalidOperationException( Globals.Resources.XtDomainManager_ExceptionMessage_InvalidFilter );

      if ( domain == null )
        throw new ArgumentNullException( "domain" );

      Object propertyValue = null;

      XtDomainFilterPropertyType propertyType = PropertyType;
      XtDomainFilterOperatorType operatorType = OperatorType;

      // Value and ValueDescription have no case here, so propertyValue stays null for them and
      // they are handled by the branches that follow.
      switch ( propertyType )
      {
        case XtDomainFilterPropertyType.Name: propertyValue = domain.Name;
          break;
        
        case XtDomainFilterPropertyType.Description: propertyValue = domain.Description;
          break;

        case XtDomainFilterPropertyType.Owner: propertyValue = domain.Owner;
          break;

        case XtDomainFilterPropertyType.Type: propertyValue = domain.Type;
          break;

        case XtDomainFilterPropertyType.FieldType: propertyValue = domain.FieldType;
          break;

        case XtDomainFilterPropertyType.SplitPolicy: propertyValue = domain.SplitPolicy;
          break;

        case XtDomainFilterPropertyType.MergePolicy: propertyValue = domain.MergePolicy;
          break;
      }

      if ( propertyValue == null && PropertyValue == null )
        return true;

      if ( propertyType == XtDomainFilterPropertyType.Value )
      {
        return CheckValues( domain, operatorType, PropertyValue );
      }
      else if ( propertyType == XtDomainFilterPropertyType.ValueDescription &&
                domain.Type == XtDomainType.CodedValue )
      {
        return CheckStringValues( operatorType, domain.Entries.Select( e => e.Description ),
                                  (String) Convert.ToString( PropertyValue, CultureInfo.CurrentCulture ) );
      }

      if ( propertyValue != null && PropertyValue != null )
      {
        // The branch is chosen by the runtime type of the domain's own property, not by the
        // mapping table. Enum properties support only equality, compared as boxed enum values.
        Type type = propertyValue.GetType();

        if ( type == typeof( String ) )
        {
          return CheckStringValues( operatorType, (String) propertyValue, (String) PropertyValue );
        }
        else if ( type.IsEnum == true && operatorType == XtDomainFilterOperatorType.Equal )
        {
          return Object.Equals( propertyValue, PropertyValue );
        }
        else if ( type.IsEnum == true && operatorType == XtDomainFilterOperatorType.NotEqual )
        {
          return !Object.Equals( propertyValue, PropertyValue );
        }
      }

      return false;
    }

    /// <summary>
    /// Converts a raw editor value into the type mapped for propertyType and reports whether that
    /// worked. Both setters, the validators and BeginEdit use it.
    /// </summary>
    public static Boolean TryConvert( XtDomainFilterPropertyType propertyType, Object value, out Object convertedValue )
    {
      convertedValue = null;

      if ( Enum.IsDefined( typeof( XtDomainFilterPropertyType ), propertyType ) == false )
      {
        return false;
      }

      Type type = _propertyTypeMapping[propertyType];

      if ( type == typeof( Object ) )
      {
        convertedValue = value;
        return true;
      }

      // Convert.ToString turns null into an empty string, so String-mapped properties accept null
      // and yield "".
      var stringValue = Convert.ToString( value, CultureInfo.CurrentCulture );

      if ( type == typeof( String ) )
      {
        convertedValue = stringValue;
        return true;
      }
      
      // A null value cannot name an enum member, so it fails here for the enum-mapped properties.
      if ( type.IsEnum == false || value == null )
      {
        return false;
      }

      // Enum.IsDefined with a string matches member names exactly and case-sensitively, so the
      // ignoreCase flag of Enum.Parse is never needed. A numeric string such as "1" is not a name
      // and fails.
      if ( Enum.IsDefined( type, stringValue ) == true )
      {
        convertedValue = Enum.Parse( type, stringValue, true );

        return true;
      }

      return false;
    }

    /// <summary>
    /// MemberwiseClone copies every field, including the edit snapshots. A clone taken during an
    /// edit can therefore be cancelled back to the same state.
    /// </summary>
    public virtual XtDomainFilterViewModel Clone()
    {
      return (XtDomainFilterViewModel) this.MemberwiseClone();
    }

    /// <summary>
    /// Matches a Value filter against a range domain's two bounds or a coded-value domain's codes.
    /// The filter value is first converted with the domain model's TryChangeType, and conversion
    /// failure means no match.
    /// </summary>
    protected static Boolean CheckValues( XtDomainViewModel domain, 
                                          XtDomainFilterOperatorType operatorType, 
                                          Object filterValue )
    {
      Object convertedValue;
      
      if ( domain.Model.TryChangeType( filterValue, out convertedValue ) == false )
        return false;

      IEnumerable<Object> domainValues = null;

      if ( domain.Type == XtDomainType.Range )
      {
        // A range is represented only by its endpoints. A Contains filter of 50 on a 0 to 100
        // range is false, while 0 or 100 is true.
        domainValues = new Object[] { domain.MinValue, domain.MaxValue };
      }
      else if ( domain.Type == XtDomainType.CodedValue )
      {
        domainValues = domain.Entries.Select( e => e.Code );
      }

      // Text-valued domains are matched as strings, case-insensitively, instead of through the
      // model's comparer.
      if ( domain.ValueType == XtDomainValueType.Text )
      {
        return CheckStringValues( operatorType, domainValues.Select( Convert.ToString ), (String) filterValue );
      }

      IComparer comparer = domain.Model.Comparer;

      switch ( operatorType )
      {
        // For numeric or other ordered values, Contains behaves like Equal and DoesNotContain like
        // NotEqual, because there is no substring notion.
        case XtDomainFilterOperatorType.Equal:
        case XtDomainFilterOperatorType.Contains:
          return domainValues.Any( v => comparer.Compare( convertedValue, v ) == 0 );

        case XtDomainFilterOperatorType.NotEqual:
        case XtDomainFilterOperatorType.DoesNotContain:
          return domainValues.All( v => comparer.Compare( convertedValue, v ) != 0 );

        // StartsWith and EndsWith compare against the first and last domain value, which for a
        // range are MinValue and MaxValue. On 0 to 100, EndsWith 100 is true and StartsWith 100 is
        // false.
        case XtDomainFilterOperatorType.StartsWith:
          Object firstValue = domainValues.FirstOrDefault();
          return comparer.Compare( firstValue, convertedValue ) == 0;

        case XtDomainFilterOperatorType.DoesNotStartWith:
          Object firstValue1 = domainValues.FirstOrDefault();
          return comparer.Compare( firstValue1, convertedValue ) != 0;

        case XtDomainFilterOperatorType.EndsWith:
          Object lastValue = domainValues.LastOrDefault();
          return comparer.Compare( lastValue, convertedValue ) == 0;

        case XtDomainFilterOperatorType.DoesNotEndWith:
          Object lastValue1 = domainValues.LastOrDefault();
          return comparer.Compare( lastValue1, convertedValue ) != 0;

        default:
          break;
      }

      return false;
    }

    /// <summary>
    /// Applies the single-string rule to every domain value. Positive operators need any value to
    /// match, and negated operators need all values to pass. With no entries, the positive
    /// operators give false and the negated ones give true.
    /// </summary>
    protected static Boolean CheckStringValues( XtDomainFilterOperatorType operatorType,
                                                IEnumerable<String> domainValues, String filterValue )
    {
      switch ( operatorType )
      {
        case XtDomainFilterOperatorType.Equal:
          return domainValues.Any( value => CheckStringValues( operatorType, value, filterValue ) );

        case XtDomainFilterOperatorType.NotEqual:
          // NotEqual succeeds only when no domain value equals the filter.
          return domainValues.All( value => CheckStringValues( operatorType, value, filterValue ) );

        case XtDomainFilterOperatorType.StartsWith:
        case XtDomainFilterOperatorType.EndsWith:
        case XtDomainFilterOperatorType.Contains:
          return domainValues.Any( value => CheckStringValues( operatorType, value, filterValue ) );

        case XtDomainFilterOperatorType.DoesNotStartWith:
        case XtDomainFilterOperatorType.DoesNotEndWith:
        case XtDomainFilterOperatorType.DoesNotContain:
          return domainValues.All( value => CheckStringValues( operatorType, value, filterValue ) );

        default:
          break;
      }

      return false;
    }

    /// <summary>
    /// Compares one domain string with the filter string using current-culture, case-insensitive
    /// rules, so "Road" equals "ROAD" and contains "oa".
    /// </summary>
    protected static Boolean CheckStringValues( XtDomainFilterOperatorType operatorType,
                                                String domainValue, String filterValue )
    {
      switch ( operatorType )
      {
        case XtDomainFilterOperatorType.Equal:
          return String.Equals( domainValue, filterValue, StringComparison.CurrentCultureIgnoreCase );
        
        case XtDomainFilterOperatorType.NotEqual:
          return String.Equals( domainValue, filterValue, StringComparison.CurrentCultureIgnoreCase ) == false;

        case XtDomainFilterOperatorType.StartsWith:
          return domainValue.StartsWith( filterValue, StringComparison.CurrentCultureIgnoreCase );

        case XtDomainFilterOperatorType.DoesNotStartWith:
          return domainValue.StartsWith( filterValue, StringComparison.CurrentCultureIgnoreCase ) == false;

        case XtDomainFilterOperatorType.EndsWith:
          return domainValue.EndsWith( filterValue, StringComparison.CurrentCultureIgnoreCase );

        case XtDomainFilterOperatorType.DoesNotEndWith:
          return domainValue.EndsWith( filterValue, StringComparison.CurrentCultureIgnoreCase ) == false;

        case XtDomainFilterOperatorType.Contains:
          return domainValue.IndexOf( filterValue, StringComparison.CurrentCultureIgnoreCase ) >= 0;

        case XtDomainFilterOperatorType.DoesNotContain:
          return domainValue.IndexOf( filterValue, StringComparison.CurrentCultureIgnoreCase ) < 0;

        default:
          break;
      }

      return false;
    }

    /// <summary>
    /// The property type itself is never invalid once the setter's range check passes, so its
    /// errors are simply cleared.
    /// </summary>
    protected virtual void ValidatePropertyType()
    {
      Messages.ClearErrors( "PropertyType" );
    }

    /// <summary>
    /// The enum-valued properties accept only Equal and NotEqual. The string and Value properties
    /// accept every operator, so they leave error as null.
    /// </summary>
    protected virtual void ValidateOperatorType()
    {
      String error = null;

      switch ( PropertyType )
      {
        case XtDomainFilterPropertyType.Type:
        case XtDomainFilterPropertyType.FieldType:
        case XtDomainFilterPropertyType.SplitPolicy:
        case XtDomainFilterPropertyType.MergePolicy:
          if ( OperatorType == XtDomainFilterOperatorType.Equal ||
               OperatorType == XtDomainFilterOperatorType.NotEqual )
          {
            break;
          }
          error = Resources.XtDomainManager_FilterEditor_InvalidOperator;
          break;
      }

      Messages.SetErrors( "OperatorType", error );
    }

    /// <summary>
    /// Publishes at most one error for PropertyValue. The message tells apart a value that fails
    /// conversion for the current property and one that converts but is blank.
    /// </summary>
    protected virtual void ValidatePropertyValue()
    {
      Object convertedValue;
      Boolean valueIsValid;
      XtDomainFilterPropertyType propertyType = PropertyType;
      String error = null;

      valueIsValid = TryConvert( PropertyType, PropertyValue, out convertedValue );

      switch ( propertyType )
      {
        case XtDomainFilterPropertyType.Name:
          if ( valueIsValid == false )
          {
            error = Resources.XtDomainManager_FilterEditor_InvalidName;
          }
          else if ( String.IsNullOrWhiteSpace( (String) convertedValue ) == true )
          {
            error = Resources.XtDomainManager_FilterEditor_EmptyName;
          }
          break;

        case XtDomainFilterPropertyType.Description:
          if ( valueIsValid == false )
          {
            error = Resources.XtDomainManager_FilterEditor_InvalidDescription;
          }
          else if ( String.IsNullOrWhiteSpace( (String) convertedValue ) == true )
          {
            error = Resources.XtDomainManager_FilterEditor_EmptyDescription;
          }
          break;

        case XtDomainFilterPropertyType.Type:
          if ( valueIsValid == false )
          {
            error = Resources.XtDomainManager_FilterEditor_InvalidType;
          }
          break;

        case XtDomainFilterPropertyType.FieldType:
          if ( valueIsValid == false )
          {
            error = Resources.XtDomainManager_FilterEditor_InvalidFieldType;
          }
          break;

        case XtDomainFilterPropertyType.SplitPolicy:
          if ( valueIsValid == false )
          {
            error = Resources.XtDomainManager_FilterEditor_InvalidSplitPolicy;
          }
          break;

        case XtDomainFilterPropertyType.MergePolicy:
          if ( valueIsValid == false )
          {
            error = Resources.XtDomainManager_FilterEditor_InvalidMergePolicy;
          }
          break;

        case XtDomainFilterPropertyType.Owner:
          if ( valueIsValid == false )
          {
            error = Resources.XtDomainManager_FilterEditor_InvalidOwner;
          }
          else if ( String.IsNullOrWhiteSpace( (String) convertedValue ) == true )
          {
            error = Resources.XtDomainManager_FilterEditor_EmptyOwner;
          }
          break;

        // The Value property uses IsNullOrEmpty rather than IsNullOrWhiteSpace, so a value of only
        // spaces passes here.
        case XtDomainFilterPropertyType.Value:
          if ( valueIsValid == false )
          {
            error = Resources.XtDomainManager_FilterEditor_InvalidValue;
          }
          else if ( convertedValue == null || String.IsNullOrEmpty( convertedValue.ToString() ) == true )
          {
            error = Resources.XtDomainManager_FilterEditor_EmptyValue;
          }
          break;

        case XtDomainFilterPropertyType.ValueDescription:
          if ( valueIsValid == false )
          {
            error = Resources.XtDomainManager_FilterEditor_InvalidValueDescription;
          }
          else if ( String.IsNullOrWhiteSpace( (String) convertedValue ) == true )
          {
            error = Resources.XtDomainManager_FilterEditor_EmptyValueDescription;
          }
          break;
      }

      Messages.SetErrors( "PropertyValue", error );
    }

    #region ICloneable Members

    Object ICloneable.Clone()
    {
      return Clone();
    }

    #endregion

    #region IEditableObject Members

    /// <summary>
    /// Snapshots the current state for CancelEdit. The value is stored in its converted form, and a
    /// value that does not convert is snapshotted as null.
    /// </summary>
    void IEditableObject.BeginEdit()
    {
      _propertyTypeCached = _propertyType;
      _operatorTypeCached = _operatorType;

      Object valueCached;

      if ( TryConvert( _propertyType, _value, out valueCached ) == true )
      {
        _valueCached = valueCached;
      }
      else
      {
        _valueCached = null;
      }
    }

    /// <summary>
    /// Restores the snapshot by writing the backing fields directly. No change notifications,
    /// statistics or validation run, and the snapshot is cleared so a second cancel restores no
    /// property or operator.
    /// </summary>
    void IEditableObject.CancelEdit()
    {
      if ( _propertyTypeCached != null )
      {
        _propertyType = _propertyTypeCached.Value;
        
        _propertyTypeCached = null;
      }

      if ( _operatorTypeCached != null )
      {
        _operatorType = _operatorTypeCached.Value;

        _operatorTypeCached = null;
      }
      
      _value = _valueCached;

      _valueCached = null;
    }

    /// <summary>
    /// Commits by dropping the snapshot, then reruns all three validators so Messages reflects the
    /// committed state.
    /// </summary>
    void IEditableObject.EndEdit()
    {
      _propertyTypeCached = null;
      _operatorTypeCached = null;
      _valueCached = null;

      ValidatePropertyType();
      ValidateOperatorType();
      ValidatePropertyValue();
    }

    #endregion
  }
}
