/*
 * Builds a case-insensitive lookup from code words to replacement descriptions, read once from an
 * XML resource embedded in the assembly. The first read of Instance runs LoadWords, which turns
 * each matching root child element into a CodeEntry keyed by its Code. Later reads return that
 * same catalog, which callers query with Find or enumerate through AllEntries.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace IxdaVan
{
    [DebuggerDisplay("Count = {Count}")]
    internal sealed class CodeCatalog
    {
        /// <summary>
        /// An entry can only be built through Create, which rejects null arguments; the private
        /// setters serve only its initializer.
        /// </summary>
        public sealed class CodeEntry
        {
            private string _word;
            private string _replacement;

            private CodeEntry() { }

            public string Code
            {
                get { return _word; }
                private set { _word = value; }
            }

            public string Description
            {
                get { return _replacement; }
                private set { _replacement = value; }
            }

            public string DisplayText
            {
                // Description fills slot {0} and Code fills slot {1} of the localized format
                // string.
                get { return string.Format(LocalizedStrings.MsgFGDCBadWords, Description, Code); }
            }

            public static CodeEntry Create(string word, string replacement)
            {
                if (word == null)
                    throw new ArgumentNullException("word");
                if (replacement == null)
                    throw new ArgumentNullException("replacement");
                return new CodeEntry() { Code = word, Description = replacement };
            }

            public override string ToString()
            {
                return DisplayText;
            }
        }

        private static CodeCatalog _XBadWords;
        /// <summary>
        /// Keys compare ordinally, ignoring case, so "Abc" and "ABC" map to one entry.
        /// </summary>
        private Dictionary<string, CodeEntry> _badWordsInventory = new Dictionary<string, CodeEntry>(StringComparer.OrdinalIgnoreCase);

        private CodeCatalog() { }

        public CodeEntry Find(string badWord)
        {
            if (badWord == null)
                throw new ArgumentNullException("badWord");

            CodeEntry foundWord;
            // On a miss TryGetValue leaves foundWord null, so the caller gets null instead of an
            // exception.
            _badWordsInventory.TryGetValue(badWord, out foundWord);
            return foundWord;
        }

        public IEnumerable<CodeEntry> AllEntries { get { return _badWordsInventory.Values; } }

        public int Count { get { return _badWordsInventory.Count; } }

        public static CodeCatalog Instance
        {
            get
            {
                if (_XBadWords == null)
                {
                    var badWords = new CodeCatalog();
                    LoadWords(badWords);
                    // The field is set only after loading succeeds, so an exception in LoadWords
                    // leaves it null and the next access retries the load.
                    _XBadWords = badWords;
                }
                return _XBadWords;
            }
        }

        private static void LoadWords(CodeCatalog badWords)
        {
            using (var resourceStream = badWords.GetType().Assembly.GetManifestResourceStream(Properties.Resources.FGDCBadWordsXml))
            using (var xmlReader = XmlReader.Create(resourceStream))
            {
                // Each entry's code comes from an attribute and its description from the first
                // matching descendant; a missing attribute or descendant throws.
                foreach (var badWord in XDocument.Load(xmlReader).Root.Elements(XName.Get(Properties.Resources.word))
                    .Select(codeElement =>
                        CodeEntry.Create(codeElement.Attribute(XName.Get(Properties.Resources.wrong)).Value
                        , codeElement.Descendants(XName.Get(Properties.Resources.suggestion)).First().Value)))
                {
                    // Add throws on a code already present, compared ignoring case, which stops
                    // the whole load.
                    badWords._badWordsInventory.Add(badWord.Code, badWord);
                }
            }
        }
    }
}
