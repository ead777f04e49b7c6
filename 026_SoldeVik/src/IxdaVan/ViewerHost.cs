using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace IxdaVan
{
	internal class ViewerHost : IDisposable
	{
		private const string HTMLImages_Regex = "<img\\s.*src\\s*=\\s*\"(?<EmbededImageHeader>data:image.*,)(?<Base64Image>[^\"]*)\".*>";

		// The file containing the HTML report
		private readonly string _reportContentFilePath;

		// Temporary image files embedded into the report
		private readonly List<string> _embeddedResourceTempFiles = new List<string>();

		#region constructor and dispose

		/// <summary>
		/// New instances by default should be set with this default constructor.
		/// </summary>
		public ViewerHost()
		{
			// Set up the file to hold the HTML content of the report
			string tempFileName = Path.GetTempFileName();
			try
			{
				File.Delete(tempFileName);
			}

			catch (Exception ex)
			{
				SoldeVik.IxdaVan.Logging.Logger.Error(ex);
			}

			_reportContentFilePath = tempFileName + ".html";
		}

		/// <summary>
		/// Finalize for garbage collection calls.
		/// </summary>
		~ViewerHost()
		{
			Dispose(false);
		}

		public string FilePath
		{
			get { return _reportContentFilePath; }
		}

		/// <summary>
		/// The IDisposable.Dispose method should not be overridable.  Therefore it's not marked
		/// as virtual.  Override the Dispose(bool IsDisposing) to include resource release.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			RemoveEmbeddedImagesFromHtml();

			// Cleanup the file holding the Report
			try
			{
				File.Delete( _reportContentFilePath);
			}

			catch (Exception ex)
			{
				SoldeVik.IxdaVan.Logging.Logger.Error(ex);
			}
		}

		#endregion constructor and dispose

		public void ExtractEmbeddedImages(string html)
		{
			try
			{
				RemoveEmbeddedImagesFromHtml();

				StringBuilder sb = new StringBuilder();
				int startIndex = 0;
				foreach (Match m in _htmlImageMatcher.Matches(html))
				{
					using (Image img = MetadataEditor.Common.Utils.ImageConverter.Base64ToImage(m.Groups["Base64Image"].Value))
					{
						if (img == null)
						{ continue;}

						// write the image out to a temp file
						string tempFilePath = Path.GetTempFileName();
						img.Save(tempFilePath);

						// remember it
						_embeddedResourceTempFiles.Add(tempFilePath);

						// Replace Base64 Imgage with path to temp file
						sb.Append(html.Substring(startIndex, m.Groups["Base64Image"].Index - startIndex));
						sb.Append(tempFilePath); //Replace the image base to the temp file
						startIndex = m.Groups["Base64Image"].Index + m.Groups["Base64Image"].Length;
					}
				}

				if (startIndex == 0) // no match
				{
					File.WriteAllText(_reportContentFilePath, html);	
				}
				else
				{
					// Add the remainder of the html
					sb.Append(html.Substring(startIndex, html.Length - startIndex));
					File.WriteAllText(_reportContentFilePath, sb.ToString());
				}
			}
			catch (Exception ex)
			{
				SoldeVik.IxdaVan.Logging.Logger.Error(ex);
				// Still set the report html, just in case
				File.WriteAllText(_reportContentFilePath, html);
			}
		}

		public void WriteHtmlReport(string text)
		{
			RemoveEmbeddedImagesFromHtml();

			StringBuilder sb = new StringBuilder();
			sb.AppendLine("<html>");
			sb.AppendLine("<head>");
			sb.AppendLine(StringLookup.Lookup("", 59757));
			sb.AppendLine("</head>");
			sb.AppendLine("<body>");
			sb.AppendLine("<pre>");
			sb.AppendLine(System.Web.HttpUtility.HtmlEncode(text));
			sb.AppendLine("</pre>");
			sb.AppendLine("</body>");
			sb.AppendLine("</html>");

			File.WriteAllText(_reportContentFilePath, sb.ToString());
		}

		private void RemoveEmbeddedImagesFromHtml()
		{
			foreach (string resource in _embeddedResourceTempFiles)
			{
				//remove the temp file
				try
				{
					if (File.Exists(resource))
					{
						File.Delete(resource);
					}
				}
				catch (Exception ex)
				{
					SoldeVik.IxdaVan.Logging.Logger.Error(ex);
				}
			}
			_embeddedResourceTempFiles.Clear();			
		}

		private static readonly Regex _htmlImageMatcher = new Regex(HTMLImages_Regex, RegexOptions.IgnoreCase | RegexOptions.Compiled);

	}
}
