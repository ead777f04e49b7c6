/*
 * Loads language codes and their names from an XML resource embedded in the assembly and serves
 * them through one lazily built, case-insensitive lookup. The first read of Instance creates an
 * empty list, fills it from the resource, and only then publishes it; later reads reuse that
 * object. Each code element becomes an immutable LanguageCode built from its value attribute and
 * its first descendant name element.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Xml;
using System.Xml.Linq;
using System.Linq;

namespace Metadata.Standards.NAP
{
    [DebuggerDisplay("Count = {Count}")]
    internal class LanguageCodelist
    {
        private static LanguageCodelist _instance;
        /// <summary>
        /// Ignoring case lets "ENG" and "eng" find the same entry; keys come from
        /// LanguageCode.Code.
        /// </summary>
        private Dictionary<String, LanguageCode> _codes =
            new Dictionary<String, LanguageCode>(StringComparer.OrdinalIgnoreCase);

        private LanguageCodelist()
        {
        }

        public LanguageCode GetLanguageCode(String threeLetterCode)
        {
            if (threeLetterCode == null)
                throw new ArgumentNullException("threeLetterCode");

            LanguageCode result;
            // An unknown code leaves result null, so callers get null rather than an exception.
            _codes.TryGetValue(threeLetterCode, out result);
            return result;
        }

        public IEnumerable<LanguageCode> Codes
        {
            get { return _codes.Values; }
        }

        public int Count
        {
            get { return _codes.Count; }
        }

        public static LanguageCodelist Instance
        {
            get
            {
                if (_instance == null)
                {
                    LanguageCodelist codelist = new LanguageCodelist();
                    Read(codelist);
                    // Publishing only after Read finishes means a failed load leaves _instance
                    // null, and the next access tries again.
                    _instance = codelist;
                }

                return _instance;
            }
        }

        private static void Read(LanguageCodelist langCodelist)
        {
            using (var stream =
                langCodelist.GetType().Assembly.GetManifestResourceStream("Metadata.Standards.NAP.Properties.LanguageCodelist.xml"))
            {
                using (var reader = XmlReader.Create(stream))
                {
                    var doc = XDocument.Load(reader);
                    // A code element without a value attribute or without any name descendant
                    // makes this query throw while it is being enumerated.
                    var codes =
                        from codeElement in doc.Root.Elements(XName.Get("code"))
                        select LanguageCode.Create(codeElement.Attribute(XName.Get("value")).Value,
                                                   codeElement.Descendants(XName.Get("name")).First().Value);
                    foreach (var code in codes)
                    {
                        // Add throws on a code repeated in the resource (ignoring case), which
                        // aborts the whole load.
                        langCodelist._codes.Add(code.Code, code);
                    }
                }
            }
            
        }

        public sealed class LanguageCode
        {
            private LanguageCode()
            {
            }

            public String Code { get; private set; }

            public String Name { get; private set; }

            public String DisplayName
            {
                // For example, Name "English" and Code "eng" give "English (eng)".
                get { return String.Format("{0} ({1})", Name, Code); }
            }

            public static LanguageCode Create(String code, String name)
            {
                if (code == null)
                    throw new ArgumentNullException("code");
                if (name == null)
                    throw new ArgumentNullException("name");

                // The private constructor and setters mean every instance comes from here, with
                // both values non-null.
                return new LanguageCode() { Code = code, Name = name };
            }
            public override string ToString()
            {
                return DisplayName;
            }
        }
    }
}
