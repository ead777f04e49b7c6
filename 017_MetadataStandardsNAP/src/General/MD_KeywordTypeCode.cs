using System;
using IxdaVan;

namespace Metadata.Standards.NAP.General
{
	/// <summary>
	/// Type of keyword
	/// Reference: ISO 19115
	/// </summary>
	[Serializable]
	public class MD_KeywordTypeCode
	{
		#region Enumerations

		public enum Codes
		{
			/// <summary>
			/// Keyword belonging to a specific discipline
			/// </summary>
			discipline,
			/// <summary>
			/// Keyword associated with a location
			/// </summary>
			place,
			/// <summary>
			/// Keyword associated with a stratum
			/// </summary>
			stratum,
			/// <summary>
			/// Keyword associated with a time period
			/// </summary>
			temporal,
			/// <summary>
			/// Keyword associated with a theme
			/// </summary>
			theme,
			/// <summary>
			/// Product containing the data
			/// </summary>
			product,
			/// <summary>
			/// Keyword associated with a sub topic category
			/// </summary>
			subTopicCategory
		}

		#endregion

		#region Constructors

		public MD_KeywordTypeCode() :
			this(Codes.theme) { }

		public MD_KeywordTypeCode(Codes code)
		{
			_code = code;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Type of keyword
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

			returnStr = StringDecryptor.DecodeString("", 60398);
			
			return returnStr;
		}

		public static string GetName(Codes code)
		{
			string returnStr = string.Empty;

			switch(code)
			{
				case(Codes.discipline):
					returnStr = EnumResources.ResourceString109;
					break;
				case(Codes.place):
					returnStr = EnumResources.ResourceString110;
					break;
				case(Codes.stratum):
					returnStr = EnumResources.ResourceString112;
					break;
				case(Codes.temporal):
					returnStr = EnumResources.ResourceString114;
					break;
				case(Codes.theme):
					returnStr = EnumResources.ResourceString115;
					break;
				case(Codes.product):
					returnStr = EnumResources.ResourceString111;
					break;
				case(Codes.subTopicCategory):
					returnStr = EnumResources.ResourceString113;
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
				case(Codes.discipline):
					returnStr = StringDecryptor.DecodeString("", 58117);
					break;
				case(Codes.place):
					returnStr = StringDecryptor.DecodeString("", 59736);
					break;
				case(Codes.stratum):
					returnStr = StringDecryptor.DecodeString("", 58495);
					break;
				case(Codes.temporal):
					returnStr = StringDecryptor.DecodeString("", 59071);
					break;
				case(Codes.theme):
					returnStr = StringDecryptor.DecodeString("", 61041);
					break;
				case(Codes.product):
					returnStr = StringDecryptor.DecodeString("", 57679);
					break;
				case(Codes.subTopicCategory):
					returnStr = StringDecryptor.DecodeString("", 63062);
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
