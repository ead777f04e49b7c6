/*
 * Writes HTML to one temporary file whose path is fixed at construction. WriteHtml swaps embedded
 * base64 image data for paths of temp image files, and WriteMessage writes a fixed page around
 * encoded text. Each write first deletes the images of the previous write, and Dispose or the
 * finalizer deletes the images and the HTML file.
 */
namespace ResourceLoading
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Web;
    using SoldeVik.Utils.Logging;

    internal class HtmlReportWriter : IDisposable
    {
        private static readonly Regex ImageTagRegex = new Regex(ResourceLoader.LookupString(43328), RegexOptions.IgnoreCase|RegexOptions.Compiled);
        private readonly string _filePath;
        /// <summary>
        /// Temp image files from the last WriteHtml call; emptied by DeleteImageFiles.
        /// </summary>
        private readonly List<string> _imageFiles = new List<string>();
        public HtmlReportWriter()
        {
            // GetTempFileName creates an empty file to reserve a unique name; that file is
            // deleted, logging failures, and a suffix is appended to form the path actually
            // written.
            string fileName = Path.GetTempFileName();
            try
            {
                File.Delete(fileName);
            }
            catch(Exception ex)
            {
                Logger.Error(ex);
            }     
            _filePath = fileName + ResourceLoader.LookupString(43659);
        }
        ~HtmlReportWriter()
        {
            this.Dispose(false);
        }
        public string OutputPath
        {
            get
            {
                return this._filePath;
            }
        }
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Ignores disposing, so the same deletion runs from both Dispose and the finalizer;
        /// failures are logged, not thrown.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            this.DeleteImageFiles();
            try
            {
                File.Delete(this._filePath);
            }
            catch(Exception ex)
            {
                Logger.Error(ex);
            }
        }
        public void WriteHtml(string raw)
        {
            try
            {
                this.DeleteImageFiles();
                StringBuilder builder = new StringBuilder();
                // Marks how much of raw has been copied. For each match whose data group decodes
                // to an image, the text from the other group's start to the data group's end
                // becomes the saved image's path; matches that don't decode stay as they are.
                int startIndex = 0;
                foreach(Match match in ImageTagRegex.Matches(raw))
                {
                    Image image = MetadataEditor.Common.Utils.ImageConverter.Base64ToImage(match.Groups[ResourceLoader.LookupString(43649)].Value);
                    if(image == null)
                    {
                        continue;
                    }
                    try
                    {
                        string tempFileName = Path.GetTempFileName();
                        image.Save(tempFileName);
                        this._imageFiles.Add(tempFileName);
                        builder.Append(raw.Substring(startIndex, match.Groups[ResourceLoader.LookupString(43677)].Index - startIndex));
                        builder.Append(tempFileName);
                        // Example: a first group at 10 and a data group at 20 with length 30 give
                        // raw[0..10), then the path, and copying resumes at 50.
                        startIndex = match.Groups[ResourceLoader.LookupString(43649)].Index + match.Groups[ResourceLoader.LookupString(43649)].Length;
                    }
                    finally
                    {
                        if(image != null)
                        {
                            image.Dispose();
                        }
                    }
                }
                // Stays 0 when no image was replaced, so raw is written unchanged.
                if(startIndex != 0)
                {
                    builder.Append(raw.Substring(startIndex, raw.Length - startIndex));
                    File.WriteAllText(this._filePath, builder.ToString());
                }
                else
                {
                    File.WriteAllText(this._filePath, raw);
                }
            }
            catch(Exception ex)
            {
                // On any failure the original raw text is written, without replacements.
                Logger.Error(ex);
                File.WriteAllText(this._filePath, raw);
            }
        }

        public void WriteMessage(string content)
        {
            DeleteImageFiles();
            StringBuilder builder = new StringBuilder();
            builder.AppendLine(ResourceLoader.LookupString(43680));
            builder.AppendLine(ResourceLoader.LookupString(43687));
            builder.AppendLine(ResourceLoader.LookupString(43710));
            builder.AppendLine(ResourceLoader.LookupString(43763));
            builder.AppendLine(ResourceLoader.LookupString(43275));
            builder.AppendLine(ResourceLoader.LookupString(43303));
            // Encoded so markup in the message is shown as text.
            builder.AppendLine(HttpUtility.HtmlEncode(content));
            builder.AppendLine(ResourceLoader.LookupString(43323));
            builder.AppendLine(ResourceLoader.LookupString(43312));
            builder.AppendLine(ResourceLoader.LookupString(43336));
            File.WriteAllText(this._filePath, builder.ToString());
        }

        private void DeleteImageFiles()
        {
            // Each file is deleted on its own, so a logged failure doesn't stop the rest.
            foreach(string str2 in this._imageFiles)
            {
                try
                {
                    if(File.Exists(str2))
                    {
                        File.Delete(str2);
                    }
                }
                catch(Exception ex)
                {
                    Logger.Error(ex);
                }
            }
            this._imageFiles.Clear();
        }
    }

}
