/*
 * Turns the projection and grid-system child elements of an XML spatial reference section into
 * parameter objects, and writes one such set back as XML. ParseProjection and ParseGridSystem look
 * at child element names, hand the matching child to a reader, and report through an out value
 * which encoding it was. Many encodings share a reader, so the returned object alone does not tell
 * them apart; callers need the out value to know both what kind of object they got and what it
 * means. WriteAlbersData goes the other way and relies on the instance's CreateNode.
 */
using System;
using System.Xml;
using SoldeVik.IxdaVan.Logging;
using SoldeVik;

using MetadataEditor.Common;
using MetadataEditor.AL.Data;



using AlbersData = MetadataEditor.AL.Data.PlanarData.AlbersData;
using EquirectData = MetadataEditor.AL.Data.PlanarData.EquirectData;

namespace MetadataEditor.AL
	{
	public partial class MetadataManager : MetadataEditor.Common.AL.MetadataManagerBase
		{
		//===============================================================================

		#region ProjectionData Helpers

		// The SpatialReferenceSystemData section may contain one of many projection parameter sets, and we have to find out which one it is by looking at the element name
		private static object ParseProjection (XmlNode e, out PlanarCoordinateEncodingType encodingType)
			{
			// A null section is rejected at once, before the out parameter is set.
			if (e == null)
				throw new ArgumentNullException("e");

			object planarData = null;
			// The defaults of null and None are returned as they stand when no child has a
			// recognized name, including when the section has no children.
			encodingType = PlanarCoordinateEncodingType.None;
			// Each child is checked and nothing stops the loop at the first match, so a later
			// recognized child overwrites an earlier one: children "aea" then "mercator" yield
			// Mercator data. Unrecognized names fall through the switch and change nothing.
			foreach (XmlNode node in e.ChildNodes)
				{
				switch (node.Name)
					{
					case "aea":
						{
						// The element name alone picks both the reader and the encoding, so adding
						// a projection means adding a case here and an enum member together.
						planarData = ParseAlbersData(node);
						encodingType = PlanarCoordinateEncodingType.AlbersConicalEqualArea;
						break;
						}
					case "azimequi":
						{
						planarData = ReadAzimuthalEquidistantData(node);
						encodingType = PlanarCoordinateEncodingType.AzimuthalEquidistant;
						break;
						}
					case "eqc":
						{
						// This reader also serves two other encodings, so the object built here is
						// an AlbersData even when encodingType says otherwise.
						planarData = ParseAlbersData(node);
						encodingType = PlanarCoordinateEncodingType.EquidistantConic;
						break;
						}
					case "equirect":
						{
						planarData = ParseEquirectData(node);
						encodingType = PlanarCoordinateEncodingType.Equirectangular;
						break;
						}
					case "gvnsp":
						{
						planarData = ReadPerspectiveData(node);
						encodingType = PlanarCoordinateEncodingType.GeneralVerticalNearSidedPerspective;
						break;
						}
					case "gnomonic":
						{
						planarData = ReadGnomonicData(node);
						encodingType = PlanarCoordinateEncodingType.Gnomonic;
						break;
						}
					case "lambertaz":
						{
						// Four encodings share this reader; only encodingType tells them apart
						// afterwards.
						planarData = ReadGnomonicData(node);
						encodingType = PlanarCoordinateEncodingType.LambertAzimuthalEqualArea;
						break;
						}
					case "lamcc":
						{
						planarData = ParseAlbersData(node);
						encodingType = PlanarCoordinateEncodingType.LambertConformalConic;
						break;
						}
					case "mercator":
						{
						planarData = ReadMercatorData(node);
						encodingType = PlanarCoordinateEncodingType.Mercator;
						break;
						}
					case "modsak":
						{
						planarData = ReadModifiedSinusoidalData(node);
						encodingType = PlanarCoordinateEncodingType.ModifiedStereographicforAlaska;
						break;
						}
					case "miller":
						{
						planarData = ReadMillerData(node);
						encodingType = PlanarCoordinateEncodingType.MillerCylindrical;
						break;
						}
					case "obqmerc":
						{
						planarData = ReadObliqueMercator(node);
						encodingType = PlanarCoordinateEncodingType.ObliqueMercator;
						break;
						}
					case "orthogr":
						{
						planarData = ReadGnomonicData(node);
						encodingType = PlanarCoordinateEncodingType.Orthographic;
						break;
						}
					case "polarst":
						{
						planarData = ReadPolarStandard(node);
						encodingType = PlanarCoordinateEncodingType.PolarStereographic;
						break;
						}
					case "polycon":
						{
						planarData = ReadAzimuthalEquidistantData(node);
						encodingType = PlanarCoordinateEncodingType.Polyconic;
						break;
						}
					case "robinson":
						{
						planarData = ReadRobinson(node);
						encodingType = PlanarCoordinateEncodingType.Robinson;
						break;
						}
					case "sinusoid":
						{
						planarData = ReadMillerData(node);
						encodingType = PlanarCoordinateEncodingType.Sinusoidal;
						break;
						}
					case "spaceobq":
						{
						planarData = ReadSpaceOblique(node);
						encodingType = PlanarCoordinateEncodingType.SpaceObliqueMercator;
						break;
						}
					case "stereogr":
						{
						planarData = ReadGnomonicData(node);
						encodingType = PlanarCoordinateEncodingType.Stereographic;
						break;
						}
					case "transmer":
						{
						planarData = ReadTransverseMercator(node);
						encodingType = PlanarCoordinateEncodingType.TransverseMercator;
						break;
						}
					case "vdgrin":
						{
						planarData = ReadMillerData(node);
						encodingType = PlanarCoordinateEncodingType.VanderGrinten;
						break;
						}
					case "behrmann":
						{
						planarData = ReadMillerData(node);
						encodingType = PlanarCoordinateEncodingType.Behrmann;
						break;
						}
					case "bonne":
						{
						planarData = ParseEquirectData(node);
						encodingType = PlanarCoordinateEncodingType.Bonne;
						break;
						}
					case "cassini":
						{
						planarData = ReadTransverseMercator(node);
						encodingType = PlanarCoordinateEncodingType.Cassini;
						break;
						}
					case "eckert1":
						{
						planarData = ReadMillerData(node);
						encodingType = PlanarCoordinateEncodingType.EckertI;
						break;
						}
					case "eckert2":
						{
						planarData = ReadMillerData(node);
						encodingType = PlanarCoordinateEncodingType.EckertII;
						break;
						}
					case "eckert3":
						{
						planarData = ReadMillerData(node);
						encodingType = PlanarCoordinateEncodingType.EckertIII;
						break;
						}
					case "eckert4":
						{
						planarData = ReadMillerData(node);
						encodingType = PlanarCoordinateEncodingType.EckertIV;
						break;
						}
					case "eckert5":
						{
						planarData = ReadMillerData(node);
						encodingType = PlanarCoordinateEncodingType.EckertV;
						break;
						}
					case "eckert6":
						{
						planarData = ReadMillerData(node);
						encodingType = PlanarCoordinateEncodingType.EckertVI;
						break;
						}
					case "gs":
						{
						planarData = ReadMillerData(node);
						encodingType = PlanarCoordinateEncodingType.GallStereographic;
						break;
						}
					case "loximuth":
						{
						planarData = ReadAzimuthalEquidistantData(node);
						encodingType = PlanarCoordinateEncodingType.Loximuthal;
						break;
						}
					case "mollweid":
						{
						planarData = ReadMillerData(node);
						encodingType = PlanarCoordinateEncodingType.Mollweide;
						break;
						}
					case "qsc":
						{
						planarData = ReadMillerData(node);
						encodingType = PlanarCoordinateEncodingType.QuarticAuthalic;
						break;
						}
					case "winkel1":
						{
						planarData = ParseEquirectData(node);
						encodingType = PlanarCoordinateEncodingType.WinkelI;
						break;
						}
					case "winkel2":
						{
						planarData = ParseEquirectData(node);
						encodingType = PlanarCoordinateEncodingType.WinkelII;
						break;
						}
					case "othrpds":
						{
						// Unlike the other cases this yields a plain string, the child's
						// InnerText, so a caller casting the result must check encodingType first.
						planarData = node.InnerText;
						encodingType = PlanarCoordinateEncodingType.OtherProjectionDefinition;
						break;
						}
					}
				}
			// The result is typed as object because its concrete type depends on which case
			// matched.
			return planarData;
			}

		// If the spatial reference system uses a grid coordinate system, then we need to find out what kind it is.
		private static object ParseGridSystem(XmlNode e, out PlanarCoordinateEncodingType encodingType)
			{
			// Same guard and same default handling as ParseProjection: no recognized child gives
			// null with None.
			if (e == null)
				throw new ArgumentNullException("e");

			object planarData = null;
			encodingType = PlanarCoordinateEncodingType.None;
			// Again the last recognized child wins, since every match overwrites both results.
			foreach (XmlNode node in e.ChildNodes)
				{
				switch (node.Name)
					{
					case "utm":
						{
						planarData = ReadUtm(node);
						encodingType = PlanarCoordinateEncodingType.UniversalTransverseMercator;
						break;
						}
					case "ups":
						{
						planarData = ReadUps(node);
						encodingType = PlanarCoordinateEncodingType.UniversalPolarStereographic;
						break;
						}
					case "spcs":
						{
						planarData = ReadSpcs(node);
						encodingType = PlanarCoordinateEncodingType.StatePlaneCoordinateSystem;
						break;
						}
					case "arcsys":
						{
						planarData = ReadArcsys(node);
						encodingType = PlanarCoordinateEncodingType.ARCCoordinateSystem;
						break;
						}
					case "othergrd":
						{
						// As with the projection fallback, the free-text grid definition comes
						// back as a string rather than a parameter object.
						planarData = node.InnerText;
						encodingType = PlanarCoordinateEncodingType.OtherGridSystemsDefinition;
						break;
						}
					}
				}
			return planarData;
			}

		/// <summary>
		/// Used for more than one encoding, so it reads only the five element names below and
		/// ignores any other child.
		/// </summary>
		private static object ParseAlbersData (XmlNode e)
			{
			if (e == null)
				throw new ArgumentNullException("e");

			// Fields for elements that never appear keep whatever the AlbersData constructor gives
			// them.
			AlbersData data = new AlbersData();
			foreach (XmlNode node in e.ChildNodes)
				{
				switch (node.Name)
					{
					case "stdparll":
						{
						// Each occurrence is appended to the list, so two stdparll children give a
						// two-entry list in document order.
						data.Stdparll.Add(node.InnerText);
						break;
						}
					case "longcm":
						{
						// Single-valued fields are overwritten by each occurrence, so a repeated
						// longcm keeps the last value.
						data.Longcm = node.InnerText;
						break;
						}
					case "latprjo":
						{
						data.Latprjo = node.InnerText;
						break;
						}
					case "feast":
						{
						data.Feast = node.InnerText;
						break;
						}
					case "fnorth":
						{
						data.Fnorth = node.InnerText;
						break;
						}
					}
				}
			return data;
			}

		/// <summary>
		/// An instance method rather than static because it writes through this instance's
		/// CreateNode.
		/// </summary>
		private void WriteAlbersData (XmlNode e, AlbersData data)
			{
			if (e == null)
				throw new ArgumentNullException("node");
			if (data == null)
				throw new ArgumentNullException("data");
			// One stdparll node per list entry, in list order; an empty list writes none.
			foreach (string parll in data.Stdparll)
				this.CreateNode(e, "stdparll").InnerText = parll;
			// The four single values are written in a fixed order after the parallels, whatever
			// order they had in the source. A parse followed by a write can therefore reorder
			// elements while keeping their values.
			this.CreateNode(e, "longcm").InnerText = data.Longcm;
			this.CreateNode(e, "latprjo").InnerText = data.Latprjo;
			this.CreateNode(e, "feast").InnerText = data.Feast;
			this.CreateNode(e, "fnorth").InnerText = data.Fnorth;
			}

		/// <summary>
		/// Same pattern as ParseAlbersData but with no latprjo case, so such a child is ignored
		/// here.
		/// </summary>
		private static object ParseEquirectData (XmlNode e)
			{
			if (e == null)
				throw new ArgumentNullException("e");

			EquirectData data = new EquirectData();
			foreach (XmlNode node in e.ChildNodes)
				{
				switch (node.Name)
					{
					case "stdparll":
						{
						// Here stdparll is one string, not a list: with two stdparll children only
						// the second is kept, unlike the Albers reader.
						data.Stdparll = node.InnerText;
						break;
						}
					case "longcm":
						{
						data.Longcm = node.InnerText;
						break;
						}
					case "feast":
						{
						data.Feast = node.InnerText;
						break;
						}
					case "fnorth":
						{
						data.Fnorth = node.InnerText;
						break;
						}
					}
				}
			// Elements that are absent leave the fields as EquirectData's constructor set them.
			return data;
			}
			#endregion
		}
	}
