using SoldeVik.IxdaVan.Tools.IdentifyPro.Attributes;

namespace SoldeVik.IxdaVan.Tools.FeatureReport
{
    /// <summary>Report attribute.</summary>
    public class ReportAttribute
    {
        /// <summary>
        /// Reads pass straight through to the wrapped attribute on every access; nothing is cached.
        /// </summary>
        private readonly IXtAttribute _attribute;

        public ReportAttribute(IXtAttribute attribute)
        {
            _attribute = attribute;
        }

        /// <summary>The alias name of this attribute.</summary>
        public string Alias => _attribute.Alias;

        /// <summary>The name of this attribute.</summary>
        public string Name => _attribute.Name;

        /// <summary>The value of this attribute.</summary>
        public string Value => _attribute.GetValueAsText(true);

        /// <summary>Whether this field is joined or not.</summary>
        public bool IsJoined => _attribute.IsJoined;

        /// <summary>Whether this attribute is visible or not.</summary>
        public bool IsVisible => _attribute.IsVisible;
    }
}
