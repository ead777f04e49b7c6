/*
 * Serves as the XML root of an editor template, with a Groups array, a Version attribute and an
 * AssemblyFile element. A new instance has no groups, the configured template version and an empty
 * assembly file name.
 */
using System;
using System.Xml.Serialization;
using MetadataEditor.Common.Configurator;
using MetadataEditor.Common.UI;
using SoldeVik.Utils.Configurator.Configs;

namespace MetadataEditor.Common {
	[Serializable()]
	public class MetadataEditorInitSettings {
		/// <summary>
		/// Empty rather than null, so loops over Groups do nothing on a new instance.
		/// </summary>
		private GroupPanelSettings[] _groups = new GroupPanelSettings[0];
		/// <summary>
		/// Deserialization replaces this with the file's Version attribute when one is present.
		/// </summary>
		private string _version = MetadataEditorConfig.TemplateXMLVersion;
		private string _assemblyFile = string.Empty;


		public MetadataEditorInitSettings() {
		}


		[XmlArray(ElementName = "Groups")]
		[XmlArrayItem(ElementName = "Group")]
		public GroupPanelSettings[] Groups {
			get {
				return _groups;
			}
			set {
				_groups = value;
			}
		}

		[XmlAttribute]
		public string Version {
			get {
				return _version;
			}
			set {
				_version = value;
			}
		}

		[XmlElement]
		public string AssemblyFile {
			get {
				return _assemblyFile;
			}
			set {
				_assemblyFile = value;
			}
		}
	}
}
