/*
 * Groups an extent's text description with separate lists of geographic, temporal and vertical
 * parts. No constructor creates the lists, so each is null until assigned. Geographic entries may
 * be any EX_GeographicExtent subtype, such as a bounding box, polygon or description.
 */
using System.Collections.Generic;

namespace Metadata.Standards.NAP.AL
{
    /// <summary>
    ///  EX_Extent (identificatie.md)
    /// </summary>
    [System.Serializable]
    public class EX_Extent
    {
        private NapString _description;
        private List<EX_GeographicExtent> _geographicElement;
        private List<EX_TemporalExtent> _temporalElement;
        private List<EX_VerticalExtent> _verticalElement;

        /// <summary>
        /// Shows the extent as its description text, using NapString's explicit string conversion.
        /// </summary>
        public override string ToString()
        {
            return (string)_description;
        }

        public NapString Description { get { return _description; } set { _description = value; } }
        public List<EX_GeographicExtent> GeographicElement { get { return _geographicElement; } set { _geographicElement = value; } }
        public List<EX_TemporalExtent> TemporalElement { get { return _temporalElement; } set { _temporalElement = value; } }
        public List<EX_VerticalExtent> VerticalElement { get { return _verticalElement; } set { _verticalElement = value; } }
    }
}
