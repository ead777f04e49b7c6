namespace IxdaVan
{
    /// <summary>
    /// These constants hold suffixes that include the leading dot, so they can be compared with
    /// file names or paths.
    /// </summary>
    internal class FileExtensions2
    {
        #region Constants & Statics

        /// <summary>
        /// The suffix of a shapefile.
        /// </summary>
        public const string ShapefileExtension = ".shp";

        /// <summary>
        /// The suffix of a File GDB.
        /// </summary>
        public const string GeodatabaseExtension = ".gdb";

        /// <summary>
        /// The suffix of a Personal GDB.
        /// </summary>
        public const string MdbExtension = ".mdb";

        /// <summary>
        /// The suffix of an SDE connection.
        /// </summary>
        public const string SdeExtension = ".sde";

        /// <summary>
        /// The suffix of a layer file.
        /// </summary>
        public const string LayerExtension = ".lyr";
        #endregion Constants & Statics
    }
}
