/*
 * Declares a spatial reference and its bridge form: factory code, XY tolerance, type, naming and
 * authority details, equality checks and WKT export.
 */
using System;

namespace SoldeVik.IxdaVan.Core
{
    public interface IXtSpatialReference
    {
        Int32 FactoryCode { get; }

        IXtSpatialReferenceBridge Bridge { get; }

        double XYTolerance { get; }

        XtSpatialReferenceType SpatialReferenceType { get; }

        Object OriginalObject { get; }

        String Abbreviation { get; }

        String Alias { get; }

        String Name { get; }

        String Remarks { get; }

        String AuthorityName { get; }

        /// <summary>
        /// Code is nullable, so a reference may report no code, while FactoryCode is always a plain
        /// Int32.
        /// </summary>
        int? Code { get; }

        String Version { get; }

        bool IsEqualLeftLongitude(IXtSpatialReference other, bool compareVCS);

        bool IsEqualNoVCS(IXtSpatialReference other);

        string ToWKT();
    }

    public interface IXtSpatialReferenceBridge
    {
        XtSpatialReferenceType SpatialReferenceType { get; }

        /// <summary>
        /// Unlike the front interface, the bridge lets FactoryCode be set and adds IsEqual; the
        /// front has only the left-longitude and no-VCS comparisons.
        /// </summary>
        Int32 FactoryCode { get; set; }

        double XYTolerance { get; }

        Object OriginalObject { get; }

        String Abbreviation { get; }

        String Alias { get; }

        String Name { get; }

        String Remarks { get; }

        String AuthorityName { get; }

        int? Code { get; }

        String Version { get; }

        bool IsEqual(IXtSpatialReferenceBridge other);

        bool IsEqualLeftLongitude(IXtSpatialReferenceBridge other, bool compareVCS);

        bool IsEqualNoVCS(IXtSpatialReferenceBridge other);

        string ToWKT();
    }
}
