using MetadataEditor.Common;

using System;
using System.Xml;

using SoldeVik.IxdaVan.Logging;
using MetadataEditor.AL.Data;

using MetadataEditor.Common.AL;

namespace MetadataEditor.AL
{
    public partial class MetadataManager : MetadataManagerBase
    {
        private const string EXTNODE = "metadata/metainfo";
        private const string ALTNODE = "metadata/spref/vertdef/altsys";
        private const string DEPNODE = "metadata/spref/vertdef/depthsys";
        private const string strMetadataError = "Error update xml metadata";

        #region Fields (EXTERNAL METADATA REFERENCE)

        /// <summary>
        /// External Metadata Reference     Information about external source of metadata referenced by this data set
        /// </summary>
        public MetadataReferenceGeneralData GetMetadataReferenceGeneralData()
        {
            //create new instance
            MetadataReferenceGeneralData result = new MetadataReferenceGeneralData();
            //indicates if any known element was read
            bool found = false;

            var node = SelectSingleNode(EXTNODE);
            //validate if external metadata exists
            if (node != null)
            {
                //loop through all child nodes
                foreach (XmlNode childnode in node.ChildNodes)
                {
                    //get the node name
                    string nodeName = childnode.Name;
                    //switch through the name to determine what is available
                    switch (nodeName)
                    {
                        case "metfrd":
                            result.EncryptionNeeded = DecryptNode(childnode);
                            result.Metfrd = childnode.InnerText;
                            found = true;
                            break;
                        case "metc":
                            result.EncryptionNeeded = DecryptNode(childnode);
                            //parse the contact information
                            var metc = ParseContactInfo(childnode.SelectSingleNode("cntinfo"));
                            result.Metc = metc;
                            found = true;
                            break;
                        case "langmeta":
                            result.EncryptionNeeded = DecryptNode(childnode);
                            result.Langmeta = childnode.InnerText;
                            found = true;
                            break;
                        case "metrd":
                            result.EncryptionNeeded = DecryptNode(childnode);
                            result.Metrd = childnode.InnerText;
                            found = true;
                            break;
                        case "metd":
                            result.EncryptionNeeded = DecryptNode(childnode);
                            result.Metd = childnode.InnerText;
                            found = true;
                            break;
                        case "metsi":
                            result.EncryptionNeeded = DecryptNode(childnode);
                            //loop through each child
                            foreach (XmlNode child in childnode.ChildNodes)
                            {
                                //get the child name
                                string metsiName = child.Name;
                                switch (metsiName)
                                {
                                    case "metscs":
                                        result.Metscs = child.InnerText;
                                        break;
                                    case "metsc":
                                        result.Metsc = child.InnerText;
                                        break;
                                    case "metshd":
                                        result.Metshd = child.InnerText;
                                        break;
                                }
                            }
                            found = true;
                            break;
                        case "metstdn":
                            result.EncryptionNeeded = DecryptNode(childnode);
                            result.Metstdn = childnode.InnerText;
                            found = true;
                            break;
                        case "metac":
                            result.EncryptionNeeded = DecryptNode(childnode);
                            result.Metac = childnode.InnerText;
                            found = true;
                            break;
                        case "metuc":
                            result.EncryptionNeeded = DecryptNode(childnode);
                            result.Metuc = childnode.InnerText;
                            found = true;
                            break;
                        case "metstdv":
                            result.EncryptionNeeded = DecryptNode(childnode);
                            result.Metstdv = childnode.InnerText;
                            found = true;
                            break;
                        case "mettc":
                            result.EncryptionNeeded = DecryptNode(childnode);
                            result.Mettc = childnode.InnerText;
                            found = true;
                            break;
                    }
                }
            }
            //return the data only if any element was read
            return found ? result : null;
        }

        #endregion Fields

        #region Fields (SPATIAL TEMPORAL REFERENCE)

        #region Fields (TIME FRAME)

        #region Fields (ALTITUDE SYSTEM DEFINITION)

        /// <summary>
        /// Altitude Datum Name     The identification given to the specific altitude (vertical) datum
        /// Altitude Distance Units     Reference frame units of measurement for vertical data
        /// Altitude Encoding Method     Means by which the ordinates are encoded in the dataset
        /// Altitude Distance Resolution     Minimum distance values obtainable in the measurement units
        /// </summary>
        public AltitudeSystemDefinitionData GetAltitudeSystemDefinitionData()
        {
            AltitudeSystemDefinitionData result = null;
            //select the node
            var node = SelectSingleNode(ALTNODE);
            //validate node
            if (node != null)
            {
                //new object
                result = new AltitudeSystemDefinitionData();
                //read the encryption of the node
                result.EncryptionNeeded = DecryptNode(node);
                //loop through all child nodes
                foreach (XmlNode childnode in node.ChildNodes)
                {
                    //get the name and switch based on it
                    switch (childnode.Name)
                    {
                        case "altdatum":
                            result.Altdatum = childnode.InnerText;
                            break;
                        case "altunits":
                            result.Altunits = childnode.InnerText;
                            break;
                        case "altenc":
                            result.Altenc = childnode.InnerText;
                            break;
                        case "altres":
                            result.Alters.Add(childnode.InnerText);
                            break;
                        default:
                            break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Set the xml
        /// </summary>
        /// <param name="data"></param>
        public void SetAltitudeSystemDefinitionData(AltitudeSystemDefinitionData data)
        {
            //check validation of parameter
            if (data == null)
                throw new ArgumentNullException("data");
            //select the node
            var node = SelectOrCreateSingleNode(ALTNODE);
            //validate node
            if (node != null)
            {
                //remove all existing data
                node.RemoveAll();
                //create objects
                SelectOrCreateSingleNode(node, "altdatum").InnerText = data.Altdatum;
                //add encryption attribute
                SetEncryptionAttribute(node, data.EncryptionNeeded);
                //create objects
                SelectOrCreateSingleNode(node, "altunits").InnerText = data.Altunits;
                SelectOrCreateSingleNode(node, "altenc").InnerText = data.Altenc;
                //loop through each altres
                foreach (var item in data.Alters)
                {
                    //create the node and set value
                    CreateNode(node, "altres").InnerText = item;
                }
            }
            else
                //report/log error
                Logger.Error(strMetadataError);
        }


        #endregion Fields (ALTITUDE SYSTEM DEFINITION)

        #region Fields (DEPTH SYSTEM DEFINITION)

        /// <summary>
        /// Depth Datum Name     The identification given to the specific depth (vertical) datum
        /// Depth Distance Units     Reference frame units of measurement for vertical data
        /// Depth Encoding Method     Means by which the ordinates are encoded in the dataset
        /// Depth Distance Resolution     Minimum distance values obtainable in the measurement units
        /// </summary>
        public DepthSystemDefinitionData GetDepthSystemDefinitionData()
        {
            DepthSystemDefinitionData result = null;
            //select the node
            var node = SelectSingleNode(DEPNODE);
            //validate node
            if (node != null)
            {
                //create new object
                result = new DepthSystemDefinitionData();
                //read the encryption of the node
                result.EncryptionNeeded = DecryptNode(node);
                //loop through all child nodes
                foreach (XmlNode childnode in node.ChildNodes)
                {
                    //get the name and switch based on it
                    switch (childnode.Name)
                    {
                        case "depthdn":
                            result.Depthdn = childnode.InnerText;
                            break;
                        case "depthdu":
                            result.Depthdu = childnode.InnerText;
                            break;
                        case "depthem":
                            result.Depthem = childnode.InnerText;
                            break;
                        case "depthres":
                            result.Depthres.Add(childnode.InnerText);
                            break;
                        default:
                            break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Set the xml
        /// </summary>
        /// <param name="data"></param>
        public void SetDepthSystemDefinitionData(DepthSystemDefinitionData data)
        {
            //check validation of parameter
            if (data == null)
                throw new ArgumentNullException("data");
            //select the node
            var node = SelectOrCreateSingleNode(DEPNODE);
            //validate node
            if (node != null)
            {
                //remove all existing data
                node.RemoveAll();
                //create the depthdn
                SelectOrCreateSingleNode(node, "depthdn").InnerText = data.Depthdn;
                //add encryption attribute
                SetEncryptionAttribute(node, data.EncryptionNeeded);
                //create the remaing nodes
                SelectOrCreateSingleNode(node, "depthdu").InnerText = data.Depthdu;
                SelectOrCreateSingleNode(node, "depthem").InnerText = data.Depthem;
                //loop through each depthres
                foreach (var item in data.Depthres)
                {
                    //create the node and set value
                    CreateNode(node, "depthres").InnerText = item;
                }
            }
            else
                //report/log error
                Logger.Error(strMetadataError);
        }

        #endregion Fields (DEPTH SYSTEM DEFINITION)

        #endregion Fields (TIME FRAME)

        #endregion Fields (SPATIAL TEMPORAL REFERENCE)
    }
}
