/*
 * Wraps a geoprocessing extent value so callers read and write an IEnvelope instead of a GPExtent.
 * All constructors chain to the five-argument one, which installs the extent data type and a
 * GPExtent value before assigning Value. The Value property turns null into an empty GP value, and
 * an empty GP value back into null.
 */
using System;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geometry;

namespace SoldeVik.Geoprocessing.Base.Parameters
{
    public sealed class SoldeVikGExtentParameter : SoldeVikGPParameterBase
    {
        #region Public Constructors

		public SoldeVikGExtentParameter(
			string name,
			string displayName)
			: this(name, displayName, null) { }

		public SoldeVikGExtentParameter(
			string name,
			string displayName,
			IEnvelope value)
			: this(name, displayName, value, esriGPParameterType.esriGPParameterTypeRequired) { }

		public SoldeVikGExtentParameter(
			string name,
			string displayName,
			IEnvelope value,
			esriGPParameterType type)
			: this(name, displayName, value, type, esriGPParameterDirection.esriGPParameterDirectionInput) { }

		public SoldeVikGExtentParameter(
			string name,
			string displayName,
			IEnvelope value,
			esriGPParameterType type,
			esriGPParameterDirection direction)
			: base(name, displayName)
		{
			DataType = new GPExtentTypeClass();
			GpValue = new GPExtentClass();
			// Value must be assigned after GpValue is set, because the setter casts GpValue to
			// IGPExtent.
			Value = value;
			ParameterType = type;
			Direction = direction;
		}

		#endregion
		#region Public Properties

		public IEnvelope Value
		{
			get
			{
				IGPValue gpValue = GpValue;

				// An empty value reads back as null, matching how the setter stores null.
				if (gpValue.IsEmpty())
					return null;

				esriGPExtentEnum extentEnum;

				return ((IGPExtent)gpValue).GetExtent(out extentEnum);
			}

			set
			{
				IEnvelope extent = value;

				if (extent == null)
				{
					GpValue.Empty();
					return;
				}

				object extentValue = value == null ? Type.Missing : value;
				object missing1 = Type.Missing;

				((IGPExtent)GpValue).SetExtent(esriGPExtentEnum.esriGPExtentValue, ref extentValue, ref missing1);
			}
		}
		#endregion
    }
}
