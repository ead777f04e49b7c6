/*
 * Converts metadata objects to and from XML nodes for several dataset and service identification
 * elements: browse graphics, keywords, aggregate information, service operations and their
 * parameters. Each Read method walks the direct children of the node it is given, matches each
 * child's local name, fills a fresh object and ignores children it does not recognise. Each Write
 * method adds a wrapper element under the given parent with CreateGMDNode or CreateSRVNode and
 * writes the object's fields as children of that wrapper. Paired Read and Write methods build
 * their child element names from the same DecodeString keys, so the element names written under
 * the wrapper are the ones the reader matches.
 */
using System;
using System.Linq;
using System.Xml;
using IxdaVan;
using MetadataEditor.Common;
using MetadataEditor.Common.AL;
using Metadata.Standards.NAP.General;

namespace Metadata.Standards.NAP.AL
{
  public partial class MetadataManager : MetadataManagerBase
  {
    #region Private functioncs

    #region Datasetidentification

    /// <summary>
    /// Output browse graphic information
    /// </summary>
    /// <param name="e"> The parent node </param>
    /// <param name="x"> Browse graphic object </param>
    private void WriteBrowseGraphic(XmlNode e, MD_BrowseGraphic x)
    {
      // Every method in this file raises ArgumentNullException for a null node or object, using
      // the same parameter-name keys 63433 and 59574 throughout.
      if (e == null)
        throw (new System.ArgumentNullException(StringDecryptor.DecodeString("", 63433)));
      if (x == null)
        throw (new System.ArgumentNullException(StringDecryptor.DecodeString("", 59574)));
      // The wrapper is added under e before any child is written, so every child below lands
      // inside it.
      XmlNode node = CreateGMDNode(e, StringDecryptor.DecodeString("", 63623));
      WriteString(CreateGMDNode(node, StringDecryptor.DecodeString("", 62455)), x.FileName);
      // Description and file type are written through WriteStringNode with the same arguments,
      // differing only in their element name and value.
      WriteStringNode(node, StringDecryptor.DecodeString("", 58910), StringDecryptor.DecodeString("", 60918), StringDecryptor.DecodeString("", 62532), x.FileDescription, false);
      WriteStringNode(node, StringDecryptor.DecodeString("", 58910), StringDecryptor.DecodeString("", 57952), StringDecryptor.DecodeString("", 62532), x.FileType, false);
    }

    /// <summary>
    /// Get Keywords object 
    /// </summary>
    /// <param name="e"> keywords node </param>
    /// <returns> A new Keywords object with the appropriate values from the metadata file </returns>
    private MD_Keywords ReadKeywords(XmlNode e)
    {
      if (e == null)
        throw (new System.ArgumentNullException(StringDecryptor.DecodeString("", 63433)));
      // Starts from a new, empty object, so any field whose element is absent keeps its
      // constructor value.
      MD_Keywords x = new MD_Keywords();
      // Only direct children are examined; a child with an unrecognised local name is skipped
      // silently.
      foreach (XmlNode n in e.ChildNodes)
      {
        string name = n.LocalName;
        // Keywords accumulate: two keyword children and one type child give a list of two strings.
        if (name == StringDecryptor.DecodeString("", 60514))
        {
          x.Keyword.Add(ReadString(n));
        }
        else if (name == StringDecryptor.DecodeString("", 59929))
        {
          // A later type child overwrites an earlier one, so the last occurrence wins.
          x.Type = ReadKeywordTypeCode(n);
        }
        else if (name == StringDecryptor.DecodeString("", 59478))
        {
          // The citation sits one level below the thesaurus element; if it is missing,
          // ThesaurusName is left untouched.
          XmlNode t1 = SelectSingleNode(n, StringDecryptor.DecodeString("", 58065));
          if (t1 != null)
            x.ThesaurusName = ParseCitation(t1);
        }
      }
      return x;
    }

    /// <summary>
    /// Output Keywords information
    /// </summary>
    /// <param name="e"> The parent node </param>
    /// <param name="x"> keywords information object </param>
    private void WriteKeywords(XmlNode e, MD_Keywords x)
    {
      if (e == null)
        throw (new System.ArgumentNullException(StringDecryptor.DecodeString("", 63433)));
      if (x == null)
        throw (new System.ArgumentNullException(StringDecryptor.DecodeString("", 59574)));
      // The children of this wrapper use the same keys that ReadKeywords matches.
      XmlNode node = CreateGMDNode(e, StringDecryptor.DecodeString("", 61144));
      foreach (var n in x.Keyword)
        WriteString(CreateGMDNode(node, StringDecryptor.DecodeString("", 60514)), n);
      // Type and thesaurus elements are created even when the keyword list is empty.
      WriteKeywordTypeCode(CreateGMDNode(node, StringDecryptor.DecodeString("", 59929)), x.Type);
      WriteCitation(CreateGMDNode(node, StringDecryptor.DecodeString("", 59478)), x.ThesaurusName, false); 
    }

    /// <summary>
    /// Get Aggregate information
    /// </summary>
    /// <param name="e"> Aggregate info node </param>
    /// <returns> Aggregate Information object </returns>
    private MD_AggregateInformation ReadAggregateInformation(XmlNode e)
    {
      if (e == null)
        throw (new System.ArgumentNullException(StringDecryptor.DecodeString("", 63433)));
      MD_AggregateInformation x = new MD_AggregateInformation();
      foreach (XmlNode n in e.ChildNodes)
      {
        string name = n.LocalName;
        if (name == StringDecryptor.DecodeString("", 59258))
        {
          XmlNode t1 = SelectSingleNode(n, StringDecryptor.DecodeString("", 58065));
          // When the inner citation is absent, continue moves on to the next child and leaves
          // AggregateDataSetName unchanged.
          if (t1 == null)
            continue;
          x.AggregateDataSetName = ParseCitation(t1);
        }
        else if (name == StringDecryptor.DecodeString("", 63466))
        {
          XmlNode t2 = SelectSingleNode(n, StringDecryptor.DecodeString("", 59962));
          if (t2 == null)
            continue;
          x.AggregateDataSetIdentifier = ReadIdentifier(t2);
        }
        else if (name == StringDecryptor.DecodeString("", 59119))
        {
          // The association and initiative codes are parsed from the matched child itself, without
          // selecting an inner node first.
          x.AssociationType = ParseAssociationTypeCode(n);
        }
        else if (name == StringDecryptor.DecodeString("", 62953))
        {
          x.InitiativeType = ParseInitiativeTypeCode(n);
        }
      }
      return x;
    }

    /// <summary>
    /// Output Aggregate information
    /// </summary>
    /// <param name="e"> The parent node </param>
    /// <param name="x"> Aggregate Information object </param>
    private void WriteAggregateInformation(XmlNode e, MD_AggregateInformation x)
    {
      if (e == null)
        throw (new System.ArgumentNullException(StringDecryptor.DecodeString("", 63433)));
      if (x == null)
        throw (new System.ArgumentNullException(StringDecryptor.DecodeString("", 59574)));
      XmlNode node = CreateGMDNode(e, StringDecryptor.DecodeString("", 60804));
      WriteCitation(CreateGMDNode(node, StringDecryptor.DecodeString("", 59258)), x.AggregateDataSetName, false);
      WriteIdentifier(CreateGMDNode(node, StringDecryptor.DecodeString("", 63466)), x.AggregateDataSetIdentifier, false);
      WriteAssociationTypeCode(CreateGMDNode(node, StringDecryptor.DecodeString("", 59119)), x.AssociationType);
      WriteInitiativeTypeCode(CreateGMDNode(node, StringDecryptor.DecodeString("", 62953)), x.InitiativeType); 
    }

    #endregion

    #region ServiceIdentification

    /// <summary>
    /// Get an object of type SV_Operation_Metadata from the metadata file
    /// </summary>
    /// <param name="e"> The xml node of the object (ie. operatiomMetadata node </param>
    private SV_OperationMetadata ReadOperationMetadata(XmlNode e)
    {
      if (e == null)
        throw (new System.ArgumentNullException(StringDecryptor.DecodeString("", 63433)));
      SV_OperationMetadata x = new SV_OperationMetadata();
      foreach (XmlNode n in e.ChildNodes)
      {
        string name = n.LocalName;
        if (name == StringDecryptor.DecodeString("", 59086))
        {
          x.OperationName = ReadString(n);
        }
        else if (name == StringDecryptor.DecodeString("", 57391))
        {
          // Each DCP child adds one entry, so repeated elements give a list in document order.
          x.DCP.Add(ReadDcpList(n));
        }
        else if (name == StringDecryptor.DecodeString("", 57997))
        {
          x.OperationDescription = ReadString(n);
        }
        else if (name == StringDecryptor.DecodeString("", 58357))
        {
          x.InvocationName = ReadString(n);
        }
        else if (name == StringDecryptor.DecodeString("", 62696))
        {
          // A connect point is read from the inner node selected here; a wrapper with no such node
          // contributes nothing.
          XmlNode t1 = SelectSingleNode(n, StringDecryptor.DecodeString("", 57546));
          if (t1 == null)
            continue;
          x.ConnectPoint.Add(ReadOnlineResource(t1));
        }
        else if (name == StringDecryptor.DecodeString("", 60573))
        {
          XmlNode t2 = SelectSingleNode(n, StringDecryptor.DecodeString("", 61827));
          if (t2 == null)
            continue;
          // Recurses for nested operations, so the depth of recursion follows how deeply dependsOn
          // elements nest in the document.
          x.DependsOn.Add(ReadOperationMetadata(t2));
        }
        else if (name == StringDecryptor.DecodeString("", 59257))
        {
          XmlNode t3 = SelectSingleNode(n, StringDecryptor.DecodeString("", 62479));
          if (t3 == null)
            continue;
          x.Parameters.Add(ReadParameter(t3));
        }
      }
      return x;
    }

    /// <summary>
    /// Writes an operation into a new service-namespace wrapper under e, the reverse of
    /// ReadOperationMetadata. OperationName is always written, even when null or empty. Description
    /// and invocation name are written only when non-empty. The DCP, connect point, dependency and
    /// parameter lists each produce one element per entry, in list order.
    /// </summary>
    private void WriteOperationMetadata(XmlNode e, SV_OperationMetadata x)
    {
      if (e == null)
        throw (new System.ArgumentNullException(StringDecryptor.DecodeString("", 63433)));
      if (x == null)
        throw (new System.ArgumentNullException(StringDecryptor.DecodeString("", 59574)));
      // Uses the same key (61827) that ReadOperationMetadata selects inside a dependsOn element,
      // so nested operations written here carry the element name the reader looks for.
      XmlNode node = CreateSRVNode(e, StringDecryptor.DecodeString("", 61827));
      WriteString(CreateSRVNode(node, StringDecryptor.DecodeString("", 59086)), x.OperationName);
      foreach (DCPList n in x.DCP)
        WriteDcpList(CreateSRVNode(node, StringDecryptor.DecodeString("", 57391)), n);
      if (string.IsNullOrEmpty(x.OperationDescription) == false)
        WriteString(CreateSRVNode(node, StringDecryptor.DecodeString("", 57997)), x.OperationDescription);
      if (string.IsNullOrEmpty(x.InvocationName) == false)
        WriteString(CreateSRVNode(node, StringDecryptor.DecodeString("", 58357)), x.InvocationName);
      foreach (var n in x.ConnectPoint)
        WriteOnlineResource(CreateSRVNode(node, StringDecryptor.DecodeString("", 62696)), n);
      // Each dependency is written by calling this method again, inside its own dependsOn element.
      foreach (var n in x.DependsOn)
        WriteOperationMetadata(CreateSRVNode(node, StringDecryptor.DecodeString("", 60573)), n);
      foreach (var n in x.Parameters)
        WriteParameter(CreateSRVNode(node, StringDecryptor.DecodeString("", 59257)), n);
    }

    /// <summary>
    /// Builds a parameter from its XML node by matching the local name of each direct child. Name,
    /// direction, description, optionality and repeatability each take the value of the last
    /// matching child. The value type needs two nested elements to be present and is skipped if
    /// either one is missing.
    /// </summary>
    private SV_Parameter ReadParameter(XmlNode e)
    {
      if (e == null)
        throw (new System.ArgumentNullException(StringDecryptor.DecodeString("", 63433)));
      SV_Parameter x = new SV_Parameter();
      foreach (XmlNode n in e.ChildNodes)
      {
        string name = n.LocalName;
        if (name == StringDecryptor.DecodeString("", 59896))
        {
          x.Name = ReadMemberName(n);
        }
        else if (name == StringDecryptor.DecodeString("", 62013))
        {
          x.Direction = ReadParameterDirection(n);
        }
        else if (name == StringDecryptor.DecodeString("", 63521))
        {
          x.Description = ReadString(n);
        }
        else if (name == StringDecryptor.DecodeString("", 62745))
        {
          x.Optionality = ReadString(n);
        }
        else if (name == StringDecryptor.DecodeString("", 61752))
        {
          // Repeatability is read as a boolean, while optionality just above is kept as a raw
          // string.
          x.Repeatability = ReadBoolean(n);
        }
        else if (name == StringDecryptor.DecodeString("", 63196))
        {
          // The value type is two levels deep: the first inner node is selected here and the
          // second inside it.
          XmlNode t1 = SelectSingleNode(n, StringDecryptor.DecodeString("", 60825));
          if (t1 == null)
            continue;
          XmlNode t2 = SelectSingleNode(t1, StringDecryptor.DecodeString("", 60242));
          if (t2 == null)
            continue;
          // Only the AName of the existing ValueType object is set; the object itself is not
          // replaced.
          x.ValueType.AName = ReadString(t2);
        }
      }
      return x;
    }
    #endregion
    #endregion
    
  }
}
