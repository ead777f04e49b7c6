using System;
using System.IO;

namespace MetadataEditor.UI.Xsl
{
	/// <summary>
	/// Represents a stylesheet stored on the file system.
	/// </summary>
	public class FileSystemsStylesheet : IEquatable<FileSystemsStylesheet>
	{
		private string _name;
		private string _path;
		private string _translator;

		public FileSystemsStylesheet()
		{
			Name = string.Empty;
			Path = string.Empty;
		}

		/// <summary>
		/// Creates a new FileSystemsStylesheet
		/// </summary>
		/// <param name="path">path to the stylesheet on disk</param>
		public FileSystemsStylesheet(string path)
		{
			Name = System.IO.Path.GetFileNameWithoutExtension(path);
			Path = path;
		}

		/// <summary>
		/// The name to use when displaying this stylesheet in the user interface
		/// </summary>
		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		/// <summary>
		/// Path to the .xls/.xslt file on disk
		/// </summary>
		public string Path
		{
			get { return _path; }
			set { _path = value; }
		}

		/// <summary>
		/// Name of the metadata standard (or similar thing) into which the metadata is translated
		/// when this stylesheet is used.
		/// </summary>
		public string Translator
		{
			get { return _translator; }
			set { _translator = value; }
		}

		/// <summary>
		/// Gets the text context of the stylesheet
		/// </summary>
		public string GetContent()
		{
			try
			{
				if (File.Exists(Path))
				{
					return (File.ReadAllText(Path));
				}
			}
			catch (Exception ex)
			{
				SoldeVik.IxdaVan.Logging.Logger.Error(ex);					
			}
			return (string.Empty);
		}

		public override string ToString()
		{
			return Name;
		}

		#region IEquatable<FileSystemsStylesheet> Members

		public bool Equals(FileSystemsStylesheet other)
		{
			if (other == null)
			{
				return false;
			}

			return string.Equals(Path, other.Path, StringComparison.OrdinalIgnoreCase);
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as FileSystemsStylesheet);
		}

		public override int GetHashCode()
		{
			return Path.GetHashCode();
		}

		#endregion
	}
}
