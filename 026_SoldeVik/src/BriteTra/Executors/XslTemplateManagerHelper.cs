using System;
using System.Collections.Generic;
using System.Linq;
using IxdaVan;

namespace BriteTra.Executors
{
    /// <summary>
    /// The XSL template manager helper. responsible on getting all the xsl templates from the 
    /// configured path. It returns the default template title and the templates that are in the 
    /// configured path.
    /// The parameter : XslTemplatesPath, can be relative path to the current application.
    /// </summary>
    internal sealed class XslTemplateManagerHelper
    {
        public static List<String> GetTemplates()
        {
            //files list.
            var files = new List<String>() {XslTemplates.DefaultTemplateTitle};
                files.AddRange(XslTemplates.GetTemplateFiles());

            return files;
        }
    }
}
