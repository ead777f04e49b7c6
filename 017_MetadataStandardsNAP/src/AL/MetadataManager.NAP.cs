/*
 * Converts parts of NAP metadata between XML nodes and in-memory objects: range dimensions and
 * bands, citation series, geometry objects, time instants and periods, and bounding polygons. Each
 * Read method walks the children of the element it is given, matches them by local name into a new
 * object, and skips children it does not recognise. Each Write method appends child elements under
 * the node it is given through the CreateGMDNode, CreateGMLNode or CreateNode helpers, in a fixed
 * order that sets the element order of the output. Composite writers hand their parts to simpler
 * ones: range dimensions to WriteBand, periods to WriteTimeInstant, polygons to WriteGmObject.
 */
using System.Xml;
using MetadataEditor.Common;
using MetadataEditor.Common.AL;

namespace Metadata.Standards.NAP.AL
{
	/// <summary>
	/// Provides importing and exporting of the NAP metadata standard.
	/// </summary>
	public partial class MetadataManager : MetadataManagerBase
	{

		#region class private methods

		#region MD_AcquisitionInformation

		#region MD_RangeDimension

		/// <summary>
		/// Writes under parent e either a plain range dimension element or, for a band, a band
		/// element; any other runtime type of x writes nothing.
		/// </summary>
		private void WriteRangeDimension(XmlNode e, MD_RangeDimension x)
		{
			// validate
			if (e == null) { throw new System.ArgumentNullException(Resources._paramE); }
			if (x == null) { throw new System.ArgumentNullException(Resources._paramX); }

			System.Type t = x.GetType();
			// The runtime type is compared exactly rather than with an is-test, because an MD_Band
			// would also pass a test for MD_RangeDimension and would then lose its band-only
			// fields.
			if (t == typeof(MD_RangeDimension))
			{
				// create an MD_RangeDimension node
				XmlNode mdr = this.CreateGMDNode(e, Constants._ElementMDRangeDimension);
				// - SequenceIdentifier
				this.CreateGMDNode(mdr, Constants._ElementMASequenceIdentifier).InnerText = x.SequenceIdentifier;
				// - Descriptor
				this.WriteString(this.CreateGMDNode(mdr, Constants._ElementMDDescriptor), x.Descriptor);
			}
			else if (t == typeof(MD_Band))
			{
				// derived structure, written by its own method
				this.WriteBand(e, (MD_Band)x);
			}
		}

		#endregion

		#region MD_Band

		/// <summary>
		/// Here e is the band element itself, not its parent. Missing children leave the object's
		/// default values, and if an element repeats, the last one wins.
		/// </summary>
		private MD_Band ReadBand(XmlNode e)
		{
			// validate
			if (e == null) { throw new System.ArgumentNullException(Resources._paramE); }

			// - create the object
			MD_Band x = new MD_Band();

			// - get every child element
			foreach (XmlNode n in e.ChildNodes)
			{
				// test for elements
				if (n.LocalName == Constants._ElementMASequenceIdentifier)
				{
					// .. sequence identifier
					x.SequenceIdentifier = n.InnerText;
				}
				else if (n.LocalName == Constants._ElementMDDescriptor)
				{
					// .. descriptor
					x.Descriptor = this.ReadString(n);
				}
				else if (n.LocalName == Constants._ElementMDMaxValue)
				{
					// .. MaxValue
					x.MaxValue = this.ReadReal(n);
				}
				else if (n.LocalName == Constants._ElementMDMinValue)
				{
					// .. MinValue
					x.MinValue = this.ReadReal(n);
				}
				else if (n.LocalName == Constants._ElementMDUnits)
				{
					// .. Units
					x.Units = n.InnerText;
				}
				else if (n.LocalName == Constants._ElementMDPeakResponse)
				{
					// .. PeakResponse
					x.PeakResponse = this.ReadReal(n);
				}
				else if (n.LocalName == Constants._ElementMDBitsPerValue)
				{
					// .. BitsPerValue
					x.BitsPerValue = this.ReadInteger(n);
				}
				else if (n.LocalName == Constants._ElementMDToneGradation)
				{
					// .. ToneGradation
					x.ToneGradation = this.ReadInteger(n);
				}
				else if (n.LocalName == Constants._ElementMDScaleFactor)
				{
					// .. ScaleFactor
					x.ScaleFactor = this.ReadReal(n);
				}
				else if (n.LocalName == Constants._ElementMDOffset)
				{
					// .. Offset
					x.Offset = this.ReadReal(n);
				}
			}

			// return
			return x;
		}

		/// <summary>
		/// Unlike ReadBand, e is the parent here: a new band element is appended under it, and all
		/// ten children are always written in this order, whatever their values.
		/// </summary>
		private void WriteBand(XmlNode e, MD_Band x)
		{
			// validate
			if (e == null) { throw new System.ArgumentNullException(Resources._paramE); }
			if (x == null) { throw new System.ArgumentNullException(Resources._paramX); }

			// create a node
			XmlNode mdb = this.CreateGMDNode(e, Constants._ElementMDBand);
			// add the elements
			// - SequenceIdentifier
			this.CreateGMDNode(mdb, Constants._ElementMASequenceIdentifier).InnerText = x.SequenceIdentifier;
			// - Descriptor
			this.WriteString(this.CreateGMDNode(mdb, Constants._ElementMDDescriptor), x.Descriptor);
			// - MaxValue
			this.WriteReal(this.CreateGMDNode(mdb, Constants._ElementMDMaxValue), x.MaxValue);
			// - MinValue
			this.WriteReal(this.CreateGMDNode(mdb, Constants._ElementMDMinValue), x.MinValue);
			// - Units
			this.CreateGMDNode(mdb, Constants._ElementMDUnits).InnerText = x.Units;
			// - PeakResponse
			this.WriteReal(this.CreateGMDNode(mdb, Constants._ElementMDPeakResponse), x.PeakResponse);
			// - BitsPerValue
			this.WriteInteger(this.CreateGMDNode(mdb, Constants._ElementMDBitsPerValue), x.BitsPerValue);
			// - ToneGradation
			this.WriteInteger(this.CreateGMDNode(mdb, Constants._ElementMDToneGradation), x.ToneGradation);
			// - ScaleFactor
			this.WriteReal(this.CreateGMDNode(mdb, Constants._ElementMDScaleFactor), x.ScaleFactor);
			// - Offset
			this.WriteReal(this.CreateGMDNode(mdb, Constants._ElementMDOffset), x.Offset);
		}

		#endregion
		#endregion

		#region CI_Series

		/// <summary>
		/// Only Name, IssueIdentification and Page are recognised. An absent child leaves its
		/// member unset, and a repeated child overwrites the earlier value.
		/// </summary>
		private CI_Series ReadSeries(XmlNode e)
		{
			// validate
			if (e == null) { throw new System.ArgumentNullException(Resources._paramE); }

			// create
			CI_Series x = new CI_Series();

			// loop through the children
			foreach (XmlNode n in e.ChildNodes)
			{
				// test
				switch (n.LocalName)
				{
					case Constants._ElementCISeriesName:
						// .. Name
						x.Name = this.ReadString(n);
						break;
					case Constants._ElementCISeriesIssueIdentification:
						// .. IssueIdentification
						x.IssueIdentification = this.ReadString(n);
						break;
					case Constants._ElementCISeriesPage:
						// .. Page
						x.Page = this.ReadString(n);
						break;
				}
			}

			// return
			return x;
		}

		/// <summary>
		/// Appends the series element under e and then its three string children in the order Name,
		/// IssueIdentification, Page.
		/// </summary>
		private void WriteSeries(XmlNode e, CI_Series x)
		{
			// create a CI_Series node
			XmlNode cis = this.CreateNode(e, Constants._PrefixGMD, Constants._ElementCICitationSeries, Constants._NamespaceGMD);

			// add members, some may be empty
			// - Name
			this.WriteStringNode(cis, Constants._PrefixGMD, Constants._ElementCISeriesName, Constants._NamespaceGMD, x.Name, false);
			// - IssueIdentification
			this.WriteStringNode(cis, Constants._PrefixGMD, Constants._ElementCISeriesIssueIdentification, Constants._NamespaceGMD, x.IssueIdentification, false);
			// - Page
			this.WriteStringNode(cis, Constants._PrefixGMD, Constants._ElementCISeriesPage, Constants._NamespaceGMD, x.Page, false);
		}

		#endregion

		#region GM_Primitives

		#region GM_Object

		private GM_Object ReadGmObject(System.Xml.XmlNode e)
		{
			// validate
			if (e == null) { throw new System.ArgumentNullException(Resources._paramE); }

			// Only the text of e and its descendants is kept, so any child markup inside the
			// geometry is flattened away when read.
			GM_Object x = new GM_Object();
			x.InnerText = e.InnerText;
			return x;
		}

		private void WriteGmObject(System.Xml.XmlNode e, GM_Object x)
		{
			// validate
			if (e == null) { throw new System.ArgumentNullException(Resources._paramE); }
			if (x == null) { throw new System.ArgumentNullException(Resources._paramX); }

			// Setting InnerText replaces every existing child of e with a single text node, so the
			// geometry is written back as plain text.
			e.InnerText = x.InnerText;
		}

		#endregion

		#endregion

		#region TimePrimitive

		#region TimeInstant

		/// <summary>
		/// Here e is the time instant element. If it has no time position, an empty instant is
		/// returned instead of null, so callers always receive an object.
		/// </summary>
		private TimeInstant ReadTimeInstant(System.Xml.XmlNode e)
		{
			// validate
			if (e == null) { throw new System.ArgumentNullException(Resources._paramE); }

			TimeInstant x = new TimeInstant();
			// select the XML node
			System.Xml.XmlNode n = this.SelectSingleNode(e, Constants._ElementGMLTimePosition);
			// exit if no time position
			if (n == null) { return x; }

			// create the time position
			x.TimePosition = n.InnerText;

			// return
			return x;
		}

		/// <summary>
		/// Produces e/TimeInstant/timePosition, the same nesting that ReadTimePeriod searches for
		/// under its begin and end elements.
		/// </summary>
		private void WriteTimeInstant(System.Xml.XmlNode e, TimeInstant x)
		{
			// validate
			if (e == null) { throw new System.ArgumentNullException(Resources._paramE); }
			if (x == null) { throw new System.ArgumentNullException(Resources._paramX); }

			// create a gml time instant element
			System.Xml.XmlNode ti = this.CreateGMLNode(e, Constants._ElementGMLTimeInstant);
			// create the time position
			this.CreateGMLNode(ti, Constants._ElementGMLTimePosition).InnerText = x.TimePosition;
		}

		#endregion

		#region TimePeriod

		private TimePeriod ReadTimePeriod(System.Xml.XmlNode e)
		{
			// validate
			if (e == null) { throw new System.ArgumentNullException(Resources._paramE); }

			TimePeriod x = new TimePeriod();
			// get it's children
			foreach (System.Xml.XmlNode n in e.ChildNodes)
			{
				// test it's name
				switch (n.LocalName)
				{
					// In both cases, a begin or end element without a nested time instant leaves
					// that end of the period unset. Here the continue and the break below have the
					// same effect, since the switch is the last statement in the loop.
					case Constants._ElementGMLBeginPosition:
						System.Xml.XmlNode b = this.SelectSingleNode(n, Constants._ElementGMLTimeInstant);
						if (b == null) { continue; }
						x.Begin = this.ReadTimeInstant(b);
						break;
					case Constants._ElementGMLEndPosition:
						System.Xml.XmlNode p = this.SelectSingleNode(n, Constants._ElementGMLTimeInstant);
						if (p == null) { break; }
						x.End = this.ReadTimeInstant(p);
						break;
				}
			}

			return x;
		}

		/// <summary>
		/// Both x.Begin and x.End must be set, because WriteTimeInstant throws on null. If End is
		/// null, the begin position has already been appended when the exception is raised.
		/// </summary>
		private void WriteTimePeriod(System.Xml.XmlNode e, TimePeriod x)
		{
			// validate
			if (e == null) { throw new System.ArgumentNullException(Resources._paramE); }
			if (x == null) { throw new System.ArgumentNullException(Resources._paramX); }

			// new node
			System.Xml.XmlNode tp = this.CreateGMLNode(e, Constants._ElementGMLTimePeriod);
			// add each sub node
			// - begin position
			this.WriteTimeInstant(this.CreateGMLNode(tp, Constants._ElementGMLBeginPosition), x.Begin);
			// - end position
			this.WriteTimeInstant(this.CreateGMLNode(tp, Constants._ElementGMLEndPosition), x.End);
		}

		#endregion
		#endregion

		#region EX_Extent

		#region EX_BoundingPolygon

		/// <summary>
		/// Here e is the bounding polygon element. Each polygon child is read in document order and
		/// appended to x.Polygon, so repeated polygon elements all survive, while a repeated extent
		/// type code keeps only the last value.
		/// </summary>
		private EX_BoundingPolygon ReadBoundingPolygon(System.Xml.XmlNode e)
		{
			// validate
			if (e == null) { throw new System.ArgumentNullException(Resources._paramE); }

			// create the structure to populate
			EX_BoundingPolygon x = new EX_BoundingPolygon();

			// loop through the child nodes of e, looking for the expected node names
			foreach (System.Xml.XmlNode n in e.ChildNodes)
			{
				// test
				switch (n.LocalName)
				{
					case Constants._ElementEXExtentTypeCode:
						x.ExtentTypeCode = this.ReadBoolean(n);
						break;
					case Constants._ElementEXPolygon:
						x.Polygon.Add(this.ReadGmObject(n));
						break;
				}
			}

			// return back the populated structure
			return x;
		}

		/// <summary>
		/// No wrapper element is created, so e must already be the bounding polygon element. The
		/// extent type code is written first, followed by one polygon element per entry in
		/// x.Polygon in list order; an empty list writes only the type code.
		/// </summary>
		private void WriteBoundingPolygon(System.Xml.XmlNode e, EX_BoundingPolygon x)
		{
			// validate
			if (e == null) { throw new System.ArgumentNullException(Resources._paramE); }
			if (x == null) { throw new System.ArgumentNullException(Resources._paramX); }

			// create nodes
			// - extent type code
			this.WriteBoolean(this.CreateGMDNode(e, Constants._ElementEXExtentTypeCode), x.ExtentTypeCode);
			// - polygon
			foreach (GM_Object y in x.Polygon)
			{
				// A fresh element is created for each geometry, because WriteGmObject replaces the
				// content of the node it is given.
				this.WriteGmObject(this.CreateGMDNode(e, Constants._ElementEXPolygon), y);
			}
		} 

		#endregion
		#endregion

		#endregion
	}
}
