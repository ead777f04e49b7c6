/*
 * Wraps an environment manager supplied by the caller, with lookups that return null or do nothing
 * on any exception, plus read-only access to two geoprocessor settings. Unlike
 * SoldeVikEnvironments, it keeps its own manager instead of a shared top-most one.
 */
using System;
using ESRI.ArcGIS.Geoprocessing;

namespace SoldeVik.IxdaVan.Core.Geoprocessing
{
    public class XtGpEnvManager
    {
        private IGPEnvironmentManager _gpEnvManager;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public XtGpEnvManager(IGPEnvironmentManager gpEnvManager)
        {
            // No null check is made; with a null manager the lookups return null because the
            // exception is caught, but the settings properties throw.
            _gpEnvManager = gpEnvManager;    
        }

        /// <summary>
        /// Returns the wrapped manager exactly as passed in.
        /// </summary>
        public object AoRef 
        {
            get { return _gpEnvManager; }
        }

        #region Public methods
        public IGPEnvironment FindEnvironment(string name)
        {
            try
            {
               return _gpEnvManager.FindEnvironment(name);
            }
            catch (Exception){}
            return null;
        }

        public void RemoveEnvironment(string name)
        {
            try
            {
                IGPEnvironment env = _gpEnvManager.FindEnvironment(name);
                if (env != null)
                    _gpEnvManager.RemoveEnvironment(env);
            }
            catch(Exception){}
        }

        public object GetEnvironmentVariant(string name)
        {
            try
            {
                IGPEnvironment env = _gpEnvManager.FindEnvironment(name);
                if (env != null)
                    return _gpEnvManager.GetEnvVariant(env); 
            }
            catch (Exception) {}
            return null;
        }
        #endregion

        #region Standard environments

        /// <summary>
        /// The manager is cast to IGeoProcessorSettings, and the cast throws if the object does not
        /// implement that interface.
        /// </summary>
        public bool AddOutputsToMap
        {
            get { return ((IGeoProcessorSettings)_gpEnvManager).AddOutputsToMap; }
        }

        public bool OverwriteOutput
        {
            get { return ((IGeoProcessorSettings)_gpEnvManager).OverwriteOutput; }
        }

        #endregion
    }
}
