/*
 * Maps two parts of the FGDC metadata XML to and from the editor's data objects: online transfer
 * options (network resources or dial-up instructions under "netwrko"), and citation entries under
 * metadata/idinfo/citation. The parse and get methods walk child nodes and pick values by element
 * name, ignoring names they do not recognize. The write and set methods build XML from those
 * objects through the base helpers CreateNode and UpdateOptionalNode. SetOverviewData removes the
 * existing citation nodes before writing new ones, so it replaces them rather than merging. The
 * encryption state is read through DecryptNode and written back through SetEncryptionAttribute.
 */
using System;
using System.Xml;

using MetadataEditor.Common;
using MetadataEditor.Common.AL;

using ESRI.ArcGIS.Geometry;

using MetadataEditor.AL.Data;

namespace MetadataEditor.AL
{
   /// <summary>
   /// Creates, updates, and deletes FGDC Metadata elements and attributes.
   /// </summary>
   public partial class MetadataManager : MetadataManagerBase
   {
      #region Digital Transfer Information - Net Dialup Information - 206

      /// <summary>
      /// Reads each direct child of element: resfdesc goes to Accinstr, resflim goes to Oncomp, and
      /// each netwrko child yields at most one Computer, in document order. A null element throws
      /// ArgumentNullException.
      /// </summary>
      private static Data.DigitalTransferInformationData.OnlineTransfter ParseOnlineTransfer(XmlNode element)
      {
         if (element == null)
         {
            throw new ArgumentNullException("element");
         }

         Data.DigitalTransferInformationData.OnlineTransfter ret = new Data.DigitalTransferInformationData.OnlineTransfter();

         foreach (XmlNode node in element.ChildNodes)
         {
            switch (node.Name)
            {
                case "resfdesc":
                  ret.Accinstr = node.InnerText;
                  break;
                case "resflim":
                  ret.Oncomp = node.InnerText;
                  break;
                case "netwrko":
               {
                  // An empty netwrko is skipped. Only its first child is examined, so any later
                  // children of the same netwrko are ignored.
                  if (node.ChildNodes.Count > 0)
                  {
                     Data.DigitalTransferInformationData.OnlineTransfter.Computer computerData = new Data.DigitalTransferInformationData.OnlineTransfter.Computer();

                     XmlNode computer = node.ChildNodes[0];

                     // This name test ignores case, while the switch labels around it are
                     // case-sensitive. A first child named neither network nor dialinst still
                     // reaches the Add below, with both flags left at their defaults.
                     if (String.Equals(computer.Name, "network", StringComparison.OrdinalIgnoreCase))
                     {
                        computerData.IsNetwork = true;
                        computerData.IsDialinst = false;

                        // Collects every direct networkr child in order. For example, two networkr
                        // elements give a Networkr list of two strings.
                        XmlNodeList networkResourceNodes = computer.SelectNodes("networkr");
                        if (networkResourceNodes != null)
                        {
                           foreach (XmlNode networkResourceNode in networkResourceNodes)
                           {
                              computerData.Networkr.Add(networkResourceNode.InnerText);
                           }
                        }
                        else
                        {
                           // This continue moves on to the next child of element, so this Computer
                           // is never added.
                           continue;
                        }
                     }
                     else if (String.Equals(computer.Name, "dialinst", StringComparison.OrdinalIgnoreCase))
                     {
                        computerData.IsNetwork = false;
                        computerData.IsDialinst = true;

                        // If a scalar element such as lowbps or parity appears twice, the last
                        // value wins. Every dialtel and every dialfile is kept in its list.
                        foreach (XmlNode dialInstructionsNode in computer.ChildNodes)
                        {
                           switch (dialInstructionsNode.Name)

                           {
                              case "lowbps":
                                 computerData.Lowbps = dialInstructionsNode.InnerText;
                                 break;
                              case "highbps":
                                 computerData.Highbps = dialInstructionsNode.InnerText;
                                 break;
                              case "numdata":
                                 computerData.Numdata = dialInstructionsNode.InnerText;
                                 break;
                              case "numstop":
                                 computerData.Numstop = dialInstructionsNode.InnerText;
                                 break;
                              case "parity":
                                 computerData.Parity = dialInstructionsNode.InnerText;
                                 break;
                              case "compress":
                                 computerData.Compress = dialInstructionsNode.InnerText;
                                 break;
                              case "dialtel":
                                 computerData.Dialtel.Add(dialInstructionsNode.InnerText);
                                 break;
                              case "dialfile":
                                 computerData.Dialfile.Add(dialInstructionsNode.InnerText);
                                 break;
                           }
                        }
                     }

                     // Reached for the network, dialinst and unrecognized cases alike, so each
                     // non-empty netwrko gives exactly one entry.
                     ret.Computers.Add(computerData);
                  }

                  break;
               }
            }
         }

         return ret;
      }

      /// <summary>
      /// Mirrors ParseOnlineTransfer. It writes the two optional description fields, then one
      /// netwrko node for each Computer in list order. Null arguments throw ArgumentNullException.
      /// </summary>
      private void WriteOnlineTransfer(XmlNode networkTransferOptionsNode, Data.DigitalTransferInformationData.OnlineTransfter onlineTransfter)
      {
          if (networkTransferOptionsNode == null)
         {
            throw new ArgumentNullException("element");
         }

          if (onlineTransfter == null)
         {
            throw new ArgumentNullException("data");
         }

          UpdateOptionalNode(networkTransferOptionsNode, "resfdesc", onlineTransfter.Accinstr);
          UpdateOptionalNode(networkTransferOptionsNode, "resflim", onlineTransfter.Oncomp);

         foreach (Data.DigitalTransferInformationData.OnlineTransfter.Computer computerData in onlineTransfter.Computers)
         {
            // add new child under networkTransferOptionsNode
            XmlNode computerNode = CreateNode(networkTransferOptionsNode, "netwrko");

            // IsNetwork is tested first, so a Computer with both flags set is written as network
            // only. A Computer with neither flag set leaves its netwrko node empty.
            if (computerData.IsNetwork)
            {
               // create node "network"
               XmlNode networkNode = CreateNode(computerNode, "network");

               // create nodes for networkResource (can contain multiple values)
               foreach (string val in computerData.Networkr)
               {
                  XmlNode networkResourceNode = CreateNode(networkNode, "networkr");

                  networkResourceNode.InnerText = val;
               }
            }
            else if (computerData.IsDialinst)
            {
               // create node "dialinst"
               XmlNode dialInstructionsNode = CreateNode(computerNode, "dialinst");

               // lowbps
               XmlNode lowbpsNode = CreateNode(dialInstructionsNode, "lowbps");

               // lowbps, numdata, numstop and parity are created unconditionally, even when their
               // value is null or empty. highbps and compress go through UpdateOptionalNode
               // instead.
               lowbpsNode.InnerText = computerData.Lowbps;

               // highbps
               UpdateOptionalNode(dialInstructionsNode, "highbps", computerData.Highbps);

               // numdata
               XmlNode numdataNode = CreateNode(dialInstructionsNode, "numdata");

               numdataNode.InnerText = computerData.Numdata;

               // numstop
               XmlNode numstopNode = CreateNode(dialInstructionsNode, "numstop");

               numstopNode.InnerText = computerData.Numstop;

               // parity
               XmlNode parityNode = CreateNode(dialInstructionsNode, "parity");

               parityNode.InnerText = computerData.Parity;

               // compress
               UpdateOptionalNode(dialInstructionsNode, "compress", computerData.Compress);

               // dialtel
               foreach (string val in computerData.Dialtel)
               {
                  XmlNode dialtelNode = CreateNode(dialInstructionsNode, "dialtel");

                  dialtelNode.InnerText = val;
               }

               // dialfile
               foreach (string val in computerData.Dialfile)
               {
                  XmlNode dialfileNode = CreateNode(dialInstructionsNode, "dialfile");

                  dialfileNode.InnerText = val;
               }
            }
         }
      }

      #endregion

      #region Overview - 304

      /// <summary>
      /// Returns null when no citation node exists. Otherwise it builds one Entry per citation that
      /// has children: origin sets Eaover, with the last one winning, and each othercit is appended
      /// to Eadetcit.
      /// </summary>
      public Data.OverviewData GetOverviewData()
      {
         XmlNodeList citationNodes = SelectNodes("metadata/idinfo/citation");

         if ((citationNodes != null) && (citationNodes.Count > 0))
         {
            Data.OverviewData ret = new Data.OverviewData();

            foreach (XmlNode citationNode in citationNodes)
            {
               // DecryptNode runs before the emptiness check and its result overwrites
               // EncryptionNeeded on every pass. The final flag therefore comes from the last
               // citation, even if that citation is empty.
               ret.EncryptionNeeded = DecryptNode(citationNode);

               // A citation with no children adds no entry. For example, three citations with an
               // empty middle one give two Items.
               if (citationNode.ChildNodes.Count <= 0)
               {
                  continue;
               }

               Data.OverviewData.Entry entry = new Data.OverviewData.Entry();

               foreach (XmlNode node in citationNode.ChildNodes)
               {
                  switch (node.Name)
                  {
                     case "origin":
                        entry.Eaover = node.InnerText;
                        break;
                     case "othercit":
                        entry.Eadetcit.Add(node.InnerText);
                        break;
                  }
               }

               ret.Items.Add(entry);
            }
            return ret;
         }

         return null;
      }

      /// <summary>
      /// Replaces every citation under the stub node with citations built from data.Items, all
      /// carrying the same encryption flag. A null data throws ArgumentNullException.
      /// </summary>
      public void SetOverviewData(Data.OverviewData data)
      {
         if (data == null)
         {
            throw new ArgumentNullException("data");
         }

         XmlNode dataNode = SelectOrCreateSingleNode(Constants.AcknowledgementStubPath);

         XmlNodeList citationNodes = SelectNodes("metadata/idinfo/citation");

         if (citationNodes != null)
         {
            foreach (XmlNode citationNode in citationNodes)
            {
               // RemoveChild needs each citation to be a direct child of dataNode, so this step
               // depends on the stub path resolving to the citations' parent.
               dataNode.RemoveChild(citationNode);
            }
         }

         // With no entries, one empty citation is still written so that the encryption flag
         // survives, and the method returns early.
         if (data.Items.Count <= 0)
         {
            XmlNode tmpNodeData = CreateNode(dataNode, "citation");

            SetEncryptionAttribute(tmpNodeData, data.EncryptionNeeded);

            return;
         }

         foreach (Data.OverviewData.Entry entry in data.Items)
         {
            XmlNode citationNode = CreateNode(dataNode, "citation");

            SetEncryptionAttribute(citationNode, data.EncryptionNeeded);

            // Every entry gets exactly one origin, even when Eaover is null, followed by one
            // othercit for each string in Eadetcit.
            XmlNode originNode = CreateNode(citationNode, "origin");

            originNode.InnerText = entry.Eaover;

            foreach (string val in entry.Eadetcit)
            {
               XmlNode othercitNode = CreateNode(citationNode, "othercit");

               othercitNode.InnerText = val;
            }
         }
      }
      #endregion
   }
}
