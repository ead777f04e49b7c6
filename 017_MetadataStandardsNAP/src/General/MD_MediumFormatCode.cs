using System;
using IxdaVan;

namespace Metadata.Standards.NAP.General
{
	/// <summary>
	/// Format in which the medium is recorded
	/// Reference: ISO 19115
	/// </summary>
	[Serializable]
	public class MD_MediumFormatCode
	{
		#region Enumerations

		/// <summary>
		/// List of possible values
		/// </summary>
		public enum Codes
		{
			/// <summary>
			/// CPIO
			/// </summary>
			cpio,
			/// <summary>
			/// Tape archive format (tar). 
			/// </summary>
			tar,
			/// <summary>
			/// This CD-ROM format defines the data format on a conventional CD-ROM, with file identifiers up to 31 characters,with any characters allowed. 
			/// Pathnames (a directory name plus file name) are limited to only 255 characters in length. 
			/// There is no provision for associated files, record format, or record attributes. 
			/// </summary>
			highSierra,
			/// <summary>
			///Uses only the standard CD fields as defined in ISO 9660, 
			///such as filenames which use only A-Z, 0-9, underscore and dot, and directory names which are limited to 8 characters. 
			///File pathnames (a directory name plus filename) are also limited to 255 characters (64 character limit on file name, 
			///255 character limit on full pathname, subdirectory entries have 8 character limit on name). 
			///Uses conventional CD-ROM volume and file descriptors.
			/// </summary>
			iso9660,
			/// <summary>
			///This format is an extension of ISO-9660 that supports additional filesystem attributes specific to the Sun Solaris, Compaq Tru64 UNIX, 
			///and GNU/Linux operating systems. Shortens the ISO-9660 filename length to 14 characters.
			/// </summary>
			iso9660RockRidge,
			/// <summary>
			/// This CD-ROM format is a hybrid that shortens the ISO 9660 filename length to 14 characters. 
			/// It also supports block files, character special files, pipe files, and stream files and can retain user ID number, 
			/// group ID number, and the "UNIX permissions" attribute of files. It also uses standard CD-ROM volume and file descriptors.
			/// </summary>
			iso9660AppleHFS,
			/// <summary>
			/// intended for file system structure for CDs (CD-ROM) or DVDs (DVD-R, DVD-RW, DVD-RAM, etc.)
			/// </summary>
			UDF
		}

		#endregion

		#region Constructors

		public MD_MediumFormatCode() :
			this(Codes.cpio) { }

		public MD_MediumFormatCode(Codes code)
		{
			_code = code;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Format in which the medium is recorded
		/// </summary>
		public Codes Code
		{
			get { return _code; }
			set { _code = value; }
		}

		public string Description
		{
			get
			{
				string returnStr = null;

                returnStr = GetDescription(_code);
				
				return returnStr;
			}
		}

        public static string GetDescription()
        {
            string returnStr = null;

            returnStr = StringDecryptor.DecodeString("", 59128);

            return returnStr;
        }

        public static string GetName(Codes code)
        {
            string returnStr = string.Empty;

            switch (code)
            {
                case (Codes.cpio):
                    returnStr = EnumResources.ResourceString130;
                    break;
                case (Codes.highSierra):
                    returnStr = EnumResources.ResourceString131;
                    break;
                case (Codes.iso9660):
                    returnStr = EnumResources.ResourceString129;
                    break;
                case (Codes.iso9660AppleHFS):
                    returnStr = EnumResources.ResourceString133;
                    break;
                case (Codes.iso9660RockRidge):
                    returnStr = EnumResources.ResourceString132;
                    break;
                case (Codes.tar):
                    returnStr = EnumResources.ResourceString134;
                    break;
                case (Codes.UDF):
                    returnStr = EnumResources.ResourceString135;
                    break;
                default:
                    break;
            }

            return returnStr;
        }

		public static string GetDescription(Codes code)
		{
			string returnStr = string.Empty;

			switch(code)
			{
				case(Codes.cpio):
					returnStr = StringDecryptor.DecodeString("", 62479);
					break;
				case(Codes.highSierra):
					returnStr = StringDecryptor.DecodeString("", 60245);
					break;
				case(Codes.iso9660):
					returnStr = StringDecryptor.DecodeString("", 58396);
					break;
				case(Codes.iso9660AppleHFS):
					returnStr = StringDecryptor.DecodeString("", 60238);
					break;
				case(Codes.iso9660RockRidge):
					returnStr = StringDecryptor.DecodeString("", 63118);
					break;
				case(Codes.tar):
					returnStr = StringDecryptor.DecodeString("", 57875);
					break;
				case(Codes.UDF):
					returnStr = StringDecryptor.DecodeString("", 61405);
					break;
				default:
					break;
			}

			return returnStr;
		}

		#endregion

		#region Private Members

		private Codes _code;

		#endregion
	}
}
