/*
 * Looks up ArcGIS application extensions by a CLSID string and, for the metadata synchronize
 * extension, falls back to building one itself. FindExtension does the lookup through the
 * application held in _app, logging any failure and returning null. LoadSynchronizeExtension
 * builds on it and, when nothing is returned, constructs a new extension and starts it up with
 * that same application.
 */
using System;
using SoldeVik.IxdaVan.Logging;

namespace IxdaVan
{
    using MetadataEditor.Toolbar.Extensions;
    using ESRI.ArcGIS.esriSystem;
    using ESRI.ArcGIS.Framework;

    internal class ExtensionLocator
    {
        private readonly IApplication _app;

        public ExtensionLocator(IApplication app)
        {
            _app = app;
        }

        /// <summary>
        /// Returns the <see cref="IExtension"/> object with the specified UID.
        /// </summary>
        /// <typeparam name="T">An <see cref="IExtension"/> interface.</typeparam>
        /// <param name="interfaceName">The UID value specified as a string.</param>
        /// <returns></returns>
        public T FindExtension<T>(string interfaceName) where T : class, IExtension
        {
            T extension = null;

            try
            {
                var UID = new UIDClass { Value = interfaceName };
                // The "as" cast also gives null when the extension is not found or is not of type
                // T, so callers see one null result for all three cases.
                extension = _app.FindExtensionByCLSID(UID) as T;
            }
            catch (Exception ex)
            {
                // Any exception from building the UID or querying the application is logged with
                // the requested CLSID and turned into a null result rather than propagated.
                Logger.Error(ex, "Unable to query the extension {0}, check whether the extension is enabled.", interfaceName);
                extension = null;
            }

            return extension;
        }

        public MetadataSynchronizeExtension LoadSynchronizeExtension()
        {
            var extension = FindExtension<MetadataSynchronizeExtension>("{61A747D8-25F5-4cc8-AD50-DB7FEB80E3E2}");

            if (extension == null)
            {
                // Startup takes its argument by reference as an object, so the application is
                // first held in an object local.
                object obj = _app;

                extension = new MetadataSynchronizeExtension();

                ((IExtension)extension).Startup(ref obj);
            }

            return extension;
        }
    }
}
