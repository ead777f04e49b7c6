/*
 * Wraps a spatial-reference bridge behind a shared abstract base, and every property and the WKT
 * export simply forward to that bridge. The static Create overloads pick a concrete subclass from
 * the type the bridge reports. Two of them first build a bridge from an EPSG code or a WKT string.
 * The equality checks return early on null and on reference identity before handing the comparison
 * to the bridge, so two separate wrappers over equivalent bridges compare equal.
 */
using System;
using IxdaVan;

namespace SoldeVik.IxdaVan.Core
{
    public abstract class XtSpatialReference : IEquatable<IXtSpatialReference>, IXtSpatialReference
    {
        /// <summary>
        /// Holds all of the wrapper's state; every property and comparison reads through it, and
        /// subclasses can reach it directly.
        /// </summary>
        protected IXtSpatialReferenceBridge _bridge;

        protected XtSpatialReference(IXtSpatialReferenceBridge bridge)
        {
            _bridge = bridge;
        }

        public int FactoryCode
        {
            get { return _bridge.FactoryCode; }
        }

        public double XYTolerance
        {
            get { return _bridge.XYTolerance; }
        }

        public string Abbreviation
        {
            get { return _bridge.Abbreviation; }
        }

        public string Alias
        {
            get { return _bridge.Alias; }
        }

        public string Name
        {
            get { return _bridge.Name; }
        }

        public string Remarks
        {
            get { return _bridge.Remarks; }
        }

        public string AuthorityName
        {
            get { return _bridge.AuthorityName; }
        }

        public int? Code
        {
            get { return _bridge.Code; }
        }

        public string Version
        {
            get { return _bridge.Version; }
        }

        public object OriginalObject
        {
            get { return _bridge.OriginalObject; }
        }

        public IXtSpatialReferenceBridge Bridge
        {
            get { return this._bridge; }
        }

        public XtSpatialReferenceType SpatialReferenceType
        {
            get { return this._bridge.SpatialReferenceType; }
        }

        /// <summary>
        /// Returns null both for a null bridge and for any type other than Unknown, Projected and
        /// Geographic, so callers must check for null rather than expect an exception.
        /// </summary>
        public static IXtSpatialReference Create(IXtSpatialReferenceBridge bridge)
        {
            if (bridge == null) return null;
            var type = bridge.SpatialReferenceType;
            switch (type)
            {
                case XtSpatialReferenceType.Unknown:
                    return new XtUnknownSpatialReference(bridge);
                case XtSpatialReferenceType.Projected:
                    return new XtProjectedSpatialReference(bridge);
                case XtSpatialReferenceType.Geographic:
                    return new XtGeographicSpatialReference(bridge);
                default:
                    return null;
            }
        }

        public static IXtSpatialReference Create(int epsgCode)
        {
            // Builds a bridge that carries only the factory code; that bridge's
            // SpatialReferenceType then decides the subclass, exactly as in the bridge overload.
            return Create((IXtSpatialReferenceBridge)new SpatialReferenceBridge { FactoryCode = epsgCode });
        }

        public static IXtSpatialReference Create(string wkt)
        {
            // Unlike the other overloads, a null WKT throws here instead of giving null; the
            // result of CreateFromWkt still passes through the bridge overload's null check.
            if (wkt == null) throw new ArgumentNullException("wkt");
            return Create(SpatialReferenceBridge.CreateFromWkt(wkt));
        }

        public override bool Equals(object obj)
        {
            // Any object that is not an IXtSpatialReference becomes null through the as-cast and
            // so compares unequal.
            return Equals(obj as IXtSpatialReference);
        }

        public bool Equals(IXtSpatialReference other)
        {
            if (other == null)
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            // Separate wrapper instances defer to the bridge, so equality follows the bridge's
            // rules rather than object identity.
            return this._bridge.IsEqual(other.Bridge);
        }

        public bool IsEqualLeftLongitude(IXtSpatialReference other, bool compareVCS)
        {
            if (other == null)
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            // compareVCS is passed through unchanged; this method differs from Equals only in
            // which bridge comparison it calls.
            return this._bridge.IsEqualLeftLongitude(other.Bridge, compareVCS);
        }

        public bool IsEqualNoVCS(IXtSpatialReference other)
        {
            if (other == null)
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            return this._bridge.IsEqualNoVCS(other.Bridge);
        }

        public string ToWKT()
        {
            return _bridge.ToWKT();
        }
    }
}
