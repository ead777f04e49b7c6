/*
 * Converts parts of the metadata tree between XmlNode elements and typed objects:
 * presentation-form and date-type code lists, citations, and application schema information. Each
 * Parse method looks at the direct children of its node by LocalName and hands each match to a
 * reader helper, and ParseApplicationSchemaInformation calls ParseCitation, which in turn calls
 * ParsePresentationForm. Each Write method rejects null arguments, creates the elements it needs
 * and calls the writer for each nested type. WriteCitation passes its addMCNode flag on to the
 * citation root, the date writer and the identifier writer.
 */
using System;
using System.Xml;

using Metadata.Standards.NAP.General;

namespace Metadata.Standards.NAP.AL
{
  public partial class MetadataManager : MetadataEditor.Common.AL.MetadataManagerBase
  {
    #region ConstructorHelpers

    #region CI_PresentationFormCode

    /// <summary>
    /// Extract the content from XmlNode
    /// </summary>
    /// <param name="e">Defines the base node where to search for CI_PresentationFormCode</param>
    private CI_PresentationFormCode ParsePresentationForm(XmlNode e)
    {
      CI_PresentationFormCode retVal = new CI_PresentationFormCode();
      // is there a nested code list element?
      if (e.ChildNodes.Count > 0)
      {
        XmlNode cV = SelectSingleNode(e, Names.CI_PRESENTATIONFORMCODE_TAG);
        if (cV != null)
        {
          // Enum.Parse with ignoreCase true accepts the member name in any letter case, so
          // "MAPDIGITAL" and "mapDigital" give the same code; text that names no member throws
          // ArgumentException. If the nested element is absent, the code stays as the new instance
          // left it.
          retVal.Code = (CI_PresentationFormCode.Codes)Enum.Parse(typeof(CI_PresentationFormCode.Codes), cV.InnerText, true);
        }
      }
      else
      {
        // With no child nodes, the code is taken from the element's own text rather than from a
        // nested code list element.
        retVal.Code = (CI_PresentationFormCode.Codes)Enum.Parse(typeof(CI_PresentationFormCode.Codes),
          e.InnerText, true);
      }
      return retVal;
    }

    /// <summary>
    /// Create a child node and inserts the given content
    /// </summary>
    /// <param name="e">Defines the base node where to search for CI_PresentationFormCode</param>
    /// <param name="x">The class containing the content</param>
    private void WritePresentationForm(XmlNode e, CI_PresentationFormCode x)
    {
      // The argument names passed to ArgumentNullException come from Names constants, not from the
      // real parameter names.
      if (e == null)
        throw new ArgumentNullException(Names.NODE_PARAMETER_NAME);

      if (x == null)
        throw new ArgumentNullException(Names.TEXT_PARAMETER_NAME);

      // The code list element is obtained through SelectOrCreateSingleNode using the code list
      // tag, the CI_PresentationFormCode tag and a location value.
      XmlNode xCIPF = SelectOrCreateSingleNode(e, Names.CODELIST_TAG,
        Names.CI_PRESENTATIONFORMCODE_TAG, Names.LOCATION_VALUE);

      // ToString writes the enum member name, which ParsePresentationForm can read back through
      // Enum.Parse, so a written code round-trips to the same value.
      xCIPF.InnerText = x.Code.ToString();
    }

    #endregion

    #region CI_DateTypeCode

    /// <summary>
    /// Extract the content from XmlNode
    /// </summary>
    /// <param name="e">Defines the base node where to search for CI_DateTypeCode</param>
    private CI_DateTypeCode ParseDateType(XmlNode e)
    {
      CI_DateTypeCode retVal = new CI_DateTypeCode();
      // is there a nested code list element?
      if (e.ChildNodes.Count > 0)
      {
        // This follows the same nested-or-inline rule as ParsePresentationForm, applied to
        // CI_DateTypeCode.
        XmlNode cV = SelectSingleNode(e, Names.CI_DATETYPECODE_TAG);

        if (cV != null)
        {
          retVal.Code = (CI_DateTypeCode.Codes)Enum.Parse(typeof(CI_DateTypeCode.Codes), cV.InnerText, true);
        }
      }
      else
      {
        retVal.Code = (CI_DateTypeCode.Codes)Enum.Parse(typeof(CI_DateTypeCode.Codes), e.InnerText, true);
      }
      return retVal;
    }

    /// <summary>
    /// Create a child node and inserts the given content
    /// </summary>
    /// <param name="e">Defines the base node where to search for CI_DateTypeCode</param>
    /// <param name="x">The class containing the content</param>
    private void WriteDateType(XmlNode e, CI_DateTypeCode x)
    {
      if (e == null)
        throw new ArgumentNullException(Names.NODE_PARAMETER_NAME);

      if (x == null)
        throw new ArgumentNullException(Names.TEXT_PARAMETER_NAME);

      XmlNode xCIDC = SelectOrCreateSingleNode(e, Names.CODELIST_TAG,
        Names.CI_DATETYPECODE_TAG, Names.LOCATION_VALUE);

      // The enum name is written as the element text, matching what ParseDateType parses back.
      xCIDC.InnerText = x.Code.ToString();
    }

    #endregion

    #region CI_Citation

    /// <summary>
    /// Extract the content from XmlNode
    /// </summary>
    /// <param name="e">Defines the base node where to search for CI_Citation</param>
    private CI_Citation ParseCitation(XmlNode e)
    {
      if (e == null)
        throw new ArgumentNullException(Names.NODE_PARAMETER_NAME);

      CI_Citation retVal = new CI_Citation();

      // Only direct children are examined, matched by LocalName so that any namespace prefix is
      // ignored; children with unknown names are skipped. A repeated single-valued tag such as
      // Title overwrites the earlier value, so the last one wins, while list tags append one entry
      // per occurrence.
      foreach (XmlNode cE in e.ChildNodes)
      {
        if (cE.LocalName == Names.TITLE_TAG)
        {
          retVal.Title = ReadString(cE);
        }
        else if (cE.LocalName == Names.ALTERNATE_TITLE_TAG)
        {
          retVal.AlternateTitle.Add(ReadString(cE));
        }
        else if (cE.LocalName == Names.DATE_TAG)
        {
          // Date, identifier, responsible party and series values sit inside a wrapper element; if
          // the wrapper's inner element is missing, the entry is silently dropped.
          XmlNode cid = SelectSingleNode(cE, Names.CI_DATE_TAG);
          if (cid != null)
            retVal.Date.Add(ReadDate(cid));
        }
        else if (cE.LocalName == Names.EDITION_TAG)
        {
          retVal.Edition = ReadString(cE);
        }
        else if (cE.LocalName == Names.EDITION_DATE_TAG)
        {
          retVal.EditionDate = ReadDateTime(cE);
        }
        else if (cE.LocalName == Names.IDENTIFIER_TAG)
        {
          XmlNode cid = SelectSingleNode(cE, Names.CI_IDENTIFIER_TAG);

          if (cid != null)
            retVal.Identifier.Add(ReadIdentifier(cid));
        }
        else if (cE.LocalName == Names.CITEDRESPONSIBLEPARTY_TAG)
        {
          XmlNode crp = SelectSingleNode(cE, Names.CI_RESPONSIBLEPARTY_TAG);

          if (crp != null)
            retVal.CitedResponsibleParty.Add(ParseResponsibleParty(crp));
        }
        else if (cE.LocalName == Names.PRESENTATIONFORM_TAG)
        {
          // The property element itself is passed here because ParsePresentationForm looks for the
          // nested code element on its own.
          retVal.PresentationForm.Add(ParsePresentationForm(cE));
        }
        else if (cE.LocalName == Names.SERIES_TAG)
        {
          XmlNode cs = SelectSingleNode(cE, Names.CI_SERIES_TAG);

          if (cs != null)
            retVal.Series = ReadSeries(cs);
        }
        else if (cE.LocalName == Names.OTHERCITATIONDETAILS_TAG)
        {
          retVal.OtherCitationDetails = ReadString(cE);
        }
        else if (cE.LocalName == Names.COLLECTIVETITLE_TAG)
        {
          retVal.CollectiveTitle = ReadString(cE);
        }
        else if (cE.LocalName == Names.ISBN_TAG)
        {
          retVal.ISBN = ReadString(cE);
        }
        else if (cE.LocalName == Names.ISSN_TAG)
        {
          retVal.ISSN = ReadString(cE);
        }
      }

      return retVal;
    }

    /// <summary>
    /// Create a child node and inserts the given content
    /// </summary>
    /// <param name="e">Defines the base node where to search for CI_Citation</param>
    /// <param name="x">The class containing the content</param>
    private void WriteCitation(XmlNode e, CI_Citation x, bool addMCNode)
    {
      if (e == null)
        throw new ArgumentNullException(Names.NODE_PARAMETER_NAME);

      if (x == null)
        throw new ArgumentNullException(Names.TEXT_PARAMETER_NAME);

      // Only this root call, WriteDate and WriteIdentifier receive addMCNode; the child elements
      // and WriteResponsibleParty are created without it.
      XmlNode xCI = CreateGMDNode(e, Names.CI_CITATION_TAG, addMCNode);

      // Scalar fields get their element unconditionally, and the call order fixes the order of
      // children in the output. ParseCitation does not depend on that order, because it dispatches
      // on the name of each child.
      WriteString(CreateGMDNode(xCI, Names.TITLE_TAG), x.Title);

      // One ALTERNATE_TITLE element is created for each list item, so an empty list writes none;
      // the other list loops below follow the same rule.
      foreach (NapString x1 in x.AlternateTitle)
      {
        WriteString(CreateGMDNode(xCI, Names.ALTERNATE_TITLE_TAG), x1);
      }

      foreach (CI_Date x2 in x.Date)
      {
        WriteDate(CreateGMDNode(xCI, Names.DATE_TAG), x2, addMCNode);
      }

      WriteString(CreateGMDNode(xCI, Names.EDITION_TAG), x.Edition);

      WriteDateTime(CreateGMDNode(xCI, Names.EDITION_DATE_TAG), x.EditionDate);

      foreach (MD_Identifier x3 in x.Identifier)
      {
        WriteIdentifier(CreateGMDNode(xCI, Names.IDENTIFIER_TAG), x3, addMCNode);
      }

      foreach (CI_ResponsibleParty x4 in x.CitedResponsibleParty)
      {
        WriteResponsibleParty(CreateGMDNode(xCI, Names.CITEDRESPONSIBLEPARTY_TAG), x4);
      }

      foreach (CI_PresentationFormCode x5 in x.PresentationForm)
      {
        // WritePresentationForm then adds the code list element inside this freshly created
        // PRESENTATIONFORM element.
        WritePresentationForm(CreateGMDNode(xCI, Names.PRESENTATIONFORM_TAG), x5);
      }

      WriteSeries(CreateGMDNode(xCI, Names.SERIES_TAG), x.Series);

      WriteString(CreateGMDNode(xCI, Names.OTHERCITATIONDETAILS_TAG), x.OtherCitationDetails);

      WriteString(CreateGMDNode(xCI, Names.COLLECTIVETITLE_TAG), x.CollectiveTitle);

      WriteString(CreateGMDNode(xCI, Names.ISBN_TAG), x.ISBN);

      WriteString(CreateGMDNode(xCI, Names.ISSN_TAG), x.ISSN);
    }

    #endregion

    #region MD_ApplicationSchemaInformation

    /// <summary>
    /// Extract the content from an xml node
    /// </summary>
    private MD_ApplicationSchemaInformation ParseApplicationSchemaInformation(XmlNode e)
    {
      if (e == null)
        throw new ArgumentNullException(Names.NODE_PARAMETER_NAME);

      MD_ApplicationSchemaInformation retVal = new MD_ApplicationSchemaInformation();

      // The same child-dispatch pattern as ParseCitation is used: unknown children are ignored,
      // and a repeated tag leaves the last value.
      foreach (XmlNode cE in e.ChildNodes)
      {
        if (cE.LocalName == Names.NAME_TAG)
        {
          // The Name property is a full citation, so it is set only when the element contains a
          // nested CI_Citation; otherwise Name keeps whatever the new instance holds.
          XmlNode xName = SelectSingleNode(cE, Names.CI_CITATION_TAG);
          if (xName != null)
            retVal.Name = ParseCitation(xName);
        }
        else if (cE.LocalName == Names.SCHEMALANGUAGE_TAG)
        {
          retVal.SchemaLanguage = ReadString(cE);
        }
        else if (cE.LocalName == Names.CONSTRAINTLANGUAGE_TAG)
        {
          retVal.ConstraintLanguage = ReadString(cE);
        }
        else if (cE.LocalName == Names.SCHEMAASCII_TAG)
        {
          retVal.SchemaAscii = ReadString(cE);
        }
        else if (cE.LocalName == Names.GRAPHICSFILE_TAG)
        {
          // The graphics file and software development file are read through ReadBinary, while the
          // format of the software development file is read as a string.
          retVal.GraphicsFile = ReadBinary(cE);
        }
        else if (cE.LocalName == Names.SOFTWAREDEVELOPMENTFILE_TAG)
        {
          retVal.SoftwareDevelopmentFile = ReadBinary(cE);
        }
        else if (cE.LocalName == Names.SOFTWAREDEVELOPMENTFILEFORMAT_TAG)
        {
          retVal.SoftwareDevelopmentFileFormat = ReadString(cE);
        }
      }

      return retVal;
    }

    #endregion

    #endregion
  }
}
