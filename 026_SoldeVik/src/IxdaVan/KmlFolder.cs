namespace IxdaVan
{
    /// <summary>
    /// A KML folder.
    /// </summary>
    /// <remarks>
    /// <para>
    /// A folder simply organizes other features into a hierarchical structure,
    /// so that folders can contain folders and other features.
    /// </para>
    /// <para>
    /// A parent folder's visibility flag of false causes all children to be regarded
    /// as not visible, even if their own visibility flag is set to true.
    /// </para>
    /// </remarks>
    internal class KmlFolder : FeatureContainer {
        internal const string FolderTag = "Folder";

        /// <summary>
        /// Initializes a new instance of the <see cref="KmlFolder" /> class.
        /// </summary>
        internal KmlFolder()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="KmlFolder" /> class.
        /// </summary>
        /// <param name="parent">The parent feature.</param>
        internal KmlFolder(KmlFeature parent)
            : base(parent)
        {
        }

        /// <summary>
        /// Gets the XML element tag name.
        /// </summary>
        protected override string Tag
        {
            get { return StringLookup.Decrypt("", 61920); }
        }
    }
}
