/*
 * Holds document metadata for an ArcGIS map document and converts it to and from the ESRI
 * IDocumentInfo and IDocumentInfo2 interfaces, which the class also implements itself. Descriptive
 * fields such as author and title are plain properties. The file dates, size, folder and name are
 * read lazily from the file system using the Path given at construction, and are then cached in
 * backing fields. FromEsriDocumentInfo and FromEsriDocumentInfo2 build an instance from an ESRI
 * object, CopyToEsriDocumentInfo writes the editable fields back, and ConvertToDateTime turns ESRI
 * date objects into nullable DateTime values. Failures while reading the file or converting dates
 * are logged and yield null instead of throwing.
 */
using System;
using SoldeVik.IxdaVan.Logging;

namespace BriteTra.DatasetAssociations
{
    public class DocumentInfo : ESRI.ArcGIS.Carto.IDocumentInfo2, ESRI.ArcGIS.Carto.IDocumentInfo
    {
		/// <summary>
		/// Backing caches for the lazy getters. Null means the value has not been read yet or the
		/// last read failed, so the next get tries again.
		/// </summary>
		private System.Nullable<System.DateTime> _dateAccessed;
		private System.Nullable<System.DateTime> _dateCreated;
		private System.Nullable<System.DateTime> _dateModified;
		private string _folder;
		private string _name;
		private System.Nullable<long> _size;

		/// <summary>
		/// Only the path is stored here, and nothing touches the file until one of the lazy getters
		/// runs.
		/// </summary>
		public DocumentInfo(string path)
		{
			Path = path;
		}

		public string Author { get; set; }

		public string Category { get; set; }

		public string Comments { get; set; }

		public string Credits { get; set; }

		public System.Nullable<System.DateTime> DateAccessed
		{
			get
			{
				// Once read, a value is reused for the object's lifetime, so later changes to the
				// file on disk are not seen by this instance.
				if (!_dateAccessed.HasValue && !string.IsNullOrEmpty(Path))
				{
					try
					{
						_dateAccessed = System.IO.File.GetLastAccessTime(Path);
					}
					catch (Exception exception)
					{
						Logger.Error(exception, "Failed to retrieve last access date of file '{0}'.", Path);
					}
				}

				return _dateAccessed;
			}
		}

		public System.Nullable<System.DateTime> DateCreated
		{
			get
			{
				if (!_dateCreated.HasValue && !string.IsNullOrEmpty(Path))
				{
					try
					{
						_dateCreated = System.IO.File.GetCreationTime(Path);
					}
					catch (Exception exception)
					{
						Logger.Error(exception, "Failed to retrieve creation date of file '{0}'.", Path);
					}
				}

				return _dateCreated;
			}
		}

		/// <summary>
		/// Set only by the factory methods, and holds whatever ConvertToDateTime returned: a
		/// DateTime or null.
		/// </summary>
		public object DateExported { get; private set; }

		public System.Nullable<System.DateTime> DateModified
		{
			get
			{
				if (!_dateModified.HasValue && !string.IsNullOrEmpty(Path))
				{
					try
					{
						_dateModified = System.IO.File.GetLastWriteTime(Path);
					}
					catch (Exception exception)
					{
						Logger.Error(exception, "Failed to retrieve last written date of file '{0}'.", Path);
					}
				}

				return _dateModified;
			}
		}

		public object DatePrinted { get; private set; }

		public object DateSaved { get; private set; }

		public string DocumentTitle { get; set; }

		public string Folder
		{
			get
			{
				// A folder assigned by a factory method is used as is. The folder is derived from
				// Path only while the field is still null; for example, C:\Maps\city.mxd gives
				// C:\Maps.
				if (_folder == null && !string.IsNullOrEmpty(Path))
				{
					try
					{
						_folder = System.IO.Path.GetDirectoryName(Path);
					}
					catch (Exception exception)
					{
						Logger.Error(exception, "Failed to retrieve directory name '{0}'.", Path);
					}
				}

				return _folder;
			}
			private set
			{
				_folder = value;
			}
		}

		public bool SavePreview { get; set; }

		public string HyperlinkBase { get; set; }

		public string Keywords { get; set; }

		public string Name
		{
			get
			{
				// Derived from Path whenever no name was assigned; for example, C:\Maps\city.mxd
				// gives city. An exception is logged and leaves the name null.
				if (_name == null)
				{
					try
					{
						_name = System.IO.Path.GetFileNameWithoutExtension(Path);
					}
					catch (Exception exception)
					{
						Logger.Error(exception, "Failed to retrieve file name without extension '{0}'.", Path);
					}
				}

				return _name;
			}
			private set
			{
				_name = value;
			}
		}

		public string Path { get; private set; }

		public bool RelativePaths { get; set; }

		public string Subject { get; set; }

        public DocumentType DocumentType { get; set; }

		public System.Nullable<long> Size
		{
			get
			{
				if (!_size.HasValue && !string.IsNullOrEmpty(Path))
				{
					try
					{
						// FileInfo is used because the static File type has no size getter. Length
						// throws for a missing file, which lands in the catch and leaves the size
						// null.
						var fileInfo = new System.IO.FileInfo(Path);
						_size = fileInfo.Length;
					}
					catch (Exception exception)
					{
						Logger.Error(exception, "Failed to retrieve size of file '{0}'.", Path);
					}
				}

				return _size;
			}
		}

		/// <summary>
		/// Copies the IDocumentInfo fields, then the credits, dates, folder, name and
		/// relative-paths flag if the object also implements IDocumentInfo2. path is passed through
		/// unchecked. Folder and Name taken from the ESRI object pre-fill the caches, so the
		/// getters derive them from path only when the ESRI value is null.
		/// </summary>
		public static DocumentInfo FromEsriDocumentInfo(string path, ESRI.ArcGIS.Carto.IDocumentInfo documentInfo)
        {
            if (null == documentInfo)
                throw new System.ArgumentNullException("documentInfo");

			DocumentInfo info = new DocumentInfo(path)
			{
				Author = documentInfo.Author,
				Category = documentInfo.Category,
				Comments = documentInfo.Comments,
				DocumentTitle = documentInfo.DocumentTitle,
				HyperlinkBase = documentInfo.HyperlinkBase,
				Keywords = documentInfo.Keywords,
				SavePreview = documentInfo.SavePreview,
				Subject = documentInfo.Subject
			};

			ESRI.ArcGIS.Carto.IDocumentInfo2 documentInfo2 = documentInfo as ESRI.ArcGIS.Carto.IDocumentInfo2;
            if (documentInfo2 != null)
            {
				info.Credits = documentInfo2.Credits;
				info.DateExported = ConvertToDateTime(documentInfo2.DateExported);
				info.DatePrinted = ConvertToDateTime(documentInfo2.DatePrinted);
				info.DateSaved = ConvertToDateTime(documentInfo2.DateSaved);
				info.Folder = documentInfo2.Folder;
				info.Name = documentInfo2.Name;
				info.RelativePaths = documentInfo2.RelativePaths;
            }

            return info;
        }

		/// <summary>
		/// Gives the same result as FromEsriDocumentInfo does for an IDocumentInfo2 object, but a
		/// null path is rejected up front.
		/// </summary>
		public static DocumentInfo FromEsriDocumentInfo2(string path, ESRI.ArcGIS.Carto.IDocumentInfo2 documentInfo)
		{
			if (path == null)
				throw new System.ArgumentNullException("path");

			if (documentInfo == null)
				throw new System.ArgumentNullException("documentInfo");

			return new DocumentInfo(path)
			{
				Author = documentInfo.Author,
				Category = documentInfo.Category,
				Comments = documentInfo.Comments,
				Credits = documentInfo.Credits,
				DateExported = ConvertToDateTime(documentInfo.DateExported),
				DatePrinted = ConvertToDateTime(documentInfo.DatePrinted),
				DateSaved = ConvertToDateTime(documentInfo.DateSaved),
				DocumentTitle = documentInfo.DocumentTitle,
				HyperlinkBase = documentInfo.HyperlinkBase,
				SavePreview = documentInfo.SavePreview,
				Keywords = documentInfo.Keywords,
				Subject = documentInfo.Subject,
				Folder = documentInfo.Folder,
				Name = documentInfo.Name,
				RelativePaths = documentInfo.RelativePaths
			};
		}

        /// <summary>
        /// Writes back only the editable descriptive fields; dates, Folder, Name, Path and
        /// DocumentType stay on this object. Credits and RelativePaths are written only when the
        /// target also implements IDocumentInfo2.
        /// </summary>
        public void CopyToEsriDocumentInfo(ESRI.ArcGIS.Carto.IDocumentInfo documentInfo)
        {
            if (documentInfo == null)
                throw new ArgumentNullException("documentInfo");

			documentInfo.Author = Author;
			documentInfo.Category = Category;
			documentInfo.Comments = Comments;
			documentInfo.DocumentTitle = DocumentTitle;
			documentInfo.HyperlinkBase = HyperlinkBase;
			documentInfo.SavePreview = SavePreview;
			documentInfo.Keywords = Keywords;
			documentInfo.Subject = Subject;

            ESRI.ArcGIS.Carto.IDocumentInfo2 documentInfo2 = documentInfo as ESRI.ArcGIS.Carto.IDocumentInfo2;
            if (documentInfo2 != null)
            {
				documentInfo2.Credits = Credits;
				documentInfo2.RelativePaths = RelativePaths;
            }
        }

		/// <summary>
		/// Converts an ESRI date value through a TimeClass, which takes the boxed value via
		/// SetFromObject. A null input, or a boxed double equal to 0, returns null without any
		/// conversion. Any exception during conversion is logged and also yields null.
		/// </summary>
		public static System.Nullable<System.DateTime> ConvertToDateTime(object value)
		{
			if (value != null)
			{
				try
				{
					if (value is double && (double)value == 0)
					{
						return null;
					}

					ESRI.ArcGIS.esriSystem.TimeClass timeClass = new ESRI.ArcGIS.esriSystem.TimeClass();
					timeClass.SetFromObject(value);
					return timeClass.QueryOleTime();
				}
				catch (Exception exception)
				{
					Logger.Error(exception, "Failed to convert {0} to DateTime.", value);
				}
			}

			return null;
		}
    }
}
