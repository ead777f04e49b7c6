/*
 * Groups a list of keyword strings with a keyword type code and the citation of the thesaurus they
 * belong to. No constructor is declared, so Keyword and ThesaurusName start null and must be
 * assigned before use.
 */
using Metadata.Standards.NAP.General;
using System;
using System.Collections.Generic;

namespace Metadata.Standards.NAP.AL
{
    [Serializable]
    public class MD_Keywords
    {
        private List<NapString> _keyword;
        private MD_KeywordTypeCode _type;
        private CI_Citation _thesaurusName;

        public List<NapString> Keyword
        {
            get { return _keyword; }
            set { _keyword = value; }
        }
        public MD_KeywordTypeCode Type
        {
            get { return _type; }
            set { _type = value; }
        }
        public CI_Citation ThesaurusName
        {
            get { return _thesaurusName; }
            set { _thesaurusName = value; }
        }

    }
}
