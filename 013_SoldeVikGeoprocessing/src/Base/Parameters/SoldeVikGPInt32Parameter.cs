/*
 * Defines an integer geoprocessing parameter backed by a GP long value. Each constructor sets the
 * data type and an empty long value before anything else, so that Value can be cast safely. The
 * constructors can add a closed range domain, or a numeric domain with an open or closed upper
 * limit. Unless empty input is allowed, they also pick a starting value inside that domain.
 */
using System;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;

namespace SoldeVik.Geoprocessing.Base.Parameters
{
    public sealed class SoldeVikGPInt32Parameter : SoldeVikGPParameterBase
    {
        public SoldeVikGPInt32Parameter(string name, string displayName)
            : base(name, displayName)
        {
            InitializeTypes();
        }

        public SoldeVikGPInt32Parameter(string name, string displayName, int value)
            : base(name, displayName)
        {
            InitializeTypes();
            Value = value;
        }

        /// <summary>
        /// The value is checked against the range before the range itself is checked.
        /// </summary>
        public SoldeVikGPInt32Parameter(string name, string displayName, int value, int min, int max)
            : base(name, displayName)
        {
            if (value < min || value > max)
                throw new ArgumentOutOfRangeException("value");
            if (min > max)
                throw new ArgumentOutOfRangeException(a.j.jt(8510));
            InitializeTypes();
            Domain = CreateRangeDomain(min, max);
            Value = value;
        }

        /// <summary>
        /// The upper limit is int.MaxValue and is exclusive. The starting value is the lowest
        /// allowed one: for example, min 0 exclusive gives Value 1. When empty input is allowed,
        /// the value is left empty.
        /// </summary>
        public SoldeVikGPInt32Parameter(string name, string displayName, bool allowEmpty, int min, bool minInclusive)
            : base(name, displayName)
        {
            InitializeTypes();
            Domain = CreateNumericDomain(min, int.MaxValue, allowEmpty, minInclusive, false);
            if (allowEmpty)
                return;
            Value = minInclusive ? min : min + 1;
        }

        /// <summary>
        /// The upper limit here is inclusive. For an exclusive min, the starting value is min + 1
        /// if that still lies below max. Otherwise it is max: for example, min 0 and max 1 give 1.
        /// </summary>
        public SoldeVikGPInt32Parameter(string name, string displayName, bool allowEmpty, int min, int max, bool minInclusive)
            : base(name, displayName)
        {
            if (min > max)
                throw new ArgumentOutOfRangeException(a.j.jt(8510));
            InitializeTypes();
            Domain = CreateNumericDomain(min, max, allowEmpty, minInclusive, true);
            if (allowEmpty)
                return;
            if (minInclusive)
                Value = min;
            else if (max - min > 1)
                Value = min + 1;
            else
                Value = max;
        }

        /// <summary>
        /// The casts assume that InitializeTypes has already installed a GP long, which each
        /// constructor does first.
        /// </summary>
        public int Value
        {
            get { return ((IGPLong)GpValue).Value; }
            set { ((IGPLong)GpValue).Value = value; }
        }

        private void InitializeTypes()
        {
            DataType = new GPLongTypeClass();
            GpValue = new GPLongClass();
        }

        private IGPDomain CreateRangeDomain(int minValue, int maxValue)
        {
            return new GPRangeDomainClass
            {
                MinValue = minValue,
                MaxValue = maxValue
            };
        }

        private IGPDomain CreateNumericDomain(int minValue, int maxValue, bool allowEmpty, bool minInclusive, bool maxInclusive)
        {
            IGPNumericDomain domain = new GPNumericDomainClass
            {
                AllowEmpty = allowEmpty,
                LowLimit = minValue,
                LowLimitInclusive = minInclusive
            };
            domain.SetHighLimit(maxInclusive, maxValue);
            return (IGPDomain)domain;
        }
    }
}
