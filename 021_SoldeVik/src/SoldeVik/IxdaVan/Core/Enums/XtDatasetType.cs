/*
 * Bit flags for dataset kinds. Apart from Any and Geo, each member takes one distinct bit, so
 * kinds combine with | and are tested with &.
 */
namespace SoldeVik.IxdaVan.Core.Enums
{
    using System;

    [Flags, Serializable]
    public enum XtDatasetType
    {
        /// <summary>
        /// Any is 0x1fffffff, which sets bits 0 through 28. That covers all 29 single-bit members,
        /// from Container (0x1) to Workspace (0x10000000). Members are listed out of value order,
        /// but every value is explicit, so their position does not matter.
        /// </summary>
        Any = 0x1fffffff,
        CadastralFabric = 0x80000,
        CadDrawing = 0x1000,
        Container = 0x1,
        File = 0x8000000,
        FeatureClass = 4,
        FeatureDataset = 2,
        Geo = 0x21b3e36,
        GeometricNetwork = 0x10,
        LasDataset = 0x4000000,
        Layer = 0x800000,
        Locator = 0x200000,
        Map = 0x400000,
        MosaicDataset = 0x2000000,
        NetworkDataset = 0x10000,
        PlanarGraph = 8,
        RasterBand = 0x400,
        RasterCatalog = 0x2000,
        RasterDataset = 0x200,
        RelationshipClass = 0x100,
        RepresentationClass = 0x40000,
        SchematicDataset = 0x100000,
        Style = 0x1000000,
        Table = 0x80,
        Terrain = 0x20000,
        Text = 0x40,
        Tin = 0x800,
        Toolbox = 0x4000,
        Tool = 0x8000,
        Topology = 0x20,
        Workspace = 0x10000000
    }
}
