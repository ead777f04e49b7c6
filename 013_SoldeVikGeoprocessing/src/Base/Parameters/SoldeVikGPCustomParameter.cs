/*
 * A parameter with no behaviour of its own beyond the base: its constructors only set name,
 * display name, parameter type and direction, and default to a required input when the last two
 * are omitted.
 */
using ESRI.ArcGIS.Geoprocessing;

namespace SoldeVik.Geoprocessing.Base.Parameters {
	public sealed class SoldeVikGPCustomParameter : SoldeVikGPParameterBase {
		public SoldeVikGPCustomParameter(string name, string displayName)
			: this(name, displayName, esriGPParameterType.esriGPParameterTypeRequired) { }

		public SoldeVikGPCustomParameter(string name, string displayName, esriGPParameterType type)
			: this(name, displayName, type, esriGPParameterDirection.esriGPParameterDirectionInput) { }

		public SoldeVikGPCustomParameter(string name, string displayName, esriGPParameterType type,
		                               esriGPParameterDirection direction)
			: base(name, displayName) {
			ParameterType = type;
			Direction = direction;
		}
	}
}
