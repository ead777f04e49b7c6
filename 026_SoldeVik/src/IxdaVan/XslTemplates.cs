/*
 * Locates, names and loads the XSL templates used for HTML export. The template folder comes from
 * configuration; a folder that is not already a full path is resolved against the executing
 * assembly's directory. Template titles come from file names, and loading falls back to a built-in
 * default template when no file exists at the given path.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Xsl;
using SoldeVik.Utils.Configurator.Configs;
using SoldeVik.IxdaVan.Logging;
using XslTemplateManagerResources = BriteTra.Resources.Resource;

namespace IxdaVan
{
    internal static class XslTemplates
    {
        public static string DefaultTemplate => XslTemplateManagerResources.DefaultTemplate;
        public static string DefaultTemplateTitle => XslTemplateManagerResources.Default_Template_Title;

        /// <summary>
        /// Read from configuration on every access, so configuration changes take effect on the
        /// next call.
        /// </summary>
        internal static string TemplatesPath => Configs.Instance.Export2Html.XslTemplatesPath;

        private const string XslExtesion = ".xsl";

        public static string[] GetTemplateFiles()
        {
            try
            {
                var folder = TemplatesPath;

                // A path that GetFullPath would alter is treated as relative to the application.
                if (!Path.GetFullPath(folder).Equals(folder, StringComparison.OrdinalIgnoreCase))
                {
                    if (Path.IsPathRooted(folder))
                    {
                        var rootPath = Path.GetPathRoot(folder);

                        if (rootPath.Length >= 1 &&
                            (rootPath[0] == Path.DirectorySeparatorChar || rootPath[0] == Path.AltDirectorySeparatorChar))
                        {
                            // A path such as "\Templates" is rooted but not full; Path.Combine
                            // would discard the base directory for a rooted second argument, so
                            // the leading separator is removed first.
                            folder = folder.Substring(1);
                        }
                    }

                    folder = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), folder);
                }

                // Searches subfolders too; a missing folder yields an empty array.
                return Directory.Exists(folder)
                    ? Directory.GetFiles(folder, StringLookup.Decrypt("", 63646), SearchOption.AllDirectories)
                    : new string[0];
            }
            catch (Exception ex)
            {
                // Any failure is logged and reported as an empty array instead of being thrown.
                Logger.Error(ex, StringLookup.Decrypt("", 59889));
            }

            return new string[0];
        }

        public static string GetTemplateTitle(string path)
        {
            if (string.IsNullOrEmpty(path))
                throw new ArgumentNullException(StringLookup.Decrypt("", 62271));

            var templateTitle = Path.GetFileName(path);

            var index = templateTitle.LastIndexOf(StringLookup.Decrypt("", 59439), StringComparison.OrdinalIgnoreCase);

            // Cuts the name at the last match of the looked-up string and turns underscores into
            // spaces.
            return templateTitle.Substring(0, index).Replace('_', ' ');
        }

        public static XslCompiledTransform LoadTransform(string templatePath = "")
        {
            // The default empty path fails File.Exists, so calling with no argument loads the
            // built-in template.
            using (var reader = !File.Exists(templatePath) ? new StringReader(DefaultTemplate) : new StreamReader(templatePath) as TextReader)
            using (var xmlReader = new XmlTextReader(reader))
            {
                // With no resolver, the reader does not fetch external resources named in the
                // template.
                xmlReader.XmlResolver = null;
                var xsl = new XslCompiledTransform();
                xsl.Load(xmlReader);
                return xsl;
            }
        }
    }
}
