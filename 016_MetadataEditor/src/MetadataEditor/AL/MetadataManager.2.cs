using System;
using System.Xml;
using System.Collections.Generic;
using MetadataEditor.Common;
using MetadataEditor.AL.Data;
using MetadataEditor.Common.AL;

using SoldeVik.IxdaVan.Logging;
using IxdaVan;

namespace MetadataEditor.AL
{
  public partial class MetadataManager : MetadataManagerBase
  {
    #region Time period data

    /// <summary>
		/// Stores the specified time period data into the metadata document.
		/// </summary>
		/// <param name="data">The time period data to store into the metadata document.</param>
		public void SetTimePeriodData(TimePeriodData data)
		{
			if(data == null)
				throw new ArgumentNullException("data");

			// Select the /metadata/timeperd/timeinfo node (or create if not found)
			XmlNode node = base.SelectOrCreateSingleNode("metadata/timeperd/timeinfo");

			// Encryption
			base.SetEncryptionAttribute(node, data.EncryptionNeeded);
			
			// Do the main work thanks to an overloaded method
			this.WriteTimePeriod(node, data, "current");
		}

		/// <summary>
		/// Retrieves a time period data from the specified xml node.
		/// </summary>
		/// <param name="node">The node to retrieve the time period data from.</param>
		/// <param name="nodeName">Name of the node holding the current value.</param>
		/// <returns>Time period data corresponding to the data contained in node.</returns>
		private static TimePeriodData ParseTimePeriod(XmlNode node, string nodeName)
		{
			string date, time;
			TimePeriodData data = new TimePeriodData();
			
			// Push node data into our working classes
			if(node != null)
			{
				foreach(XmlNode n in node.ChildNodes)
				{
					if(n.Name == nodeName)
					{
						data.Current = n.InnerText;
					}
					else if(n.Name == "sngdate")
					{
						XmlNode nDate = n.SelectSingleNode("caldate");
						if(nDate != null)
						{
							date = time = String.Empty;
							foreach(XmlNode n2 in nDate.ChildNodes)
							{
								if(n2.Name == "enddate")
									date = n2.InnerText;
								else if(n2.Name == "begdate")
									time = n2.InnerText;
							}
							DateTime d;
							if(DateTime.TryParse(date + " " + time, out d))
								data.Sngdate = d;
						}
						else
						{
							XmlNode nRange = n.SelectSingleNode("rngdates");
							if(nRange != null)
							{
								string begDate, begTime, endDate, endTime;
								begDate = begTime = endDate = endTime = String.Empty;
								foreach(XmlNode n2 in nRange.ChildNodes)
								{
									switch(n2.Name)
									{
										case "begdate": begDate = n2.InnerText; break;
										case "begtime": begTime = n2.InnerText; break;
										case "enddate": endDate = n2.InnerText; break;
										case "endtime": endTime = n2.InnerText; break;
									}
								}
								DateTime d1, d2;
								if(DateTime.TryParse(begDate + " " + begTime, out d1))
									data.Rngdates_begdate = d1;
								if(DateTime.TryParse(endDate + " " + endTime, out d2))
									data.Rngdates_enddate = d2;
							}
							else
							{
								XmlNodeList nodes = n.SelectNodes("sngdate/caldate");
								if(nodes != null)
								{
									data.Mdattim = new List<DateTime>();
									foreach(XmlNode nn in nodes)
									{
										date = time = String.Empty;
										foreach(XmlNode nn2 in nn.ChildNodes)
										{
											if(nn2.Name == "enddate")
												date = nn2.InnerText;
											else if(nn2.Name == "begdate")
												time = nn2.InnerText;
										}
										DateTime d;
										if(DateTime.TryParse(date + " " + time, out d))
											data.Mdattim.Add(d);
									}
								}
							}
						}
					}
				}
			}
			return data;
		}

		/// <summary>
		/// Writes a time period data into a xml node.
		/// </summary>
		/// <param name="node">The node to write the time period data into.</param>
		/// <param name="data">The time period data to write into the xml node.</param>
		/// <param name="nodeName">Name of the node receiving the current value.</param>
		private void WriteTimePeriod(XmlNode node, TimePeriodData data, string nodeName)
		{
			if(data == null)
				throw new ArgumentNullException("data");

			if(node == null)
			{
				Logger.Error("METADATAMGR : SetTimePeriodData (XmlNode node, TimePeriodData data, string nodeName) : node is null");
				return;
			}

			this.SelectOrCreateSingleNode(node, nodeName).InnerText = data.Current;

			// All dates are stored below the single date node
			node = this.SelectOrCreateSingleNode(node, "sngdate");

			DateTime? dt = data.Sngdate;
			if(dt.HasValue)
			{
				XmlNode nodeCalDate = this.SelectOrCreateSingleNode(node, "caldate");
				this.SelectOrCreateSingleNode(nodeCalDate, "enddate").InnerText = DateFormatter.FormatInvariantDateTime(data.Sngdate.Value);
				this.SelectOrCreateSingleNode(nodeCalDate, "begdate").InnerText = DateFormatter.FormatInvariantDate(data.Sngdate.Value);
			}
			else
			{
				base.RemoveNode(node, "caldate");
			}

			dt = data.Rngdates_begdate;
			if(dt.HasValue)
			{
				XmlNode nodeRange = this.SelectOrCreateSingleNode(node, "rngdates");
				this.SelectOrCreateSingleNode(nodeRange, "begdate").InnerText = DateFormatter.FormatInvariantDateTime(data.Rngdates_begdate.Value);
				this.SelectOrCreateSingleNode(nodeRange, "begtime").InnerText = DateFormatter.FormatInvariantDate(data.Rngdates_begdate.Value);
			}

			dt = data.Rngdates_enddate;
			if(dt.HasValue)
			{
				XmlNode nodeRange = this.SelectOrCreateSingleNode(node, "rngdates");
				this.SelectOrCreateSingleNode(nodeRange, "enddate").InnerText = DateFormatter.FormatInvariantDateTime(data.Rngdates_enddate.Value);
				this.SelectOrCreateSingleNode(nodeRange, "endtime").InnerText = DateFormatter.FormatInvariantDate(data.Rngdates_enddate.Value);
			}

			// Remove rngdates node if it exists but has nothing to store
			if(data.Rngdates_begdate == null && data.Rngdates_enddate == null)
				base.RemoveNode(node, "rngdates");

			// Handle Mdattim
            if (data.Mdattim != null)
            {
                this.RemoveAllNode(node, "mdattim");
                
                XmlNode nodeMdattim = this.SelectOrCreateSingleNode(node, "mdattim");
				foreach(DateTime k in data.Mdattim)
				{
					XmlNode nodeMdatDate = base.CreateNode(nodeMdattim, "caldate");
					this.SelectOrCreateSingleNode(nodeMdatDate, "enddate").InnerText = DateFormatter.FormatInvariantDateTime(k);
					this.SelectOrCreateSingleNode(nodeMdatDate, "begdate").InnerText = DateFormatter.FormatInvariantDate(k);
				}
			}
            else
            {
                base.RemoveNode(node, "mdattim");
            }
		}

		#endregion

		#region Status data
		
		/// <summary>
		/// Extracts data by parsing the metadata document.
		/// </summary>
		/// <returns>Status Data or null</returns>
    public StatusData GetStatusData()
		{
			XmlNode root = base.SelectSingleNode("metadata/idinfo/status");
			if(root == null)
				return null;

			StatusData data = new StatusData();

			data.EncryptionNeeded = base.DecryptNode(root);

			foreach(XmlNode node in root.ChildNodes)
			{
				switch(node.Name)
				{
					case "progress":
						data.Progress = node.InnerText; break;
					case "update":
						data.Update = node.InnerText; break;
				}
			}
			return data;
		}

		/// <summary>
		/// Stores the specified progression status data into the metadata document.
		/// </summary>
		/// <param name="data">The status data to store into the metadata document.</param>
		public void SetStatusData(StatusData data)
		{
			if(data == null)
				throw new ArgumentNullException("data");

			// Select the /metadata/idinfo/status node (or create it if not found)
			XmlNode node = base.SelectOrCreateSingleNode("metadata/idinfo/status");

			if(node == null)
			{
				Logger.Error("METADATAMGR : SetStatusData : node is null");
				return;
			}

			// Create node for encyption status
			this.SetEncryptionAttribute(node, data.EncryptionNeeded);

			// Store all data...
			this.SelectOrCreateSingleNode(node, "progress").InnerText = data.Progress;
			this.SelectOrCreateSingleNode(node, "update").InnerText = data.Update;
		}
		#endregion
	}
}
