/*
 * Bridge-side field contract with the same members as IXtField, minus the Bridge property. Domain,
 * geometry definition and raster definition use bridge types. Clone returns another
 * IXtFieldBridge, and its FieldCloneOptions argument defaults to null.
 */
using System;
using Enums = SoldeVik.IxdaVan.Core.Enums;

namespace SoldeVik.IxdaVan.Core {
    public interface IXtFieldBridge {
        string Alias { get; set; }
        string Alias2 { get; set; }
        object DefaultValue { get; set; }
        IXtDomainBridge Domain { get; set; }
        bool Editable { get; set; }
        IXtGeometryDefBridge GeometryDef { get; }
        IXtRasterDefBridge RasterDef { get; set; }
        bool IsNullable { get; set; }
        int Length { get; set; }
        string Name { get; set; }
        int Precision { get; set; }
        bool Required { get; set; }
        int Scale { get; set; }
        XtFieldType Type { get; set; }
        string ModelName { get; set; }
        bool? Readonly { get; set; }
        bool IsVisible { get; set; }
        object OriginalObject { get; }
        IXtFieldBridge Clone(FieldCloneOptions options = null);
    }
}
