/*
 * Runs a tool either as a registered geoprocessing tool through a shared Geoprocessor or directly
 * through its own Execute method, then keeps the outcome in Result and Message. RunTool picks the
 * route: non-geoprocessing tools go to RunXtTool, which runs synchronously, raises
 * ToolRunCompleted and then calls the after-run action. Geoprocessing tools first get their
 * toolbox loaded, options read from the registry, parameters packed into a variant array and
 * validation checked, and only then run in the background or synchronously. For background runs,
 * OnToolExecuted and ProcessResult read the finished job's status and messages. The after-run
 * action is stored per call and called at most once.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.IO;

using Microsoft.Win32;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Geoprocessor;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.Common;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.Tools.Geoprocessing;
using SoldeVik.IxdaVan.Tools.Utils;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.Common.Converters;
using System.Text;

namespace IxdaVan
{
    class GpToolRunner
    {
        /// <summary>
        /// A single Geoprocessor instance is held in a static field, so every GpToolRunner shares
        /// its messages, environment values and loaded toolboxes.
        /// </summary>
        private static readonly Geoprocessor _geoprocessor = XtSingleton<Geoprocessor>.Instance;

        private Action _afterRunAction;
        /// <summary>
        /// Set only by a background run in RunTool or by OnToolExecuted; a synchronous run sets it
        /// to null, which makes CancelResult and ReleaseResult do nothing.
        /// </summary>
        private IGeoProcessorResult _gpResult;
        private string _message;
        private XtGpResult _result;

        public event EventHandler<ToolRunEventArgs> ToolRunCompleted;

        public XtGpResult Result
        {
            get { return _result; }
        }

        public string Message
        {
            get { return _message; }
        }

        public Geoprocessor Processor
        {
            get { return _geoprocessor; }
        }

        /// <summary>
        /// Cancels a pending background job and forgets it; when no job is held, nothing happens.
        /// </summary>
        public void CancelResult()
        {
            if (_gpResult != null)
            {
                _gpResult.Cancel();
                _gpResult = null;
            }
        }

        /// <summary>
        /// Forgets the job and the after-run action without cancelling, but only when a job is
        /// held, so the action survives if _gpResult is already null.
        /// </summary>
        public void ReleaseResult()
        {
            if (_gpResult != null)
            {
                _gpResult = null;

                _afterRunAction = null;
            }
        }

        public void RunTool(IXtTool xtTool, IXtParameters xtParameters, Action afterRunAction)
        {
            // Stored before any branch, so RunXtTool and OnToolExecuted can both find the action
            // for this call.
            _afterRunAction = afterRunAction;
            _message = string.Empty;

            IVariantArray variantArray;

            // Tools that are not geoprocessing tools skip toolbox, option and validation handling
            // entirely.
            if (!xtTool.IsGpTool)
            {
                RunXtTool(xtTool, xtParameters);
                return;
            }

            new SoldeVik.IxdaVan.Tools.Utils.XtGpToolStatus(xtTool.GpName).TryAcquire();

            // The toolbox has to be present before validation and execution can resolve the tool
            // name.
            EnsureToolboxAdded();

            _geoprocessor.ClearMessages();

            // Each option comes from the registry on every run, and an option that is missing or
            // unreadable defaults to true.
            _geoprocessor.AddOutputsToMap = AddOutputsToMap;
            _geoprocessor.OverwriteOutput = OverwriteOutput;
            _geoprocessor.LogHistory = LogHistory;

            // Building the array also writes the DbParameters and StringParametersAsText
            // environment values, so it must come before execution.
            variantArray = CreateParameterArray(xtParameters);

            string toolboxName = SoldeVik.Utils.AL.ConfigurationManager.SoldeVikToolboxName;
            // The tool's GpName and the configured toolbox name are joined directly, with no
            // separator added.
            string gpName = xtTool.GpName + toolboxName;

            // Throws ToolException on any validation error, so an invalid run never reaches
            // execution or environment setup.
            this.ValidateTool(gpName, variantArray);

            Logger.Info("Executing {0} ({1}) ...", gpName, xtTool.Name, toolboxName);

            new SoldeVikEnvironments().InitializeEnvironments();
            // Marks this run as started from the UI through a custom environment value, set after
            // the environments are initialized.
            SetRunFromUI();

            try
            {
                // A background run needs both the tool's consent for these parameters and the
                // BackgroundGeoprocessing option; if either is false, execution falls through to
                // the synchronous path.
                if (xtTool.CanBeExecutedInBackground(xtParameters))
                {
                    if (BackgroundGeoprocessing)
                    {
                        Logger.Info("Executing in background ...");
                        _gpResult = _geoprocessor.ExecuteAsync(gpName, variantArray);
                        // Returns right away and leaves Result and Message unchanged until the
                        // job's completion is processed.
                        return;
                    }
                }

                _gpResult = null;

                // The tracker lets a mouse click or a key press cancel the synchronous run.
                var cancel = new CancelTracker
                {
                    CancelOnClick = true,
                    CancelOnKeyPress = true,
                };

                Logger.Info("Executing synchronously...");
                _geoprocessor.Execute(gpName, variantArray, cancel);
            }
            catch (Exception ex)
            {
                // On failure, the geoprocessor's messages are turned into a numbered error list
                // that replaces the exception message, and the original exception stays as the
                // inner exception; if no such messages exist, the exception is rethrown unchanged.
                string errors = GetErrorMessages(_geoprocessor.IGeoProcessor.GetReturnMessages());

                if (!string.IsNullOrEmpty(errors))
                {
                    throw new Exception(errors, ex);
                }

                throw;
            }
        }

        /// <summary>
        /// A failure to set the value is logged and does not stop the run.
        /// </summary>
        private static void SetRunFromUI()
        {
            try
            {
                _geoprocessor.SetEnvironmentValue(
                    SoldeVikEnvironments.RunFromUIEnvironment,
                    new GPBooleanClass() { Value = true });
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Unable to set environment value of '" + SoldeVikEnvironments.RunFromUIEnvironment + "'.");
            }
        }

        /// <summary>
        /// Converts the stored environment value to a bool and returns false if reading or
        /// converting it throws.
        /// </summary>
        private static bool IsRunFromUI()
        {
            try
            {
                return System.Convert.ToBoolean(
                    _geoprocessor.GetEnvironmentValue(SoldeVikEnvironments.RunFromUIEnvironment));
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Unable to get environment value of '" + SoldeVikEnvironments.RunFromUIEnvironment + "'.");

                return false;
            }
        }

        public bool AddOutputsToMap
        {
            get { return GetGpOption("AddOutputsToMap") ?? true; }
        }

        public bool OverwriteOutput
        {
            get { return GetGpOption("OverwriteOutput") ?? true; }
        }

        /// <summary>
        /// Collects every non-informational message as a numbered entry with a blank line after it.
        /// Messages whose description contains "function Execute" are left out and clear the
        /// geoprocessor's messages instead. For errors E1 and E2 the result is two newlines, then
        /// "1) E1", a blank line, and "2) E2". With no entries the result is an empty string, which
        /// RunTool's catch treats as having no messages.
        /// </summary>
        private string GetErrorMessages(IGPMessages messages)
        {
            var errorMessages = new StringBuilder();

            int i = 0;
            int errorCount = 0;

            while (i < messages.Count)
            {
                var message = messages.GetMessage(i);
                if (!message.IsInformational())
                {
                    if (message.Description.IndexOf("function Execute") < 0)
                    {
                        // The counter is increased only for entries that are appended, so the
                        // numbering has no gaps where messages were left out.
                        errorMessages.Append(++errorCount).Append(") ").AppendLine(message.Description).AppendLine();
                    }
                    else
                    {
                        _geoprocessor.ClearMessages();
                    }
                }

                i++;
            }

            if (errorMessages.Length > 0)
            {
                return Environment.NewLine + Environment.NewLine + errorMessages.ToString().Trim();
            }

            return string.Empty;
        }

        /// <summary>
        /// Validates with the same name and parameter array that will be executed, and gathers only
        /// error-level messages into a numbered list. Warnings and informational messages never
        /// block the run.
        /// </summary>
        private void ValidateTool(string gpName, IVariantArray variantArray)
        {
            IGPMessages messages = _geoprocessor.Validate(gpName, variantArray, true);

            var errorMessages = new StringBuilder();

            int i = 0;
            int errorCount = 0;

            while (i < messages.Count)
            {
                IGPMessage message = messages.GetMessage(i);
                if (message.IsError())
                {
                    errorCount++;

                    errorMessages.Append(errorCount).Append(") ").AppendLine(message.Description).AppendLine();
                }

                i++;
            }

            if (errorMessages.Length > 0)
            {
                throw new ToolException(errorMessages.ToString().Trim());
            }
        }

        /// <summary>
        /// Runs the tool in this process on the calling thread, with a cancel tracker wrapped in
        /// TrackCancelHelper and disposed when execution ends.
        /// </summary>
        private void RunXtTool(IXtTool xtTool, IXtParameters xtParams)
        {
            Logger.Info("Executing '{0}' ... ", xtTool.Name);

            // Clearing the background job keeps CancelResult and ReleaseResult from acting on a
            // job left over from an earlier run.
            _gpResult = null;

            var sw = Stopwatch.StartNew();

            try
            {
                var cancel = new CancelTracker
                {
                    CancelOnClick = true,
                    CancelOnKeyPress = true,
                };

                Logger.Info("Executing synchronously...");

                using (var cancel2 = new TrackCancelHelper(cancel))
                {
                    xtTool.Execute(xtParams, cancel2, null, null);
                }

                _result = XtGpResult.Success;
            }
            catch (OperationCanceledException)
            {
                _result = XtGpResult.Cancel;
            }
            catch (UserCancelException)
            {
                _result = XtGpResult.Cancel;
            }
            catch (Exception ex)
            {
                _result = XtGpResult.Failure;

                Logger.Error(ex, "Error executing '{0}'.", xtTool.Name);

                var hr = ex.HResult;

                // One specific HResult is shown as the localized Geoprocessing_OutOfBounds
                // resource text; every other failure shows the exception's own message.
                if (hr == -2147220936)
                {
                    _message = SoldeVik.IxdaVan.Core.Properties.Resources.Geoprocessing_OutOfBounds;
                }
                else
                {
                    _message = ex.Message;
                }
            }
            finally
            {
                sw.Stop();

                // Maps the tool result onto the event's result type, and any value that is neither
                // Success nor Cancel becomes Failure.
                var result = _result == XtGpResult.Success ? RunResultType.Success : _result == XtGpResult.Cancel ? RunResultType.Cancel : RunResultType.Failure;

                // The handler is copied to a local before the null check so a subscriber removed
                // at the same moment cannot cause a null call. The event is raised in finally, so
                // it fires on success, cancel and failure alike.
                var handler = ToolRunCompleted;
                if (handler != null)
                {
                    handler(this, new ToolRunEventArgs()
                    {
                        Tool = xtTool,
                        Result = result,
                        Duration = sw.Elapsed
                    });
                }
            }

            // Runs only after the completion event, and an exception from the action is swallowed
            // so it cannot change the stored result.
            try
            {
                if (_afterRunAction != null)
                {
                    _afterRunAction();
                    _afterRunAction = null;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Handles a finished background job: it stores the job result, works out Result and
        /// Message, then calls and clears the after-run action. Any exception along the way,
        /// including one from the action, is swallowed.
        /// </summary>
        private void OnToolExecuted(Object obj, ToolExecutedEventArgs args)
        {
            try
            {
                _gpResult = args.GPResult;

                _message = string.Empty;

                ProcessResult();

                if (_afterRunAction != null)
                {
                    _afterRunAction();
                    _afterRunAction = null;
                }
            }
            catch
            {
                // Swallow error
            }
        }

        /// <summary>
        /// Works out Result and Message from the held job. Success is the starting value, so a
        /// status that is neither succeeded, failed nor cancelled ends up as Success with an empty
        /// message.
        /// </summary>
        private void ProcessResult()
        {
            _result = XtGpResult.Success;

            _message = string.Empty;

            IGPMessages messages = _gpResult.GetResultMessages();

            // If the message collection is itself an IGPMessage that reports an abort, or the job
            // status is cancelled, the result is Cancel with no message.
            IGPMessage abortMessage = (object)messages as IGPMessage;

            if ((abortMessage != null && abortMessage.IsAbort())
                || _gpResult.Status == esriJobStatus.esriJobCancelled)
            {
                _result = XtGpResult.Cancel;
                return;
            }

            StringBuilder sbMessages = new StringBuilder();

            if (_gpResult.Status == esriJobStatus.esriJobSucceeded)
            {
                if (messages.Count > 0)
                {
                    // Get the last message
                    IGPMessage lastMessage = messages.GetMessage(messages.Count - 1);

                    // On success the last message comes first unless it is a warning, and then all
                    // warnings follow in order. For messages [info A, warning W1, info B] the text
                    // is "B", a blank line, then "1) W1".
                    if (!lastMessage.IsWarning())
                    {
                        sbMessages.AppendLine(lastMessage.Description).AppendLine();
                    }
                }

                int i = 0;
                int warningCount = 0;

                while (i < messages.Count)
                {
                    IGPMessage message = messages.GetMessage(i);
                    if (message.IsWarning())
                    {
                        warningCount++;

                        sbMessages.Append(warningCount).Append(") ").AppendLine(message.Description).AppendLine();
                    }

                    i++;
                }

                _message = sbMessages.ToString().Trim();
            }
            else if (_gpResult.Status == esriJobStatus.esriJobFailed)
            {
                _result = XtGpResult.Failure;

                _message = this.GetErrorMessages(messages);
            }
        }

        /// <summary>
        /// Builds one variant per parameter in enumeration order, skipping Collection parameters,
        /// so a position in the array matches the tool's non-collection parameters only. Names are
        /// gathered in case-insensitive sets, so "Zones" and "zones" count once.
        /// </summary>
        private static IVariantArray CreateParameterArray(IXtParameters xtParameters)
        {
            var variantArray = new VarArrayClass();
            var dbNames = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase);
            var stringNames = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase);

            foreach (IXtParameter p in xtParameters)
            {
                if (p.ParamType == XtParameterType.Collection) continue;

                object v = null;

                if (!p.Enabled)
                {
                    // Any disabled parameter is sent as the TempChecked value instead of its own
                    // value.
                    v = SoldeVik.Utils.AL.UI.TempChecked;
                }

                else if (p is IXtDataSourceParameter)
                {
                    // Only input data-source parameters that use selected objects have their names
                    // gathered for the DbParameters environment value.
                    if (p.Direction == XtParameterDirection.Input && ((IXtDataSourceParameter)p).UseSelectedObjects)
                    {
                        dbNames.Add(p.Name);
                    }

                    v = p.ValueAsText;
                }
                else if (p is IXtMultipleDataSourceParameter)
                {
                    if (p.Direction == XtParameterDirection.Input && ((IXtMultipleDataSourceParameter)p).UseSelectedObjects)
                    {
                        dbNames.Add(p.Name);
                    }

                    v = p.ValueAsText;
                }
                else if (p is XtExtentParameter)
                {
                    object ao = ((XtExtentParameter)p).AoRef;
                    // The extent's object reference is used when present; otherwise its text value
                    // is used.
                    v = ao ?? p.ValueAsText;
                }
                else if (p is XtStringValueParameter)
                {
                    var stringParam = (XtStringValueParameter)p;
                    // A string parameter is listed in StringParametersAsText when it does not add
                    // a field or when it is empty.
                    if (!stringParam.AddField || stringParam.IsEmpty)
                    {
                        stringNames.Add(p.Name);
                    }
                    v = p.ValueAsText;
                }
                else
                {
                    v = p.ValueAsText;
                }
               
                variantArray.Add(v);
            }

            // The names are joined with semicolons, so inputs "InFeatures" and "Zones" give
            // "InFeatures;Zones", and an empty set gives an empty string.
            _geoprocessor.SetEnvironmentValue("DbParameters", 
                string.Join(";", dbNames));
            _geoprocessor.SetEnvironmentValue("StringParametersAsText",
                string.Join(";", stringNames));

            return variantArray;
        }

        /// <summary>
        /// Treats the toolbox as loaded when listing tools under alias plus "." plus toolbox name
        /// returns a first entry that is not blank. Otherwise it adds the .pyt file of that name
        /// from the application directory, or throws FileNotFoundException if the file is absent.
        /// </summary>
        private void EnsureToolboxAdded()
        {
            string toolboxName = SoldeVik.Utils.AL.ConfigurationManager.SoldeVikToolboxName;
            IGpEnumList enumList = _geoprocessor.ListTools(SoldeVik.Utils.AL.ConfigurationManager.SoldeVikToolboxAliasName + "." + toolboxName);

            bool toolboxAdded = false;

            if (enumList != null)
            {
                enumList.Reset();
                toolboxAdded = !string.IsNullOrWhiteSpace( enumList.Next());
            }
            
            if (!toolboxAdded)
            {
                string pyt = Path.Combine(SoldeVik.Utils.AL.ConfigurationManager.AppDirectory, toolboxName + ".pyt");
                if (File.Exists(pyt))
                {
                    _geoprocessor.AddToolbox(pyt);
                }
                else
                {
                    throw new FileNotFoundException(Properties.Resources.Geoprocessing_CannotAddSoldeVikToolbox);
                }
            }
        }

        private bool BackgroundGeoprocessing
        {
            get { return GetGpOption("BackgroundGeoprocessing") ?? true; }
        }

        private bool LogHistory
        {
            get { return GetGpOption("LogHistory") ?? true; }
        }

        /// <summary>
        /// Reads a geoprocessing option from the current user's registry under a path built from
        /// the ArcGIS major and minor version numbers. Any nonzero stored value means true and zero
        /// means false. A missing key, a missing value or any exception gives null, so callers fall
        /// back to their own default.
        /// </summary>
        private bool? GetGpOption(string gpOption)
        {
            try
            {
                Version arcGisVersion = SoldeVik.Utils.AL.ArcGisUtils.ArcGisVersion;
                
                string regPath = string.Format(@"Software\ESRI\ArcGISPro\Geoprocessing\{0}.{1}\Options", arcGisVersion.Major, arcGisVersion.Minor);

                using (RegistryKey regKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(regPath, false))
                {
                    if (regKey != null)
                    {
                        object oValue = regKey.GetValue(gpOption);

                        if (oValue != null)
                        {
                            return System.Convert.ToInt32(oValue) != 0;
                        }
                    }
                }

            }
            catch { }

            return null;
        }

        /// <summary>
        /// Logs the message and then each tool name from the list, restarting from its first entry
        /// and stopping at the first null or empty name.
        /// </summary>
        private static void LogToolList(string message, IGpEnumList enumList)
        {
            Logger.Info(message);

            enumList.Reset();

            string value = enumList.Next();

            if (!string.IsNullOrEmpty(value))
            {
                while (!string.IsNullOrEmpty(value))
                {
                    Logger.Info(" -->    Tool found: " + value);

                    value = enumList.Next();
                }
            }
            else
            {
                Logger.Info("No tools found in list");
            }
        }
    }
}
