using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Utils.Configurator;
using SoldeVik.Utils.Configurator.Attributes;
using DescriptionLocalizable = SoldeVik.Utils.Configurator.Attributes.DescriptionLocalizableAttribute;

namespace SoldeVik.Utils.AL
{
	/// <summary>
	/// Utility class to convert values between <see cref="esriUnits"/> and
	/// localized display units.
	/// </summary>
	public sealed class UnitConverter
	{
		#region Private Fields

		private const double RadiansPerDegree = 0.017453292519943295;

		private static UnitInfoCollection _linearUnits;
		private static UnitInfoCollection _areaUnits;
		private static readonly Type _linearUnitType = typeof (Units);
		private static readonly Type _areaUnitType = typeof (XtAreaUnits);
		private static readonly Type _esriLinearUnitType = typeof (esriUnits);
		private static readonly Type _esriAreaUnitType = typeof (esriAreaUnits);
		private static readonly IDictionary<XtAreaUnits, Units> _toLinearUnits = new Dictionary<XtAreaUnits, Units>
			{
				{XtAreaUnits.SquareCentimeters, Units.Centimeters},
				{XtAreaUnits.SquareDecimeters, Units.Decimeters},
				{XtAreaUnits.SquareFeet, Units.Feet},
				{XtAreaUnits.SquareInches, Units.Inches},
				{XtAreaUnits.SquareKilometers, Units.Kilometers},
				{XtAreaUnits.SquareMeters, Units.Meters},
				{XtAreaUnits.SquareMiles, Units.Miles},
				{XtAreaUnits.SquareMillimeters, Units.Millimeters},
				{XtAreaUnits.SquareYards, Units.Yards}
			};
		private static readonly IDictionary<Units, XtAreaUnits> _toAreaUnits = new Dictionary<Units, XtAreaUnits>
			{
				{Units.Centimeters, XtAreaUnits.SquareCentimeters},
				{Units.Decimeters, XtAreaUnits.SquareDecimeters},
				{Units.Feet, XtAreaUnits.SquareFeet},
				{Units.Inches, XtAreaUnits.SquareInches},
				{Units.Kilometers, XtAreaUnits.SquareKilometers},
				{Units.Meters, XtAreaUnits.SquareMeters},
				{Units.Miles, XtAreaUnits.SquareMiles},
				{Units.Millimeters, XtAreaUnits.SquareMillimeters},
				{Units.Yards, XtAreaUnits.SquareYards}
			};

		#endregion

		#region Constructors

		private UnitConverter()
		{ }

		#endregion

		#region Linear Units

		/// <summary>
		/// Converts the value of the specified <paramref name="units"/>
		/// to an equivalent value of <see cref="Units"/>.
		/// </summary>
		/// <param name="units">A <see cref="DisplayLengthUnits"/> value.</param>
		/// <returns>
		/// The <see cref="Units"/> equivalent of the <paramref name="units"/>.
		/// </returns>
		public static Units ConvertToUnits(DisplayLengthUnits units)
		{
			switch (units)
			{
				case DisplayLengthUnits.Centimeters:
					return Units.Centimeters;
				case DisplayLengthUnits.Meters:
					return Units.Meters;
				case DisplayLengthUnits.Kilometers:
					return Units.Kilometers;
				case DisplayLengthUnits.Inches:
					return Units.Inches;
				case DisplayLengthUnits.Feet:
					return Units.Feet;
				case DisplayLengthUnits.Yards:
					return Units.Yards;
				case DisplayLengthUnits.Miles:
					return Units.Miles;
				default:
					return Units.Unknown;
			}
		}

		public static XtAreaUnits ConvertToUnits(DisplayAreaUnits units)
		{
			switch (units)
			{
				case DisplayAreaUnits.SquareCentimeters:
					return XtAreaUnits.SquareCentimeters;
				case DisplayAreaUnits.SquareMeters:
					return XtAreaUnits.SquareMeters;
				case DisplayAreaUnits.Hectares:
					return XtAreaUnits.Hectares;
				case DisplayAreaUnits.SquareKilometers:
					return XtAreaUnits.SquareKilometers;
				case DisplayAreaUnits.SquareInches:
					return XtAreaUnits.SquareInches;
				case DisplayAreaUnits.SquareFeet:
					return XtAreaUnits.SquareFeet;
				case DisplayAreaUnits.SquareYards:
					return XtAreaUnits.SquareYards;
				case DisplayAreaUnits.Ares:
					return XtAreaUnits.Ares;
				case DisplayAreaUnits.Acres:
					return XtAreaUnits.Acres;
				case DisplayAreaUnits.SquareMiles:
					return XtAreaUnits.SquareMiles;
				default:
					return XtAreaUnits.UnknownAreaUnits;
			}
		}

		/// <summary>
		/// Converts the spatial reference unit to a local display unit.
		/// </summary>
		/// <param name="unit">The spatial reference unit.</param>
		/// <returns>
		/// A <see cref="DisplayLengthUnits"/> item; <see cref="DisplayLengthUnits.Source"/>
		/// if <paramref name="unit"/> does not represent a recognized linear unit.
		/// </returns>
		public static DisplayLengthUnits ConvertToDisplayLengthUnits(IUnit unit)
		{
			if (unit is ILinearUnit)
			{
				switch (unit.FactoryCode)
				{
					case 109006:
						return DisplayLengthUnits.Centimeters;
					case 9001:
						return DisplayLengthUnits.Meters;
					case 9036:
						return DisplayLengthUnits.Kilometers;
					case 109008:
						return DisplayLengthUnits.Inches;
					case 9002:
						return DisplayLengthUnits.Feet;
					case 9003:
						return DisplayLengthUnits.Feet;
					case 109001:
						return DisplayLengthUnits.Yards;
					case 9093:
						return DisplayLengthUnits.Miles;
				}
			}
			return DisplayLengthUnits.Source;
		}

		/// <summary>
		/// Converts the spatial reference unit to a local display unit.
		/// </summary>
		/// <param name="unit">The spatial reference unit.</param>
		/// <returns>
		/// A <see cref="DisplayAreaUnits"/> item; <see cref="DisplayAreaUnits.Source"/>
		/// if <paramref name="unit"/> does not represent a recognized linear unit.
		/// </returns>
		public static DisplayAreaUnits ConvertToDisplayAreaUnits(IUnit unit)
		{
			if (unit is ILinearUnit)
			{
				switch (unit.FactoryCode)
				{
					case 109006:
						return DisplayAreaUnits.SquareCentimeters;
					case 9001:
						return DisplayAreaUnits.SquareMeters;
					case 9036:
						return DisplayAreaUnits.SquareKilometers;
					case 109008:
						return DisplayAreaUnits.SquareInches;
					case 9002:
						return DisplayAreaUnits.SquareFeet;
					case 9003:
						return DisplayAreaUnits.SquareFeet;
					case 109001:
						return DisplayAreaUnits.SquareYards;
					case 9093:
						return DisplayAreaUnits.SquareMiles;
				}
			}
			return DisplayAreaUnits.Source;
		}

		/// <summary>
		/// Converts the value of the specified <paramref name="units"/>
		/// to an equivalent value of the enumeration <see cref="Units"/>.
		/// </summary>
		/// <param name="units">A <see cref="esriUnits"/> value.</param>
		/// <returns>The <see cref="Units"/> equivalent of the <paramref name="units"/>.</returns>
		/// <exception cref="InvalidEnumArgumentException"><paramref name="units"/> is not a valid
		/// <see cref="esriUnits"/> value.
		/// </exception>
		public static Units ConvertToUnits(esriUnits units)
		{
			if (!Enum.IsDefined(_esriLinearUnitType, units))
				throw new InvalidEnumArgumentException(Strings.ArgumentInvalidEnumValue, (int)units,
				                                       _esriLinearUnitType);

			if (units == esriUnits.esriUnitsLast)
			{
				throw new ArgumentOutOfRangeException(Strings.ArgumentInvalidEnumValue);
			}
			return (Units)units;
		}

		/// <summary>
		/// Converts the value of the specified <paramref name="units"/>
		/// to an equivalent value of the enumeration <see cref='esriUnits'/>.
		/// </summary>
		/// <param name="units">A <see cref="Units"/> value.</param>
		/// <returns>The <see cref="esriUnits"/> equivalent of the <paramref name="units"/>.</returns>
		/// <exception cref="InvalidEnumArgumentException"><paramref name="units"/> is not a valid
		/// <see cref="Units"/> value.
		/// </exception>
		public static esriUnits ConvertToEsriUnits(Units units)
		{
			if (!Enum.IsDefined(_linearUnitType, units))
			{
				throw new InvalidEnumArgumentException(Strings.ArgumentInvalidEnumValue, (int)units, _linearUnitType);
			}
			return (esriUnits)units;
		}

		/// <summary>
		/// Converts the value of the specified <paramref name="units"/>
		/// to an equivalent value of <see cref="XtAreaUnits"/>.
		/// </summary>
		/// <param name="units">A <see cref="esriAreaUnits"/> value.</param>
		/// <returns>The <see cref="XtAreaUnits"/> equivalent of the <paramref name="units"/>.</returns>
		/// <exception cref="InvalidEnumArgumentException"><paramref name="units"/> is not a valid
		/// <see cref="esriAreaUnits"/> value.
		/// </exception>
		public static XtAreaUnits ConvertToUnits(esriAreaUnits units)
		{
			if (!Enum.IsDefined(_esriAreaUnitType, units))
				throw new InvalidEnumArgumentException(Strings.ArgumentInvalidEnumValue, (int)units,
				                                       _esriAreaUnitType);

			if (units == esriAreaUnits.esriSquareInchesUS)
			{
				throw new ArgumentOutOfRangeException(Strings.ArgumentInvalidEnumValue);
			}
			return (XtAreaUnits)units;
		}

		/// <summary>
		/// Converts the value of the specified <paramref name="units"/>
		/// to an equivalent value of <see cref="esriAreaUnits"/>.
		/// </summary>
		/// <param name="units">A <see cref="XtAreaUnits"/> value.</param>
		/// <returns>The <see cref="esriAreaUnits"/> equivalent of the <paramref name="units"/>.</returns>
		/// <exception cref="InvalidEnumArgumentException"><paramref name="units"/> is not a valid
		/// <see cref="XtAreaUnits"/> value.
		/// </exception>
		public static esriAreaUnits ConvertToEsriUnits(XtAreaUnits units)
		{
			//As of ArcMap 10, XtAreaUnits and esriAreaUnits have the same primary values
			if (!Enum.IsDefined(_areaUnitType, units))
				throw new InvalidEnumArgumentException(Strings.ArgumentInvalidEnumValue, (int)units,
				                                       _areaUnitType);
			esriAreaUnits retval = (esriAreaUnits) units;
			return retval;
		}

		/// <summary>
		/// Returns the corresponding <see cref="XtAreaUnits"/> for the
		/// specified <paramref name="units"/>.
		/// </summary>
		/// <param name="units">The <see cref="Units"/> to get the corresponding
		/// <see cref="XtAreaUnits"/> for.</param>
		/// <returns>The <see cref="XtAreaUnits"/> for the <paramref name="units"/>.</returns>
		public static XtAreaUnits GetAreaUnits(Units units)
		{
			if (!Enum.IsDefined(_linearUnitType, units))
			{
				throw new InvalidEnumArgumentException(Strings.ArgumentInvalidEnumValue, (int)units, _linearUnitType);
			}
			if (!_toAreaUnits.ContainsKey(units))
				throw new ArgumentOutOfRangeException(Strings.ArgumentInvalidEnumValue);
			return _toAreaUnits[units];
		}

		/// <summary>
		/// Retrieves the exact number of meters represented by the
		/// linear unit of measure that corresponds to <paramref name='units' />.
		/// </summary>
		/// <param name="units">The <see cref="esriUnits"/> to be used in the conversion.</param>
		/// <returns>The number of meters per the specified <paramref name='units' />.</returns>
		/// <exception cref="InvalidEnumArgumentException">The <paramref name="units"/> parameter
		/// value is not a valid <see cref="esriUnits"/> value.</exception>
		/// <exception cref="ArgumentOutOfRangeException">The <paramref name="units"/> parameter
		/// value must represent a linear unit.</exception>
		/// <remarks>This method internally calls the Equivalent
		/// <see cref="MetersPerUnit(Units)">MeterPerUnit</see> overload.</remarks>
		public static double MetersPerUnit(esriUnits units)
		{
			return MetersPerUnit(ConvertToUnits(units));
		}

		/// <summary>
		/// Retrieves the exact number of meters represented by the
		/// linear unit of measure that corresponds to <paramref name='units' />.
		/// </summary>
		/// <param name="units">The <see cref="Units"/> to be used in the conversion.</param>
		/// <returns>The number of meters per the specified <paramref name='units' />.</returns>
		/// <exception cref="InvalidEnumArgumentException">The <paramref name="units"/> parameter
		/// value is not a valid <see cref="Units"/> value.</exception>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="units"/> is
		/// <see cref="Units.DecimalDegrees"/>.</exception>
		public static double MetersPerUnit(Units units)
		{
			if (!Enum.IsDefined(_linearUnitType, units))
				throw new InvalidEnumArgumentException(Strings.ArgumentInvalidEnumValue, (int)units,
				                                       _linearUnitType);

			if (units == Units.DecimalDegrees)
				throw new ArgumentOutOfRangeException(Strings.ArgumentInvalidEnumValue);

			return CreateLinearUnitInfo((int) units).Factor;
		}

		public static string GetName(esriUnits units)
		{
			return GetName(ConvertToUnits(units));
		}

		public static string GetName(Units units)
		{
			if (!Enum.IsDefined(_linearUnitType, units))
				throw new InvalidEnumArgumentException(Strings.ArgumentInvalidEnumValue, (int)units,
													   _linearUnitType);
			return CreateLinearUnitInfo((int)units).Name;
		}

		public static string GetName(esriAreaUnits units)
		{
			return GetName(ConvertToUnits(units));
		}

		public static string GetName(XtAreaUnits units)
		{
			if (!Enum.IsDefined(_areaUnitType, units))
				throw new InvalidEnumArgumentException(Strings.ArgumentInvalidEnumValue, (int)units,
													   _areaUnitType);
			return CreateAreaUnitInfo((int)units).Name;
		}

		/// <summary>
		/// Creates <see cref="IUnit"/> with the specified number of meters
		/// in the linear unit of measure that corresponds to
		/// <paramref name='units' />.
		/// </summary>
		/// <param name="units">1 unit per this number of meters.</param>
		/// <returns>An <see cref="IUnit"/>.</returns>
		/// <exception cref="InvalidEnumArgumentException">The <paramref name="units"/> parameter
		/// value is not a valid <see cref="Units"/> value.</exception>
		/// <exception cref="ArgumentOutOfRangeException">The <paramref name="units"/> parameter
		/// value is <see cref="Units.Unknown"/>.</exception>
		public static IUnit CreateUnit(Units units)
		{
			if (!Enum.IsDefined(_linearUnitType, units))
				throw new InvalidEnumArgumentException(Strings.ArgumentInvalidEnumValue, (int)units,
				                                       _linearUnitType);
			if (units == Units.Unknown)
				throw new ArgumentOutOfRangeException(Strings.ArgumentInvalidEnumValue);

			return CreateLinearUnit((int) units);
		}

		/// <summary>
		/// Creates <see cref="IUnit"/> with the specified number of meters
		/// in the linear unit of measure that corresponds to
		/// <paramref name='units' />.
		/// </summary>
		/// <param name="units">1 unit per this number of meters.</param>
		/// <returns>An <see cref="IUnit"/>.</returns>
		/// <exception cref="ArgumentOutOfRangeException">The <paramref name="units"/> parameter
		/// value is <see cref="esriUnits.esriUnknownUnits"/> or <see cref="esriUnits.esriUnitsLast"/>.</exception>
		public static IUnit CreateUnit(esriUnits units)
		{
			if (!Enum.IsDefined(_esriLinearUnitType, units))
				throw new InvalidEnumArgumentException(Strings.ArgumentInvalidEnumValue, (int)units,
				                                       _esriLinearUnitType);
			if ((units == esriUnits.esriUnknownUnits) || (units == esriUnits.esriUnitsLast))
				throw new ArgumentOutOfRangeException(Strings.ArgumentInvalidEnumValue);

			return CreateLinearUnit((int)units);
		}

		#endregion

		#region Units Conversion

		/// <summary>
		/// Converts a value in one <see cref="esriUnits"/> to a value in another.
		/// </summary>
		/// <param name="value">The estimated distance, in <paramref name="inUnits"/>.</param>
		/// <param name="inUnits">The <see cref="esriUnits"/> of the <paramref name="value" />.</param>
		/// <param name="outUnits">The <see cref="esriUnits"/> to convert to.</param>
		/// <returns>The estimated distance, in <paramref name='outUnits' />.</returns>
		public static double ConvertUnits(double value, esriUnits inUnits, esriUnits outUnits)
		{
			UnitConverterClass converter = new UnitConverterClass();
			return converter.ConvertUnits(value, inUnits, outUnits);
		}

		/// <summary>
		/// Converts a value in one <see cref="Units"/> to a value in another.
		/// </summary>
		/// <param name="value">The estimated distance, in <paramref name="inUnits"/>.</param>
		/// <param name="inUnits">The <see cref="Units"/> of the <paramref name="value" />.</param>
		/// <param name="outUnits">The <see cref="Units"/> to convert to.</param>
		/// <returns>The estimated distance, in <paramref name='outUnits' />.</returns>
		public static double ConvertUnits(double value, Units inUnits, Units outUnits)
		{
			//check the input values
			if (!Enum.IsDefined(_linearUnitType, inUnits))
				throw new InvalidEnumArgumentException(Strings.ArgumentInvalidEnumValue, (int)inUnits,
				                                       _linearUnitType);
			if (!Enum.IsDefined(_linearUnitType, outUnits))
				throw new InvalidEnumArgumentException(Strings.ArgumentInvalidEnumValue, (int)outUnits,
				                                       _linearUnitType);

			//do conversion
			if (inUnits == outUnits)
				return value;
			if ((inUnits == Units.Unknown) || (outUnits == Units.Unknown))
				return value;
			if ((inUnits != Units.DecimalDegrees) && (outUnits != Units.DecimalDegrees))
				return value*MetersPerUnit(inUnits)/MetersPerUnit(outUnits);

			UnitConverterClass converter = new UnitConverterClass();
			if (inUnits == Units.DecimalDegrees)
				return converter.ConvertUnits(value, esriUnits.esriDecimalDegrees, esriUnits.esriMeters)/
				       MetersPerUnit(outUnits);
			double converted = value*MetersPerUnit(inUnits);
			return converter.ConvertUnits(converted, esriUnits.esriMeters, esriUnits.esriDecimalDegrees);
		}

		/// <summary>
		/// Converts a value from one <see cref="esriUnits"/> to the <see cref="Units"/> of a
		/// <see cref="ISpatialReferenceInfo"/>.
		/// </summary>
		/// <param name="value">The estimated distance, in <paramref name="inUnits"/>.</param>
		/// <param name="inUnits">The <see cref="esriUnits"/> of the <paramref name="value" />.</param>
		/// <param name="outSpatialReference">The out spatial reference.</param>
		/// <returns>The estimated distance, in the units of <paramref name='outSpatialReference' />.</returns>
		public static double ConvertUnits(double value, esriUnits inUnits, ISpatialReferenceInfo outSpatialReference)
		{
			IProjectedCoordinateSystem pcs = outSpatialReference as IProjectedCoordinateSystem;
			// If the output SR is projected, then it has a linear unit
			if (pcs != null)
			{
				ILinearUnit unit = pcs.CoordinateUnit;
				return ConvertUnits(value, inUnits, esriUnits.esriMeters) / unit.MetersPerUnit;
			}

			// If the output SR is geographic, then it has an angular unit
			IGeographicCoordinateSystem gcs = outSpatialReference as IGeographicCoordinateSystem;
			if (gcs != null)
			{
				IAngularUnit unit = gcs.CoordinateUnit;
				return ConvertUnits(value, inUnits, esriUnits.esriDecimalDegrees)*(RadiansPerDegree/unit.RadiansPerUnit);
			}
			IVerticalCoordinateSystem vcs = outSpatialReference as IVerticalCoordinateSystem;
			if (vcs != null)
			{
				ILinearUnit unit = vcs.CoordinateUnit;
				return ConvertUnits(value, inUnits, esriUnits.esriMeters) / unit.MetersPerUnit;
			}
			return value;
		}

		/// <summary>
		/// Converts a value from one <see cref="Units"/> to the <see cref="Units"/> of a
		/// <see cref="ISpatialReferenceInfo"/>.
		/// </summary>
		/// <param name="value">The estimated distance, in <paramref name="inUnits"/>.</param>
		/// <param name="inUnits">The <see cref="Units"/> of the <paramref name="value" />.</param>
		/// <param name="outSpatialReference">The out spatial reference.</param>
		/// <returns>The estimated distance, in the units of <paramref name='outSpatialReference' />.</returns>
		public static double ConvertUnits(double value, Units inUnits, ISpatialReferenceInfo outSpatialReference)
		{
			IProjectedCoordinateSystem pcs = outSpatialReference as IProjectedCoordinateSystem;
			// If the output SR is projected, then it has a linear unit
			if (pcs != null)
			{
				ILinearUnit unit = pcs.CoordinateUnit;
				return ConvertUnits(value, inUnits, Units.Meters) / unit.MetersPerUnit;
			}

			// If the output SR is geographic, then it has an angular unit
			IGeographicCoordinateSystem gcs = outSpatialReference as IGeographicCoordinateSystem;
			if (gcs != null)
			{
				IAngularUnit unit = gcs.CoordinateUnit;
				return ConvertUnits(value, inUnits, Units.DecimalDegrees)*(RadiansPerDegree/unit.RadiansPerUnit);
			}
			IVerticalCoordinateSystem vcs = outSpatialReference as IVerticalCoordinateSystem;
			if (vcs != null)
			{
				ILinearUnit unit = vcs.CoordinateUnit;
				return ConvertUnits(value, inUnits, Units.Meters) / unit.MetersPerUnit;
			}
			return value;
		}

		/// <summary>
		/// Converts a value from the <see cref="Units"/> of a <see cref="ISpatialReferenceInfo"/>
		/// to <see cref="esriUnits"/>.
		/// </summary>
		/// <param name="value">The estimated distance, in the units of <paramref name='inSpatialReference' />.</param>
		/// <param name="inSpatialReference">The in spatial reference.</param>
		/// <param name="outUnits">The <see cref="esriUnits"/> to convert to.</param>
		/// <returns>The estimated distance, in <paramref name='outUnits' />.</returns>
		public static double ConvertUnits(double value, ISpatialReferenceInfo inSpatialReference, esriUnits outUnits)
		{
			IProjectedCoordinateSystem pcs = inSpatialReference as IProjectedCoordinateSystem;
			// If the output SR is projected, then it has a linear unit
			if (pcs != null)
			{
				ILinearUnit unit = pcs.CoordinateUnit;
				return ConvertUnits(value, esriUnits.esriMeters, outUnits) * unit.MetersPerUnit;
			}

			// If the output SR is geographic, then it has an angular unit
			IGeographicCoordinateSystem gcs = inSpatialReference as IGeographicCoordinateSystem;
			if (gcs != null)
			{
				IAngularUnit unit = gcs.CoordinateUnit;
				return ConvertUnits(value, esriUnits.esriDecimalDegrees, outUnits) /
					   (RadiansPerDegree / unit.RadiansPerUnit);
			}
			IVerticalCoordinateSystem vcs = inSpatialReference as IVerticalCoordinateSystem;
			if (vcs != null)
			{
				ILinearUnit unit = vcs.CoordinateUnit;
				return ConvertUnits(value, esriUnits.esriMeters, outUnits) * unit.MetersPerUnit;
			}
			return value;
		}

		/// <summary>
		/// Converts a value from the <see cref="Units"/> of a <see cref="ISpatialReferenceInfo"/>
		/// to <see cref="Units"/>.
		/// </summary>
		/// <param name="value">The estimated distance, in the units of <paramref name='inSpatialReference' />.</param>
		/// <param name="inSpatialReference">The in spatial reference.</param>
		/// <param name="outUnits">The <see cref="Units"/> to convert to.</param>
		/// <returns>The estimated distance, in <paramref name='outUnits' />.</returns>
		public static double ConvertUnits(double value, ISpatialReferenceInfo inSpatialReference, Units outUnits)
		{
			IProjectedCoordinateSystem pcs = inSpatialReference as IProjectedCoordinateSystem;
			// If the output SR is projected, then it has a linear unit
			if (pcs != null)
			{
				ILinearUnit unit = pcs.CoordinateUnit;
				return ConvertUnits(value, Units.Meters, outUnits) * unit.MetersPerUnit;
			}

			// If the output SR is geographic, then it has an angular unit
			IGeographicCoordinateSystem gcs = inSpatialReference as IGeographicCoordinateSystem;
			if (gcs != null)
			{
				IAngularUnit unit = gcs.CoordinateUnit;
				return ConvertUnits(value, Units.DecimalDegrees, outUnits)/
				       (RadiansPerDegree/unit.RadiansPerUnit);
			}
			IVerticalCoordinateSystem vcs = inSpatialReference as IVerticalCoordinateSystem;
			if (vcs != null)
			{
				ILinearUnit unit = vcs.CoordinateUnit;
				return ConvertUnits(value, Units.Meters, outUnits)*unit.MetersPerUnit;
			}
			return value;
		}

		/// <summary>
		/// Converts a value from the units of a <see cref="IUnit"/>
		/// to <see cref="esriUnits"/>.
		/// </summary>
		/// <param name="value">The estimated distance, in the units of <paramref name='inUnit' />.</param>
		/// <param name="inUnit">In unit.</param>
		/// <param name="outUnits">The <see cref="esriUnits"/> to convert to.</param>
		/// <returns>The estimated distance, in <paramref name='outUnits' />.</returns>
		public static double ConvertUnits(double value, IUnit inUnit, esriUnits outUnits)
		{
			ILinearUnit luFrom = inUnit as ILinearUnit;
			if (luFrom != null)
				return ConvertUnits(value, esriUnits.esriMeters, outUnits)*luFrom.MetersPerUnit;
			IAngularUnit auFrom = inUnit as IAngularUnit;
			if (auFrom != null)
				return ConvertUnits(value, esriUnits.esriDecimalDegrees, outUnits)/
				       (RadiansPerDegree/auFrom.RadiansPerUnit);
			return value;
		}

		/// <summary>
		/// Converts a value from the units of a <see cref="IUnit"/>
		/// to <see cref="Units"/>.
		/// </summary>
		/// <param name="value">The estimated distance, in the units of <paramref name='inUnit' />.</param>
		/// <param name="inUnit">In unit.</param>
		/// <param name="outUnits">The <see cref="Units"/> to convert to.</param>
		/// <returns>The estimated distance, in <paramref name='outUnits' />.</returns>
		public static double ConvertUnits(double value, IUnit inUnit, Units outUnits)
		{
			ILinearUnit luFrom = inUnit as ILinearUnit;
			if (luFrom != null)
				return ConvertUnits(value, Units.Meters, outUnits)*luFrom.MetersPerUnit;
			IAngularUnit auFrom = inUnit as IAngularUnit;
			if (auFrom != null)
				return ConvertUnits(value, Units.DecimalDegrees, outUnits)/
				       (RadiansPerDegree/auFrom.RadiansPerUnit);
			return value;
		}

		/// <summary>
		/// Converts an area in <see cref="XtAreaUnits"/> to the units of a
		/// <see cref="ISpatialReferenceInfo"/>.
		/// </summary>
		/// <param name="value">The estimated area.</param>
		/// <param name="inUnits">In units.</param>
		/// <param name="outSpatialReference">Out spatial reference.</param>
		/// <returns>The estimated area, in the squared units of <paramref name="outSpatialReference"/>.</returns>
		public static double ConvertUnits(double value, XtAreaUnits inUnits, ISpatialReferenceInfo outSpatialReference)
		{
			if (inUnits == XtAreaUnits.UnknownAreaUnits)
				return value;
			if (_toLinearUnits.ContainsKey(inUnits))
			{
				double dist = Math.Sqrt(value);
				dist = ConvertUnits(dist, _toLinearUnits[inUnits], outSpatialReference);
				return dist*dist;
			}
			UnitInfo inA = CreateAreaUnitInfo((int)inUnits);
			double area = value*inA.Factor;
			XtAreaUnits sq = XtAreaUnits.SquareMeters;
			double side = ConvertUnits(Math.Sqrt(area), _toLinearUnits[sq], outSpatialReference);
			return side*side;
		}

		/// <summary>
		/// Converts an area from the units of a <see cref="ISpatialReferenceInfo"/>
		/// to <see cref="XtAreaUnits"/>.
		/// </summary>
		/// <param name="value">The estimated area.</param>
		/// <param name="inSpatialReference">In spatial reference.</param>
		/// <param name="outUnits">Out units.</param>
		/// <returns>The estimated area, in <paramref name="outUnits"/>.</returns>
		public static double ConvertUnits(double value, ISpatialReferenceInfo inSpatialReference, XtAreaUnits outUnits)
		{
			if (_toLinearUnits.ContainsKey(outUnits))
			{
				double dist = Math.Sqrt(value);
				dist = ConvertUnits(dist, inSpatialReference, _toLinearUnits[outUnits]);
				return dist*dist;
			}
			else
			{
				UnitInfo outA = CreateAreaUnitInfo((int) outUnits);
				XtAreaUnits sq = XtAreaUnits.SquareMeters;
				double area = ConvertUnits(Math.Sqrt(value), inSpatialReference, _toLinearUnits[sq]);
				return area * area / outA.Factor;
			}
		}

		/// <summary>
		/// Converts an area from one <see cref="XtAreaUnits"/> to another.
		/// </summary>
		/// <param name="value">The estimated area.</param>
		/// <param name="inUnits">In units.</param>
		/// <param name="outUnits">Out units.</param>
		/// <returns>The estimated area, in <paramref name="outUnits"/>.</returns>
		public static double ConvertUnits(double value, XtAreaUnits inUnits, XtAreaUnits outUnits)
		{
			//do conversion
			if (inUnits == outUnits)
				return value;
			if ((inUnits == XtAreaUnits.UnknownAreaUnits) || (outUnits == XtAreaUnits.UnknownAreaUnits))
				return value;
			double sq = value;
			XtAreaUnits fromLinear = inUnits;
			if (!_toLinearUnits.ContainsKey(inUnits))
			{
				sq *= CreateAreaUnitInfo((int)inUnits).Factor;
				fromLinear = XtAreaUnits.SquareMeters;
			}
			double f = 1;
			XtAreaUnits toLinear = outUnits;
			if (!_toLinearUnits.ContainsKey(outUnits))
			{
				f = CreateAreaUnitInfo((int)outUnits).Factor;
				toLinear = XtAreaUnits.SquareMeters;
			}
			double linValue = Math.Sqrt(sq);
			double la = ConvertUnits(linValue, _toLinearUnits[fromLinear], _toLinearUnits[toLinear]);
			return la*la/f;
		}

		#endregion

		#region Scale To String Conversion

		/// <summary>
		/// Returns a string representation for the specified <paramref name='scale'/>.
		/// </summary>
		/// <param name="scale">The scale to convert to a string.</param>
		/// <returns>A string representation of the specified <paramref name='scale'/>, or 
		/// empty string if the <paramref name='scale'/> cannot be converted.</returns>
		public static string ScaleToString(double scale)
		{
			ScaleFormatClass formatter = new ScaleFormatClass();
			return formatter.ScaleToString(scale);
		}

		/// <summary>
		/// Returns a double precision integer representing the scale within 
		/// the specified <paramref name='scale'/>.
		/// </summary>
		/// <param name="scale">The scale to convert to a double precision integer.</param>
		/// <returns>A double precision integer representing the scale within the specified <paramref name='scale'/>, or 
		/// negative value if the <paramref name='scale'/> cannot be converted.</returns>
		public static double StringToScale(string scale)
		{
			ScaleFormatClass formatter = new ScaleFormatClass();
			return formatter.StringToScale(scale);
		}

		#endregion

		#region Helper Methods

		private static IUnit CreateLinearUnit(int units)
		{
			UnitInfo unit = CreateLinearUnitInfo(units);
			IUnit created;
			double factor = unit.Factor;
			if (units == (int) esriUnits.esriDecimalDegrees)
			{
				created = new AngularUnitClass();
				(created as IAngularUnitEdit).DefineEx(unit.Name, string.Empty, string.Empty, string.Empty, ref factor);
			}
			else
			{
				created = new LinearUnitClass();
				(created as ILinearUnitEdit).DefineEx(unit.Name, string.Empty, string.Empty, string.Empty, ref factor);
			}
			return (created);
		}

		public static ILinearUnit CreateLinearUnit(Units unit)
		{
			UnitInfo info = CreateLinearUnitInfo((int)unit);
			LinearUnitClass created = new LinearUnitClass();
			double factor = info.Factor;
			((ILinearUnitEdit)created).DefineEx(info.Name, string.Empty, string.Empty, string.Empty, ref factor);
			return created;
		}

		private static UnitInfo CreateLinearUnitInfo(int units)
		{
			if (_linearUnits == null)
				_linearUnits = new UnitInfoCollection();
			if (_linearUnits.Contains( units ))
				return _linearUnits[units];
			string name = Enum.GetName(_linearUnitType, (Units)units);
			FieldInfo field = _linearUnitType.GetField(name);
			double conversionFactor = Configurator.Utils.GetAttributes<ConversionFactorAttribute>(field, false).Select(attr => attr.Factor).First();
			string description = Configurator.Utils.GetAttributes<DescriptionLocalizableAttribute>(field, false).Select(attr => attr.Description).First();
			UnitInfo info = new UnitInfo(units, conversionFactor, description);
			_linearUnits.Add(info);
			return info;
		}

		private static UnitInfo CreateAreaUnitInfo(int units)
		{
			if (_areaUnits == null)
				_areaUnits = new UnitInfoCollection();
			if (_areaUnits.Contains(units))
				return _areaUnits[units];
			string name = Enum.GetName(_areaUnitType, (XtAreaUnits)units);
			FieldInfo field = _areaUnitType.GetField(name);
			double conversionFactor = Configurator.Utils.GetAttributes<ConversionFactorAttribute>(field, false).Select(attr => attr.Factor).First();
			string description = Configurator.Utils.GetAttributes<DescriptionLocalizableAttribute>(field, false).Select(attr => attr.Description).First();
			UnitInfo info = new UnitInfo(units, conversionFactor, description);
			_areaUnits.Add(info);
			return info;
		}
		#endregion

		#region UnitInfo Inner Class

		private sealed class UnitInfo
		{
			#region Fields

			private int _code;
			private double _factor;
			private string _name;

			#endregion

			/// <summary>
			/// Constructor
			/// </summary>
			/// <param name="code">The unit code.</param>
			/// <param name="factor">The conversion factor.</param>
			/// <param name="name">The display name.</param>
			public UnitInfo(int code, double factor, string name)
			{
				Code = code;
				Factor = factor;
				Name = name;
			}

			#region Properties

			public int Code
			{
				get { return _code; }
				private set { _code = value; }
			}

			public double Factor
			{
				get { return _factor; }
				private set { _factor = value; }
			}

			public string Name
			{
				get { return _name; }
				private set { _name = value; }
			}

			#endregion
		}

		#endregion

		#region UnitInfoCollection Inner Class

		private sealed class UnitInfoCollection : KeyedCollection<int, UnitInfo>
		{
			protected override int GetKeyForItem(UnitInfo item)
			{
				return item.Code;
			}
		}

		#endregion
	}
}
