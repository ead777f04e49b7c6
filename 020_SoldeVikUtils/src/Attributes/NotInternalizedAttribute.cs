using System;

namespace SoldeVik.Utils.Attributes
{
    /// <summary>
    /// soldeVik internationalization resource extraction tool uses this
    /// attribute to exclude a class or method or class field from internationalization.
    /// </summary>
    /// <example>
    /// [global::SoldeVik.Utils.Attributes.NotInternalizedAttribute]
    /// </example>
    public sealed class NotInternalizedAttribute : Attribute
    {
        public NotInternalizedAttribute() 
        {
        }
    }
}
