/*
 * Finds, names and loads the XSL templates used for HTML export. GetTemplateFileNames resolves the
 * templates directory and searches it recursively for .xsl files. GetTemplateName turns a template
 * path into a display name. GetTransform compiles either a template file or the built-in default
 * template content.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Xsl;
using SoldeVik.Utils.Logging;
using BriteTra.Resources;

namespace BriteTra.Executors
{
    public static class XslTemplateManager
    {
        private const string Extension = ".xsl";

        public static string DefaultTemplateContent
        {
            get {
                return Resource.DefaultTemplate;
            }
        }

        public static string DefaultTemplateName
        {
            get {
                return Resource.Default_Template_Title;
            }
        }

        public static string[] GetTemplateFileNames()
        {
            try {
                string path = BriteTra.Commands.Export2HtmlCmd.ExportHtmlTemplatesDirectory;
                // A path that GetFullPath changes is treated as relative. A leading separator, as
                // in "\Templates", is stripped first so that Path.Combine does not return it
                // unchanged, and the result is anchored at the executing assembly's directory.
                if (!string.Equals(Path.GetFullPath(path), path, StringComparison.OrdinalIgnoreCase)) {
                    if (Path.IsPathRooted(path)) {
                        String root = Path.GetPathRoot(path);
                        if (root.Length >= 1
                                && (root[0] == Path.DirectorySeparatorChar
                                    || root[0] == Path.AltDirectorySeparatorChar)) {
                            path = path.Substring(1);
                        }
                    }
                    path = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), path);
                }
                if (Directory.Exists(path)) {
                    return Directory.GetFiles(path, '*' + Extension, SearchOption.AllDirectories);
                }
            } catch (Exception ex) {
                Logger.Error(ex, "Error while looking for XSL templates");
            }
            return new string[0];
        }

        public static string GetTemplateName(string templateFileName)
        {
            if (string.IsNullOrEmpty(templateFileName)) {
                throw new ArgumentNullException("templateFileName");
            }
            var templateName = Path.GetFileName(templateFileName);
            // The match ignores case, so "Monthly_Report.XSL" becomes "Monthly Report". A name
            // without ".xsl" gives -1 here, and Substring then throws.
            var extIndex = templateName.LastIndexOf(Extension, StringComparison.OrdinalIgnoreCase);
            return templateName.Substring(0, extIndex).Replace('_', ' ');
        }

        public static XslCompiledTransform GetTransform(string fileName = "")
        {
            // An empty or nonexistent fileName, which is the default, makes it load
            // DefaultTemplateContent.
            using (TextReader reader = System.IO.File.Exists(fileName) ? new StreamReader(fileName) : (TextReader)new StringReader(DefaultTemplateContent)) {
                using (var xslReader = new XmlTextReader(reader)) {
                    // With no resolver, the reader does not fetch external resources while the
                    // stylesheet loads.
                    xslReader.XmlResolver = null;
                    var template = new XslCompiledTransform();
                    template.Load(xslReader);
                    return template;
                }
            }
        }
    }
}
