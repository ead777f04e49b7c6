/*
 * Describes a text attribute whose MaxLength is the model's Length, and whose type text combines
 * the base type text and that length through a fixed format string.
 */
using SoldeVik.IxdaVan.Tools.IdentifyPro.Attributes;

namespace SoldeVik.IxdaVan.UI.ViewModel.IdentifyPro.Attributes
{
    public class TextAttributeViewModel : AttributeViewModel, ITextAttribute
    {
        public TextAttributeViewModel(IXtAttribute attribute) : base(attribute)
        {
        }

        public override string TypeAsString
        {
            get { return string.Format(global::IxdaVan.StringLookup.Decrypt("\u199F棷撁棻ศ槌캶璚礙고谐焜孜㘍ꇄ᫨ᦤᣱᓳᓠ᩻ᾬ", 59657), base.TypeAsString, MaxLength); }
        }

        public int MaxLength
        {
            get { return Model.Length; }
        }
    }
}
