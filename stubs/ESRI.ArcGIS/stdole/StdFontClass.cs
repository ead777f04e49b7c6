// Stand-in for the OLE font the host's API brings (stdole.StdFontClass): a plain class that keeps what is set.
namespace stdole
{
    public class StdFontClass : IFontDisp
    {
        public string Name { get; set; }
        public decimal Size { get; set; }
        public bool Bold { get; set; }
        public bool Italic { get; set; }
        public bool Underline { get; set; }
        public bool Strikethrough { get; set; }
    }
}
