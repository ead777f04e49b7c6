/*
 * Marks a class with one name string, set by the constructor and read through Name.
 */
using System;
namespace IxdaVan
{
    /// <summary>
    /// At most one per class, and derived classes do not inherit it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    internal sealed class ClassNameAttribute : Attribute
    {
        // setup name for E_Name conversion
        public ClassNameAttribute(string aName) { Name = aName; }
        public string Name { get; private set; }
    }
}
