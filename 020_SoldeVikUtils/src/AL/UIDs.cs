using System;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using JetBrains.Annotations;

namespace SoldeVik.Utils.AL
{
    /// <summary>
    /// Odd <see cref="UID"/> helpers.
    /// </summary>
    [PublicAPI]
    public static class UIDs
    {
        [CanBeNull] private static UID _featureLayer;
        [CanBeNull] private static UID _groupLayer;
        [CanBeNull] private static UID _rasterLayer;

        /// <summary>
        /// Gets the <see cref="UID"/> for <see cref="IFeatureLayer"/>.
        /// </summary>
        /// <value>The <see cref="UID"/> for <see cref="IFeatureLayer"/>.</value>
        [NotNull]
        public static UID FeatureLayer
        {
            get { return _featureLayer ?? (_featureLayer = UIDUtils.GetUid<IFeatureLayer>()); }
        }

        /// <summary>
        /// Gets the <see cref="UID"/> for <see cref="IGroupLayer"/>.
        /// </summary>
        /// <value>The <see cref="UID"/> for <see cref="IGroupLayer"/>.</value>
        [NotNull]
        public static UID GroupLayer
        {
            get { return _groupLayer ?? (_groupLayer = UIDUtils.GetUid<IGroupLayer>()); }
        }

        /// <summary>
        /// Gets the <see cref="UID"/> for <see cref="IRasterLayer"/>.
        /// </summary>
        /// <value>The <see cref="UID"/> for <see cref="IRasterLayer"/>.</value>
        [NotNull]
        public static UID RasterLayer
        {
            get { return _rasterLayer ?? (_rasterLayer = UIDUtils.GetUid<IRasterLayer>()); }
        }

        /// <summary>
        /// Gets the class identifier.
        /// </summary>
        /// <param name="persist">The persist.</param>
        /// <exception cref="ArgumentNullException">persist</exception>
        public static Guid GetClassId(this IPersist persist)
        {
            if (persist is null)
                throw new ArgumentNullException(SoldeVik.Utils.Properties.Resources.ct);

            persist.GetClassID(out Guid classUid);
            return classUid;
        }
    }
}
