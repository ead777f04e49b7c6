/*
 * Moves extraction settings between the global configuration singleton, a ConfigParams object and
 * an ExtractMapModel. GetConfig snapshots Configs.Instance.ExtractMap into a new ConfigParams, and
 * UpdateModelOptions copies every ConfigParams setting onto a model. UpdateOptions rereads the
 * configuration and pushes only the settings that differ from the passed ConfigParams into both
 * the model and that ConfigParams. UpdateModelSettings refreshes just the summary-page flag.
 * Because UpdateOptions compares against the ConfigParams and not the model, a model setting is
 * rewritten only when that ConfigParams differs from the current configuration.
 */
using SoldeVik.Utils.Configurator.Configs;
using BriteTra.ExtractMap;

namespace IxdaVan
{
    static class ExtractMapConfigHelper
    {
        public static ConfigParams GetConfig()
        {
            // Each call reads the singleton at that moment and returns a new object, so later
            // configuration changes do not alter it. The names differ between the two sides: for
            // example, AddToMap feeds AddDataToCurrentMap and OutputStorageType feeds
            // OutputFormat.
            var params1 = new ConfigParams
            {
                AddDataToCurrentMap = Configs.Instance.ExtractMap.AddToMap,
                OutputFormat = Configs.Instance.ExtractMap.OutputStorageType,
                CreateSpatialIndex = Configs.Instance.ExtractMap.CreateSpatialIndexType,
                ExtractionArea = Configs.Instance.ExtractMap.ExtractionAreaType,
                ExtractionSource = Configs.Instance.ExtractMap.ExtractionSourceType,
                IsClipFeatures = Configs.Instance.ExtractMap.ClipFeatures,
                IsDropEmptyLayers = Configs.Instance.ExtractMap.DropEmptyLayers,
                IsProjectOutputData = Configs.Instance.ExtractMap.ProjectOutputData,
                OutputSpatialReference = Configs.Instance.ExtractMap.OutputProjection,
                SilentExtraction = Configs.Instance.ExtractMap.SilentExtraction,
                ShowSummaryPage = Configs.Instance.ExtractMap.ShowSummaryPage,
                WriteDomainDescription = Configs.Instance.ExtractMap.WriteDomainDescription,
            };
            return params1;
        }

        public static void UpdateModelOptions(this ExtractMapModel model, ConfigParams options)
        {
            // Copies all twelve settings unconditionally, so the model matches options even where
            // it already held the same values.
            model.AddDataToCurrentMap = options.AddDataToCurrentMap;
            model.OutputFormat = options.OutputFormat;
            model.CreateSpatialIndex = options.CreateSpatialIndex;
            model.ExtractionArea = options.ExtractionArea;
            model.ExtractionSource = options.ExtractionSource;
            model.IsClipFeatures = options.IsClipFeatures;
            model.IsDropEmptyLayers = options.IsDropEmptyLayers;
            model.IsProjectOutputData = options.IsProjectOutputData;
            model.OutputSpatialReference = options.OutputSpatialReference;
            model.SilentExtraction = options.SilentExtraction;
            model.ShowSummaryPage = options.ShowSummaryPage;
            model.WriteDomainDescription = options.WriteDomainDescription;
        }

        public static void UpdateOptions(this ExtractMapModel model, ConfigParams options)
        {
            // A fresh snapshot of the configuration supplies the new values; options serves only
            // to detect which settings changed.
            var modelOptions = GetConfig();

            // Example: if options says false and the configuration now says true, both the model
            // and options become true; if both say true, the model is not touched even if it holds
            // false.
            if (options.AddDataToCurrentMap != modelOptions.AddDataToCurrentMap)
            {
                model.AddDataToCurrentMap = modelOptions.AddDataToCurrentMap;
                options.AddDataToCurrentMap = modelOptions.AddDataToCurrentMap;
            }
            if (options.OutputFormat != modelOptions.OutputFormat)
            {
                model.OutputFormat = modelOptions.OutputFormat;
                options.OutputFormat = modelOptions.OutputFormat;
            }
            if (options.CreateSpatialIndex != modelOptions.CreateSpatialIndex)
            {
                model.CreateSpatialIndex = modelOptions.CreateSpatialIndex;
                options.CreateSpatialIndex = modelOptions.CreateSpatialIndex;
            }
            if (options.ExtractionArea != modelOptions.ExtractionArea)
            {
                model.ExtractionArea = modelOptions.ExtractionArea;
                options.ExtractionArea = modelOptions.ExtractionArea;
            }
            if (options.ExtractionSource != modelOptions.ExtractionSource)
            {
                model.ExtractionSource = modelOptions.ExtractionSource;
                options.ExtractionSource = modelOptions.ExtractionSource;
            }
            if (options.IsClipFeatures != modelOptions.IsClipFeatures)
            {
                model.IsClipFeatures = modelOptions.IsClipFeatures;
                options.IsClipFeatures = modelOptions.IsClipFeatures;
            }
            if (options.IsDropEmptyLayers != modelOptions.IsDropEmptyLayers)
            {
                model.IsDropEmptyLayers = modelOptions.IsDropEmptyLayers;
                options.IsDropEmptyLayers = modelOptions.IsDropEmptyLayers;
            }
            if (options.IsProjectOutputData != modelOptions.IsProjectOutputData)
            {
                model.IsProjectOutputData = modelOptions.IsProjectOutputData;
                options.IsProjectOutputData = modelOptions.IsProjectOutputData;
            }
            // Interface operands compare by reference, so a different ISpatialReference object for
            // the same projection still counts as a change and is copied.
            if (options.OutputSpatialReference != modelOptions.OutputSpatialReference)
            {
                model.OutputSpatialReference = modelOptions.OutputSpatialReference;
                options.OutputSpatialReference = modelOptions.OutputSpatialReference;
            }
            if (options.SilentExtraction != modelOptions.SilentExtraction)
            {
                model.SilentExtraction = modelOptions.SilentExtraction;
                options.SilentExtraction = modelOptions.SilentExtraction;
            }
            if (options.ShowSummaryPage != modelOptions.ShowSummaryPage)
            {
                model.ShowSummaryPage = modelOptions.ShowSummaryPage;
                options.ShowSummaryPage = modelOptions.ShowSummaryPage;
            }
            // The last setting uses an early return in place of an if block, with the same effect
            // as the checks above.
            if (options.WriteDomainDescription == modelOptions.WriteDomainDescription) return;

            model.WriteDomainDescription = modelOptions.WriteDomainDescription;
            options.WriteDomainDescription = modelOptions.WriteDomainDescription;
        }

        public static void UpdateModelSettings(this BriteTra.ExtractMap.ExtractMapModel model)
        {
            // Only the summary-page flag is refreshed, read through the fully qualified singleton;
            // every other model setting is left as it is.
            model.ShowSummaryPage = SoldeVik.Utils.Configurator.Configs.Configs.Instance.ExtractMap.ShowSummaryPage;
        }
    }
}
