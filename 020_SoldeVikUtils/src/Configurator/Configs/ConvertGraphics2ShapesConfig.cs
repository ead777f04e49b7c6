/*
 * Holds the settings for converting graphics into shapes as a TopConfig parameter set. The
 * settings cover whether the result goes into the current map, which GxTableType storage to write,
 * and two optional attribute fields, an ID field and a text field. Each of those two fields is
 * modelled by a nested InnerConfig with an on/off switch and a name. Every editable property
 * carries a key-name attribute, localizable display-name, description and category attributes, and
 * a System.ComponentModel DefaultValue. The descriptive members (group, name, tooltip, message,
 * help topic) are fixed, and the internal constructor hands the manager to the base and creates
 * both nested objects.
 */
using System.ComponentModel;

using SoldeVik.Utils.AL;
using SoldeVik.Utils.Configurator.ConfigManager;
using SoldeVik.Utils.Configurator.Configs.Base;
using SoldeVik.Utils.Configurator.Attributes;
using ESRI.ArcGIS.Display;

namespace SoldeVik.Utils.Configurator.Configs
{
    #region ConvertGraphics2ShapesConfig
    /// <summary>
    /// Configuration for ConvertGraphics2Shapes
    /// </summary>
    [ConfigKeyName("Convert Graphics to Shapes")]
    public sealed class ConvertGraphics2ShapesConfig : TopConfig
    {
        #region Nested Classes

        /// <summary>
        /// Configuration for the ID field
        /// </summary>
        public sealed class IdFieldConfig: InnerConfig
        {
            /// <summary>
            /// Specifies wether to add an ID field or not
            /// </summary>
            [ConfigValueName("appendIdField")]
            [DisplayNameLocalizable(typeof(Resource), "Configs_AddIdField_DisplayName")]
            [DescriptionLocalizable(typeof(Resource), "Configs_AddIdField_Description")]
            [CategoryLocalizable(typeof(Resource), CN)]
            [DefaultValue(true)]
            public bool AddField { get; set; }
            /// <summary>
            /// An ID (long) field name
            /// </summary>
            [ConfigValueName("idFieldName")]
            [DisplayNameLocalizable(typeof(Resource), "Configs_IdFieldName_DisplayName")]
            [DescriptionLocalizable(typeof(Resource), "Configs_IdFieldName_Description")]
            [CategoryLocalizable(typeof(Resource), CN)]
            [DefaultValue("ID")]
            public string FieldName { get; set; }
        }
        /// <summary>
        /// Configuration for the text field
        /// </summary>
        public sealed class TextFieldConfig: InnerConfig
        {
            /// <summary>
            /// Specifies wether to add a text field or not
            /// </summary>
            [ConfigValueName("appendTextField")]
            [DisplayNameLocalizable(typeof(Resource), "TextFieldConfig_AddField_DisplayName")]
            [DescriptionLocalizable(typeof(Resource), "TextFieldConfig_AddField_Description")]
            [CategoryLocalizable(typeof(Resource), CN)]
            [DefaultValue(true)]
            public bool AddField { get; set; }
            /// <summary>
            /// A text field name
            /// </summary>
            [ConfigValueName("textFieldName")]
            [DisplayNameLocalizable(typeof(Resource), "TextFieldConfig_FieldName_DisplayName")]
            [DescriptionLocalizable(typeof(Resource), "TextFieldConfig_FieldName_Description")]
            [CategoryLocalizable(typeof(Resource), CN)]
            [DefaultValue("ELEM_TEXT")]
            public string FieldName { get; set; }
        }

        #endregion // Nested Classes

        #region Constructor
        /// <summary>
        /// Internal, so only code in this assembly can create the config; the manager goes straight
        /// to TopConfig and is not stored by this class.
        /// </summary>
        internal ConvertGraphics2ShapesConfig(IConfigManager etConfigurationManager)
            : base(etConfigurationManager)
        {
            // Both nested objects are created here so IdField and TextField are non-null right
            // after construction. Their auto-properties are not filled from their DefaultValue
            // attributes, which only describe a default: a fresh IdFieldConfig has AddField false
            // and FieldName null, not true and "ID".
            IdField = new IdFieldConfig();
            // Same for the text field: AddField starts false and FieldName null, whereas the
            // attributes advertise true and "ELEM_TEXT".
            TextField = new TextFieldConfig();
        }
        #endregion // Constructor

        #region Private variables
        /// <summary>
        /// Resource key used by every CategoryLocalizable attribute in this class. The nested
        /// classes can read this private constant because they are declared inside this type, so
        /// their properties share the one category named after the parameter set.
        /// </summary>
        private const string CN = "ConvertGraphics2ShapesConfig_Name";
        #region Configuration Parameters
        /// <summary>
        /// Backing fields start at the CLR defaults, not at the DefaultValue values: false here,
        /// the zero value of GxTableType, and null for the two nested configs until the constructor
        /// assigns them.
        /// </summary>
        private bool _addToMap;
        private GxTableType _outputStorageType;
        private IdFieldConfig _idField;
        private TextFieldConfig _textField;
        #endregion
        #endregion // Private variables

        #region Properties

        /// <summary>
        /// Returns parameter set instance type
        /// </summary>
        public override ConfigGroup Group
        {
            // Fixed group, independent of any setting.
            get { return ConfigGroup.Components; }
        }

        /// <summary>
        /// Parameter set name
        /// </summary>
        public override string Name
        {
            // Read from Resource on each access rather than cached in a field; ToolTip and Message
            // below work the same way.
            get { return Resource.ConvertGraphics2ShapesConfig_Name; }
        }

        /// <summary>
        /// Parameter set tooltip
        /// </summary>
        public override string ToolTip
        {
            get { return Resource.ConvertGraphics2ShapesConfig_Tooltip; }
        }

        /// <summary>
        /// Parameter set message
        /// </summary>
        public override string Message
        {
            get { return Resource.ConvertGraphics2ShapesConfig_Message; }
        }

        /// <summary>
        /// Help file topic ID
        /// </summary>
        public override int? GetHelpId()
        {
            // Returns the same topic number on every call; the nullable type comes from the base
            // declaration, and this override never returns null.
            return 10036;
        }

        /// <summary>
        /// Specifies wether to add data to current map or not
        /// </summary>
        [ConfigValueName("addDataToCurMap")]
        [DisplayNameLocalizable(typeof(Resource), "Configs_AddToMap_DisplayName")]
        [DescriptionLocalizable(typeof(Resource), "Configs_AddToMap_Description")]
        [CategoryLocalizable(typeof(Resource), CN)]
        [DefaultValue(true)]
        public bool AddToMap
        {
            // Plain pass-through with no validation or change notification; the other setters here
            // behave the same.
            get { return _addToMap; }
            set { _addToMap = value; }
        }

        /// <summary>
        /// Output storage type
        /// </summary>
        [ConfigValueName("gxTableType")]
        [DisplayNameLocalizable(typeof(Resource), "Configs_OutputStorageType_DisplayName")]
        [DescriptionLocalizable(typeof(Resource), "Configs_OutputStorageType_Description")]
        [CategoryLocalizable(typeof(Resource), CN)]
        [DefaultValue(GxTableType.GxShapefileTableType)]
        public GxTableType OutputStorageType
        {
            // Accepts any GxTableType value, including a number with no named member, since C#
            // enums allow that.
            get { return _outputStorageType; }
            set { _outputStorageType = value; }
        }

        /// <summary>
        /// Specifies Id field attributes
        /// </summary>
        [DisplayNameLocalizable(typeof(Resource), "ConvertGraphics2ShapesConfig_IdField_DisplayName")]
        [DescriptionLocalizable(typeof(Resource), "ConvertGraphics2ShapesConfig_IdField_Description")]
        [CategoryLocalizable(typeof(Resource), CN)]
        public IdFieldConfig IdField
        {
            // Replaces the whole nested object; null is accepted and would drop the instance
            // created in the constructor.
            get { return _idField; }
            set { _idField = value; }
        }

        /// <summary>
        /// Specifies text field attributes
        /// </summary>
        [DisplayNameLocalizable(typeof(Resource), "ConvertGraphics2ShapesConfig_TextField_DisplayName")]
        [DescriptionLocalizable(typeof(Resource), "ConvertGraphics2ShapesConfig_TextField_Description")]
        [CategoryLocalizable(typeof(Resource), CN)]
        public TextFieldConfig TextField
        {
            get { return _textField; }
            set { _textField = value; }
        }

        #endregion // Properties
    }
    #endregion // ConvertGraphics2ShapesConfig
}
