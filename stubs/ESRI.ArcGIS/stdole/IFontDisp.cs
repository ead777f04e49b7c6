// Stand-in for the OLE font the host's API brings (stdole.IFontDisp): a plain interface written from the suite's calls.
namespace stdole
{
    public interface IFontDisp
    {
        string Name { get; set; }
        decimal Size { get; set; }
        bool Bold { get; set; }
        bool Italic { get; set; }
        bool Underline { get; set; }
        bool Strikethrough { get; set; }
    }
}
