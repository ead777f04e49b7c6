/*
 * Holds one mask's settings: the mask text, an optional counter, an optional search-and-replace
 * pair and a case option, and compares two instances by value. Equals checks the mask text first,
 * then the counter and searcher parts, and the case option last. Two null counter or searcher
 * parts count as equal, while a null part on one side only makes the objects unequal. Each nested
 * settings class compares its own fields.
 */
using System;

namespace BriteTra.Executors
{
    internal class MaskSettings : IEquatable<MaskSettings>
    {
        public string Mask { get; set; }
        public CounterSettings Counter { get; set; }
        public SearcherSettings Searcher { get; set; }
        public CaseSettings Case { get; set; }

        /// <summary>
        /// The mask text is compared with ordinal string equality, so two null masks are equal but
        /// a null mask and an empty one are not.
        /// </summary>
        public bool Equals(MaskSettings other)
        {
            if (other == null || !string.Equals(Mask, other.Mask))
            {
                return false;
            }

            // When both counters are null this block is skipped. When only the other's counter is
            // null, CounterSettings.Equals returns false because of its null check.
            if (Counter != null || other.Counter != null)
            {
                if (Counter == null || !Counter.Equals(other.Counter))
                {
                    return false;
                }
            }

            if (Searcher != null || other.Searcher != null)
            {
                if (Searcher == null || !Searcher.Equals(other.Searcher))
                {
                    return false;
                }
            }

            return Case.Equals(other.Case);
        }

        public class CounterSettings : IEquatable<CounterSettings>
        {
            public int Start { get; set; }
            public int Increment { get; set; }
            public int Padding { get; set; }
            public SequenceType Sequence { get; set; }

            /// <summary>
            /// All four fields must match. For example, Start 1, Increment 1, Padding 3 never
            /// equals Start 1, Increment 1, Padding 2.
            /// </summary>
            public bool Equals(CounterSettings other)
            {
                return other != null && Start.Equals(other.Start) && Increment.Equals(other.Increment) && Padding.Equals(other.Padding) &&
                       Sequence.Equals(other.Sequence);
            }
        }

        public class SearcherSettings : IEquatable<SearcherSettings>
        {
            public string FindText { get; set; }
            public string ReplaceText { get; set; }

            public bool Equals(SearcherSettings other)
            {
                return other != null && string.Equals(FindText, other.FindText) && string.Equals(ReplaceText, other.ReplaceText);
            }
        }

        public enum CaseSettings
        {
            Unchanged,
            AllLowercase,
            AllUppercase,
            FirstLetterUppercase,
        }

        public enum SequenceType
        {
            All,
            Workspace,
        }
    }
}
