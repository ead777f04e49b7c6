/*
 * Answers type-relationship questions about XtFieldType values through extension methods: which
 * types a value is a subtype of, which types sit below it, which types it is compatible with, and
 * whether a field type may appear only once per table or be filled from an expression.
 * GetSuperTypes, GetSubTypes and GetCompatibleTypes share one pattern: look up a cache, otherwise
 * build a read-only list in a switch, store it under the queried type and return it. IsSubtype,
 * IsSuperTypeFor and IsCompatibleWith only test membership in those lists, so they fill the caches
 * as a side effect.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using Enum = global::System.Enum;


namespace SoldeVik.IxdaVan.Core
{
  /// <summary>
  /// Contains methods to evaluate information given in the respective enum.
  /// </summary>
  public static class FieldTypeUtils
  {
    /// <summary>
    /// Lazily filled caches, one per relation, keyed by the queried type; an entry is written only
    /// by a successful switch case.
    /// </summary>
    static readonly Dictionary<XtFieldType, IReadOnlyList<XtFieldType>>
      _subTypes = new Dictionary<XtFieldType, IReadOnlyList<XtFieldType>>(13),
      _superTypes = new Dictionary<XtFieldType, IReadOnlyList<XtFieldType>>(13),
      _compatibleTypes = new Dictionary<XtFieldType, IReadOnlyList<XtFieldType>>(13);

    /// <summary>
    /// Types that IsFieldUnique reports as allowed once per table.
    /// </summary>
    static readonly XtFieldType[] _uniqueFieldTypes = { XtFieldType.OID,  XtFieldType.Geometry,  XtFieldType.Raster,  XtFieldType.GlobalID };

    /// <summary>
    /// Types that CanUseExpressionAsSource rejects.
    /// </summary>
    static readonly XtFieldType[] _notUsableAsSource = { XtFieldType.OID, XtFieldType.GlobalID, XtFieldType.Raster, XtFieldType.XML, XtFieldType.Blob };

    /// <summary>
    /// Returns the super types of this type. Strict subtyping hierarchy.
    /// </summary>
    public static IReadOnlyList<XtFieldType> GetSuperTypes(this XtFieldType fieldType)
    {
      IReadOnlyList<XtFieldType> supertypes;
      // A cached list is returned as is, so each type's list is built once and the same instance
      // is handed out afterwards.
      if (_superTypes.TryGetValue(fieldType, out supertypes)) return supertypes;
      
      switch (fieldType)
      {
        case XtFieldType.SmallInteger:
          // The list includes the type itself, so SmallInteger.IsSubtype(SmallInteger) is true, as
          // is SmallInteger.IsSubtype(Double).
          _superTypes[fieldType] = supertypes = Array.AsReadOnly(new[] { XtFieldType.Double, XtFieldType.Single, XtFieldType.Integer, XtFieldType.SmallInteger });
          break;

        case XtFieldType.Integer:
        // OID gets the same members as Integer, so OID.IsSubtype(Single) is true, while
        // Integer.IsSubtype(OID) is false because OID is not in the list.
        case XtFieldType.OID:
          _superTypes[fieldType] = supertypes = Array.AsReadOnly(new[] { XtFieldType.Double, XtFieldType.Single, XtFieldType.Integer });
          break;

        case XtFieldType.Single:
          _superTypes[fieldType] = supertypes = Array.AsReadOnly(new[] { XtFieldType.Double, XtFieldType.Single });
          break;

        // GlobalID's only supertype is GUID, so GlobalID.IsSubtype(GlobalID) returns false.
        case XtFieldType.GlobalID:
          _superTypes[fieldType] = supertypes = Array.AsReadOnly(new[] { XtFieldType.GUID });
          break;

        // These types list only themselves; for example Double.IsSubtype(Integer) is false.
        case XtFieldType.Double:
        case XtFieldType.String:
        case XtFieldType.Date:
        case XtFieldType.GUID:
        case XtFieldType.Geometry:
        case XtFieldType.Blob:
        case XtFieldType.Raster:
        case XtFieldType.XML:
          _superTypes[fieldType] = supertypes = Array.AsReadOnly(new[] { fieldType });
          break;

        // Values outside the handled cases throw and leave the cache untouched, so each later call
        // with that value throws again.
        default:
          throw new InvalidEnumArgumentException(nameof(fieldType), (int)fieldType, typeof(XtFieldType));
      }
      return supertypes;
    }

    /// <summary>
    /// Determines whether the field type is subtype of other.
    /// </summary>
    public static Boolean IsSubtype(this XtFieldType fieldType, XtFieldType otherFieldType)
    {
      // Example: Integer has supertypes Double, Single and Integer, so Integer.IsSubtype(Single)
      // is true and Integer.IsSubtype(SmallInteger) is false.
      return fieldType.GetSuperTypes().Contains(otherFieldType);
    }

    /// <summary>
    /// Returns the subtypes of this type. Strict subtyping hierarchy.
    /// </summary>
    public static IReadOnlyList<XtFieldType> GetSubTypes(this XtFieldType fieldType)
    {
      IReadOnlyList<XtFieldType> subs;
      // Same cache-then-build pattern as GetSuperTypes, but with its own dictionary.
      if (_subTypes.TryGetValue(fieldType, out subs)) return subs;

      switch (fieldType)
      {
        case XtFieldType.SmallInteger:
          _subTypes[fieldType] = subs = Array.AsReadOnly(new[] { fieldType });
          break;

        // The subtype lists widen along the numeric chain: Integer adds OID and SmallInteger,
        // Single adds Integer, Double adds Single, and String takes all numeric types plus Date,
        // GUID and GlobalID.
        case XtFieldType.Integer:
          _subTypes[fieldType] = subs = Array.AsReadOnly(new[] { fieldType, XtFieldType.OID, XtFieldType.SmallInteger});
          break;

        case XtFieldType.Single:
          _subTypes[fieldType] = subs = Array.AsReadOnly(new[] { fieldType, XtFieldType.OID, XtFieldType.SmallInteger, XtFieldType.Integer });
          break;

        case XtFieldType.Double:
          _subTypes[fieldType] = subs = Array.AsReadOnly(new[] { fieldType, XtFieldType.OID, XtFieldType.SmallInteger, XtFieldType.Integer, XtFieldType.Single });
          break;

        case XtFieldType.String:
          _subTypes[fieldType] = subs = Array.AsReadOnly(new[] { fieldType, XtFieldType.OID, XtFieldType.SmallInteger, XtFieldType.Integer, XtFieldType.Single, XtFieldType.Double, XtFieldType.Date, XtFieldType.GUID, XtFieldType.GlobalID });
          break;

        case XtFieldType.GUID:
          // GUID lists only GlobalID and not itself, so GUID.IsSuperTypeFor(GUID) is false while
          // GUID.IsSuperTypeFor(GlobalID) is true.
          _subTypes[fieldType] = subs = Array.AsReadOnly(new[] { XtFieldType.GlobalID });
          break;

        case XtFieldType.Date:
        case XtFieldType.Geometry:
        case XtFieldType.Blob:
        case XtFieldType.Raster:
        case XtFieldType.XML:
          _subTypes[fieldType] = subs = Array.AsReadOnly(new[] { fieldType });
          break;

        // OID and GlobalID get an empty list, so IsSuperTypeFor returns false for every argument.
        case XtFieldType.OID:
        case XtFieldType.GlobalID:
          _subTypes[fieldType] = subs = Array.AsReadOnly(new XtFieldType[0]);
          break;

        default:
          throw new InvalidEnumArgumentException(nameof(fieldType), (int)fieldType, typeof(XtFieldType));
      }
      return subs;
    }

    /// <summary>
    /// Determines whether the field type is supertype for the other.
    /// </summary>
    public static Boolean IsSuperTypeFor(this XtFieldType fieldType, XtFieldType otherFieldType)
    {
      // Example: Double.IsSuperTypeFor(OID) finds OID in Double's list and returns true.
      return fieldType.GetSubTypes().Contains(otherFieldType);
    }

    /// <summary>
    /// Returns the compatible types of the type.
    /// </summary>
    public static IReadOnlyList<XtFieldType> GetCompatibleTypes(this XtFieldType fieldType)
    {
      IReadOnlyList<XtFieldType> compatible;
      // Compatibility lists reuse the numeric chain and add String for every numeric, date and
      // identifier type.
      if (_compatibleTypes.TryGetValue(fieldType, out compatible)) return compatible;

      switch (fieldType)
      {
        case XtFieldType.SmallInteger:
          // SmallInteger is compatible with String, Double, Single, Integer and itself;
          // Integer.IsCompatibleWith(SmallInteger) is false because SmallInteger is absent from
          // Integer's list.
          _compatibleTypes[fieldType] = compatible = Array.AsReadOnly(new[] { XtFieldType.String, XtFieldType.Double, XtFieldType.Single, XtFieldType.Integer, XtFieldType.SmallInteger });
          break;

        case XtFieldType.Integer:
        case XtFieldType.OID:
          _compatibleTypes[fieldType] = compatible = Array.AsReadOnly(new[] { XtFieldType.String, XtFieldType.Double, XtFieldType.Single, XtFieldType.Integer });
          break;

        case XtFieldType.Single:
          _compatibleTypes[fieldType] = compatible = Array.AsReadOnly(new[] { XtFieldType.String, XtFieldType.Double, XtFieldType.Single });
          break;

        case XtFieldType.GUID:
          _compatibleTypes[fieldType] = compatible = Array.AsReadOnly(new[] { XtFieldType.GUID, XtFieldType.String });
          break;

        case XtFieldType.GlobalID:
          // GlobalID is compatible with String and GUID but not with GlobalID itself.
          _compatibleTypes[fieldType] = compatible = Array.AsReadOnly(new[] { XtFieldType.String, XtFieldType.GUID });
          break;

        case XtFieldType.Double:
        case XtFieldType.String:
        case XtFieldType.Date:

          // Each of these types is paired with itself and String; for String both entries are
          // String, so the list holds a duplicate.
          _compatibleTypes[fieldType] = compatible = Array.AsReadOnly(new[] { fieldType, XtFieldType.String });
          break;

        case XtFieldType.Geometry:
        case XtFieldType.Blob:
        case XtFieldType.Raster:
        case XtFieldType.XML:
          // These types are compatible only with themselves, so Geometry.IsCompatibleWith(String)
          // is false.
          _compatibleTypes[fieldType] = compatible = Array.AsReadOnly(new[] { fieldType });
          break;

        default:
          throw new InvalidEnumArgumentException(nameof(fieldType), (int)fieldType, typeof(XtFieldType));
      }
      return compatible;
    }

    /// <summary>
    /// Determines whether the field type is compatible with the other.
    /// </summary>
    public static Boolean IsCompatibleWith(this XtFieldType fieldType, XtFieldType otherFieldType)
    {
      // Membership in the list of the type on which the method is called, so the relation is not
      // symmetric: Integer is compatible with String, but String is not compatible with Integer.
      return fieldType.GetCompatibleTypes().Contains(otherFieldType);
    }

    /// <summary>
    /// Determine whether there can be only one instance of this field per table.
    /// </summary>
    public static Boolean IsFieldUnique(XtFieldType fieldType)
    {
      // Not an extension method, unlike the methods above, so it is called as
      // FieldTypeUtils.IsFieldUnique(type).
      return _uniqueFieldTypes.Contains(fieldType);
    }


    /// <summary>
    /// Determines whether an expression can be used as the source for a field of this type.
    /// </summary>
    public static Boolean CanUseExpressionAsSource(XtFieldType fieldType)
    {
      // Any type missing from the rejected list, including unknown enum values, returns true.
      return !_notUsableAsSource.Contains(fieldType);
    }
  }
}
