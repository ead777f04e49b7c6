/*
 * Carries a RunState value and a list of items as event data, set once in the constructor, with
 * the items exposed only through a read-only view.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;

namespace IxdaVan
{
  [DebuggerDisplay("{ChangeKind}, Count = {Items.Count}")]
  [DebuggerStepThrough]
  internal class CollectionChangedArgs<T> : EventArgs
  {
    #region Constructors

    public CollectionChangedArgs(RunState changeKind, IList<T> items)
    {
      ChangeKind = changeKind;
      // The wrapper does not copy the list, so later changes to the caller's list still show
      // through. A null list throws ArgumentNullException.
      Items = new ReadOnlyCollection<T>(items);
    }

    #endregion Constructors

    #region Properties

    public RunState ChangeKind { get; private set; }

    public IList<T> Items { get; private set; }

    #endregion Properties
  }
}
