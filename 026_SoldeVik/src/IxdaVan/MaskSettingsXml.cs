/*
 * Writes a MaskSettings to an XML file and reads it back. Save puts the mask text, a counter
 * element with four children, a search element with two children and the case under a Settings
 * root, and enum values are written by name. Load reads the same layout with typed helpers that
 * fall back to defaults when an element is missing. It returns null only when the root element is
 * not Settings. Load leaves Counter null when its element is absent but always creates a Searcher.
 */
using System;
using System.Xml.Linq;
using BriteTra.Executors;

namespace IxdaVan
{
    internal static class MaskSettingsXml
    {
        /// <summary>
        /// These element names form the file layout shared by Save and Load. Renaming one makes
        /// files written earlier lose that value on load, where the default is used instead.
        /// </summary>
        private static readonly XName RootElement = "Settings";
        private static readonly XName MaskElement = "CtmiptMask";
        private static readonly XName CounterElement = "CtmiptCounter";
        private static readonly XName CounterStartVal = "CounterStartVal";
        private static readonly XName CounterStepVal = "CounterStepVal";
        private static readonly XName CounterZeros = "CounterZeros";
        private static readonly XName CounterType = "CounterType";
        private static readonly XName SearchElement = "CtmiptSearch";
        private static readonly XName SearchSearch = "Search";
        private static readonly XName SearchReplace = "Replace";
        private static readonly XName CaseElement = "Case";

        internal static void Save(string filename, MaskSettings mask)
        {
            if (mask == null)
            {
                throw new ArgumentNullException(@"mask");
            }

            if (string.IsNullOrEmpty(filename))
            {
                throw new ArgumentNullException(@"filename");
            }

            XDocument xml = new XDocument(new XElement(RootElement));
            if (xml.Root != null)
            {
                xml.Root.Add(new XElement(MaskElement, mask.Mask));
                // Save reads Counter and Searcher without a null check, so both must be set before
                // calling it.
                xml.Root.Add(new XElement(CounterElement,
                    new XElement(CounterStartVal, mask.Counter.Start),
                    new XElement(CounterStepVal, mask.Counter.Increment),
                    new XElement(CounterZeros, mask.Counter.Padding),
                    new XElement(CounterType, mask.Counter.Sequence)));
                xml.Root.Add(new XElement(SearchElement,
                    new XElement(SearchSearch, mask.Searcher.FindText),
                    new XElement(SearchReplace, mask.Searcher.ReplaceText)));
                xml.Root.Add(new XElement(CaseElement, mask.Case));
            }

            // XDocument.Save replaces any file that already exists at this path.
            xml.Save(filename);
        }

        public static MaskSettings Load(string filename)
        {
            if (string.IsNullOrEmpty(filename))
            {
                throw new ArgumentException(@"filename");
            }

            // XDocument.Load throws for a missing file or malformed XML. A well-formed file with a
            // different root name gives null here.
            XElement root = XDocument.Load(filename).Element(RootElement);
            if (root == null)
            {
                return null;
            }

            // A missing mask element gives an empty string, not null.
            string mask = GetElementVal(root, MaskElement);

            MaskSettings.CounterSettings counter = null;
            XElement counterElement = root.Element(CounterElement);
            if (counterElement != null)
            {
                // Each missing child takes a default: Start, Increment and Padding fall back to 1,
                // and Sequence falls back to Workspace. A child that is present but empty or
                // non-numeric makes Convert.ToInt32 throw FormatException.
                counter = new MaskSettings.CounterSettings
                {
                    Start = GetElementVal(counterElement, CounterStartVal, 1),
                    Increment = GetElementVal(counterElement, CounterStepVal, 1),
                    Padding = GetElementVal(counterElement, CounterZeros, 1),
                    Sequence = GetElementVal(counterElement, CounterType, MaskSettings.SequenceType.Workspace),
                };
            }

            // Unlike the counter, the searcher is created even when its element is missing, and
            // then keeps null FindText and ReplaceText.
            MaskSettings.SearcherSettings searcher = new MaskSettings.SearcherSettings();
            XElement searchElement = root.Element(SearchElement);
            if (searchElement != null)
            {
                searcher.FindText = GetElementVal(searchElement, SearchSearch);
                searcher.ReplaceText = GetElementVal(searchElement, SearchReplace);
            }

            MaskSettings.CaseSettings @case = GetElementVal(root, CaseElement, MaskSettings.CaseSettings.Unchanged);

            return new MaskSettings { Mask = mask, Counter = counter, Searcher = searcher, Case = @case };
        }

        /// <summary>
        /// Value joins all descendant text of the element, and an absent element yields an empty
        /// string.
        /// </summary>
        private static string GetElementVal(XContainer root, XName name)
        {
            XElement subElement = root.Element(name);
            if (subElement != null)
            {
                return subElement.Value;
            }

            return string.Empty;
        }

        private static int GetElementVal(XContainer root, XName name, int defaultVal)
        {
            XElement subElement = root.Element(name);
            if (subElement != null)
            {
                return Convert.ToInt32(subElement.Value);
            }

            return defaultVal;
        }

        /// <summary>
        /// The struct constraint does not limit T to enums, and Enum.Parse throws ArgumentException
        /// for a non-enum T or an unknown name. The parse is case-sensitive and also accepts
        /// numeric text, so "7" gives value 7 even when no member has that value.
        /// </summary>
        private static T GetElementVal<T>(XContainer root, XName name, T defaultVal) where T : struct
        {
            XElement subElement = root.Element(name);
            if (subElement != null)
            {
                return (T) Enum.Parse(typeof(T), subElement.Value);
            }

            return defaultVal;
        }
    }
}
