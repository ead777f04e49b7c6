/*
 * Turns an array of CIM label class definitions into an ArcObjects annotate layer properties
 * collection for ArcMap. ConvertLabelClasses decides once whether the Maplex or the standard label
 * engine applies. It then hands each definition to CreateLayerProperties, which builds the
 * engine-specific layer properties and placement properties, then copies the shared class settings
 * and the expression settings onto them. The remaining private extension methods translate CIM
 * enums and nested CIM objects into their ArcObjects counterparts. All methods are static with no
 * shared state, so the only ordering is within a single conversion: placement first, then basic
 * settings, then expression settings.
 */
using System;
using System.Text.RegularExpressions;
using ESRI.ArcGIS.Geometry;
using SoldeVik.IxdaVan.ArcGISProInterop.Core.CIM;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.DataSourcesRaster;
using System.Linq;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.esriSystem;
using SoldeVik.IxdaVan.Logging;
using Localization2 = SoldeVik.Utils.AL;
using ESRI.ArcGIS.Editor;

namespace IxdaVan
{
    /// <summary>
    /// Holds only static extension methods and no fields, so calls from different places cannot
    /// affect each other through this class. Several helpers share a name and differ only in the
    /// extended type (two ToOverposterWeight, two ToPointPlacementPriorities, two
    /// ToLabelRotationType), and C# overload resolution picks the one that matches the CIM type.
    /// </summary>
    internal static class LabelLayerConverter
    {
        #region CIM Converters
        /// <summary>
        /// Builds one collection for all given label classes. The optional overposter argument is
        /// used only to decide between Maplex and standard conversion; none of its other settings
        /// are copied. When a caller passes it, the lookup of the active map's label engine is
        /// skipped entirely. Classes whose conversion yields null are left out, so the collection
        /// can hold fewer entries than the input array, but it keeps the input order.
        /// </summary>
        internal static IAnnotateLayerPropertiesCollection ConvertLabelClasses(this CIMLabelClass[] labelClasses, IOverposterProperties overposterLayerProperties = null)
        {
            // An empty array returns null, the same result as a null array, rather than an empty
            // collection, so callers must handle null in both cases.
            if (labelClasses == null || labelClasses.Length < 1) { return null; }

            // Get the overposter properties for converting.
            if (overposterLayerProperties == null)
            {
                // The null-conditional chain yields null when there is no open document, when the
                // focus map does not implement IMapOverposter, or when it reports no overposter
                // properties. In any of those cases the default label engine from the application
                // options is used instead.
                overposterLayerProperties = (Localization2.ArcGisUtils.ArcMapDocument?.FocusMap as IMapOverposter)?.OverposterProperties
                  ?? Localization2.ArcMapOptions.DefaultLabelEngine;
            }
            // The `is` test is false for null, so if both the map and the default options give no
            // overposter, every class is converted for the standard engine.
            Boolean isMaplexLabelEngine = overposterLayerProperties is IMaplexOverposterProperties;

            // Get/Set the label classes to convert.
            AnnotateLayerPropertiesCollectionClass labelClassesCollection = new AnnotateLayerPropertiesCollectionClass();
            CIMLabelClass[] definitions = labelClasses;
            IAnnotateLayerProperties labelClass;
            Int32 i = 0;
            // Visits each definition exactly once, in array order. For example, with three classes
            // where the second one fails in CreateLayerProperties before its engine object exists,
            // the collection ends up holding the first and third classes in that order.
            while (i < definitions.Length)
            {
                labelClass = definitions[i].CreateLayerProperties(isMaplexLabelEngine);
                // CreateLayerProperties returns null only when the engine object itself could not
                // be built, and this check keeps such entries out of the collection.
                if (labelClass != null)
                {
                    labelClassesCollection.Add(labelClass);
                }
                i++;
            }

            // The concrete collection class is returned through the
            // IAnnotateLayerPropertiesCollection interface.
            return labelClassesCollection;
        }

        /// <summary>
        /// Creates the layer properties for one CIM label class, choosing the object type from
        /// useMaplex. The Maplex branch reads only MaplexLabelPlacementProperties and the standard
        /// branch reads only StandardLabelPlacementProperties, so the other placement block of the
        /// CIM class is ignored. Any exception is logged, not rethrown.
        /// </summary>
        internal static IAnnotateLayerProperties CreateLayerProperties(this CIMLabelClass cimLabelClass, Boolean useMaplex)
        {
            IAnnotateLayerProperties annotateLayerProperties = null;

            // Everything, including the enum helpers that throw ArgumentException, runs inside
            // this try, so a bad definition costs only its own class and does not stop the
            // conversion of the others.
            try
            {
                if (useMaplex)
                {
                    // The placement conversion runs inside the object initializer. If it throws,
                    // the assignment to annotateLayerProperties never happens and the method
                    // returns null.
                    annotateLayerProperties = new MaplexLabelEngineLayerPropertiesClass
                    {
                        OverposterLayerProperties = cimLabelClass.MaplexLabelPlacementProperties.ToMaplexPlacementProperties()
                    };
                }
                else
                {
                    // The standard engine counterpart of the Maplex branch above; its placement
                    // comes from ToStandardPlacementProperties.
                    annotateLayerProperties = new LabelEngineLayerPropertiesClass
                    {
                        OverposterLayerProperties = cimLabelClass.StandardLabelPlacementProperties.ToStandardPlacementProperties()
                    };
                }

                // Both copy steps need the engine object created above. If either step throws, the
                // object already exists, so the catch still lets a partly filled object be
                // returned and added to the collection.
                cimLabelClass.CopyBasicLabelSettings(annotateLayerProperties);
                // The `as` cast yields null when the object does not implement
                // ILabelEngineLayerProperties2. The resulting NullReferenceException inside
                // CopyExpressionSettings is then handled by the catch below.
                cimLabelClass.CopyExpressionSettings(annotateLayerProperties as ILabelEngineLayerProperties2);
            }
            catch (Exception ex)
            {
                // The class name is included in the message so a failed class can be identified in
                // the log.
                Logger.Error(ex, "not able to convert CIM Label Class: " + cimLabelClass.Name);
            }

            // This holds null when creation failed in the initializer. It holds a possibly
            // incomplete object when a later step failed, and a fully set object otherwise.
            return annotateLayerProperties;
        }

        /// <summary>
        /// Rewrites bracketed tokens in a label expression. Matches are collected once from the
        /// input, and each match drives a string Replace over the current, progressively rewritten
        /// expression. A null expression makes Regex.Matches throw ArgumentNullException, which
        /// reaches the catch in CreateLayerProperties through CopyExpressionSettings.
        /// </summary>
        internal static String ConvertFieldTokens(this String expression)
        {
            // The pattern matches an opening bracket, any run of characters other than a closing
            // bracket, and then the closing bracket, so nested brackets are not treated as a
            // single token.
            foreach (Match matchField in Regex.Matches(expression, @"\[[^\]]*\]"))
            {
                String originalValue = matchField.Groups["fieldname"].Value;
                String replacedValue = $@"!{matchField.Groups["fieldname"].Value}!";
                // String.Replace changes every occurrence of the text, not only the matched
                // position. A token that appears twice is therefore rewritten at both places by
                // the first of its matches.
                expression = expression.Replace(originalValue, replacedValue);
            }
            return expression;
        }

        /// <summary>
        /// Copies the settings shared by both label engines onto the layer properties. Name,
        /// visibility, where clause and priority are copied as they are. The features-to-label
        /// option is translated, and the two scale limits are sanitized.
        /// </summary>
        internal static void CopyBasicLabelSettings(this CIMLabelClass cimLabelClass, IAnnotateLayerProperties annotateLayerProperties)
        {
            annotateLayerProperties.Class = cimLabelClass.Name;
            annotateLayerProperties.DisplayAnnotation = cimLabelClass.Visibility;
            annotateLayerProperties.LabelWhichFeatures = cimLabelClass.FeaturesToLabel.ToLabelWhichFeatures();
            // FeatureLinked and CreateUnplacedElements are always set to true, whatever the CIM
            // class contains.
            annotateLayerProperties.FeatureLinked = true;
            annotateLayerProperties.CreateUnplacedElements = true;
            annotateLayerProperties.WhereClause = cimLabelClass.WhereClause;

            annotateLayerProperties.Priority = cimLabelClass.Priority;
            // A NaN scale from the CIM class is replaced by 0 before it is assigned. For example,
            // MinimumScale NaN and MaximumScale 5000 produce 0 and 5000.
            Double minScale = cimLabelClass.MinimumScale;
            if (Double.IsNaN(minScale))
            {
                minScale = 0;
            }
            annotateLayerProperties.AnnotationMinimumScale = minScale;
            // The same NaN replacement is applied to the maximum scale, independently of the
            // minimum.
            Double maxScale = cimLabelClass.MaximumScale;
            if (Double.IsNaN(maxScale))
            {
                maxScale = 0;
            }
            annotateLayerProperties.AnnotationMaximumScale = maxScale;
        }

        /// <summary>
        /// Maps the CIM features-to-label option to ArcObjects, supporting only two outcomes.
        /// </summary>
        internal static esriLabelWhichFeatures ToLabelWhichFeatures(this FeaturesToLabel whichFeaturesToLabel)
        {
            // Only MostCurrentTrackFeatures maps to selected features. Every other value,
            // including ones added to the enum later, labels all features.
            if (whichFeaturesToLabel == FeaturesToLabel.MostCurrentTrackFeatures)
            {
                return esriLabelWhichFeatures.esriSelectedFeatures;
            }

            return esriLabelWhichFeatures.esriAllFeatures;
        }

        /// <summary>
        /// Sets the text symbol, the expression, its simple flag, the parser and the class ID. The
        /// expression is converted by ConvertFieldTokens first, and that converted text is what
        /// both the Expression property and the simplicity test see. The `as ITextSymbol` cast
        /// assigns null when the symbol built from the reference is not a text symbol.
        /// </summary>
        internal static void CopyExpressionSettings(this CIMLabelClass cimLabelClass, ILabelEngineLayerProperties2 annotateLayerProperties)
        {
            String expression = cimLabelClass.Expression.ConvertFieldTokens();
            annotateLayerProperties.Symbol = cimLabelClass.TextSymbol.ToSymbolFromReference() as ITextSymbol;
            LabelExpressionEngine expressionEngine = cimLabelClass.ExpressionEngine;
            annotateLayerProperties.Expression = expression;
            // The simple flag is derived from the converted text, not from the original CIM
            // expression.
            annotateLayerProperties.IsExpressionSimple = expressionEngine.IsExpressionSimple(expression);
            // Creates a new parser object per label class and carries UseCodedValue over to it.
            annotateLayerProperties.ExpressionParser = expressionEngine.CreateExpressionEngine(cimLabelClass.UseCodedValue);
            annotateLayerProperties.AnnotationClassID = cimLabelClass.ID;
        }

        /// <summary>
        /// Decides whether an expression counts as simple by looking for one engine-specific marker
        /// with an ordinal, case-sensitive Contains. A null expression throws
        /// NullReferenceException.
        /// </summary>
        internal static Boolean IsExpressionSimple(this LabelExpressionEngine labelScriptOption, String labelExpression)
        {
            switch (labelScriptOption)
            {
                // Example: the VBScript expression "[NAME]" contains "[", so it is not simple,
                // while a literal such as "Label" is simple.
                case LabelExpressionEngine.VBScript: return !labelExpression.Contains("[");
                // For JScript the marker tested is "$feature"; any expression without that
                // substring is reported as simple.
                case LabelExpressionEngine.JScript: return !labelExpression.Contains("$feature");
                // Only the exact substring "!shape!" marks a Python expression as not simple.
                // "!NAME!" is simple, and because the test is case-sensitive, so is "!Shape!".
                case LabelExpressionEngine.Python: return !labelExpression.Contains("!shape!");
                // Arcade and any unlisted engine value share the default branch and are always
                // reported as simple.
                case LabelExpressionEngine.Arcade:
                default: return true;
            }
        }

        /// <summary>
        /// Creates a new ArcObjects annotation expression engine object for the CIM engine value
        /// and sets its coded-value flag. VBScript, JScript and Python each get their own engine
        /// class.
        /// </summary>
        internal static IAnnotationExpressionEngine CreateExpressionEngine(this LabelExpressionEngine expressionEngine, Boolean showCodedValueDomain)
        {
            IAnnotationExpressionEngine annotationExpressionEngine;
            switch (expressionEngine)
            {
                case LabelExpressionEngine.VBScript: annotationExpressionEngine = new AnnotationVBScriptEngineClass(); break;
                case LabelExpressionEngine.JScript: annotationExpressionEngine = new AnnotationJScriptEngineClass(); break;
                case LabelExpressionEngine.Python: annotationExpressionEngine = new AnnotationPythonEngineClass(); break;
                // Arcade and every unlisted value fall through to the default branch, which
                // creates the Python engine object.
                case LabelExpressionEngine.Arcade:
                default: annotationExpressionEngine = new AnnotationPythonEngineClass(); break;
            }
            ((ICodedValueAttributes)annotationExpressionEngine).UseCodedValue = showCodedValueDomain;
            return annotationExpressionEngine;
        }
        /// <summary>
        /// Maps point, line and polygon to the basic overposter feature types. It is shared by the
        /// standard and Maplex placement conversions.
        /// </summary>
        private static esriBasicOverposterFeatureType ToOverposterFeatureType(this LabelFeatureType featureType)
        {
            switch (featureType)
            {
                case LabelFeatureType.Point: return esriBasicOverposterFeatureType.esriOverposterPoint;
                case LabelFeatureType.Line: return esriBasicOverposterFeatureType.esriOverposterPolyline;
                case LabelFeatureType.Polygon: return esriBasicOverposterFeatureType.esriOverposterPolygon;
                // This is the only enum helper here that throws instead of falling back. Because
                // it runs inside the placement initializers, an unknown feature type makes
                // CreateLayerProperties return null for that class.
                default: throw new ArgumentException("There is no correct feature type defined.");
            }
        }

        /// <summary>
        /// Builds standard label engine placement properties from the CIM block. Enums and nested
        /// objects are converted in the initializer, and plain values are copied afterwards in
        /// statement order. The two placement flags are fixed, and TagUnplaced is derived. A null
        /// CIM block throws NullReferenceException on its first member access.
        /// </summary>
        internal static IOverposterLayerProperties ToStandardPlacementProperties(this CIMStandardLabelPlacementProperties cimLabelPlacementProperties)
        {
            var standardLabelPlacementProperties = new BasicOverposterLayerPropertiesClass
            {
                FeatureType = cimLabelPlacementProperties.FeatureType.ToOverposterFeatureType(),
                FeatureWeight = cimLabelPlacementProperties.FeatureWeight.ToOverposterWeight(),
                LabelWeight = cimLabelPlacementProperties.LabelWeight.ToOverposterWeight(),
                NumLabelsOption = cimLabelPlacementProperties.NumLabelsOption.ToNumLabelsOption(),
                LineLabelPosition = cimLabelPlacementProperties.LineLabelPosition.ToLineLabelPosition(),
                LineLabelPlacementPriorities = cimLabelPlacementProperties.LineLabelPriorities.ToLineLabelPlacementPriorities(),
                PointPlacementMethod = cimLabelPlacementProperties.PointPlacementMethod.ToPointPlacementMethod(),
                PointPlacementPriorities = cimLabelPlacementProperties.PointPlacementPriorities.ToPointPlacementPriorities()
            };
            // A null angle array is replaced by an empty array, so PointPlacementAngles is never
            // assigned null.
            standardLabelPlacementProperties.PointPlacementAngles = cimLabelPlacementProperties.PointPlacementAngles ?? new Double[] { };
            standardLabelPlacementProperties.BufferRatio = cimLabelPlacementProperties.BufferRatio;
            standardLabelPlacementProperties.LineOffset = cimLabelPlacementProperties.LineOffset;
            standardLabelPlacementProperties.MaxDistanceFromTarget = cimLabelPlacementProperties.MaxDistanceFromTarget;
            // This uses the overload of ToLabelRotationType that takes StandardLabelRotationType.
            standardLabelPlacementProperties.RotationType = cimLabelPlacementProperties.RotationType.ToLabelRotationType();
            standardLabelPlacementProperties.RotationField = cimLabelPlacementProperties.RotationField;
            standardLabelPlacementProperties.PerpendicularToAngle = cimLabelPlacementProperties.PerpendicularToAngle;
            standardLabelPlacementProperties.PolygonPlacementMethod = cimLabelPlacementProperties.PolygonPlacementMethod.ToPolygonPlacementMethod();
            standardLabelPlacementProperties.PlaceOnlyInsidePolygon = cimLabelPlacementProperties.PlaceOnlyInsidePolygon;
            // Labels and symbols are always placed, whatever the CIM settings say.
            standardLabelPlacementProperties.PlaceLabels = true;
            standardLabelPlacementProperties.PlaceSymbols = true;
            // TagUnplaced is the inverse of AllowOverlappingLabels. For example,
            // AllowOverlappingLabels true gives TagUnplaced false.
            standardLabelPlacementProperties.TagUnplaced = !cimLabelPlacementProperties.AllowOverlappingLabels;
            return standardLabelPlacementProperties;
        }

        /// <summary>
        /// Maps the feature weight, with None handled explicitly. Unlisted values also return no
        /// weight.
        /// </summary>
        private static esriBasicOverposterWeight ToOverposterWeight(this StandardFeatureWeight featureWeight)
        {
            switch (featureWeight)
            {
                case StandardFeatureWeight.None: return esriBasicOverposterWeight.esriNoWeight;
                case StandardFeatureWeight.Low: return esriBasicOverposterWeight.esriLowWeight;
                case StandardFeatureWeight.Medium: return esriBasicOverposterWeight.esriMediumWeight;
                case StandardFeatureWeight.High: return esriBasicOverposterWeight.esriHighWeight;
                default: return esriBasicOverposterWeight.esriNoWeight;
            }
        }

        /// <summary>
        /// The label weight enum has no None case here, so None, if present, and any unlisted value
        /// both reach the default and return no weight.
        /// </summary>
        private static esriBasicOverposterWeight ToOverposterWeight(this StandardLabelWeight labelWeight)
        {
            switch (labelWeight)
            {
                case StandardLabelWeight.Low: return esriBasicOverposterWeight.esriLowWeight;
                case StandardLabelWeight.Medium: return esriBasicOverposterWeight.esriMediumWeight;
                case StandardLabelWeight.High: return esriBasicOverposterWeight.esriHighWeight;
                default: return esriBasicOverposterWeight.esriNoWeight;
            }
        }

        /// <summary>
        /// Maps the number-of-labels option one to one. Unlisted values mean no label restrictions.
        /// </summary>
        private static esriBasicNumLabelsOption ToNumLabelsOption(this StandardNumLabelsOption numLabelsOption)
        {
            switch (numLabelsOption)
            {
                case StandardNumLabelsOption.NoLabelRestrictions: return esriBasicNumLabelsOption.esriNoLabelRestrictions;
                case StandardNumLabelsOption.OneLabelPerName: return esriBasicNumLabelsOption.esriOneLabelPerName;
                case StandardNumLabelsOption.OneLabelPerShape: return esriBasicNumLabelsOption.esriOneLabelPerShape;
                case StandardNumLabelsOption.OneLabelPerPart: return esriBasicNumLabelsOption.esriOneLabelPerPart;
                default: return esriBasicNumLabelsOption.esriNoLabelRestrictions;
            }
        }

        /// <summary>
        /// Copies each CIM line position flag and the offset onto a new LineLabelPositionClass, one
        /// property to the like-named property. A null CIM object throws NullReferenceException.
        /// </summary>
        private static ILineLabelPosition ToLineLabelPosition(this CIMStandardLineLabelPosition lineLabelPosition)
        {
            var cLineLabelPosition = new LineLabelPositionClass
            {
                ProduceCurvedLabels = lineLabelPosition.ProduceCurvedLabels,
                Above = lineLabelPosition.Above,
                Below = lineLabelPosition.Below,
                OnTop = lineLabelPosition.OnTop,
                Left = lineLabelPosition.Left,
                Right = lineLabelPosition.Right,
                InLine = lineLabelPosition.InLine,
                AtStart = lineLabelPosition.AtStart,
                AtEnd = lineLabelPosition.AtEnd,
                Parallel = lineLabelPosition.Parallel,
                Perpendicular = lineLabelPosition.Perpendicular,
                Horizontal = lineLabelPosition.Horizontal,
                Offset = lineLabelPosition.Offset
            };
            return cLineLabelPosition;
        }

        /// <summary>
        /// Copies all fifteen line placement priorities, five positions along the line in each of
        /// the above, center and below rows, onto a new priorities object.
        /// </summary>
        private static ILineLabelPlacementPriorities ToLineLabelPlacementPriorities(this CIMStandardLineLabelPriorities lineLabelPriorities)
        {
            var cLineLabelPlacementPriorities = new LineLabelPlacementPrioritiesClass
            {
                AboveBefore = lineLabelPriorities.AboveBefore,
                AboveStart = lineLabelPriorities.AboveStart,
                AboveAlong = lineLabelPriorities.AboveAlong,
                AboveEnd = lineLabelPriorities.AboveEnd,
                AboveAfter = lineLabelPriorities.AboveAfter,
                CenterBefore = lineLabelPriorities.CenterBefore,
                CenterStart = lineLabelPriorities.CenterStart,
                CenterAlong = lineLabelPriorities.CenterAlong,
                CenterEnd = lineLabelPriorities.CenterEnd,
                CenterAfter = lineLabelPriorities.CenterAfter,
                BelowBefore = lineLabelPriorities.BelowBefore,
                BelowStart = lineLabelPriorities.BelowStart,
                BelowAlong = lineLabelPriorities.BelowAlong,
                BelowEnd = lineLabelPriorities.BelowEnd,
                BelowAfter = lineLabelPriorities.BelowAfter,
            };
            return cLineLabelPlacementPriorities;
        }

        /// <summary>
        /// Maps the standard point placement method. Unlisted values fall back to placement around
        /// the point.
        /// </summary>
        private static esriOverposterPointPlacementMethod ToPointPlacementMethod(this StandardPointPlacementMethod placementMethod)
        {
            switch (placementMethod)
            {
                case StandardPointPlacementMethod.AroundPoint: return esriOverposterPointPlacementMethod.esriAroundPoint;
                case StandardPointPlacementMethod.OnTopPoint: return esriOverposterPointPlacementMethod.esriOnTopPoint;
                case StandardPointPlacementMethod.SpecifiedAngles: return esriOverposterPointPlacementMethod.esriSpecifiedAngles;
                case StandardPointPlacementMethod.RotationField: return esriOverposterPointPlacementMethod.esriRotationField;
                default: return esriOverposterPointPlacementMethod.esriAroundPoint;
            }
        }

        /// <summary>
        /// Copies the eight positions around a point; there is no center entry. The Maplex external
        /// zone overload further down fills the same eight positions.
        /// </summary>
        private static IPointPlacementPriorities ToPointPlacementPriorities(this CIMStandardPointPlacementPriorities pointPlacementPriorities)
        {
            var cPointPlacementPriorities = new PointPlacementPrioritiesClass
            {
                AboveLeft = pointPlacementPriorities.AboveLeft,
                AboveCenter = pointPlacementPriorities.AboveCenter,
                AboveRight = pointPlacementPriorities.AboveRight,
                CenterLeft = pointPlacementPriorities.CenterLeft,
                CenterRight = pointPlacementPriorities.CenterRight,
                BelowLeft = pointPlacementPriorities.BelowLeft,
                BelowCenter = pointPlacementPriorities.BelowCenter,
                BelowRight = pointPlacementPriorities.BelowRight
            };

            return cPointPlacementPriorities;
        }

        /// <summary>
        /// Maps the standard rotation type. Unlisted values become geographic rotation; the Maplex
        /// overload below applies the same mapping.
        /// </summary>
        private static esriLabelRotationType ToLabelRotationType(this StandardLabelRotationType rotationType)
        {
            switch (rotationType)
            {
                case StandardLabelRotationType.Geographic: return esriLabelRotationType.esriRotateLabelGeographic;
                case StandardLabelRotationType.Arithmetic: return esriLabelRotationType.esriRotateLabelArithmetic;
                case StandardLabelRotationType.Radians: return esriLabelRotationType.esriRotateLabelRadians;
                case StandardLabelRotationType.AV3: return esriLabelRotationType.esriRotateLabelAV3;
                default: return esriLabelRotationType.esriRotateLabelGeographic;
            }
        }

        /// <summary>
        /// Maps the standard polygon placement method. Unlisted values become the mixed strategy.
        /// </summary>
        private static esriOverposterPolygonPlacementMethod ToPolygonPlacementMethod(this StandardPolygonPlacementMethod placementMethod)
        {
            switch (placementMethod)
            {
                case StandardPolygonPlacementMethod.AlwaysHorizontal: return esriOverposterPolygonPlacementMethod.esriAlwaysHorizontal;
                case StandardPolygonPlacementMethod.AlwaysStraight: return esriOverposterPolygonPlacementMethod.esriAlwaysStraight;
                case StandardPolygonPlacementMethod.MixedStrategy: return esriOverposterPolygonPlacementMethod.esriMixedStrategy;
                default: return esriOverposterPolygonPlacementMethod.esriMixedStrategy;
            }
        }

        /// <summary>
        /// Builds Maplex placement properties from the CIM block. Scalar settings are copied one to
        /// one in the initializer, and enums and nested objects go through the helpers below.
        /// LandParcelPlacement, IsStreetPlacement, PlaceLabels and PlaceSymbols are always true.
        /// Zone and strategy priorities are set after construction because C# cannot set these
        /// parameterized COM properties in an object initializer; it has to call their set_
        /// accessor methods.
        /// </summary>
        internal static IOverposterLayerProperties ToMaplexPlacementProperties(this CIMMaplexLabelPlacementProperties maplexPlacementProperties)
        {
            var maplexLabelPlacementProperties = new MaplexOverposterLayerPropertiesClass
            {
                FeatureType = maplexPlacementProperties.FeatureType.ToOverposterFeatureType(),
                PointPlacementMethod = maplexPlacementProperties.PointPlacementMethod.ToMaplexPointPlacementMethod(),
                LinePlacementMethod = maplexPlacementProperties.LinePlacementMethod.ToMaplexLinePlacementMethod(),
                PolygonPlacementMethod = maplexPlacementProperties.PolygonPlacementMethod.ToMaplexPolygonPlacementMethod(),
                CanPlaceLabelOutsidePolygon = maplexPlacementProperties.CanPlaceLabelOutsidePolygon,
                PreferHorizontalPlacement = maplexPlacementProperties.PreferHorizontalPlacement,
                LandParcelPlacement = true,
                PrimaryOffset = maplexPlacementProperties.PrimaryOffset,
                PrimaryOffsetUnit = maplexPlacementProperties.PrimaryOffsetUnit.ToMaplexUnit(),
                SecondaryOffset = maplexPlacementProperties.SecondaryOffset,
                ConstrainOffset = maplexPlacementProperties.ConstrainOffset.ToMaplexConstrainOffset(),
                EnablePointPlacementPriorities = maplexPlacementProperties.EnablePointPlacementPriorities,
                PointPlacementPriorities = maplexPlacementProperties.PointExternalZonePriorities.ToPointPlacementPriorities(),
                CanShiftPointLabel = maplexPlacementProperties.CanShiftPointLabel,
                IsStreetPlacement = true,
                RepeatLabel = maplexPlacementProperties.RepeatLabel,
                MinimumRepetitionInterval = maplexPlacementProperties.MinimumRepetitionInterval,
                SpreadCharacters = maplexPlacementProperties.SpreadCharacters,
                MaximumCharacterSpacing = maplexPlacementProperties.MaximumCharacterSpacing,
                SpreadWords = maplexPlacementProperties.SpreadWords,
                MaximumWordSpacing = maplexPlacementProperties.MaximumWordSpacing,
                PreferredEndOfStreetClearance = maplexPlacementProperties.PreferredEndOfStreetClearance,
                MinimumEndOfStreetClearance = maplexPlacementProperties.MinimumEndOfStreetClearance,
                CanStackLabel = maplexPlacementProperties.CanStackLabel,
                LabelStackingProperties = maplexPlacementProperties.LabelStackingProperties.ToMaplexLabelStackingProperties(),
                CanOverrunFeature = maplexPlacementProperties.CanOverrunFeature,
                MaximumLabelOverrun = maplexPlacementProperties.MaximumLabelOverrun,
                AllowAsymmetricOverrun = maplexPlacementProperties.AllowAsymmetricOverrun,
                CanAbbreviateLabel = maplexPlacementProperties.CanAbbreviateLabel,
                CanTruncateLabel = maplexPlacementProperties.CanTruncateLabel,
                CanReduceFontSize = maplexPlacementProperties.CanReduceFontSize,
                FontHeightReductionLimit = maplexPlacementProperties.FontHeightReductionLimit,
                FontHeightReductionStep = maplexPlacementProperties.FontHeightReductionStep,
                FontWidthReductionLimit = maplexPlacementProperties.FontWidthReductionLimit,
                FontWidthReductionStep = maplexPlacementProperties.FontWidthReductionStep,
                NeverRemoveLabel = maplexPlacementProperties.NeverRemoveLabel,
                LabelPriority = maplexPlacementProperties.LabelPriority,
                FeatureWeight = maplexPlacementProperties.FeatureWeight,
                PolygonBoundaryWeight = maplexPlacementProperties.PolygonBoundaryWeight,
                CanRemoveOverlappingLabel = maplexPlacementProperties.CanRemoveOverlappingLabel,
                ThinDuplicateLabels = maplexPlacementProperties.ThinDuplicateLabels,
                ThinningDistance = maplexPlacementProperties.ThinningDistance,
                GraticuleAlignment = maplexPlacementProperties.GraticuleAlignment,
                OffsetAlongLineProperties = maplexPlacementProperties.OffsetAlongLineProperties.ToMaplexOffsetAlongLineProperties(),
                RotationProperties = maplexPlacementProperties.RotationProperties.ToMaplexRotationProperties(),
                DictionaryName = maplexPlacementProperties.DictionaryName,
                AlignLabelToLineDirection = maplexPlacementProperties.AlignLabelToLineDirection,
                BackgroundLabel = maplexPlacementProperties.BackgroundLabel,
                MinimumSizeForLabeling = maplexPlacementProperties.MinimumSizeForLabeling,
                LabelBuffer = maplexPlacementProperties.LabelBuffer,
                GraticuleAlignmentType = maplexPlacementProperties.GraticuleAlignmentType.ToMaplexGraticuleAlignmentType(),
                LineFeatureType = maplexPlacementProperties.LineFeatureType.ToMaplexLineFeatureType(),
                PolygonFeatureType = maplexPlacementProperties.PolygonFeatureType.ToMaplexPolygonFeatureType(),
                PolygonAnchorPointType = maplexPlacementProperties.PolygonAnchorPointType.ToMaplexAnchorPointType(),
                ContourAlignmentType = maplexPlacementProperties.ContourAlignmentType.ToMaplexContourAlignmentType(),
                ContourMaximumAngle = maplexPlacementProperties.ContourMaximumAngle,
                ContourLadderType = maplexPlacementProperties.ContourLadderType.ToMaplexContourLadderType(),
                IsOffsetFromFeatureGeometry = maplexPlacementProperties.IsOffsetFromFeatureGeometry,
                EnableSecondaryOffset = maplexPlacementProperties.EnableSecondaryOffset,
                SecondaryOffsetMinimum = maplexPlacementProperties.SecondaryOffsetMinimum,
                SecondaryOffsetMaximum = maplexPlacementProperties.SecondaryOffsetMaximum,
                IsLabelBufferHardConstraint = maplexPlacementProperties.IsLabelBufferHardConstraint,
                IsMinimumSizeBasedOnArea = maplexPlacementProperties.IsMinimumSizeBasedOnArea,
                CanPlaceLabelOnTopOfFeature = maplexPlacementProperties.CanPlaceLabelOnTopOfFeature,
                CanReduceLeading = maplexPlacementProperties.CanReduceLeading,
                CanFlipStackedStreetLabel = maplexPlacementProperties.CanFlipStackedStreetLabel,
                EnablePolygonFixedPosition = maplexPlacementProperties.EnablePolygonFixedPosition,
                ThinningDistanceUnit = maplexPlacementProperties.ThinningDistanceUnit.ToMaplexUnit(),
                RepetitionIntervalUnit = maplexPlacementProperties.RepetitionIntervalUnit.ToMaplexUnit(),
                MinimumFeatureSizeUnit = maplexPlacementProperties.MinimumFeatureSizeUnit.ToMaplexUnit(),
                MaximumLabelOverrunUnit = maplexPlacementProperties.MaximumLabelOverrunUnit.ToMaplexUnit(),
                AvoidPolygonHoles = maplexPlacementProperties.AvoidPolygonHoles,
                BoundaryLabelingAllowSingleSided = maplexPlacementProperties.BoundaryLabelingAllowSingleSided,
                BoundaryLabelingAllowHoles = maplexPlacementProperties.BoundaryLabelingAllowHoles,
                BoundaryLabelingSingleSidedOnLine = maplexPlacementProperties.BoundaryLabelingSingleSidedOnLine,
                CanKeyNumberLabel = maplexPlacementProperties.CanKeyNumberLabel,
                KeyNumberGroupName = maplexPlacementProperties.KeyNumberGroupName,
                UseExactSymbolOutline = maplexPlacementProperties.UseExactSymbolOutline,
                TruncationMarkerCharacter = maplexPlacementProperties.TruncationMarkerCharacter,
                TruncationMinimumLength = maplexPlacementProperties.TruncationMinimumLength,
                TruncationPreferredCharacters = maplexPlacementProperties.TruncationPreferredCharacters,
                PreferLabelNearMapBorder = maplexPlacementProperties.PreferLabelNearMapBorder,
                PreferLabelNearMapBorderClearance = maplexPlacementProperties.PreferLabelNearMapBorderClearance,
                PreferLabelNearJunction = maplexPlacementProperties.PreferLabelNearJunction,
                PreferLabelNearJunctionClearance = maplexPlacementProperties.PreferLabelNearJunctionClearance,
                EnableConnection = maplexPlacementProperties.EnableConnection,
                ConnectionType = maplexPlacementProperties.ConnectionType.ToMaplexConnectionType(),
                LabelLargestPolygon = maplexPlacementProperties.LabelLargestPolygon,
                MultiPartOption = maplexPlacementProperties.MultiPartOption.ToMaplexMultiPartOption(),
                AllowStraddleStacking = maplexPlacementProperties.AllowStraddleStacking,
                RemoveExtraWhiteSpace = maplexPlacementProperties.RemoveExtraWhiteSpace,
                RemoveExtraLineBreaks = maplexPlacementProperties.RemoveExtraLineBreaks,
                PlaceLabels = true,
                PlaceSymbols = true
            };

            // Writes nine internal polygon zone priorities, one per zone identifier. A null
            // PolygonInternalZones throws NullReferenceException, which CreateLayerProperties
            // catches.
            CIMMaplexInternalZonePriorities internalZonePriorities = maplexPlacementProperties.PolygonInternalZones;
            maplexLabelPlacementProperties.set_PolygonInternalZones(esriMaplexZoneIdentifier.esriMaplexZoneAboveLeft, internalZonePriorities.AboveLeft);
            maplexLabelPlacementProperties.set_PolygonInternalZones(esriMaplexZoneIdentifier.esriMaplexZoneAboveCenter, internalZonePriorities.AboveCenter);
            maplexLabelPlacementProperties.set_PolygonInternalZones(esriMaplexZoneIdentifier.esriMaplexZoneAboveRight, internalZonePriorities.AboveRight);
            maplexLabelPlacementProperties.set_PolygonInternalZones(esriMaplexZoneIdentifier.esriMaplexZoneCenterRight, internalZonePriorities.CenterRight);
            maplexLabelPlacementProperties.set_PolygonInternalZones(esriMaplexZoneIdentifier.esriMaplexZoneBelowRight, internalZonePriorities.BelowRight);
            maplexLabelPlacementProperties.set_PolygonInternalZones(esriMaplexZoneIdentifier.esriMaplexZoneBelowCenter, internalZonePriorities.BelowCenter);
            maplexLabelPlacementProperties.set_PolygonInternalZones(esriMaplexZoneIdentifier.esriMaplexZoneBelowLeft, internalZonePriorities.BelowLeft);
            maplexLabelPlacementProperties.set_PolygonInternalZones(esriMaplexZoneIdentifier.esriMaplexZoneCenterLeft, internalZonePriorities.CenterLeft);
            // Center exists only among the internal zones, so the internal block has one call more
            // than the external block below.
            maplexLabelPlacementProperties.set_PolygonInternalZones(esriMaplexZoneIdentifier.esriMaplexZoneCenter, internalZonePriorities.Center);

            // Writes the eight external polygon zones. The same CIM external zone type also feeds
            // PointPlacementPriorities in the initializer above.
            CIMMaplexExternalZonePriorities externalZonePriorities = maplexPlacementProperties.PolygonExternalZones;
            maplexLabelPlacementProperties.set_PolygonExternalZones(esriMaplexZoneIdentifier.esriMaplexZoneAboveLeft, externalZonePriorities.AboveLeft);
            maplexLabelPlacementProperties.set_PolygonExternalZones(esriMaplexZoneIdentifier.esriMaplexZoneAboveCenter, externalZonePriorities.AboveCenter);
            maplexLabelPlacementProperties.set_PolygonExternalZones(esriMaplexZoneIdentifier.esriMaplexZoneAboveRight, externalZonePriorities.AboveRight);
            maplexLabelPlacementProperties.set_PolygonExternalZones(esriMaplexZoneIdentifier.esriMaplexZoneCenterRight, externalZonePriorities.CenterRight);
            maplexLabelPlacementProperties.set_PolygonExternalZones(esriMaplexZoneIdentifier.esriMaplexZoneBelowRight, externalZonePriorities.BelowRight);
            maplexLabelPlacementProperties.set_PolygonExternalZones(esriMaplexZoneIdentifier.esriMaplexZoneBelowCenter, externalZonePriorities.BelowCenter);
            maplexLabelPlacementProperties.set_PolygonExternalZones(esriMaplexZoneIdentifier.esriMaplexZoneBelowLeft, externalZonePriorities.BelowLeft);
            maplexLabelPlacementProperties.set_PolygonExternalZones(esriMaplexZoneIdentifier.esriMaplexZoneCenterLeft, externalZonePriorities.CenterLeft);

            // Sets the five fallback strategy priorities, one call per strategy identifier.
            CIMMaplexStrategyPriorities strategyPriorities = maplexPlacementProperties.StrategyPriorities;
            maplexLabelPlacementProperties.set_StrategyPriority(esriMaplexStrategyIdentifier.esriMaplexStrategyStacking, strategyPriorities.Stacking);
            maplexLabelPlacementProperties.set_StrategyPriority(esriMaplexStrategyIdentifier.esriMaplexStrategyOverrun, strategyPriorities.Overrun);
            maplexLabelPlacementProperties.set_StrategyPriority(esriMaplexStrategyIdentifier.esriMaplexStrategyFontCompression, strategyPriorities.FontCompression);
            maplexLabelPlacementProperties.set_StrategyPriority(esriMaplexStrategyIdentifier.esriMaplexStrategyFontReduction, strategyPriorities.FontReduction);
            maplexLabelPlacementProperties.set_StrategyPriority(esriMaplexStrategyIdentifier.esriMaplexStrategyAbbreviation, strategyPriorities.Abbreviation);
            // Returned through the IOverposterLayerProperties interface so that both engines fit
            // the same property of the layer properties.
            return maplexLabelPlacementProperties;
        }

        /// <summary>
        /// Maps the Maplex point placement method one to one. Unlisted values become placement
        /// around the point.
        /// </summary>
        private static esriMaplexPointPlacementMethod ToMaplexPointPlacementMethod(this MaplexPointPlacementMethod pointPlacementMethod)
        {
            switch (pointPlacementMethod)
            {
                case MaplexPointPlacementMethod.AroundPoint: return esriMaplexPointPlacementMethod.esriMaplexAroundPoint;
                case MaplexPointPlacementMethod.CenteredOnPoint: return esriMaplexPointPlacementMethod.esriMaplexCenteredOnPoint;
                case MaplexPointPlacementMethod.NorthOfPoint: return esriMaplexPointPlacementMethod.esriMaplexNorthOfPoint;
                case MaplexPointPlacementMethod.NorthEastOfPoint: return esriMaplexPointPlacementMethod.esriMaplexNorthEastOfPoint;
                case MaplexPointPlacementMethod.EastOfPoint: return esriMaplexPointPlacementMethod.esriMaplexEastOfPoint;
                case MaplexPointPlacementMethod.SouthEastOfPoint: return esriMaplexPointPlacementMethod.esriMaplexSouthEastOfPoint;
                case MaplexPointPlacementMethod.SouthOfPoint: return esriMaplexPointPlacementMethod.esriMaplexSouthOfPoint;
                case MaplexPointPlacementMethod.SouthWestOfPoint: return esriMaplexPointPlacementMethod.esriMaplexSouthWestOfPoint;
                case MaplexPointPlacementMethod.WestOfPoint: return esriMaplexPointPlacementMethod.esriMaplexWestOfPoint;
                case MaplexPointPlacementMethod.NorthWestOfPoint: return esriMaplexPointPlacementMethod.esriMaplexNorthWestOfPoint;
                default: return esriMaplexPointPlacementMethod.esriMaplexAroundPoint;
            }
        }

        /// <summary>
        /// Maps the eight Maplex line placement methods. Unlisted values become centered horizontal
        /// on the line.
        /// </summary>
        private static esriMaplexLinePlacementMethod ToMaplexLinePlacementMethod(this MaplexLinePlacementMethod linePlacementMethod)
        {
            switch (linePlacementMethod)
            {
                case MaplexLinePlacementMethod.CenteredHorizontalOnLine: return esriMaplexLinePlacementMethod.esriMaplexCenteredHorizontalOnLine;
                case MaplexLinePlacementMethod.CenteredStraightOnLine: return esriMaplexLinePlacementMethod.esriMaplexCenteredStraightOnLine;
                case MaplexLinePlacementMethod.CenteredCurvedOnLine: return esriMaplexLinePlacementMethod.esriMaplexCenteredCurvedOnLine;
                case MaplexLinePlacementMethod.CenteredPerpendicularOnLine: return esriMaplexLinePlacementMethod.esriMaplexCenteredPerpendicularOnLine;
                case MaplexLinePlacementMethod.OffsetHorizontalFromLine: return esriMaplexLinePlacementMethod.esriMaplexOffsetHorizontalFromLine;
                case MaplexLinePlacementMethod.OffsetStraightFromLine: return esriMaplexLinePlacementMethod.esriMaplexOffsetStraightFromLine;
                case MaplexLinePlacementMethod.OffsetCurvedFromLine: return esriMaplexLinePlacementMethod.esriMaplexOffsetCurvedFromLine;
                case MaplexLinePlacementMethod.OffsetPerpendicularFromLine: return esriMaplexLinePlacementMethod.esriMaplexOffsetPerpendicularFromLine;
                default: return esriMaplexLinePlacementMethod.esriMaplexCenteredHorizontalOnLine;
            }
        }

        /// <summary>
        /// Maps the Maplex polygon placement method. Unlisted values become horizontal in the
        /// polygon.
        /// </summary>
        private static esriMaplexPolygonPlacementMethod ToMaplexPolygonPlacementMethod(this MaplexPolygonPlacementMethod polygonPlacementMethod)
        {
            switch (polygonPlacementMethod)
            {
                case MaplexPolygonPlacementMethod.HorizontalInPolygon: return esriMaplexPolygonPlacementMethod.esriMaplexHorizontalInPolygon;
                case MaplexPolygonPlacementMethod.StraightInPolygon: return esriMaplexPolygonPlacementMethod.esriMaplexStraightInPolygon;
                case MaplexPolygonPlacementMethod.CurvedInPolygon: return esriMaplexPolygonPlacementMethod.esriMaplexCurvedInPolygon;
                case MaplexPolygonPlacementMethod.HorizontalAroundPolygon: return esriMaplexPolygonPlacementMethod.esriMaplexHorizontalAroundPolygon;
                case MaplexPolygonPlacementMethod.RepeatAlongBoundary: return esriMaplexPolygonPlacementMethod.esriMaplexRepeatAlongBoundary;
                case MaplexPolygonPlacementMethod.CurvedAroundPolygon: return esriMaplexPolygonPlacementMethod.esriMaplexCurvedAroundPolygon;
                default: return esriMaplexPolygonPlacementMethod.esriMaplexHorizontalInPolygon;
            }
        }

        /// <summary>
        /// Maps the Maplex unit; it is used for the primary offset, thinning, repetition, feature
        /// size, overrun and offset-along-line distance units.
        /// </summary>
        private static esriMaplexUnit ToMaplexUnit(this MaplexUnit unit)
        {
            switch (unit)
            {
                // The Map unit maps to the unknown Maplex unit, while any unlisted value falls
                // back to points rather than to unknown.
                case MaplexUnit.Map: return esriMaplexUnit.esriMaplexUnknownUnit;
                case MaplexUnit.MM: return esriMaplexUnit.esriMaplexMillimeter;
                case MaplexUnit.Inch: return esriMaplexUnit.esriMaplexInch;
                case MaplexUnit.Point: return esriMaplexUnit.esriMaplexPoint;
                case MaplexUnit.Percentage: return esriMaplexUnit.esriMaplexPercentage;
                default: return esriMaplexUnit.esriMaplexPoint;
            }
        }

        /// <summary>
        /// Maps the offset constraint. Unlisted values mean no constraint.
        /// </summary>
        private static esriMaplexConstrainOffset ToMaplexConstrainOffset(this MaplexConstrainOffset constrainOffset)
        {
            switch (constrainOffset)
            {
                case MaplexConstrainOffset.NoConstraint: return esriMaplexConstrainOffset.esriMaplexNoConstrainOffset;
                case MaplexConstrainOffset.AboveLine: return esriMaplexConstrainOffset.esriMaplexAboveLine;
                case MaplexConstrainOffset.BelowLine: return esriMaplexConstrainOffset.esriMaplexBelowLine;
                case MaplexConstrainOffset.LeftOfLine: return esriMaplexConstrainOffset.esriMaplexLeftOfLine;
                case MaplexConstrainOffset.RightOfLine: return esriMaplexConstrainOffset.esriMaplexRightOfLine;
                default: return esriMaplexConstrainOffset.esriMaplexNoConstrainOffset;
            }
        }

        /// <summary>
        /// Overload for the Maplex external zone priorities that fills a point priorities object
        /// with the same eight positions. The result is used for point labels in
        /// ToMaplexPlacementProperties.
        /// </summary>
        private static IPointPlacementPriorities ToPointPlacementPriorities(this CIMMaplexExternalZonePriorities externalZonePriorities)
        {
            var pointPlacementPriorities = new PointPlacementPrioritiesClass
            {
                AboveLeft = externalZonePriorities.AboveLeft,
                AboveCenter = externalZonePriorities.AboveCenter,
                AboveRight = externalZonePriorities.AboveRight,
                CenterRight = externalZonePriorities.CenterRight,
                BelowRight = externalZonePriorities.BelowRight,
                BelowCenter = externalZonePriorities.BelowCenter,
                BelowLeft = externalZonePriorities.BelowLeft,
                CenterLeft = externalZonePriorities.CenterLeft,
            };
            return pointPlacementPriorities;
        }

        /// <summary>
        /// Builds the stacking properties: it sets the justification and the three line and
        /// character limits, then adds the separators. A null CIM object throws
        /// NullReferenceException before anything is added.
        /// </summary>
        private static IMaplexLabelStackingProperties ToMaplexLabelStackingProperties(this CIMMaplexLabelStackingProperties labelStackingProperties)
        {
            var maplexLabelStackingProperties = new MaplexLabelStackingPropertiesClass();
            maplexLabelStackingProperties.StackJustification = labelStackingProperties.StackAlignment.ToMaplexStackingJustification();
            maplexLabelStackingProperties.MaximumNumberOfLines = labelStackingProperties.MaximumNumberOfLines;
            maplexLabelStackingProperties.MinimumNumberOfCharsPerLine = labelStackingProperties.MinimumNumberOfCharsPerLine;
            maplexLabelStackingProperties.MaximumNumberOfCharsPerLine = labelStackingProperties.MaximumNumberOfCharsPerLine;

            CIMMaplexStackingSeparator[] seperators = labelStackingProperties.Separators;
            // A null separator array adds no separators, and the object keeps whatever separators
            // it has on creation.
            if (seperators != null)
            {
                int num = 0;
                // This guard keeps the do-while from running on an empty array, where indexing
                // element 0 would throw.
                if (seperators.Length > num)
                {
                    do
                    {
                        CIMMaplexStackingSeparator stackingSeperator = seperators[num];
                        // Separators are added in array order with their visible, forced-split and
                        // split-after flags. Duplicates in the array are added again as they are.
                        maplexLabelStackingProperties.AddSeparator(stackingSeperator.Separator, stackingSeperator.Visible, stackingSeperator.SplitForced, stackingSeperator.SplitAfter);
                        num++;
                    }
                    while (num < seperators.Length);
                }
            }

            return maplexLabelStackingProperties;
        }

        /// <summary>
        /// Maps the stacking alignment to a justification. Unlisted values choose the best
        /// justification.
        /// </summary>
        private static esriMaplexStackingJustification ToMaplexStackingJustification(this MaplexStackingAlignment stackAlignment)
        {
            switch (stackAlignment)
            {
                case MaplexStackingAlignment.ChooseBest: return esriMaplexStackingJustification.esriMaplexStackingJustificationChooseBest;
                case MaplexStackingAlignment.ConstrainLeftOrRight: return esriMaplexStackingJustification.esriMaplexStackingJustificationLeftOrRightEdge;
                case MaplexStackingAlignment.ConstrainLeft: return esriMaplexStackingJustification.esriMaplexStackingJustificationLeftEdge;
                case MaplexStackingAlignment.ConstrainRight: return esriMaplexStackingJustification.esriMaplexStackingJustificationRightEdge;
                case MaplexStackingAlignment.ConstrainCenter: return esriMaplexStackingJustification.esriMaplexStackingJustificationCentered;
                default: return esriMaplexStackingJustification.esriMaplexStackingJustificationChooseBest;
            }
        }

        /// <summary>
        /// Builds offset-along-line properties, converting the method, anchor point and distance
        /// unit, and copying distance, tolerance and line direction.
        /// </summary>
        private static IMaplexOffsetAlongLineProperties ToMaplexOffsetAlongLineProperties(this CIMMaplexOffsetAlongLineProperties offsetAlongLineProperties)
        {
            return new MaplexOffsetAlongLinePropertiesClass
            {
                PlacementMethod = offsetAlongLineProperties.PlacementMethod.ToMaplexOffsetAlongLineMethod(),
                LabelAnchorPoint = offsetAlongLineProperties.LabelAnchorPoint.ToMaplexLabelAnchorPoint(),
                Distance = offsetAlongLineProperties.Distance,
                Tolerance = offsetAlongLineProperties.Tolerance,
                DistanceUnit = offsetAlongLineProperties.DistanceUnit.ToMaplexUnit(),
                UseLineDirection = offsetAlongLineProperties.UseLineDirection
            };
        }

        /// <summary>
        /// Maps the offset-along-line method. Unlisted values mean the best position along the
        /// line.
        /// </summary>
        private static esriMaplexOffsetAlongLineMethod ToMaplexOffsetAlongLineMethod(this MaplexOffsetAlongLineMethod offsetAlongLineMethod)
        {
            switch (offsetAlongLineMethod)
            {
                case MaplexOffsetAlongLineMethod.BestPositionAlongLine: return esriMaplexOffsetAlongLineMethod.esriMaplexAlongLineAtBestPosition;
                case MaplexOffsetAlongLineMethod.BeforeStartOfLine: return esriMaplexOffsetAlongLineMethod.esriMaplexAlongLineBeforeStartOfLine;
                case MaplexOffsetAlongLineMethod.AlongLineFromStart: return esriMaplexOffsetAlongLineMethod.esriMaplexAlongLineFromStart;
                case MaplexOffsetAlongLineMethod.AlongLineFromEnd: return esriMaplexOffsetAlongLineMethod.esriMaplexAlongLineFromEnd;
                case MaplexOffsetAlongLineMethod.AfterEndOfLine: return esriMaplexOffsetAlongLineMethod.esriMaplexAlongLineAfterEndOfLine;
                default: return esriMaplexOffsetAlongLineMethod.esriMaplexAlongLineAtBestPosition;
            }
        }

        /// <summary>
        /// Maps the label anchor point. Unlisted values anchor at the label center.
        /// </summary>
        private static esriMaplexLabelAnchorPoint ToMaplexLabelAnchorPoint(this MaplexLabelAnchorPoint anchorPoint)
        {
            switch (anchorPoint)
            {
                case MaplexLabelAnchorPoint.CenterOfLabel: return esriMaplexLabelAnchorPoint.esriMaplexCenterOfLabel;
                case MaplexLabelAnchorPoint.NearestSideOfLabel: return esriMaplexLabelAnchorPoint.esriMaplexNearestSideOfLabel;
                case MaplexLabelAnchorPoint.FurthestSideOfLabel: return esriMaplexLabelAnchorPoint.esriMaplexFurthestSideOfLabel;
                default: return esriMaplexLabelAnchorPoint.esriMaplexCenterOfLabel;
            }
        }

        /// <summary>
        /// Builds Maplex rotation properties, using the MaplexLabelRotationType overload of
        /// ToLabelRotationType and converting the alignment type.
        /// </summary>
        private static IMaplexRotationProperties ToMaplexRotationProperties(this CIMMaplexRotationProperties rotationProperties)
        {
            return new MaplexRotationPropertiesClass
            {
                Enable = rotationProperties.Enable,
                RotationType = rotationProperties.RotationType.ToLabelRotationType(),
                RotationField = rotationProperties.RotationField,
                PerpendicularToAngle = rotationProperties.PerpendicularToAngle,
                AlignLabelToAngle = rotationProperties.AlignLabelToAngle,
                AlignmentType = rotationProperties.AlignmentType.ToMaplexRotationAlignmentType(),
                AdditionalAngle = rotationProperties.AdditionalAngle
            };
        }

        /// <summary>
        /// Maps the Maplex rotation type with the same targets and the same geographic fallback as
        /// the standard overload.
        /// </summary>
        private static esriLabelRotationType ToLabelRotationType(this MaplexLabelRotationType rotationType)
        {
            switch (rotationType)
            {
                case MaplexLabelRotationType.Geographic: return esriLabelRotationType.esriRotateLabelGeographic;
                case MaplexLabelRotationType.Arithmetic: return esriLabelRotationType.esriRotateLabelArithmetic;
                case MaplexLabelRotationType.Radians: return esriLabelRotationType.esriRotateLabelRadians;
                case MaplexLabelRotationType.AV3: return esriLabelRotationType.esriRotateLabelAV3;
                default: return esriLabelRotationType.esriRotateLabelGeographic;
            }
        }

        /// <summary>
        /// Maps the rotation alignment type. Unlisted values become straight alignment.
        /// </summary>
        private static esriMaplexRotationAlignmentType ToMaplexRotationAlignmentType(this MaplexRotationAlignmentType alignmentType)
        {
            switch (alignmentType)
            {
                case MaplexRotationAlignmentType.Straight: return esriMaplexRotationAlignmentType.esriMaplexRotationAlignmentStraight;
                case MaplexRotationAlignmentType.Horizontal: return esriMaplexRotationAlignmentType.esriMaplexRotationAlignmentHorizontal;
                case MaplexRotationAlignmentType.Perpendicular: return esriMaplexRotationAlignmentType.esriMaplexRotationAlignmentPerpendicular;
                default: return esriMaplexRotationAlignmentType.esriMaplexRotationAlignmentStraight;
            }
        }

        /// <summary>
        /// Maps the graticule alignment type. Unlisted values become plain graticule aligned.
        /// </summary>
        private static esriMaplexGraticuleAlignmentType ToMaplexGraticuleAlignmentType(this MaplexGraticuleAlignmentType graticuleAlignmentType)
        {
            switch (graticuleAlignmentType)
            {
                case MaplexGraticuleAlignmentType.Straight: return esriMaplexGraticuleAlignmentType.esriMaplexGraticuleAligned;
                case MaplexGraticuleAlignmentType.StraightNoFlip: return esriMaplexGraticuleAlignmentType.esriMaplexGraticuleAlignedStraightNoFlip;
                case MaplexGraticuleAlignmentType.Curved: return esriMaplexGraticuleAlignmentType.esriMaplexGraticuleAlignedCurved;
                case MaplexGraticuleAlignmentType.CurvedNoFlip: return esriMaplexGraticuleAlignmentType.esriMaplexGraticuleAlignedCurvedNoFlip;
                default: return esriMaplexGraticuleAlignmentType.esriMaplexGraticuleAligned;
            }
        }

        /// <summary>
        /// Maps the line feature type, where StreetAddressRange maps to the range line type.
        /// Unlisted values become general.
        /// </summary>
        private static esriMaplexLineFeatureType ToMaplexLineFeatureType(this MaplexLineFeatureType lineFeatureType)
        {
            switch (lineFeatureType)
            {
                case MaplexLineFeatureType.General: return esriMaplexLineFeatureType.esriMaplexGeneral;
                case MaplexLineFeatureType.Street: return esriMaplexLineFeatureType.esriMaplexStreet;
                case MaplexLineFeatureType.StreetAddressRange: return esriMaplexLineFeatureType.esriMaplexSARangeLine;
                case MaplexLineFeatureType.Contour: return esriMaplexLineFeatureType.esriMaplexContour;
                case MaplexLineFeatureType.River: return esriMaplexLineFeatureType.esriMaplexLineBasedRiver;
                default: return esriMaplexLineFeatureType.esriMaplexGeneral;
            }
        }

        /// <summary>
        /// Maps the polygon feature type. Unlisted values become a general polygon.
        /// </summary>
        private static esriMaplexPolygonFeatureType ToMaplexPolygonFeatureType(this MaplexPolygonFeatureType polygonFeatureType)
        {
            switch (polygonFeatureType)
            {
                case MaplexPolygonFeatureType.General: return esriMaplexPolygonFeatureType.esriMaplexGeneralPolygon;
                case MaplexPolygonFeatureType.LandParcel: return esriMaplexPolygonFeatureType.esriMaplexLandParcel;
                case MaplexPolygonFeatureType.River: return esriMaplexPolygonFeatureType.esriMaplexPolygonBasedRiver;
                case MaplexPolygonFeatureType.Boundary: return esriMaplexPolygonFeatureType.esriMaplexBoundary;
                default: return esriMaplexPolygonFeatureType.esriMaplexGeneralPolygon;
            }
        }

        /// <summary>
        /// Maps the polygon anchor point type. Unlisted values become the geometric center.
        /// </summary>
        private static esriMaplexAnchorPointType ToMaplexAnchorPointType(this MaplexAnchorPointType anchorPointType)
        {
            switch (anchorPointType)
            {
                case MaplexAnchorPointType.GeometricCenter: return esriMaplexAnchorPointType.esriMaplexGeometricCenter;
                case MaplexAnchorPointType.ErodedCenter: return esriMaplexAnchorPointType.esriMaplexErodedCenter;
                case MaplexAnchorPointType.Perimeter: return esriMaplexAnchorPointType.esriMaplexPerimeter;
                case MaplexAnchorPointType.UnclippedGeometricCenter: return esriMaplexAnchorPointType.esriMaplexUnclippedGeometricCenter;
                default: return esriMaplexAnchorPointType.esriMaplexGeometricCenter;
            }
        }

        /// <summary>
        /// Only Page maps to page-scaled alignment; every other value, including unlisted ones,
        /// maps to map-scaled.
        /// </summary>
        private static esriMaplexContourAlignmentType ToMaplexContourAlignmentType(this MaplexContourAlignmentType alignmentType)
        {
            if (alignmentType != MaplexContourAlignmentType.Page) { return esriMaplexContourAlignmentType.esriMaplexMapScaled; }
            return esriMaplexContourAlignmentType.esriMaplexPageScaled;
        }

        /// <summary>
        /// Maps the contour ladder type. Unlisted values mean no ladder.
        /// </summary>
        private static esriMaplexContourLadderType ToMaplexContourLadderType(this MaplexContourLadderType ladderType)
        {
            switch (ladderType)
            {
                case MaplexContourLadderType.None: return esriMaplexContourLadderType.esriMaplexContourNoLadder;
                case MaplexContourLadderType.Straight: return esriMaplexContourLadderType.esriMaplexContourStraightLadder;
                case MaplexContourLadderType.Curved: return esriMaplexContourLadderType.esriMaplexContourCurvedLadder;
                default: return esriMaplexContourLadderType.esriMaplexContourNoLadder;
            }
        }

        /// <summary>
        /// Only Unambiguous maps to unambiguous connection; every other value connects all.
        /// </summary>
        private static esriMaplexConnectionType ToMaplexConnectionType(this MaplexConnectionType connectionType)
        {
            if (connectionType != MaplexConnectionType.Unambiguous) { return esriMaplexConnectionType.esriMaplexConnectAll; }
            return esriMaplexConnectionType.esriMaplexConnectUnambiguous;
        }

        /// <summary>
        /// Maps the multipart option. Unlisted values give one label per feature.
        /// </summary>
        private static esriMaplexMultiPartOption ToMaplexMultiPartOption(this MaplexMultiPartOption multiPartOption)
        {
            switch (multiPartOption)
            {
                case MaplexMultiPartOption.OneLabelPerFeature: return esriMaplexMultiPartOption.esriMaplexFeature;
                case MaplexMultiPartOption.OneLabelPerPart: return esriMaplexMultiPartOption.esriMaplexPart;
                case MaplexMultiPartOption.OneLabelPerSegment: return esriMaplexMultiPartOption.esriMaplexSegment;
                default: return esriMaplexMultiPartOption.esriMaplexFeature;
            }
        }
        #endregion
    }
}
