/*
 * Batch-processes the metadata of a set of layers, where each element is cast to IXtLayer and its
 * OriginalObject supplies the layer whose metadata is read. MetadataEraser deletes every property
 * from each layer's metadata property set and assigns the set back. HtmlMetadataExporter takes
 * each layer's metadata XML, copies its images to the output folder, optionally runs a first
 * stylesheet, then applies the HTML stylesheet and writes one UTF-8 file per layer. Both run
 * inside a TrackCancelHelper set up for one progress step per layer, check for cancellation before
 * any layer is touched, and log every failure except OperationCanceledException before rethrowing
 * it.
 */
namespace IxdaVan
{
    using ESRI.ArcGIS.Framework;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using SoldeVik.Common;
    using SoldeVik.Common.Converters;
    using SoldeVik.Utils.AL;
    using SoldeVik.IxdaVan.Core;
    using ESRI.ArcGIS.Geodatabase;
    using SoldeVik.IxdaVan.Logging;
    using ESRI.ArcGIS.esriSystem;
    using ESRI.ArcGIS.Catalog;
    using System.IO;
    using ESRI.ArcGIS.Geometry;
    using ESRI.ArcGIS.Display;
    using ESRI.ArcGIS.Carto;
    using System.Runtime.InteropServices;
    using System.Xaml;
    using System.Xml.XPath;
    using System.Xml.Xsl;
    using System.Text;
    using ESRI.ArcGIS.Geoprocessing;
    using BriteTra.Resources;
    using SoldeVik.IxdaVan.UI.WinFormsControls;
    using System.Windows;
    using ESRI.ArcGIS.ArcMapUI;
    using ESRI.ArcGIS.CatalogUI;
    using System.Xml.Serialization;
    using GongSolutions.Wpf.DragDrop;
    using System.Windows.Controls;
    using Workspace = ESRI.ArcGIS.Geodatabase.Workspace;
    using IxdaVan.Security;

    /// <summary>
    /// Erases the metadata of a set of layers
    /// </summary>
    internal sealed class MetadataEraser
    {
        /// <summary>
        /// The sequence is enumerated twice in each method, once by Count() and once by the
        /// foreach, and each element must be castable to IXtLayer or the cast throws.
        /// </summary>
        private IEnumerable<object> layers;

        /// <summary>
        /// Creates the eraser for the given layers
        /// </summary>
        /// <param name="layers"></param>
        public MetadataEraser(IEnumerable<object> layers)
        {
            this.layers = layers;
        }

        /// <summary>
        /// Deletes all metadata properties of each layer
        /// </summary>
        /// <param name="cancel">cancel object used to support user cancellation</param>
        public void EraseMetadata(ITrackCancel cancel = null)
        {
            // Any exception, including a failed cast, is logged here unless it is a cancellation,
            // and is then rethrown so the caller still sees it.
            try
            {
                using (var tracker = new TrackCancelHelper(cancel))
                {
                    // The count feeds both the progress message and the upper bound of the
                    // progress range, giving one step per layer.
                    int total = layers.Count();
                    // Cancellation is checked only once, before the loop; a cancel request raises
                    // UserCancelException.
                    tracker.VerifyCancellation<UserCancelException>();
                    tracker.Message = string.Format(Resource.BatchEraseMetadata_ProcessingMessage1, 0, total);
                    tracker.MinRange = 1;
                    tracker.MaxRange = total;
                    tracker.StepValue = 1;
                    tracker.Step();

                    foreach (var l in layers)
                    {
                        var dataset = ((IXtLayer)l).OriginalObject;
                        IMetadata metadata = MetadataStylesheetManager.GetLayerMetadata(dataset);
                        // A layer with no metadata, or whose metadata is not an IPropertySet, is
                        // skipped silently.
                        IPropertySet metadataPropertySet = (metadata != null) ? metadata.Metadata as IPropertySet : null;
                        if (metadataPropertySet != null)
                        {
                            object names, values;
                            metadataPropertySet.GetAllProperties(out names, out values);
                            var xmlPSet = metadataPropertySet as IXmlPropertySet2;
                            // If the names come back as anything other than an object array, the
                            // layer is left untouched.
                            var propertyNames = names as object[];
                            if (propertyNames != null)
                            {
                                foreach (object o in propertyNames)
                                {
                                    string p = o as string;
                                    // Properties are deleted only when the set also implements
                                    // IXmlPropertySet2; otherwise the loop removes nothing, but
                                    // the set is still assigned back below.
                                    if (xmlPSet != null)
                                    {
                                        xmlPSet.DeleteProperty(p);
                                    }
                                }
                                // Reassigning the modified property set hands it back to the
                                // metadata object rather than only changing the local reference.
                                metadata.Metadata = metadataPropertySet;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Cancellations are rethrown without logging, so a user cancel does not show up as
                // an error.
                if (!(e is OperationCanceledException))
                {
                    Logger.Error(e);
                }
                throw;
            }
        }
    }

    /// <summary>
    /// Exports the metadata of a set of layers to HTML files
    /// </summary>
    internal sealed class HtmlMetadataExporter
    {
        /// <summary>
        /// Namespace URIs of the metadata and metadata resource extension, which are the same
        /// values registered as literals in ExportMetadataToHtml.
        /// </summary>
        private const string MetadataNamespace = "http://www.esri.com/metadata/";

        private const string MetadataResourceNamespace = "http://www.esri.com/metadata/res/";

        private IEnumerable<object> layers;
        /// <summary>
        /// When true, an existing file with the target name is deleted; when false,
        /// GetUniqueFilePath picks a free name instead.
        /// </summary>
        private bool overwrite;
        private string outputPath;
        /// <summary>
        /// Optional first-pass stylesheet, taken from the xpath argument; when it is null or empty,
        /// the raw metadata XML goes straight to htmlStylesheet.
        /// </summary>
        private string metadataStylesheet;
        private string htmlStylesheet;

        /// <summary>
        /// Creates the exporter
        /// </summary>
        /// <param name="path">path</param>
        /// <param name="layers">layers</param>
        /// <param name="xpath">xpath</param>
        /// <param name="xslt">xslt</param>
        /// <param name="deleteFlag">flag if we should delete files before saving</param>
        public HtmlMetadataExporter(string path, IEnumerable<object> layers, string xpath, string xslt, bool deleteFlag)
        {
            this.layers = layers;
            this.outputPath = path;
            this.htmlStylesheet = xslt;
            this.overwrite = deleteFlag;
            metadataStylesheet = xpath;
        }

        /// <summary>
        /// Writes an HTML file with the metadata of each layer
        /// </summary>
        /// <param name="cancel">cancel object used to support user cancellation</param>
        public void ExportMetadataToHtml(ITrackCancel cancel = null)
        {
            try
            {
                using (var tracker = new TrackCancelHelper(cancel))
                {
                    int total = layers.Count();
                    tracker.VerifyCancellation<UserCancelException>();
                    tracker.Message = string.Format(Resource.BatchExportMetadataToHtml_ProcessingMessage, 0, total);
                    tracker.MinRange = 1;
                    tracker.MaxRange = total;
                    tracker.StepValue = 1;

                    // fix path
                    if (this.outputPath != null)
                    {
                        // The trimmed path is forced to end with a separator, so "C:\out" becomes
                        // "C:\out\", while a path already ending in "/" or "\" is kept as it is.
                        var path = this.outputPath = this.outputPath.Trim();
                        if (path.Length > 0)
                        {
                            var last = this.outputPath[this.outputPath.Length - 1];
                            if ((last != System.IO.Path.AltDirectorySeparatorChar) && (last != System.IO.Path.DirectorySeparatorChar))
                            {
                                this.outputPath = outputPath + System.IO.Path.DirectorySeparatorChar;
                            }
                        }
                    }
                    // build args for transform
                    var extension = CreateTransformExtension();

                    // One extension object instance is registered under both metadata namespaces.
                    var transform = new XsltArgumentList();
                    transform.AddExtensionObject("http://www.esri.com/metadata/", extension);
                    transform.AddExtensionObject("http://www.esri.com/metadata/res/", extension);
                    foreach (var l in layers)
                    {
                        var layer = (IXtLayer)l;
                        // Progress advances before the layer is processed, so it counts layers
                        // started, including those that end up producing no file.
                        tracker.Step();
                        var xml = MetadataStylesheetManager.GetLayerMetadata(layer.OriginalObject).Metadata as IXmlPropertySet2;
                        // Only metadata exposing IXmlPropertySet2 produces output; any other layer
                        // is passed over without a file.
                        if (xml != null)
                        {
                            var inXML = xml.GetXml("");
                            // Images are transformed on a separate XmlPropertySetClass copy loaded
                            // from the XML; if that fails, the error is logged and the original
                            // XML is used unchanged.
                            try
                            {
                                var p = new XmlPropertySetClass();
                                p.SetXml(inXML);
                                p.TransformImages(outputPath, out object imported);
                                inXML = p.GetXml("");
                            }
                            catch (Exception ex)
                            {
                                Logger.Error(ex);
                            }
                            string html = inXML;
                            // The first stylesheet is tried with ApplyMetadataStylesheet and,
                            // failing that, with TransformXml; if both throw, html keeps the
                            // untransformed metadata XML.
                            if (!string.IsNullOrEmpty(metadataStylesheet))
                            {
                                try
                                {
                                    html = MetadataTransformer.ApplyMetadataStylesheet(metadataStylesheet, inXML);
                                }
                                catch
                                {
                                    try
                                    {
                                        html = MetadataTransformer.TransformXml(metadataStylesheet, inXML);
                                    }
                                    catch (Exception)
                                    {
                                        // do nothing
                                    }
                                }
                            }

                            // The base name gets ".html" through ChangeExtension, so "Roads"
                            // becomes "Roads.html"; without overwrite, an existing Roads.html
                            // leads to "Roads_1.html".
                            var baseName = this.GetLayerFileName(layer.OriginalObject);
                            var fullName = System.IO.Path.Combine(outputPath, System.IO.Path.ChangeExtension(baseName, ".html"));
                            if (this.overwrite)
                            {
                                if (System.IO.File.Exists(fullName))
                                    System.IO.File.Delete(fullName);
                            }
                            else
                            {
                                fullName = GetUniqueFilePath(outputPath, baseName, ".html");
                            }

                            // The HTML stylesheet has no local catch, so a failure here ends the
                            // whole batch through the outer handler, and layers already written
                            // stay on disk.
                            var xhtml = MetadataTransformer.ApplyMetadataStylesheet(htmlStylesheet, html);
                            File.WriteAllText(fullName, xhtml, Encoding.UTF8);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                if (!(e is OperationCanceledException))
                {
                    Logger.Error(e);
                }
                throw;
            }
        }

        /// <summary>
        /// A feature layer is named after the unqualified name of its feature class, built from
        /// that dataset's workspace and name, with nulls passed when the feature class is not an
        /// IDataset; otherwise, or when that name is null, the layer's own Name is used, and an
        /// object that is not an ILayer makes the cast throw.
        /// </summary>
        private string GetLayerFileName(object layer)
        {
            if (layer is IFeatureLayer flayer)
            {
                var fclassForWksp = flayer.FeatureClass as IDataset;
                var unqualifiedName = DatasetUtils.GetUnqualifiedDatasetName(
                    (fclassForWksp != null) ? fclassForWksp.Workspace : null,
                    (fclassForWksp != null) ? fclassForWksp.Name : null);
                if (unqualifiedName != null)
                    return unqualifiedName;
            }
            return ((ILayer)layer).Name;
        }

        /// <summary>
        /// A new COM instance is created from its CLSID through Activator on each export call.
        /// </summary>
        private static object CreateTransformExtension()
        {
            // create transform extension object
            return Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("{7C4638D9-58FE-465a-B9AB-9638EE6574BE}")));
        }

        /// <summary>
        /// Returns a file path that does not exist yet
        /// </summary>
        /// <param name="path">path to the directory in which to store the unique file name</param>
        /// <param name="name">
        /// desired name of the file (without extension). If not unique, a number is
        /// appended until the name is unique in the specified directory
        /// </param>
        /// <param name="extension">
        /// extension to give the file name. If not specified or null, the name is
        /// used without changing its extension.
        /// </param>
        public static string GetUniqueFilePath(string path, string name, string extension = null)
        {
            // Null and empty strings are both rejected with ArgumentNullException, for the
            // directory as well as the name.
            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentNullException("path");
            }
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }

            // Attempt 0 uses the plain name, then attempts go name_1, name_2 and so on, and the
            // first path that does not exist is returned; the loop has no upper bound.
            var fmt = name + "_{0}";
            for (int i = 0; ; i++)
            {
                string fullName = System.IO.Path.Combine(path, (i == 0) ? name : string.Format(fmt, i));
                if (!string.IsNullOrEmpty(extension))
                {
                    // An extension given without a leading dot gets one, so "html" and ".html"
                    // both give "Roads.html".
                    fullName = System.IO.Path.ChangeExtension(fullName, extension.StartsWith(".") ? extension : "." + extension);
                }
                if (!File.Exists(fullName))
                {
                    return fullName;
                }
            }
        }
    }
}
