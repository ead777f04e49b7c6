/*
 * Wraps one rights or restriction value from the Codes enum in a serializable object and maps each
 * value to text. The instance keeps only the chosen code, and Description passes it to the static
 * GetDescription(Codes). GetName(Codes) returns a display string from EnumResources for the same
 * value, and the parameterless GetDescription describes the code list itself. Each static lookup
 * returns an empty string for a value with no case, so an integer outside 0 to 14 cast to Codes
 * yields empty text rather than an error.
 */
namespace Metadata.Standards.NAP.General
{
	/// <summary>
	/// Constraints to protect privacy or intellectual property, and software restriction information
	///	</summary>
	[System.Serializable()]
	public class MD_RestrictionCode
	{
		/// <summary>
		/// Codes for MD_RestrictionCode
		/// </summary>
		public enum Codes : int 
		{
			copyright = 0,		
			patent,
			patentPending,
			trademark,
			license,
			intellectualPropertyRights,
			restricted,
			otherRestrictions,
			licenseUnrestricted,
			licenseEndUser,
			licenseDistributor,
			privacy,
			statutory,
			confidential,
			sensitivity		
		} 

		private Codes _code;
		
		///<summary />
		public MD_RestrictionCode() : this(Codes.copyright) {}

        ///<summary />
        public MD_RestrictionCode(Codes code) 
            {_code=code;}

        /// <summary>
        /// The Code
        /// </summary>
        public Codes Code
        {
            get { return _code; }
            // The setter takes any Codes value without checks, including an undefined integer, for
            // which both lookups then return empty strings.
            set { _code=value; }
        }	

        /// <summary>
        /// Returns the desctiption of the code.
        /// </summary>
        public string Description
        {
            get {return GetDescription(_code);}
        }
		
		///<summary />
		public static string GetDescription()
		{
			return "Constraints to protect privacy or intellectual property, and software restriction information";
		}

		///<summary />
		public static string GetName(Codes code)
		{
			switch(code)
			{
				case Codes.copyright:				return EnumResources.ResourceString185;
				case Codes.patent:					return EnumResources.ResourceString192;					
				case Codes.patentPending:			return EnumResources.ResourceString193;					
				case Codes.trademark:				return EnumResources.ResourceString198;					
				case Codes.license:					return EnumResources.ResourceString187;					
				case Codes.intellectualPropertyRights: return EnumResources.ResourceString186;			
				case Codes.restricted:				return EnumResources.ResourceString195;					
				case Codes.otherRestrictions:		return EnumResources.ResourceString191;					
				case Codes.licenseUnrestricted:		return EnumResources.ResourceString190;					
				case Codes.licenseEndUser:			return EnumResources.ResourceString189;					
				case Codes.licenseDistributor:		return EnumResources.ResourceString188;					
				case Codes.privacy:					return EnumResources.ResourceString194;					
				case Codes.statutory:				return EnumResources.ResourceString197;					
				case Codes.confidential:			return EnumResources.ResourceString184;					
				case Codes.sensitivity:				return EnumResources.ResourceString196;					
			}
			return string.Empty;
		}

		///<summary />
		public static string GetDescription(Codes code)
		{
			// Each case returns a fixed English sentence, while GetName reads from EnumResources,
			// so only the names come from resources.
			switch(code)
			{
				case Codes.copyright:				return "Exclusive right to the publication, production, or sale of the rights to a literary, musical, artistic, photographic, or film work.";
				case Codes.patent:					return "Government has granted exclusive right to make, sell, use or license an invention or discovery.";
				case Codes.patentPending:			return "Produced or sold information awaiting a patent.";
				case Codes.trademark:				return "Name, symbol, or other device identifying a product, officially registered and legally restricted to the use of the owner or manufacturer.";
				case Codes.license:					return "Formal permission to do something with the resource.";
				case Codes.intellectualPropertyRights:	return "Rights to financial benefit from and control of distribution of non-tangible property that is a result of creativity.";
				case Codes.restricted:				return "Withheld from general circulation or disclosure.";
				case Codes.otherRestrictions:		return "Limitation not listed";
				case Codes.licenseUnrestricted:		return "Permits use of data for many purposes but with acknowledgement of the data owner.";
				case Codes.licenseEndUser:			return "Permits use of data only within the Licensee's organization.";
				case Codes.licenseDistributor:		return "Provides formal permission to incorporate the data in a product and re-sell.";
				case Codes.privacy:					return "Withheld to ensure the right to privacy of an individual or and individual's information.";
				case Codes.statutory:				return "Restrictions are defined in a law, regulation or other formal ruling.";
				case Codes.confidential:			return "Restrictions are defined in a non government agreement.";
				case Codes.sensitivity:				return "Limitation to protected locations, such as nest sites of endangered species.";
			}
			return string.Empty;
		}

	}
}
