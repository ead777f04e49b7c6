/*
 * Holds one data quality evaluation method type (direct internal, direct external or indirect) and
 * turns it into a resource name or an English description. Description reads the current code on
 * every access through the static GetDescription(Codes).
 */
using System;

namespace Metadata.Standards.NAP.General
{
    [Serializable]
    public class DQ_EvaluationMethodTypeCode
    {
        #region Enumerations

        /// <summary>
        /// Members are numbered from zero by position, so directInternal is 0 and indirect is 2.
        /// </summary>
        public enum Codes
        {
            directInternal,
            directExternal,
            indirect
        }

        #endregion Enumerations

        #region Fields

        private Codes _code;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// This is the only constructor, so every instance must be given its code when it is
        /// created. There is no default code like the one CI_RoleCode's parameterless constructor
        /// supplies.
        /// </summary>
        public DQ_EvaluationMethodTypeCode(Codes codes)
        {
            _code = codes;
        }

        #endregion Constructors

        #region Properties

        public Codes Code
        {
            get { return _code; }
            set { _code = value; }
        }

        /// <summary>
        /// Returns the description of the current code
        /// </summary>
        public string Description
        {
            get { return GetDescription(_code); }
        }

        #endregion Properties

        #region Methods

        public static string GetDescription()
        {
            return "A codelist that indicates the type of method used to evaluate quality of the dataset.";
        }

        /// <summary>
        /// Returns an empty string for any value outside the three members, for example (Codes)5.
        /// </summary>
        public static string GetName(Codes code)
        {
            switch (code)
            {
                case Codes.directInternal:
                    return General.EnumResources.ResourceString62;
                case Codes.directExternal:
                    return General.EnumResources.ResourceString61;
                case Codes.indirect:
                    return General.EnumResources.ResourceString63;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Uses the same three cases as GetName, so a new member needs a case in both switches.
        /// </summary>
        public static string GetDescription(Codes code)
        {
            switch (code)
            {
                case Codes.directInternal:
                    return "product of internal direct evaluation";
                case Codes.directExternal:
                    return "product of external direct evaluation";
                case Codes.indirect:
                    return "product from indirect evaluation";
                default:
                    return string.Empty;
            }
        }

        #endregion Methods
    }
}
