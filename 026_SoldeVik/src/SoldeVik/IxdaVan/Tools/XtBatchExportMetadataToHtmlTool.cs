/*
 * Exports the metadata of a set of feature data sources as HTML files into an output folder, using
 * a chosen metadata stylesheet. ConstructParameters builds the five parameters and fills the style
 * list from a stylesheet list that is loaded once and kept for the tool's life. UpdateParameters
 * removes duplicate inputs, picks a default style and copies the selected stylesheet's translator
 * and output-style paths into the two file parameters. _currentStyle records the style last
 * applied so that later updates do not overwrite paths the user has edited. Execute records usage
 * statistics and then runs the exporter.
 */
namespace SoldeVik.IxdaVan.Tools
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using MetadataEditor.UI.Xsl;
    using SoldeVik.Common;
    using SoldeVik.Common.Converters;
    using SoldeVik.IxdaVan.Core;
    using SoldeVik.IxdaVan.Core.Geoprocessing;
    using SoldeVik.IxdaVan.Core.Utilities;
    using SoldeVik.IxdaVan.Core.Validation;
    using SoldeVik.IxdaVan.Tools.Customization;
    using SoldeVik.IxdaVan.Utilities;

    [XtCustomizableTool(XtCustomizableToolAttribute.Group.Components, IsHidden = true)]
    internal sealed class XtBatchExportMetadataToHtmlTool : XtBaseTool
    {
        /// <summary>
        /// Loaded lazily by whichever of ConstructParameters or UpdateParameters runs first. It is
        /// then reused by FillMetadataStyleList and by the name lookups in UpdateParameters and
        /// Execute.
        /// </summary>
        private IList<FileSystemsStylesheet> _styleSheets;
        /// <summary>
        /// Style name whose paths were last copied into the file parameters. Empty means nothing
        /// has been applied yet, or a run has just finished or been cancelled.
        /// </summary>
        private string _currentStyle = string.Empty;

        public XtBatchExportMetadataToHtmlTool()
            : base("ToExportMetadataToHtmTool", global::SoldeVik.IxdaVan.Tools.Properties.Resources.LocalizedText253)
        {
        }

        /// <summary>
        /// Gets the style sheets.
        /// </summary>
        /// <value>The style sheets.</value>
        public IList<FileSystemsStylesheet> StyleSheets
        {
            get { return _styleSheets; }
        }

        /// <summary>
        /// Always false, whatever the parameters, so the tool never runs in the background.
        /// </summary>
        public override bool CanBeExecutedInBackground(IXtParameters parameters)
        {
            return false;
        }

        /// <summary>
        /// Constructs the parameters.
        /// </summary>
        /// <returns>Tool parameters.</returns>
        public override IXtParameters ConstructParameters()
        {
            XtFileParameter styleParameter;
            XtFileParameter outputPath;
            // Accepts polygon, polyline, point and multipoint data sources, but not layers.
            var inFeatures = new XtFeatureLayersParameter(Name, "inFeatures", XtParameterType.Required, XtParameterDirection.Input)
            {
                SupportedGeometryTypes = XtGeometryType.AnyPolygon | XtGeometryType.AnyPolyline | XtGeometryType.Point | XtGeometryType.AnyMultipoint,
                SupportLayers = false
            };

            var outputFolder = new XtDirectoryParameter(Name, "xOutputDir", XtParameterType.Required, XtParameterDirection.Input);
            var metadataStyle = new XtCollectionParameter(Name, "tStyles", XtParameterType.Optional, XtParameterDirection.Input);

            if (_styleSheets == null)
            {
                _styleSheets = global::IxdaVan.MetadataStylesheetManager.GetAvailableStylesheets(null);
            }

            // Fills tStyles with one entry per stylesheet, using the stylesheet's name as both
            // value and display text.
            FillMetadataStyleList(metadataStyle, _styleSheets);

            styleParameter = new XtFileParameter(Name, "xStylesheet", XtParameterType.Optional, XtParameterDirection.Input)
            {
                AppendAllFilesFilter = true
            };

            outputPath = new XtFileParameter(Name, "xOutputStylePath", XtParameterType.Required, XtParameterDirection.Input)
            {
                AppendAllFilesFilter = true
            };

            styleParameter.AddFilter(global::SoldeVik.IxdaVan.Tools.Properties.Resources.ResourceText30, new[] { "xml", "xslt" });
            outputPath.AddFilter(global::SoldeVik.IxdaVan.Tools.Properties.Resources.ResourceText30, new[] { "xml", "xslt" });

            // Both file parameters depend on tStyles, which lets a change of style update them.
            styleParameter.AddDependency(metadataStyle, true);
            outputPath.AddDependency(metadataStyle, true);

            var parameters = new XtParameters
                                 {
                                     inFeatures,
                                     outputFolder,
                                     metadataStyle,
                                     styleParameter,
                                     outputPath
                                 };

            return parameters;
        }

        public override void Execute(IXtParameters parameters, TrackCancelHelper tracker = null, XtGpEnvManager gpEnvManager = null, ESRI.ArcGIS.Geodatabase.IGPMessages gpMessages = null)
        {
            // Stays true unless a non-cancel exception occurs, so a cancelled run is handled like
            // a completed one in the finally block.
            bool success = true;
            try
            {
                var inFeatures = (XtFeatureLayersParameter)parameters["inFeatures"];
                var outputFolder = (XtDirectoryParameter)parameters["xOutputDir"];

                var metaStyle = (XtCollectionParameter)parameters["tStyles"];
                var stylePath = (XtFileParameter)parameters["xStylesheet"];
                var outStylePath = (XtFileParameter)parameters["xOutputStylePath"];

                var fullStylePath = stylePath.FullName;
                var fullOutStylePath = outStylePath.FullName;

                //record stats
                global::IxdaVan.ParameterStatistics.WriteFeatureLayersMultipleInput(inFeatures, Name);
                global::IxdaVan.ParameterStatistics.WriteMultipleDataSourceCount(
                    inFeatures, Name, Statistics.StatisticsPropertyType.InputDataCount, false);

                // The statistic stores the style name with " HTML" removed; for example "FGDC
                // HTML" is stored as "FGDC".
                var selectedStyleName = metaStyle.ValueAsText;
                global::IxdaVan.StatisticsRegistry.SetValue(
                    Name, Statistics.StatisticsPropertyType.MetadataStyle, selectedStyleName.Replace(@" HTML", string.Empty));

                // These flags record whether each path still equals the selected stylesheet's own
                // Translator or Path. A path the user changed, or an unknown style name, records
                // false.
                var selectedStyle = _styleSheets.FirstOrDefault(a => a.Name == selectedStyleName);
                global::IxdaVan.StatisticsRegistry.SetValue(Name, Statistics.StatisticsPropertyType.IsMetadataStyleFromEsriTranslator,
                    selectedStyle != null && selectedStyle.Translator == stylePath.FullName);
                global::IxdaVan.StatisticsRegistry.SetValue(Name, Statistics.StatisticsPropertyType.IsMetadataStyleFromEsriStyleFolder,
                    selectedStyle != null && selectedStyle.Path == outStylePath.FullName);

                //execute
                var exportMetadata = new global::IxdaVan.HtmlMetadataExporter(
                    outputFolder.DataSourcePath, inFeatures.Layers, fullStylePath, fullOutStylePath, XtSingleton<global::IxdaVan.GpToolRunner>.Instance.OverwriteOutput);
                // A null tracker passes null, so the export then runs without a cancel hook.
                exportMetadata.ExportMetadataToHtml(tracker == null ? null : tracker.TrackCancel);
            }
            catch (Exception ex)
            {
                // Cancellation still counts as success so that _currentStyle is cleared; the
                // exception is rethrown either way.
                success = (ex is UserCancelException || ex is OperationCanceledException);
                throw;
            }
            finally
            {
                if (success)
                {
                    // With _currentStyle empty, the next UpdateParameters keeps both file paths as
                    // long as both are set.
                    _currentStyle = string.Empty;
                }
            }
        }

        public override void UpdateParameters(IXtParameters parameters, XtGpEnvManager gpEnvManager = null)
        {
            base.UpdateParameters(parameters, gpEnvManager);

            var inFeatures = parameters["inFeatures"] as XtFeatureLayersParameter;

            /*
             * Remove duplicated data sources...
             */
            for (int i = inFeatures.DataSourcesCount - 1; i >= 0; i--)
            {
                // Runs from the last source down, so removing index i never shifts the earlier
                // sources that are still to be checked. The first occurrence of each path is the
                // one kept.
                var curDataSource = inFeatures[i];
                // The full path is preferred and the plain path is used when it is null. Earlier
                // sources are compared the same way, except that a source that is not an
                // XtDataSourceBase uses only its plain path.
                var curPath = ((XtDataSourceBase)curDataSource).DataSourceFullPath ?? curDataSource.DataSourcePath;

                if (!string.IsNullOrEmpty(curPath))
                {
                    // Example: with sources A, B and a, where a has A's path in different letter
                    // case, at i = 2 the match with A removes a. At i = 1 B matches nothing and
                    // stays.
                    var existing =
                        Enumerable.Range(0, i)
                            .Select(index => inFeatures[index])
                            .Any(ds => string.Equals(
                                (ds as XtDataSourceBase != null
                                    ? ((XtDataSourceBase)ds).DataSourceFullPath
                                    : null) ?? ds.DataSourcePath,
                                curPath, StringComparison.OrdinalIgnoreCase));

                    if (existing)
                    {
                        inFeatures.RemoveLayer(i);
                    }
                }
            }

            var stylePath = (XtFileParameter)parameters["xStylesheet"];
            var metaStyle = (XtCollectionParameter)parameters["tStyles"];
            var outStylePath = (XtFileParameter)parameters["xOutputStylePath"];

            if (_styleSheets == null)
            {
                _styleSheets = global::IxdaVan.MetadataStylesheetManager.GetAvailableStylesheets(null);
            }

            // The list is refilled only when it is empty, so an existing list and its selection
            // are left alone.
            if (metaStyle.GpParameter.Count == 0)
            {
                FillMetadataStyleList(metaStyle, _styleSheets);
            }

            // The default comes from the value saved in the user registry, or from the first
            // listed style when that value is empty.
            if (string.IsNullOrEmpty(metaStyle.ValueAsText))
            {
                var testName = global::IxdaVan.MetadataStylesheetManager.UserRegistryValue;
                metaStyle.ValueAsText = string.IsNullOrEmpty(testName) ? metaStyle.Values.FirstOrDefault() : testName;
            }

            var isEmpty = string.IsNullOrEmpty(_currentStyle);

            // Nothing is changed when the style has not changed since the last update, or when
            // nothing has been applied yet and both paths are already filled. In both cases paths
            // the user set by hand are kept.
            if (_currentStyle.Equals(metaStyle.ValueAsText, StringComparison.Ordinal) ||
                          (isEmpty &&
                          string.IsNullOrEmpty(stylePath.FullName) == false &&
                          string.IsNullOrEmpty(outStylePath.FullName) == false))
            {
                _currentStyle = metaStyle.ValueAsText;
                return;
            }

            var metaData = new { StyleName = metaStyle.ValueAsText };
            var selectedStyle = _styleSheets.FirstOrDefault(a => a.Name == metaData.StyleName);
            // When the style name matches no stylesheet, the two paths are left as they are, but
            // the name is still recorded.
            if (selectedStyle != null)
            {
                stylePath.FullName = selectedStyle.Translator;
                outStylePath.FullName = selectedStyle.Path;
            }

            _currentStyle = metaStyle.ValueAsText;
        }

        public override void ValidateParameters(IXtParameters parameters, XtGpEnvManager gpEnvManager = null, ESRI.ArcGIS.Geodatabase.IGPMessages gpMessages = null)
        {
            base.ValidateParameters(parameters, gpEnvManager, gpMessages);

            if (gpMessages != null)
            {
                var outputFolder = parameters["xOutputDir"];

                // Only the output folder's message is examined; it is replaced when it is an error
                // with code 732.
                var msg = gpMessages.GetMessage(outputFolder.GpParameter.Index);

                if (msg.IsError() && msg.ErrorCode == 732)
                {
                    var errorMessage = ValidateOutputFolder(outputFolder.ValueAsText);

                    if (!string.IsNullOrEmpty(errorMessage))
                        gpMessages.ReplaceError(outputFolder.GpParameter.Index, 0, errorMessage);
                }
            }
        }

        protected override IXtValidationResult ValidateParameterInternal(IXtValidationResult result, IXtParameter param, IXtParameters parameters, XtGpEnvManager gpEnvManager = null, bool invokedFromGpTool = false)
        {
            switch (param.Name)
            {
                case "xOutputDir":
                    {
                        // An empty folder is not checked here, and a failed check is added as a
                        // warning.
                        if (!param.IsEmpty)
                        {
                            var message = ValidateOutputFolder(param.ValueAsText);
                            if (!string.IsNullOrEmpty(message))
                                result.AddError(message, XtErrorType.Warning);
                        }

                        break;
                    }
            }

            return result;
        }

        private static string ValidateOutputFolder(string path)
        {
            var outPath = path;
            // Returns the localized message when the directory does not exist or its path ends in
            // ".htm". An existing folder without that extension returns an empty string, which
            // callers treat as valid.
            if (Directory.Exists(outPath) == false || FileExtensions.Equals(Path.GetExtension(outPath), ".htm"))
            {
                return Properties.Resources.LocalizedString314;
            }

            return string.Empty;
        }

        private void FillMetadataStyleList(XtCollectionParameter metadataStylesParameter, IList<FileSystemsStylesheet> styleSheets)
        {
            try
            {
                var metadataStyles = metadataStylesParameter;
                // Old entries are cleared before the null or empty check, so a missing stylesheet
                // list leaves the parameter with no values.
                metadataStyles.Clear();

                var styles = styleSheets;

                if (styles == null || styleSheets.Count == 0)
                    return;

                var index = 0;

                // Adds the entries in list order, so the first stylesheet becomes the default that
                // UpdateParameters falls back to.
                while (index < styleSheets.Count)
                {
                    metadataStylesParameter.AddValue(_styleSheets[index].Name, _styleSheets[index].Name);
                    index++;
                }
            }
            catch
            {
            }
        }
    }
}
