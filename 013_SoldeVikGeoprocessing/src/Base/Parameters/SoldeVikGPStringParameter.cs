using System;
using System.Linq;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geometry;

namespace SoldeVik.Geoprocessing.Base.Parameters
{
	/// <summary>
	/// Provides a structure for creating string parameters.
	/// <remarks>
	/// The GPString type associates only the default data type, because the content of
	/// a string type parameter is flexible and its contents are determined when the tool
	/// is executed in a script. However, you can provide a hint to the ArcGIS application, such as
	/// ArcCatalog or ArcMap, to collect a text string from you within a text box
	/// control on the custom tool's dialog box. For example, if you want to collect any
	/// generic string, use the esri.Text data type
	/// </remarks>
	/// </summary>
	public sealed class SoldeVikGPStringParameter : SoldeVikGPParameterBase
	{
		#region Public Constructors

		/// <summary>
		/// Defaults to an empty string, a required parameter and input direction.
		/// </summary>
		public SoldeVikGPStringParameter(
			string name,
			string displayName)
			: this(name, displayName, String.Empty) { }

		public SoldeVikGPStringParameter(
			string name,
			string displayName,
	   string value)
			: this(name, displayName, value, esriGPParameterType.esriGPParameterTypeRequired) { }

		public SoldeVikGPStringParameter(
			string name,
			string displayName,
			string value,
			esriGPParameterType type)
			: this(name, displayName, value, type, esriGPParameterDirection.esriGPParameterDirectionInput) { }

		public SoldeVikGPStringParameter(
			string name,
			string displayName,
			string value,
			esriGPParameterType type,
			esriGPParameterDirection direction)
			: base(name, displayName)
		{
			DataType = new GPStringTypeClass();
			GpValue = new GPStringClass();
			// The setter writes into GpValue, so this must come after GpValue is assigned.
			Value = value;
			ParameterType = type;
			Direction = direction;
		}

		#endregion
		#region Public Properties

		/// <summary>
		/// Reads and writes the text form of GpValue, so no typed value is kept beside it.
		/// </summary>
		public string Value
		{
			get
			{
				return GpValue.GetAsText();
			}

			set
			{
				GpValue.SetAsText(value);
			}
		}
		#endregion
	}
}
