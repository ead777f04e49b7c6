/*
 * Holds the settings for the Show Nodes component: one simple and one special node marker, each
 * with a style, a size and a colour. The top-level TopConfig sits in the Components group and
 * returns fixed Resource strings for its name, message and tooltip, plus a constant help id. It
 * exposes the two markers as nested InnerConfig objects, which its constructor creates. Attributes
 * on each property carry the value name, the declared default and the Resource keys for category,
 * display name and description, while the properties themselves only store values.
 */
using System.ComponentModel;
using System.Drawing;
using ESRI.ArcGIS.Display;
using SoldeVik.Utils.Configurator.Attributes;
using SoldeVik.Utils.Configurator.Configs.Base;
using SoldeVik.Utils.Configurator.ConfigManager;

namespace SoldeVik.Utils.Configurator.Configs
{
    [ConfigKeyName("Show Nodes")]
    public sealed class ShowNodesConfig : TopConfig
    {
        /// <summary>
        /// Same string as the Resource member that Name reads and as the category key used in the
        /// attributes below; the class attribute uses its own literal key instead.
        /// </summary>
        private const string ConfigKeyName = "ShowNodesConfig_Name";
        private SimpleMarkerSymbolConfig _simpleMarkerSymbol;
        private SpecialMarkerSymbolConfig _specialMarkerSymbol;

        /// <summary>
        /// Internal, so only this assembly can create the config. Both nested symbol configs are
        /// built here, so the two properties are non-null right after construction, although their
        /// setters still accept null.
        /// </summary>
        internal ShowNodesConfig(IConfigManager cfgManager) : base(cfgManager)
        {
            SimpleMarkerSymbol = new SimpleMarkerSymbolConfig();
            SpecialMarkerSymbol = new SpecialMarkerSymbolConfig();
        }

        public override ConfigGroup Group
        {
            get { return ConfigGroup.Components; }
        }

        public override string Name
        {
            get { return Resource.ShowNodesConfig_Name; }
        }

        public override string Message
        {
            get { return Resource.ShowNodesConfig_Message; }
        }

        public override string ToolTip
        {
            get { return Resource.ShowNodesConfig_ToolTip; }
        }

        /// <summary>
        /// Fixed help topic number for this component; the nullable return type lets a config
        /// return no id, which this one never does.
        /// </summary>
        public override int? GetHelpId()
        {
            return 10011;
        }

        /// <summary>
        /// The category key equals the Resource member read by Name. Attribute strings are not
        /// checked by the compiler, so renaming that resource means updating this string by hand.
        /// </summary>
        [CategoryLocalizable(typeof (Resource), "ShowNodesConfig_Name")]
        [DisplayNameLocalizable(typeof (Resource), "ShowNodesConfig_SimpleMarkerSymbol_DisplayName")]
        [DescriptionLocalizable(typeof (Resource), "ShowNodesConfig_SimpleMarkerSymbol_Description")]
        public SimpleMarkerSymbolConfig SimpleMarkerSymbol
        {
            get { return _simpleMarkerSymbol; }
            set { _simpleMarkerSymbol = value; }
        }

        [CategoryLocalizable(typeof (Resource), "ShowNodesConfig_Name")]
        [DisplayNameLocalizable(typeof (Resource), "ShowNodesConfig_SpecialMarkerSymbol_DisplayName")]
        [DescriptionLocalizable(typeof (Resource), "ShowNodesConfig_SpecialMarkerSymbol_Description")]
        public SpecialMarkerSymbolConfig SpecialMarkerSymbol
        {
            get { return _specialMarkerSymbol; }
            set { _specialMarkerSymbol = value; }
        }

        /// <summary>
        /// Settings for the simple node marker. It has the same three properties as
        /// SpecialMarkerSymbolConfig and shares their display-name keys, but its value names start
        /// with "simple" and its description keys and defaults differ.
        /// </summary>
        public sealed class SimpleMarkerSymbolConfig : InnerConfig
        {
            private esriSimpleMarkerStyle _style;
            private double _size;
            private Color _color;

            /// <summary>
            /// DefaultValue only declares the default and does not assign _style, which starts at
            /// the enum's zero value until something sets it.
            /// </summary>
            [ConfigValueName("simpleSymbolStyle")]
            [CategoryLocalizable(typeof (Resource), "ShowNodesConfig_Name")]
            [DisplayNameLocalizable(typeof (Resource), "ShowNodesConfig_MarkerSymbolConfig_Style_DisplayName")]
            [DefaultValue(esriSimpleMarkerStyle.esriSMSCircle)]
            [DescriptionLocalizable(typeof (Resource), "ShowNodesConfig_SimpleMarkerSymbolConfig_Style_Description")]
            public esriSimpleMarkerStyle Style
            {
                get { return _style; }
                set { _style = value; }
            }

            /// <summary>
            /// The d suffix makes 4 a double, so the double overload of DefaultValueAttribute is
            /// chosen. A plain 4 would be stored as a boxed Int32, which never equals this double
            /// property's value.
            /// </summary>
            [CategoryLocalizable(typeof (Resource), "ShowNodesConfig_Name")]
            [DisplayNameLocalizable(typeof (Resource), "ShowNodesConfig_MarkerSymbolConfig_Size_DisplayName")]
            [DescriptionLocalizable(typeof (Resource), "ShowNodesConfig_SimpleMarkerSymbolConfig_Size_Description")]
            [DefaultValue(4d)]
            [ConfigValueName("simpleSymbolSize")]
            public double Size
            {
                get { return _size; }
                set { _size = value; }
            }

            /// <summary>
            /// A Color can't be an attribute argument, so the default is given as a type plus a
            /// string for Color's type converter to turn into a value when the default is read.
            /// </summary>
            [ConfigValueName("simpleSymbolColor")]
            [DefaultValue(typeof (Color), "0x009696")]
            [CategoryLocalizable(typeof (Resource), "ShowNodesConfig_Name")]
            [DisplayNameLocalizable(typeof (Resource), "ShowNodesConfig_MarkerSymbolConfig_Color_DisplayName")]
            [DescriptionLocalizable(typeof (Resource), "ShowNodesConfig_SimpleMarkerSymbolConfig_Color_Description")]
            public Color Color
            {
                get { return _color; }
                set { _color = value; }
            }
        }

        /// <summary>
        /// Settings for the special node marker, kept apart from the simple one by the "special"
        /// prefix on every value name. Its defaults are a larger size, 5 against 4, a different
        /// colour and the same circle style.
        /// </summary>
        public sealed class SpecialMarkerSymbolConfig : InnerConfig
        {
            private esriSimpleMarkerStyle _style;
            private double _size;
            private Color _color;

            /// <summary>
            /// Shares the display-name key with the simple style but has its own description key;
            /// _style starts at the enum's zero value whatever the declared default is.
            /// </summary>
            [DisplayNameLocalizable(typeof (Resource), "ShowNodesConfig_MarkerSymbolConfig_Style_DisplayName")]
            [DescriptionLocalizable(typeof (Resource), "ShowNodesConfig_SpecialMarkerSymbolConfig_Style_Description")]
            [CategoryLocalizable(typeof (Resource), "ShowNodesConfig_Name")]
            [DefaultValue(esriSimpleMarkerStyle.esriSMSCircle)]
            [ConfigValueName("specialSymbolStyle")]
            public esriSimpleMarkerStyle Style
            {
                get { return _style; }
                set { _style = value; }
            }

            /// <summary>
            /// Same double-literal rule as the simple size: 5d, not 5, so the declared default
            /// compares equal to a double value.
            /// </summary>
            [DisplayNameLocalizable(typeof (Resource), "ShowNodesConfig_MarkerSymbolConfig_Size_DisplayName")]
            [DescriptionLocalizable(typeof (Resource), "ShowNodesConfig_SpecialMarkerSymbolConfig_Size_Description")]
            [CategoryLocalizable(typeof (Resource), "ShowNodesConfig_Name")]
            [DefaultValue(5d)]
            [ConfigValueName("specialSymbolSize")]
            public double Size
            {
                get { return _size; }
                set { _size = value; }
            }

            /// <summary>
            /// The colour default is again a string read through Color's type converter, as with
            /// the simple symbol.
            /// </summary>
            [CategoryLocalizable(typeof (Resource), "ShowNodesConfig_Name")]
            [DisplayNameLocalizable(typeof (Resource), "ShowNodesConfig_MarkerSymbolConfig_Color_DisplayName")]
            [DescriptionLocalizable(typeof (Resource), "ShowNodesConfig_SpecialMarkerSymbolConfig_Color_Description")]
            [ConfigValueName("specialSymbolColor")]
            [DefaultValue(typeof (Color), "0xc80000")]
            public Color Color
            {
                get { return _color; }
                set { _color = value; }
            }
        }
    }
}
