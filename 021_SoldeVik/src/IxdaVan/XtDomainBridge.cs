/*
 * Wraps a geodatabase attribute domain so the core can read its metadata and test values without
 * ArcObjects enums. DomainBridge holds the IDomain and translates its type, merge policy, split
 * policy and field type into the core's own enums. CodedValueDomainBridge reaches the code list by
 * casting that same stored field to ICodedValueDomain. Type, MergePolicy and SplitPolicy throw on
 * values they do not map, while ValueType falls back to Unknown.
 */
using System;
using SoldeVik.IxdaVan.Core;
using ESRI.ArcGIS.Geodatabase;

namespace IxdaVan
{
    internal sealed class CodedValueDomainBridge : DomainBridge, IXtCodedValueDomainBridge
    {
        /// <summary>
        /// Requires an ICodedValueDomain, so the cast in CodedValueDomain below always succeeds.
        /// </summary>
        public CodedValueDomainBridge(ICodedValueDomain domain) : base(domain)
        {
        }

        private ICodedValueDomain CodedValueDomain
        {
            get
            {
                return (ICodedValueDomain)domain;
            }
        }

        public int CodeCount
        {
            get
            {
                return CodedValueDomain.CodeCount;
            }
        }

        public void AddCode(object value, string name)
        {
            CodedValueDomain.AddCode(value, name);
        }

        /// <summary>
        /// The code to delete is found by its value, not by its name or position.
        /// </summary>
        public void DeleteCode(object value)
        {
            CodedValueDomain.DeleteCode(value);
        }

        /// <summary>
        /// Codes are read by position: GetName(i) and GetValue(i) with the same i describe one
        /// code, for i from 0 to CodeCount - 1.
        /// </summary>
        public string GetName(int index)
        {
            return CodedValueDomain.get_Name(index);
        }

        public object GetValue(int index)
        {
            return CodedValueDomain.get_Value(index);
        }
    }

    internal class DomainBridge : IXtDomainBridge
    {
        /// <summary>
        /// Shared with subclasses, which cast it to the more specific domain interface they were
        /// built with.
        /// </summary>
        protected readonly IDomain domain;

        /// <summary>
        /// Protected, so a DomainBridge exists only as a derived bridge such as
        /// CodedValueDomainBridge; a null domain is rejected here for every subclass.
        /// </summary>
        protected DomainBridge(IDomain domain)
        {
            if (domain == null)
                throw new ArgumentNullException("domain");

            this.domain = domain;
        }

        public string Description
        {
            get
            {
                return domain.Description;
            }
        }

        public string Name
        {
            get
            {
                return domain.Name;
            }
        }

        public XtDomainType Type
        {
            get
            {
                // Only coded-value and range domains are known; any other domain type raises a
                // plain Exception instead of returning a default.
                switch (domain.Type)
                {
                    case ESRI.ArcGIS.Geodatabase.esriDomainType.esriDTCodedValue:
                        return XtDomainType.CodedValue;
                    case ESRI.ArcGIS.Geodatabase.esriDomainType.esriDTRange:
                        return XtDomainType.Range;
                    default:
                        throw new Exception("Unknown domain type");
                }
            }
        }

        public int Id
        {
            get
            {
                return domain.DomainID;
            }
        }

        public string Owner
        {
            get
            {
                return domain.Owner;
            }
        }

        public XtFieldType FieldType
        {
            get
            {
                return XtFieldUtils.ToXtFieldType(domain.FieldType);
            }
        }

        public XtDomainMergePolicy MergePolicy
        {
            get
            {
                // Each of the three merge policies maps one to one; any value not listed throws
                // instead of picking a policy.
                switch (domain.MergePolicy)
                {
                    case ESRI.ArcGIS.Geodatabase.esriMergePolicyType.esriMPTAreaWeighted:
                        return XtDomainMergePolicy.AreaWeighted;
                    case ESRI.ArcGIS.Geodatabase.esriMergePolicyType.esriMPTDefaultValue:
                        return XtDomainMergePolicy.DefaultValue;
                    case ESRI.ArcGIS.Geodatabase.esriMergePolicyType.esriMPTSumValues:
                        return XtDomainMergePolicy.SumValues;
                    default:
                        throw new Exception("Unknown merge policy type");
                }
            }
        }

        public XtDomainSplitPolicy SplitPolicy
        {
            get
            {
                // Same pattern as MergePolicy, applied to the three split policies.
                switch (domain.SplitPolicy)
                {
                    case ESRI.ArcGIS.Geodatabase.esriSplitPolicyType.esriSPTDefaultValue:
                        return XtDomainSplitPolicy.DefaultValue;
                    case ESRI.ArcGIS.Geodatabase.esriSplitPolicyType.esriSPTDuplicate:
                        return XtDomainSplitPolicy.Duplicate;
                    case ESRI.ArcGIS.Geodatabase.esriSplitPolicyType.esriSPTGeometryRatio:
                        return XtDomainSplitPolicy.GeometryRatio;
                    default:
                        throw new Exception("Unknown split policy type");
                }
            }
        }

        public XtDomainValueType ValueType
        {
            get
            {
                // Groups the field type into a broad value kind: an OID field gives Numeric, a
                // GlobalID field gives Text. Unlike the other mappings, a type not listed here,
                // such as blob or geometry, gives Unknown instead of throwing.
                switch (domain.FieldType)
                {
                    case ESRI.ArcGIS.Geodatabase.esriFieldType.esriFieldTypeSmallInteger:
                    case ESRI.ArcGIS.Geodatabase.esriFieldType.esriFieldTypeInteger:
                    case ESRI.ArcGIS.Geodatabase.esriFieldType.esriFieldTypeDouble:
                    case ESRI.ArcGIS.Geodatabase.esriFieldType.esriFieldTypeSingle:
                    case ESRI.ArcGIS.Geodatabase.esriFieldType.esriFieldTypeOID:
                        return XtDomainValueType.Numeric;
                    case ESRI.ArcGIS.Geodatabase.esriFieldType.esriFieldTypeString:
                    case ESRI.ArcGIS.Geodatabase.esriFieldType.esriFieldTypeGUID:
                    case ESRI.ArcGIS.Geodatabase.esriFieldType.esriFieldTypeGlobalID:
                        return XtDomainValueType.Text;
                    case ESRI.ArcGIS.Geodatabase.esriFieldType.esriFieldTypeDate:
                        return XtDomainValueType.Date;
                    default:
                        return XtDomainValueType.Unknown;
                }
            }
        }

        public object OriginalObject
        {
            get
            {
                return domain;
            }
        }

        public bool MemberOf(object value)
        {
            // Hands the value to the domain's own check of whether the domain allows it.
            return domain.MemberOf(value);
        }
    }
}
