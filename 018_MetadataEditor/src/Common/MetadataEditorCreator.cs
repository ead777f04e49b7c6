/*
 * Builds an editor's panels from settings. It reads a user template file when one exists for the
 * active standard and template, otherwise the default-settings resource of the matching plugin,
 * otherwise that of the first plugin, otherwise empty settings. InitializeSettings loads the
 * assembly named in the settings from the add-in folder and creates each listed panel through its
 * parameterless constructor. Each panel gets its text, help provider and optional default data
 * before it is added to the editor under its group. LoadSettings and SaveSettings use
 * XmlSerializer on the same type, so saved templates load back unchanged.
 */
using System;
using System.Reflection;
using System.Xml.Serialization;
using System.IO;
using MetadataEditor.Common.AL;
using MetadataEditor.Common.Configurator;
using MetadataEditor.Common.UI;
using SoldeVik.Utils.Configurator.Configs;
using System.Globalization;
using SoldeVik.IxdaVan.Logging;

namespace MetadataEditor.Common {
	public static class MetadataEditorCreator {

		static MetadataEditorCreator() {
			DataSerializer.InitializeAssemblyResolver();
		}


		public static void InitializeSettings(IMetadataEditor editor) {
			if (editor == null)
				throw new ArgumentNullException("editor");

			// Both names are empty strings when the configuration still holds its default values.
			MetadataEditorInitSettings settings = LoadSettings(GetActiveStandardName(), GetActiveTemplateName());
			InitializeSettings(editor, settings);
		}

		public static void InitializeSettings(IMetadataEditor editor, MetadataEditorInitSettings settings) {
			if (editor == null)
				throw new ArgumentNullException("editor");
			if (settings == null)
				throw new ArgumentNullException("settings");

			// LoadFile throws when the file is missing, so a bad AssemblyFile fails the whole call
			// rather than a single panel.
			Assembly assembly = Assembly.LoadFile(
				Path.Combine(AddInManager.AddInsDirectory, settings.AssemblyFile));

			if (assembly == null)
				throw new InvalidAssemblyException(settings.AssemblyFile);

			// Each group takes the next id, whether or not any of its panels is added; for
			// example, the third group gets "2", and that id is shared by all of its panels.
			int itemsIdx = 0;
			for (int i = 0; i < settings.Groups.Length; i++) {
				GroupPanelSettings groupPanelSettings = settings.Groups[i];
				string itemId = (itemsIdx++).ToString(CultureInfo.InvariantCulture);
				for (int j = 0; j < groupPanelSettings.Settings.Length; j++) {
					PanelSettings panelSettings = groupPanelSettings.Settings[j];
					try {
						// An unknown type name gives null, and the entry is skipped without
						// logging.
						Type panelType = assembly.GetType(panelSettings.Type);
						if (panelType == null)
							continue;
						// Without a public parameterless constructor, GetConstructor returns null,
						// and the call throws; the catch below logs it and moves on.
						MetadataPanelBase panel = panelType.GetConstructor(Type.EmptyTypes).Invoke(new object[] { })
							as MetadataPanelBase;
						if (panel != null) {
							panel.Text = panelSettings.Name;
							panel.InitHelpProvider(editor.Helper);
							// DefaultValue holds Base64 text of serialized data; a decode or
							// deserialization failure is logged and the panel is still added,
							// without defaults.
							if (!string.IsNullOrEmpty(panelSettings.DefaultValue)) {
								try {
									panel.DefaultData = DataSerializer.Deserialize(Convert.FromBase64String(panelSettings.DefaultValue));
								} catch (Exception ex) {
									Logger.Error(ex, "Cannot deserialize a default value for the panel \"{0}\".", panelSettings.Name);
								}
							}

							// Added only after its text, help and defaults are set.
							editor.AddPanel(itemId, groupPanelSettings.GroupName, panel);

						} else {
							Logger.Error("Type \"{0}\" cannot be initialized as subclass of MetadataPanelBase.", panelSettings.Type);
						}
					} catch (Exception ex) {
						// Any failure for one panel is logged, and the loop continues with the
						// next.
						Logger.Error(ex);
					}
				}
			}
		}


		public static MetadataEditorInitSettings LoadDefaultSettings(string standardName) {
			// With a wildcard like *.dll, standard Std becomes Std.dll; an empty name becomes just
			// .dll and usually matches nothing, so the first plugin found is used.
			standardName += MetadataEditorConfig.AddInsPluginWildcard.Substring(1);
			// Names are compared case-insensitively; each call rescans the folder and loads the
			// plugin files again.
			foreach (MetadataAssembly assembly in AddInManager.GetMetadataPluginsAssemblies()) {
				if (string.Equals(assembly.AssemblyName, standardName, StringComparison.InvariantCultureIgnoreCase))
					return LoadDefaultSettings(assembly);
			}
			// Fallback: the first plugin returned is used, whatever its name; with no plugins,
			// empty settings are returned.
			foreach (MetadataAssembly assembly in AddInManager.GetMetadataPluginsAssemblies()) {
				return LoadDefaultSettings(assembly);
			}
			return new MetadataEditorInitSettings();
		}

		/// <summary>
		/// Loads the default settings.
		/// </summary>
		public static MetadataEditorInitSettings LoadDefaultSettings(MetadataAssembly assembly) {
			if (assembly != null) {
				// A missing resource gives a null stream, so new empty settings are returned; the
				// stream is disposed after deserialization.
				using (System.IO.Stream stream = assembly.Assembly.GetManifestResourceStream(assembly.Description.DefaultSettingsResource)) {
					if (stream != null) {
						return LoadSettings(stream);
					}
				}
			}
			return new MetadataEditorInitSettings();
		}

		public static MetadataEditorInitSettings LoadSettings(Stream stream) {
			if (stream == null)
				throw new ArgumentNullException("stream");

			XmlSerializer serializer = new XmlSerializer(typeof(MetadataEditorInitSettings));
			// Malformed XML throws here and is not caught; only the template-file overload below
			// catches it.
			return (MetadataEditorInitSettings)serializer.Deserialize(stream);
		}

		public static MetadataEditorInitSettings LoadSettings(string standardName, string templateName) {
			string templateFile = TemplatesStorage.CreateTemplatePath(standardName, templateName);
			// A missing template file, or one that fails to load (which is logged), falls back to
			// the plugin defaults.
			if (File.Exists(templateFile)) {
				try {
					using (Stream stream = File.Open(templateFile, FileMode.Open, FileAccess.Read)) {
						return LoadSettings(stream);
					}
				} catch (Exception ex) {
					Logger.Error(ex, "Cannot load user template.");
				}
			}
			return LoadDefaultSettings(standardName);
		}


		/// <summary>
		/// The stream stays open; the caller owns it and must close it.
		/// </summary>
		public static void SaveSettings(Stream stream, MetadataEditorInitSettings settings) {
			if (stream == null)
				throw new ArgumentNullException("stream");
			if (settings == null)
				throw new ArgumentNullException("settings");

			XmlSerializer serializer = new XmlSerializer(typeof(MetadataEditorInitSettings));
			serializer.Serialize(stream, settings);
		}

		public static string GetActiveTemplateName() {
			// The configured default value maps to an empty string, which callers treat as no
			// template selected.
			if (string.Equals(Configs.Instance.MetadataEditor.MetadataEditorTemplate, MetadataEditorConfig.MetadataEditorTemplateDefaultValue))
				return string.Empty;
			return Configs.Instance.MetadataEditor.MetadataEditorTemplate;
		}

		public static string GetActiveStandardName() {
			if (string.Equals(Configs.Instance.MetadataEditor.MetadataStandard, MetadataEditorConfig.MetadataStandardDefaultValue))
				return string.Empty;
			return Configs.Instance.MetadataEditor.MetadataStandard;
		}
	}
}
