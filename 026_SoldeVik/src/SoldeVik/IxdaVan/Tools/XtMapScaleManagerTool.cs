/*
 * Holds the settings and static helpers behind a tool that inspects and edits the visible scale
 * ranges of map layers and their label classes. Scales are handled as denominators: a range runs
 * from a maximum, the smaller number, to a minimum, the larger one. GetMinimumScale and
 * GetMaximumScale take the map's full extent, the current scale and every layer and label class
 * bound, then widen the result by 5% to give outer limits. The Set helpers write new bounds back
 * to a layer or to a named label class. The change-notification helpers mark the document dirty
 * and redraw the view or contents after an edit.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geometry;

using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools.Customization;
using SoldeVik.IxdaVan.Tools.MapScaleManager;
using SoldeVik.IxdaVan.Tools.Properties;

namespace SoldeVik.IxdaVan.Tools
{
    #region • Nested types

    /// <summary>
    /// Represens map scale manager tool.
    /// </summary>
    [XtCustomizableTool(XtCustomizableToolAttribute.Group.Components, IsHidden = true)]
    // ReSharper disable once ClassNamingConvention
    // ReSharper disable once InconsistentNaming
    public sealed class XtMapScaleManagerTool : XtBaseSimpleTool
    {
        public XtMapScaleManagerTool() : base(global::IxdaVan.StringLookup.Decrypt(eprStrings.eprStrAB, 59893)) { }

        /// <summary>
        /// Groups the snapping settings in their own nested object, so they are customized as one
        /// unit.
        /// </summary>
        [XtCustomizableProperty(null)]
        public SnappingProperties Snapping { get; set; }
        [XtCustomizableProperty(ScaleRangeBoundDefaultKind.ClosedMaximumClosedMinimum)]
        public ScaleRangeBoundDefaultKind ScaleRangeBoundDefaultKind { get; set; }
        [XtCustomizableProperty(ScaleType.Logarithmic)]
        public ScaleType ScaleType { get; set; }
        [XtCustomizableProperty(ScaleDirectionType.MinimumToMaximum)]
        public ScaleDirectionType ScaleDirection { get; set; }
        [XtCustomizableProperty(true)]
        public bool ShowCurrentScale { get; set; }
        [XtCustomizableProperty(true)]
        public bool MoveChildRangesWithParent { get; set; }
        [XtCustomizableProperty(true)]
        public bool HighlightCurrentGroup { get; set; }
        [XtCustomizableProperty(true)]
        public bool ShowGroupBorder { get; set; }
        [XtCustomizableProperty(true)]
        public bool ShowMapScales { get; set; }
        [XtCustomizableProperty(true)]
        public bool ShowMapScalesLabels { get; set; }

        #region • Subsidiary classes

        // ReSharper disable once ClassNamingConvention
        // ReSharper disable once InconsistentNaming
        public sealed class SnappingProperties
        {
            [XtCustomizableProperty(true)]
            public bool SnapToCurrentScale { get; set; }
            [XtCustomizableProperty(true)]
            public bool SnapToMapScales { get; set; }
            [XtCustomizableProperty(true)]
            public bool SnapToLayerOrLabelClassScales { get; set; }
            [XtCustomizableProperty(5d)]
            public double SnappingTolerance { get; set; }
        }

        /// <summary>
        /// Immutable snapshot of one label class's name and scale bounds, read from the layer's
        /// annotation properties. The constructor takes the maximum before the minimum, which is
        /// the reverse of the field order, so arguments must be passed by position with care.
        /// </summary>
        public sealed class LabelClass
        {
            public LabelClass(string className, double maximumScale, double minimumScale)
            {
                _className = className;
                _minimumScale = minimumScale;
                _maximumScale = maximumScale;
            }

            private readonly string _className;
            private readonly double _maximumScale;
            private readonly double _minimumScale;

            public string Name => _className;
            public double MaximumScale => _maximumScale;
            public double MinimumScale => _minimumScale;
        }

        #endregion

        #endregion

        #region • Static members

        #region • Utilities

        /// <summary>
        /// A scale counts as set only when it is a positive number, so NaN, zero and negative
        /// values all read as "no bound".
        /// </summary>
        public static bool IsScaleSpecified(double scale)
        {
            return !double.IsNaN(scale) && scale > 0;
        }
        /// <summary>
        /// Compares with an absolute tolerance of 0.00001, so 25000 and 25000.000001 are equal,
        /// while 25000 and 25000.0001 are not.
        /// </summary>
        public static bool IsScaleEqual(double scale, double reference)
        {
            return Math.Abs(scale - reference) < 0.00001;
        }
        public static bool IsScaleEqualOrGreater(double scale, double reference)
        {
            return IsScaleEqual(scale, reference) || scale > reference;
        }
        public static bool IsScaleEqualOrLess(double scale, double reference)
        {
            return IsScaleEqual(scale, reference) || scale < reference;
        }
        /// <summary>
        /// Because the maximum is the smaller denominator, the check is maximum &lt;= scale &lt;=
        /// minimum, with each end using the tolerance. For example, with maximum 1000 and minimum
        /// 50000, scale 20000 is in range and 500 is not.
        /// </summary>
        public static bool IsScaleInRange(double scale, double minimumScale, double maximumScale)
        {
            return IsScaleEqualOrGreater(scale, maximumScale) && IsScaleEqualOrLess(scale, minimumScale);
        }
        /// <summary>
        /// Reads the user-defined scales of the map's display transformation by index and copies
        /// them into an array, so later changes to that list do not affect the result.
        /// </summary>
        public static IEnumerable<double> GetMapScales(IXtMap map)
        {
            if (map == null)
            {
                throw new ArgumentNullException(nameof(map));
            }
            var displayTransformationScales = GetDisplayTransformationScales(map);
            return Enumerable.Range(0, displayTransformationScales.UserScaleCount).Select(i => displayTransformationScales.GetUserScale(i)).ToArray();
        }
        /// <summary>
        /// Zero, and any exception from the formatter, both give the same localized placeholder
        /// text instead of a formatted scale.
        /// </summary>
        public static string ScaleToString(double value)
        {
            try
            {
                return value == 0 ? Resources.LocalizedText507 : new ScaleFormatClass().ScaleToString(value);
            }
            catch (Exception exception)
            {
                return Resources.LocalizedText507;
            }
        }
        /// <summary>
        /// Any text that cannot be parsed gives 0, which IsScaleSpecified then treats as no scale.
        /// </summary>
        public static double StringToScale(string value)
        {
            try
            {
                return new ScaleFormatClass().StringToScale(value);
            }
            catch (Exception exception)
            {
                return 0;
            }
        }
        /// <summary>
        /// This is an iterator, so the null check and the reads of layer data run on the first
        /// enumeration, not at the call. A layer that is not a feature layer, or that has
        /// annotation display turned off, yields nothing.
        /// </summary>
        public static IEnumerable<LabelClass> GetLabelClasses(IXtTocItem tocItem)
        {
            if (tocItem == null)
            {
                throw new ArgumentNullException(nameof(tocItem));
            }
            var layer = (tocItem as IXtLayer)?.OriginalObject as IGeoFeatureLayer;
            if (layer == null || !layer.DisplayAnnotation)
            {
                yield break;
            }
            var annotationProperties = layer.AnnotationProperties;
            if (annotationProperties == null)
            {
                yield break;
            }
            for (var i = 0; i < annotationProperties.Count; i++)
            {
                // The two element collections are also returned by this call but are not used;
                // only the label class properties matter here.
                annotationProperties.QueryItem(i, out IAnnotateLayerProperties labelClass, out IElementCollection annotationElementCollection, out IElementCollection unplacedElementCollection);
                if (labelClass == null)
                {
                    continue;
                }
                yield return new LabelClass(labelClass.Class, labelClass.AnnotationMaximumScale, labelClass.AnnotationMinimumScale);
            }
        }
        /// <summary>
        /// Casts the map's underlying object to an active view; an object of any other type raises
        /// an InvalidCastException here.
        /// </summary>
        private static IDisplayTransformationScales GetDisplayTransformationScales(IXtMap map)
        {
            if (map == null)
            {
                throw new ArgumentNullException(nameof(map));
            }
            return (IDisplayTransformationScales)((IActiveView)map.OriginalObject).ScreenDisplay.DisplayTransformation;
        }

        #endregion

        #region • Map scale (extents)

        /// <summary>
        /// Returns the largest of three values: the full-extent scale, the largest specified layer
        /// or label minimum, and the current scale. It then adds 5%. For example, with an extent of
        /// 100000, a largest layer minimum of 250000 and a current scale of 50000, the result is
        /// 250000 + 12500 = 262500.
        /// </summary>
        public static double GetMinimumScale(IXtMap map, IEnumerable<double> minimumScales = null, double? currentScale = null)
        {
            double minimumScaleByLayers;
            if (map == null)
            {
                throw new ArgumentNullException(nameof(map));
            }
            var maximumScale = GetDisplayTransformationScales(map).CalculateScale((IEnvelope)((XtGeometry)map.FullExtent).Bridge.Geometry);
            // Passing null or an empty sequence makes the method collect minimum scales from every
            // layer and from every label class of those layers.
            if (minimumScales == null || !minimumScales.Any())
            {
                var layers = map.FlattenLayers().ToList();
                minimumScales = layers.Select(l => l.MinimumScale).Concat(layers.SelectMany(l => GetLabelClasses(l as IXtTocItem)).Select(l => l.MinimumScale));
            }
            // If no value is specified, DefaultIfEmpty supplies 0, so layer bounds then have no
            // effect on the result.
            minimumScaleByLayers = minimumScales.Where(IsScaleSpecified).DefaultIfEmpty().Max();
            if (currentScale == null)
            {
                currentScale = map.MapScale;
            }
            return CorrectMinimumScale(Max(maximumScale, minimumScaleByLayers, currentScale.Value));
        }
        public static double CorrectMinimumScale(double minimumScale)
        {
            return minimumScale + GetScaleBoundExtraValue(minimumScale);
        }
        /// <summary>
        /// Returns the smallest of three values: the constant 100, the smallest specified layer or
        /// label maximum, and the current scale, minus 5%. Because 100 always takes part, the
        /// result is never above 95.
        /// </summary>
        public static double GetMaximumScale(IXtMap map, IEnumerable<double> maximumScales = null, double? currentScale = null)
        {
            if (map == null)
            {
                throw new ArgumentNullException(nameof(map));
            }
            const double maximumScale = 100;
            double minimumScaleByLayers;
            if (maximumScales == null || !maximumScales.Any())
            {
                var layers = map.FlattenLayers().ToList();
                maximumScales = layers.Select(l => l.MaximumScale).Concat(layers.SelectMany(l => GetLabelClasses(l as IXtTocItem)).Select(l => l.MaximumScale));
            }
            // If no value is specified, the default is double.MaxValue, so layer bounds then never
            // win the Min.
            minimumScaleByLayers = maximumScales.Where(IsScaleSpecified).DefaultIfEmpty(double.MaxValue).Min();
            if (currentScale == null)
            {
                currentScale = map.MapScale;
            }
            return CorrectMaximumScale(Min(maximumScale, minimumScaleByLayers, currentScale.Value));
        }
        public static double CorrectMaximumScale(double maximumScale)
        {
            // Clamped at 1: a value of 1 would become 0.95, but the result is raised back to 1.
            return Math.Max(1, maximumScale - GetScaleBoundExtraValue(maximumScale));
        }
        private static double GetScaleBoundExtraValue(double scale)
        {
            // Five percent of the scale; for 20000 it adds or subtracts 1000.
            return scale * 5 / 100;
        }

        #endregion

        #region • Layer scales

        /// <summary>
        /// Items that are not layers are ignored without an error, so the call does nothing for
        /// them.
        /// </summary>
        public static void SetMinimumScale(IXtTocItem tocItem, double scale)
        {
            if (tocItem == null)
            {
                throw new ArgumentNullException(nameof(tocItem));
            }
            var layer = tocItem as IXtLayer;
            if (layer != null)
            {
                layer.MinimumScale = scale;
            }
        }
        /// <summary>
        /// Does nothing when the layer has no label class with this name or has annotation display
        /// turned off.
        /// </summary>
        public static void SetMinimumScale(IXtTocItem tocItem, string labelClassName, double scale)
        {
            if (tocItem == null)
            {
                throw new ArgumentNullException(nameof(tocItem));
            }
            if (string.IsNullOrWhiteSpace(labelClassName))
            {
                throw new ArgumentException(Resources.ArgumentException_value_has_to_Contain_meaningful_label_class_name_value, Resources.QST_label_class_name);
            }
            var labelClass = FindLabelClass(tocItem, labelClassName);
            if (labelClass != null)
            {
                labelClass.AnnotationMinimumScale = scale;
            }
        }
        public static void SetMaximumScale(IXtTocItem tocItem, double scale)
        {
            if (tocItem == null)
            {
                throw new ArgumentNullException(nameof(tocItem));
            }
            var layer = tocItem as IXtLayer;
            if (layer != null)
            {
                layer.MaximumScale = scale;
            }
        }
        public static void SetMaximumScale(IXtTocItem tocItem, string labelClassName, double scale)
        {
            if (tocItem == null)
            {
                throw new ArgumentNullException(nameof(tocItem));
            }
            if (string.IsNullOrWhiteSpace(labelClassName))
            {
                throw new ArgumentException(Resources.ArgumentException_value_has_to_Contain_meaningful_label_class_name_value, Resources.QST_label_class_name);
            }
            var labelClass = FindLabelClass(tocItem, labelClassName);
            if (labelClass != null)
            {
                labelClass.AnnotationMaximumScale = scale;
            }
        }
        /// <summary>
        /// Returns the first label class whose name equals the argument exactly, using a
        /// case-sensitive ordinal comparison. It returns null when the layer does not display
        /// annotation or when no class matches.
        /// </summary>
        private static IAnnotateLayerProperties FindLabelClass(IXtTocItem tocItem, string labelClassName)
        {
            if (tocItem == null)
            {
                throw new ArgumentNullException(nameof(tocItem));
            }
            if (string.IsNullOrWhiteSpace(labelClassName))
            {
                throw new ArgumentException(Resources.ArgumentException_value_has_to_Contain_meaningful_label_class_name_value, Resources.QST_label_class_name);
            }
            var layer = tocItem as IXtLayer;
            var geoFeatureLayer = layer?.OriginalObject as IGeoFeatureLayer;
            if (geoFeatureLayer == null || !geoFeatureLayer.DisplayAnnotation)
            {
                return null;
            }
            var annotationProperties = geoFeatureLayer.AnnotationProperties;
            if (annotationProperties == null)
            {
                return null;
            }
            IAnnotateLayerProperties annotationClass;
            IElementCollection annotationElementCollection, unplacedElementCollection;
            for (var i = 0; i < annotationProperties.Count; i++)
            {
                annotationProperties.QueryItem(i, out annotationClass, out annotationElementCollection, out unplacedElementCollection);
                if (annotationClass != null && annotationClass.Class == labelClassName)
                {
                    return annotationClass;
                }
            }
            return null;
        }

        #endregion

        #region • Change notifications

        /// <summary>
        /// Does nothing when there is no document or the document does not support dirty tracking.
        /// </summary>
        public static void SetDocumentDirty()
        {
            if (!(ArcGisUtils.ArcMapDocument is IDocumentDirty changeNotification))
            {
                return;
            }
            changeNotification.SetDirty();
        }
        public static void RefreshDocument()
        {
            var document = ArcGisUtils.ArcMapDocument;
            if (document == null)
            {
                return;
            }
            var view = document.ActiveView;
            if (view == null)
            {
                return;
            }
            view.Refresh();
        }
        /// <summary>
        /// A null item or one that is not a layer returns early; otherwise only the first contents
        /// view is refreshed for that layer.
        /// </summary>
        public static void RefreshTocItem(IXtTocItem tocItem)
        {
            var arcMapLayer = tocItem as IXtLayer;
            var layer = arcMapLayer?.OriginalObject as ILayer;
            if (layer == null)
            {
                return;
            }
            ArcGisUtils.ArcMapDocument.get_ContentsView(0).Refresh(layer);
        }

        #endregion

        #region • Other

        /// <summary>
        /// Only layers qualify, which matches the Set helpers: they change nothing for other
        /// table-of-contents items.
        /// </summary>
        public static bool IsTocItemAppropriate(IXtTocItem tocItem)
        {
            return tocItem is IXtLayer;
        }

        #endregion

        #region • Utilities

        /// <summary>
        /// Callers always pass three values, so the array is never empty and Max does not throw.
        /// </summary>
        private static double Max(params double[] value)
        {
            return value.Max();
        }
        private static double Min(params double[] value)
        {
            return value.Min();
        }

        #endregion

        #endregion
    }

}
