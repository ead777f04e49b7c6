namespace SoldeVik.IxdaVan.Core
{
    /// <summary>
    /// Neutral view of a coordinate system, so tools can read codes and tolerance and compare
    /// references without depending on a native library.
    /// </summary>
    public interface IXtSpatialReferenceBridge
    {
        //---------------------------------------------------------------------
        /// <summary>
        /// Return spatial reference type
        /// </summary>
        XtSpatialReferenceType SpatialReferenceType { get; }

        //---------------------------------------------------------------------
        /// <summary>
        /// Gets or sets the factory code.
        /// </summary>
        /// <value>
        /// The factory code.
        /// </value>
        int FactoryCode { get; set; }


        //---------------------------------------------------------------------
        /// <summary>
        /// Gets the xy tolerance.
        /// </summary>
        /// <value>
        /// The xy tolerance.
        /// </value>
        double XYTolerance { get; }

        //---------------------------------------------------------------------
        /// <summary>
        /// Gets the original object.
        /// </summary>
        /// <value>
        /// The original object.
        /// </value>
        object OriginalObject { get; }

        //---------------------------------------------------------------------

        string Abbreviation { get; }

        string Alias { get; }

        string Name { get; }

        string Remarks { get; }

        /// <summary>
        /// Authority members return null when the underlying reference exposes no authority
        /// information.
        /// </summary>
        string AuthorityName { get; }

        int? Code { get; }

        string Version { get; }

        /// <summary>
        /// Full definition equality, including tolerances and domains carried by the underlying
        /// object.
        /// </summary>
        bool IsEqual(IXtSpatialReferenceBridge other);

        /// <summary>
        /// Compares coordinate systems while allowing for a shifted left longitude; compareVCS
        /// decides whether vertical systems must also match.
        /// </summary>
        bool IsEqualLeftLongitude(IXtSpatialReferenceBridge other, bool compareVCS);

        /// <summary>
        /// Compares horizontal coordinate systems only, ignoring any vertical system.
        /// </summary>
        bool IsEqualNoVCS(IXtSpatialReferenceBridge other);

        /// <summary>
        /// Returns as WKT string
        /// </summary>
        /// <returns></returns>
        string ToWKT();
    }
}
