namespace App.Documents
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Hands out numbered names that are not in ExistingNames. By default names are compared with
    /// the current culture's rules, and a null comparer falls back to the same.
    /// </summary>
    internal class UniqueNameQueue
    {
        private readonly Queue<string> queue;
        private readonly IEqualityComparer<string> comparer;
        private string baseName;
        private int startIndex;
        private IEnumerable<string> existingNames;

        public UniqueNameQueue() : this(StringComparer.CurrentCulture)
        {
        }

        public UniqueNameQueue(IEqualityComparer<string> comparer)
        {
            this.queue = new Queue<string>();
            this.comparer = comparer ?? StringComparer.CurrentCulture;
        }

        /// <summary>
        /// Gets or sets the text placed before the number of each generated name. If the string is null or empty, only the number is used.
        /// </summary>
        public string BaseName
        {
            get { return this.baseName; }
            set { this.baseName = value; }
        }

        /// <summary>
        /// Gets or sets the first number used when the names are generated. Numbers grow in increments of one.
        /// </summary>
        public int StartIndex
        {
            get { return this.startIndex; }
            set { this.startIndex = value; }
        }

        /// <summary>
        /// Gets or sets the names that are already in use and must not be returned.
        /// </summary>
        public IEnumerable<string> ExistingNames
        {
            get { return this.existingNames; }
            set { this.existingNames = value; }
        }

        /// <summary>
        /// <para>Returns the next name that is not among the existing names.</para>
        /// <para>Names generated earlier are returned first; when none of them is left, up to 15 new names are generated
        /// from the base name and the numbers starting at StartIndex (below 10000).</para>
        /// </summary>
        /// <returns>A string containing the next unused name.</returns>
        public string NextUniqueName()
        {
            // The used set is rebuilt on each call, so names added to ExistingNames since the last
            // call are skipped when a queued name is dequeued.
            HashSet<string> set = this.BuildUsedNames();
            while (this.queue.Count > 0)
            {
                string name = this.queue.Dequeue();
                // Queued names are checked again here because they may have come into use after
                // the queue was filled.
                if (!string.IsNullOrEmpty(name) && !set.Contains(name))
                {
                    return name;
                }
            }
            // we used up the name queue, refill it now
            this.FillQueue(15, set);
            // Dequeue throws InvalidOperationException if no free number below 10000 was found,
            // for example when StartIndex is 10000 or higher.
            return this.queue.Dequeue();
        }

        /// <summary>
        /// Clears any previously generated names stored internally. Use this method to ensure a fresh list of names.
        /// </summary>
        public void Reset()
        {
            this.queue.Clear();
        }

        private HashSet<string> BuildUsedNames()
        {
            HashSet<string> source = new HashSet<string>(this.comparer);
            IEnumerable<string> names = this.ExistingNames;
            if (names != null)
            {
                // Null and empty entries are dropped, so they never block a generated name.
                source.UnionWith(names.Where(delegate(string title)
                {
                    return !string.IsNullOrEmpty(title);
                }));
            }
            return source;
        }

        private void FillQueue(int minExpectedTitles, HashSet<string> usedTitles)
        {
            // clears out any old names
            this.queue.Clear();

            // sequentially generates new names
            string prefix = this.BaseName;
            // Numbers from StartIndex up to 9999 are tried, in order. If StartIndex is 1 and the
            // name for 3 is in use, the queue gets the names for 1, 2 and 4 to 16.
            for (int i = this.StartIndex; i < 0x2710; i++)
            {
                // A null BaseName adds nothing to the concatenation, so the name is only the
                // formatted number.
                string str2 = prefix + i.ToString(StartupLoader.GetSharedString(12171));
                // makes sure names are not already in use
                if (!usedTitles.Contains(str2))
                {
                    this.queue.Enqueue(str2);
                    if (this.queue.Count >= minExpectedTitles)
                    {
                        break;
                    }
                }
            }
        }
    }
}
