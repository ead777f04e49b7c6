/*
 * Holds one scope code from a fixed list of twenty-four values and gives a localized text for it
 * through resources. Code stores the value. Description looks its text up again on every read
 * through the static GetDescription(Codes). A parameterless static overload returns a separate
 * resource string that is not tied to any code.
 */
using System;

namespace Metadata.Standards.NAP.General
{
    [Serializable()]
    public class MX_ScopeCode
    {
        public enum Codes
        {
            attribute,
            attributeType,
            collectionHardware,
            collectionSession,
            dataset,
            series,
            nonGeographicDataset,
            dimensionGroup,
            feature,
            featureType,
            propertyType,
            fieldSession,
            software,
            service,
            model,
            tile,
            initiative,
            stereomate,
            sensor,
            platformSeries,
            sensorSeries,
            productionSeries,
            transferAggregate,
            otherAggregate
        }
        /// <summary>
        /// No constructor is declared, so a new instance starts with attribute, the member whose
        /// underlying value is 0, until Code is set.
        /// </summary>
        private Codes _code;
        public Codes Code
        {
            get { return _code; }
            set { _code = value; }
        }
        public string Description
        {
            // Nothing is cached, so the result always follows the current Code. For example, after
            // Code is set to featureType, the next read returns ScopeCodeFeatureType.
            get { return GetDescription(_code); }
        }
        /// <summary>
        /// Takes no code and returns one fixed resource entry, different from every per-code entry
        /// in the overload below. Because it is static, it reads no instance state.
        /// </summary>
        public static string GetDescription()
        {
            return Resources.ScopeCodeLevel0;
        }
        public static string GetDescription(Codes code)
        {
            // Each case names its resource entry explicitly, so the declaration order of Codes
            // does not affect the result. A member added to Codes without a matching case here
            // falls through to the empty-string default.
            switch (code)
            {
                case Codes.attribute:
                    return Resources.ScopeCodeAttribute;
                case Codes.attributeType:
                    return Resources.ScopeCodeAttributeType;
                case Codes.collectionHardware:
                    return Resources.ScopeCodeCollectionHardware;
                case Codes.collectionSession:
                    return Resources.ScopeCodeCollectionSession;
                case Codes.dataset:
                    return Resources.ScopeCodeDataset;
                case Codes.series:
                    return Resources.ScopeCodeSeries;
                case Codes.nonGeographicDataset:
                    return Resources.ScopeCodeNonGeographicDataset;
                case Codes.dimensionGroup:
                    return Resources.ScopeCodeDimensionGroup;
                case Codes.feature:
                    return Resources.ScopeCodeFeature;
                case Codes.featureType:
                    return Resources.ScopeCodeFeatureType;
                case Codes.propertyType:
                    return Resources.ScopeCodePropertyType;
                case Codes.fieldSession:
                    return Resources.ScopeCodeFieldSession;
                case Codes.software:
                    return Resources.ScopeCodeSoftware;
                case Codes.service:
                    return Resources.ScopeCodeService;
                case Codes.model:
                    return Resources.ScopeCodeModel;
                case Codes.tile:
                    return Resources.ScopeCodeTile;
                case Codes.initiative:
                    return Resources.ScopeCodeInitiative;
                case Codes.stereomate:
                    return Resources.ScopeCodeStereomate;
                case Codes.sensor:
                    return Resources.ScopeCodeSensor;
                case Codes.platformSeries:
                    return Resources.ScopeCodePlatformSeries;
                case Codes.sensorSeries:
                    return Resources.ScopeCodeSensorSeries;
                case Codes.productionSeries:
                    return Resources.ScopeCodeProductionSeries;
                case Codes.transferAggregate:
                    return Resources.ScopeCodeTransferAggregate;
                case Codes.otherAggregate:
                    return Resources.ScopeCodeOtherAggregate;
                // Reached only by an integer outside 0 to 23 that is cast to Codes, for example
                // (MX_ScopeCode.Codes)24. That value yields an empty string rather than an
                // exception, and Description then returns the same empty string.
                default:
                    return string.Empty;
            }
        }
    }
}
