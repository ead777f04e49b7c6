/*
 * Bundles a raster dataset, a compression type and an optional quality value as event data,
 * validating on construction. Every property has a private setter, so the values are fixed once
 * the object exists.
 */
namespace AttributeTable
{
    using ESRI.ArcGIS.Geodatabase;
    using System;
    using System.ComponentModel;

    internal class RasterCompressionArgs : EventArgs
    {
        private IRasterDataset dataset;
        private esriRasterCompressionType compressionType;
        /// <summary>
        /// Null means no quality was given. The constructor passes any integer through without a
        /// range check.
        /// </summary>
        private int? compressionQuality;

        public RasterCompressionArgs(IRasterDataset dataset, esriRasterCompressionType compressionType, int? compressionQuality)
        {
            // Only the dataset and the type are checked. A null quality is allowed.
            if (dataset == null)
            {
                throw new ArgumentNullException(ResourceLoader.LookupString(0x2a30));
            }
            // This rejects an integer cast into the enum type that matches no named member, so
            // consumers can switch on CompressionType without an unknown case.
            if (!Enum.IsDefined(typeof(esriRasterCompressionType), compressionType))
            {
                throw new InvalidEnumArgumentException(ResourceLoader.LookupString(0xc66), (int) compressionType, typeof(esriRasterCompressionType));
            }
            // These assignments run only after both checks pass, so a half-valid instance never
            // exists.
            this.Dataset = dataset;
            this.CompressionType = compressionType;
            this.CompressionQuality = compressionQuality;
        }

        public IRasterDataset Dataset
        {
            get
            {
                return this.dataset;
            }
            private set
            {
                this.dataset = value;
            }
        }

        public esriRasterCompressionType CompressionType
        {
            get
            {
                return this.compressionType;
            }
            private set
            {
                this.compressionType = value;
            }
        }

        public int? CompressionQuality
        {
            get
            {
                return this.compressionQuality;
            }
            private set
            {
                this.compressionQuality = value;
            }
        }
    }
}
