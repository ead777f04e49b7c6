/*
 * Runs a geoprocessing tool that renames many datasets in one pass. The datasets come from a
 * two-column value table: column 0 holds the dataset, layer or table view, and column 1 holds the
 * new name. UpdateParameters builds mask settings either from a mask file or from the separate
 * mask, counter, replace and case parameters, and writes the preview names into column 1.
 * Validation checks for duplicate rows, datasets that cannot be renamed and problem names, and
 * Execute applies the renames and reports a message per dataset. GetDatasetsFromParameter turns
 * table rows into dataset/path pairs for all of these steps, and GetDataLayer finds a map layer
 * that uses the same catalog path. The _altered flag and the _prev* fields carry state between
 * UpdateParameters calls, so preview names replace the grid text only after something has changed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.DataSourcesFile;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using Microsoft.Win32;
using SoldeVik.Common.Converters;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using static SoldeVik.IxdaVan.Core.Utilities.XtGpUtilities;
using SoldeVik.IxdaVan.Core.Validation;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Tools.Properties;
using IxdaVan;
using BriteTra.Executors;
using CaseSettings = BriteTra.Executors.MaskSettings.CaseSettings;
using CounterSettings = BriteTra.Executors.MaskSettings.CounterSettings;
using SearcherSettings = BriteTra.Executors.MaskSettings.SearcherSettings;
using SequenceType = BriteTra.Executors.MaskSettings.SequenceType;

namespace SoldeVik.IxdaVan.Tools
{
    using RenamingDataset = BriteTra.Executors.RenamingDataset;
    internal class XtMultiRenamingTool : XtBaseTool
    {
        #region Constants

        /// <summary>
        /// Serves as the mask parameter's initial value and as the first _prevMaskTextValue, so the
        /// first UpdateAltered call sees no mask change if the user has not edited the mask.
        /// </summary>
        private const string MaskTextDefaultValue = "[N]";
        private const SequenceType CounterSequenceTypeDefaultValue = SequenceType.Workspace;
        private const CaseSettings CaseDefaultValue = CaseSettings.Unchanged;

        /// <summary>
        /// Maps the tool's sequence names, as case-insensitive text, to the executor's
        /// SequenceType. ReadSequenceTypeValue looks up parameter text here, and UpdateParameters
        /// searches it by value when it loads a mask file. Only Workspace and All are listed, so
        /// any other text falls back to Workspace, and an unlisted value from a file leaves the
        /// parameter text null.
        /// </summary>
        private static readonly Dictionary<string, SequenceType> SequenceTypes = new Dictionary<string, SequenceType>(StringComparer.InvariantCultureIgnoreCase)
            {
                { Core.Enums.SequenceType.Workspace.ToString(), SequenceType.Workspace },
                { Core.Enums.SequenceType.All.ToString(), SequenceType.All }
            };

        /// <summary>
        /// Maps the case names to the executor's CaseSettings with the same case-insensitive
        /// lookup. For example, "tolower" resolves to AllLowercase. Text that is not listed makes
        /// ReadCaseTypeValue return Unchanged, and a file case value that is not listed gives null
        /// text in UpdateParameters.
        /// </summary>
        private static readonly Dictionary<string, CaseSettings> CaseTypes = new Dictionary<string, CaseSettings>(StringComparer.InvariantCultureIgnoreCase)
            {
                { Core.Enums.CaseType.Unchanged.ToString(), CaseSettings.Unchanged },
                { Core.Enums.CaseType.ToLower.ToString(), CaseSettings.AllLowercase },
                { Core.Enums.CaseType.ToUpper.ToString(), CaseSettings.AllUppercase },
                { Core.Enums.CaseType.ToFirstUpper.ToString(), CaseSettings.FirstLetterUppercase }
            };

        #endregion

        #region Private fields
        /// <summary>
        /// Says whether the value of some parameter was altered.
        /// </summary>
        private bool _altered;

        //these used to check if parameter was altered:
        private string _prevMaskTextValue = MaskTextDefaultValue;
        /// <summary>
        /// These start values match the defaults set in ConstructParameters (1, 1, 1, Workspace),
        /// so untouched parameters do not count as changes on the first pass.
        /// </summary>
        private int _prevCounterStartValue = 1;
        private int _prevCounterStepValue = 1;
        private int _prevCounterDigitsValue = 1;
        private SequenceType _prevCounterSequenceValue = SequenceType.Workspace;
        /// <summary>
        /// Has no explicit initializer, so it starts at the enum's default value.
        /// </summary>
        private CaseSettings _prevCaseValue;

        /// <summary>
        /// Holds the answer from the last CanBeExecutedInBackground call. It is set to true or
        /// false on every path through that method.
        /// </summary>
        private bool? _canBeExecutedInBackground = true;
        #endregion

        #region Constructors

        public XtMultiRenamingTool()
            : base("Mass Renaming", Resources.LocalizedText253) {}

        #endregion

        #region Overrides of XtBaseTool

        /// <summary>
        /// Indicates whether the tool can be executed in background.
        /// </summary>
        /// <param name="parameters">Tool parameters.</param>
        /// <returns>true if the tool can be executed in background; otherwise, false.</returns>
        public override bool CanBeExecutedInBackground(IXtParameters parameters)
        {
            // Resets the flag on each call so that a false left by an earlier call does not carry
            // over.
            _canBeExecutedInBackground = true;

            try
            {
                // An edit session in progress always forces foreground execution.
                if (NullableFlagChecks.IsEditInProgress())
                {
                    _canBeExecutedInBackground = false;
                    return _canBeExecutedInBackground.Value;
                }

                // Checks the dataset cell of each row, and the first row that disqualifies
                // background execution ends the loop.
                var datasetsGpValue = parameters[DatasetsPN].GpParameter.GpValue as IGPValueTable;
                if (datasetsGpValue != null)
                {
                    for (var i = 0; i < datasetsGpValue.RecordCount; i++)
                    {
                        try
                        {
                            var record = datasetsGpValue.GetRecord(i).get_Element(0) as IGPValue;
                            if (record != null)
                            {
                                if (!record.IsEmpty())
                                {
                                    // A layer input cannot be run in the background.
                                    if (record is IGPLayer)
                                    {
                                        _canBeExecutedInBackground = false;
                                        break;
                                    }
                                    // For a data element, a match in the open map by catalog path
                                    // forces foreground execution. The canRename output is not
                                    // used here.
                                    if (record is IDataElement)
                                    {
                                        var datasetPath = (record as IDataElement).CatalogPath;
                                        bool canRename;
                                        var layer = GetDataLayer(datasetPath, out canRename);
                                        if (layer != null)
                                        {
                                            _canBeExecutedInBackground = false;
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        // Any other value is opened as a dataset, and a personal
                                        // geodatabase workspace forces foreground execution.
                                        if (GpUtilities.OpenDataset(record).Workspace.IsPersonalGdbWorkspace())
                                        {
                                            _canBeExecutedInBackground = false;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        catch
                        {
                            // A row that fails to open or inspect is treated as unsafe for
                            // background execution.
                            _canBeExecutedInBackground = false;
                            break;
                        }
                    }
                }
            }
            catch {}
            // The outer catch swallows failures outside the row loop, so the result is whatever
            // was set before the failure. That is true if no disqualifying row was found.
            return _canBeExecutedInBackground.GetValueOrDefault();
        }

        /// <summary>
        /// Constructs input and output parameters.
        /// </summary>
        /// <returns>List of input and output parameters.</returns>
        public override IXtParameters ConstructParameters()
        {
            // The dataset parameter is a value table. GetDatasetsFromParameter,
            // UpdateNewNameColumn and Execute rely on its column order: the input dataset in
            // column 0 and the new-name string in column 1.
            var inDatasetsParam = new XtMultipleDatasetParameter(Name, DatasetsPN, XtParameterType.Required, XtParameterDirection.Input);

            // The dataset column accepts table views and mosaic, raster and TIN layers through one
            // composite type.
            var compositeType = new GPCompositeDataTypeClass();
            compositeType.AddDataType(new GPTableViewTypeClass());
            compositeType.AddDataType(new GPMosaicLayerTypeClass());
            compositeType.AddDataType(new GPRasterLayerTypeClass());
            compositeType.AddDataType(new GPTinLayerTypeClass());

            var stringType = new GPStringTypeClass();

            inDatasetsParam.AddColumn(compositeType, Resources.ResourceText022, 100);
            inDatasetsParam.AddColumn(stringType, Resources.ResourceText032, 100);

            var maskFileParam = new XtFileParameter(Name, MaskFilePN, XtParameterType.Optional, XtParameterDirection.Input);
            // Limits the file picker to files with the .xtmask extension.
            maskFileParam.AddFilter(Resources.ResourceText29, new[] { ".xtmask" });

            var maskTextParam = new XtStringValueParameter(Name, MaskTextPN, XtParameterType.Optional, XtParameterDirection.Input)
                {
                    Value = MaskTextDefaultValue
                };
            // UpdateParameters also disables the mask text, and the other mask parameters,
            // whenever a mask file path is set.
            maskTextParam.AddDependency(maskFileParam, inverted: false);

            // Start and step are limited to 1..32000, and digits to 1..10. UpdateAltered casts
            // each value to int and assumes it is set.
            var counterStartParam = new XtIntValueParameter(Name, CounterStartPN, XtParameterType.Optional, XtParameterDirection.Input)
                {
                    Minimum = 1,
                    Maximum = 32000,
                    Value = 1
                };
            var counterStepParam = new XtIntValueParameter(Name, CounterStepPN, XtParameterType.Optional, XtParameterDirection.Input)
                {
                    Minimum = 1,
                    Maximum = 32000,
                    Value = 1
                };
            var counterDigitsParam = new XtIntValueParameter(Name, CounterDigitsPN, XtParameterType.Optional, XtParameterDirection.Input)
                {
                    Minimum = 1,
                    Maximum = 10,
                    Value = 1
                };
            // Defaults to Workspace, which matches _prevCounterSequenceValue.
            var counterSequenceParam = new XtEnumValueParameter<Core.Enums.SequenceType>(Name, CounterSequenceTypePN, XtParameterType.Optional, XtParameterDirection.Input) { Value = Core.Enums.SequenceType.Workspace };

            var replaceFromParam = new XtStringValueParameter(Name, ReplaceFromPN, XtParameterType.Optional, XtParameterDirection.Input);
            var replaceToParam = new XtStringValueParameter(Name, ReplaceToPN, XtParameterType.Optional, XtParameterDirection.Input);
            var caseParam = new XtEnumValueParameter<Core.Enums.CaseType>(Name, CaseTypePN, XtParameterType.Optional, XtParameterDirection.Input) { Value = Core.Enums.CaseType.Unchanged };

            return new XtParameters
                {
                    inDatasetsParam,
                    maskFileParam,
                    maskTextParam,
                    counterStartParam,
                    counterStepParam,
                    counterDigitsParam,
                    counterSequenceParam,
                    replaceFromParam,
                    replaceToParam,
                    caseParam
                };
        }

        /// <summary>
        /// Updates the tool's parameters.
        /// </summary>
        /// <param name="parameters">Tool parameters.</param>
        /// <param name="gpEnvManager"></param>
        public override void UpdateParameters(IXtParameters parameters, XtGpEnvManager gpEnvManager)
        {
            // Lets the base class do its update first, and then the mask parameters are
            // synchronised.
            base.UpdateParameters(parameters, gpEnvManager);

            MaskSettings currMaskSettings = null;
            var maskFileGpValue = parameters[MaskFilePN].GpParameter.GpValue;

            // An unreadable mask file is only logged here, which leaves currMaskSettings null, so
            // the else branch below builds settings from the text parameters. ValidateMaskFile
            // reports the same failure to the user. Because the file value is still non-empty, the
            // separate parameters stay disabled in that case.
            var isFileMaskGpValueEmpty = maskFileGpValue.IsEmpty();
            if (!isFileMaskGpValueEmpty)
            {
                try
                {
                    currMaskSettings = ReadMaskSettingsFromFile(maskFileGpValue);
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                }
            }

            // The eight separate mask parameters can be edited only when no mask file is given.
            parameters[MaskTextPN].GpParameter.Enabled = isFileMaskGpValueEmpty;
            parameters[CounterStartPN].GpParameter.Enabled = isFileMaskGpValueEmpty;
            parameters[CounterStepPN].GpParameter.Enabled = isFileMaskGpValueEmpty;
            parameters[CounterDigitsPN].GpParameter.Enabled = isFileMaskGpValueEmpty;
            parameters[CounterSequenceTypePN].GpParameter.Enabled = isFileMaskGpValueEmpty;
            parameters[ReplaceFromPN].GpParameter.Enabled = isFileMaskGpValueEmpty;
            parameters[ReplaceToPN].GpParameter.Enabled = isFileMaskGpValueEmpty;
            parameters[CaseTypePN].GpParameter.Enabled = isFileMaskGpValueEmpty;

            // When a file was loaded, its values are copied into the parameters so the dialog
            // shows the file's settings and UpdateAltered compares them.
            var allParamsVisible = currMaskSettings == null;
            if (!allParamsVisible)
            {
                // A null or empty mask in the file clears the mask text, and then no preview is
                // built below.
                parameters[MaskTextPN].ValueAsText = !string.IsNullOrEmpty(currMaskSettings.Mask) ? currMaskSettings.Mask : string.Empty;
                parameters[CounterStartPN].ValueAsText = currMaskSettings.Counter.Start.ToString();
                parameters[CounterStepPN].ValueAsText = currMaskSettings.Counter.Increment.ToString();
                parameters[CounterDigitsPN].ValueAsText = currMaskSettings.Counter.Padding.ToString();
                // This is a reverse lookup by value: a file sequence of All gives the text "All",
                // and an unlisted value gives null.
                var sequenceEntry = SequenceTypes.Where(entry => entry.Value == currMaskSettings.Counter.Sequence).Select(entry => entry.Key).FirstOrDefault();
                parameters[CounterSequenceTypePN].ValueAsText = sequenceEntry;
                parameters[ReplaceFromPN].ValueAsText = !string.IsNullOrEmpty(currMaskSettings.Searcher.FindText) ? currMaskSettings.Searcher.FindText : string.Empty;
                parameters[ReplaceToPN].ValueAsText = !string.IsNullOrEmpty(currMaskSettings.Searcher.ReplaceText) ? currMaskSettings.Searcher.ReplaceText : string.Empty;
                var caseEntry = CaseTypes.Where(entry => entry.Value == currMaskSettings.Case).Select(entry => entry.Key).FirstOrDefault();
                parameters[CaseTypePN].ValueAsText = caseEntry;
            }
            else 
            {
                // Without a file, the settings start from the mask text. An empty mask gives null
                // settings, and then the counter, replace and case values are not read.
                var maskValue = parameters[MaskTextPN].GpParameter.GpValue;
                currMaskSettings = ReadMaskSettingsFromTextMask(maskValue);
                if (currMaskSettings != null)
                {
                    // Each counter value falls back to 1 when its parameter is empty or not a long
                    // value.
                    currMaskSettings.Counter = new CounterSettings
                        {
                            Start = ReadIntValue(parameters[CounterStartPN].GpParameter.GpValue, 1),
                            Increment = ReadIntValue(parameters[CounterStepPN].GpParameter.GpValue, 1),
                            Padding = ReadIntValue(parameters[CounterDigitsPN].GpParameter.GpValue, 1),
                            Sequence = ReadSequenceTypeValue(parameters[CounterSequenceTypePN].GpParameter.GpValue)
                        };
                    currMaskSettings.Searcher = new SearcherSettings
                        {
                            FindText = ReadStringValue(parameters[ReplaceFromPN].GpParameter.GpValue, string.Empty),
                            ReplaceText = ReadStringValue(parameters[ReplaceToPN].GpParameter.GpValue, string.Empty)
                        };
                    currMaskSettings.Case = ReadCaseTypeValue(parameters[CaseTypePN].GpParameter.GpValue);
                }
            }

            // Must run after the parameters have been filled from the file and before the preview,
            // because UpdateNewNameColumn decides from _altered whether computed names replace the
            // grid text.
            UpdateAltered(parameters);

            var datasetsGpValue = parameters[DatasetsPN].GpParameter.GpParameter.Value as IGPValueTable;
            var maskTextGpValue = parameters[MaskTextPN].GpParameter.GpValue;
            // The preview is built only when the dataset table exists and the mask text is not
            // empty.
            if (datasetsGpValue != null && maskTextGpValue != null)
            {
                if (!maskTextGpValue.IsEmpty())
                {
                    UpdateDatasetParameter(datasetsGpValue, currMaskSettings);
                }
            }
        }

        /// <summary>
        /// Validates parameter.
        /// </summary>
        /// <param name="result">Validation result</param>
        /// <param name="param">Parameter being validated.</param>
        /// <param name="parameters">List of tool parameters.</param>
        /// <param name="gpEnvManager"></param>
        /// <param name="invokedFromGpTool"></param>
        /// <returns>Validation result containing error / info messages.</returns>
        protected override IXtValidationResult ValidateParameterInternal(IXtValidationResult result, IXtParameter param, IXtParameters parameters,
                                                                         XtGpEnvManager gpEnvManager = null, bool invokedFromGpTool = false)
        {
            // Only the mask file, mask text and dataset parameters get checks here. Each validator
            // returns an empty string when it has nothing to report.
            switch (param.Name)
            {
                case MaskFilePN:
                    result.AddError(ValidateMaskFile(param, parameters), XtErrorType.Parameter);
                    break;

                case MaskTextPN:
                    result.AddError(ValidateRenameMask(param, parameters), XtErrorType.Parameter);
                    break;

                case DatasetsPN:
                    ValidateInputDataset(param, parameters, result);
                    break;
            }

            return result;
        }

        /// <summary>
        /// This is where the actual work of the tool is done.
        /// </summary>
        /// <param name="parameters">Input and output tool parameters.</param>
        /// <param name="tracker">Used for tracking and reporting progress and cancelling.</param>
        /// <param name="gpEnvManager"></param>
        /// <param name="gpMessages"></param>
        public override void Execute(IXtParameters parameters, TrackCancelHelper tracker = null, XtGpEnvManager gpEnvManager = null, IGPMessages gpMessages = null)
        {
            // Does nothing for a missing or empty table. Every row is passed to the renamer,
            // including rows whose dataset could not be opened, with its target name taken from
            // column 1.
            var datasetsGpValue = parameters[DatasetsPN].GpParameter.GpValue as IGPValueTable;
            if (datasetsGpValue != null && datasetsGpValue.RecordCount > 0)
            {
                var renamingTask = RenamingHelper.ApplyRenamesWithResults(
                    GetDatasetsFromParameter(datasetsGpValue).Select(ds => ds.Item1).ToList(), tracker);
                foreach (var info in renamingTask)
                {
                    var resultType = info.RenamingResult;
                    // Only Success and Error results produce messages, and any other result is
                    // silent.
                    switch (resultType)
                    {
                        case RenamingResult.Success:
                            // A success message gets the previous and new names, and an error
                            // warning gets the target name and the error text.
                            gpMessages.AddMessage(string.Format(Resources.ResourceText172, info.PreviousName, info.NewName));
                            break;
                        case RenamingResult.Error:
                            gpMessages.AddWarning(string.Format(Resources.ResourceText132, info.NewName, info.ErrorMessage));
                            break;
                    }
                }
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Works out whether the dataset table or any mask parameter differs from the values seen
        /// on the previous call, then stores the current values for the next comparison. For
        /// example, a mask edited from "[N]" to "[N]_x" sets _altered on this call, and a repeat
        /// call with no further edit clears it.
        /// </summary>
        private void UpdateAltered(IXtParameters parameters)
        {
            var maskText = parameters[MaskTextPN].GpParameter.GpValue.GetAsText();
            var startValue = (int)((XtIntValueParameter)parameters[CounterStartPN]).Value.Value;
            var stepValue = (int)((XtIntValueParameter)parameters[CounterStepPN]).Value.Value;
            var digitsValue = (int)((XtIntValueParameter)parameters[CounterDigitsPN]).Value.Value;
            var sequenceTypeValue = ((XtEnumValueParameter<Core.Enums.SequenceType>)parameters[CounterSequenceTypePN]).Value;
            var caseTypeValue = ((XtEnumValueParameter<Core.Enums.CaseType>)parameters[CaseTypePN]).Value;
            // The two enum families are compared through their integer values. The casts below
            // store values in the same way, so both families must share numeric values.
            _altered = parameters[DatasetsPN].GpParameter.Altered
                       || maskText != _prevMaskTextValue
                       || startValue != _prevCounterStartValue
                       || stepValue != _prevCounterStepValue
                       || digitsValue != _prevCounterDigitsValue
                       || (int)sequenceTypeValue != (int)_prevCounterSequenceValue
                       || (int)caseTypeValue != (int)_prevCaseValue;

            _prevMaskTextValue = maskText;
            _prevCounterStartValue = startValue;
            _prevCounterStepValue = stepValue;
            _prevCounterDigitsValue = digitsValue;
            _prevCounterSequenceValue = (SequenceType)sequenceTypeValue;
            _prevCaseValue = (CaseSettings)caseTypeValue;
        }

        /// <summary>
        /// Validates the mask file path.
        /// </summary>
        /// <param name="param"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        private static string ValidateMaskFile(IXtParameter param, IXtParameters parameters)
        {
            // Loads the file only to see whether it parses, and the loaded settings are thrown
            // away. The load exception's message is put into the localized error text.
            var maskPathVal = parameters[MaskFilePN].GpParameter.GpValue;
            // Validate mask file only if file path is set: otherwise we don't use it anyway.
            if (!maskPathVal.IsEmpty())
            {
                try
                {
                    ReadMaskSettingsFromFile(maskPathVal);
                }
                catch (Exception ex)
                {
                    return string.Format(Resources.ResourceText162, ex.Message);
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Validates the rename mask.
        /// </summary>
        /// <param name="param"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        private static string ValidateRenameMask(IXtParameter param, IXtParameters parameters)
        {
            // Reports an error only when neither a mask file nor mask text is given. Either one
            // alone is enough.
            var maskPathVal = parameters[MaskFilePN].GpParameter.GpValue;
            var maskTextValue = parameters[MaskTextPN].GpParameter.GpValue;
            var isMaskFilePathEmpty = maskPathVal.IsEmpty();
            if (isMaskFilePathEmpty && maskTextValue.IsEmpty())
            {
                return Resources.ResourceText122;
            }

            return string.Empty;
        }

        /// <summary>
        /// Validates the input datasets..
        /// </summary>
        /// <param name="param"></param>
        /// <param name="parameters"></param>
        /// <param name="result"></param>
        private void ValidateInputDataset(IXtParameter param, IXtParameters parameters, IXtValidationResult result)
        {
            // Does nothing when the dataset value is not a value table.
            var datasetsGpValue = parameters[DatasetsPN].GpParameter.GpParameter.Value as IGPValueTable;
            if (datasetsGpValue != null)
            {
                UpdateMessageForDataset(datasetsGpValue, result);
            }
        }

        /// <summary>
        /// Updates the input datasets parameter
        /// - adding new names to the Value Table (Column NewName).
        /// </summary>
        /// <param name="datasetsGpValue">The input datasets GP table parameter's value.</param>
        /// <param name="currMaskSettings">Currently used mask settings</param>
        private void UpdateDatasetParameter(IGPValueTable datasetsGpValue, MaskSettings currMaskSettings)
        {
            // The full row list stays in row order so UpdateNewNameColumn can walk each table
            // index. Only rows with an opened dataset take part in masking and renaming.
            var datasets = GetDatasetsFromParameter(datasetsGpValue).Select(ds => ds.Item1).ToList();
            var validDatasets = datasets.Where(d => d != null && d.Dataset != null).ToList();
            // The mask is applied before the renaming step. UpdateNewNameColumn then reads each
            // Name.NewName, and a column cell is written only when its text differs from the
            // computed name.
            RenamingHelper.ApplyMask(validDatasets, currMaskSettings);
            RenamingHelper.ApplyRenaming(validDatasets, null);
            UpdateNewNameColumn(datasets, validDatasets, datasetsGpValue,
                (originalName, changedName) => !string.Equals(originalName, changedName));
        }

        /// <summary>
        /// Updates the parameter error message.
        /// </summary>
        /// <param name="datasetsGpValue">The datasets GP value.</param>
        /// <param name="result">The result.</param>
        private void UpdateMessageForDataset(IGPValueTable datasetsGpValue, IXtValidationResult result)
        {
            // Runs in three stages, and each stage can end validation. First come duplicate-row
            // errors, then warnings about rows that could not be opened, and then the renaming and
            // per-dataset checks.
            var datasetsInTable = GetDatasetsFromParameter(datasetsGpValue).ToList();
            var recordsCount = datasetsInTable.Count;
            var errorMessages = new StringBuilder();
            var warningMessages = new StringBuilder();
            var datasetsInParam = new List<RenamingDataset>(recordsCount);
            for (var main = 0; main < recordsCount; main++)
            {
                var mainDataset = datasetsInTable[main];
                // Compares each pair of rows once, so the check takes n*(n-1)/2 comparisons. Two
                // rows that could not be opened are compared by catalog path, ignoring case. For
                // example, rows 0 and 2 both holding the same unopened path give one error that
                // names rows 0 and 2, counted from zero. Two empty rows also match, since both
                // carry an empty path.
                for (var nested = main + 1; nested < recordsCount; nested++)
                {
                    var nestedDataset = datasetsInTable[nested];
                    if (mainDataset.Item1.Dataset == null && nestedDataset.Item1.Dataset == null)
                    {
                        if (string.Equals(mainDataset.Item2, nestedDataset.Item2, StringComparison.OrdinalIgnoreCase))
                        {
                            errorMessages.AppendLine(string.Format(Resources.ResourceText042,
                                                                   mainDataset.Item1.Name.CurrentName, main, nested));
                        }
                    }
                    else
                    {
                        // When at least one of the two rows has an opened dataset,
                        // RenamingDataset.Equals decides whether they are duplicates.
                        if (mainDataset.Item1.Equals(nestedDataset.Item1))
                        {
                            errorMessages.AppendLine(string.Format(Resources.ResourceText042,
                                                                   mainDataset.Item1.Name.CurrentName, main, nested));
                        }
                    }
                }
                // Only opened datasets go on to the renaming checks. A row that was not opened but
                // carries layer information is checked by GetWarningMessage instead.
                if (mainDataset.Item1.Dataset != null)
                {
                    datasetsInParam.Add(mainDataset.Item1);
                }
                else if (mainDataset.Item1.HasLayerInfo)
                {
                    var datasetWarning = GetWarningMessage(mainDataset.Item1);
                    if (!string.IsNullOrEmpty(datasetWarning))
                    {
                        warningMessages.AppendLine(datasetWarning);
                    }
                }
            }

            // Duplicate errors stop validation, and the warnings for unopened layer rows, reported
            // as errors, stop it next.
            if (errorMessages.Length > 0)
            {
                result.AddError(errorMessages.ToString(), XtErrorType.Parameter);
                return;
            }

            if (warningMessages.Length > 0)
            {
                result.AddError(warningMessages.ToString(), XtErrorType.Parameter);
                return;
            }

            // After renaming, any row whose grid text differs from the computed name is recorded.
            // Each recorded row adds a message, which makes the final report an error.
            RenamingHelper.ApplyRenaming(datasetsInParam, null);

            foreach (var dataset in UpdateNewNameColumn(datasetsInTable.Select(ds => ds.Item1).ToList(), datasetsInParam, datasetsGpValue,
                (originalName, changedName) => !string.Equals(originalName, changedName)))
            {
                var dsKey = dataset.Key;
                // The key is null for rows that are not among the opened datasets, and those rows
                // add no message. The value in each pair is the name UpdateNewNameColumn computed
                // for that row.
                if (dsKey != null)
                {
                    var originalName = dataset.Value;
                    warningMessages.AppendLine(string.Format(Resources.ResourceText012, dsKey.Name.CurrentName,
                                                             originalName, dsKey.Name.NewName));
                }
            }

            // The layer note is shown only when the UniqueDocument value under the current user's
            // desktop Settings key for this ArcGIS major.minor version is non-zero. A missing key
            // or value, or any failure, leaves it off.
            var canWarnAboutLayers = false;
            try
            {
                var arcGisVersion = ArcGisUtils.ArcGisVersion;
                var desktopSettingsKey = string.Format(@"Software\ESRI\Desktop{0}.{1}\Settings", arcGisVersion.Major, arcGisVersion.Minor);
                using (var mapRegKey = Registry.CurrentUser.OpenSubKey(desktopSettingsKey, false))
                {
                    if (mapRegKey != null)
                    {
                        var regKeyRawValue = mapRegKey.GetValue("UniqueDocument");
                        if (regKeyRawValue != null)
                        {
                            canWarnAboutLayers = Convert.ToInt32(regKeyRawValue) != 0;
                        }
                    }
                }
            }
            catch {}

            // Each opened dataset may add a blocking message from GetWarningMessage, plus a layer
            // note when it has layer information and the registry flag is on.
            var datasetWithLayerInfoWarning = new StringBuilder();
            foreach (var ds in datasetsInParam)
            {
                var warningMessage = GetWarningMessage(ds);
                if (!string.IsNullOrEmpty(warningMessage))
                {
                    warningMessages.AppendLine(warningMessage);
                }
                if (ds.HasLayerInfo && canWarnAboutLayers)
                {
                    datasetWithLayerInfoWarning.AppendLine(string.Format(Resources.ResourceText142,
                                                    ds.Name.CurrentName));
                }
            }
            // Blocking messages are reported as errors. Only when there are none are the layer
            // notes added as a warning, even if that text is empty.
            if (warningMessages.Length > 0)
            {
                result.AddError(warningMessages.ToString(), XtErrorType.Parameter);
            }
            else
            {
                result.AddWarning(datasetWithLayerInfoWarning.ToString(), XtWarningType.Parameter);
            }
        }

        /// <summary>
        /// Gets the warning message for the dataset.
        /// </summary>
        /// <param name="dataset">The dataset.</param>
        /// <returns></returns>
        private static string GetWarningMessage(RenamingDataset dataset)
        {
            // Checks run in a fixed order and the first match wins: cannot rename, incompatible
            // new name, same name, then duplicate. An empty string means there is nothing to
            // report.
            if (!dataset.CanRename)
            {
                return string.Format(Resources.ResourceText052, dataset.Name.CurrentName);
            }
            switch (dataset.NameValidationState)
            {
                case NameValidationState.IncompatibleName:
                    return string.Format(Resources.ResourceText082, dataset.Name.CurrentName, dataset.Name.NewName);
                case NameValidationState.TheSame:
                    return string.Format(Resources.ResourceText092, dataset.Name.CurrentName);
            }
            if (dataset.IsDuplicate)
            {
                return string.Format(Resources.ResourceText062, dataset.Name.CurrentName);
            }
            return string.Empty;
        }

        /// <summary>
        /// Lazily yields one tuple for each table row, in row order, so list positions match row
        /// indices. Each tuple holds the dataset and its catalog path. Enumerating it reopens
        /// datasets, looks up layers and may rewrite cells in column 0, so callers call ToList to
        /// run it once.
        /// </summary>
        private static IEnumerable<Tuple<RenamingDataset, string>> GetDatasetsFromParameter(IGPValueTable valueTable)
        {
            for (var rowIndex = 0; rowIndex < valueTable.RecordCount; rowIndex++)
            {
                var rec = valueTable.GetRecord(rowIndex) as IArray;

                var val = rec.get_Element(0) as IGPValue;
                // The path stays empty for empty cells. It becomes null for a table view whose
                // table is not a data element.
                var datasetPath = string.Empty;
                RenamingDataset resultDataset = null;
                if (val != null && !val.IsEmpty())
                {
                    IDataset dataset = null;
                    object layer = null;
                    bool canRename = true;
                    try
                    {
                        if (val is IGPLayer)
                        {
                            val.GetAsText();
                            datasetPath = (val as IGPLayer).DataElement.CatalogPath;
                            dataset = new DEUtilitiesClass().OpenDataset((val as IGPLayer).DataElement);
                            var dataElem = (val as IGPLayer).DataElement;
                            // Replaces the layer in the cell with its data element, so later
                            // passes take the data element branch.
                            valueTable.SetValue(rowIndex, 0, dataElem as IGPValue);
                        }
                        else if (val is IDataElement)
                        {
                            datasetPath = val.GetAsText();
                            dataset = GpUtilities.OpenDataset(val);
                        }
                        else if (val is IGPTableView)
                        {
                            var table = (val as IGPTableView).DETable;
                            datasetPath = table is IDataElement ? (table as IDataElement).CatalogPath : null;
                            dataset = GpUtilities.OpenDataset(table as IGPValue);
                            // Replaces the table view in the same way with its underlying table.
                            valueTable.SetValue(rowIndex, 0, table as IGPValue);
                        }
                        else
                        {
                            datasetPath = val.GetAsText();
                            dataset = GpUtilities.OpenDataset(val);
                        }

                        // Looks up the map layer only after the dataset has been opened. If any
                        // earlier step throws, the layer and canRename keep their defaults.
                        layer = GetDataLayer(datasetPath, out canRename);
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex, "{0}", "Mass Renaming");
                    }

                    if (dataset != null)
                    {
                        if (layer != null)
                        {
                            // When a map layer uses this path, the dataset keeps the layer and the
                            // rename permission that GetDataLayer found.
                            resultDataset = new RenamingDataset(dataset, layer, canRename);
                        }
                        else
                        {
                            resultDataset = new RenamingDataset(dataset);
                        }
                    }
                    else
                    {
                        try
                        {
                            // If the value could not be opened directly, LayerDatasetResolver is
                            // tried. When it finds nothing, the fallback still records the layer
                            // and rename flag, with a null dataset.
                            resultDataset = LayerDatasetResolver.DatasetsFromGpValue(val).FirstOrDefault();
                            if (resultDataset == null)
                            {
                                resultDataset = new RenamingDataset(dataset, layer, canRename);
                            }
                        }
                        catch (Exception ex)
                        {
                            Logger.Error(ex, "{0}", "Mass Renaming");
                        }
                    }
                }
                if (resultDataset == null)
                {
                    // Empty or failed cells still yield a dataset object with no dataset, so every
                    // row has an entry.
                    resultDataset = new RenamingDataset(null);
                }
                var newName = rec.get_Element(1) as IGPValue;
                // Copies column 1 text as the row's new name, or an empty string when that cell is
                // empty.
                resultDataset.Name.NewName = newName != null && !newName.IsEmpty() ? newName.GetAsText() : string.Empty;
                yield return Tuple.Create(resultDataset, datasetPath);
            }
        }

        /// <summary>
        /// Gets the data layer for the specified dataset.
        /// </summary>
        /// <param name="datasetPath">The dataset path.</param>
        /// <param name="canRename">if set to <c>true</c> then the layer can be renamed.</param>
        /// <returns></returns>
        private static object GetDataLayer(string datasetPath, out bool canRename)
        {
            // Returns null, with canRename true, unless the code runs inside the application with
            // an open map document. Otherwise it returns the first data layer in any map whose
            // catalog path equals datasetPath, ignoring case.
            canRename = true;
            var layerCanRename = true;
            if (GpUtilities.InApplication())
            {
                var document = ArcGisUtils.ArcMapDocument;
                if (document != null)
                {
                    var foundLayer = MapLayerCollector.GetDataLayers(document.Maps.AsEnumerable()).FirstOrDefault(dataLayer =>
                        {
                            var path = string.Empty;
                            try
                            {
                                if (dataLayer is ILayer)
                                {
                                    IGPValue hiddenLayerValue = null;
                                    // Each sublayer of a composite layer is checked first. A match
                                    // inside a composite layer is the only case that sets
                                    // canRename to false.
                                    if (dataLayer is ICompositeLayer)
                                    {
                                        var compositeLayer = dataLayer as ICompositeLayer;
                                        for (var i = 0; i < compositeLayer.Count; i++)
                                        {
                                            hiddenLayerValue = GpUtilities.MakeGPValueFromObject(compositeLayer.get_Layer(i));
                                            GpUtilities.RemoveInternalLayer(hiddenLayerValue.GetAsText());
                                            var innerGpLayer = hiddenLayerValue as IGPLayer;
                                            path = innerGpLayer != null && innerGpLayer.DataElement != null
                                                ? innerGpLayer.DataElement.CatalogPath
                                                : null;
                                            if (string.Compare(path, datasetPath, StringComparison.InvariantCultureIgnoreCase) == 0)
                                            {
                                                layerCanRename = false;
                                                return true;
                                            }
                                        }
                                    }

                                    hiddenLayerValue = GpUtilities.MakeGPValueFromObject(dataLayer);
                                    GpUtilities.RemoveInternalLayer(hiddenLayerValue.GetAsText());
                                    hiddenLayerValue.GetAsText();
                                    var gpLayer = hiddenLayerValue as IGPLayer;
                                    path = gpLayer != null && gpLayer.DataElement != null ? gpLayer.DataElement.CatalogPath : null;
                                }
                                else if (dataLayer is IStandaloneTable)
                                {
                                    // For a standalone table, the path is built from the workspace
                                    // path and the table name. In a file system workspace ".dbf"
                                    // is added: table t in folder W gives W\t.dbf.
                                    var dataset = ((dataLayer as IStandaloneTable).Table as IDataset);
                                    if (dataset != null)
                                    {
                                        path = Path.Combine(dataset.Workspace.PathName, dataset.Name);
                                        if (dataset.Workspace.Type == esriWorkspaceType.esriFileSystemWorkspace)
                                        {
                                            path += ".dbf";
                                        }
                                    }
                                }
                            }
                            catch (Exception)
                            {
                                // A layer that throws while being inspected counts as no match,
                                // and the search goes on with the next layer.
                                return false;
                            }
                            return string.Compare(path, datasetPath, StringComparison.InvariantCultureIgnoreCase) == 0;
                        });
                    // The flag is read from the closure after the search, so it reflects the layer
                    // that matched.
                    canRename = layerCanRename;
                    return foundLayer;
                }
            }
            return null;
        }

        /// <summary>
        /// Updates the NewName column in all the input dataset records.
        /// </summary>
        /// <param name="datasetsInParameter">The datasets in parameter.</param>
        /// <param name="changedDatasets">The changed datasets.</param>
        /// <param name="datasetsGpValue">The datasets GP value.</param>
        /// <param name="condition">The condition that should be met in order to change the value in the table.</param>
        /// <returns>The list of datasets that were changed.</returns>
        private List<KeyValuePair<RenamingDataset, string>> UpdateNewNameColumn(List<RenamingDataset> datasetsInParameter, List<RenamingDataset> changedDatasets,
                                                                       IGPValueTable datasetsGpValue, Func<string, string, bool> condition)
        {
            // Row i of the table corresponds to datasetsInParameter[i]. The computed name comes
            // from the equal dataset in changedDatasets, or is empty when there is none. When the
            // condition holds, the cell is rewritten. With _altered set and a non-empty computed
            // name, the computed name is written, so grid text "a" with computed "b" becomes "b".
            // Otherwise the grid text is kept, and the row is still returned with its computed
            // name.
            var changedDs = new List<KeyValuePair<RenamingDataset, string>>(datasetsInParameter.Count);

            for (var rowIndex = 0; rowIndex < datasetsInParameter.Count; rowIndex++)
            {
                // get value from ds name
                var dbDataset = changedDatasets.FirstOrDefault(a => a.Equals(datasetsInParameter[rowIndex]));
                var newDatasetName = dbDataset != null ? dbDataset.Name.NewName : string.Empty;
                // get value from the grid
                var pName = datasetsGpValue.GetValue(rowIndex, 1);
                var curDatasetName = pName != null && pName.IsEmpty() == false ? pName.GetAsText() : string.Empty;

                if (condition(curDatasetName, newDatasetName))
                {
                    datasetsGpValue.SetValue(rowIndex, 1, new GPStringClass
                        {
                            Value = _altered
                                        ? !string.IsNullOrEmpty(newDatasetName) ? newDatasetName : curDatasetName
                                        : curDatasetName
                        });
                    changedDs.Add(new KeyValuePair<RenamingDataset, string>(dbDataset, newDatasetName));
                }
            }
            return changedDs;
        }

        /// <summary>
        /// Exceptions from MaskSettingsXml.Load reach the caller: UpdateParameters logs them and
        /// ValidateMaskFile turns them into an error. An empty value or empty path gives null.
        /// </summary>
        private static MaskSettings ReadMaskSettingsFromFile(IGPValue maskFileValue)
        {
            if (!maskFileValue.IsEmpty())
            {
                var maskFilePath = maskFileValue.GetAsText();
                return string.IsNullOrEmpty(maskFilePath) ? null : MaskSettingsXml.Load(maskFilePath);
            }
            return null;
        }

        /// <summary>
        /// Sets only the mask text. UpdateParameters fills in the counter, searcher and case
        /// settings afterwards.
        /// </summary>
        private static MaskSettings ReadMaskSettingsFromTextMask(IGPValue maskTextValue)
        {
            if (!maskTextValue.IsEmpty())
            {
                var maskText = maskTextValue.GetAsText();
                return string.IsNullOrEmpty(maskText) ? null : new MaskSettings {Mask = maskText};
            }
            return null;
        }

        /// <summary>
        /// Returns the default when the value is empty or not a string value.
        /// </summary>
        private static string ReadStringValue(IGPValue gpValue, string defaultValue)
        {
            if (!gpValue.IsEmpty())
            {
                var stringValue = gpValue as IGPString;
                if (stringValue != null)
                {
                    return stringValue.Value;
                }
            }
            return defaultValue;
        }

        /// <summary>
        /// Returns the default when the value is empty or not a long value.
        /// </summary>
        private static int ReadIntValue(IGPValue gpValue, int defaultValue)
        {
            if (!gpValue.IsEmpty())
            {
                var intValue = gpValue as IGPLong;
                if (intValue != null)
                {
                    return intValue.Value;
                }
            }
            return defaultValue;
        }

        /// <summary>
        /// The case-insensitive lookup lets "all" match. Empty, non-string or unlisted values give
        /// Workspace.
        /// </summary>
        private static SequenceType ReadSequenceTypeValue(IGPValue gpValue)
        {
            if (!gpValue.IsEmpty())
            {
                var stringValue = gpValue as IGPString;
                if (stringValue != null)
                {
                    SequenceType sequenceType;
                    if (stringValue.Value != null && SequenceTypes.TryGetValue(stringValue.Value, out sequenceType))
                    {
                        return sequenceType;
                    }
                }
            }
            return SequenceType.Workspace;
        }

        /// <summary>
        /// Same lookup as the sequence reader, but against CaseTypes. Anything not recognised gives
        /// Unchanged.
        /// </summary>
        private static CaseSettings ReadCaseTypeValue(IGPValue gpValue)
        {
            if (!gpValue.IsEmpty())
            {
                var stringValue = gpValue as IGPString;
                if (stringValue != null)
                {
                    CaseSettings caseSettings;
                    if (stringValue.Value != null && CaseTypes.TryGetValue(stringValue.Value, out caseSettings))
                    {
                        return caseSettings;
                    }
                }
            }
            return CaseSettings.Unchanged;
        }

        #endregion
    }
}
