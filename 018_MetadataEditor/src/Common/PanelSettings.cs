/*
 * One panel entry: the full type name to resolve in the plugin assembly, the name used as panel
 * text, and optional Base64 default data. All three start null, and XmlSerializer writes them as
 * child elements named after the properties.
 */
using System;

namespace MetadataEditor.Common {
	[Serializable()]
	public class PanelSettings {
		private string _panelType;
		private string _panelName;
		private string _defaultValue;


		public PanelSettings() {

		}


		public string Type {
			get {
				return _panelType;
			}
			set {
				_panelType = value;
			}
		}

		public string Name {
			get {
				return _panelName;
			}
			set {
				_panelName = value;
			}
		}

		public string DefaultValue {
			get {
				return _defaultValue;
			}
			set {
				_defaultValue = value;
			}
		}
	}
}
