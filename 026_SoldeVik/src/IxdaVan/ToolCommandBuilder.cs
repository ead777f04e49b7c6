/*
 * Builds a multi-line command text for a geoprocessing tool from its parameters. The text has two
 * fixed header lines, an optional line naming a script file when that file exists in the
 * application directory, and a final line that joins the tool's GpName with the formatted
 * non-Boolean parameters. Some tool types drop output parameters or keep only a leading subset of
 * the arguments. Each parameter value is chosen, normalised to forward slashes and wrapped in the
 * same looked-up text on both sides.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using IxdaVan;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.Utils.AL;

namespace IxdaVan
{
    internal class ToolCommandBuilder
    {
        private const string CommentMarker = "#";
        private readonly IXtTool tool;
        private readonly IXtParameters parameters;

        /// <summary>
        /// Both dependencies are required and kept for the builder's lifetime, so a null argument
        /// fails at construction rather than later in BuildCommandLine.
        /// </summary>
        public ToolCommandBuilder(IXtTool tool, IXtParameters parameters)
        {
            IXtTool xtTool;
            if (tool == null)
                throw new ArgumentNullException(StringLookup.Decrypt("", 62461));
            this.tool = xtTool = tool;
            IXtParameters xtParameters;
            if (parameters == null)
                throw new ArgumentNullException(StringLookup.Decrypt("", 57873));
            this.parameters = xtParameters = parameters;
        }

        public string BuildCommandLine()
        {
            // Only tools reporting IsGpTool can be turned into a command; any other tool throws
            // before any text is built.
            if (!this.tool.IsGpTool)
                throw new InvalidOperationException(StringLookup.Decrypt("", 62097));
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.AppendLine(StringLookup.Decrypt("", 57437));
            stringBuilder.AppendLine(StringLookup.Decrypt("", 63315));
            stringBuilder.AppendLine();
            // The script line is added only if the file is actually present, and its path is
            // written with forward slashes.
            string scriptPath = GetScriptPath();
            if (File.Exists(scriptPath))
            {
                stringBuilder.AppendFormat(StringLookup.Decrypt("", 60184), scriptPath.Replace(Path.DirectorySeparatorChar, '/')).AppendLine();
                stringBuilder.AppendLine();
            }

            string separator = StringLookup.Decrypt("", 60388);
            // Boolean parameters never appear in the argument list; every other parameter is
            // formatted in its collection order.
            string arguments =
                string.Join(separator, this.parameters.Where<IXtParameter>(p => p.ParamType != XtParameterType.Boolean).Select<IXtParameter, string>(new Func<IXtParameter, string>(ToolCommandBuilder.FormatParameter)));
            if (this.tool is XtAppendRasterZonalStatisticsTool)
            {
                // For an append-zonal-statistics tool that is not also an extract tool, the list
                // is rebuilt without output-direction parameters.
                if (!(this.tool is XtExtractRasterZonalStatisticsTool))
                    arguments = string.Join(
                        separator,
                        this.parameters.Where<IXtParameter>(p => p.ParamType != XtParameterType.Boolean)
                            .Where<IXtParameter>(p => p.Direction != XtParameterDirection.Output)
                            .Select<IXtParameter, string>(new Func<IXtParameter, string>(ToolCommandBuilder.FormatParameter)));
            }

            if (this.tool is XtAggregate2TableTool)
            {
                // The argument text is split on commas and only the leading pieces are kept: seven
                // for the aggregate-features tool, four for other aggregate-to-table tools.
                string[] values = arguments.Split(',');
                if (this.tool is XtAggregateFeaturesTool)
                    arguments = string.Join(separator, values, 0, 7);
                else
                    arguments = string.Join(separator, values, 0, 4);
            }

            string suffix = StringLookup.Decrypt("", 58056);
            // The final line combines the tool's GpName plus a looked-up suffix with the joined
            // arguments.
            stringBuilder.AppendFormat(StringLookup.Decrypt("", 60641), this.tool.GpName + suffix, arguments);
            return stringBuilder.ToString();
        }

        /// <summary>
        /// An empty parameter, or a string-value parameter whose AddField is false, is written as a
        /// looked-up placeholder instead of its ValueAsText.
        /// </summary>
        private static string FormatParameter(IXtParameter parameter)
        {
            XtStringValueParameter stringValueParameter = parameter as XtStringValueParameter;
            string text = parameter.IsEmpty || (stringValueParameter != null && !stringValueParameter.AddField) ? StringLookup.Decrypt("", 57634) : parameter.ValueAsText;
            // For input parameters, a non-empty DataSourceFullPath that differs from the chosen
            // text replaces it.
            if (parameter.Direction == XtParameterDirection.Input && !string.IsNullOrEmpty(parameter.DataSourceFullPath) && string.Compare(parameter.DataSourceFullPath, text) != 0)
                text = parameter.DataSourceFullPath;
            // Band-map and multi-layer values keep their directory separators and get a looked-up
            // substring replacement; all others switch to forward slashes.
            if (!(parameter is XtBandMapParameter) && !(parameter is XtMultiLayerParameter))
                text = text.Replace(Path.DirectorySeparatorChar, '/');
            else
                text = text.Replace(StringLookup.Decrypt("", 63417), StringLookup.Decrypt("", 58755));
            return StringLookup.Decrypt("", 62723) + text + StringLookup.Decrypt("", 62723);
        }

        private static string GetScriptPath()
        {
            // The script is expected directly under the configured application directory.
            return Path.Combine(ConfigurationManager.AppDirectory, StringLookup.Decrypt("", 59005));
        }
    }
}
