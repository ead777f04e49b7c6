/*
 * Holds an identity helper that returns its integer argument unchanged.
 */
using System.Xml.Xsl;
using MSXML2;

partial class Module1
{
    public static int Identity(int t)
    {
        return t;
    }
}
