/*
 * Maps distribution-related metadata objects (order process, coupled resource, format,
 * distributor, digital transfer options) to and from XML nodes, plus an anchor writer for generic
 * names. Each reader walks only the direct children of the given element, picks a property by the
 * child's local name and hands the child to a leaf reader (ReadString, ReadDateTime, ReadReal) or
 * to another reader for nested types. Each writer adds one wrapper element under the parent, then
 * one child element per property in a fixed order, using CreateGMDNode or CreateSRVNode. The
 * distributor routines chain into the order-process and responsible-party routines, so an order
 * process is read and written both on its own and inside a distributor.
 */
using System;
using System.Xml;
using Metadata.Standards.NAP;
using MetadataEditor.Common;
using MetadataEditor.Common.AL;

namespace Metadata.Standards.NAP.AL
{
	public partial class MetadataManager : MetadataManagerBase
	{
		#region MD_StandardOrderProcess

		/// <summary>
		/// Emits a gmx:Anchor whose text is v.Value; the href passed to CreateNode depends on the
		/// runtime subtype. LocalName and ScopedName both get the same code-list href, and any
		/// other GenericName subtype gets "#unknown".
		/// </summary>
		private void WriteName(XmlNode p, GenericName v)
		{
			if ((p == null)) 
			{
				throw new System.ArgumentNullException("parent");
			}
			if ((v == null)) 
			{
				throw new System.ArgumentNullException("standardName");
			}
			if ((v is LocalName) == true) 
			{
				this.CreateNode(p, "gmx:Anchor", "http://metadata.geonovum.nl/ncgeo/ncgeo/metadata/schema/ncgeo/gmx/NameSpace/MD_StandardName/codeList.xml", "xlink:href").InnerText = v.Value;
			}
			else if ((v is ScopedName) == true) 
			{
				this.CreateNode(p, "gmx:Anchor", "http://metadata.geonovum.nl/ncgeo/ncgeo/metadata/schema/ncgeo/gmx/NameSpace/MD_StandardName/codeList.xml", "xlink:href").InnerText = v.Value;
			}
			else
			{
				this.CreateNode(p, "gmx:Anchor", "#unknown", "xlink:href").InnerText = v.Value;
			}
		}

		private MD_StandardOrderProcess ReadStandardOrderProcess(XmlNode e)
		{
			if ((e == null)) 
			{
				throw new System.ArgumentNullException("el");
			}
			MD_StandardOrderProcess actual = new MD_StandardOrderProcess();
			// Matching uses LocalName, so the namespace prefix is ignored and any prefix matches.
			// Children with other names are skipped. If a name appears twice, the later child
			// overwrites the earlier value. Properties with no matching child keep whatever the
			// new object's constructor set.
			foreach (XmlNode xnode in e.ChildNodes)
			{
				string str = xnode.LocalName;
				if ((str == "fees"))
				{
					actual.Fees = this.ReadString(xnode);
				}
				else if ((str == "plannedAvailableDateTime"))
				{
					actual.PlannedAvailableDateTime = this.ReadDateTime(xnode);
				}
				else if ((str == "orderingInstructions"))
				{
					actual.OrderingInstructions = this.ReadString(xnode);
				}
				else if ((str == "turnaround"))
				{
					actual.Turnaround = this.ReadString(xnode);
				}
			}
			return actual;
		}

		private void WriteStandardOrderProcess(XmlNode p, MD_StandardOrderProcess v)
		{
			if ((p == null)) 
			{
				throw new System.ArgumentNullException("parent");
			}
			if ((v == null)) 
			{
				throw new System.ArgumentNullException("el");
			}
			// All four children are written even when a property is empty, always in the order
			// fees, plannedAvailableDateTime, orderingInstructions, turnaround.
			XmlNode p_1 = this.CreateGMDNode(p, "MD_StandardOrderProcess");
			WriteString(this.CreateGMDNode(p_1, "fees"), v.Fees);
			WriteDateTime(this.CreateGMDNode(p_1, "plannedAvailableDateTime"), v.PlannedAvailableDateTime);
			WriteString(this.CreateGMDNode(p_1, "orderingInstructions"), v.OrderingInstructions);
			WriteString(this.CreateGMDNode(p_1, "turnaround"), v.Turnaround);
		}
		#endregion // MD_StandardOrderProcess


		#region SV_CoupledResource

		private SV_CoupledResource ReadCoupledResource(XmlNode e)
		{
			if ((e == null)) 
			{
				throw new System.ArgumentNullException("el");
			}
			SV_CoupledResource actual = new SV_CoupledResource();
			foreach (XmlNode xnode in e.ChildNodes)
			{
				string str = xnode.LocalName;
				if ((str == "identifier"))
				{
					actual.Identifier = this.ReadString(xnode);
				}
				else if ((str == "operationName"))
				{
					actual.OperationName = this.ReadString(xnode);
				}
			}
			return actual;
		}

		private void WriteCoupledResource(XmlNode p, SV_CoupledResource v)
		{
			if ((p == null)) 
			{
				throw new System.ArgumentNullException("parent");
			}
			if ((v == null)) 
			{
				throw new System.ArgumentNullException("el");
			}
			// Coupled resources use CreateSRVNode for the wrapper and its children, while the
			// other writers here use CreateGMDNode.
			XmlNode p_1 = this.CreateSRVNode(p, "SV_CoupledResource");
			WriteString(this.CreateSRVNode(p_1, "identifier"), v.Identifier);
			WriteString(this.CreateSRVNode(p_1, "operationName"), v.OperationName);
		}
		#endregion // SV_CoupledResource


		#region MD_Format
		private MD_Format ReadFormat(XmlNode e)
		{
			if ((e == null)) 
			{
				throw new System.ArgumentNullException("el");
			}
			MD_Format actual = new MD_Format();
			foreach (XmlNode xnode in e.ChildNodes)
			{
				string str = xnode.LocalName;
				if ((str == "name"))
				{
					actual.Name = this.ReadString(xnode);
				}
				else if ((str == "version"))
				{
					actual.Version = this.ReadString(xnode);
				}
				else if ((str == "amendmentNumber"))
				{
					actual.AmendmentNumber = this.ReadString(xnode);
				}
				else if ((str == "specification"))
				{
					actual.Specification = this.ReadString(xnode);
				}
				else if ((str == "fileDecompressionTechnique"))
				{
					actual.FileDecompressionTechnique = this.ReadString(xnode);
				}
			}
			return actual;
		}

		private void WriteFormat(XmlNode p, MD_Format v)
		{
			if ((p == null)) 
			{
				throw new System.ArgumentNullException("parent");
			}
			// Writes exactly five child elements, in the order the reader checks them.
			XmlNode p_1 = this.CreateGMDNode(p, "MD_Format");
			WriteString(this.CreateGMDNode(p_1, "name"), v.Name);
			WriteString(this.CreateGMDNode(p_1, "version"), v.Version);
			WriteString(this.CreateGMDNode(p_1, "amendmentNumber"), v.AmendmentNumber);
			WriteString(this.CreateGMDNode(p_1, "specification"), v.Specification);
			WriteString(this.CreateGMDNode(p_1, "fileDecompressionTechnique"), v.FileDecompressionTechnique);
		}
		#endregion // MD_Format


		#region MD_Distributor
		private MD_Distributor ReadDistributor(XmlNode e)
		{
			if ((e == null)) 
			{
				throw new System.ArgumentNullException("el");
			}
			MD_Distributor actual = new MD_Distributor();
			foreach (XmlNode xnode in e.ChildNodes)
			{
				string str = xnode.LocalName;
				// The standardOrderProcess child is only a wrapper. The real
				// MD_StandardOrderProcess element is looked up inside it, and a wrapper without
				// one is silently skipped.
				if ((str == "standardOrderProcess"))
				{
					XmlNode x = base.SelectSingleNode(xnode, "MD_StandardOrderProcess");
					if ((x != null))
					{
						// Each wrapper appends to the Version list, so several order processes
						// accumulate, unlike the single-valued properties, where the last one
						// wins.
						actual.Version.Add(this.ReadStandardOrderProcess(x));
					}
				}
				else if ((str == "distributorContact"))
				{
					XmlNode x_1 = base.SelectSingleNode(xnode, "CI_ResponsibleParty");
					if ((x_1 != null))
					{
						actual.DistributorContact = this.ParseResponsibleParty(x_1);
					}
				}
			}
			return actual;
		}

		private void WriteDistributor(XmlNode p, MD_Distributor v)
		{
			if ((p == null)) 
			{
				throw new System.ArgumentNullException("parent");
			}
			if ((v == null)) 
			{
				throw new System.ArgumentNullException("el");
			}
			XmlNode p_1 = this.CreateGMDNode(p, "MD_Distributor");
			// Output order is fixed: the contact first, then one standardOrderProcess wrapper per
			// list entry in list order, whatever order they had when read. An empty list yields no
			// wrappers.
			WriteResponsibleParty(this.CreateGMDNode(p_1, "distributorContact"), v.DistributorContact);
			foreach (MD_StandardOrderProcess o in v.Version)
			{
				WriteStandardOrderProcess(this.CreateGMDNode(p_1, "standardOrderProcess"), o);
			}
		}
		#endregion // MD_Distributor


		#region MD_DigitalTransferOptions
		private MD_DigitalTransferOptions ReadDigitalTransferOptions(XmlNode e)
		{
			if ((e == null)) 
			{
				throw new System.ArgumentNullException("el");
			}
			MD_DigitalTransferOptions actual = new MD_DigitalTransferOptions();
			foreach (XmlNode xnode in e.ChildNodes)
			{
				string str = xnode.LocalName;
				if ((str == "unitsOfDistribution"))
				{
					actual.UnitsOfDistribution = this.ReadString(xnode);
				}
				else if ((str == "transferSize"))
				{
					// Read with ReadReal, unlike the string-valued fields around it.
					actual.TransferSize = this.ReadReal(xnode);
				}
				else if ((str == "onLine"))
				{
					// Inside onLine, the inner element looked up is named onlineResource. Each
					// onLine child that has one adds an entry, so several online resources are
					// kept.
					XmlNode x = base.SelectSingleNode(xnode, "onlineResource");
					if ((x != null))
					{
						actual.OnLine.Add(this.ReadOnlineResource(x));
					}
				}
				else if ((str == "offLine"))
				{
					// offLine holds a single MD_Medium, so a second offLine child replaces the
					// first.
					XmlNode x_1 = base.SelectSingleNode(xnode, "MD_Medium");
					if ((x_1 != null))
					{
						actual.OffLine = this.ReadMedium(x_1);
					}
				}
			}
			return actual;
		}
		#endregion // MD_DigitalTransferOptions

	}
}
