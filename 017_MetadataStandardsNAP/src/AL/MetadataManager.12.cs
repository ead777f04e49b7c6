/*
 * Writes and reads lineage metadata as GMD XML, covering process steps and their sources.
 * WriteProcessStep and WriteSource call each other, so a source can hold further steps that hold
 * further sources, nested as deep as the object graph goes. ParseSource reads a source node's
 * children by local name, ignores names it does not know, and passes step nodes to
 * ReadProcessStep. Both writers throw on a null node or object, while the parser returns null for
 * a null node.
 */
using System;
using System.Xml;

namespace Metadata.Standards.NAP.AL
{
	public partial class MetadataManager : MetadataEditor.Common.AL.MetadataManagerBase
	{
		// LI_ProcessStep
		void WriteProcessStep(LI_ProcessStep e, XmlNode x)
		{
			if (x == null)
				throw new ArgumentNullException("x");
			if (e == null)
				throw new ArgumentNullException("e");

			// Each field becomes a child of the new processStep element, and every processor and
			// every source gets its own wrapper element.
			XmlNode y = this.CreateNode(x, GMD, "processStep", GMD_Namespace);
			// Description***  Required  1
			WriteString(CreateGMDNode(y, "description"), e.Description);
			// Rationale***	Required	1
			WriteString(CreateGMDNode(y, "rationale"), e.Rationale);
			// DateTime***  Required  1
			WriteDateTime(CreateGMDNode(y, "dateTime"), e.DateTime);
			// Processor  Organization***   Role***
			foreach (CI_ResponsibleParty r in e.Processor)
				WriteResponsibleParty(CreateGMDNode(y, "processor"), r);
			// Source  LI_Source  Optional  0..*
			foreach (LI_Source s in e.Source)
				WriteSource(s, CreateGMDNode(y, "source"));
		}

		#region LI_Source
		LI_Source ParseSource(XmlNode x)
		{
			if (x == null) return null;

			// Accepts either the LI_Source element itself or a wrapper whose only child is
			// LI_Source, by stepping into that child.
			if (x.ChildNodes.Count == 1 && x.ChildNodes[0].LocalName == "LI_Source")
				x = x.ChildNodes[0];

			LI_Source e = new LI_Source();
			foreach (XmlNode y in x.ChildNodes)
				switch (y.LocalName)
				{
					case "description":
						e.Description = ReadString(y);
						break;
					
					case "scaleDenominator":
						e.ScaleDenominator = ReadRepresentativeFraction(y);
						break;

					case "sourceReferenceSystem":
						e.SourceReferenceSystem = ReadReferenceSystem(y);
						break;
					
					case "LI_Source_sourceCitation":
						// If no CI_Citation lies under the wrapper, the case is skipped and
						// SourceCitation stays unset.
						XmlNode citation = base.SelectSingleNode(y, "CI_Citation");
						if (citation == null) break;
						e.SourceCitation = ParseCitation(citation);
						break;
					
					case "LI_Source_sourceExtent":
						// Extents without an EX_Extent node are dropped rather than added as empty
						// entries.
						XmlNode extent = base.SelectSingleNode(y, "EX_Extent");
						if (extent == null) break;
						e.SourceExtent.Add(ReadExtent(extent));
						break;

					case "LI_Source_sourceStep":
						// The whole wrapper node is passed here, not an inner element as with
						// citation and extent.
						e.SourceStep.Add(ReadProcessStep(y));
						break;
				}

			return e;
		}

		void WriteSource(LI_Source e, XmlNode x)
		{
			if (x == null)
				throw new ArgumentNullException("x");
			if (e == null)
				throw new ArgumentNullException("e");

			// Unlike WriteProcessStep, this creates the LI_Source element under x, so the caller
			// supplies the wrapper node.
			XmlNode y = this.CreateNode(x, GMD, "LI_Source", GMD_Namespace);
			// description	CharacterString	Optional	0..1
			WriteString(CreateGMDNode(y, "description"), e.Description);
			// scaleDenominator	MD_RepresentativeFraction	Optional	0..1
			WriteRepresentativeFraction(CreateGMDNode(y, "scaleDenominator"), e.ScaleDenominator);
			// sourceReferenceSystem	MD_ReferenceSystem	Optional	0..1
			WriteReferenceSystem(e.SourceReferenceSystem, CreateGMDNode(y, "sourceReferenceSystem"), false);
			// sourceCitation	CI_Citation	Conditional	0..1
			WriteCitation(CreateGMDNode(y, "LI_Source_sourceCitation"), e.SourceCitation, false);
			// sourceExtent	EX_Extent	Optional	0..*
			foreach (EX_Extent x_EX_Extent in e.SourceExtent)
				WriteExtent(CreateGMDNode(y, "LI_Source_sourceExtent"), x_EX_Extent);
			// sourceStep	LI_ProcessStep	Optional	0..*
			foreach (LI_ProcessStep sourceStep in e.SourceStep)
				WriteProcessStep(sourceStep, CreateGMDNode(y, "LI_Source_sourceStep"));
		}
		#endregion
	}
}
