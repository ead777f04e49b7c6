/*
 * Carries the name of the missing required parameter beside the usual exception data, and writes
 * and reads it under a fixed key so that it survives serialization.
 */
using System;
using System.Runtime.Serialization;
using System.Security;


namespace SoldeVik.Common
{
	/// <summary>
	/// The exception that is thrown when a required parameter has no value.
	/// </summary>
	[Serializable]
	public class RequiredParameterNullException : SystemException
	{
		private const string ParamName = "ParamName";

		/// <summary>
		/// Only this constructor leaves Parameter null; the others throw ArgumentNullException when
		/// they get a null name.
		/// </summary>
		public RequiredParameterNullException() { }

		public RequiredParameterNullException(string paramName)
		{
			if (paramName == null) throw new ArgumentNullException(nameof(paramName));
			Parameter = paramName;
		}

		public RequiredParameterNullException(string paramName, string message)
			: base(message)
		{
			if (paramName == null) throw new ArgumentNullException(nameof(paramName));
			Parameter = paramName;
		}

		public RequiredParameterNullException(string paramName, string message, Exception innerException)
			: base(message, innerException)
		{
			if (paramName == null) throw new ArgumentNullException(nameof(paramName));
			Parameter = paramName;
		}

		[SecuritySafeCritical]
		protected RequiredParameterNullException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			// This reads the key that GetObjectData writes; if a stream lacks that key, GetString
			// throws during deserialization.
			Parameter = info.GetString(ParamName);
		}

		/// <summary>
		/// Gets the name of the parameter that has no value.
		/// </summary>
		public string Parameter { get; private set; }

		[SecurityCritical]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null) throw new ArgumentNullException(nameof(info));

			base.GetObjectData(info, context);
			// Added after the base data so that the deserializing constructor can restore
			// Parameter; a null Parameter is stored as null.
			info.AddValue(ParamName, Parameter, typeof(string));
		}
	}
}
