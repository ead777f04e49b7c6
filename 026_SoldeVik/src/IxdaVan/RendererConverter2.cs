/*
 * Converts CIM renderer definitions into ArcObjects feature renderers. ToEsriRenderer checks the
 * runtime type of the CIM renderer and hands it to one private converter for that renderer kind.
 * Each converter builds the matching ArcObjects renderer class, copies its properties and resolves
 * symbol references through ToSymbolFromReference. Several converters then call two shared
 * helpers, ApplyNormalization and ApplyExclusion, after their main properties are set. Any
 * exception raised during conversion is logged and turns into a null result, so callers must
 * expect null.
 */
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geodatabase;
using System;
using System.Linq;
using SoldeVik.IxdaVan.ArcGISProInterop.Core.CIM;
using SoldeVik.IxdaVan.Logging;

namespace IxdaVan
{
    static class RendererConverter2
    {
        /// <summary>
        /// If a is null or of a renderer type not listed in the switch, no case matches and null is
        /// returned. The layer fields in b are passed only to the chart converter, which uses them
        /// for field aliases.
        /// </summary>
        internal static IFeatureRenderer ToEsriRenderer(this CIMRenderer a, ILayerFields b = null)
        {
            IFeatureRenderer c = null;
            // Any failure inside a converter, including one partway through building a renderer,
            // is logged and discarded here, and the method returns null instead of rethrowing.
            try
            {
                switch (a)
                {
                    case CIMSimpleRenderer d: c = d.ConvertSimpleRenderer(); break;
                    case CIMUniqueValueRenderer e: c = e.ConvertUniqueValueRenderer(); break;
                    case CIMClassBreaksRenderer f: c = f.ConvertClassBreaksRenderer(); break;
                    case CIMProportionalRenderer g: c = g.ConvertProportionalRenderer(); break;
                    case CIMDotDensityRenderer h: c = h.ConvertDotDensityRenderer(); break;
                    case CIMChartRenderer i: c = i.ConvertChartRenderer(b); break;
                }
            }
            catch (System.Exception exc)
            {
                Logger.Error(exc, "");
            }
            return c;
        }

        private static IFeatureRenderer ConvertSimpleRenderer(this CIMSimpleRenderer a)
        {
            return new SimpleRendererClass
            {
                Description = a.Description,
                Label = a.Label,
                Symbol = a.Symbol.ToSymbolFromReference(),
            };
        }

        private static IFeatureRenderer ConvertUniqueValueRenderer(this CIMUniqueValueRenderer a)
        {
            var b = new UniqueValueRendererClass
            {
                DefaultLabel = a.DefaultLabel,
                DefaultSymbol = a.DefaultSymbol.ToSymbolFromReference(),
                UseDefaultSymbol = a.UseDefaultSymbol,
            };
            // Fields are optional. FieldCount is set before the indexed set_Field calls so that
            // every index from 0 to Length - 1 is valid.
            var c = a.Fields;
            if (c != null)
            {
                var e = c.Length;
                b.FieldCount = e;
                for (var f = 0; f < e; f++)
                {
                    b.set_Field(f, c[f]);
                }
            }
            // Multi-field values are joined with the same delimiter that is assigned to
            // FieldDelimiter, so the keys match how the renderer splits them. For example, the
            // field values "A" and "1" give the key "A;1".
            var d = ";";
            b.FieldDelimiter = d;
            // Unlike Fields, Groups is not null-checked, so a renderer without groups throws and
            // ends in the catch of ToEsriRenderer.
            for (int g = 0, h = a.Groups.Length; g < h; g++)
            {
                var i = a.Groups[g];
                var j = i.Heading;
                var k = i.Classes;
                // Every class in the group is added under that group's heading.
                for (int l = 0, m = k.Length; l < m; l++)
                {
                    var n = k[l];
                    var o = n.Values;
                    // A class with no values is skipped, so its symbol, label and description are
                    // dropped.
                    if (o.Length > 0)
                    {
                        // The first value becomes the primary key that holds the symbol, label and
                        // description. Each further value is added with AddReferenceValue pointing
                        // at that key, so it shares the same symbol. For values X, Y and Z, X gets
                        // the symbol and Y and Z refer to X.
                        var p = 0;
                        var q = string.Join(d, o[p].FieldValues);
                        b.AddValue(q, j, n.Symbol.ToSymbolFromReference());
                        b.set_Label(q, n.Label);
                        b.set_Description(q, n.Description);
                        for (p++; p < o.Length; p++)
                        {
                            var r = string.Join(d, o[p].FieldValues);
                            b.AddReferenceValue(r, q);
                        }
                    }
                }
            }
            return b;
        }

        private static IFeatureRenderer ConvertClassBreaksRenderer(this CIMClassBreaksRenderer a)
        {
            var heading = a.Heading;
            // The breaks are copied into a new list so that it can be reversed below without
            // changing a.Breaks.
            var breaks = a.Breaks.ToList();
            var isAsc = a.ShowInAscendingOrder;
            var b = new ClassBreaksRendererClass
            {
                SymbolsAreGraduated = a.ClassBreakType == ClassBreakType.GraduatedSymbol,
                BackgroundSymbol = a.BackgroundSymbol.ToSymbolFromReference() as IFillSymbol,
                Field = a.Field,
                MinimumBreak = a.MinimumBreak,
                ShowClassGaps = a.ShowClassGaps,
                SortClassesAscending = isAsc,
                Weight = (int)a.BarrierWeight,
                NumberFormat = a.NumberFormat.ToNumberFormat(),
            };
            // The heading is written only when legend group 0 exists and the heading is not empty.
            if (b.LegendGroupCount > 0)
            {
                if (!string.IsNullOrEmpty(heading))
                {
                    b.get_LegendGroup(0).Heading = heading;
                }
            }
            b.ApplyNormalization(a);
            b.ApplyExclusion(a);
            var d = breaks.Count;
            // BreakCount is set before the indexed setters so that indices 0 to d - 1 exist.
            b.BreakCount = d;
            // Break values and symbols are assigned in CIM order.
            for (var c = 0; c < d; c++)
            {
                var e = breaks[c];
                b.set_Break(c, e.UpperBound);
                b.set_Symbol(c, e.Symbol.ToSymbolFromReference());
            }
            // Labels and descriptions are assigned after a reversal when the order is not
            // ascending. With 3 breaks in descending order, index 0 keeps the upper bound of
            // breaks[0] but gets the label of the original breaks[2].
            if (!isAsc)
            {
                breaks.Reverse();
            }
            for (var c = 0; c < d; c++)
            {
                var e = breaks[c];
                b.set_Label(c, e.Label);
                b.set_Description(c, e.Description);
            }
            return b;
        }

        private static IFeatureRenderer ConvertProportionalRenderer(this CIMProportionalRenderer a)
        {
            // For PercentOfTotal, the min and max data values are scaled by NormalizationTotal /
            // 100. With a total of 500 and a maximum of 20, MaxDataValue becomes 100. Every other
            // normalization type uses a factor of 1.
            var b = 1.0;
            switch (a.NormalizationType)
            {
                case DataNormalizationMethod.PercentOfTotal: b = a.NormalizationTotal * 0.01; break;
                default: b = 1.0; break;
            }
            var c = new ProportionalSymbolRendererClass
            {
                BackgroundSymbol = a.BackgroundSymbol.ToSymbolFromReference() as IFillSymbol,
                Field = a.Field,
                FlanneryCompensation = a.FlanneryCompensation,
                LegendSymbolCount = a.LegendSymbolCount,
                MaxDataValue = a.MaxDataValue * b,
                MinDataValue = a.MinDataValue * b,
                MinSymbol = a.MinSymbol.ToSymbolFromReference(),
                Weight = (int)a.BarrierWeight,
            };
            // For PercentOfTotal, normalization is not set on the renderer because it is already
            // applied to the min and max values. Every other type goes through ApplyNormalization.
            switch (a.NormalizationType)
            {
                case DataNormalizationMethod.PercentOfTotal: break;
                default: c.ApplyNormalization(a); break;
            }
            c.ApplyExclusion(a);
            // Legend symbols are built last, after the data range, normalization and exclusion are
            // all in place.
            c.CreateLegendSymbols();
            return c;
        }

        private static IFeatureRenderer ConvertDotDensityRenderer(this CIMDotDensityRenderer a)
        {
            var b = new DotDensityFillSymbolClass
            {
                DotSize = a.DotSize,
                FixedPlacement = true,
                UseMasking = a.UseMasking,
                ExcludeMask = a.ExcludeDotsFromMaskedArea,
            };
            // When the CIM symbol is a polygon symbol, its layers supply the marker, the outline
            // and the background color. Otherwise a default marker and a default line are used.
            var c = a.DotDensitySymbol.Symbol as CIMPolygonSymbol;
            if (c != null)
            {
                var d = c.SymbolLayers;
                // Only the first marker layer is converted, and its result is added only when it
                // is not null.
                var e = d.OfType<CIMMarker>().FirstOrDefault().ConvertMarker();
                if (e != null)
                {
                    b.AddSymbol((ISymbol)e);
                }
                // All symbol layers, in reversed order, are combined into the outline symbol,
                // which replaces the outline only when the result is not null.
                var f = d.Reverse().ToArray().BuildMultiLayerSymbol();
                if (f != null)
                {
                    b.Outline = f;
                }
                // The background color comes from the first fill layer, if there is one.
                var g = d.OfType<CIMFill>().FirstOrDefault();
                var h = (g == null) ? null : g.GetFillColor();
                var i = h ?? null;
                if (i != null)
                {
                    b.BackgroundColor = i.ToEsriColor();
                }
            }
            else
            {
                var j = MarkerConverter.CreateDefaultMarker();
                var k = CimSymbolExtensions.CreateDefaultLineSymbol();
                b.AddSymbol((ISymbol)j);
                b.Outline = k;
            }
            var dotRenderer = new DotDensityRendererClass
            {
                DotDensitySymbol = b,
                DotValue = a.DotValue,
                MaintainSize = !a.MaintainDensity,
            };
            var fieldNames = a.FieldNames;
            var fieldLabels = a.FieldLabels;
            // FieldLabels is read at the same index as FieldNames, so it must be at least as long.
            // Names that are blank or whitespace are skipped together with their labels.
            for (int l = 0, m = fieldNames.Length; l < m; l++)
            {
                var fieldName = fieldNames[l];
                var fieldLabel = fieldLabels[l];
                if (!string.IsNullOrWhiteSpace(fieldName))
                {
                    dotRenderer.AddField(fieldName, fieldLabel);
                }
            }
            dotRenderer.ApplyExclusion(a);
            // The legend is created after all fields and the exclusion are set.
            dotRenderer.CreateLegend();
            return dotRenderer;
        }

        private static IFeatureRenderer ConvertChartRenderer(this CIMChartRenderer a, ILayerFields f = null)
        {
            var b = new ChartRendererClass
            {
                Label = a.Label,
                UseOverposter = a.PreventChartOverlap,
                Weight = (int)a.BarrierWeight,
            };
            // The base symbol and the pie size options are copied only when they are present.
            var baseSymbol = a.BaseSymbol.ToSymbolFromReference();
            if (baseSymbol != null)
            {
                b.BaseSymbol = baseSymbol;
            }
            var pie = a.ProportionalPieSizeOptions;
            if (pie != null)
            {
                b.FlanneryCompensation = pie.FlanneryCompensation;
                b.ProportionalBySum = pie.ProportionalBySum;
                b.MinValue = pie.MinimumValue;
                b.MinSize = pie.MinimumSize;
                b.ProportionalField = pie.ProportionalFieldName;
            }
            var fieldNames = a.FieldNames;
            var sumVals = a.FieldTotals;
            // Each field is added under its alias when f is given and the field is found
            // (FindField returns 0 or more); otherwise the field name itself is used. FieldTotals
            // is read at the same index c, matching the order in which fields were added.
            for (int c = 0, d = fieldNames.Length; c < d; c++)
            {
                var fieldName = fieldNames[c];
                var aliasName = fieldName;
                if (f != null)
                {
                    var fieldIdx = f.FindField(fieldName);
                    if (fieldIdx >= 0)
                    {
                        aliasName = f.get_FieldInfo(fieldIdx).Alias;
                    }
                }
                b.AddField(fieldName, aliasName);
                var sumVal = sumVals[c];
                b.set_FieldTotal(c, sumVal);
            }
            b.ApplyNormalization(a);
            b.ApplyExclusion(a);
            // The chart symbol is used only if it implements IChartSymbol, and its MaxValue is set
            // before it is assigned to the renderer.
            var chartSymbol = SymbolExtensions.ToSymbolFromReference(a.ChartSymbol) as IChartSymbol;
            if (chartSymbol != null)
            {
                chartSymbol.MaxValue = a.MaxValue;
                b.ChartSymbol = chartSymbol;
            }
            // The legend is created last, after the fields, totals and chart symbol are set.
            b.CreateLegend();
            return b;
        }

        /// <summary>
        /// Maps the CIM normalization method onto the ArcObjects enumeration. A method not listed
        /// leaves the target unchanged. Exceptions are swallowed here without logging, unlike in
        /// ToEsriRenderer.
        /// </summary>
        private static void ApplyNormalization(this IDataNormalization a, ICIMDataNormalization b)
        {
            try
            {
                switch (b.NormalizationType)
                {
                    case DataNormalizationMethod.Field:
                        a.NormalizationType = esriDataNormalization.esriNormalizeByField;
                        a.NormalizationField = b.NormalizationField;
                        break;
                    case DataNormalizationMethod.Log:
                        a.NormalizationType = esriDataNormalization.esriNormalizeByLog;
                        break;
                    case DataNormalizationMethod.PercentOfTotal:
                        a.NormalizationType = esriDataNormalization.esriNormalizeByPercentOfTotal;
                        a.NormalizationTotal = b.NormalizationTotal;
                        break;
                    case DataNormalizationMethod.Nothing:
                        a.NormalizationType = esriDataNormalization.esriNormalizeNothing;
                        break;
                }
            }
            catch { }
        }

        /// <summary>
        /// Copies the exclusion settings one to one. The exclusion symbol is replaced only when the
        /// reference resolves to a symbol. There is no try block here, so errors reach the catch in
        /// ToEsriRenderer.
        /// </summary>
        private static void ApplyExclusion(this IDataExclusion a, ICIMDataExclusion b)
        {
            a.ShowExclusionClass = b.UseExclusionSymbol;
            a.ExclusionClause = b.ExclusionClause;
            a.ExclusionDescription = b.ExclusionDescription;
            a.ExclusionLabel = b.ExclusionLabel;
            var c = b.ExclusionSymbol.ToSymbolFromReference();
            if (c != null)
            {
                a.ExclusionSymbol = c;
            }
        }
    }
}
