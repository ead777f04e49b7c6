/*
 * Provides a base class for ArcGIS desktop extensions, plus a helper that locates another
 * extension by class ID. When the assembly is registered for COM, each class's CLSID key is added
 * to or removed from ArcMap's extension category. At startup ArcGIS passes initialization data,
 * which is kept as the application reference when it is an IApplication. A helper is then built
 * from that reference before the subclass's own Startup runs, and both startup and shutdown are
 * logged around the subclass hooks. The helper finds the other extension lazily, then reads its
 * configuration and enabled state and can ask it to check for updates.
 */
using System;
using System.Globalization;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using SoldeVik.Utils;
using SoldeVik.IxdaVan.Logging;
using IxdaVan;

namespace SoldeVik.Common.Extensions
{
    /// <summary>
    /// Subclasses supply Name and override the protected Startup and Shutdown hooks, which are
    /// called by the explicit IExtension implementations.
    /// </summary>
    public abstract class SoldeVikBaseExtension : IExtension
    {
        private IApplication _application;
        private IxdaVanExtensionHelper _ixdaVanExtensionHelper;

        protected SoldeVikBaseExtension()
        {
        }

        public abstract string Name { get; }

        protected IApplication Application
        {
            get { return _application; }
            private set { _application = value; }
        }


        protected IxdaVanExtensionHelper IxdaVanExtensionHelper
        {
            get { return _ixdaVanExtensionHelper; }
            private set { _ixdaVanExtensionHelper = value; }
        }

        /// <summary>
        /// Runs during COM registration, with registerType being the class being registered, so
        /// that class's GUID forms the registry key.
        /// </summary>
        [ComVisible(false), ComRegisterFunction()]
        private static void RegisterFunction(Type registerType)
        {
            RegisterComObject(registerType);
        }

        [ComVisible(false), ComUnregisterFunction()]
        private static void UnregisterFunction(Type registerType)
        {
            UnregisterComObject(registerType);
        }

        private static void RegisterComObject(Type registerType)
        {
            // The doubled braces are literal braces, so a class GUID g gives the key
            // HKEY_CLASSES_ROOT\CLSID\{g}, which MxExtension adds to ArcMap's extension category.
            MxExtension.Register(string.Format(CultureInfo.InvariantCulture, @"HKEY_CLASSES_ROOT\CLSID\{{{0}}}",
                registerType.GUID));
        }

        private static void UnregisterComObject(Type registerType)
        {
            MxExtension.Unregister(string.Format(CultureInfo.InvariantCulture, @"HKEY_CLASSES_ROOT\CLSID\{{{0}}}",
                registerType.GUID));
        }

        void IExtension.Startup(ref object initializationData)
        {

            Logger.Info("Starting up {0}...", Name);
            // If the initialization data is not an IApplication, Application stays null, and the
            // helper below is still built from that null reference.
            if ((Application = initializationData as IApplication) != null)
            {
                Logger.Info("Got Application reference to {0}", Name);
            }
            else
            {
                Logger.Info("No Application reference to {0}", Name);
            }
            // The helper is created before the subclass Startup so overrides can already use it.
            IxdaVanExtensionHelper = new IxdaVanExtensionHelper(Application);
            try
            {
                Startup();
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Error starting up {0}", Name);
                // Rethrowing passes the failure back to ArcGIS after logging, and the "started"
                // message is skipped.
                throw;
            }
            Logger.Info("{0} started.", Name);
        }

        void IExtension.Shutdown()
        {
            Logger.Info("Shutting down {0}", Name);
            try
            {
                Shutdown();
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Error shutting down {0}", Name);
                throw;
            }
            Logger.Info("{0} shut down.", Name);
        }

        protected virtual void Startup()
        {
        }

        protected virtual void Shutdown()
        {
        }
    }

    public class IxdaVanExtensionHelper
    {
        private IExtension _extension;
        private readonly IApplication _Application;

        public IxdaVanExtensionHelper(IApplication application)
        {
            _Application = application;
        }

        public IExtension Extension
        {
            get
            {
                // Only a found extension is cached, so while it is missing every access searches
                // again and logs the warning again.
                if (_extension == null)
                {
                    IExtension extension = Localization2.ArcGisUtils.FindExtensionById(ExtensionCLSIDs.IxdaVanExtension, _Application);
                    if (extension == null)
                    {
                        Logger.Warning(
                            "Unable to find IxdaVan extension. This can be caused by trying to run IxdaVan from the ArcCatalog tree or from the Edit in Feature Service tool. IxdaVan cannot run from either of these places.\nIf this is caused by either of those locations, please ignore this warning.");
                    }
                    _extension = extension;
                }
                return _extension;
            }
        }

        public IExtensionConfig ExtensionConfig
        {
            // Null when the extension was not found or does not implement IExtensionConfig.
            get { return Extension as IExtensionConfig; }
        }

        public bool Enabled
        {
            get
            {
                IExtensionConfig extensionConfig = ExtensionConfig;
                if (extensionConfig != null)
                {
                    try
                    {
                        // Any exception while reading the state is logged, and the property then
                        // reports false, as it does when no config is available.
                        return extensionConfig.State == esriExtensionState.esriESEnabled;
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex, "Error checking IxdaVan state");                        
                    }
                }
                return false;
            }
        }

        public void CheckUpdateInfo()
        {
            // When the extension is missing or does not implement IUpdateChecker, the call does
            // nothing.
            IUpdateChecker context = Extension as IUpdateChecker;
            if (context != null)
            {
                context.CheckUpdateInfo();
            }
        }
    }
}
