namespace SoldeVik.IxdaVan.Tools.ConcaveHull
{
    /// <summary>
    /// Input parameters for the <see cref="ConcaveHull"/> tool.
    /// </summary>
    public class ConcaveHullParams : SoldeVik.IxdaVan.Tools.Many2One.Many2OneParams
    {
        private double cutOffValue;

        /// <summary>
        /// The cut off value for the tool.
        /// </summary>
        public double CutOffValue
        {
            get { return cutOffValue; }
            set { cutOffValue = value; }
        }

        private CutOffMode cutOffMode;

        /// <summary>
        /// The desired kind of cut off for the tool.
        /// </summary>
        /// <seealso cref="CutOffMode"/>
        public CutOffMode CutOffMode
        {
            get { return cutOffMode; }
            set { cutOffMode = value; }
        }

        private bool clustersAllowed;

        /// <summary>
        /// Declares whether clusters are allowed in the result.
        /// </summary>
        public bool ClustersAllowed
        {
            get { return clustersAllowed; }
            set { clustersAllowed = value; }
        }

        private bool degeneratedPolygonsAllowed;

        /// <summary>
        /// Declares whether degenerated polygons are allowed in the result.
        /// </summary>
        public bool DegeneratedPolygonsAllowed
        {
            get { return degeneratedPolygonsAllowed; }
            set { degeneratedPolygonsAllowed = value; }
        }

        private bool holesAllowed;

        /// <summary>
        /// Declares whether the generated polygons are allowed to have 'holes'.
        /// </summary>
        public bool HolesAllowed
        {
            get { return holesAllowed; }
            set { holesAllowed = value; }
        }
    }
}
