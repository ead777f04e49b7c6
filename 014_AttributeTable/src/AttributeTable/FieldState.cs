/*
 * Holds a label, an order and an enabled flag and persists them through an IVariantStream.
 * WriteState writes label, order and flag in that sequence, and ReadState reads them back in the
 * same sequence, so the two must change together. Load creates an empty instance and fills it from
 * the stream.
 */
using System;

using ESRI.ArcGIS.esriSystem;

namespace AttributeTable
{
	class FieldState
	{
		string _label;
		int _order;
		bool _enabled;

		internal string Label
		{
			get { return this._label; }
			set { this._label = value; }
		}

		internal int Order
		{
			get { return this._order; }
			set { this._order = value; }
		}

		internal bool IsEnabled
		{
			get { return this._enabled; }
			set { this._enabled = value; }
		}

		internal FieldState()
		{
		}

		internal FieldState(string label, int order, bool enabled)
		{
			this.Label = label;
			this.Order = order;
			this.IsEnabled = enabled;
		}

		/// <param name="eVS">Note we do no exception handling here.</param>
		internal void ReadState(IVariantStream eVS)
		{
			// The cast requires the first stored value to be a string or null; any other type
			// throws InvalidCastException.
			string s = (string)eVS.Read();
			this.Label = s;
			// Convert accepts boxed values of other numeric or boolean-compatible types, not only
			// int and bool.
			this.Order = Convert.ToInt32(eVS.Read());
			this.IsEnabled = Convert.ToBoolean(eVS.Read());
		}

		/// <param name="eVS">Note we do no exception handling here.</param>
		internal void WriteState(IVariantStream eVS)
		{
			IVariantStream ivs = eVS;
			string tmpName = this.Label;
			ivs.Write(tmpName);
			eVS.Write(this.Order);
			eVS.Write(this.IsEnabled);
		}

		internal static FieldState Load(IVariantStream eVS)
		{
			FieldState p = new FieldState();
			p.ReadState(eVS);
			return p;
		}
	}
}
