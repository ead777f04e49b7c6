/*
 * Temporal extent that also lists the geographic extents it covers. The constructor starts
 * SpatialExtent as an empty list, while the inherited Extent stays unset until assigned.
 */
using System.Collections.Generic;

namespace Metadata.Standards.NAP.AL
{
    /// <summary>
    ///  EX_SpatialTemporalExtent (identificatie.md)
    /// </summary>
    [System.Serializable]
    public class EX_SpatialTemporalExtent : EX_TemporalExtent
    {
        private List<EX_GeographicExtent> _spatialExtent;
	    public List<EX_GeographicExtent> SpatialExtent { get { return _spatialExtent; } set { _spatialExtent = value; } }

        public EX_SpatialTemporalExtent()
        {
            _spatialExtent = new List<EX_GeographicExtent>();
        }
    }
}
