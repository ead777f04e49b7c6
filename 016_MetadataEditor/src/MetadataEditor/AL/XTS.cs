namespace MetadataEditor.AL
{
    /// <summary>
    /// XML tag strings of the company information and of the geographic and local horizontal
    /// coordinate systems that <see cref="MetadataManager"/> reads and writes, with the texts it logs.
    /// </summary>
    internal static class XTS
    {
        internal const string cmpinfo = "metadata/cmpinfo";
        internal const string cmporg = "cmporg";
        internal const string cmpaddr = "cmpaddr";
        internal const string cmpph = "cmpph";
        internal const string cmpfax = "cmpfax";
        internal const string cmpemail = "cmpemail";
        internal const string cmpperson = "cmpperson";
        internal const string cmplogo = "cmplogo";

        internal const string geograph = "metadata/spref/horizsys/geograph";
        internal const string latres = "latres";
        internal const string longres = "longres";
        internal const string geogunit = "geogunit";

        internal const string local = "metadata/spref/horizsys/local";
        internal const string localdes = "localdes";
        internal const string localgeo = "localgeo";

        internal const string ncdarg = "data";
        internal const string nfcomp = "Failed to select or create the company information node";
        internal const string upnd = "Failed to select or create the geographic coordinate system node";
        internal const string uplnd = "Failed to select or create the local coordinate system node";
    }
}
