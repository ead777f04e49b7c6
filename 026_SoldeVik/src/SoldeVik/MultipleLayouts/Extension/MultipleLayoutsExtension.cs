/*
 * Registers a COM-visible ArcGIS extension that, on startup, creates one shared ApplicationContext
 * on ActualMultipleLayoutsExtension when a host application is present. Through IPersistVariant it
 * also identifies itself by its class GUID and saves one struct to the document's variant stream.
 */
using System;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.ADF.BaseClasses;
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.esriSystem;
using IxdaVan;
using SoldeVik.Common.Extensions;
using SoldeVik.IxdaVan.Logging;

namespace SoldeVik.MultipleLayouts.Extension
{
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [Guid("2f44f84e-b8e7-4632-9ef3-8b8ba86cd8e3")]
    [ProgId("SoldeVik.MultipleLayouts.Extension.MultipleLayoutsExtension")]    
    public sealed class MultipleLayoutsExtension : SoldeVikBaseExtension, IPersistVariant
    {
        public MultipleLayoutsExtension() {}

        public override string Name
        {
            get { return "SoldeVik Multiple Layouts Extension"; }
        }

        #region IPersistVariant

        /// <summary>
        /// Returns this class's GUID in brace format, e.g.
        /// "{2f44f84e-b8e7-4632-9ef3-8b8ba86cd8e3}"; any error is logged and rethrown.
        /// </summary>
        UID IPersistVariant.ID
        {
            get
            {
                try
                {
                    return new UIDClass { Value = GetType().GUID.ToString("B") };
                }
                catch (Exception ex)
                {
                    Logger.Error(ex, "An exception was encountered in {0}", Name);
                    throw;
                }
            }
        }

        /// <summary>
        /// Write errors are logged but not rethrown, so the completion message is still logged
        /// after a failure.
        /// </summary>
        void IPersistVariant.Save(IVariantStream stream)
        {
            Logger.Info("Saving {0} Settings", Name);
            try
            {
                VariantStreamExtensions.WriteStruct(stream, Priority2.Version2);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.ToString());
                Logger.Error(ex, "An exception was encountered in {0}", Name);
            }
            finally
            {
                // Runs whether the write succeeds or fails, so the stream must not be used after
                // this call.
                Marshal.ReleaseComObject(stream);
            }
            Logger.Info("Completed Saving {0} Settings", Name);
        }

        #endregion

        protected override void Startup()
        {
            // Without a host application, startup stops here and logs nothing.
            if (Application == null)
            {
                return;
            }

            // The context is created only once, so later startups keep using the first one.
            if (ActualMultipleLayoutsExtension.AppContext == null)
            {
                ActualMultipleLayoutsExtension.AppContext = new ApplicationContext(Application);
            }

            Logger.Info("{0} Extension Started Succesfully", Name);
        }
    }
}
