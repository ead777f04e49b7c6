/*
 * Wraps one progress-of-completion value from the Codes enum in a serializable object and maps
 * each value to text. The instance holds only the chosen code, and Description passes it to the
 * static GetDescription(Codes). GetName(Codes) returns a display string from EnumResources for the
 * same value, and the parameterless GetDescription describes the code list itself. Both static
 * lookups return an empty string for any value without a case, such as an integer outside 0 to 7
 * cast to Codes.
 */
namespace Metadata.Standards.NAP.General
{
	/// <summary>
	/// A code identifying the progress of completion of the character coded data.
	/// </summary>
	[System.Serializable()]
	public class MD_ProgressCode
	{
		/// <summary>
		/// Codes for MD_ProgressCode
		/// </summary>
		public enum Codes : int
		{
			/// <summary>
			/// Only the first member is numbered explicitly, so the rest run from 1 to 7 with
			/// proposed last, and inserting a member shifts every later value.
			/// </summary>
			completed = 0,		
			historicalArchive,
			obsolete,
			onGoing,
			planned,
			required,
			underDevelopment,		
			proposed
		}

		/// <summary>
		/// The parameterless constructor sets this to required, not to completed, which is the
		/// enum's default of 0.
		/// </summary>
		private Codes _code;
		
		///<summary />
		public MD_ProgressCode():this(Codes.required) {}

        ///<summary />
        public MD_ProgressCode(Codes code) 
            {_code=code;}

        /// <summary>
        /// The Code
        /// </summary>
        public Codes Code
        {
            get { return _code; }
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
			return "A code identifying the progress of completion of the character coded data.";
		}	

		///<summary />
		public static string GetName(Codes code)
		{
			switch (code)
			{
				case Codes.completed:					return EnumResources.ResourceString176;					
				case Codes.historicalArchive:			return EnumResources.ResourceString177;					
				case Codes.obsolete:					return EnumResources.ResourceString178;					
				case Codes.onGoing:						return EnumResources.ResourceString179;					
				case Codes.planned:						return EnumResources.ResourceString180;					
				// The resource numbers do not follow enum order, since required takes 182 and
				// proposed 181, so each code needs its own explicit case.
				case Codes.required:					return EnumResources.ResourceString182;					
				case Codes.underDevelopment:			return EnumResources.ResourceString183;					
				case Codes.proposed:					return EnumResources.ResourceString181;					
			}
			return string.Empty;
		}	

		///<summary />
		public static string GetDescription(Codes code)
		{
			switch(code)
			{
				case Codes.completed:					return "The dataset exists.";
				case Codes.historicalArchive:			return "The dataset has been stored for historical purposes.";
				case Codes.obsolete:					return "The dataset is no longer relevant.";
				case Codes.onGoing:						return "The dataset is continually updated.";
				case Codes.planned:						return "The dataset does not yet exist, but comes close to existence.";
				case Codes.required:					return "The dataset does not yet exist but should";
				case Codes.underDevelopment:			return "The dataset exists, but still is under construction.";
				case Codes.proposed:					return "The dataset does not yet exist, but is proposed.";
			}
			return string.Empty;
		}
	}	
}
