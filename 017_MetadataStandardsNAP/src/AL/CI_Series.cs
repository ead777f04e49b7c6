/*
 * Holds three NapString parts of a series reference: name, issue identification and page. There is
 * no constructor, so each property reads null until it is set.
 */
namespace Metadata.Standards.NAP.AL
{
    /// <summary>
    ///  CI_Series (kwaliteit.md)
    /// </summary>
    [System.Serializable]
    public class CI_Series
    {
        private NapString _name;
        private NapString _issueIdentification;
        private NapString _page;

        public NapString Name { get { return _name; } set { _name = value; } }
        public NapString IssueIdentification { get { return _issueIdentification; } set { _issueIdentification = value; } }
        public NapString Page { get { return _page; } set { _page = value; } }
    }
}
