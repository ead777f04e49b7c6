// Stand-in for the protection runtime's hidden-string class (SoldeVik.Basic.O, called by part 026): its strings are
// plain names, never the hidden text.
namespace SoldeVik.Basic
{
    internal static class O
    {
        internal static readonly string Kbccbfd = "Kbccbfd";
    }
}
