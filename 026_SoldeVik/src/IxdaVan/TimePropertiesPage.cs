/*
 * Copies a layer's time settings to other layers and can undo the copy. WriteProperties reads the
 * settings from a source layer into the current-value fields and into an IPropertySet, and
 * ReadProperties loads those fields back from such a set. ApplyLayerState then writes the fields
 * onto a target layer, keeping that layer's previous values in per-layer dictionaries.
 * RestoreLayerState puts those previous values back. ResetState empties both the current values
 * and every saved dictionary, so restore works only for layers applied since the last reset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using log4net;

using SoldeVik.Utils;

using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.UI.WinFormsControls;

using BriteTra.Resources;

using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.CatalogUI;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Geoprocessor;
using ESRI.ArcGIS.Output;

using ESRI.ArcGIS.Geometry;
namespace IxdaVan
{
    /// <summary>
    /// Each setting is kept as a pair: one current value, shared by every target layer, and a
    /// dictionary of that layer's prior value, keyed by the layer object itself.
    /// </summary>
    internal class TimePropertiesPage : LayerPropertiesTool
    {
        /// <summary>
        /// Current value that ApplyLayerState copies onto each target layer, filled by
        /// WriteProperties or ReadProperties.
        /// </summary>
        private bool useTime;
        private readonly Dictionary<object, bool> savedUseTime = new Dictionary<object, bool>();

        private string startTimeField;
        private readonly Dictionary<object, string> savedStartTimeFields = new Dictionary<object, string>();

        /// <summary>
        /// Property-set keys are built by prefixing this value, sometimes with a "/" between, for
        /// example "TIME/USE_TIME" but "TIMETIME_INTERVAL", so ReadProperties must build each key
        /// exactly as WriteProperties does.
        /// </summary>
        public const string TimeKey = "TIME";
        protected const string UseTimeKey = "USE_TIME";
        protected const string StartTimeKey = "START_TIME";
        protected const string EndTimeKey = "END_TIME";
        protected const string FieldFormatKey = "FIELD_FORMAT";
        protected const string TimeIntervalKey = "TIME_INTERVAL";
        protected const string TimeIntervalUnitsKey = "TIME_INTERVAL_UNITS";
        protected const string TimeOffsetKey = "TIME_OFFSET";
        protected const string TimeOffsetUnitsKey = "TIME_OFFSET_UNITS";
        protected const string TimeDataCumulativeKey = "TIME_DATA_CUMULATIV";
        protected const string CustomTimeExtentKey = "CUSTOM_TIME_EXTENT";
        protected const string TimeReferenceKey = "TIME_REFERENCE";

        private string endTimeField;
        private readonly Dictionary<object, string> savedEndTimeFields = new Dictionary<object, string>();

        private string timeValueFormat;
        private readonly Dictionary<object, string> savedTimeValueFormats = new Dictionary<object, string>();

        private double timeInterval;
        private readonly Dictionary<object, double> savedTimeIntervals = new Dictionary<object, double>();

        private esriTimeUnits timeIntervalUnits;
        private readonly Dictionary<object, esriTimeUnits> savedTimeIntervalUnits = new Dictionary<object, esriTimeUnits>();

        private double timeOffset;
        private readonly Dictionary<object, double> savedTimeOffsets = new Dictionary<object, double>();

        private esriTimeUnits timeOffsetUnits;
        private readonly Dictionary<object, esriTimeUnits> savedTimeOffsetUnits = new Dictionary<object, esriTimeUnits>();

        private bool timeDataCumulative;
        private readonly Dictionary<object, bool> savedTimeDataCumulative = new Dictionary<object, bool>();

        private ITimeExtent customTimeExtent;
        private readonly Dictionary<object, ITimeExtent> savedCustomTimeExtents = new Dictionary<object, ITimeExtent>();

        private ITimeReference timeReference;
        private readonly Dictionary<object, ITimeReference> savedTimeReferences = new Dictionary<object, ITimeReference>();

        public TimePropertiesPage()
            : base(StringLookup.Decrypt("", 63408))
        {
        }

        public override string Caption
        {
            get { return BriteTra.Resources.Resource.CopyLayerProperties_Time; }
        }

        public override bool CanRead(object layer)
        {
            return IsTimeSupported(layer);
        }

        public override bool IsLayerSupported(object layer)
        {
            return IsTimeSupported(layer);
        }

        public override bool CanRestore(object layer)
        {
            // Restore is offered only while the base state says nothing is currently applied, and
            // only for layers that support time.
            return !IsApplied && IsTimeSupported(layer);
        }

        protected override bool ApplyLayerState(object layer)
        {
            // Non-time layers are rejected before anything is saved, so RestoreLayerState also
            // skips them.
            ITimeData timedata = layer as ITimeData;
            if (timedata == null || !timedata.SupportsTime) {
                return false;
            }

            savedUseTime[layer] = timedata.UseTime;
            timedata.UseTime = useTime;

            // The cast result is used without a null check, so any layer that passes the time
            // check must also implement ITimeDataDisplay.
            ITimeDataDisplay display = layer as ITimeDataDisplay;
            savedTimeIntervals[layer] = display.TimeInterval;
            display.TimeInterval = timeInterval;
            savedTimeIntervalUnits[layer] = display.TimeIntervalUnits;
            display.TimeIntervalUnits = timeIntervalUnits;
            savedTimeOffsets[layer] = display.TimeOffset;
            display.TimeOffset = timeOffset;
            savedTimeOffsetUnits[layer] = display.TimeOffsetUnits;
            display.TimeOffsetUnits = timeOffsetUnits;

            // The cumulative flag is saved and set only for layers without ILayerEffects, or for
            // feature or basemap layers, so restore falls back to false for all other layers.
            if ((null == layer as ILayerEffects) || (null != layer as IFeatureLayer) || (null != layer as IBasemapLayer)) {
                savedTimeDataCumulative[layer] = display.TimeDataCumulative;
                display.TimeDataCumulative = timeDataCumulative;
            }

            // Layers with no time table definition get only the display settings above and count
            // as applied.
            ITimeTableDefinition def = layer as ITimeTableDefinition;
            if (def == null) {
                return true;
            }

            // The time reference is saved before the fields are checked, so RestoreLayerState can
            // index it directly for any layer with a table definition.
            savedTimeReferences[layer] = def.TimeReference;
            def.TimeReference = timeReference;

            // Without ordered fields the field settings are neither saved nor changed, and restore
            // then sets them to empty or null.
            IOrderedLayerFields orderedFields = layer as IOrderedLayerFields;
            if (orderedFields == null) {
                return true;
            }

            IFieldInfoSet fieldInfos = orderedFields.FieldInfos;
            // Lists the target layer's field names so the source field names are applied only
            // where they exist; the Contains checks below are exact, case-sensitive string
            // matches.
            var fieldNames = Enumerable.Range(0, fieldInfos.Count).Select(i => fieldInfos.get_FieldName(i)).ToList();

            if (fieldNames.Contains(startTimeField)) {
                savedStartTimeFields[layer] = def.StartTimeFieldName;
                def.StartTimeFieldName = startTimeField;

                // The end field is copied only if the target has it; otherwise it is cleared. For
                // example, a source end field "END" missing from the target gives "".
                if (fieldNames.Contains(endTimeField)) {
                    savedEndTimeFields[layer] = def.EndTimeFieldName;
                    def.EndTimeFieldName = endTimeField;
                }
                else {
                    savedEndTimeFields[layer] = def.EndTimeFieldName;
                    def.EndTimeFieldName = string.Empty;
                }

                savedTimeValueFormats[layer] = def.TimeValueFormat;
                def.TimeValueFormat = timeValueFormat;

                savedCustomTimeExtents[layer] = def.CustomTimeExtent;
                def.CustomTimeExtent = customTimeExtent;
            }
            else {
                savedStartTimeFields[layer] = def.StartTimeFieldName;
                savedEndTimeFields[layer] = def.EndTimeFieldName;
                savedTimeValueFormats[layer] = def.TimeValueFormat;
                savedCustomTimeExtents[layer] = def.CustomTimeExtent;

                def.StartTimeFieldName = string.Empty;
                def.EndTimeFieldName = string.Empty;
                def.TimeValueFormat = string.Empty;
                def.CustomTimeExtent = new TimeExtentClass();
            }

            return true;
        }

        protected override void RestoreLayerState(object layer)
        {
            ITimeData timedata = layer as ITimeData;
            if (timedata == null || !timedata.SupportsTime) {
                return;
            }

            // Indexed directly, so ApplyLayerState must have run on this same layer since the last
            // reset, or a KeyNotFoundException is thrown.
            timedata.UseTime = savedUseTime[layer];

            var displaytime = layer as ITimeDataDisplay;
            displaytime.TimeInterval = savedTimeIntervals[layer];
            displaytime.TimeIntervalUnits = savedTimeIntervalUnits[layer];
            displaytime.TimeOffset = savedTimeOffsets[layer];
            displaytime.TimeOffsetUnits = savedTimeOffsetUnits[layer];
            // False is the fallback for layers whose cumulative flag was never saved because of
            // the layer-type condition in ApplyLayerState.
            displaytime.TimeDataCumulative = savedTimeDataCumulative.ContainsKey(layer) ? savedTimeDataCumulative[layer] : false;

            var timetable = layer as ITimeTableDefinition;
            if (timetable == null) {
                return;
            }

            // The fallbacks cover layers where ApplyLayerState returned before saving field
            // settings because they lack ordered fields.
            timetable.StartTimeFieldName = (savedStartTimeFields.ContainsKey(layer) ? savedStartTimeFields[layer] : string.Empty);
            timetable.EndTimeFieldName = (savedEndTimeFields.ContainsKey(layer) ? savedEndTimeFields[layer] : string.Empty);
            timetable.TimeValueFormat = (savedTimeValueFormats.ContainsKey(layer) ? savedTimeValueFormats[layer] : string.Empty);
            timetable.CustomTimeExtent = (savedCustomTimeExtents.ContainsKey(layer) ? savedCustomTimeExtents[layer] : null);
            timetable.TimeReference = savedTimeReferences[layer];
        }

        protected override bool WriteProperties(object layer, IPropertySet propertySet)
        {
            ITimeData timeData = layer as ITimeData;
            if (timeData != null && timeData.SupportsTime) {
                // Only a time-supporting layer with time turned on refreshes the current values;
                // every other layer falls through to the block that writes useTime as false.
                if (timeData.UseTime) {
                    useTime = true;

                    propertySet.SetProperty(TimeKey + "/" + UseTimeKey, useTime);

                    ITimeDataDisplay display = layer as ITimeDataDisplay;

                    timeInterval = display.TimeInterval;
                    propertySet.SetProperty(TimeKey + TimeIntervalKey, timeInterval);

                    timeIntervalUnits = display.TimeIntervalUnits;
                    propertySet.SetProperty(TimeKey + TimeIntervalUnitsKey, timeIntervalUnits);

                    timeOffset = display.TimeOffset;
                    propertySet.SetProperty(TimeKey + TimeOffsetKey, timeOffset);

                    timeOffsetUnits = display.TimeOffsetUnits;
                    propertySet.SetProperty(TimeKey + TimeOffsetUnitsKey, timeOffsetUnits);

                    // For layers outside this type condition, the cumulative flag is not read, and
                    // whatever value the field already holds is written.
                    if (null == layer as ILayerEffects || null != layer as IFeatureLayer || null != layer as IBasemapLayer) {
                        timeDataCumulative = display.TimeDataCumulative;
                    }

                    propertySet.SetProperty(TimeKey + TimeDataCumulativeKey, timeDataCumulative);

                    // Without a table definition, the field names, format, extent and reference
                    // keep the values from an earlier call, or the values set by ResetState.
                    var def = layer as ITimeTableDefinition;
                    if (def != null) {
                        startTimeField = def.StartTimeFieldName;
                        endTimeField = def.EndTimeFieldName;
                        timeValueFormat = def.TimeValueFormat;
                        customTimeExtent = def.CustomTimeExtent;
                        timeReference = def.TimeReference;
                    }

                    propertySet.SetProperty(TimeKey + StartTimeKey, startTimeField);
                    propertySet.SetProperty(TimeKey + EndTimeKey, endTimeField);
                    propertySet.SetProperty(TimeKey + "/" + FieldFormatKey, timeValueFormat);
                    propertySet.SetProperty(TimeKey + "/" + CustomTimeExtentKey, customTimeExtent);
                    propertySet.SetProperty(TimeKey + "/" + TimeReferenceKey, timeReference);

                    return true;
                }
            }

            // Writes the full set of keys even when time is off, using whatever the fields hold,
            // so ReadProperties can later find every key it expects.
            useTime = false;
            propertySet.SetProperty(TimeKey + "/" + UseTimeKey, useTime);
            propertySet.SetProperty(TimeKey + TimeDataCumulativeKey, timeDataCumulative);
            propertySet.SetProperty(TimeKey + TimeOffsetUnitsKey, timeOffsetUnits);
            propertySet.SetProperty(TimeKey + "/" + FieldFormatKey, timeValueFormat);
            propertySet.SetProperty(TimeKey + TimeIntervalUnitsKey, timeIntervalUnits);
            propertySet.SetProperty(TimeKey + TimeIntervalKey, timeInterval);
            propertySet.SetProperty(TimeKey + EndTimeKey, endTimeField);
            propertySet.SetProperty(TimeKey + TimeOffsetKey, timeOffset);
            propertySet.SetProperty(TimeKey + StartTimeKey, startTimeField);
            propertySet.SetProperty(TimeKey + "/" + CustomTimeExtentKey, customTimeExtent);
            propertySet.SetProperty(TimeKey + "/" + TimeReferenceKey, timeReference);

            return true;
        }

        /// <summary>
        /// Every key must be present and castable. A null in a bool or double slot also throws on
        /// unboxing.
        /// </summary>
        protected override bool ReadProperties(IPropertySet propertySet)
        {
            // Fields are assigned one by one, so those read before a failing key keep their new
            // values while the method returns false.
            try {
                useTime = (bool)propertySet.GetProperty(TimeKey + "/" + UseTimeKey);
                timeIntervalUnits = (esriTimeUnits)propertySet.GetProperty(TimeKey + TimeIntervalUnitsKey);
                timeInterval = (double)propertySet.GetProperty(TimeKey + TimeIntervalKey);
                timeOffset = (double)propertySet.GetProperty(TimeKey + TimeOffsetKey);
                timeOffsetUnits = (esriTimeUnits)propertySet.GetProperty(TimeKey + TimeOffsetUnitsKey);
                timeDataCumulative = (bool)propertySet.GetProperty(TimeKey + TimeDataCumulativeKey);
                startTimeField = (string)propertySet.GetProperty(TimeKey + StartTimeKey);
                endTimeField = (string)propertySet.GetProperty(TimeKey + EndTimeKey);
                timeValueFormat = (string)propertySet.GetProperty(TimeKey + "/" + FieldFormatKey);
                customTimeExtent = (ITimeExtent)propertySet.GetProperty(TimeKey + "/" + CustomTimeExtentKey);
                timeReference = (ITimeReference)propertySet.GetProperty(TimeKey + "/" + TimeReferenceKey);

                return true;
            }
            catch (Exception ex) {
                Logger.Error(ex, "Copy time properties from property set failed");
                return false;
            }
        }

        /// <summary>
        /// Returns each current value to DefaultValue and empties all eleven saved dictionaries, so
        /// earlier applies can no longer be restored.
        /// </summary>
        protected override void ResetState()
        {
            useTime = DefaultValue<bool>();
            savedUseTime.Clear();
            timeInterval = DefaultValue<double>();
            savedTimeIntervals.Clear();
            timeIntervalUnits = DefaultValue<esriTimeUnits>();
            savedTimeIntervalUnits.Clear();
            timeOffsetUnits = DefaultValue<esriTimeUnits>();
            savedTimeOffsetUnits.Clear();
            timeOffset = DefaultValue<double>();
            savedTimeOffsets.Clear();
            timeDataCumulative = DefaultValue<bool>();
            savedTimeDataCumulative.Clear();

            startTimeField = DefaultValue<string>();
            savedStartTimeFields.Clear();
            endTimeField = DefaultValue<string>();
            savedEndTimeFields.Clear();
            timeValueFormat = DefaultValue<string>();
            savedTimeValueFormats.Clear();
            customTimeExtent = DefaultValue<ITimeExtent>();
            savedCustomTimeExtents.Clear();


            timeReference = DefaultValue<ITimeReference>();
            savedTimeReferences.Clear();

            // The base reset runs last, after this page's own state is cleared.
            base.ResetState();
        }

        /// <summary>
        /// True only for objects that implement ITimeData and report SupportsTime. CanRead,
        /// IsLayerSupported and CanRestore all depend on this check.
        /// </summary>
        protected static bool IsTimeSupported(object layer)
        {
            ITimeData timeData = layer as ITimeData;
            return timeData != null && timeData.SupportsTime;
        }
    }
}
