/*
 * Stores a point's x, y and z coordinates as doubles; an element missing from the data leaves that
 * coordinate at zero.
 */
using System.Runtime.Serialization;

namespace SoldeVik.IxdaVan.ArcGISProInterop.Core.Geometry
{
    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContract()]
    internal sealed class MapPoint
    {
        [DataMember(Name = "x")]
        internal double X { get; set; }

        [DataMember(Name = "y")]
        internal double Y { get; set; }

        [DataMember(Name = "z")]
        internal double Z { get; set; }
    }
}
