/*
 * Registers and queries geoprocessing environments on the top-most environment manager reached
 * from a new GpDispatch object. The constructor finds that manager and stores it in a static field
 * that all instances share, so an instance must be constructed before any method is called, and
 * each new instance replaces the stored manager. InitializeEnvironments builds one boolean
 * environment and hands it to AddEnvironment, while the lookup methods turn any exception into
 * null or no action.
 */
using System;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;

namespace SoldeVik.IxdaVan.Core.Geoprocessing
{
    /// <summary>
    /// A sealed class that adds the SoldeVik environments to the application.
    /// </summary>
    public sealed class SoldeVikEnvironments
    {
        /// <summary>
        /// Null until the first instance is constructed; every method reads this manager.
        /// </summary>
        public static IGPEnvironmentManager gpApplicationEnv;

        /// <summary>
        /// Joins the two XEnvironments values with an underscore; InitializeEnvironments uses the
        /// result as the environment's Name, and lookups must pass the same string.
        /// </summary>
        public static readonly string RunFromUIEnvironment = string.Format("{0}_{1}", XEnvironments.SoldeVikEnvironments, XEnvironments.ProcessingCategory);

        public SoldeVikEnvironments()
        {
           
                // The manager from a new dispatch object may be a child, so the loop below climbs
                // Parent links until it reaches the one with no parent.
                gpApplicationEnv = ((IGPComHelper)new GpDispatchClass()).EnvironmentManager;
                //  loop through the parents of application environment manager to find the top-most manager. 
                while (gpApplicationEnv.Parent != null)
                {
                    gpApplicationEnv = gpApplicationEnv.Parent;
                }
            
        }

        public const string EnvironmentsCategory = "soldevik";

        public static string IxdaVanRunFromUIMessage = "This function works only when run from the tool unless the SoldeVik environment has been set. From the main menu\nSoldeVik » Environments";


        public void InitializeEnvironments()
        {
            IGPEnvironment environment = new GPEnvironmentClass();
            environment.Category = EnvironmentsCategory;
            environment.Name = RunFromUIEnvironment;
            environment.DisplayName = "Processing";
            environment.DataType = new GPBooleanType();
            // The environment starts as false until a user sets it.
            environment.Value = new GPBooleanClass() {Value = false};
            AddEnvironment(environment);
            
        }


        #region Public methods
        public void AddEnvironment(IGPEnvironment gpEnvironment)
        {
            try
            {
                // The environment is added only when this lookup throws; if the lookup returns
                // without throwing, nothing is added, so repeated calls with one name leave the
                // existing entry in place.
                gpApplicationEnv.FindEnvironment(gpEnvironment.Name);
            }
            catch (Exception)
            {
                gpApplicationEnv.AddEnvironment(gpEnvironment);
            }
        }

        public IGPEnvironment FindEnvironment(string name)
        {
            try
            {
                // Any exception from the lookup yields null.
                return gpApplicationEnv.FindEnvironment(name);
            }
            catch(Exception){}
            return null;
        }

        public void RemoveEnvironment(string name)
        {
            try
            {
                IGPEnvironment env = gpApplicationEnv.FindEnvironment(name);
                if (env != null)
                    gpApplicationEnv.RemoveEnvironment(env);
            }
            catch(Exception){}
        }

        public object GetEnvironmentVariant(string name)
        {
            try
            {
                IGPEnvironment env = gpApplicationEnv.FindEnvironment(name);
                if (env != null)
                    return gpApplicationEnv.GetEnvVariant(env); 
            }
            catch (Exception) {}
            return null;
        }
        #endregion
    }
}
