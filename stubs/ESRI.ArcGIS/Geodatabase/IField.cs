// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.IField): a plain interface written from the suite's calls; no GIS engine.
using System;

namespace ESRI.ArcGIS.Geodatabase
{
    public interface IField
    {
        string Name { get; }
        string AliasName { get; }
        esriFieldType Type { get; }
        bool Required { get; }
        bool Editable { get; }
        bool IsNullable { get; }
        object DefaultValue { get; }
        int Length { get; }
        int Precision { get; }
        int Scale { get; }
        IDomain Domain { get; }
        bool DomainFixed { get; }
        IGeometryDef GeometryDef { get; }
    }
}
