namespace Metadata.Standards.NAP.General
{
    /// <summary>
    /// Symbolic value for cell geometry
    /// </summary>
    /// <unitId>KP00471</unitId>
    [System.Serializable()]
    public class MD_CellGeometryCode
    {
        #region Codes enum

        /// <summary>
        /// Symbolic value for cell geometry
        /// </summary>
        /// <unitId>KP00471</unitId>
        public enum Codes
        { 
            /// <summary>
            /// Cell identifies a single point.
            /// </summary>
            point = 0,

            /// <summary>
            /// Cell identifies an area.
            /// </summary>
            area,

            /// <summary>
            /// Cell identifies a volume.
            /// </summary>
            voxel
        };

        #endregion

        #region Private fields, Accessors

        private Codes _code;
        /// <summary>
        /// Empty constructor
        /// </summary>
        public MD_CellGeometryCode() : this(Codes.point)
        {
        }
        /// <summary>
        /// Construct with enumerated value.
        /// </summary>
        /// <param name="code">Enumerated value.</param>
        public MD_CellGeometryCode(Codes code)
        {
            _code = code;
        }
        /// <summary>
        /// <see cref="MD_CellGeometryCode.Codes"/>
        /// </summary>
        public Codes Code { get { return _code; } set { _code = value; } }
        /// <summary>
        /// Metadata defining text.
        /// </summary>
        public string Description { get { return GetDescription(_code); } }
        #endregion

        public static string GetDescription()
        {
            return @"
acquisitionSupportType is no longer applicable and has moved to the DS_Platform
";
        }
        #region GetName, GetDescription

        /// <summary>
        /// Metadata defining text string.
        /// </summary>
        /// <param name="code"><see cref="Codes"/> of the value to return.</param>
        /// <returns>
        /// Name of the enumeration value.
        /// </returns>
        public static string GetName(Codes code)
        {
            switch (code)
            {
                case Codes.point:
                    return EnumResources.ResourceString86;
                case Codes.area:
                    return EnumResources.ResourceString85;
                case Codes.voxel:
                    return EnumResources.ResourceString87;
                default:
                    return string.Empty;
            }
        }


        /// <summary>
        /// Metadata defining text.
        /// </summary>
        /// <param name="code"><see cref="Codes"/> of the value to return.</param>
        /// <returns>Description of the enumeration value.</returns>
        public static string GetDescription(Codes code)
        {
            switch (code)
            {
                case Codes.point:
                    return @"Cell identifies a single point.";
                case Codes.area:
                    return @"Cell identifies an area.";
                case Codes.voxel:
                    return @"Cell identifies a volume.";
                default:
                    return string.Empty;
            }
        }

        #endregion
    }
}
