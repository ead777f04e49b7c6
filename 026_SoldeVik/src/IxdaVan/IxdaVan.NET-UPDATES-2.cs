/*
 * Declares marker attributes that hold no data and take no arguments, so the only information each
 * one carries is whether it is present on a member. Every one sets AllowMultiple to false, so each
 * may appear at most once per member. The Property* attributes can only be applied to properties,
 * while the Member* attributes can be applied to methods or properties.
 */
using System;

namespace IxdaVan
{
    /// <summary>
    /// Unlike the Member* attributes, this class and PropertyFlagAttribute are not sealed, so other
    /// attributes can derive from them.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
	internal class PropertyTagAttribute : Attribute
	{
		public PropertyTagAttribute()
		{
		}
	}

    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
	internal class PropertyFlagAttribute : Attribute
	{
		public PropertyFlagAttribute()
		{
        }
    }

	/// <summary>
	/// Accepted on methods as well as properties; placing a Property* attribute on a method is a
	/// compile error instead.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method | AttributeTargets.Property, AllowMultiple = false)]
	internal sealed class MemberTagAttribute : Attribute 
	{
		public MemberTagAttribute()
		{
		}
	}

	[AttributeUsage(AttributeTargets.Method | AttributeTargets.Property, AllowMultiple = false)]
    internal sealed class MemberMarkerAttribute : Attribute
	{
		public MemberMarkerAttribute()
		{
		}
	}

	[AttributeUsage(AttributeTargets.Method | AttributeTargets.Property, AllowMultiple = false)]
    internal sealed class MemberFlagAttribute : Attribute
	{
		public MemberFlagAttribute()
		{
		}
	}

	[AttributeUsage(AttributeTargets.Method | AttributeTargets.Property, AllowMultiple = false)]
    internal sealed class MemberOptionAttribute : Attribute
	{
		public MemberOptionAttribute()
		{
		}
	}

	[AttributeUsage(AttributeTargets.Method | AttributeTargets.Property, AllowMultiple = false)]
	internal sealed class MemberHintAttribute : Attribute 
	{
		public MemberHintAttribute()
		{
		}
	}

    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property, AllowMultiple = false)]
    internal sealed class MemberNoteAttribute : Attribute
    {
        public MemberNoteAttribute()
        {
        }
    }

    /// <summary>
    /// Sealed like the Member* attributes, but limited to properties like the other Property*
    /// attributes.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    internal sealed class PropertyNoteAttribute : Attribute
    {
        public PropertyNoteAttribute()
        {
        }
    }
}
