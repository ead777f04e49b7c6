/*
 * Models a range domain whose members lie between a minimum and a maximum bound, both inclusive.
 * Bounds are stored as objects after conversion through TryChangeType, so they follow the field
 * type. A new domain starts both bounds at the default value, while one built from a bridge copies
 * the bridge's Min and Max. When the field type changes, any bound that no longer fits is reset to
 * the default.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SoldeVik.IxdaVan.Core
{
    public sealed class XtRangeDomain : XtDomain
    {
        private object _minValue;
        private object _maxValue;

        public XtRangeDomain()
            :
            base(XtDomainType.Range)
        {
            _maxValue = GetDefaultValue();
            _minValue = GetDefaultValue();
        }

        public XtRangeDomain(IXtRangeDomainBridge domainBridge)
            :
            base(domainBridge)
        {
            object tmpValue;
            // A bound whose conversion fails is left unassigned, so it keeps the field's initial
            // null.
            if (TryChangeType(domainBridge.Min, out tmpValue))
            {
                _minValue = tmpValue;
            }
            if (TryChangeType(domainBridge.Max, out tmpValue))
            {
                _maxValue = tmpValue;
            }
        }

        public object MaxValue
        {
            get { return _maxValue; }
            set
            {
                object tmpValue;
                // A converted value replaces the bound. Otherwise the value is only handed to
                // VerifyValueType, and the stored bound stays as it was.
                if (TryChangeType(value, out tmpValue))
                {
                    _maxValue = tmpValue;
                }
                else
                {
                    VerifyValueType(value);
                }
            }
        }

        public object MinValue
        {
            get { return _minValue; }
            set
            {
                object tmpValue;
                if (TryChangeType(value, out tmpValue))
                {
                    _minValue = tmpValue;
                }
                else
                {
                    VerifyValueType(value);
                }
            }
        }

        public override bool MemberOf(object value)
        {
            object convertedValue;
            // A value that fails conversion is never a member. For a range of 1 to 10, the value
            // 10 passes both comparisons and returns true, while 0 fails the minimum check and
            // returns false.
            if (TryChangeType(value, out convertedValue))
            {
                if (Comparer.Compare(convertedValue, _minValue) >= 0)
                {
                    return Comparer.Compare(convertedValue, _maxValue) <= 0;
                }
            }
            return false;
        }

        protected override void FieldTypeChanged()
        {
            // The base handling runs first, then each bound is checked separately, so an
            // incompatible bound is reset without touching the other.
            base.FieldTypeChanged();
            // check existing values to make sure they are compatible
            if (!IsCompatible(_minValue))
            {
                _minValue = GetDefaultValue();
            }
            if (!IsCompatible(_maxValue))
            {
                _maxValue = GetDefaultValue();
            }
        }

        public override bool IsFieldTypeSupported(XtFieldType fieldType)
        {
            // String fields are refused even when the base class accepts them.
            return base.IsFieldTypeSupported(fieldType) &&
                (fieldType != XtFieldType.String);
        }

        #region Domain merge and split policies

        public override bool IsMergePolicySupported(XtDomainMergePolicy mergePolicy)
        {
            switch (mergePolicy)
            {
                case XtDomainMergePolicy.AreaWeighted:
                case XtDomainMergePolicy.SumValues:
                    return FieldType != XtFieldType.Date;
                case XtDomainMergePolicy.DefaultValue:
                    return true;
                default:
                    return false;
            }
        }

        public override bool IsSplitPolicySupported(XtDomainSplitPolicy splitPolicy)
        {
            switch (splitPolicy)
            {
                case XtDomainSplitPolicy.Duplicate:
                    return FieldType != XtFieldType.Date;
                case XtDomainSplitPolicy.GeometryRatio:
                case XtDomainSplitPolicy.DefaultValue:
                    return true;
                default:
                    return false;
            }
        }

        #endregion
    }
}
