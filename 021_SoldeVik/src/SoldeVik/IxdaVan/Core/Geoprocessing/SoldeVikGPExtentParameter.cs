/*
 * Holds a geoprocessing parameter whose value is an envelope extent. The constructors pass down
 * defaults (empty name, null value, required, input) until the last one builds a composite data
 * type that accepts an extent, a feature layer or a raster layer. Value reads the envelope back
 * out of the stored GP value through GpUtils. Setting it writes the envelope through IGPExtent and
 * flags the parameter as altered and not yet validated.
 */
using System;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.esriSystem;

namespace SoldeVik.IxdaVan.Core.Geoprocessing
{

	/// <summary>
	/// GP datatype for ArcGIS extent  
	///  </summary>
	public sealed class SoldeVikGPExtentParameter : SoldeVikGPParameterBase
	{
		#region "Constructors"

		public SoldeVikGPExtentParameter() : this(string.Empty, string.Empty, null)
		{
		}
		
		public SoldeVikGPExtentParameter(string name, string displayName) : this(name, displayName, null)
		{
		}
		
		public SoldeVikGPExtentParameter(string name, string displayName, IEnvelope value) : this(name, displayName, value, esriGPParameterType.esriGPParameterTypeRequired)
		{
		}
		
		public SoldeVikGPExtentParameter(string name, string displayName, IEnvelope value, esriGPParameterType type) : this(name, displayName, value, type, esriGPParameterDirection.esriGPParameterDirectionInput)
		{
		}
		
		public SoldeVikGPExtentParameter(string name, string displayName, IEnvelope value, esriGPParameterType type, esriGPParameterDirection direction) : base(name, displayName )
		{
			// The composite type lets the parameter accept any of the three kinds added below, not
			// only a typed-in extent.
			IGPCompositeDataType compDataType = new GPCompositeDataTypeClass();
			
			compDataType.AddDataType(new GPExtentTypeClass());
			compDataType.AddDataType(new GPFeatureLayerTypeClass());
			compDataType.AddDataType(new GPRasterLayerTypeClass());

			DataType = (IGPDataType)compDataType;
			ControlClsid = new UIDClass() { Value = "{B41A4F99-E660-496C-BA3A-D6B105DD23E1}" };
			// GpValue must exist before Value is assigned, because the setter casts GpValue to
			// IGPExtent and writes into it.
			GpValue = new GPExtentClass();
            Value = value;
            ParameterType = type;
            Direction = direction;
        }

        #endregion "Constructors"

        public IEnvelope Value
        {
            get
            {
                // ExtractEnvelope also reports which kind of extent was stored, but callers here
                // only need the envelope.
                esriGPExtentEnum ignore;
                return GpUtils.ExtractEnvelope(GpValue, out ignore);
            }

            set
            {
                // A null envelope clears GpValue and returns at once, without changing
                // HasBeenValidated or Altered.
                if (value == null)
                {
                    GpValue = null;
                    return;
                }

                // SetExtent takes its arguments by ref as objects, so the envelope and
                // Type.Missing go in through local object variables.
                object envelope = value;
                object missing = Type.Missing;
                ((IGPExtent)GpValue).SetExtent(esriGPExtentEnum.esriGPExtentEnvelope, ref envelope, ref missing);
                HasBeenValidated = false;
                Altered = true;
            }
        }

    }

}
