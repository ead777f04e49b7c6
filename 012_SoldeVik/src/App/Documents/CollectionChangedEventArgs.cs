/*
 * Carries a change kind, typed as CompressionLevel, and the affected items to handlers of a
 * collection-change event; both are set once in the constructor and are read-only afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;

namespace App.Documents
{
    [DebuggerDisplay("{CollectionChangedType}, Count = {Items.Count}")]
    [DebuggerStepThrough]
    internal class CollectionChangedEventArgs<T> : EventArgs
    {
        private CompressionLevel collectionChanged_;
        private IList<T> items_;

        public CollectionChangedEventArgs(CompressionLevel collectionChanged, IList<T> items)
        {
            this.CollectionChangedType = collectionChanged;
            // Wraps the caller's list instead of copying it, so handlers cannot add or remove
            // items but still see later changes made to that list; a null list throws here.
            this.Items = new ReadOnlyCollection<T>(items);
        }

        public CompressionLevel CollectionChangedType
        {
            get
            {
                return this.collectionChanged_;
            }

            private set
            {
                this.collectionChanged_ = value;
            }
        }


        public IList<T> Items
        {
            get
            {
                return this.items_;
            }

            private set
            {
                this.items_ = value;
            }
        }
    }
}
