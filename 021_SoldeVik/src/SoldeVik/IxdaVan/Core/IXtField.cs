/*
 * Describes a field: name, two aliases, model name, type, length, precision, scale, default value,
 * domain, and geometry and raster definitions. It also carries flags for nullability, required,
 * editable and visible state. Bridge gives the bridge-side counterpart, and Clone's
 * FieldCloneOptions argument may be omitted.
 */
using System;
using Enums = SoldeVik.IxdaVan.Core.Enums;

namespace SoldeVik.IxdaVan.Core {
    public interface IXtField {
        IXtFieldBridge Bridge { get; }
        string Alias { get; set; }
        string Alias2 { get; set; }
        object DefaultValue { get; set; }
        XtDomain Domain { get; set; }
        bool Editable { get; set; }
        XtGeometryDef GeometryDef { get; }
        IXtRasterDef RasterDef { get; set; }
        bool IsNullable { get; set; }
        int Length { get; set; }
        string Name { get; set; }
        int Precision { get; set; }
        bool Required { get; set; }
        int Scale { get; set; }
        XtFieldType Type { get; set; }
        string ModelName { get; set; }
        /// <summary>
        /// Readonly is nullable, so besides true and false it can be left unset.
        /// </summary>
        bool? Readonly { get; set; }
        bool IsVisible { get; set; }
        object OriginalObject { get; }
        IXtField Clone(FieldCloneOptions options = null);
    }
}
