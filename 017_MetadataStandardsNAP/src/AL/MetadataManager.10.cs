using System;
using System.Linq;
using System.Xml;
using ESRI.ArcGIS.Geodatabase;
using MetadataEditor.Common.AL;
 
namespace Metadata.Standards.NAP.AL
{
    public partial class MetadataManager : MetadataManagerBase
    {

        protected XmlNode CreateGMDNode(XmlNode root, string nodeName)
        {
            return CreateNode(root, "gmd", nodeName, "http://www.isotc211.org/2005/gmd");
        }

        protected XmlNode CreateGMLNode(XmlNode root, string nodeName)
        {
            return CreateNode(root, "gml", nodeName, "http://www.opengis.net/gml/3.2");
        }

        protected XmlNode CreateSRVNode(XmlNode root, string nodeName)
        {
            return CreateNode(root, "srv", nodeName, "http://www.isotc211.org/2005/srv");
        }

        /// <summary>
        /// EncryptionNeeded
        /// </summary>
        protected XmlNode CreateGMDNode(XmlNode root, string nodeName,bool encryptionNeeded)
        {
            return CreateNode(root, "gmd", nodeName, "http://www.isotc211.org/2005/gmd", encryptionNeeded);
        }

        /// <summary>
        /// Provides access to the service node that already exists or will be created on the fly.
        /// </summary>
        private XmlNode FindOrCreateServiceNode()
        {
            XmlNode nodeResult = null;
            XmlNode nodeReferenceSystemInfo = SelectSingleNode("//mds:referenceSystemInfo");

            while (nodeResult == null)
            {
                // If the node does not exist, create it and break the loop
                if (nodeReferenceSystemInfo == null)
                {
                    XmlNode nodeRoot = SelectOrCreateSingleNode("//mdb:MD_Metadata");
                    nodeResult = CreateSRVNode(CreateGMDNode(nodeRoot, "identificationInfo"), "referenceSystemIdentifier");
                    break;
                }
                // Close the loop to exit the function
                else { return nodeReferenceSystemInfo; }
            }
            return nodeResult;
        }

        /// <summary>
        /// Provides access to the Data Identification Info node that already exists or will be created on the fly.
        /// </summary>
        private XmlNode FindOrCreateDataNode()
        {
            XmlNode nodeResult = null;
            XmlNode nodeDataIdentificationInfo = SelectSingleNode("//mdb:identificationInfo");

            while (nodeResult == null)
            {
                // If the node does not exist, create it and break the loop
                if (nodeDataIdentificationInfo == null)
                {
                    XmlNode nodeRoot = SelectOrCreateSingleNode("//mdb:MD_Metadata");
                    nodeResult = CreateGMDNode(CreateGMDNode(nodeRoot, "identificationInfo"), "MD_DataIdentification");
                    break;
                }
                // Close the loop to exit the function and return the result
                else { return nodeDataIdentificationInfo; }
            }
            return nodeResult;
        }

        ///////////////////////////////////// Core Methods - Start /////////////////////////
        #region Core Methods

        /// <summary>
        /// Reads a string value from the node.
        /// </summary>
        private NapString ReadString(XmlNode e)
        {
            NapString result = new NapString();
            while (e != null)
            {
                int nCounts = e.ChildNodes.Count;
                if (nCounts <= 0)
                {
                    result.Value = e.InnerText;
                    break;
                }
                
                if (SelectSingleNode(e,"gco:CharacterString") != null)
                {
                    result.Value = SelectSingleNode(e,"gco:CharacterString").InnerText;
                }
                break;
            }
            return result;
        }

        /// <summary>
        /// Initializes the value of string type to the node
        /// </summary>
        private void WriteString(XmlNode e, NapString x)
        {
            while (e == null) { throw new ArgumentNullException("e"); }
            while (x == null) { throw new ArgumentNullException("x"); }
            SelectOrCreateSingleNode(e, "gco", "gco:CharacterString", "http://www.isotc211.org/2005/gco").InnerText = x.Value;
        }


        /// <summary>
        /// Reads a binary value from the node.
        /// </summary>
        private NapBinary ReadBinary(XmlNode e)
        {
            NapBinary result = new NapBinary();
            while (e != null)
            {
                int nCounts = e.ChildNodes.Count;
                if (nCounts <= 0)
                {
                    result.Value = Convert.FromBase64String(e.InnerText);
                    break;
                }
                XmlNode node = SelectSingleNode(e, "gco:Binary");
                XmlNode nodeValue = node;
                if (nodeValue != null)
                {
                    if (nodeValue.InnerText != null) result.Value = Convert.FromBase64String(nodeValue.InnerText);
                }
                    
                break;
            }
            return result;
        }

        /// <summary>
        /// Initializes the value of Binary type to the node
        /// </summary>
        private void WriteBinary(XmlNode e, NapBinary x)
        {
            while (e == null) { throw new ArgumentNullException("e"); }
            while (x == null) { throw new ArgumentNullException("x"); }
            SelectOrCreateSingleNode(e, "gco", "gco:Binary", "http://www.isotc211.org/2005/gco").InnerText = Convert.ToBase64String((byte[])x);
        }

        /// <summary>
        /// Reads a TM_PeriodDuration value from the node.
        /// </summary>
        private TM_PeriodDuration ReadPeriodDuration(XmlNode e)
        {
            TM_PeriodDuration result = new TM_PeriodDuration();
            while (e != null)
            {
                int nCounts = e.ChildNodes.Count;
                if (nCounts <= 0)
                {
                    result.Value = e.InnerText;
                    break;
                }
                if (SelectSingleNode(e,"gml:TimeLength") != null)
                {
                    result.Value = SelectSingleNode(e,"gml:TimeLength").InnerText;
                }
                break;
            }
            return result;
        }

        /// <summary>
        /// Initializes the instance of TM_PeriodDuration type to the node
        /// </summary>
        private void WritePeriodDuration(XmlNode e, NapString x)
        {
            while (e == null) { throw new ArgumentNullException("e"); }
            while (x == null) { throw new ArgumentNullException("x"); }
            SelectOrCreateSingleNode(e, "mdb", "gml:TimeLength", "http://www.opengis.net/gml/3.2").InnerText = x.Value;
        }

        /// <summary>
        /// Reads a URL value from the node.
        /// </summary>
        private URL ReadUrl(XmlNode e)
        {
            URL result = new URL();
            while (e != null)
            {
                XmlNode node = SelectSingleNode(e, "gmd:URL");
                XmlNode nodeValue = node;
                if (nodeValue != null)
                {
                    result.Value = nodeValue.InnerText;
                }
                break;
            }
            return result;
        }

        /// <summary>
        /// Initializes the instance of URL type to the node
        /// </summary>
        private void WriteUrl(XmlNode e, URL x)
        {
            while (e == null) { throw new ArgumentNullException("e"); }
            while (x == null) { throw new ArgumentNullException("x"); }
            SelectOrCreateSingleNode(e, "gmd", "gmd:URL", "http://www.isotc211.org/2005/gmd").InnerText = x.Value;
        }


        /// <summary>
        /// Reads a date and time value from the node.
        /// </summary>
        private NapDateTime ReadDateTime(XmlNode e)
        {
            if (e == null) { throw new ArgumentNullException("e"); }
            NapDateTime napr = new NapDateTime();
            DateTime result;
            while (true)
            {
                if (e.ChildNodes.Count <= 0)
                {
                    if (DateTime.TryParse(e.InnerText, out result)) napr.DateTime = result;
                    break;
                }
                foreach (XmlNode node in e.ChildNodes)
                {
                    if((node.LocalName != "CharacterString") && (node.LocalName != "Date")) continue;
                    if (DateTime.TryParse(node.InnerText, out result)) napr.DateTime = result;
                }
                break;
            }
            return napr;
        }

        /// <summary>
        /// Initializes the instance of NapDataTime type to the node
        /// </summary>
        private void WriteDateTime(XmlNode e, NapDateTime x)
        {
            if (e == null) { throw new ArgumentNullException("e"); }
            if (x == null) { throw new ArgumentNullException("x"); }

            XmlNode dateTime;

            RemoveAllNode(e, "CharacterString");
            RemoveAllNode(e, "Date");
            dateTime = CreateNode(e, "gco", "Date", "http://www.isotc211.org/2005/gco");
            dateTime.InnerText = x.DateTime.ToString("yyyy-MM-dd");
        }

        /// <summary>
        /// Reads a Boolean value from the node.
        /// </summary>
        private NapBoolean ReadBoolean(XmlNode e)
        {
            NapBoolean result = new NapBoolean();
            while (e != null)
            {
                string value = string.Empty;
                while (true)
                {
                    while (true)
                    {
                        if (e.ChildNodes.Count > 0)
                        {
                            XmlNode node = SelectSingleNode(e, "gco:Boolean");
                            if (node != null)
                            {
                                value = node.InnerText;
                            }
                        }
                        else
                        {
                            value = e.InnerText;
                        }
                        break;
                    }
                    bool boolValue;
                    if (Boolean.TryParse(value, out boolValue))
                    {
                        result.Value = boolValue;
                        break;  // exit while(true)
                    }
                    int  inValue;
                    if (Int32.TryParse(value, out inValue))
                    {
                        result.Value = (inValue == 1);
                    }
                    break; // exit while(true)
                }
                break; // exit while(e != null)
            }
            return result;
        }

        /// <summary>
        /// Initializes the instance of Boolean type to the node
        /// </summary>
        private void WriteBoolean(XmlNode e, NapBoolean x)
        {
            while (e == null)
                throw new ArgumentNullException("e");

            while (x == null)
                throw new ArgumentNullException("x");

            SelectOrCreateSingleNode(e, "gco", "gco:Boolean", "http://www.isotc211.org/2005/gco").InnerText = x.ToString();
        }
        #endregion
        ///////////////////////////////////// Core Methods - End /////////////////////////

    }
}
