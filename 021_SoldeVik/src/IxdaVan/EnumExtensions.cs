/*
 * Converts merge and split policy values in both directions between the Esri geodatabase enums and
 * the Xt domain enums, as extension methods. Each method is a single switch that maps three
 * members one to one, so for those members converting one way and back returns the starting value.
 * Any other input, such as an integer cast to the enum, throws an ArgumentException whose message
 * and parameter name both come from the string lookup.
 */
using System;
using ESRI.ArcGIS.Geoprocessing;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Utilities;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.IxdaVan.Logging;

namespace IxdaVan
{
  /// <summary>
  /// Merge policy mapping between the Esri and domain enums, covering area weighted, default value
  /// and sum values.
  /// </summary>
  internal static class MergePolicyConversions
  {
    /// <summary>
    /// Converts esriMergePolicyType to XtDomainMergePolicy
    /// </summary>
    /// <param name="policy">The esriMergePolicyType.</param>
    public static XtDomainMergePolicy ToDomainMergePolicy(this esriMergePolicyType policy)
    {
      // Matching is by member, not by numeric value, so the two enums need not share underlying
      // numbers.
      switch (policy)
      {
        case esriMergePolicyType.esriMPTAreaWeighted:
          return XtDomainMergePolicy.AreaWeighted;

        case esriMergePolicyType.esriMPTDefaultValue:
          return XtDomainMergePolicy.DefaultValue;

        case esriMergePolicyType.esriMPTSumValues:
          return XtDomainMergePolicy.SumValues;

        // The second argument of ArgumentException is the parameter name, so the looked-up
        // parameter text ends up in ParamName rather than in the message.
        default:
          throw new ArgumentException(
              StringLookup.GetMessage("XMsg_Format_EnumUnsupported", 62085),
              StringLookup.GetMessage("XVal_MergePolicyParameter", 62566));
      }
    }

    /// <summary>
    /// Converts XtDomainMergePolicy to esriMergePolicyType
    /// </summary>
    /// <param name="policy">The XtDomainMergePolicy.</param>
    public static esriMergePolicyType ToEsriMergePolicy(this XtDomainMergePolicy policy)
    {
      switch (policy)
      {
        case XtDomainMergePolicy.DefaultValue:
          return esriMergePolicyType.esriMPTDefaultValue;

        case XtDomainMergePolicy.AreaWeighted:
          return esriMergePolicyType.esriMPTAreaWeighted;

        case XtDomainMergePolicy.SumValues:
          return esriMergePolicyType.esriMPTSumValues;

        default:
          throw new ArgumentException(
              StringLookup.GetMessage("XMsg_Format_EnumUnsupported", 62085),
              StringLookup.GetMessage("XVal_MergePolicyParameter", 62566));
      }
    }
  }

  /// <summary>
  /// Split policy mapping, built the same way as the merge class, covering default value, duplicate
  /// and geometry ratio.
  /// </summary>
  internal static class SplitPolicyConversions
  {
    /// <summary>
    /// Converts esriSplitPolicyType to XtDomainSplitPolicy
    /// </summary>
    /// <param name="policy">The esriSplitPolicyType.</param>
    public static XtDomainSplitPolicy ToDomainSplitPolicy(this esriSplitPolicyType policy)
    {
      switch (policy)
      {
        case esriSplitPolicyType.esriSPTDefaultValue:
          return XtDomainSplitPolicy.DefaultValue;

        case esriSplitPolicyType.esriSPTDuplicate:
          return XtDomainSplitPolicy.Duplicate;

        case esriSplitPolicyType.esriSPTGeometryRatio:
          return XtDomainSplitPolicy.GeometryRatio;

        default:
          // A value outside the three mapped members throws here instead of falling back to a
          // default policy.
          throw new ArgumentException(
              StringLookup.GetMessage("XMsg_Format_EnumUnsupported", 57705),
              StringLookup.GetMessage("XVal_SplitPolicyParameter", 63340));
      }
    }

    /// <summary>
    /// Converts XtDomainSplitPolicy to esriSplitPolicyType
    /// </summary>
    /// <param name="policy">The XtDomainSplitPolicy.</param>
    public static esriSplitPolicyType ToEsriSplitPolicy(this XtDomainSplitPolicy policy)
    {
      switch (policy)
      {
        case XtDomainSplitPolicy.DefaultValue:
          return esriSplitPolicyType.esriSPTDefaultValue;

        case XtDomainSplitPolicy.Duplicate:
          return esriSplitPolicyType.esriSPTDuplicate;

        case XtDomainSplitPolicy.GeometryRatio:
          return esriSplitPolicyType.esriSPTGeometryRatio;

        default:
          throw new ArgumentException(
              StringLookup.GetMessage("XMsg_Format_EnumUnsupported", 57705),
              StringLookup.GetMessage("XVal_SplitPolicyParameter", 63340));
      }
    }
  }
}
