/*
 * A customizable tool keeps two settings, whether to apply a default map theme and which theme
 * file is the default, and reports changes to its customizer when one is registered. Execution is
 * handed to the base tool, and parameter validation returns the incoming result unchanged. The
 * default theme file falls back to the auto-rendered theme name when the named file is not in the
 * themes folder.
 */
using System;
using System.IO;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using SoldeVik.Common.Converters;
using SoldeVik.Utils.Configurator;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Validation;
using SoldeVik.IxdaVan.Tools.Customization;
using SoldeVik.IxdaVan.Tools.Properties;

namespace SoldeVik.IxdaVan.Tools
{
    [XtCustomizableTool(XtCustomizableToolAttribute.Group.Components)]
	internal class XtThematicMapperTool : XtBaseTool
	{
	    /// <summary>
	    /// Fallback theme name, stored whenever the requested file is missing; its own existence is
	    /// not checked.
	    /// </summary>
	    private const string AutoRenderedMapThemeFile = "Auto-rendered map.xml";

        private bool _applyDefaultTheme;
        private string _defaultThemeFile;

        public XtThematicMapperTool()
            : base("Thematic Mappers", Resources.LocalizedText253)
        {
        }

        public override IXtParameters ConstructParameters()
        {
            return new XtParameters();
        }

        public override void Execute(IXtParameters parameters, TrackCancelHelper tracker = null, XtGpEnvManager gpEnvManager = null,
            IGPMessages gpMessages = null)
        {
            base.Execute(parameters, tracker, gpEnvManager, gpMessages);
        }

        protected override IXtValidationResult ValidateParameterInternal(IXtValidationResult result, IXtParameter param,
            IXtParameters parameters, XtGpEnvManager gpEnvManager = null, bool invokedFromGpTool = false)
        {
            return result;
        }

        public bool ApplyDefaultTheme
	    {
	        get { return _applyDefaultTheme; }
	        set
	        {
	            // Only a real change reaches the customizer, so assigning the current value causes
	            // no update.
	            if (_applyDefaultTheme != value)
	            {
	                _applyDefaultTheme = value;
                    var customizer = XtToolCustomizer.Get(this);
                    // Without a customizer the new value lives only in this instance.
                    if (customizer != null)
	                    customizer.UpdatePropertyValue(
	                        ReflectionUtils.GetPropertyName(() => ApplyDefaultTheme),
	                        _applyDefaultTheme);
	            }
	        }
	    }
        /// <summary>
        /// Exposed to customization but hidden from display.
        /// </summary>
        [XtCustomizableProperty("", IsHidden = true)]
        public string DefaultThemeFile
        {
            get { return _defaultThemeFile; }
            set
            {
                // This check is case-sensitive, unlike the comparison in SaveDefaultThemeFile.
                if (_defaultThemeFile == value)
                    return;

                string file = Path.Combine(global::IxdaVan.MapThemeStorage.GetThemesFolder(), value);
                // For example, "Roads.xml" absent from the themes folder is stored as
                // "Auto-rendered map.xml".
                _defaultThemeFile = File.Exists(file) ? value : AutoRenderedMapThemeFile;
            }
	    }

        /// <summary>
        /// Convenient method to serialize the DefaultThemeFile property
        /// </summary>
        /// <param name="defaultThemeFile"></param>
	    public void SaveDefaultThemeFile(string defaultThemeFile)
        {
            // Comparison ignores case, so "roads.XML" against a stored "Roads.xml" changes
            // nothing.
            if (!string.Equals(DefaultThemeFile, defaultThemeFile, StringComparison.OrdinalIgnoreCase))
            {
                DefaultThemeFile = defaultThemeFile;
                var customizer = XtToolCustomizer.Get(this);
                if (customizer != null)
                    customizer.UpdatePropertyValue(
                        ReflectionUtils.GetPropertyName(() => DefaultThemeFile),
                        defaultThemeFile);
            }
        }

        /// <summary>
        /// Convenient method to reset the DefaultThemeFile property.
        /// </summary>
        public void ResetDefaultThemeFile()
        {
            // Resetting goes through the save path so the customizer is notified as well.
            SaveDefaultThemeFile(AutoRenderedMapThemeFile);
        }
    }
}
