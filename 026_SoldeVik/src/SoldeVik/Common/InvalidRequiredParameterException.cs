/*
 * Signals that a required parameter was invalid and carries that parameter's name in Parameter.
 * Every constructor that takes a name rejects null, while the parameterless one leaves Parameter
 * null. Serialization keeps the name: GetObjectData writes it as a string entry and the protected
 * constructor reads it back, and both pass the same StringLookup arguments for the entry name.
 */
using System;
using System.Runtime.Serialization;
using SoldeVik.Utils.Exceptions;

namespace SoldeVik.Common
{
	[Serializable]
	public class InvalidRequiredParameterException : SoldeVikException
	{
		private const string ParamName = "ParamName";

		// ReSharper disable once MemberCanBePrivate.Global
		public InvalidRequiredParameterException()
		{
		}

		// ReSharper disable once MemberCanBePrivate.Global
		public InvalidRequiredParameterException(string paramName)
		{
			if (paramName == null)
				throw new ArgumentNullException(global::IxdaVan.StringLookup.Decrypt("", 60774));

			Parameter = paramName;
		}

		// ReSharper disable once MemberCanBePrivate.Global
		public InvalidRequiredParameterException(string paramName, string message) :
			base(message)
		{
			if (paramName == null)
				throw new ArgumentNullException(global::IxdaVan.StringLookup.Decrypt("", 60774));

			Parameter = paramName;
		}

		// ReSharper disable once MemberCanBePrivate.Global
		public InvalidRequiredParameterException(string paramName, string message, Exception innerException) :
			base(message, innerException)
		{
			if (paramName == null)
				throw new ArgumentNullException(global::IxdaVan.StringLookup.Decrypt("", 60774));

			Parameter = paramName;
		}

		#region '-- deserialization constructor --'

		[System.Security.SecuritySafeCritical]
		protected InvalidRequiredParameterException(SerializationInfo info, StreamingContext context) :
			base(info, context)
		{
			// This entry name must match the one written in GetObjectData, or GetString cannot
			// find the stored parameter and deserialization throws.
			Parameter = info.GetString(global::IxdaVan.StringLookup.Decrypt("", 57908));
		}

		public string Parameter { get; private set; }

		// added to satisfy security check for serializable objects
		[System.Security.SecurityCritical]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException(global::IxdaVan.StringLookup.Decrypt("", 62049));

			// The base call stores the message and the inner exception before the parameter entry
			// is added alongside them.
			base.GetObjectData(info, context);

			info.AddValue(global::IxdaVan.StringLookup.Decrypt("", 57908), Parameter, typeof(string));
		}

		#endregion
	}
}
