/*
 * Exposes the metadata editor's settings as customizable tool properties. Every property reads and
 * writes straight through Configs.Instance.MetadataEditor, so the tool itself stores no setting
 * values. The standard choices are the file names of the metadata plugin assemblies. The template
 * choices are a fixed leading entry followed by the template names stored for the current
 * standard. As an IApplyTransaction, the tool does nothing in BeginApply; in EndApply it derives
 * EnableHistory from the four history flags and pushes that value to the tool's customizer.
 */
using MetadataEditor;
using MetadataEditor.Common;
using MetadataEditor.Toolbar.Extensions;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SoldeVik.Utils.AL;
using SoldeVik.Utils.Configurator;
using SoldeVik.Utils.Configurator.Configs;
using SoldeVik.Utils.Configurator.Configs.Interfaces;
using SoldeVik.IxdaVan.Tools.Customization;
using IxdaVan;
using static IxdaVan.StringLookup;

namespace SoldeVik.IxdaVan.Tools
{
	[XtCustomizableTool(XtCustomizableToolAttribute.Group.Components, RegistryKey = "Metadata Editor")]
    sealed class XtMetadataEditorTool : XtBaseSimpleTool, IApplyTransaction
    {
		public XtMetadataEditorTool()
			: base(Decrypt("", 59798))
		{
		}

		/// <summary>
		/// Shared by all instances and filled on the first call to GetDataHistoryEditor.
		/// </summary>
		private static IDataHistory _dataHistory;

		public static IDataHistory GetDataHistoryEditor()
		{
			// The lookup runs only while the cache is null, so a null result is looked up again on
			// the next call.
			return _dataHistory ?? (_dataHistory = (IDataHistory) ArcGisUtils.FindExtensionById(Decrypt("", 59988), null));
		}

		/// <summary>
		/// ValuesGetterName and DefaultValueGetterName refer by string to GetStandards and
		/// GetDefaultStandard below.
		/// </summary>
		[XtCustomizableProperty(RegistryKey = "MetadataEditorStandard", ValuesGetterName = "GetStandards", DefaultValueGetterName = "GetDefaultStandard")]
		public string MetadataStandard
		{
			get { return Configs.Instance.MetadataEditor.MetadataStandard; }
			set { Configs.Instance.MetadataEditor.MetadataStandard = value; }
		}

		private static object[] GetStandards()
		{
			var assemblies = AddInManager.GetMetadataPluginsAssemblies();

			// Each plugin assembly name is reduced to its file name without extension, so
			// "Foo.dll" becomes "Foo"; with no plugins, the array holds the single fallback entry
			// instead of being empty.
			return assemblies.Select(assembly => Path.GetFileNameWithoutExtension(assembly.AssemblyName)).DefaultIfEmpty(Decrypt("", 60463)).Cast<object>().ToArray();
		}

		private static object GetDefaultStandard()
		{
			var assemblies = AddInManager.GetMetadataPluginsAssemblies();

			// This builds the same sequence as GetStandards, so the default is the first plugin's
			// name or the fallback; DefaultIfEmpty keeps First from throwing on an empty sequence.
			return assemblies.Select(assembly => Path.GetFileNameWithoutExtension(assembly.AssemblyName)).DefaultIfEmpty(Decrypt("", 60463)).First();
		}

		[XtCustomizableProperty(RegistryKey = "MetadataEditorTemplate", ValuesGetterName = "GetTemplates", DefaultValueGetterName = "GetDefaultTemplate")]
		public string MetadataEditorTemplate
		{
			get { return Configs.Instance.MetadataEditor.MetadataEditorTemplate; }
			set { Configs.Instance.MetadataEditor.MetadataEditorTemplate = value; }
		}

		private static object[] GetTemplates()
		{
			var metadataEditorConfig = Configs.Instance.MetadataEditor;

			// A missing MetadataEditor config sends an empty standard to the template lookup.
			return GetTemplates(metadataEditorConfig != null ? metadataEditorConfig.MetadataStandard : string.Empty).Cast<object>().ToArray();
		}

		private static object GetDefaultTemplate()
		{
			// This is the same fixed entry that GetTemplates puts first, so the default is always
			// among the offered values.
			return Decrypt("", 60169);
		}

		public static IEnumerable<string> GetTemplates(string standard)
		{
			// The list always starts with the fixed entry, so it is never empty, even when the
			// storage has no templates.
			var result = new List<string>
			{
				Decrypt("", 60169)
			};
			// Despite the variable's name, it holds template names for the given standard.
			var standards = new TemplatesStorage(standard).GetTemplatesNames();
			if (standards.Count > 0)
			{
				var metadataEditorConfig = Configs.Instance.MetadataEditor;
				// Extensions are stripped before Distinct, so "a.xml" and "a.txt" collapse into
				// one "a"; Distinct covers only the storage names, not the leading entry.
				result.AddRange(standards.Select(Path.GetFileNameWithoutExtension).Distinct());
			}
			return result;
		}
		[XtCustomizableProperty(SpecialCustomizableProperty = XtSpecialCustomizablePropertyType.MetadataTemplateCustomizer)]
		public List<string> MetadataTemplateCustomizer
		{
			get { return Configs.Instance.MetadataEditor.MetadataTemplateCustomizer; }
			set { Configs.Instance.MetadataEditor.MetadataTemplateCustomizer = value; }
		}



        /// <summary>
        /// This class dedfines customization properties names.
        /// It should be used instead of text in expressions for property getters/setters
        /// </summary>
        public static class CustomizationPropertiesNames
        {
            /// <summary>
            /// Taking each name from a lambda keeps it in step if the property is renamed.
            /// </summary>
            public static readonly string MetadataStandardName = ReflectionUtils.GetPropertyName<XtMetadataEditorTool, string>(t => t.MetadataStandard);

            public static readonly string MetadataEditorTemplateName = ReflectionUtils.GetPropertyName<XtMetadataEditorTool, string>(t => t.MetadataEditorTemplate);
        }

		/// <summary>
		/// Nothing is prepared before an apply; all the work happens in EndApply.
		/// </summary>
		public void BeginApply()
		{

		}

		/// <summary>
		/// Every property forwards to Configs.Instance.MetadataEditor.TrackHistory, so instances
		/// hold no state and any instance sees the same values.
		/// </summary>
		public sealed class TrackHistoryConfig
		{
			/// <summary>
			/// Hidden because EndApply recomputes it from the other four flags.
			/// </summary>
			[XtCustomizableProperty(false, RegistryKey = "RequiredHistoryInfo", IsHidden = true)]
			public bool EnableHistory
			{
				get { return Configs.Instance.MetadataEditor.TrackHistory.EnableHistory; }
				set { Configs.Instance.MetadataEditor.TrackHistory.EnableHistory = value; }
			}


			[XtCustomizableProperty(false, RegistryKey = "SaveMXDRevisionHistory")]
			public bool ChangesInMXD
			{
				get { return Configs.Instance.MetadataEditor.TrackHistory.ChangesInMXD; }
				set { Configs.Instance.MetadataEditor.TrackHistory.ChangesInMXD = value; }
			}


			[XtCustomizableProperty(false, RegistryKey = "SaveEditsSessionRevisionHistory")]
			public bool EditSessions
			{
				get { return Configs.Instance.MetadataEditor.TrackHistory.EditSessions; }
				set { Configs.Instance.MetadataEditor.TrackHistory.EditSessions = value; }
			}


			[XtCustomizableProperty(false, RegistryKey = "SaveMetadataRevisionHistory")]
			public bool ChangesInMetadata
			{
				get { return Configs.Instance.MetadataEditor.TrackHistory.ChangesInMetadata; }
				set { Configs.Instance.MetadataEditor.TrackHistory.ChangesInMetadata = value; }
			}


			[XtCustomizableProperty(false, RegistryKey = "SaveInIdentifyProRevisionHistory")]
			public bool ChangesMadeWithIdentifyPro
			{
				get { return Configs.Instance.MetadataEditor.TrackHistory.ChangesMadeWithIdentifyPro; }
				set { Configs.Instance.MetadataEditor.TrackHistory.ChangesMadeWithIdentifyPro = value; }
			}
		}


		[XtCustomizableProperty]
		public TrackHistoryConfig TrackHistory { get; set; }


		public void EndApply()
		{
			var trackHistory = TrackHistory;
			if (trackHistory == null)
				return;

			var customizer = XtToolCustomizer.Get(this);
			if (customizer == null)
				return;

			// For example, with all four flags false, EnableHistory becomes false; if EditSessions
			// alone is true, it becomes true.
			trackHistory.EnableHistory = trackHistory.ChangesInMetadata || trackHistory.ChangesInMXD || trackHistory.ChangesMadeWithIdentifyPro || trackHistory.EditSessions;

			// The key is built from the outer property name and the nested property name, so the
			// customizer can update the derived EnableHistory value it holds.
			customizer.UpdatePropertyValue(string.Format(Decrypt("", 63423), ReflectionUtils.GetPropertyName<XtMetadataEditorTool, TrackHistoryConfig>(t => t.TrackHistory), ReflectionUtils.GetPropertyName<TrackHistoryConfig, bool>(t => t.EnableHistory)), trackHistory.EnableHistory);
		}
	}
}
