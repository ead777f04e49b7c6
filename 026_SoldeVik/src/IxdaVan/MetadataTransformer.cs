/*
 * Runs XSLT stylesheets over metadata XML text in three ways: through the MSXML processor, through
 * the .NET XslCompiledTransform, or through geoprocessing tools that work on temporary files. The
 * direct XSLT paths register one COM helper object from CreateDateTimeHelper as an extension
 * object, so that stylesheets can call it. ExecuteGeoprocessor first calls RunGeoprocessorOnFile
 * to run one tool with stylesheetPath, then passes that tool's output file to a second tool with
 * xsltPath and reads the result back as UTF-8 text. The geoprocessing methods delete their
 * temporary files in finally blocks, and they log failures and return an empty string instead of
 * throwing; the direct XSLT methods can throw.
 */
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Geoprocessor;
using MSXML2;
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Xsl;

namespace IxdaVan
{
    internal class MetadataTransformer
    {
        private const string MetadataNamespace = "http://www.esri.com/metadata/";
        private const string MetadataResourceNamespace = "http://www.esri.com/metadata/res/";

        public static string TransformXml(string xsltPath, string xml)
        {
            // XSLTemplate.stylesheet only accepts a free-threaded DOM. Setting async to false
            // makes load block until it finishes, so parseError is final when it is checked.
            FreeThreadedDOMDocument30Class stylesheet = new FreeThreadedDOMDocument30Class
            {
                async = false,
                validateOnParse = false
            };
            stylesheet.load(xsltPath);
            // A nonzero errorCode means the stylesheet did not parse. The message is formatted
            // with the parser's reason and code.
            if (stylesheet.parseError.errorCode != 0)
            {
                throw new XmlException(string.Format((IFormatProvider)CultureInfo.InvariantCulture, StringLookup.Decrypt("包婾奋Ÿ劌妖娈效娙院捶〤孨挩软蹬摊嵡", 59657), new object[]
                {
                    stylesheet.parseError.reason,
                    stylesheet.parseError.errorCode
                }));
            }

            // The template compiles the stylesheet once. The processor it creates holds the input
            // and the extension objects for this run.
            IXSLProcessor processor = new XSLTemplate30Class
            {
                stylesheet = stylesheet
            }.createProcessor();
            if (processor == null)
            {
                throw new System.Xml.Xsl.XsltException(StringLookup.Decrypt("包婾奋Ÿ劌妆娳奯娶娈孾挪凔崣", 61635));
            }

            // With resolveExternals off, parsing the input does not fetch its DTD or external
            // entities.
            DOMDocument30Class document = new DOMDocument30Class
            {
                async = false,
                validateOnParse = false,
                resolveExternals = false
            };
            document.loadXML(xml);
            if (document.parseError.errorCode != 0)
            {
                throw new XmlException(string.Format((IFormatProvider)CultureInfo.InvariantCulture, StringLookup.Decrypt("包婾奋Ÿ劌妖娈效娙院捶〤孨挩软蹬摊嵡", 59657), new object[]
                {
                    document.parseError.reason,
                    document.parseError.errorCode
                }));
            }

            // The same helper instance is registered under two namespace URIs, so stylesheets
            // using either namespace reach one object.
            object dateTimeHelper = CreateDateTimeHelper();
            processor.addObject(dateTimeHelper, StringLookup.Decrypt("字妺奋Ÿ劌妾娥奯娶娈孾挪凔崣", 61097));
            processor.addObject(dateTimeHelper, StringLookup.Decrypt("包婾奋Ÿ劌妖娈效娙院捶", 60601));
            processor.input = document;
            processor.transform();
            // The result is cast with as, so a non-string output becomes null instead of throwing.
            return processor.output as string;
        }

        public static string ExecuteGeoprocessor(string xml, string stylesheetPath, string xsltPath)
        {
            // Only xsltPath is checked here. If stylesheetPath is missing, RunGeoprocessorOnFile
            // returns an empty string, and File.Exists("") is false, so the code falls back to the
            // raw xml.
            if (string.IsNullOrEmpty(xml) || !File.Exists(xsltPath))
            {
                return string.Empty;
            }

            // When the first tool succeeds, its output file becomes this tool's input. Either way,
            // inputPath is a temporary file that the finally block deletes.
            string inputPath = RunGeoprocessorOnFile(xml, stylesheetPath);
            if (!File.Exists(inputPath))
            {
                try
                {
                    inputPath = CreateTemporaryXml(xml);
                }
                catch (Exception ex)
                {
                    SoldeVik.IxdaVan.Logging.Logger.Error(ex, StringLookup.Decrypt("字妺奋Ÿ劔姥妲娪嬩捳宍孇换捕娷攫娈孾挍崔", 58539));
                    return string.Empty;
                }
            }

            Geoprocessor geoprocessor = new Geoprocessor
            {
                AddOutputsToMap = false,
                LogHistory = false,
                OverwriteOutput = true
            };
            ITrackCancel trackCancel = new CancelTrackerClass
            {
                CancelOnClick = false,
                CancelOnKeyPress = false
            };
            // GetTempFileName creates a unique .tmp file on disk. Only the changed-extension path
            // is handed to the tool as its output.
            string outputPath = Path.ChangeExtension(Path.GetTempFileName(), StringLookup.Decrypt("怫姻嬬", 60734));
            // The tool receives four arguments in order: input file, stylesheet, output file, and
            // a null fourth argument.
            IVariantArray parameters = new VarArrayClass();
            parameters.Add(inputPath);
            parameters.Add(xsltPath);
            parameters.Add(outputPath);
            parameters.Add(null);

            try
            {
                IGeoProcessorResult result = (IGeoProcessorResult)geoprocessor.Execute(StringLookup.Decrypt("快妢娞奕娻孾挍崔崣", 62680), parameters, trackCancel);
                // Any status other than success falls through past the finally block and returns
                // an empty string. The output is read before the finally block deletes the file.
                if (result.Status == esriJobStatus.esriJobSucceeded)
                {
                    return File.ReadAllText(outputPath, Encoding.UTF8);
                }
            }
            catch (Exception ex)
            {
                SoldeVik.IxdaVan.Logging.Logger.Error(ex, StringLookup.Decrypt("值娵娪娫悐", 61938));
            }
            finally
            {
                // Each file is deleted in its own try, so a failure on the input file does not
                // skip deleting the output file.
                try
                {
                    File.Delete(inputPath);
                }
                catch (Exception ex)
                {
                    SoldeVik.IxdaVan.Logging.Logger.Error(ex, StringLookup.Decrypt("字妺奋Ÿ劔姥妲娪嬩捳宍孇换捕娷攫娈", 59722));
                }
                try
                {
                    File.Delete(outputPath);
                }
                catch (Exception ex)
                {
                    SoldeVik.IxdaVan.Logging.Logger.Error(ex, StringLookup.Decrypt("包婾奋Ÿ劙威威姦娐姦奯娳嬨逐嬬", 58669));
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// On success this returns the path of the tool's output file, and the caller then owns
        /// that file. ExecuteGeoprocessor deletes it as its own input. On any failure it returns an
        /// empty string.
        /// </summary>
        public static string RunGeoprocessorOnFile(string xml, string stylesheetPath)
        {
            if (string.IsNullOrEmpty(xml) || !File.Exists(stylesheetPath))
            {
                return string.Empty;
            }

            string inputPath;
            try
            {
                inputPath = CreateTemporaryXml(xml);
            }
            catch (Exception ex)
            {
                SoldeVik.IxdaVan.Logging.Logger.Error(ex, StringLookup.Decrypt("字妺奋Ÿ劔姥妲娪嬩捳宍孇换捕娷攫娈孾挍崔", 62295));
                return string.Empty;
            }

            Geoprocessor geoprocessor = new Geoprocessor
            {
                AddOutputsToMap = false,
                LogHistory = false,
                OverwriteOutput = true
            };
            ITrackCancel trackCancel = new CancelTrackerClass
            {
                CancelOnClick = false,
                CancelOnKeyPress = false
            };
            // The parameter order matches ExecuteGeoprocessor: input file, stylesheet, output
            // file, null.
            IVariantArray parameters = new VarArrayClass();
            try
            {
                string outputPath = Path.GetTempFileName();
                parameters.Add(inputPath);
                parameters.Add(stylesheetPath);
                parameters.Add(outputPath);
                parameters.Add(null);
                IGeoProcessorResult result = (IGeoProcessorResult)geoprocessor.Execute(StringLookup.Decrypt("态娓妶妭姉姊娻忊娥姑妺姊娻嬨悯娺娗娓孪姊娶姌娨嬨", 59263), parameters, trackCancel);
                // On a failed status the output file is deleted here, because only the success
                // path hands it to the caller.
                if (result.Status != esriJobStatus.esriJobSucceeded)
                {
                    File.Delete(outputPath);
                }
                else
                {
                    return outputPath;
                }
            }
            catch (Exception ex)
            {
                SoldeVik.IxdaVan.Logging.Logger.Error(ex, StringLookup.Decrypt("过娨姉奣嬪娶嬨娷奸奕嬨娽奣孞换捕娷攫娈嬨威嬟娫娥启", 59688));
            }
            finally
            {
                // The finally block removes only the temporary input file. The output file stays
                // for the caller on success.
                try
                {
                    File.Delete(inputPath);
                }
                catch (Exception ex)
                {
                    SoldeVik.IxdaVan.Logging.Logger.Error(ex, StringLookup.Decrypt("味娰静悼娰姞姎姙嬨攼奐姊娦姉姊嬨静娰娻娰姑姊姫姑", 61555));
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// GetTempFileName makes a unique empty file, which is then overwritten. Encoding.UTF8
        /// writes a byte-order mark before the text.
        /// </summary>
        private static string CreateTemporaryXml(string xml)
        {
            string tempPath = Path.GetTempFileName();
            File.WriteAllText(tempPath, xml, Encoding.UTF8);
            return tempPath;
        }

        /// <summary>
        /// Returns null, not an empty string, when the input is empty or the stylesheet file is
        /// missing.
        /// </summary>
        public static string ApplyMetadataStylesheet(string xsltPath, string xml)
        {
            if (string.IsNullOrEmpty(xml) || !File.Exists(xsltPath))
            {
                return null;
            }

            try
            {
                // The property set writes embedded images into the temp directory and returns
                // reworked XML. If this step throws, the error is logged and the unchanged xml
                // continues to the transform.
                XmlPropertySetClass propertySet = new XmlPropertySetClass();
                (propertySet as IXmlPropertySet2).SetXml(xml);
                object images;
                (propertySet as IXmlPropertySet2).TransformImages(Path.GetTempPath(), out images);
                xml = (propertySet as IXmlPropertySet2).GetXml(StringLookup.Decrypt("挤嬨包婾奋Ÿ劌妆娳奯娶娈", 62845));
            }
            catch (Exception ex)
            {
                SoldeVik.IxdaVan.Logging.Logger.Error(ex, StringLookup.Decrypt("挤嬨狳奡值嬨姐奯姶嬨嬤奭孞换捕娷攫娈", 60516));
            }

            // A null XmlResolver keeps LoadXml from resolving external references in the input.
            XmlDocument input = new XmlDocument
            {
                PreserveWhitespace = true,
                XmlResolver = null
            };
            input.LoadXml(xml);

            object dateTimeHelper = CreateDateTimeHelper();
            XsltArgumentList arguments = new XsltArgumentList();
            arguments.AddExtensionObject(StringLookup.Decrypt("字妺奋Ÿ劌妾娥奯娶娈孾挪凔崣", 61097), dateTimeHelper);
            arguments.AddExtensionObject(StringLookup.Decrypt("包婾奋Ÿ劌妖娈效娙院捶", 60601), dateTimeHelper);

            XmlDocument output = new XmlDocument
            {
                PreserveWhitespace = true
            };
            // The writer appends the result straight into the output document. It is disposed at
            // the end of the using block, which flushes the writes before the resource strings are
            // substituted.
            using (XmlWriter writer = output.CreateNavigator().AppendChild())
            {
                XslCompiledTransform transform = new XslCompiledTransform();
                // TrustedXslt enables the document() function and embedded script. The
                // XmlUrlResolver lets the stylesheet load its imports and includes.
                transform.Load(xsltPath, XsltSettings.TrustedXslt, new XmlUrlResolver());
                transform.Transform(input.CreateNavigator(), arguments, writer);
            }
            // Resource strings are replaced inside the output document before its InnerXml is
            // returned.
            ESRI.ArcGIS.Metadata.Editor.Utils.SubstituteXsltResourceStrings(output);
            return output.InnerXml;
        }

        /// <summary>
        /// Unlike the static methods, this is an instance method and registers only the first
        /// namespace. The stylesheet is loaded with default settings, so document() and script are
        /// not enabled.
        /// </summary>
        public string TransformToString(string xsltPath, string xml)
        {
            if (string.IsNullOrEmpty(xml) || !File.Exists(xsltPath))
            {
                return null;
            }

            StringBuilder builder = new StringBuilder();
            XmlWriterSettings settings = new XmlWriterSettings
            {
                Encoding = Encoding.UTF8,
                Indent = true
            };
            // The writer fills the StringBuilder, and Indent formats the result with line breaks
            // and indentation.
            using (XmlWriter writer = XmlWriter.Create(builder, settings))
            {
                XsltArgumentList arguments = new XsltArgumentList();
                object dateTimeHelper = Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid(StringLookup.Decrypt("", 59801))));
                arguments.AddExtensionObject(StringLookup.Decrypt("字妺奋Ÿ劌妾娥奯娶娈孾挪凔崣", 61097), dateTimeHelper);
                using (XmlReader reader = XmlReader.Create(new StringReader(xml)))
                {
                    XslCompiledTransform transform = new XslCompiledTransform();
                    transform.Load(xsltPath);
                    transform.Transform(reader, arguments, writer);
                }
            }
            return builder.ToString();
        }

        /// <summary>
        /// Each call creates a new COM instance from a class ID, so the transforms do not share
        /// helper state.
        /// </summary>
        private static object CreateDateTimeHelper()
        {
            return Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid(StringLookup.Decrypt("逢嬨姞姕坭爝嬸嬩姶捫奸矯媀嵝拑", 63449))));
        }
    }
}
