using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using SoldeVik.IxdaVan.Core.Geoprocessing;

namespace SoldeVik.IxdaVan.Core
{
    /// <summary>
	/// Represents a field based parameter for the Geoprocessing framework
	/// </summary>
	/// <typeparam name="TGpParameter">The underlying parameter type</typeparam>
    public abstract class XtFieldsBasedParameter<TGpParameter> : 
        XtBaseParameter<TGpParameter>, 
        IXtFieldsBasedParameter
		where TGpParameter : SoldeVikGPParameterBase, new()
    {
      #region Fields
      [Flags]
      private enum FieldTypeFlags
      {
        None = 0,
        SmallIntegerFlag = 1,
        IntegerFlag = 2,
        SingleFlag = 4,
        DoubleFlag = 8,
        StringFlag = 16,
        DateFlag = 32,
        OidFlag = 64,
        GeometryFlag = 128,
        BlobFlag = 256,
        RasterFlag = 512,
        GuidFlag = 1024,
        GlobalIdFlag = 2048,
        XmlFlag = 4096
      }

      private FieldTypeFlags _fieldFilter = FieldTypeFlags.None;
      private List<IXtField> _fields;
      private readonly HashSet<XtFieldType> _typeFilters = new HashSet<XtFieldType>();
      private readonly List<Predicate<IXtField>> _otherFilters = new List<Predicate<IXtField>>();
      #endregion

      #region Constructors
      /// <summary>
      /// Initializes a new instance of the <see cref="XtFieldsBasedParameter{TGpParameter}"/> class.
      /// </summary>
      /// <param name="toolName">Name of the tool this parameter will belong to.
      /// <para>Typically, you can only add parameters inside the tool class, thus, to avoid typos, 
      /// it should be something like <code>XtIntegerParameter("TheSimplestToolThereIs")</code></para></param>
      /// <param name="paramName">Name of the parameter (default is "anonymous").</param>
      /// <param name="paramType">The parameter type.</param>
      /// <param name="paramDirection">The parameter direction.</param>
      public XtFieldsBasedParameter(string toolName, string paramName, XtParameterType paramType = XtParameterType.Required, XtParameterDirection paramDirection = XtParameterDirection.Input) : 
          base(toolName, paramName, paramType, paramDirection)
       {

       }
      #endregion

      #region Wrappers
      /// <summary>
      /// Adds the filter to this parameter. Only fields of the specified type will be shown
      /// </summary>
      /// <param name="type">The type.</param>
      /// <exception cref="InvalidEnumArgumentException">If the type is not a valid field type</exception>
      /// <see cref="AddFilters"/> <see cref="RemoveFilter(XtFieldType)"/>
      public void AddFilter(XtFieldType type)
      {
        _fieldFilter |= ConvertFieldType(type);
        _typeFilters.Add(type);
        OnTypeFilterAdded(type);
      }

      /// <summary>
      /// Adds the filters.
      /// </summary>
      /// <param name="types">The types.</param>
	  /// <see cref="AddFilter(XtFieldType)"/> <see cref="RemoveFilter(XtFieldType)"/>
      public void AddFilters(IEnumerable<XtFieldType> types)
      {
        foreach (var type in types)
          AddFilter(type);
      }
      /// <summary>
      /// Adds the filter with predicate definition. This is used only to filter the fields already given to the parameter.
      /// <para>The filter the user sees will be set with <see cref="AddFilter(XtFieldType)"/> </para>
      /// </summary>
      /// <param name="filter">The filter.</param>
	  /// <see cref="AddFilter(XtFieldType)"/><see cref="RemoveFilter(Predicate{IXtField})"/>
      public void AddFilter(Predicate<IXtField> filter)
      {
        _otherFilters.Add(filter);
      }
      /// <summary>
      /// Removes the filter from this parameter. Only fields of the specified type will be hidden
      /// </summary>
      /// <param name="type">The type.</param>
      /// <exception cref="InvalidEnumArgumentException">If the type is not a valid field type</exception>
	  /// <see cref="AddFilter(XtFieldType)"/> 
      public void RemoveFilter(XtFieldType type)
      {
        _fieldFilter &= ~ConvertFieldType(type);
        _typeFilters.Remove(type);
        OnTypeFilterRemoved(type);
      }

      /// <summary>
      /// Removes the filters.
      /// </summary>
      /// <param name="types">The types.</param>
	  /// <see cref="AddFilter(XtFieldType)"/> 
      public void RemoveFilters(IEnumerable<XtFieldType> types)
      {
        foreach (var type in types)
          RemoveFilter(type);
      }

      /// <summary>
      /// Removes the filter with the specified predicate
      /// </summary>
      /// <param name="filter">The filter.</param>
      public void RemoveFilter(Predicate<IXtField> filter)
      {
        _otherFilters.Remove(filter);
      }

      /// <summary>
      /// Performs a test on a field, using the filters this parameter has
      /// </summary>
      /// <param name="field">The field to test</param>
      /// <returns>True, if the field passes the filter; false otherwise</returns>
      /// <see cref="AddFilter(XtFieldType)"/> <see cref="AddFilter(Predicate{IXtField})"/>
      public bool Filter(IXtField field)
      {
        bool passFieldType = (_fieldFilter == FieldTypeFlags.None) || _fieldFilter.HasFlag(ConvertFieldType(field.Type));
        bool passTypeFilter = ((_typeFilters != null) && _typeFilters.Any()) ? _typeFilters.Contains(field.Type) : true;
        bool passTypeFilter2 = ((_otherFilters != null) && _otherFilters.Any()) ? _otherFilters.All(filter => filter(field)) : true;
        return passFieldType && passTypeFilter && passTypeFilter2;
      }
      /// <summary>
      /// Gets or sets the fields.
      /// </summary>
      /// <value>The fields.</value>
      public IEnumerable<IXtField> Fields
      {
        get
        {
          return _fields;
        }
        set
        {
          var newList = (value != null) ? value.Where(IsFieldOk).ToList() : null;
          var oldList = _fields;
          if (!ReferenceEquals(newList, oldList) && ((newList == null) || (oldList == null) || !newList.SequenceEqual(oldList)))
          {
            _fields = newList;
            OnPropertyChanged(ParameterPropertyNames.FieldsBased.Fields);
            OnFieldsChanged();
          }
        }
      }

      protected virtual void OnTypeFilterAdded(XtFieldType type)
      {
      }

      protected virtual void OnTypeFilterRemoved(XtFieldType type)
      {
      }

      protected virtual void OnFieldsChanged()
      {
      }
      #endregion

      #region Privates
      private static FieldTypeFlags ConvertFieldType(XtFieldType b)
      {
        switch (b)
        {
        case XtFieldType.SmallInteger:
          return FieldTypeFlags.SmallIntegerFlag;
        case XtFieldType.Integer:
          return FieldTypeFlags.IntegerFlag;
        case XtFieldType.Single:
          return FieldTypeFlags.SingleFlag;
        case XtFieldType.Double:
          return FieldTypeFlags.DoubleFlag;
        case XtFieldType.String:
          return FieldTypeFlags.StringFlag;
        case XtFieldType.Date:
          return FieldTypeFlags.DateFlag;
        case XtFieldType.OID:
          return FieldTypeFlags.OidFlag;
        case XtFieldType.Geometry:
          return FieldTypeFlags.GeometryFlag;
        case XtFieldType.Blob:
          return FieldTypeFlags.BlobFlag;
        case XtFieldType.Raster:
          return FieldTypeFlags.RasterFlag;
        case XtFieldType.GUID:
          return FieldTypeFlags.GuidFlag;
        case XtFieldType.GlobalID:
          return FieldTypeFlags.GlobalIdFlag;
        case XtFieldType.XML:
          return FieldTypeFlags.XmlFlag;
        default:
          throw new InvalidEnumArgumentException("type", (int)b, typeof(XtFieldType));
        }
      }

	  private bool IsFieldOk(IXtField field)
      {
        return field != null ? Filter(field) : false;
      }
      #endregion
    }

}
