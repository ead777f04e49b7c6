/*
 * Four event argument types carry payloads for flag, active-state, point and column-change
 * notifications. Three of them set their values once in the constructor through private setters,
 * while PointEventArgs exposes a location that stays settable.
 */
using System;
using System.Drawing;
using System.ComponentModel;

using SoldeVik.AttributeInfo.Independent.Enums;

namespace IxdaVan
{
	internal class FlagChangedEventArgs : EventArgs
	{
		internal FlagChangedEventArgs(
			bool cascadeTrees
		)
		{
			this.Flagged = cascadeTrees;
		}
		internal bool Flagged { get; private set; }
	}

	internal class StateChangedEventArgs2 : EventArgs
	{
		internal StateChangedEventArgs2(
			bool toggleTrees
		)
		{
			this.Active = toggleTrees;
		}
		internal bool Active { get; private set; }
	}

	internal class PointEventArgs : EventArgs
	{
		internal Point Location { get; set; }
	}

	internal class ColumnChangedEventArgs : EventArgs
	{
		internal ColumnChangedEventArgs(int columnIndex, ColumnChanges columnChanges)
		{
			// Only negative indexes are rejected; zero is accepted.
			if (columnIndex < 0)
			{
				throw new ArgumentOutOfRangeException("columnIndex");
			}

            // Any bit of columnChanges outside this mask, for example 0x800, makes the test below
            // nonzero and throws.
            int allColumnChanges = 0x7FF;

            if ((((int)columnChanges) & (~allColumnChanges)) != 0)
			{
				throw new InvalidEnumArgumentException("columnChange", (int)columnChanges, typeof(ColumnChanges));
			}

			this.Index = columnIndex;
			this.Changes = columnChanges;
		}

		internal int Index { get; private set; }

		internal ColumnChanges Changes { get; private set; }
	}
}
