/*
 * Base class for the tool set: the constructor loads a tool's description, icon, help file, help
 * id and video key from resources keyed by the tool name, and derived tools supply parameters and
 * tool-specific checks. ValidateParameters walks the non-derived parameters and expands %name%
 * references from the enclosing model's variables. It skips validation for outputs written into a
 * directory that a model variable names, and calls ValidateParameter, which caches results per
 * parameter name and marks dependent parameters for revalidation. The resulting errors or warnings
 * go to the geoprocessing messages unless the framework already reports an error there.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using SoldeVik.Common.Converters;
using SoldeVik.Utils;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Core.Validation;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Tools.Customization;
using SoldeVik.IxdaVan.Tools.Utils;
using Properties = SoldeVik.IxdaVan.Tools.Properties;
using ConfigurationManager = SoldeVik.Utils.AL.ConfigurationManager;

namespace SoldeVik.IxdaVan.Tools
{
    /// <summary>
    /// The base class for all soldeVik Toolsets that provide basic implementations of required methods
    /// <para>Development for each tool must extend this class and set all procted containing it's properties like the name, description etc.</para>
    /// </summary>
    public abstract class XtBaseTool : XtBaseComponent, IXtTool, global::IxdaVan.IVideoReference
    {
        #region Protected/Private Fields

        /// <summary>
        /// Metadata fields filled once by the constructor from resources; they are protected, so
        /// derived tools can overwrite them after calling the base constructor.
        /// </summary>
        protected string _description;
        protected string _category;
        protected Bitmap _icon;
        protected string _helpURL;
        protected int? _helpId;
        protected string _videoId;
        /// <summary>
        /// Last validation result per parameter name, written by ValidateParameter and handed back
        /// as a clone while the parameter and all its host parameters are still marked validated.
        /// </summary>
        private readonly Dictionary<string, IXtValidationResult> _validationResults;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor of the tool.
        /// </summary>
        /// <param name="name">Tool name.</param>
        /// <param name="category">Tool category as is displayed in the browser. The category is set by the derived tool</param>
        /// <remarks>
        /// You need to call this constructor from the constructors of the tools that extend this class, so all properties 
        /// are initialized correctly.
        /// 
        /// For example:
        /// 
        ///	public ExtCreateFishnet()
        ///		: base(ExtCreateFishnet.TOOL_NAME, ExtCreateFishnet.TOOL_CATEGORY)
        ///	{
        ///	}
        ///	</remarks>
        protected XtBaseTool(string name, string category)
            : base(name)
        {
            _category = category;
            // Resource keys are the tool name plus a suffix, so a tool named Foo reads
            // "Foo_description", "Foo_png" and "Foo_helpfile"; a missing string gives null, and
            // the icon is null when the object is missing or not a Bitmap.
            _description = Properties.Resources.ResourceManager.GetString(_name + "_description", ConfigurationManager.CurrentUiCulture);
            _icon = Properties.Resources.ResourceManager.GetObject(_name + "_png") as Bitmap;
            _helpURL = Properties.Resources.ResourceManager.GetString(_name + "_helpfile", ConfigurationManager.CurrentUiCulture);
            // HelpIds is searched by reflection for a field named exactly like the tool;
            // GetValue(null) reads it as a static field, and _helpId stays null when no such field
            // exists.
            if (typeof(HelpIds).GetField(_name) != null)
                // There is a help id
                _helpId = (int)typeof(HelpIds).GetField(_name).GetValue(null);

            _videoId = _name;
        }

        #endregion

        #region IXtTool Members
        /// <summary>
        /// Derived tools build their own parameter set here; the base class never creates
        /// parameters itself.
        /// </summary>
        public abstract IXtParameters ConstructParameters();

        /// <summary>
        /// Tool-specific hook run by ValidateParameter after the generic checks; it receives the
        /// result built so far and returns the result to keep, so it can extend or replace it.
        /// </summary>
        protected abstract IXtValidationResult ValidateParameterInternal(IXtValidationResult result, IXtParameter param,
                                                                         IXtParameters parameters,
                                                                         XtGpEnvManager gpEnvManager = null,
                                                                         bool invokedFromGpTool = false);

        public string Description
        {
            get { return _description; }
        }


        public string Category
        {
            get { return _category; }
        }


        /// <summary>
        /// Only derived tools can set this text; the base class never writes it.
        /// </summary>
        public string ResultMessage
        {
            get; 
            protected set;
        }


        public System.Drawing.Bitmap Icon
        {
            get
            {
                return _icon;
            }
        }


        public string HelpURL
        {
            get { return _helpURL; }
        }

        public int? HelpId
        {
            get { return _helpId;  }
        }

        /// <summary>
        /// Prefixes the tool name, so a tool named Foo is exposed as "xttools.Foo".
        /// </summary>
        public string GpName
        {
            get { return "xttools." + _name; }
        }

        public virtual bool IsGpTool
        {
            get { return true; }
        }

        public string VideoId
        {
            get { return _videoId; }
        }

        /// <summary>
        /// Read from a separate resource set with the "_video" suffix and the current UI culture,
        /// so it can be null when no link is defined.
        /// </summary>
        public string VideoLink
        {
            get { return ToolVideoLinks.Resources.GetString(_name + "_video", ConfigurationManager.CurrentUiCulture); }
        }

        /// <summary>
        /// Background execution is refused while an edit session is in progress; overrides can add
        /// further conditions.
        /// </summary>
        public virtual bool CanBeExecutedInBackground(IXtParameters parameters)
        {
            if (global::IxdaVan.NullableFlagChecks.IsEditInProgress())
                return false;
            return true;
        }

        /// <summary>
        /// The default resets every parameter; overrides that compute dependent values should keep
        /// or repeat this reset.
        /// </summary>
        public virtual void UpdateParameters(IXtParameters parameters, XtGpEnvManager gpEnvManager = null)
        {
            foreach (IXtParameter param in parameters)
                param.Reset();
        }

        public virtual void ValidateParameters(IXtParameters parameters,
                                               XtGpEnvManager gpEnvManager = null,
                                               IGPMessages gpMessages = null)
        {
            // Derived parameters are never validated here.
            foreach (var param in parameters.Where(p => p.ParamType != XtParameterType.Derived))
            {
                // A disabled parameter has its message cleared and is skipped, but only when
                // messages are supplied; without gpMessages it is still validated.
                if (!param.Enabled && gpMessages != null)
                {
                    GpUtils.ClearMessage(gpMessages, param.GpParameter.Index);
                    continue;
                }

                // A string value parameter is skipped when the environment marks it as skipped
                // under "Input Parameters".
                if (param is XtStringValueParameter)
                {
                    if (XtGpUtilities.GetEnvironmentSkipStatus(gpEnvManager, "Input Parameters", param.Name))
                        continue;
                }

                // Empty when the tool is not running inside a model, in which case no expansion or
                // output-directory skip can happen.
                var modelVars = GetModelVariables(gpEnvManager).ToList();
                IXtParameter paramToValidate = param;
                // Only when every %name% reference matches a model variable is a clone validated
                // with the expanded text; the original keeps its raw value, so "C:\out\%run%.gdb"
                // with run = "A" validates "C:\out\A.gdb".
                if (ContainsModelVariable(param, modelVars))
                {
                    try
                    {
                        paramToValidate = param.Clone();
                        paramToValidate.ValueAsText = ExpandParameter(param, modelVars);
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex, "@{HandledException} - failed to expand model variable value");
                        // A failed expansion skips this parameter entirely, so no error or warning
                        // is reported for it.
                        continue;
                    }
                }
                
                bool skipFileValidation = false;
                try
                {
                    // Each expanded variable value is treated as a directory; an output,
                    // non-derived parameter whose directory equals one of them ignoring case is
                    // marked successful, e.g. variable "C:\data\out.gdb" and output
                    // "C:\data\out.gdb\fc".
                    var outputFilterGdbs = GetModelVariableValues(modelVars).Select(v => ExpandValue(v, modelVars)).ToList();
                    if (outputFilterGdbs.Count > 0)
                    {
                        var outputDirectory = paramToValidate.ValueAsText;
                        if (!String.IsNullOrEmpty(outputDirectory))
                        {
                            outputDirectory = Path.GetDirectoryName(outputDirectory).ToLower();
                            skipFileValidation = paramToValidate.Direction == XtParameterDirection.Output
                                                 && paramToValidate.ParamType != XtParameterType.Derived
                                                 && outputFilterGdbs.Any(dir => String.Compare(outputDirectory, dir.ToLower()) == 0);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Failures here are only logged; skipFileValidation stays false, so the
                    // parameter is validated normally.
                    Logger.Error(ex, "@{HandledException} - failed to validate output filter geodatabase values");
                }

                // The fourth argument makes ValidateParameter treat the call as coming from a
                // geoprocessing tool whenever messages are supplied.
                IXtValidationResult validationResult = skipFileValidation
                                                           ? XtValidationResultUtils.Success()
                                                           : ValidateParameter(paramToValidate, parameters, gpEnvManager, (gpMessages != null));

                var gpMessage = gpMessages != null ? gpMessages.GetMessage(param.GpParameter.Index) : null;

                var workspaceParam = param as IXtWorkspaceParameter;
                if (workspaceParam != null)
                {
                    // Workspaces that need not exist yet have the framework's missing-workspace
                    // error removed so it does not block an output workspace.
                    if (!workspaceParam.ShouldExist)
                    {
                        if (gpMessage != null)
                        {
                            if (gpMessage.IsError())
                            {
                                if (gpMessage != null && gpMessage.ErrorCode == 732)
                                    // "The workspace does not exist"
                                    ClearMessage(param, gpMessages);
                            }
                        }
                    }
                }
                else if (param is IXtParametersParameter)
                {
                    // Parameters of this kind have the framework's error 800 removed in the same
                    // way.
                    if (gpMessage != null)
                    {
                        if (gpMessage.IsError())
                        {
                            if (gpMessage != null && gpMessage.ErrorCode == 800)
                                // "Cannot find a schema.ini file"
                                ClearMessage(param, gpMessages);
                        }
                    }
                }

                // The tool's own result is reported only when the framework has no error or abort
                // for the parameter; errors win over warnings, and each list is joined with
                // newlines and trimmed.
                if (gpMessage == null || !(gpMessage.IsError() || gpMessage.IsAbort()))
                {
                    if (validationResult.HasErrors)
                        ReportParamError(param, String.Join(Environment.NewLine, validationResult.Errors).Trim(),
                                         gpMessages);
                    else if (validationResult.HasWarnings)
                        ReportParamWarning(param, String.Join(Environment.NewLine, validationResult.Warnings).Trim(),
                                           gpMessages);
                }
            }
        }

        /// <summary>
        /// Follows the environment manager's parent, as a variable manager, to its model and lazily
        /// yields its variables; any missing link yields nothing.
        /// </summary>
        private static IEnumerable<IMdVariable> GetModelVariables(XtGpEnvManager xtGpEnvManager)
        {
            IGPVariableManagerImpl vm;
            if (xtGpEnvManager != null && xtGpEnvManager.AoRef is IGPEnvironmentManager
                && (vm = (xtGpEnvManager.AoRef as IGPEnvironmentManager).Parent as IGPVariableManagerImpl) != null)
            {
                IMdModel model = vm.Model;
                if (model != null)
                {
                    IEnumMdVariable variables = model.GetVariables();
                    if (variables != null)
                    {
                        variables.Reset();
                        for (var mdVar = variables.Next(); mdVar != null; mdVar = variables.Next())
                            yield return mdVar;
                    }
                }
            }
        }

        /// <summary>
        /// False for an empty value, a value without %name% references, or one that names any
        /// unknown variable.
        /// </summary>
        private static bool ContainsModelVariable(IXtParameter param, IEnumerable<IMdVariable> modelVars)
        {
            var paramValue = param.ValueAsText;
            if (String.IsNullOrEmpty(paramValue))
                return false;

            IEnumerable<string> variableNames = GetVariableNames(paramValue);
            if (!variableNames.Any())
                return false;

            return variableNames.All(n => CheckVariableName(n, modelVars));
        }

        /// <summary>
        /// Captures the text between pairs of percent signs, without duplicates; "%a%\%b%\%a%"
        /// gives a and b.
        /// </summary>
        private static IEnumerable<string> GetVariableNames(string paramValue)
        {
            var matches = Regex.Matches(paramValue, @"\%([^%]+)\%").Cast<Match>();
            return
                new HashSet<string>(matches.Where(m => m.Success).Select(m => m.Groups[1].Value));
        }

        /// <summary>
        /// Overload for derived tools that only have the environment manager; it collects the model
        /// variables first.
        /// </summary>
        protected static string ExpandParameter(IXtParameter param, XtGpEnvManager gpEnvManager)
        {
            List<IMdVariable> mdVars = GetModelVariables(gpEnvManager).ToList();
            return ExpandParameter(param, mdVars);
        }

        /// <summary>
        /// Null or whitespace values are returned unchanged.
        /// </summary>
        private static string ExpandParameter(IXtParameter param, IEnumerable<IMdVariable> mdVars)
        {
            var paramValue = param.ValueAsText;
            if (!string.IsNullOrWhiteSpace(paramValue))
                return ExpandValue(paramValue, mdVars);

            return paramValue;
        }

        /// <summary>
        /// Replaces every known %name% with its value and leaves unknown ones in place, then
        /// repeats while the text still changes; with a = "%b%\x" and b = "C:", "%a%" becomes
        /// "%b%\x" and then "C:\x".
        /// </summary>
        private static string ExpandValue(string paramValue, IEnumerable<IMdVariable> mdVars)
        {
            IEnumerable<string> variableNames = GetVariableNames(paramValue);

            if (!variableNames.Any())
                return paramValue;

            string old = paramValue;

            foreach (var variableName in variableNames)
            {
                var variableValue = new StringBuilder();
                if (!CheckVariableName(variableName, mdVars, variableValue))
                    continue;

                paramValue = paramValue.Replace("%" + variableName + "%", variableValue.ToString());
            }

            // Recursion - there can be experssions within other variables
            if (String.Compare(old, paramValue, StringComparison.InvariantCultureIgnoreCase) != 0)
                return ExpandValue(paramValue, mdVars);

            // Return the expanded parameter value
            return paramValue;
        }

        /// <summary>
        /// Only IGPVariable entries are used, each giving the text of its value.
        /// </summary>
        private static IEnumerable<string> GetModelVariableValues(IEnumerable<IMdVariable> mdVars)
        {
            foreach (var mdVar in mdVars.OfType<IGPVariable>())
            {
                var variableValue = mdVar.Value.GetAsText();
                yield return variableValue;
            }
        }

        /// <summary>
        /// Matches names ignoring case and stops at the first match; when a builder is given the
        /// matching value is appended to it.
        /// </summary>
        private static bool CheckVariableName(string variableName, IEnumerable<IMdVariable> mdVars, StringBuilder variableValue = null)
        {
            foreach (var mdVar in mdVars.OfType<IGPVariable>())
            {
                if (String.Compare(mdVar.Name, variableName, true) == 0)
                {
                    if (variableValue != null)
                        variableValue.Append(mdVar.Value.GetAsText());
                    return true;
                }
            }
            return false;
        }

        public IXtValidationResult ValidateParameter(IXtParameter param,
                                                     IXtParameters parameters,
                                                     XtGpEnvManager gpEnvManager = null,
                                                     bool invokedFromGpTool = false,
                                                     bool forceValidate = false)
        {
            // The cache is used only when not forced, this parameter and all its host parameters
            // are still marked validated, and a result for this name exists.
            if (!forceValidate)
            {
                if (param.GpParameter.HasBeenValidated)
                {
                    if (param.HostParameters.All(p => p.GpParameter.HasBeenValidated))
                    {
                        IXtValidationResult xtValidationResult;
                        if (_validationResults.TryGetValue(param.Name, out xtValidationResult))
                            return xtValidationResult.Clone();
                    }
                }
            }

            IXtValidationResult result =
                XtValidationResultUtils.Success(param);

            try
            {
                // Output feature class and file parameters always get the generic check; other
                // parameters get it only when not invoked from a geoprocessing tool.
                bool hasOutputFileName = param.Direction == XtParameterDirection.Output
                               && ((param is XtFeatureClassParameter) || (param is XtFileParameter));

                if (!invokedFromGpTool || hasOutputFileName)
                    result = XtParameterValidator.Validate(param);

                result = ValidateParameterInternal(result, param, parameters, gpEnvManager, invokedFromGpTool);
            }
            catch (Exception e)
            {
                // Any exception becomes a failed result built from the localized message, the
                // display name and the exception text, so callers never see the exception.
                Logger.Error(e, "@{HandledException} - Ignored exception in validating parameter {$Param}",
                    param.Name);
                result = XtValidationResultUtils.Fail(String.Format(Properties.Resources.LocalizedString226,
                    param.DisplayName, e.Message), XtErrorType.Generic_Feature_Error);
            }

            // we're done using this instance, so mark flag before copying in result
            param.GpParameter.HasBeenValidated = true;

            // Parameters that list this one as a host are marked unvalidated, so their next
            // ValidateParameter call bypasses the cache.
            foreach (var p in parameters.Where(p => p.HostParameters.Contains(param)))
                p.GpParameter.HasBeenValidated = false;

            // Set the validation result
            _validationResults[param.Name] = result.Clone();
            // The cache holds its own clone, and cached results are also handed out as clones.
            return result;
        }

        /// <summary>
        /// The base implementation does nothing, so a tool that does not override it runs without
        /// effect.
        /// </summary>
        public virtual void Execute(IXtParameters parameters, TrackCancelHelper tracker = null,
                                    XtGpEnvManager gpEnvManager = null, IGPMessages gpMessages = null)
        {
            // Do nothing for the base class implementation...
        }

        /// <summary>
        /// Parameter state is saved before the tool customization; LoadState applies the
        /// customization first and then loads parameter state.
        /// </summary>
        public void SaveState(IXtParameters parameters)
        {
            SaveParametersState(parameters);
            XtToolCustomizer.Save(this);
        }

        public virtual void SaveParametersState(IXtParameters parameters)
        {
        }

        public void LoadState(IXtParameters parameters)
        {
            XtToolCustomizer.Apply(this);
            LoadParametersState(parameters);
        }

        public virtual void LoadParametersState(IXtParameters parameters)
        {
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// All report helpers do nothing without messages; errors and warnings replace the message
        /// at the parameter's index, the error with code 0.
        /// </summary>
        protected void ReportParamError(IXtParameter parameter, string message, IGPMessages gpMessages)
        {
            if (gpMessages != null)
                gpMessages.ReplaceError(parameter.GpParameter.Index, 0, message);
        }

        protected void ReportParamWarning(IXtParameter parameter, string message, IGPMessages gpMessages)
        {
            if (gpMessages != null)
                gpMessages.ReplaceWarning(parameter.GpParameter.Index, message);
        }
        /// <summary>
        /// Adds a tool-level message that is not tied to any parameter.
        /// </summary>
        protected void ReportErrorMessage(string message, IGPMessages gpMessages)
        {
            if (gpMessages != null)
                gpMessages.AddError(0, message);
        }

        protected void ReportWarningMessage(string message, IGPMessages gpMessages)
        {
            if (gpMessages != null)
                gpMessages.AddWarning(message);
        }

        protected void ReportInfoMessage(string message, IGPMessages gpMessages)
        {
            if (gpMessages != null)
                gpMessages.AddMessage(message);
        }

        /// <summary>
        /// Clears the message at the parameter's index when messages are available.
        /// </summary>
        protected void ClearMessage(IXtParameter parameter, IGPMessages gpMessages)
        {
            if (gpMessages != null)
                GpUtils.ClearMessage(gpMessages, parameter.GpParameter.Index);
        }

        #endregion

        /// <summary>
        /// By default every parameter is kept; overrides can return a reduced set.
        /// </summary>
        public virtual IXtParameters FilterParameters(IXtParameters parameters)
        {
            return parameters;
        }

        /// <summary>
        /// Returns null unless a derived tool redirects to another tool for the given parameters.
        /// </summary>
        public virtual IXtTool GetRealTool(IXtParameters parameters)
        {
            return null;
        }
    }
}
