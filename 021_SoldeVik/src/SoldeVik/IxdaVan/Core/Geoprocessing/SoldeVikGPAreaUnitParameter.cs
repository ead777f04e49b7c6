/*
 * Holds an areal-unit geoprocessing value, which is a number plus an area unit, and turns it into
 * an area in the units of a target spatial reference. The constructor creates the value object
 * that Units and Value then read and write through GpValue. ConvertValue unpacks a separate value
 * from a parameter array. It converts through a length: the area is moved to a unit that has a
 * linear counterpart, its square root is converted as a length, and the result is squared.
 */
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geoprocessing;
using IArea = ESRI.ArcGIS.Geoprocessing.IGPArealUnit;
namespace SoldeVik.IxdaVan.Core.Geoprocessing
{
    /// <summary>
    /// Represents a UI parameter element external to the ArcGIS geoprocessing framework.
    /// </summary>
    public sealed class SoldeVikGPAreaUnitParameter : SoldeVikGPParameterBase
    {
        /// <summary/>
        public SoldeVikGPAreaUnitParameter() : this("", "")
            { }

        /// <summary/>
        public SoldeVikGPAreaUnitParameter(string name, string displayName)
            : base(name, displayName)
        {
            IArea a = new GPArealUnitClass();

            // DataType and GpValue come from the same new object, and the casts to IArea in Units
            // and Value rely on GpValue holding that kind of object.
            DataType = a.DataType;
            GpValue = a;
        }

        /// <summary>
        /// Gets or sets the area units. 
        /// </summary>
        /// <value>The value.</value>
        public ESRI.ArcGIS.esriSystem.esriAreaUnits Units
        {
            get
            {
                return (((IArea)GpValue).Units);
            }
            // Any number cast to the enum that is not a defined member is stored as
            // esriUnknownArea instead.
            set
            {
                ((IArea)GpValue).Units = System.Enum.IsDefined(typeof(ESRI.ArcGIS.esriSystem.esriAreaUnits), value) ? 
                    value : esriAreaUnits.esriUnknownArea;
            }
        }

        /// <summary/>
        public double Value
        {
            get
            {
                return (((IArea)GpValue).Value);
            }
            set
            {
                ((IArea)GpValue).Value = value;
            }
        }

        /// <summary>
        /// Unpacks the value from the parameter array. The value is converted to the units of the target spatial reference.
        /// </summary>
        /// <param name="paramValues">The parameter values.</param>
        /// <param name="targetSpatialReference">The spatial reference whose units the value is converted to.</param>
        /// <returns></returns>
        public double ConvertValue(IArray paramValues, ISpatialReference targetSpatialReference)
        {
            var v = UnpackValue(paramValues, null) as IArea;
            // Acres, ares and hectares have no entry in linearUnitsForArea, so they are first
            // rewritten as square metres; for example, 2 hectares becomes 2 × 10000 = 20000 square
            // metres.
            if (squareMetersPerUnit.ContainsKey(v.Units))
            {
                v.Value = v.Value * squareMetersPerUnit[v.Units];
                v.Units = esriAreaUnits.esriSquareMeters;
            }
            // Converting the side length and squaring it applies the linear factor twice, as an
            // area needs. For example, 20000 square metres gives a side of about 141.42 metres,
            // which is converted and then squared.
            var w = SoldeVik.Utils.AL.UnitConverter.ConvertUnits(Math.Sqrt(v.Value), linearUnitsForArea[v.Units], (ISpatialReferenceInfo)targetSpatialReference);
            return w * w;
        }

		/// <summary>
		/// Maps each squared unit to the length unit whose square it is, for the square-root step
		/// in ConvertValue.
		/// </summary>
		private static readonly IDictionary<esriAreaUnits, esriUnits> linearUnitsForArea = new Dictionary<esriAreaUnits, esriUnits>()
		{
			{ esriAreaUnits.esriUnknownArea, esriUnits.esriUnknownUnits},
			{ esriAreaUnits.esriSquareInches, esriUnits.esriInches},
			{ esriAreaUnits.esriSquareFeet, esriUnits.esriFeet},
			{ esriAreaUnits.esriSquareYards, esriUnits.esriYards},
			{ esriAreaUnits.esriSquareMiles, esriUnits.esriMiles},
			{ esriAreaUnits.esriSquareMillimeters, esriUnits.esriMillimeters},
			{ esriAreaUnits.esriSquareCentimeters, esriUnits.esriCentimeters},
			{ esriAreaUnits.esriSquareDecimeters, esriUnits.esriDecimeters},
			{ esriAreaUnits.esriSquareMeters, esriUnits.esriMeters},
			{ esriAreaUnits.esriSquareKilometers, esriUnits.esriKilometers}
		};

		/// <summary>
		/// Area units with no linear counterpart, with their size in square metres.
		/// </summary>
		private static readonly IDictionary<esriAreaUnits, double> squareMetersPerUnit = new Dictionary<esriAreaUnits, double>()
		{
			{ esriAreaUnits.esriAcres, 4046.8564224 },
			{ esriAreaUnits.esriAres, 100 },
			{ esriAreaUnits.esriHectares, 10000 }
		};

    }
}
