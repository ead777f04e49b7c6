/*
 * Expands report template text by replacing each $-prefixed token that parses as a ScriptItem with
 * a value from ValueDispatcher, evaluates a condition from the first token through
 * ConditionalDispatcher, and resolves dotted property paths on a context object with expression
 * trees. The context is whatever the caller passes, such as a Report, Page or ReportFeature, and
 * each dispatcher entry casts it as it needs. Every failure is logged and replaced by the same
 * placeholder text. The regexes and dictionaries are static and read-only; the tool and document
 * are looked up on each use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Tools.FeatureReport;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Tools.FeatureReport.Template;
using SoldeVik.Utils;
using SoldeVik.Utils.AL;
using SoldeVik.Utils.Configurator;

// ReSharper disable CheckNamespace

namespace IxdaVan
{
    /// <summary>
    /// Вычисление скриптовых шаблонов отчёта.
    /// </summary>
    internal static class ScriptEvaluator
    {
        /// <summary>
        /// Активный документ ArcGIS
        /// </summary>
        private static IXtDocument ActiveDocument => XtAoFactory.Instance.GetXtDocument();
        /// <summary>
        /// The singleton is fetched on every access, so dispatcher entries read the tool's current
        /// title, author and flags at evaluation time.
        /// </summary>
        private static FeatureReportTool ReportTool => XtSingleton<FeatureReportTool>.Instance;

        /// <summary>
        /// Заменяет имена скриптовых переменных на их значения. Имена переменных предваряются знаком доллара.
        /// </summary>
        /// <param name="template">Шаблон</param>
        /// <param name="context">Объект с контекстом работы скрипта</param>
        /// <returns>Обработанная строка</returns>
        public static string ExpandScript(Script template, object context = null)
        {
            var str = template.ScriptStr;
            // Matches come from the original text, while each Replace swaps every occurrence of
            // that token in the working copy, so a token repeated in the template is filled in on
            // its first match.
            foreach (Match match in scriptValuePattern.Matches(str))
            {
                var value = match.Value;
                var name = value.TrimStart('$');
                ScriptItem item;
                // The regex also accepts inner dollar signs, so "$Date$Time" yields the name
                // "Date$Time", which fails to parse and stays in the text unchanged.
                if (!Enum.TryParse(name, out item)) continue;
                Func<object, string> dispatcher;
                if (!ValueDispatcher.TryGetValue(item, out dispatcher))
                {
                    Logger.Error("Скриптовая переменная " + name + " не поддерживается");
                    str = str.Replace(value, emptyResult);
                    continue;
                }
                try
                {
                    // Entries that cast the context throw on a wrong or null context; the catch
                    // below turns that into the placeholder.
                    var scriptValue = dispatcher(context);
                    str = str.Replace(value, scriptValue);
                }
                catch (Exception exc)
                {
                    Logger.Error(exc, "Скриптовая переменная " + name + " вызывает ошибку");
                    str = str.Replace(value, emptyResult);
                }
            }
            return str;
        }

        /// <summary>
        /// Returns true for null or empty input. Only the first token counts; with no token, the
        /// match value is empty and the result is false.
        /// </summary>
        public static bool EvaluateCondition(string scriptStr, object context = null)
        {
            if (string.IsNullOrEmpty(scriptStr)) return true;
            var match = scriptValuePattern.Match(scriptStr);
            var name = match.Value.TrimStart('$');
            ScriptItem item;
            if (!Enum.TryParse(name, out item))
                return false;
            Func<object, bool> dispatcher;
            if (!ConditionalDispatcher.TryGetValue(item, out dispatcher))
            {
                Logger.Error("Скриптовая переменная " + name + " не поддерживается");
                return false;
            }
            try
            {
                return dispatcher(context);
            }
            catch (Exception exc)
            {
                Logger.Error(exc, "Скриптовая переменная " + name + " вызывает ошибку");
                return false;
            }
        }


        private static readonly string emptyResult = "не определено";
        private static readonly System.Text.RegularExpressions.Regex scriptValuePattern = new Regex(@"\$[\w\$]+", RegexOptions.Compiled);
        /// <summary>
        /// Matches the first path segment together with its trailing dot, for example "Report." in
        /// "Report.Title".
        /// </summary>
        private static readonly System.Text.RegularExpressions.Regex ExpressionPattern = new Regex(@"[^.]+\.?", RegexOptions.Compiled);

        private static readonly IDictionary<ScriptItem, Func<object, bool>> ConditionalDispatcher = new Dictionary<ScriptItem, Func<object, bool>>
        {
            { ScriptItem.ShowGeometryInfo, _ => ReportTool.ShowGeometryInfo},
        };


        /// <summary>
        /// Вычисляет выражение-строку относительно известного обьекта. 
        /// </summary>
        /// <param name="path">Путь к свойству</param>
        /// <param name="context">Объект с контекстом работы скрипта</param>
        /// <returns>Обработанная строка</returns>
        public static string ResolveFieldValue(string path, object context)
        {
            try
            {
                // With a non-null context, the constant's type is the runtime type, so properties
                // are looked up on the actual object type.
                var param = System.Linq.Expressions.Expression.Constant(context);
                var exp = ExpressionPattern.Match(path);
                if (exp.Success)
                    path = path.Replace(exp.Value, "");
                System.Linq.Expressions.Expression body = null;
                string name;
                var names = path.Split('.');
                for (var i = 0; i < names.Length; i++)
                {
                    name = names[i];
                    body = System.Linq.Expressions.Expression.Property(body ?? param, name);
                }
                
                // The lambda needs the last property to be of type string; any other type throws
                // and yields the placeholder. The delegate is compiled again on every call.
                var calcResult = System.Linq.Expressions.Expression.Lambda<Func<string>>(body).Compile();
                return calcResult();
            }
            catch (Exception exc)
            {
                Logger.Error(exc, "Обработка скриптового шаблона '" + path + "' вызывает ошибку");
                return emptyResult;
            }
        }

        /// <summary>
        /// Entries that use "_" ignore the context. LayerDistinctCount needs a Report and counts
        /// its distinct feature layers. PageNumber and PageCount need a Page.
        /// </summary>
        private static readonly IDictionary<ScriptItem, Func<object, string>> ValueDispatcher = new Dictionary<ScriptItem, Func<object, string>>
        {
            { ScriptItem.ProjectTitle, _ => ReportTool.ReportTitle},
            { ScriptItem.Author, _ => ReportTool.Author},
            { ScriptItem.Date, _ => DateTime.Now.ToShortDateString()},
            { ScriptItem.Time, _ => DateTime.Now.ToLongTimeString()},


            { ScriptItem.CoordinateSystem, a => ActiveDocument.FocusMap.SpatialReference?.Name ?? "PCS не определена"},
            { ScriptItem.MapUnits, a => ReflectionUtils.GetEnumDisplayName(ActiveDocument.FocusMap.MapUnits)},
            { ScriptItem.DisplayUnits, a => ReflectionUtils.GetEnumDisplayName(ActiveDocument.FocusMap.DistanceUnits)},
            { ScriptItem.DistanceUnits, a => "dU"},
            { ScriptItem.LayerDistinctCount, report => ((Report)report).Features.Select(x => x.FeatureLayer).Distinct().Count().ToString()},

            { ScriptItem.PageNumber, page => ((Page) page).Number.ToString()},
            { ScriptItem.PageCount, page => ((Page) page).Report.Pages.Count.ToString()},
            
        };

    }
}
