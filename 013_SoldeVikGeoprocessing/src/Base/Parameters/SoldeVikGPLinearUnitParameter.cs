using System;
using System.ComponentModel;

using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;

namespace SoldeVik.Geoprocessing.Base.Parameters
{
	/// <summary>
	/// Represents a geoprocessing parameter of type <code>SoldeVikGPLinearUnitParameter</code>.
	/// </summary>
	public sealed class SoldeVikGPLinearUnitParameter : SoldeVikGPParameterBase
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <code>SoldeVikGPLinearUnitParameter</code> class.
		/// </summary>
		/// <param name="name">The name of the parameter.</param>
		/// <param name="displayName">The display name of the parameter.</param>
		public SoldeVikGPLinearUnitParameter(string name, string displayName) : this(name, displayName, esriUnits.esriUnknownUnits) {}
		/// <summary>
		/// Initializes a new instance of the <code>SoldeVikGPLinearUnitParameter</code> class.
		/// </summary>
		/// <param name="name">The name of the parameter.</param>
		/// <param name="displayName">The display name of the parameter.</param>
		/// <param name="defaultUnit">The default unit, which must be one of the <code>esriUnits</code> values.</param>
		public SoldeVikGPLinearUnitParameter(string name, string displayName, esriUnits defaultUnit) : base(name, displayName)
		{
			// Casting an undefined number to esriUnits compiles, so the constructor rejects it
			// here and throws; the Units setter below maps it to esriUnknownUnits instead.
			if (!Enum.IsDefined(typeof(esriUnits), defaultUnit))
				throw new InvalidEnumArgumentException("defaultUnit", (int) defaultUnit, typeof(esriUnits));

			// The data type is taken from the same linear unit object that becomes the value, so
			// the two always agree.
			GPLinearUnitClass lu = new GPLinearUnitClass();
			lu.SetDefaultUnits(defaultUnit);
			this.DataType = lu.DataType;
			this.GpValue = lu;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the units; must be one of the <code>esriUnits</code> values.
		/// </summary>
		public esriUnits Units
		{
			get { return ((IGPLinearUnit)this.GpValue).Units; }
			set { ((IGPLinearUnit)this.GpValue).Units = Enum.IsDefined(typeof(esriUnits), value) ? value : esriUnits.esriUnknownUnits; }
		}
		/// <summary>
		/// Gets or sets the distance.
		/// </summary>
		public double Value
		{
			get { return ((IGPLinearUnit)this.GpValue).Value; }
			set { ((IGPLinearUnit)this.GpValue).Value = value; }
		}

		#endregion
	}
}
