using System.Collections.Generic;
using System.Xml.Linq;

namespace IxdaVan
{
    // The interfaces that the GPX model, its dataset factory and the quad tree take, out of Interfaces.cs, which waits
    // (its other interfaces need trees not yet built).
    internal interface IXmlPersistable
    {
        /// <summary>
        /// ns is optional, so elements may be written with or without a namespace.
        /// </summary>
        XElement Serialize(XNamespace ns = null);
        void Deserialize(XElement element);
    }

    /// <summary>
    /// The untyped side of IStringMapper: the GPX dataset factory keeps its registered mappers by type under it.
    /// </summary>
    internal interface IStringMapperBase
    {
    }

    internal interface IStringMapper<T0> : IStringMapperBase
    {
        string MapToString(T0 value);
        bool MapMatches(T0 value, string text);
    }

    internal interface IStringRoundTrip
    {
        /// <summary>
        /// Redeclares ToString so FromString can round-trip its output.
        /// </summary>
        string ToString();
        void FromString(string str);
    }

    public interface IGeoPoint
    {
        double Latitude { get; }
        double Longitude { get; }
        /// <summary>
        /// Elevation is nullable, so points without height stay distinct from a height of zero.
        /// </summary>
        double? Elevation { get; }
    }

    public interface IPointCollection2
    {
        IList<IGeoPoint> Points { get; }
    }

    public interface ISegmentCollection2
    {
        IList<ISegment2> Segments { get; }
    }

    public interface ISegment2
    {
        IList<IGeoPoint> Points { get; }
    }

    public interface IBoundsProvider
    {
        SoldeVik.Algorithms.Core.XtRectangle Bounds { get; }
    }
}
