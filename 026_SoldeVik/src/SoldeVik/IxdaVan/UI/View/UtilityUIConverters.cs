/*
 * Binding converters for the view. One passes values through unchanged. Two map an attribute type
 * or a field type to the resource key of an icon. Both mappings put the four numeric types under
 * one key, give text and date their own keys, and return null for OID and Geometry. Any other
 * value falls back to the "other" key. Neither converter supports converting back.
 */
namespace SoldeVik.IxdaVan.UI.View
{
  using System;
  using System.Globalization;
  using System.Windows.Data;
  using SoldeVik.IxdaVan.Core;
  using SoldeVik.IxdaVan.Tools.IdentifyPro.Attributes;

  /// <summary>
  /// Returns the input unchanged in both directions, so a binding that uses it behaves as if it had
  /// no converter.
  /// </summary>
  public class UselessConverter: IValueConverter
  {
    #region INTERFACE

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      return value;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      return value;
    }
    #endregion
  }

  public sealed partial class XtAttributeTypeToVectorIconConverter: IMultiValueConverter
  {
    #region NOT IMPLEMENTED

    /// <summary>
    /// Throws NotSupportedException, so this converter works only in one-way bindings.
    /// </summary>
    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) { throw new NotSupportedException(); }
    #endregion

    #region VALUE CONVERTER

    /// <summary>
    /// Example: Double and SmallInteger both give "SoldeVik_Field_Numeric". Unknown, OID and
    /// Geometry give null. Any enum value not listed, including one added later, gives
    /// FieldOtherKey.
    /// </summary>
    public static string GetResourceKey(XtAttributeType attrType)
    {
      switch (attrType)
      {
        case XtAttributeType.SmallInteger:
        case XtAttributeType.Integer:
        case XtAttributeType.Single:
        case XtAttributeType.Double:
          return ResourceKeys.FieldNumericKey;
        case XtAttributeType.String:
          return ResourceKeys.FieldTextKey;
        case XtAttributeType.Date:
          return ResourceKeys.FieldDateKey;
        case XtAttributeType.Unknown:
        case XtAttributeType.OID:
        case XtAttributeType.Geometry:
          return null;
        default:
          return ResourceKeys.FieldOtherKey;
      }
    }

    /// <summary>
    /// These strings are identical to those in XtFieldTypeToVectorIconConverter.ResourceKeys, so
    /// both converters look up the same resources. Change one set without the other and the icons
    /// no longer match.
    /// </summary>
    internal static class ResourceKeys
    {
      public const string FieldTextKey = "SoldeVik_Field_Text";
      public const string FieldNumericKey = "SoldeVik_Field_Numeric";
      public const string FieldDateKey = "SoldeVik_Field_Date";
      public const string FieldOtherKey = "SoldeVik_Field_Other";
    }
    #endregion
  }

  public sealed partial class XtFieldTypeToVectorIconConverter: IMultiValueConverter
  {
    #region NOT IMPLEMENTED

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) { throw new NotSupportedException(); }
    #endregion

    #region VALUE CONVERTER

    /// <summary>
    /// There is no Unknown case here. Every value not named, apart from OID and Geometry, returns
    /// FieldOtherKey.
    /// </summary>
    public static string GetResourceKey(XtFieldType attrType)
    {
      switch (attrType)
      {
        case XtFieldType.SmallInteger:
        case XtFieldType.Integer:
        case XtFieldType.Single:
        case XtFieldType.Double:
          return ResourceKeys.FieldNumericKey;
        case XtFieldType.String:
          return ResourceKeys.FieldTextKey;
        case XtFieldType.Date:
          return ResourceKeys.FieldDateKey;
        case XtFieldType.OID:
        case XtFieldType.Geometry:
          return null;
        default:
          return ResourceKeys.FieldOtherKey;
      }
    }

    internal static class ResourceKeys
    {
      public const string FieldTextKey = "SoldeVik_Field_Text";
      public const string FieldNumericKey = "SoldeVik_Field_Numeric";
      public const string FieldDateKey = "SoldeVik_Field_Date";
      public const string FieldOtherKey = "SoldeVik_Field_Other";
    }
    #endregion
  }
}
