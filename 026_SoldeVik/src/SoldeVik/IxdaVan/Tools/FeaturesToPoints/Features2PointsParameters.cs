/*
 * Holds the settings for converting features to points: a point category, a direction, a point
 * count, an interval and a Z-aware flag, on top of FeatureConversionParameters. The setters store
 * values as given, with no range checks.
 */
namespace SoldeVik.IxdaVan.Tools.FeaturesToPoints
{
    public sealed class Features2PointsParameters : FeatureConversionParameters
    {
        private SoldeVik.IxdaVan.Core.Enums.PointCategory pointType;

        private SoldeVik.IxdaVan.Core.Enums.PointDirection direction;

        private int pointsNumber;

        private double interval;

        public SoldeVik.IxdaVan.Core.Enums.PointCategory PointType
        {
            get
            {
                return this.pointType;
            }
            set
            {
                this.pointType = value;
            }
        }

        public SoldeVik.IxdaVan.Core.Enums.PointDirection Direction
        {
            get
            {
                return this.direction;
            }
            set
            {
                this.direction = value;
            }
        }

        /// <summary>
        /// Zero or negative counts are accepted and stored unchanged.
        /// </summary>
        public int PointsNumber
        {
            get
            {
                return this.pointsNumber;
            }
            set
            {
                this.pointsNumber = value;
            }
        }

        /// <summary>
        /// Any value, including zero or a negative one, is stored as given.
        /// </summary>
        public double Interval
        {
            get
            {
                return this.interval;
            }
            set
            {
                this.interval = value;
            }
        }

        private bool zAware;

        public bool ZAware
        {
            get
            {
                return this.zAware;
            }
            set
            {
                this.zAware = value;
            }
        }
    }
}
