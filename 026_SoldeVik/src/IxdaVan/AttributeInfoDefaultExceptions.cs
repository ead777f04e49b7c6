using System;

namespace IxdaVan
{
	internal class InvalidStateException : System.InvalidOperationException
	{
    /// <summary>
    /// Initializes a new instance of the <see cref="InvalidStateException" /> class.
    /// </summary>
		public InvalidStateException() : base() { }
	}

	internal class SystemFailureException : System.SystemException
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SystemFailureException" /> class.
		/// </summary>
		public SystemFailureException() : base() { }
	}

	internal class NotImplementedStubException : System.NotImplementedException
	{
    /// <summary>
    /// Initializes a new instance of the <see cref="NotImplementedStubException" /> class.
    /// </summary>
		public NotImplementedStubException() : base() { }
	}

  internal class NotImplementedPlaceholderException : System.NotImplementedException
	{
    /// <summary>
    /// Initializes a new instance of the <see cref="IxdaVan.NotImplementedPlaceholderException" /> class.
    /// </summary>
		public NotImplementedPlaceholderException() : base() { }
	}

	internal class MemberLookupException : System.MemberAccessException 
	{
		public MemberLookupException() : base() { }
	}

	internal class UnsupportedOperationException : System.NotSupportedException
	{
    /// <summary>
    /// Initializes a new instance of the <see cref="IxdaVan.UnsupportedOperationException" /> class.
    /// </summary>
		public UnsupportedOperationException() : base() { }
	}
  	
	internal class MemberAccessDeniedException : System.MemberAccessException
	{
		public MemberAccessDeniedException() : base() { }
	}

	internal class MemberAccessBlockedException : System.MemberAccessException
	{
		public MemberAccessBlockedException() : base() { }
	}

	internal class MemberAccessViolationException : System.MemberAccessException
	{
		public MemberAccessViolationException() : base() { }
	}

  	internal class TypeCastException : System.InvalidCastException
	{
		public TypeCastException() : base() { }
	}
}
