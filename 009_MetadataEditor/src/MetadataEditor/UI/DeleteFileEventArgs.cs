/*
 * Carries a file name and a settable success flag with a delete-file event, so handlers can report
 * back whether the deletion succeeded.
 */
using System;

namespace MetadataEditor.UI
{
	[System.Serializable]
	public class DeleteFileEventArgs : System.EventArgs
	{
		private bool _successed;
		private string _fileName;

		/// <summary>
		/// Defaults to an empty file name; Successed starts false.
		/// </summary>
		public DeleteFileEventArgs()
			: this(string.Empty)
		{
		}

		public DeleteFileEventArgs(string fileName)
		{
			this._fileName = fileName;
		}

		public bool Successed
		{
			get
			{
				return this._successed;
			}
			set
			{
				this._successed = value;
			}
		}

		public string FileName
		{
			get
			{
				return this._fileName;
			}
			set
			{
				this._fileName = value;
			}
		}
	}
}
