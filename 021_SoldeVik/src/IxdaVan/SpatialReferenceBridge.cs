/*
 * Wraps an ArcObjects ISpatialReference behind IXtSpatialReferenceBridge, so core code can read
 * the coordinate system kind, tolerance, names and authority data without using ESRI types. The
 * wrapped reference is the only state. Only the FactoryCode setter replaces it. The equality
 * checks return true at once when Equals(this, other) holds. Otherwise they hand the other
 * bridge's OriginalObject to IClone or ICompareCoordinateSystems, and return false for a null
 * argument or a wrapped object lacking that interface. ToWKT never returns null, and CreateFromWkt
 * returns null for blank text.
 */
using System;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;

using SoldeVik.Utils;
using SoldeVik.IxdaVan.Core;

// ReSharper disable once CheckNamespace
namespace IxdaVan
{
    /// <summary>
    /// OriginalObject and NativeSpatialReference hand ESRI-aware code the same wrapped reference
    /// back.
    /// </summary>
    internal sealed class SpatialReferenceBridge : IXtSpatialReferenceBridge
    {
        #region Private members

        /// <summary>
        /// Null after the parameterless constructor until FactoryCode is assigned.
        /// </summary>
        private ISpatialReference _spatialReference;

        #endregion

        #region Constructors

        /// <summary>
        /// With a null reference, SpatialReferenceType reports Unknown, XYTolerance returns
        /// double.Epsilon and ToWKT returns an empty string.
        /// </summary>
        public SpatialReferenceBridge()
        {
        }

        /// <summary>
        /// Stores the given reference itself, so later changes made to it through ArcObjects show
        /// through this bridge.
        /// </summary>
        public SpatialReferenceBridge(ISpatialReference newVal)
        {
            _spatialReference = newVal;
        }

        #endregion

        #region Properties

        //---------------------------------------------------------------------
        public XtSpatialReferenceType SpatialReferenceType
        {
            get
            {
                // The when guards are tested in order, and an object implementing neither
                // interface, or a null reference, falls to Unknown.
                switch (true)
                {
                    case true when _spatialReference is IGeographicCoordinateSystem:
                        return XtSpatialReferenceType.Geographic;

                    case true when _spatialReference is IProjectedCoordinateSystem:
                        return XtSpatialReferenceType.Projected;

                    default:
                        return XtSpatialReferenceType.Unknown;
                }
            }
        }

        //---------------------------------------------------------------------
        public int FactoryCode
        {
            get => _spatialReference.FactoryCode;
            // The setter does not alter the current reference but swaps in a new one built by the
            // factory for that code, so any tolerance or resolution set on the old one is lost.
            set
            {
                // The helper's factory is cast to ISpatialReferenceFactory2 to reach
                // CreateSpatialReference by code.
                var srFactory = (ISpatialReferenceFactory2)SoldeVik.Utils.AL.SpatialReference.CreateFactory();
                _spatialReference = srFactory.CreateSpatialReference(value);
            }
        }

        //---------------------------------------------------------------------
        public double XYTolerance
        {
            get
            {
                // A stored tolerance is used only when it is reported as esriSRToleranceOK;
                // otherwise the resolution decides.
                if (_spatialReference is ISpatialReferenceTolerance toleranceObj &&
                    toleranceObj.XYToleranceValid == esriSRToleranceEnum.esriSRToleranceOK)
                    return toleranceObj.XYTolerance;

                // Twice the XY resolution, so a resolution of 0.0005 gives 0.001; with no
                // resolution interface, the smallest positive double keeps the result above zero.
                return _spatialReference is ISpatialReferenceResolution resObj
                    ? 2d * resObj.get_XYResolution(false)
                    : double.Epsilon;
            }
        }

        //---------------------------------------------------------------------
        public object OriginalObject => _spatialReference;

        //---------------------------------------------------------------------
        public ISpatialReference NativeSpatialReference => _spatialReference;

        //---------------------------------------------------------------------
        public string Abbreviation => _spatialReference.Abbreviation;

        //---------------------------------------------------------------------
        public string Alias => _spatialReference.Alias;

        //---------------------------------------------------------------------
        public string Name => _spatialReference.Name;

        //---------------------------------------------------------------------
        public string Remarks => _spatialReference.Remarks;

        //---------------------------------------------------------------------
        public string AuthorityName => (_spatialReference as ISpatialReferenceAuthority is ISpatialReferenceAuthority authority
            ? authority.AuthorityName
            : default);

        //---------------------------------------------------------------------
        public int? Code
            => _spatialReference as ISpatialReferenceAuthority is ISpatialReferenceAuthority authority
                ? (int?)authority.Code
                : null;

        /// <summary>
        /// As with AuthorityName and Code, this is read through ISpatialReferenceAuthority when the
        /// wrapped object has it, and is null otherwise.
        /// </summary>
        public string Version
            => _spatialReference as ISpatialReferenceAuthority is ISpatialReferenceAuthority authority
               ? authority.Version
               : default;

        #endregion

        #region Public members

        //---------------------------------------------------------------------
        public bool IsEqual(IXtSpatialReferenceBridge other)
            => other != null &&
               (Equals(this, other) ||
                _spatialReference as IClone is IClone clone && clone.IsEqual(other.OriginalObject as IClone));

        //---------------------------------------------------------------------
        public bool IsEqualLeftLongitude(IXtSpatialReferenceBridge other, bool compareVCS)
            => other != null &&
               (Equals(this, other) ||
                _spatialReference as ICompareCoordinateSystems is ICompareCoordinateSystems cs &&
                cs.IsEqualLeftLongitude(other.OriginalObject as ISpatialReference, compareVCS));

        //---------------------------------------------------------------------
        public bool IsEqualNoVCS(IXtSpatialReferenceBridge other)
            => other != null &&
               (Equals(this, other) ||
                _spatialReference as ICompareCoordinateSystems is ICompareCoordinateSystems cs &&
                cs.IsEqualNoVCS(other.OriginalObject as ISpatialReference));

        //---------------------------------------------------------------------
        public string ToWKT() => (_spatialReference != null ? SoldeVik.Utils.AL.SpatialReference.ToWellKnownText(_spatialReference) : null) ?? string.Empty;

        //---------------------------------------------------------------------
        public static IXtSpatialReferenceBridge CreateFromWkt(string wkt)
            => string.IsNullOrWhiteSpace(wkt)
                ? null
                : new SpatialReferenceBridge(SoldeVik.Utils.AL.SpatialReference.FromWellKnownText(wkt));

        #endregion
    }
}
