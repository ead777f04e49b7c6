using System;
using System.Collections.Generic;
using System.Linq;

namespace IxdaVan
{
    class UniqueStringQueue
    {
        private readonly IEqualityComparer<string> nameComparer;

        public UniqueStringQueue()
              : this(StringComparer.CurrentCulture)
        {
        }

        private Queue<string> nameQueue = new Queue<string>();

        public UniqueStringQueue(IEqualityComparer<string> comparer)
        {
            // A null comparer falls back to the culture-sensitive default.
            nameComparer = comparer ?? StringComparer.CurrentCulture;
        }

        public string Prefix
        {
            get
            {
                return namePrefix;
            }
            set
            {
                namePrefix = value;
            }
        }

        private string namePrefix;

        public int StartNumber
        {
            get
            {
                return startNumber;
            }
            set
            {
                startNumber = value;
            }
        }

        private int startNumber;

        public IEnumerable<string> ExtraNames
        {
            get
            {
                return extraNames;
            }
            set
            {
                extraNames = value;
            }
        }

        private IEnumerable<string> extraNames;



        public string GenerateName()
        {
            HashSet<string> existingFieldNames = GetExistingNames();
            // Queued names are checked again against the current ExtraNames, because that list may
            // have changed since the queue was filled. Entries that are now taken or empty are
            // dropped.
            while (nameQueue.Count > 0)
            {
                var name = nameQueue.Dequeue();
                if (!string.IsNullOrEmpty(name) && !existingFieldNames.Contains(name))
                {
                    return name;
                }
            }

            // If that no longer works, just generate a unique string
            FillQueue(15, existingFieldNames);
            // Dequeue throws InvalidOperationException when FillQueue found nothing, for example
            // when StartNumber is 10000 or more, or every number up to 9999 is already taken.
            return nameQueue.Dequeue();
        }

        /// <summary>
        /// Call this after changing Prefix or StartNumber so already queued names are not handed
        /// out.
        /// </summary>
        public void Reset()
        {
            nameQueue.Clear();
        }

        private HashSet<string> GetExistingNames()
        {
            // The comparer decides what counts as a duplicate, so a case-insensitive comparer also
            // rejects names that differ only in case.
            HashSet<string> existingFieldNames = new HashSet<string>(nameComparer);
            if (ExtraNames != null)
            {
                existingFieldNames.UnionWith(ExtraNames.Where(name => !string.IsNullOrEmpty(name)));
            }
            return existingFieldNames;
        }

        private void FillQueue(int queueLimit, HashSet<string> existingFieldNames)
        {
            // Clearing first drops leftovers that were built from an older Prefix or StartNumber.
            nameQueue.Clear();

            var start = StartNumber;
            var prefix = Prefix;

            // Numbers stop at 9999, so a candidate is only ever the prefix plus a number from
            // StartNumber to 9999.
            for (var i = start; i < 10000; i++)
            {
                var name = string.Concat(prefix, i.ToString(StringLookup.Decrypt("\uF5DC\uF5DC\uF5DC\uF5DC\uF5DC", 62847)));
                if (existingFieldNames.Contains(name))
                {
                    continue;
                }


                nameQueue.Enqueue(name);

                if (nameQueue.Count >= queueLimit)
                {
                    return;
                }
            }
        }
    }
}
