/*
 * Converts CIM general label placement properties into ArcObjects overposter properties. The entry
 * point dispatches on runtime type: standard properties become basic overposter properties, Maplex
 * properties become Maplex overposter properties, and anything else yields null. Both converters
 * copy the unplaced-label drawing, inverted-label tolerance and rotation settings, and set an
 * unplaced label color only when one is given. The Maplex converter also copies border overlap and
 * placement quality, builds a dictionary collection of abbreviation entries and a collection of
 * key number groups, and translates each CIM enum through a switch mapper. Each mapper returns a
 * fixed default for values it does not list.
 */
using ESRI.ArcGIS.Carto;
using SoldeVik.IxdaVan.ArcGISProInterop.Core.CIM;

namespace IxdaVan
{
	internal static class PlacementConverter
	{
		internal static IOverposterProperties ToOverposterProperties(this CIMGeneralPlacementProperties cimProps)
		{
			// A null argument matches no type pattern, so it falls through to the null return.
			switch (cimProps)
			{
				case CIMStandardGeneralPlacementProperties standard:
					return ToArcOverposterProps(standard);
				case CIMMaplexGeneralPlacementProperties maplex:
					return ToArcOverposterProps(maplex);
			}

			return null;
		}

		private static IOverposterProperties ToArcOverposterProps(this CIMStandardGeneralPlacementProperties cimProps)
		{
			var arcOverposterProperties = new BasicOverposterPropertiesClass()
			{
				EnableDrawUnplaced = cimProps.DrawUnplacedLabels,
				InvertedLabelTolerance = cimProps.InvertedLabelTolerance,
				RotateLabelWithDataFrame = cimProps.RotateLabelWithDisplay
			};

			// When no color is given, the unplaced label color keeps whatever value the new object
			// starts with.
			CIMColor unplacedLabelColor = cimProps.UnplacedLabelColor;
			if (unplacedLabelColor != null)
				arcOverposterProperties.UnplacedLabelColor = unplacedLabelColor.ToEsriColor();

			return arcOverposterProperties;
		}

		private static IOverposterProperties ToArcOverposterProps(this CIMMaplexGeneralPlacementProperties cimProps)
		{
			var arcOverposterProperties = new MaplexOverposterPropertiesClass
			{
				EnableDrawUnplaced = cimProps.DrawUnplacedLabels,
				InvertedLabelTolerance = cimProps.InvertedLabelTolerance,
				RotateLabelWithDataFrame = cimProps.RotateLabelWithDisplay,
				AllowBorderOverlap = cimProps.AllowBorderOverlap,
				PlacementQuality = cimProps.PlacementQuality.ToArcMaplexQuality()
			};

			CIMColor unplacedLabelColor = cimProps.UnplacedLabelColor;
			if (unplacedLabelColor != null)
				arcOverposterProperties.UnplacedLabelColor = unplacedLabelColor.ToEsriColor();

			// The dictionary collection is only assigned when the CIM list is non-null, so a null
			// list leaves the Maplex object's own dictionaries in place.
			if (cimProps.Dictionaries != null)
			{
				var dicts = new MaplexDictionariesClass();
				foreach (var cimDictionary in cimProps.Dictionaries)
				{
					var dict = new MaplexDictionaryClass
					{
						Name = cimDictionary.Name
					};

					// Entries are added to their dictionary in array order, and the dictionary
					// joins the collection only after all its entries are in.
					foreach (var cimEntry in cimDictionary.MaplexDictionary)
					{
						var entry = new MaplexDictionaryEntryClass
						{
							Abbreviation = cimEntry.Abbreviation,
							Text = cimEntry.Text,
							Type = cimEntry.MaplexAbbreviationType.ToArcAbbreviationType()
						};

						dict.AddEntry(entry);
					}

					dicts.AddDictionary(dict);
				}

				arcOverposterProperties.Dictionaries = dicts;
			}

			// A null group list leaves KeyNumberGroups unassigned. Otherwise each group is added
			// in array order, with line counts and delimiter copied without any range check.
			if (cimProps.KeyNumberGroups != null)
			{
				var groups = new MaplexKeyNumberGroupsClass();
				foreach (var cimGroup in cimProps.KeyNumberGroups)
				{
					var group = new MaplexKeyNumberGroupClass
					{
						Name = cimGroup.Name,
						HorizontalAlignment = cimGroup.HorizontalAlignment.ToArcKeyNumberHorizontalAlignment(),
						MinimumNumberOfLines = cimGroup.MinimumNumberOfLines,
						MaximumNumberOfLines = cimGroup.MaximumNumberOfLines,
						DelimiterCharacter = cimGroup.DelimiterCharacter,
						NumberResetType = cimGroup.NumberResetType.ToArcNumberResetType()
					};

					groups.AddGroup(group);
				}

				arcOverposterProperties.KeyNumberGroups = groups;
			}

			return arcOverposterProperties;
		}

		/// <summary>
		/// Low, Medium and High map one-to-one, and any other value gives Low.
		/// </summary>
		private static esriMaplexPlacementQuality ToArcMaplexQuality(this MaplexQualityType quality)
		{
			switch (quality)
			{
				case MaplexQualityType.Low:
					return esriMaplexPlacementQuality.esriMaplexPlacementQualityLow;
				case MaplexQualityType.Medium:
					return esriMaplexPlacementQuality.esriMaplexPlacementQualityMedium;
				case MaplexQualityType.High:
					return esriMaplexPlacementQuality.esriMaplexPlacementQualityHigh;
				default:
					return esriMaplexPlacementQuality.esriMaplexPlacementQualityLow;
			}
		}

		/// <summary>
		/// Translation, Keyword and Ending map one-to-one, and any other value gives Translation.
		/// </summary>
		private static esriMaplexAbbrevType ToArcAbbreviationType(this MaplexAbbreviationType abbreviationType)
		{
			switch (abbreviationType)
			{
				case MaplexAbbreviationType.Translation:
					return esriMaplexAbbrevType.esriMaplexAbbrevTypeTranslation;
				case MaplexAbbreviationType.Keyword:
					return esriMaplexAbbrevType.esriMaplexAbbrevTypeKeyword;
				case MaplexAbbreviationType.Ending:
					return esriMaplexAbbrevType.esriMaplexAbbrevTypeEnding;
				default:
					return esriMaplexAbbrevType.esriMaplexAbbrevTypeTranslation;
			}
		}

		/// <summary>
		/// Auto, Left and Right map one-to-one, and any other value gives Auto.
		/// </summary>
		private static esriMaplexKeyNumberHorizontalAlignment ToArcKeyNumberHorizontalAlignment(this MaplexKeyNumberHorizontalAlignment horizAlignment)
		{
			switch (horizAlignment)
			{
				case MaplexKeyNumberHorizontalAlignment.Auto:
					return esriMaplexKeyNumberHorizontalAlignment.esriMaplexAlignHorizontalAuto;
				case MaplexKeyNumberHorizontalAlignment.Left:
					return esriMaplexKeyNumberHorizontalAlignment.esriMaplexAlignHorizontalLeft;
				case MaplexKeyNumberHorizontalAlignment.Right:
					return esriMaplexKeyNumberHorizontalAlignment.esriMaplexAlignHorizontalRight;
				default:
					return esriMaplexKeyNumberHorizontalAlignment.esriMaplexAlignHorizontalAuto;
			}
		}

		/// <summary>
		/// None, Maybe and Always map one-to-one, and any other value gives None, so an
		/// unrecognised reset type is treated the same as None.
		/// </summary>
		private static esriMaplexKeyNumberResetType ToArcNumberResetType(this MaplexKeyNumberResetType resetType)
		{
			switch (resetType)
			{
				case MaplexKeyNumberResetType.None:
					return esriMaplexKeyNumberResetType.esriMaplexNumberResetNone;
				case MaplexKeyNumberResetType.Maybe:
					return esriMaplexKeyNumberResetType.esriMaplexNumberResetMaybe;
				case MaplexKeyNumberResetType.Always:
					return esriMaplexKeyNumberResetType.esriMaplexNumberResetAlways;
				default:
					return esriMaplexKeyNumberResetType.esriMaplexNumberResetNone;
			}
		}
	}
}
