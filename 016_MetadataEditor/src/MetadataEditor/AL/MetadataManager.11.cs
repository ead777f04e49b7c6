/*
 * Moves company contact details and horizontal coordinate system definitions between the XML
 * metadata document and data objects. Each reader selects a section node and stores the value
 * DecryptNode returns as EncryptionNeeded. It then copies the inner text of each child element
 * into the property matching that element's name and skips any other children. Each writer selects
 * or creates the section, writes each value into its child element, and calls
 * SetEncryptionAttribute last. GetHorizontalCoordinateSystemData combines the geographic, local
 * and planar readers into one object.
 */
using System;
using System.Xml;
using System.Windows.Forms;
using MetadataEditor.Common;
using MetadataEditor.Common.AL;
using MetadataEditor.AL.Data;
using SoldeVik;
using SoldeVik.Utils;
using SoldeVik.IxdaVan.Logging;
using IxdaVan;
using MetadataEditor.Common.Utils;

namespace MetadataEditor.AL
{
	public partial class MetadataManager : MetadataManagerBase
	{
		#region "CompanyInfo"
		/// <summary>
		/// Returns null when the company section is absent. Otherwise any child element that is
		/// missing leaves its property at the default of a new CompanyInfoData.
		/// </summary>
		public CompanyInfoData GetCompanyInfoData()
		{
			CompanyInfoData companyInfoData=null;
			XmlNode companyNode=this.SelectSingleNode(XTS.cmpinfo);
			if(companyNode!=null)
			{
				companyInfoData=new CompanyInfoData();
				// DecryptNode runs before any child is read, and the value it returns is kept so
				// SetCompanyInfoData can write the same flag back.
				companyInfoData.EncryptionNeeded=this.DecryptNode(companyNode);
				foreach(XmlNode node in companyNode.ChildNodes)
				{
					switch(node.Name)
					{
						case XTS.cmporg:
							companyInfoData.Company=node.InnerText;
							break;
						case XTS.cmpaddr:
							companyInfoData.Address=node.InnerText;
							break;
						case XTS.cmpph:
							companyInfoData.Phone=node.InnerText;
							break;
						case XTS.cmpfax:
							companyInfoData.Fax=node.InnerText;
							break;						
						case XTS.cmpemail:
							companyInfoData.Email=node.InnerText;
							break;
						case XTS.cmpperson:
							companyInfoData.ContactPerson=node.InnerText;
							break;
						case XTS.cmplogo:
							// The logo is held in the document as Base64 text and is turned into
							// an image only here.
							companyInfoData.Label=ImageConverter.Base64ToImage(node.InnerText);
							break;
					}
				}
			}
			return companyInfoData;
		}

		/// <summary>
		/// data must not be null, because its properties are read without a check, unlike the
		/// coordinate setters below.
		/// </summary>
		public void SetCompanyInfoData(CompanyInfoData data)
		{
			XmlNode companyNode=this.SelectOrCreateSingleNode(XTS.cmpinfo);			

			// If the section can be neither found nor created, an error is logged and nothing is
			// written.
			if(companyNode==null)
			{
				Logger.Error(XTS.nfcomp);
				return;
			}
				
			this.UpdateOptionalNode(companyNode,XTS.cmporg,data.Company);
			this.UpdateOptionalNode(companyNode,XTS.cmpaddr,data.Address);
			this.UpdateOptionalNode(companyNode,XTS.cmpph,data.Phone);
			this.UpdateOptionalNode(companyNode,XTS.cmpfax,data.Fax);
			this.UpdateOptionalNode(companyNode,XTS.cmpemail,data.Email);

			this.UpdateOptionalNode(companyNode,XTS.cmpperson,data.ContactPerson);
						
			//company logo
			if(data.Label!=null)
			{
				// A null Label removes the logo element instead of leaving an old image in the
				// document.
				this.SelectOrCreateSingleNode(companyNode,XTS.cmplogo).InnerText=ImageConverter.ImageToBase64(data.Label);
			}
			else
			{
				this.RemoveNode(companyNode,XTS.cmplogo);
			}
			//Encryption attribute
			this.SetEncryptionAttribute(companyNode,data.EncryptionNeeded);			
		}
		#endregion

		#region HorizontalCoordinateSystem

		/// <summary>
		/// Returns null when the geographic section is absent, which tells
		/// GetHorizontalCoordinateSystemData that this kind is not present.
		/// </summary>
		private GeographicHorizontalCSDefData GetGeographicHorizontalCSDefData()
		{
			XmlNode node=this.SelectSingleNode(XTS.geograph);
			if(node==null)return null;
			GeographicHorizontalCSDefData result=new GeographicHorizontalCSDefData();
			result.EncryptionNeeded=this.DecryptNode(node);

			foreach(XmlNode child in node.ChildNodes)
			{
				switch(child.Name)
				{
					case XTS.latres:
						result.Latres=child.InnerText;
						break;
					case XTS.longres:
						result.Longres=child.InnerText;
						break;
					case XTS.geogunit:
						result.Geogunit=child.InnerText;
						break;					
				}
			}
			return result;
		}

		private void SetGeographicHorizontalCSDefData(GeographicHorizontalCSDefData data)
		{
			if(data==null)
			{
				// The coordinate setters throw on null data, while the company setter has no such
				// check.
				throw new ArgumentNullException(XTS.ncdarg);
			}
				
			XmlNode node=this.SelectOrCreateSingleNode(XTS.geograph);
			if(node==null)
			{
				Logger.Error(XTS.upnd);
				return;
			}

			// All three children are selected or created, so they exist after the call even when a
			// value is empty.
			this.SelectOrCreateSingleNode(node,XTS.latres).InnerText=data.Latres;
			this.SelectOrCreateSingleNode(node,XTS.longres).InnerText=data.Longres;
			this.SelectOrCreateSingleNode(node,XTS.geogunit).InnerText=data.Geogunit;
			this.SetEncryptionAttribute(node,data.EncryptionNeeded);
		}

		/// <summary>
		/// Follows the same pattern as the geographic reader and returns null when the local
		/// section is absent.
		/// </summary>
		private LocalHorizontalCSDefData GetLocalHorizontalCSDefData()
		{
			LocalHorizontalCSDefData data=null;
			XmlNode node=this.SelectSingleNode(XTS.local);
			if(node!=null)
			{
				data=new LocalHorizontalCSDefData();				
				data.EncryptionNeeded=DecryptNode(node);
				foreach(XmlNode child in node.ChildNodes)
				{
					switch(child.Name)
					{
						case XTS.localdes:
							data.Localdes=child.InnerText;
							break;
						case XTS.localgeo:
							data.Localgeo=child.InnerText;
							break;
					}
				}
				return data;
			}
			else
			{
				return null;
			}
		}

		private void SetLocalHorizontalCSDefData(LocalHorizontalCSDefData data)
		{
			if(data==null)
			{
				throw new ArgumentNullException(XTS.ncdarg);
			}
				
			XmlNode node=this.SelectOrCreateSingleNode(XTS.local);
			if(node==null)
			{
				Logger.Error(XTS.uplnd);
				return;
			}

			// Both children are always written, so a second call updates the existing elements
			// instead of adding new ones.
			this.SelectOrCreateSingleNode(node,XTS.localdes).InnerText=data.Localdes;
			this.SelectOrCreateSingleNode(node,XTS.localgeo).InnerText=data.Localgeo;
			this.SetEncryptionAttribute(node,data.EncryptionNeeded);
		}

		/// <summary>
		/// Reads the geographic, local and planar parts in that order, and each part that is
		/// present overwrites EncryptionNeeded. For example, a geographic section with true
		/// followed by a planar section with false gives false. An absent part is replaced by an
		/// empty object, so Geograph, Local and Planar are never null on the result.
		/// </summary>
		public HorizontalCoordinateSystemData GetHorizontalCoordinateSystemData()
		{
			HorizontalCoordinateSystemData horizontalCoordinateSystemData=new HorizontalCoordinateSystemData();
			GeographicHorizontalCSDefData geograph=this.GetGeographicHorizontalCSDefData();
			horizontalCoordinateSystemData.IsGeograph=(geograph!=null);
			horizontalCoordinateSystemData.Geograph=geograph??new GeographicHorizontalCSDefData();					
			if(horizontalCoordinateSystemData.IsGeograph)
			{
				horizontalCoordinateSystemData.EncryptionNeeded=horizontalCoordinateSystemData.Geograph.EncryptionNeeded;
			}

			LocalHorizontalCSDefData local=this.GetLocalHorizontalCSDefData();						
			horizontalCoordinateSystemData.IsLocal=(local!=null);
			horizontalCoordinateSystemData.Local=local??new LocalHorizontalCSDefData();			
			if(horizontalCoordinateSystemData.IsLocal)
			{
				horizontalCoordinateSystemData.EncryptionNeeded=horizontalCoordinateSystemData.Local.EncryptionNeeded;
			}

			PlanarData planar=this.ReadPlanarData();
			horizontalCoordinateSystemData.IsPlanar=(planar!=null);
			horizontalCoordinateSystemData.Planar=planar??new PlanarData();
			if(horizontalCoordinateSystemData.IsPlanar)
			{
				horizontalCoordinateSystemData.EncryptionNeeded=horizontalCoordinateSystemData.Planar.EncryptionNeeded;
			}
			
			// Returns null only when none of the three sections exists.
			return (horizontalCoordinateSystemData.IsGeograph || 
				horizontalCoordinateSystemData.IsLocal || 
				horizontalCoordinateSystemData.IsPlanar)?horizontalCoordinateSystemData:null;
		}
		#endregion
	}
}
