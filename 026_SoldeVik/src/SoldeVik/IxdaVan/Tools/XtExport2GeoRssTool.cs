/*
 * Exports the features of a point, multipoint, line or polygon layer to a GeoRSS file in RSS 2.0
 * or GeoAtom 1.0 format. ConstructParameters defines nine named parameters, UpdateParameters fills
 * in a default output path and extension, and ValidateParameterInternal checks the layer and
 * output file one parameter at a time. Execute reads every value by name, records which optional
 * inputs were supplied in the statistics registry, then packs everything into ExportSettings for
 * GeoRssFeedExporter. The only state kept between calls is the cached background-execution flag.
 */
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.Common.Converters;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.GeoRss;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Core.Validation;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools.Properties;

namespace SoldeVik.IxdaVan.Tools
{
    internal sealed class XtExport2GeoRssTool : XtBaseTool
    {
        /// <summary>
        /// Holds the most recent background decision and starts as true, so a first call that
        /// throws still reports true.
        /// </summary>
        private bool? _canBeExecutedInBackground = true;

        public XtExport2GeoRssTool() : base("XtExport2GeoRssToolName", Resources.LocalizedText253) { }

        /// <summary>
        /// Returns false while an edit session is in progress. Otherwise it returns true unless the
        /// layer's workspace is a personal geodatabase. If the parameter lookup, a cast or the
        /// workspace access throws, the exception is swallowed and the previously stored answer is
        /// returned, so a failure after an earlier false result still yields false.
        /// </summary>
        public override bool CanBeExecutedInBackground(IXtParameters parameters)
        {
            try
            {
                if (global::IxdaVan.NullableFlagChecks.IsEditInProgress())
                {
                    _canBeExecutedInBackground = false;
                    return _canBeExecutedInBackground.Value;
                }

                // If the feature class does not implement IDataset, fClass is null and the next
                // line throws; the catch below absorbs this.
                var fClass = ((XtFeatureLayerParameter)parameters["FeatureLayer"]).FeatureLayer.FeatureClass as IDataset;
                _canBeExecutedInBackground = !fClass.Workspace.IsPersonalGdbWorkspace();
            }
            catch
            {
                // ignored
            }

            // The field is only ever assigned true or false here, so GetValueOrDefault returns the
            // stored value rather than the default.
            return _canBeExecutedInBackground.GetValueOrDefault();
        }

        public override IXtParameters ConstructParameters()
        {
            var fcLyrParam = new XtFeatureLayerParameter(Name, "FeatureLayer", XtParameterType.Required, XtParameterDirection.Input)
                                 {SupportedGeometryTypes = XtGeometryType.Polygon | XtGeometryType.Polyline | XtGeometryType.Multipoint | XtGeometryType.Point};

            // The desired extension is the same looked-up string as the first entry of the file
            // dialog filter, so the default and the filter agree.
            var outFileParam = new XtFileParameter(Name, "OutputGeoRssFile", XtParameterType.Required, XtParameterDirection.Output) {DesiredExtension = global::IxdaVan.StringLookup.Decrypt("", 62672)};
            outFileParam.AddFilter(Resources.ResourceString32, new[] {global::IxdaVan.StringLookup.Decrypt("", 62672), global::IxdaVan.StringLookup.Decrypt("", 62275)});

            var feedTitleStringParam      = new XtStringValueParameter(Name, "FeedTitle", XtParameterType.Required, XtParameterDirection.Input, null);
            var feedLinkStringParam       = new XtStringValueParameter(Name, "FeedLink", XtParameterType.Optional, XtParameterDirection.Input, null);
            var feedAuthorStringParam     = new XtStringValueParameter(Name, "FeedAuthor", XtParameterType.Optional, XtParameterDirection.Input, null);
            var entryTitleFieldParam      = new XtFieldParameter(Name, "EntryTitleField", XtParameterType.Required, XtParameterDirection.Input);
            var entryLinkFieldParam       = new XtFieldParameter(Name, "EntryLinkField", XtParameterType.Optional, XtParameterDirection.Input);
            var entrySummaryFieldParam    = new XtFieldParameter(Name, "EntrySummaryField", XtParameterType.Optional, XtParameterDirection.Input);
            // The predicate limits the selectable formats to Rss20 and GeoAtom10, even though the
            // enum may hold other members.
            var formatParam = new XtEnumValueParameter<GeoRssFeedFormat>(Name, "SpecificationFormat", XtParameterType.Required,
                                                                         XtParameterDirection.Input, (f => f == GeoRssFeedFormat.Rss20 ||
                                                                                                           f == GeoRssFeedFormat.GeoAtom10));

            // Each field parameter depends on the layer parameter so its choices come from that
            // layer's fields, and the filters below restrict them to string fields.
            entryTitleFieldParam.AddDependency(fcLyrParam);
            entryLinkFieldParam.AddDependency(fcLyrParam);
            entrySummaryFieldParam.AddDependency(fcLyrParam);

            entryTitleFieldParam.AddFilter(XtFieldType.String);
            entryLinkFieldParam.AddFilter(XtFieldType.String);
            entrySummaryFieldParam.AddFilter(XtFieldType.String);

            // All methods in this class fetch parameters by name, so this insertion order does not
            // affect any lookup here.
            var outputs = new XtParameters();

            outputs.Add(fcLyrParam);
            outputs.Add(outFileParam);
            outputs.Add(formatParam);
            outputs.Add(feedTitleStringParam);
            outputs.Add(entryTitleFieldParam);
            outputs.Add(feedLinkStringParam);
            outputs.Add(feedAuthorStringParam);
            outputs.Add(entryLinkFieldParam);
            outputs.Add(entrySummaryFieldParam);

            return outputs;
        }

        public override void UpdateParameters(IXtParameters parameters, XtGpEnvManager gpEnvManager = null)
        {
            // The base update runs first, and the output defaults are derived from the layer
            // afterwards.
            base.UpdateParameters(parameters, gpEnvManager);

            var fiParam    = (XtFileParameter) parameters["OutputGeoRssFile"];
            var fcLyrParam = (XtFeatureLayerParameter) parameters["FeatureLayer"];

            // With no environment manager a null AoRef is passed, so the default output is
            // generated without environment settings.
            XtGpUtilities.GenerateDefaultOutputValue(gpEnvManager == null ? null : gpEnvManager.AoRef, Name, fiParam, fcLyrParam);
            XtGpUtilities.UpdateOutputFileExtension(parameters["OutputGeoRssFile"], XtDatasetType.File);
        }

        protected override IXtValidationResult ValidateParameterInternal(IXtValidationResult result, IXtParameter param, IXtParameters parameters,
                                                                         XtGpEnvManager gpEnvManager = null, bool invokedFromGpTool = false)
        {
            // Only the layer and output file get checks; any other parameter falls through and the
            // result is returned unchanged.
            switch (param.Name)
            {
                case "FeatureLayer":
                    // An empty layer only produces a warning, not an error, so the export can
                    // still run.
                    XtParameterValidator.WarnIfNoRecords(result, param as IXtDataSourceParameter);
                    break;
                case "OutputGeoRssFile":
                    var fileParam = param as IXtFileParameter;
                    XtParameterValidator.ErrorIfDatasetNameIsTooLong(result, fileParam);
                    // When called from the geoprocessing tool, only the name-length check applies
                    // and the existing-file notice is skipped.
                    if (invokedFromGpTool)
                    {
                        return result;
                    }
                    // Whether an existing file is reported depends on the shared runner's
                    // OverwriteOutput setting.
                    XtParameterValidator.NotifyIfDatasetExists(result, fileParam, SoldeVik.IxdaVan.Core.Utilities.XtSingleton<global::IxdaVan.GpToolRunner>.Instance.OverwriteOutput);
                    break;
            }

            return result;
        }

        public override void Execute(IXtParameters parameters, TrackCancelHelper tracker = null, XtGpEnvManager gpEnvManager = null, IGPMessages gpMessages = null)
        {
            var fcLyrParam = (XtFeatureLayerParameter) parameters["FeatureLayer"];
            var formatParam = (XtEnumValueParameter<GeoRssFeedFormat>) parameters["SpecificationFormat"];
            var outFileParam = (XtFileParameter) parameters["OutputGeoRssFile"];
            var feedTitle = ((XtStringValueParameter) parameters["FeedTitle"]).Value;
            var feedAuthor = ((XtStringValueParameter) parameters["FeedAuthor"]).Value;
            var feedLink = ((XtStringValueParameter) parameters["FeedLink"]).Value;
            var entryTitleFieldName = ((XtFieldParameter) parameters["EntryTitleField"]).SelectedFieldName;
            var entryLinkFieldName = ((XtFieldParameter) parameters["EntryLinkField"]).SelectedFieldName;
            var entrySummaryFieldName = ((XtFieldParameter) parameters["EntrySummaryField"]).SelectedFieldName;

            // These statistics calls only record usage; a null or empty string both count as not
            // used.
            global::IxdaVan.ParameterStatistics.WriteFeatureLayerInput(fcLyrParam, Name);
            global::IxdaVan.ParameterStatistics.WriteFeatureLayerInputCount(fcLyrParam, Name, true);
            global::IxdaVan.ParameterStatistics.WriteEnumValue(formatParam, Name, StatisticsPropertyType.GeoRssFeedFormat);
            global::IxdaVan.StatisticsRegistry.SetValue(Name, StatisticsPropertyType.UseEntryTitleField, !string.IsNullOrEmpty(entryTitleFieldName));
            global::IxdaVan.StatisticsRegistry.SetValue(Name, StatisticsPropertyType.UseEntryLinkField, !string.IsNullOrEmpty(entryLinkFieldName));
            global::IxdaVan.StatisticsRegistry.SetValue(Name, StatisticsPropertyType.UseEntrySummaryField, !string.IsNullOrEmpty(entrySummaryFieldName));
            global::IxdaVan.StatisticsRegistry.SetValue(Name, StatisticsPropertyType.UseFeedTitle, !string.IsNullOrEmpty(feedTitle));
            global::IxdaVan.StatisticsRegistry.SetValue(Name, StatisticsPropertyType.UseFeedLink, !string.IsNullOrEmpty(feedLink));
            global::IxdaVan.StatisticsRegistry.SetValue(Name, StatisticsPropertyType.UseFeedAuthor, !string.IsNullOrEmpty(feedAuthor));

            // UseSelection is true, so the exporter is told to honour the layer's current
            // selection. Links and Authors are always one-element arrays, and that element is null
            // or empty when the optional value was left blank.
            var exportArguments = new global::IxdaVan.GeoRssFeedExporter.ExportSettings
            {
                Layer = fcLyrParam.FeatureLayer,
                Format = formatParam.Value,
                OutputPath = outFileParam.FullName,
                UseSelection = true,
                Feed = new GeoRssFeed.FeedInfo
                {
                    Title = feedTitle,
                    Links = new[] {feedLink},
                    Authors = new[] {feedAuthor}
                },
                Entry = new GeoRssEntry.EntryInfo
                {
                    TitleFieldName = entryTitleFieldName,
                    LinkFieldName = entryLinkFieldName,
                    SummaryFieldName = entrySummaryFieldName
                }
            };

            var exporter = new global::IxdaVan.GeoRssFeedExporter();
            // A null tracker passes a null cancel object, so the export then runs without a
            // cancellation hook.
            exporter.ExportFeed(exportArguments, tracker?.TrackCancel);
        }
    }
}
