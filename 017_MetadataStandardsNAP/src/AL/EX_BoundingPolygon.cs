/*
 * Geographic extent whose shape is a list of GM_Object geometries. The constructor starts an empty
 * list, so items can be added without assigning one first; ExtentTypeCode comes from the base.
 */
using System.Collections.Generic;

namespace Metadata.Standards.NAP.AL
{
    /// <summary>
    ///  EX_BoundingPolygon (identificatie.md)
    /// </summary>
    [System.Serializable]
    public class EX_BoundingPolygon : EX_GeographicExtent
    {
	    private List<GM_Object> _polygon;

	    public List<GM_Object> Polygon { get { return _polygon; } set { _polygon = value; } }

        public EX_BoundingPolygon()
        {
            _polygon = new List<GM_Object>();
        }
    }
}
