// Stand-in for the host's API (ESRI.ArcGIS.Geoprocessing.GPCompositeDomainClass): a plain interface or class written from the suite's and the start's calls; no GIS engine.
using System.Collections.Generic;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Geoprocessing
{
    public class GPCompositeDomainClass : IGPCompositeDomain
    {
        private readonly List<IGPDomain> _domains = new List<IGPDomain>();

        public void AddDomain(IGPDomain domain) => _domains.Add(domain);
        public void RemoveDomain(int index) => _domains.RemoveAt(index);
        public IGPDomain get_Domain(int index) => _domains[index];

        /// <summary>
        /// A value is a member where any of the domains takes it.
        /// </summary>
        public IGPMessage MemberOf(IGPValue value)
        {
            IGPMessage message = null;
            foreach (IGPDomain domain in _domains)
            {
                message = domain.MemberOf(value);
                if (message == null)
                    return null;
            }
            return message;
        }

        public int Count => _domains.Count;
        public IndexedProperty<int, IGPDomain> Domain => new IndexedProperty<int, IGPDomain>(get_Domain);
    }
}
