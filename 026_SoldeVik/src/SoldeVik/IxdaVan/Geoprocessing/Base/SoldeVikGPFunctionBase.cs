/*
 * Adapts a tool object held in _xtTool to the ArcGIS geoprocessing function interfaces, so the
 * framework can query its metadata, validate its parameters and execute it. Parameter wrappers are
 * built once when ParameterInfo is read and cached in _parameters; UpdateParameters,
 * UpdateMessages and Execute then reuse that cached set and only unpack fresh values into it, so
 * ParameterInfo has to be read before them. Execute records the outcome of each run in
 * StatisticsRegistry under the tool's name and turns cancellation into an abort message. The
 * constructor marks the function unsupported in 64-bit ArcGIS Server processes, and parameter
 * access then throws.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using SoldeVik.Common;
using SoldeVik.Common.Converters;
using static SoldeVik.Common.Licensing.License;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Properties;
using static SoldeVik.IxdaVan.Core.Utilities.XtGpUtilities;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.Tools.Customization;
using SoldeVik.IxdaVan.Tools.Utils;
using IxdaVan;

namespace SoldeVik.IxdaVan.Geoprocessing.Base
{
    public abstract class SoldeVikGPFunctionBase : IAoGPFunction, ITool2, IBackgroundRunnable
    {
        /// <summary>
        /// Shared by all instances: only the first constructed instance creates the initializer and
        /// reads the product code, and later instances reuse both.
        /// </summary>
        private static IAoInitialize _aoInitialize;
        private static esriLicenseProductCode _productCode;
        /// <summary>
        /// Parameter set cached by GetParameters when it is called without a value array; read
        /// again by CanRunInBackground and by every later GetParameters call.
        /// </summary>
        private IXtParameters _parameters;
        /// <summary>
        /// Every tool-facing member dereferences this field, so it has to be assigned before any of
        /// them is used.
        /// </summary>
        protected IXtTool _xtTool;

        private IAoGPFunctionFactory _functionFactory;
        private bool _isSupported = true;

        protected SoldeVikGPFunctionBase()
        {
            bool flag = _aoInitialize == null;
            if (flag)
            {
                SoldeVikGPFunctionBase._aoInitialize = new AoInitializeClass();
                SoldeVikGPFunctionBase._productCode = SoldeVikGPFunctionBase._aoInitialize.InitializedProduct();
            }
            // Unsupported only when both conditions hold: the initialized product is ArcServer and
            // the process is 64-bit. Any other product, or a 32-bit process, stays supported.
            bool flag2 = SoldeVikGPFunctionBase._productCode == esriLicenseProductCode.esriLicenseProductCodeArcServer;
            if (flag2)
            {
                bool isX64Process = Environment.Is64BitProcess;
                if (isX64Process)
                {
                    this._isSupported = false;
                }
            }
        }
        public virtual string Category
        {
            get
            {
                return this._xtTool.Category;
            }
        }
        public UID DialogCLSID
        {
            get
            {
                return null;
            }

        }
        public virtual string Description
        {
            get
            {
                return this._xtTool.Description;
            }
        }
        public virtual string DisplayName
        {
            get
            {
                return this._xtTool.DisplayName;
            }
        }

        internal IAoGPFunctionFactory FunctionFactory
        {
            get
            {
                return this._functionFactory;
            }
            set
            {
                this._functionFactory = value;
            }
        }

        public IComTextHolder FullName
        {
            get
            {
                // Without an assigned factory, a new SoldeVikGPFunctionFactory is created on each
                // read to resolve the name.
                IAoGPFunctionFactory aoGPFunctionFactory = this.FunctionFactory;
                bool flag = aoGPFunctionFactory == null;
                if (flag)
                {
                    aoGPFunctionFactory = new SoldeVikGPFunctionFactory();
                }
                return (IComTextHolder)aoGPFunctionFactory.GetFunctionName(this.Name);
            }
        }
        public virtual int HelpContext
        {
            get
            {
                // A tool with no help id reports context 0.
                return this._xtTool.HelpId.GetValueOrDefault();
            }

        }

        public string HelpFile
        {
            get
            {
                return HelpService.Instance.HelpFilePath;
            }
        }

        public string MetadataFile
        {
            get
            {
                // For example, a GpName of "Foo" gives "Foo.xml".
                return this.Name + ".xml";
            }
        }
        public virtual string Name
        {
            get
            {
                return this._xtTool.GpName;
            }
        }
        public bool CanRunInBackground
        {
            get
            {
                return this._xtTool.CanBeExecutedInBackground(this._parameters);
            }
            set
            {
            }
        }
        public IArray ParameterInfo
        {
            get
            {
                IArray array = new ArrayClass();
                // Passing no value array makes GetParameters apply customization and rebuild the
                // cached parameter set, so each read of this property starts from fresh wrappers.
                List<SoldeVikGPParameterBase> list = this.GetParameters(null, null).Select((IXtParameter x) => x.GpParameter).ToList<SoldeVikGPParameterBase>();
                for (int num = 0; num < list.Count; num++)
                {
                    SoldeVikGPParameterBase soldeVikGPParameterBase = list[num];
                    // Each wrapper gets its position in the array returned to the framework, which
                    // is the same order the framework uses for paramValues.
                    soldeVikGPParameterBase.Index = num;
                    array.Add(soldeVikGPParameterBase.GpParameter);
                }
                return array;
            }
        }
        public virtual void UpdateParameters(IArray paramValues, IGPEnvironmentManager gpEnvManager)
        {
            XtGpEnvManager xtGpEnvManager = new XtGpEnvManager(gpEnvManager);
            this._xtTool.UpdateParameters(this.GetParameters(paramValues, xtGpEnvManager), xtGpEnvManager);
        }
        public virtual void UpdateMessages(IArray paramValues, IGPEnvironmentManager gpEnvManager, IGPMessages gpMessages)
        {
            XtGpEnvManager xtGpEnvManager = new XtGpEnvManager(gpEnvManager);
            // The parameters are re-filled from paramValues before validation, so the tool sees
            // the current values.
            IXtParameters parameters = this.GetParameters(paramValues, xtGpEnvManager);
            this._xtTool.ValidateParameters(parameters, xtGpEnvManager, gpMessages);
            int num = gpMessages.Count;
            // Message i is paired with parameter i in paramValues, so this pass relies on the
            // messages lining up one-to-one with the parameters.
            for (int i = 0; i < num; i++)
            {
                IGPMessage gPMessage = gpMessages.GetMessage(i);
                // Only warnings with error code 725 are considered; every other message is left as
                // the tool produced it.
                if (!gPMessage.IsWarning() || gPMessage.ErrorCode != 725)
                {
                    continue;
                }
                string description = gPMessage.Description;
                string asText = GpUtilities.UnpackGPValue(paramValues.get_Element(i)).GetAsText();
                // A 725 warning that does not mention its parameter's current text is blanked out.
                // For example, if parameter 2 reads "roads" and warning 2 never contains "roads",
                // it becomes an empty message with code 0. An empty parameter text gives IndexOf
                // 0, so that warning is kept.
                if (description.IndexOf(asText) < 0)
                {
                    gPMessage.Type = esriGPMessageType.esriGPMessageTypeEmpty;
                    gPMessage.ErrorCode = 0;
                    gPMessage.Description = string.Empty;
                }
            }
        }
        public void Execute(IArray paramValues, ITrackCancel trackCancel, IGPEnvironmentManager gpEnvManager, IGPMessages gpMessages)
        {
            string name = this._xtTool.Name;
            try
            {
                // Failures while setting the run-from-UI flag or recording the process name are
                // ignored, so these steps never stop the tool from running.
                try
                {
                    IGPEnvironment gpEnvironment = gpEnvManager.FindEnvironment(SoldeVikEnvironments.RunFromUIEnvironment);
                    gpEnvManager.PutEnvVariant(gpEnvironment, new GPBooleanClass { Value = true });
                    Process currentProcess = Process.GetCurrentProcess();
                    StatisticsRegistry.SetValue(name, StatisticsPropertyType.ProcessName, currentProcess.ProcessName);
                }
                catch
                {
                }
                // Settings are loaded before the parameters are unpacked and the tool runs.
                this._xtTool.LoadSettings();
                // The helper wraps trackCancel for the tool and is disposed once the tool returns
                // or throws.
                using (TrackCancelHelper trackCancelHelper = new TrackCancelHelper(trackCancel))
                {
                    XtGpEnvManager gpEnvManager2 = new XtGpEnvManager(gpEnvManager);
                    IXtParameters parameters = this.GetParameters(paramValues, gpEnvManager2);
                    this._xtTool.Execute(parameters, trackCancelHelper, gpEnvManager2, gpMessages);
                }
                // Only reached when the tool returns without an exception.
                StatisticsRegistry.SetValue(name, StatisticsPropertyType.RunResult, RunResultType.Success);
                return;
            }
            catch (UserCancelException)
            {
                StatisticsRegistry.SetValue(name, StatisticsPropertyType.RunResult, RunResultType.Cancelled);
                gpMessages.AddAbort(SoldeVik.IxdaVan.Tools.Properties.Resources.LocalizedString304);
            }
            catch (OperationCanceledException)
            {
                StatisticsRegistry.SetValue(name, StatisticsPropertyType.RunResult, RunResultType.Cancelled);
                gpMessages.AddAbort(SoldeVik.IxdaVan.Tools.Properties.Resources.LocalizedString304);
            }
            catch (Exception ex)
            {
                StatisticsRegistry.SetValue(name, StatisticsPropertyType.RunResult, RunResultType.Failed);
                Logger.Error(ex, "SoldeVikGPFunctionBase::Execute({0})", new object[]
                {
                    this.Name
                });
                // This single HRESULT is reported with the out-of-bounds resource text; every
                // other failure reports the exception's own message. In both cases the text goes
                // to the message file and to gpMessages, and the exception is rethrown.
                if (ex.HResult == -2147220936)
                {
                    gpMessages.AddError(0, Resources.Geoprocessing_OutOfBounds);
                    ToolMessageFiles.WriteMessageFile(Resources.Geoprocessing_OutOfBounds);
                }
                else
                {
                    ToolMessageFiles.WriteMessageFile(ex.Message);
                    gpMessages.AddError(0, ex.Message);
                }
                throw;
            }
            finally
            {
                // Runs on success, cancellation and failure alike, releasing the statistics
                // entries stored under the tool's Name.
                StatisticsRegistry.ReleaseProperties(name, false, new StatisticsPropertyType[0]);
            }
        }
        public virtual object GetRenderer(IGPParameter pParam)
        {
            return null;
        }
        public bool IsLicensed()
        {
            // The already-running status of this tool's GpName is passed to the time-limited
            // license check.
            bool isAlreadyRunning = new XtGpToolStatus(this.Name).IsAlreadyRunning();
            return GpTimeLimitedLicense.Check(isAlreadyRunning, true);
        }
        public virtual IGPMessages Validate(IArray paramValues, bool updateValues, IGPEnvironmentManager gpEnvManager)
        {
            return null;
        }
        /// <summary>
        /// With no value array, this applies customization and constructs and caches a new
        /// parameter set. With both a value array and an environment manager, it unpacks each
        /// parameter's current value from the array into the cached set. With only a value array,
        /// it returns the cached set unchanged.
        /// </summary>
        private IXtParameters GetParameters(IArray a = null, XtGpEnvManager b = null)
        {
            // Every caller of parameter access fails here in an unsupported 64-bit server process,
            // including ParameterInfo, UpdateParameters, UpdateMessages and Execute.
            if (!this._isSupported)
            {
                throw new Exception(SoldeVik.IxdaVan.Geoprocessing.Properties.Resources.PrimaryText);
            }
            if (a == null)
            {
                XtToolCustomizer.Apply(this._xtTool);
                this._parameters = this._xtTool.ConstructParameters();
            }
            IXtParameters xtParameters = this._parameters;
            bool flag3 = a != null && b != null;
            if (flag3)
            {
                foreach (IXtParameter current in xtParameters)
                {
                    current.GpParameter.GpParameter = current.GpParameter.UnpackParameter(a);
                }
            }
            return xtParameters;
        }
    }
}
