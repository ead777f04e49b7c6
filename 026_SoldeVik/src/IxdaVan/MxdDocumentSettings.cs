/*
 * Builds a read-only snapshot of an open map document. Read takes the document path from the host
 * application, copies values from the document info into the inherited MapDocumentInfo properties,
 * and adds the default database path, template paths, style gallery files, a title read from the
 * file on disk, and the map list. The helpers are static and usable alone. GetTemplatePaths and
 * ReadEmbeddedTitle swallow every exception and return what they collected, so a failed read gives
 * an empty list or string instead of an error.
 */
namespace IxdaVan
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Text;
    using System.Text.RegularExpressions;
    using ESRI.ArcGIS.ArcMapUI;
    using ESRI.ArcGIS.Carto;
    using ESRI.ArcGIS.Catalog;
    using ESRI.ArcGIS.Display;
    using ESRI.ArcGIS.Framework;
    using BriteTra.DatasetAssociations;
    using BriteTra.ExtractMap;

    internal sealed class MxdDocumentSettings : MapDocumentInfo
    {
        /// <summary>
        /// Instances come only from Read, because the constructor is private.
        /// </summary>
        private MxdDocumentSettings()
        {
        }

        /// <summary>
        /// The path resolved from the parent application serves both as MxdFilePath and as the file
        /// that ReadEmbeddedTitle opens directly on disk.
        /// </summary>
        public static MxdDocumentSettings Read(IMxDocument mxDocument)
        {
            IApplication parent = ((IDocument)mxDocument).Parent;
            var document = ArcGisExtensions.GetApplicationDocumentPath(parent);
            var documentInfo = DocumentInfo.FromEsriDocumentInfo(document, (IDocumentInfo)mxDocument);
            var extractMapDocument = new MxdDocumentSettings
            {
                MxdFilePath = document
            };
            var esriGxCatalogDefaultDatabase = parent as IGxCatalogDefaultDatabase;
            // The parent application is cast to the catalog default-database interface, and
            // Manager receives that database's path name.
            extractMapDocument.Manager = esriGxCatalogDefaultDatabase.DefaultDatabaseName.PathName;
            var maps = mxDocument.Maps;
            extractMapDocument.Comments = ReadEmbeddedTitle(document);
            extractMapDocument.ExtraPaths = new ReadOnlyCollection<string>(GetTemplatePaths(parent));
            extractMapDocument.Revision = GetStyleGalleryFileNames(mxDocument);
            extractMapDocument.Title = documentInfo.DocumentTitle;
            extractMapDocument.RelativePaths = documentInfo.RelativePaths;
            extractMapDocument.Author = documentInfo.Author;
            extractMapDocument.Category = documentInfo.Category;
            extractMapDocument.HyperlinkBase = documentInfo.Comments;
            extractMapDocument.Credits = documentInfo.Credits;
            extractMapDocument.Keywords = documentInfo.Keywords;
            extractMapDocument.Subject = documentInfo.Subject;
            extractMapDocument.Company = documentInfo.HyperlinkBase;
            // Only the exported, saved and printed stamps pass through ConvertToDateTime; the next
            // three dates are copied as they are.
            extractMapDocument.CreatedDate = DocumentInfo.ConvertToDateTime(documentInfo.DateExported);
            extractMapDocument.ModifiedDate = DocumentInfo.ConvertToDateTime(documentInfo.DateSaved);
            extractMapDocument.LastPrintedDate = DocumentInfo.ConvertToDateTime(documentInfo.DatePrinted);
            extractMapDocument.ExpiresOn = documentInfo.DateCreated;
            extractMapDocument.ReviewedOn = documentInfo.DateModified;
            extractMapDocument.ApprovedOn = documentInfo.DateAccessed;
            extractMapDocument.IsCompressed = new bool?(documentInfo.SavePreview);
            // Maps are copied one by one into a list sized to Count and then wrapped read-only, so
            // later additions or removals in the document do not change this list.
            var num = maps.Count;
            var item = new List<IMap>(num);
            for (var i = 0; i < num; i++)
            {
                var map = maps[i];
                item.Add(map);
            }
            extractMapDocument.Maps = new ReadOnlyCollection<IMap>(item);
            return extractMapDocument;
        }

        /// <summary>
        /// Reads template paths by index; an exception from Templates or the indexer ends the loop
        /// and returns the paths read so far, possibly none.
        /// </summary>
        public static List<string> GetTemplatePaths(IApplication a)
        {
            var list = new List<string>();
            try
            {
                var templates = a.Templates;
                var num = templates.Count - 1;
                for (var i = 0; i < num; i++)
                {
                    list.Add(templates[i]);
                }
            }
            catch
            {
            }
            return list;
        }

        /// <summary>
        /// Returns the gallery's file names joined by newlines, for example "A", newline, "B" for
        /// two files. A null document or a gallery without the storage interface gives an empty
        /// string.
        /// </summary>
        public static string GetStyleGalleryFileNames(IMxDocument a)
        {
            if (a == null)
            {
                return string.Empty;
            }
            var storage = a.StyleGallery as IStyleGalleryStorage;
            if (storage != null)
            {
                var array = new string[storage.FileCount];
                for (var i = 0; i < array.Length; i++)
                {
                    array[i] = storage.get_File(i);
                }
                return string.Join(Environment.NewLine, array);
            }
            return string.Empty;
        }

        /// <summary>
        /// Tries two sources in turn: a named stream inside the document's compound storage, then a
        /// raw byte window of the file if the first gave nothing. A non-empty result equal to one
        /// of two known names is replaced by a default name.
        /// </summary>
        public static string ReadEmbeddedTitle(string a)
        {
            var text = string.Empty;
            ComFileHandle storage = null;
            IStream stream = null;
            try
            {
                Guid guid;
                storage = DocumentStorage.OpenStorage(a, FileAccessMode.Read, out guid);
                stream = MapDocumentInfo2.OpenStream(storage, Messages.MapItemsPropertySetName);
                text = MapDocumentInfo.ReadText(stream);
            }
            catch
            {
            }
            finally
            {
                // Both COM objects are released whether or not the read succeeded; the final
                // release drops every wrapper reference to the storage before the file is opened
                // again below.
                if (stream != null)
                {
                    Marshal.ReleaseComObject(stream);
                }
                if (storage != null)
                {
                    Marshal.FinalReleaseComObject(storage);
                }
            }
            if (string.IsNullOrEmpty(text))
            {
                try
                {
                    using (var fileStream = new FileStream(a, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        // Only bytes 1000 to 4499 are scanned, so a title outside that window is
                        // not found; a shorter file leaves the rest of the buffer zero.
                        var array = new byte[3500];
                        fileStream.Seek(1000L, SeekOrigin.Begin);
                        fileStream.Read(array, 0, 3500);
                        var encoding = Encoding.GetEncoding(Messages.GDBEncoding);
                        // The bytes are taken as UTF-8, converted to the configured encoding and
                        // decoded with it; the separators are then stripped so the pattern can
                        // match across them.
                        var array2 = Encoding.Convert(Encoding.UTF8, encoding, array);
                        var text2 = encoding.GetString(array2);
                        text2 = text2.Replace(Messages.DefinitionQueryPropertySetBlockSeparator, string.Empty).Replace(Messages.DefinitionPropertySetBlockSeparator0, string.Empty).Replace(Messages.DefinitionPropertySetBlockSeparator1, string.Empty).Replace(Messages.DefinitionPropertySetBlockSeparator12, string.Empty);
                        var regex = new Regex(Messages.DefinitionQueryRegexPropertyPattern);
                        var matches = regex.Matches(text2, 0);
                        if (matches != null && matches.Count != 0)
                        {
                            text = matches[0].Value;
                        }
                    }
                }
                catch
                {
                }
            }
            // When both sources are empty, the empty text is returned without the name
            // substitution.
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }
            if (text == Messages.DefinitionQueryPropertyMxdName)
            {
                text = Messages.DefinitionQueryDefaultName;
            }
            else if (text == Messages.DefinitionQueryPropertyMapXName)
            {
                text = Messages.DefinitionQueryDefaultName1;
            }
            return text;
        }
    }
}
