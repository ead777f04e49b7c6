/*
 * Describes one XML group: the name is written as a Name attribute and the panels as a Panels
 * element holding Panel items.
 */
using System;
using System.Xml.Serialization;

namespace MetadataEditor.Common {
	[Serializable()]
	public class GroupPanelSettings {
		private string _groupName;
		/// <summary>
		/// Starts null until assigned or filled by deserialization.
		/// </summary>
		private PanelSettings[] _settings;


		public GroupPanelSettings() {
		}


		[XmlAttribute(AttributeName = "Name")]
		public string GroupName {
			get {
				return _groupName;
			}
			set {
				_groupName = value;
			}
		}

		[XmlArray(ElementName = "Panels")]
		[XmlArrayItem(ElementName = "Panel")]
		public PanelSettings[] Settings {
			get {
				return _settings;
			}
			set {
				_settings = value;
			}
		}
	}
}
