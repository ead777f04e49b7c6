/*
 * Turns on load-only mode for a feature class for the life of a using block and turns it off again
 * on disposal. The constructor switches the mode on only when the class supports both load-only
 * mode and schema locks, and it holds an exclusive schema lock during the change. Dispose reverses
 * the mode under the same lock, but only if this instance was the one that enabled it.
 */
namespace IxdaVan
{
    using System;

    using log4net;

    using ESRI.ArcGIS.Geometry;
    using ESRI.ArcGIS.Geodatabase;
    using SoldeVik.Utils;

    /// <summary>
    /// Defines the <see cref="LoadOnlyScope" />
    /// </summary>
    internal sealed class LoadOnlyScope : IDisposable
    {
        private readonly IFeatureClassLoad featureClassLoad;

        private readonly ISchemaLock schemaLock;

        private bool loadOnlyModeEnabled;

        private bool disposed;

        public LoadOnlyScope(IFeatureClass featureClass)
        {
            if (featureClass == null)
            {
                throw new ArgumentNullException("featureClass");
            }

            // The cast yields null when the feature class does not support load only mode,
            // so no exception is raised here.
            featureClassLoad = featureClass as IFeatureClassLoad;

            schemaLock = featureClass as ISchemaLock;

            // If load only mode is supported, enable it.
            this.EnableLoadOnlyMode();
        }

        /// <summary>
        /// The EnableLoadOnlyMode
        /// </summary>
        private void EnableLoadOnlyMode()
        {
            if (featureClassLoad == null || schemaLock == null)
                return;

            // Any exception while locking or enabling is discarded, so construction does not fail
            // at this step.
            try
            {
                // A class already in load-only mode is left as it is and loadOnlyModeEnabled stays
                // false, so Dispose will not switch off a mode this scope did not turn on.
                if (featureClassLoad.LoadOnlyMode)
                {
                    return;
                }

                using (new SchemaLockScope(schemaLock))
                {
                    featureClassLoad.LoadOnlyMode = true;
                    this.loadOnlyModeEnabled = true;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// The Dispose
        /// </summary>
        public void Dispose()
        {
            if (disposed)
                return;

            if (featureClassLoad == null || schemaLock == null || !loadOnlyModeEnabled)
                return;

            try
            {
                using (new SchemaLockScope(schemaLock))
                {
                    featureClassLoad.LoadOnlyMode = false;
                }

                return;
            }
            catch
            {
                return;
            }
            finally
            {
                // The flag is set only after the switch-off has been tried, whether or not it
                // threw, so later calls return at once.
                disposed = true;
            }
        }
    }
}
