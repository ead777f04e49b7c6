/*
 * Wraps one topology-level code in a serializable object and maps each code to a display name from
 * EnumResources and to a fixed English description. An instance holds only the chosen code, and
 * its Description property passes that code to the static GetDescription overload. GetName and
 * both GetDescription methods are static, so callers can use them without creating an instance.
 */
using System;


namespace Metadata.Standards.NAP.General
{

    #region Class MD_TopologyLevelCode

    /// <summary>
    /// Class MD_TopologyLevelCode
    /// </summary>
    [Serializable()]
    public class MD_TopologyLevelCode
    {
        /// <summary>
        /// Members take the implicit values 0 through 8 in declaration order, so geometryOnly is
        /// also the default value of Codes.
        /// </summary>
        public enum Codes
        {
            geometryOnly,
            topology1D,
            planarGraph,
            fullPlanarGraph,
            surfaceGraph,
            fullSurfaceGraph,
            topology3D,
            fullTopology3D,
            /// <summary>
            /// The @ prefix lets the C# keyword abstract be used as a member name.
            /// </summary>
            @abstract
        }

        #region Private members

        /// <summary>
        /// This field is the only state and is what serialization stores.
        /// </summary>
        private Codes _code;

        #endregion

        #region Constructors

        /// <summary>
        /// Chains to the other constructor, so a new instance starts at geometryOnly.
        /// </summary>
        public MD_TopologyLevelCode()
            : this(Codes.geometryOnly)
        {
        }

        public MD_TopologyLevelCode(Codes code)
        {
            this._code = code;
        }

        #endregion

        public Codes Code
        {
            get
            {
                return _code;
            }
            set
            {
                _code = value;
            }
        }

        /// <summary>
        /// Computed on each read, so it follows later changes to Code.
        /// </summary>
        public string Description
        {
            get
            {
                return GetDescription(_code);
            }
        }

        /// <summary>
        /// Unlike the overload, this text does not depend on any code.
        /// </summary>
        static public string GetDescription()
        {
            return "Limit for canOpenEngineeringDataFrom parameter in the Catalog Service for the Web (CSW) ISO Application Profile.";
        }

        /// <summary>
        /// The resource strings are not numbered in enum order, so check each case on its own when
        /// you add a code.
        /// </summary>
        static public string GetName(Codes code)
        {
            switch (code)
            {
                case Codes.geometryOnly:
                    return EnumResources.ResourceString246;
                case Codes.topology1D:
                    return EnumResources.ResourceString240;
                case Codes.planarGraph:
                    return EnumResources.ResourceString247;
                case Codes.fullPlanarGraph:
                    return EnumResources.ResourceString244;
                case Codes.surfaceGraph:
                    return EnumResources.ResourceString248;
                case Codes.fullSurfaceGraph:
                    return EnumResources.ResourceString245;
                case Codes.topology3D:
                    return EnumResources.ResourceString241;
                case Codes.fullTopology3D:
                    return EnumResources.ResourceString243;
                case Codes.@abstract:
                    return EnumResources.ResourceString242;
                // Reached only for a value cast from an integer outside 0 to 8, such as (Codes)9.
                // It returns an empty string instead of throwing an exception.
                default:
                    return String.Empty;
            }
        }

        static public string GetDescription(Codes code)
        {
            switch (code)
            {
                case Codes.geometryOnly:
                    return "No relationships exist between spatial objects.";
                case Codes.topology1D:
                    return "Connectivity is stored for a linear network of edges.";
                case Codes.planarGraph:
                    return "Faces of a coverage are formed from edges.";
                case Codes.fullPlanarGraph:
                    return "Connectivity of edges and nodes are defined, but no faces.";
                case Codes.surfaceGraph:
                    return "Area boundaries are formed from edge objects.";
                case Codes.fullSurfaceGraph:
                    return "Edges and nodes are defined, but no faces.";
                case Codes.topology3D:
                    return "Solid boundaries are formed from surface objects.";
                case Codes.fullTopology3D:
                    return "Topological expression of the connectivity of edges, faces, surface and solid primitives.";
                case Codes.@abstract:
                    return "Theoretical topology is not derivable from the geometric form.";
                // Uses the same fallback as GetName, so undefined values give an empty string.
                default:
                    return String.Empty;
            }
        }
    }

    #endregion
}
