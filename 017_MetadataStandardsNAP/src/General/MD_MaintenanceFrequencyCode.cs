using System;
using IxdaVan;

namespace Metadata.Standards.NAP.General
{
	/// <summary>
	/// Frequency with which changes and additions are made to the resource after the initial resource is completed
	/// </summary>
	[Serializable]
	public class MD_MaintenanceFrequencyCode
	{
		#region Enumerations

		/// <summary>
		/// Possible values for encoding list
		/// </summary>
		public enum Codes
		{
			/// <summary>
			/// Data is repeatedly and frequently updated
			/// </summary>
			continual,
			/// <summary>
			/// Data is updated each day
			/// </summary>
			daily,
			/// <summary>
			/// Data is updated on a weekly basis
			/// </summary>
			weekly,
			/// <summary>
			/// Data is updated every two weeks
			/// </summary>
			fortnightly,
			/// <summary>
			/// Data is updated each month
			/// </summary>
			monthly,
			/// <summary>
			/// Data is updated every three months
			/// </summary>
			quarterly,
			/// <summary>
			/// Data is updated twice each year
			/// </summary>
			biannually,
			/// <summary>
			/// Data is updated every year
			/// </summary>
			annually,
			/// <summary>
			/// Data is updated as deemed necessary
			/// </summary>
			asNeeded,
			/// <summary>
			/// Data is updated in intervals that are uneven in duration 
			/// </summary>
			irregular,
			/// <summary>
			/// There are no plans to update the data
			/// </summary>
			notPlanned,
			/// <summary>
			/// The frequency of maintenance for the data is not known
			/// </summary>
			unknown,
			/// <summary>
			/// Data is updated every half-month
			/// </summary>
			semimonthly
		}

		#endregion

		#region Constructors

		public MD_MaintenanceFrequencyCode() :
			this(Codes.daily) { }

		public MD_MaintenanceFrequencyCode(Codes code)
		{
			_code = code;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Frequency of maintenance for data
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

			returnStr = StringDecryptor.DecodeString("", 59338);
			
			return returnStr;
		}

		public static string GetName(Codes code)
		{
			string returnStr = string.Empty;

			switch(code)
			{
				case(Codes.continual):
					returnStr = EnumResources.ResourceString119;
					break;
				case(Codes.daily):
					returnStr = EnumResources.ResourceString120;
					break;
				case(Codes.weekly):
					returnStr = EnumResources.ResourceString128;
					break;
				case(Codes.fortnightly):
					returnStr = EnumResources.ResourceString121;
					break;
				case(Codes.monthly):
					returnStr = EnumResources.ResourceString123;
					break;
				case(Codes.quarterly):
					returnStr = EnumResources.ResourceString125;
					break;
				case(Codes.biannually):
					returnStr = EnumResources.ResourceString118;
					break;
				case(Codes.annually):
					returnStr = EnumResources.ResourceString116;
					break;
				case(Codes.asNeeded):
					returnStr = EnumResources.ResourceString117;
					break;
				case(Codes.irregular):
					returnStr = EnumResources.ResourceString122;
					break;
				case(Codes.notPlanned):
					returnStr = EnumResources.ResourceString124;
					break;
				case(Codes.unknown):
					returnStr = EnumResources.ResourceString127;
					break;
				case(Codes.semimonthly):
					returnStr = EnumResources.ResourceString126;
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
				case(Codes.continual):
					returnStr = StringDecryptor.DecodeString("", 60995);
					break;
				case(Codes.daily):
					returnStr = StringDecryptor.DecodeString("", 57372);
					break;
				case(Codes.weekly):
					returnStr = StringDecryptor.DecodeString("", 58300);
					break;
				case(Codes.fortnightly):
					returnStr = StringDecryptor.DecodeString("", 61797);
					break;
				case(Codes.monthly):
					returnStr = StringDecryptor.DecodeString("", 62398);
					break;
				case(Codes.quarterly):
					returnStr = StringDecryptor.DecodeString("", 61223);
					break;
				case(Codes.biannually):
					returnStr = StringDecryptor.DecodeString("", 63366);
					break;
				case(Codes.annually):
					returnStr = StringDecryptor.DecodeString("", 61591);
					break;
				case(Codes.asNeeded):
					returnStr = StringDecryptor.DecodeString("", 63657);
					break;
				case(Codes.irregular):
					returnStr = StringDecryptor.DecodeString("", 59146);
					break;
				case(Codes.notPlanned):
					returnStr = StringDecryptor.DecodeString("", 58247);
					break;
				case(Codes.unknown):
					returnStr = StringDecryptor.DecodeString("", 62544);
					break;
				case(Codes.semimonthly):
					returnStr = StringDecryptor.DecodeString("", 58453);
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
