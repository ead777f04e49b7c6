/*
 * A reentrancy flag guarded by a disposable scope: BeginSuppression raises IsSuppressed and
 * returns one shared SuppressionScope, whose Dispose lowers the flag again, so callers wrap
 * changes in a using block.
 */
using System;

namespace SoldeVik.MultipleLayouts.DockableWindow
{
    internal partial class MultipleLayoutControl
    {
        /// <summary>
        /// Represents a way of protecting an object from attempts to modify it whilst already modifying it.
        /// </summary>
        private class EventSuppressor
        {
            private readonly System.Windows.Forms.TreeView _treeView;

            /// <summary>
            /// Created once and returned by every BeginSuppression call; it keeps no state of its
            /// own, so disposing it twice simply clears the flag twice.
            /// </summary>
            private readonly SuppressionScope Unlocker;

            /// <summary>
            /// Initializes a new instance of the <see cref="EventSuppressor"/> class.
            /// </summary>
            public EventSuppressor(System.Windows.Forms.TreeView treeView)
            {
                _treeView = treeView;
                Unlocker = new SuppressionScope(this);
            }

            #region Properties

            public bool IsSuppressed { get; private set; }

            #endregion

            public IDisposable BeginSuppression()
            {
                // Suppression is not counted: a second call before the scope is disposed throws.
                if (IsSuppressed)
                {
                    throw new InvalidOperationException();
                }
                IsSuppressed = true;
                return Unlocker;
            }


            internal class SuppressionScope : IDisposable
            {
                private readonly EventSuppressor reference;

                public SuppressionScope(EventSuppressor reference)
                {
                    this.reference = reference;
                }

                public void Dispose()
                {
                    reference.IsSuppressed = false;
                }
            }
        }
    }
}
