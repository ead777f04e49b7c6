/*
 * Converts FGDC-style planar projection parameter blocks between XML elements and data objects,
 * with one Read and one Write method for each of the oblique Mercator, polar standard, Robinson
 * and space oblique blocks, plus the azimuth and point sub-blocks nested in oblique Mercator. Each
 * Read method walks the element's direct children, compares each child name with a string from
 * StringLookup.bkk, copies the matching InnerText into a new data object and ignores names it does
 * not recognise. Each Write method sets the text of nodes returned by CreateNode, using the same
 * lookup keys, so a block written here reads back into the same fields. The oblique Mercator pair
 * hands its nested children to the azimuth and point pairs.
 */
using ESRI.ArcGIS.Geometry;
using static MetadataEditor.AL.Data.PlanarData;
using System.Collections.Generic;
using IxdaVan;
using System;
using System.Xml;

namespace MetadataEditor.AL
{
	////////////////////////////////////////////////////////////////
	public partial class MetadataManager
	{
		// planar class
		private static object ReadObliqueMercator(XmlNode e)
		{
			// Fails fast on a missing element; every method here uses lookup key 58653 for this
			// argument's exception message and 62333 for the data object's.
			if (e == null) throw new ArgumentNullException(StringLookup.bkk("", 58653));

			ObqmercData item = new ObqmercData();
			// Only direct children are examined, and a repeated child overwrites the earlier
			// value, so the last one wins.
			foreach (XmlNode node in e.ChildNodes)
			{
				switch (node.Name)
				{
					// Guarded var patterns are needed because the looked-up names are not
					// compile-time constants, so they cannot be plain case labels.
					case var name when name == StringLookup.bkk("", 60701):
						item.Sfctrlin = node.InnerText;
						break;
					case var name when name == StringLookup.bkk("", 57783):
						item.Latprjo = node.InnerText;
						break;
					case var name when name == StringLookup.bkk("", 63113):
						item.Feast = node.InnerText;
						break;
					case var name when name == StringLookup.bkk("", 63345):
						item.Fnorth = node.InnerText;
						break;
					case var name when name == StringLookup.bkk("", 60904):
						// The flag records which sub-block was seen; if both the azimuth and the
						// point children occur, both flags end up true.
						item.IsObliqueLineAzimuth = true;
						item.ObliqueLineAzimuth = ReadObliqueAzimuth(node);
						break;
					case var name when name == StringLookup.bkk("", 62487):
						item.IsObliqueLinePoint = true;
						item.ObliqueLinePoint = ReadObliquePoint(node);
						break;
				}
			}

			// Returned as object, so callers must cast it to ObqmercData.
			return item;
		}

		private void WriteObliqueMercator(XmlNode e, ObqmercData item)
		{
			if (e == null) throw new ArgumentNullException(StringLookup.bkk("", 58653));
			if (item == null) throw new ArgumentNullException(StringLookup.bkk("", 62333));

			// The four scalar fields are written every time, with no check for empty values.
			CreateNode(e, StringLookup.bkk("", 60701)).InnerText = item.Sfctrlin;
			CreateNode(e, StringLookup.bkk("", 57783)).InnerText = item.Latprjo;
			CreateNode(e, StringLookup.bkk("", 63113)).InnerText = item.Feast;
			CreateNode(e, StringLookup.bkk("", 63345)).InnerText = item.Fnorth;
			// At most one sub-block is written, and the azimuth form takes precedence: with both
			// flags set the point data is not written, and with neither flag no sub-block is
			// written.
			if (item.IsObliqueLineAzimuth) WriteObliqueAzimuth(CreateNode(e, StringLookup.bkk("", 60904)), item.ObliqueLineAzimuth);
			else if (item.IsObliqueLinePoint) WriteObliquePoint(CreateNode(e, StringLookup.bkk("", 62487)), item.ObliqueLinePoint);
		}

		private static ObqlazimData ReadObliqueAzimuth(XmlNode e)
		{
			if (e == null) throw new ArgumentNullException(StringLookup.bkk("", 58653));

			ObqlazimData item = new ObqlazimData();
			foreach (XmlNode node in e.ChildNodes)
			{
				switch (node.Name)
				{
					case var name when name == StringLookup.bkk("", 61794):
						item.Azimangl = node.InnerText;
						break;
					case var name when name == StringLookup.bkk("", 62261):
						item.Azimptl = node.InnerText;
						break;
				}
			}

			return item;
		}

		/// <summary>
		/// Both azimuth fields are written without the empty-value checks that WriteObliquePoint
		/// applies.
		/// </summary>
		private void WriteObliqueAzimuth(XmlNode e, ObqlazimData item)
		{
			if (e == null) throw new ArgumentNullException(StringLookup.bkk("", 58653));
			if (item == null) throw new ArgumentNullException(StringLookup.bkk("", 62333));

			CreateNode(e, StringLookup.bkk("", 61794)).InnerText = item.Azimangl;
			CreateNode(e, StringLookup.bkk("", 62261)).InnerText = item.Azimptl;
		}

		private static ObqlptData ReadObliquePoint(XmlNode e)
		{
			if (e == null) throw new ArgumentNullException(StringLookup.bkk("", 58653));

			ObqlptData item = new ObqlptData();
			// Each latitude and each longitude shares one element name and is told apart only by
			// position, so the values are collected in document order; the capacity of 2 matches
			// the two fields.
			List<string> objLat = new List<string>(2);
			List<string> objLong = new List<string>(2);
			foreach (XmlNode node in e.ChildNodes)
			{
				switch (node.Name)
				{
					case var name when name == StringLookup.bkk("", 57499):
						objLat.Add(node.InnerText);
						break;
					case var name when name == StringLookup.bkk("", 61122):
						objLong.Add(node.InnerText);
						break;
				}
			}

			// Only the first two values are kept: with children A, B and C, Obqllat1 = A, Obqllat2
			// = B and C is dropped; with one child only Obqllat1 is set; with none both keep their
			// defaults.
			if (objLat.Count >= 2)
			{
				item.Obqllat1 = objLat[0];
				item.Obqllat2 = objLat[1];
			}
			else if (objLat.Count == 1)
				item.Obqllat1 = objLat[0];

			// Longitudes follow the same first-two rule as latitudes, independently of how many
			// latitudes were found.
			if (objLong.Count >= 2)
			{
				item.Obqllong1 = objLong[0];
				item.Obqllong2 = objLong[1];
			}
			else if (objLong.Count == 1)
				item.Obqllong1 = objLong[0];

			return item;
		}

		private void WriteObliquePoint(XmlNode e, ObqlptData item)
		{
			if (e == null) throw new ArgumentNullException(StringLookup.bkk("", 58653));
			if (item == null) throw new ArgumentNullException(StringLookup.bkk("", 62333));

			// Null or empty values are skipped, so position is not preserved: if only Obqllat2 is
			// set, it is written as the only latitude element and ReadObliquePoint reads it back
			// into Obqllat1.
			if (!string.IsNullOrEmpty(item.Obqllat1))
				CreateNode(e, StringLookup.bkk("", 57499)).InnerText = item.Obqllat1;
			if (!string.IsNullOrEmpty(item.Obqllat2))
				CreateNode(e, StringLookup.bkk("", 57499)).InnerText = item.Obqllat2;

			// All latitude elements are requested before any longitude elements.
			if (!string.IsNullOrEmpty(item.Obqllong1))
				CreateNode(e, StringLookup.bkk("", 61122)).InnerText = item.Obqllong1;
			if (!string.IsNullOrEmpty(item.Obqllong2))
				CreateNode(e, StringLookup.bkk("", 61122)).InnerText = item.Obqllong2;
		}

		private static object ReadPolarStandard(XmlNode e)
		{
			if (e == null) throw new ArgumentNullException(StringLookup.bkk("", 58653));

			PolarstData item = new PolarstData();
			foreach (XmlNode node in e.ChildNodes)
			{
				switch (node.Name)
				{
					// Value holds whichever of the two alternatives was read, and the flag says
					// which one it is; if both appear, Value keeps the later text while both flags
					// become true.
					case var name when name == StringLookup.bkk("", 57425):
						item.Value = node.InnerText;
						item.IsStdparll = true;
						break;
					case var name when name == StringLookup.bkk("", 63646):
						item.Value = node.InnerText;
						item.IsScaleFactorAtProjectionOrigin = true;
						break;
					case var name when name == StringLookup.bkk("", 57909):
						item.Svlong = node.InnerText;
						break;
					case var name when name == StringLookup.bkk("", 63113):
						item.Feast = node.InnerText;
						break;
					case var name when name == StringLookup.bkk("", 63345):
						item.Fnorth = node.InnerText;
						break;
				}
			}

			return item;
		}

		private void WritePolarStandard(XmlNode e, PolarstData item)
		{
			if (e == null) throw new ArgumentNullException(StringLookup.bkk("", 58653));
			if (item == null) throw new ArgumentNullException(StringLookup.bkk("", 62333));

			// The Stdparll form wins when both flags are set; when neither is set, Value is not
			// written at all.
			if (item.IsStdparll)
				CreateNode(e, StringLookup.bkk("", 57425)).InnerText = item.Value;
			else if (item.IsScaleFactorAtProjectionOrigin)
				CreateNode(e, StringLookup.bkk("", 63646)).InnerText = item.Value;
			// Svlong, Feast and Fnorth are written in every case, even when they are empty.
			CreateNode(e, StringLookup.bkk("", 57909)).InnerText = item.Svlong;
			CreateNode(e, StringLookup.bkk("", 63113)).InnerText = item.Feast;
			CreateNode(e, StringLookup.bkk("", 63345)).InnerText = item.Fnorth;
		}

        private static object ReadRobinson(XmlNode e)
        {
            if (e == null) throw new ArgumentNullException(StringLookup.bkk("", 58653));

            RobinsonData item = new RobinsonData();
            foreach (XmlNode node in e.ChildNodes)
            {
                switch (node.Name)
                {
                    case var name when name == StringLookup.bkk("", 57565):
                        item.Longpc = node.InnerText;
                        break;
                    // Keys 63113 and 63345 are reused by every block that has Feast and Fnorth, so
                    // those two names are the same in each projection.
                    case var name when name == StringLookup.bkk("", 63113):
                        item.Feast = node.InnerText;
                        break;
                    case var name when name == StringLookup.bkk("", 63345):
                        item.Fnorth = node.InnerText;
                        break;
                }
            }

            return item;
        }

        /// <summary>
        /// All three Robinson fields are written in every case, with no empty checks.
        /// </summary>
        private void WriteRobinson(XmlNode e, RobinsonData item)
        {
            if (e == null) throw new ArgumentNullException(StringLookup.bkk("", 58653));
            if (item == null) throw new ArgumentNullException(StringLookup.bkk("", 62333));

            CreateNode(e, StringLookup.bkk("", 57565)).InnerText = item.Longpc;
            CreateNode(e, StringLookup.bkk("", 63113)).InnerText = item.Feast;
            CreateNode(e, StringLookup.bkk("", 63345)).InnerText = item.Fnorth;
        }

        private static object ReadSpaceOblique(XmlNode e)
        {
            if (e == null) throw new ArgumentNullException(StringLookup.bkk("", 58653));

            SpaceobqData item = new SpaceobqData();
            foreach (XmlNode node in e.ChildNodes)
            {
                switch (node.Name)
                {
                    case var name when name == StringLookup.bkk("", 63665):
                        // Landsat and Pathnum are stored as raw text, with no parsing or range
                        // check.
                        item.Landsat = node.InnerText;
                        break;
                    case var name when name == StringLookup.bkk("", 61725):
                        item.Pathnum = node.InnerText;
                        break;
                    case var name when name == StringLookup.bkk("", 63113):
                        item.Feast = node.InnerText;
                        break;
                    case var name when name == StringLookup.bkk("", 63345):
                        item.Fnorth = node.InnerText;
                        break;
                }
            }

            return item;
        }

        /// <summary>
        /// Fields are written in the order Landsat, Pathnum, Feast, Fnorth, the same order in which
        /// ReadSpaceOblique matches them.
        /// </summary>
        private void WriteSpaceOblique(XmlNode e, SpaceobqData item)
        {
            if (e == null) throw new ArgumentNullException(StringLookup.bkk("", 58653));
            if (item == null) throw new ArgumentNullException(StringLookup.bkk("", 62333));

            CreateNode(e, StringLookup.bkk("", 63665)).InnerText = item.Landsat;
            CreateNode(e, StringLookup.bkk("", 61725)).InnerText = item.Pathnum;
            CreateNode(e, StringLookup.bkk("", 63113)).InnerText = item.Feast;
            CreateNode(e, StringLookup.bkk("", 63345)).InnerText = item.Fnorth;
        }
	}
}
