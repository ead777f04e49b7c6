/*
 * Reads and writes the spatial domain section of the metadata XML through the base class's node
 * lookup and creation helpers, with every element name fetched from StringLookup.bkk by numeric
 * key. GetSpatialDomainGeneralData and SetSpatialDomainGeneralData carry three single-value
 * children plus a bounding child with four coordinate values. GetSpatialDomainData and
 * SetSpatialDomainData carry a list of polygons, each an outer ring plus any number of inner rings
 * of latitude/longitude points. Getters keep the result of DecryptNode as the EncryptionNeeded
 * flag, and setters pass that flag back when creating nodes.
 */
using System;
using System.Xml;
using SoldeVik.IxdaVan.Logging;
using MetadataEditor.Common;
using MetadataEditor.Common.AL;
using MetadataEditor.AL.Data;

namespace MetadataEditor.AL
{
	/// <summary>
	/// Class for accessing the metadata fields specific to the FGDC standard
	/// </summary>
	public partial class MetadataManager : MetadataManagerBase
	{
		#region Get/Set

		//Spatial Domain
		/// <summary>
		/// Return the general data associated with the Spatial Domain element, i.e. the info about any bounding boxes and elevation info
		/// </summary>
		/// <returns>The general Spatial Domain data</returns>
		public SpatialDomainGeneralData GetSpatialDomainGeneralData()
		{
			// Set only when a recognised child is read, so a section that exists but holds nothing
			// known still yields null rather than an empty object.
			bool writesomethinghere = false;
			SpatialDomainGeneralData generalData = new SpatialDomainGeneralData();
			XmlNode spatialDomainNode = base.SelectSingleNode(StringLookup.bkk("", 59351) /*"idinfo/spdom"*/);
			if (spatialDomainNode != null)
			{
				foreach (XmlNode spatialDomainChild in spatialDomainNode.ChildNodes)
				{
					string childName = spatialDomainChild.Name;
					if (childName == StringLookup.bkk("", 60933))
					{
						// Each matched child overwrites EncryptionNeeded, so the returned flag
						// comes from the last matched child in document order.
						generalData.EncryptionNeeded = DecryptNode(spatialDomainChild);
						generalData.Minalti = spatialDomainChild.InnerText;
						writesomethinghere = true;
					}
					else if (childName == StringLookup.bkk("", 61330))
					{
						generalData.EncryptionNeeded = DecryptNode(spatialDomainChild);
						generalData.Maxalti = spatialDomainChild.InnerText;
						writesomethinghere = true;
					}
					else if (childName == StringLookup.bkk("", 58206))
					{
						generalData.EncryptionNeeded = DecryptNode(spatialDomainChild);
						generalData.Altunits = spatialDomainChild.InnerText;
						writesomethinghere = true;
					}
					else if (childName == StringLookup.bkk("", 58606))
					{
						// Entering this branch does not mark data as found by itself; only a
						// recognised coordinate child below it does.
						generalData.EncryptionNeeded = DecryptNode(spatialDomainChild);
						foreach (XmlNode boundChild in spatialDomainChild.ChildNodes)
						{
							string boundName = boundChild.Name;
							if (boundName == StringLookup.bkk("", 60816) /*"westbc"*/)
							{
								generalData.BoundingData.Westbc = boundChild.InnerText;
							}
							else if (boundName == StringLookup.bkk("", 62400) /*"eastbc"*/)
							{
								generalData.BoundingData.Eastbc = boundChild.InnerText;
							}
							else if (boundName == StringLookup.bkk("", 58270) /*"northbc"*/)
							{
								generalData.BoundingData.Northbc = boundChild.InnerText;
							}
							else if (boundName == StringLookup.bkk("", 58809) /*"southbc"*/)
							{
								generalData.BoundingData.Southbc = boundChild.InnerText;
							}
							else
							{
								// Unrecognised children skip the flag update below. A bounding
								// node that holds only unknown elements therefore leaves the
								// result null if nothing else matched.
								continue;
							}

							writesomethinghere = true;
						}
					}
				}
			}

			if (writesomethinghere)
			{
				return generalData;
			}

			//if we're here we have not found a bounding area
			return null;
		}

		/// <summary>
		/// Set the general Spatial Domain data; creates a bounding node if necessary
		/// </summary>
		/// <param name="data">The general data to set</param>
		public void SetSpatialDomainGeneralData(SpatialDomainGeneralData data)
		{
			// Null is rejected before any node is selected or created, so the document is left
			// untouched.
			if (data == null)
			{
				throw new ArgumentNullException(StringLookup.bkk("", 62333) /*"SpatialDomainGeneral"*/);
			}

			XmlNode spatialDomainNode = base.SelectOrCreateSingleNode(StringLookup.bkk("", 59147) /*"idinfo/spdom"*/);

			// If the section cannot be obtained, the method logs an error and writes nothing
			// instead of throwing.
			if (spatialDomainNode == null)
			{
				Logger.Error(StringLookup.bkk("", 60592));
				return;
			}

			// The three values are written unconditionally, and their nodes are created when
			// absent, all with the same EncryptionNeeded flag.
			base.SelectOrCreateSingleNode(spatialDomainNode, StringLookup.bkk("", 60933), data.EncryptionNeeded).InnerText = data.Minalti;
			base.SelectOrCreateSingleNode(spatialDomainNode, StringLookup.bkk("", 61330), data.EncryptionNeeded).InnerText = data.Maxalti;
			base.SelectOrCreateSingleNode(spatialDomainNode, StringLookup.bkk("", 58206), data.EncryptionNeeded).InnerText = data.Altunits;

			XmlNode boundingNode = base.SelectOrCreateSingleNode(spatialDomainNode, StringLookup.bkk("", 58606), data.EncryptionNeeded);

			// The coordinate children go through the overload without the flag argument; only
			// their parent bounding node receives data.EncryptionNeeded here.
			base.SelectOrCreateSingleNode(boundingNode,StringLookup.bkk("", 60816) /*"westbc"*/).InnerText = data.BoundingData.Westbc;
			base.SelectOrCreateSingleNode(boundingNode,StringLookup.bkk("", 62400) /*"eastbc"*/).InnerText = data.BoundingData.Eastbc;
			base.SelectOrCreateSingleNode(boundingNode,StringLookup.bkk("", 58270) /*"northbc"*/).InnerText = data.BoundingData.Northbc;
			base.SelectOrCreateSingleNode(boundingNode,StringLookup.bkk("", 58809) /*"southbc"*/).InnerText = data.BoundingData.Southbc;
		}

		/// <summary>
		/// Return the data associated with the polygons and outer rings for the Spatial Domain element
		/// </summary>
		/// <returns>The polygon data</returns>
		public SpatialDomainData GetSpatialDomainData()
		{
			// Missing or zero matches return null, never an empty SpatialDomainData.
			XmlNodeList polygonNodes = base.SelectNodes(StringLookup.bkk("", 62588) /*"idinfo/spdom/bounding/dsgpoly"*/);

			if ((polygonNodes == null)||(polygonNodes.Count <= 0))
			{
				return null;
			}

			SpatialDomainData returnData = new SpatialDomainData();

			foreach (XmlNode node in polygonNodes)
			{
				SpatialDomainData.SpatialDomainPolygonData polyData = new SpatialDomainData.SpatialDomainPolygonData();
				// This is set from each polygon node in turn, including ones skipped below for
				// having no children, so the returned flag is that of the last polygon.
				returnData.EncryptionNeeded = DecryptNode(node);

				// A polygon without children is dropped and never added to Dsgpoly.
				if (node.ChildNodes.Count <= 0)
				{
					continue;
				}

				foreach (XmlNode polyChild in node.ChildNodes)
				{
					string polyChildName = polyChild.Name;
					if (polyChildName == StringLookup.bkk("", 63590) /*"dsgpolyo"*/)
					{
						// Only one outer ring is kept per polygon, and a later outer-ring child
						// replaces an earlier one. Each inner-ring child appends to Dsgpolyx.
						polyData.Dsgpolyo = ParseGRingPoints(polyChild.ChildNodes);
					}
					else if (polyChildName == StringLookup.bkk("", 57821) /*"dsgpolyx"*/)
					{
						polyData.Dsgpolyx.Add(ParseGRingPoints(polyChild.ChildNodes));
					}
				}

				returnData.Dsgpoly.Add(polyData);
			}

			return returnData;
		}

		/// <summary>
		/// Sets the polygon data for the Spatial Domain element
		/// </summary>
		/// <param name="data">The polygon data to set</param>
		public void SetSpatialDomainData(SpatialDomainData data)
		{
			XmlNode spatialDomainNode = base.SelectOrCreateSingleNode(StringLookup.bkk("", 59147) /*"idinfo/spdom"*/);

			// Collects the existing polygon nodes so they are removed before the new ones are
			// written.
			XmlNodeList boundingPolygonNodes = spatialDomainNode.SelectNodes(StringLookup.bkk("", 62105) /*"bounding/dsgpoly"*/);

			if ((boundingPolygonNodes != null)&&(boundingPolygonNodes.Count > 0))
			{
				foreach (XmlNode polyNode in boundingPolygonNodes)
				{
					spatialDomainNode.RemoveChild(polyNode);
				}
			}

			// An empty polygon list still leaves one polygon node, carrying only the encryption
			// attribute.
			if (data.Dsgpoly.Count == 0)
			{
				XmlNode newPolyNode  = base.CreateNode(spatialDomainNode, StringLookup.bkk("", 62105) /*"bounding/dsgpoly"*/);
				base.SetEncryptionAttribute(newPolyNode, data.EncryptionNeeded);
				return;
			}

			foreach (SpatialDomainData.SpatialDomainPolygonData polyData in data.Dsgpoly)
			{
				// For example, a polygon with zero outer points and no inner rings writes nothing.
				// One with zero outer points but an inner ring still gets a polygon node, just
				// without an outer ring.
				if ((polyData.Dsgpolyo.Grngpoins.Count <= 0) && (polyData.Dsgpolyx.Count == 0))
				{
					continue; //nothing to write
				}

				// CreateNode gives each polygon its own sibling node. Every polygon takes the flag
				// of data, not a per-polygon flag.
				XmlNode polyNode  = base.CreateNode(spatialDomainNode, StringLookup.bkk("", 62105) /*"bounding/dsgpoly"*/);
				base.SetEncryptionAttribute(polyNode, data.EncryptionNeeded);

				if (polyData.Dsgpolyo.Grngpoins.Count > 0)
				{
					XmlNode outerRingNode = base.SelectOrCreateSingleNode(polyNode, StringLookup.bkk("", 63590) /*"dsgpolyo"*/);

					foreach (CoordinateData gringPoint in polyData.Dsgpolyo.Grngpoins)
					{
						XmlNode gringPoinNode = base.CreateNode(outerRingNode, StringLookup.bkk("", 58162) /*"grngpoin"*/);
						base.CreateNode(gringPoinNode, StringLookup.bkk("", 60600) /*"gringlat"*/).InnerText = gringPoint.Latitude;
						base.CreateNode(gringPoinNode, StringLookup.bkk("", 59335) /*"gringlon"*/).InnerText = gringPoint.Longitude;
					}
				}

				foreach (SpatialDomainData.SpatialDomainGRingData innerRing in polyData.Dsgpolyx)
				{
					// Inner rings with no points are skipped, so they do not come back from
					// GetSpatialDomainData.
					if (innerRing.Grngpoins.Count <= 0)
					{
						continue;
					}

					// Unlike polygon nodes, inner-ring nodes get no encryption attribute here.
					XmlNode innerRingNode = base.CreateNode(polyNode, StringLookup.bkk("", 57821) /*"dsgpolyx"*/);

					foreach (CoordinateData gringPoint in innerRing.Grngpoins)
					{
						XmlNode gringPoinNode = base.CreateNode(innerRingNode,StringLookup.bkk("", 58162) /*"grngpoin"*/);
						base.CreateNode(gringPoinNode,StringLookup.bkk("", 60600) /*"gringlat"*/).InnerText = gringPoint.Latitude;
						base.CreateNode(gringPoinNode,StringLookup.bkk("", 59335) /*"gringlon"*/).InnerText = gringPoint.Longitude;
					}
				}
			}
		}


		#endregion

        #region Public overrides


        /// <summary>
        /// FGDC path to change history file
        /// </summary>
        public override string HistoryDataPath => StringLookup.bkk("", 61168)/*"idinfo/descript/changHist"*/;
        #endregion

	}
}
