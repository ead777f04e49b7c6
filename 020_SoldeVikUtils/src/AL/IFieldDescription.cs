/*
 * Bundles a geodatabase field, its field info and its index.
 */
using System;
using ESRI.ArcGIS.Geodatabase;

namespace SoldeVik.Utils.AL
{
    public interface IFieldDescription
    {
        IField Field { get; }
        IFieldInfo FieldInfo { get; }
        int Index { get; }
    }
}
