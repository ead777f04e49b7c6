/*
 * Holds measurement display options as a mutable set of flags, unit choices and an optional
 * tolerance; it has no logic, so callers read and write each value directly.
 */
using ESRI.ArcGIS.esriSystem;
using SoldeVik.Utils.Configurator.Configs;


namespace IxdaVan
{
    /// <summary>
    /// With no constructor, every flag starts false, both unit fields start at the default
    /// esriUnits value, and tolerance starts null until assigned.
    /// </summary>
    class MeasurementSettings
    {
        private bool shouldAllowColorGradations;
        private bool shouldAllowColoredBackground;
        private bool allowFormatting;
        private bool shouldAllowNumberFormatting;
        private bool incorrectValues;
        private LengthMeasurementType measurementType;
        private esriUnits segmentDistanceUnits;
        /// <summary>
        /// Being nullable lets "no tolerance set" differ from a tolerance of zero.
        /// </summary>
        private double? tolerance;
        private esriUnits areaUnits;

        /// <summary>
        /// The numbered flags map to the fields in declaration order: FlagOne to
        /// shouldAllowColorGradations, up to FlagFive to incorrectValues.
        /// </summary>
        public bool FlagOne
        {
            get
            {
                return shouldAllowColorGradations;
            }
            set
            {
                shouldAllowColorGradations = value;
            }
        }

        public bool FlagTwo
        {
            get
            {
                return shouldAllowColoredBackground;
            }
            set
            {
                shouldAllowColoredBackground = value;
            }
        }

        public bool FlagThree
        {
            get
            {
                return allowFormatting;
            }
            set
            {
                allowFormatting = value;
            }
        }

        public bool FlagFour
        {
            get
            {
                return shouldAllowNumberFormatting;
            }
            set
            {
                shouldAllowNumberFormatting = value;
            }
        }

        public bool FlagFive
        {
            get
            {
                return incorrectValues;
            }
            set
            {
                incorrectValues = value;
            }
        }

        public LengthMeasurementType LengthMeasurement
        {
            get
            {
                return measurementType;
            }
            set
            {
                measurementType = value;
            }
        }

        /// <summary>
        /// MapUnits is backed by segmentDistanceUnits, so the property and field names differ.
        /// </summary>
        public esriUnits MapUnits
        {
            get
            {
                return segmentDistanceUnits;
            }
            set
            {
                segmentDistanceUnits = value;
            }
        }

        /// <summary>
        /// The value passes through unchanged, so readers must check HasValue before using it as a
        /// number.
        /// </summary>
        public double? Tolerance
        {
            get
            {
                return tolerance;
            }
            set
            {
                tolerance = value;
            }
        }

        /// <summary>
        /// DisplayUnits is backed by areaUnits, a separate field from MapUnits, so setting one
        /// never changes the other.
        /// </summary>
        public esriUnits DisplayUnits
        {
            get
            {
                return areaUnits;
            }
            set
            {
                areaUnits = value;
            }
        }
    }
}
