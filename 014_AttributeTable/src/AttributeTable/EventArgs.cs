/*
 * Defines small event-argument types for the attribute table: two carry one boolean fixed at
 * construction, one carries a settable Point, and one pairs a non-negative column index with a
 * validated ColumnChanges value.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using SoldeVik.AttributeInfo.Independent.Enums;

namespace AttributeTable
{
	class ChangedFlagEventArgs : EventArgs
	{
		bool _buildFirstTime;

		internal ChangedFlagEventArgs(bool buildFirstTime)
		{
			this.Value = buildFirstTime;
		}

		internal bool Value
		{
			get { return this._buildFirstTime; }
			private set { this._buildFirstTime = value; }
		}
	}

	class StateChangedEventArgs : EventArgs
	{
		bool _deletingDataRows;

		internal StateChangedEventArgs(bool deletingDataRows)
		{
			this.Value = deletingDataRows;
		}

		internal bool Value
		{
			get { return this._deletingDataRows; }
			private set { this._deletingDataRows = value; }
		}
	}

	class LocationEventArgs : EventArgs
	{
		/// <summary>
		/// Unlike the other argument types here, Location has a public setter, so handlers can read
		/// or replace the point after the object is created.
		/// </summary>
		Point _selection;

		internal Point Location
		{
			get { return this._selection; }
			set { this._selection = value; }
		}
	}

	class ColumnChangedEventArgs : EventArgs
	{
		int _tag;
		ColumnChanges _changedProp;

		internal ColumnChangedEventArgs(int tag, ColumnChanges changedProp)
		{
			// Negative tags are rejected before either property is assigned, so a constructed
			// instance always has Index of 0 or more.
			if (tag < 0)
				throw new ArgumentOutOfRangeException(ResourceLoader.LookupString(3168));
			// Enum.IsDefined rejects integers cast to ColumnChanges that match no declared member,
			// e.g. (ColumnChanges)99, and reports the raw number in the exception.
			if (!Enum.IsDefined(typeof(ColumnChanges), changedProp))
				throw new InvalidEnumArgumentException("changedProp", (int)changedProp, typeof(ColumnChanges));

			this.Index = tag;
			this.Change = changedProp;
		}

		internal int Index
		{
			get { return this._tag; }
			private set { this._tag = value; }
		}

		internal ColumnChanges Change
		{
			get { return this._changedProp; }
			private set { this._changedProp = value; }
		}
	}
}
