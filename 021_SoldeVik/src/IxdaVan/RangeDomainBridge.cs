/*
 * Wraps a geodatabase range domain so that its minimum and maximum values can be read through the
 * bridge interfaces.
 */
using SoldeVik.IxdaVan.Core;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;

namespace IxdaVan
{
    /// <summary>
    /// represents a range domain
    /// </summary>
    internal sealed class RangeDomainBridge : DomainBridge, IXtDomainBridge, IXtRangeDomainBridge
    {
        public RangeDomainBridge(IRangeDomain rangeDomain)
            : base((IDomain)rangeDomain)
        {
        }

        /// <summary>
        /// The base class keeps the domain as IDomain, so each read casts it back.
        /// </summary>
        IRangeDomain RangeDomain { get { return (IRangeDomain)domain; } }
        public object Max { get { return RangeDomain.MaxValue; } }
        public object Min { get { return RangeDomain.MinValue; } }
    }
}
