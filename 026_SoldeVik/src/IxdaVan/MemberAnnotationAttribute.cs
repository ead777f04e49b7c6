/*
 * Declares a data-free marker attribute, allowed at most once on a method or property.
 */
using System;

namespace IxdaVan
{
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property, AllowMultiple = false)]
    internal sealed class MemberAnnotationAttribute : Attribute
    {
        public MemberAnnotationAttribute()
        {
        }
    }

}
