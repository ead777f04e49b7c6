/*
 * Declares the controls and state fields of a dialog form, with three string constants, as one
 * part of a partial class derived from CommandDialogBase. Its only behaviour is the Dispose
 * override, which releases the component container before handing disposal on to the base class.
 */
namespace BriteTra.UI.Dialogs
{
    using ObriNo.UI.Controls;
    using ESRI.ArcGIS.Carto;
    using ESRI.ArcGIS.CatalogUI;
    using System.Windows.Forms;
    using SoldeVik.Common.UI;
    using BriteTra.UI.Controls;

    internal partial class CreateFishnetForm : CommandDialogBase
    {
        /// <summary>
        /// Public constant, so it can be read from outside this assembly without an instance of the
        /// form.
        /// </summary>
        public const string FORM_ID = "CreateFishnetForm";
        /// <summary>
        /// Internal, unlike FORM_ID, so this and LABEL_X are visible only inside this assembly.
        /// </summary>
        internal const string LABEL_Y = "Y_INDEX";
        internal const string LABEL_X = "X_INDEX";
        /// <summary>
        /// Container for owned components; Dispose releases it only when it is non-null.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private GroupBox groupBox1;
        private GroupBox groupBox2;
        private SmartComboBox fsFeatureClass;
        private TableLayoutPanel tableLayoutPanel7;
        private NumericTextBox ugTopLeftX;
        private NumericTextBox ugTopLeftY;
        private NumericTextBox ugBottomRightX;
        private NumericTextBox ugBottomRightY;
        private Label label9;
        private Label label10;
        private Label label11;
        private Label label12;
        private GroupBox groupBox3;
        private TableLayoutPanel tableLayoutPanel2;
        private GroupBox gbOutputFeatureClass;
        private RadioButton rbGDBFeatureClass;
        private RadioButton rbShapefile;
        private TextBox fsFeatureClassName;
        private Label label13;
        private Label label27;
        private ComboBox fsWorkspaces;
        private CheckBox cbLabelXY;
		private CheckBox cbIntervalLines;
		private NumericTextBox tbIntervalY;
		private NumericTextBox tbIntervalX;
        private TextBox fsWksStringBox;
        private Label label1;
        private Label label2;
        private ComboBox cbWksIncludeFiletypes;
		private CheckBox cbEachAsDataset;
		private CheckBox cbEachAsFeatureclass;
		private NumericTextBox tbCellsPerXLine;
		private NumericTextBox tbCellsPerYLine;
		private RadioButton rbXOrigin;
		private RadioButton rbCenterOrigin;
		private Label label3;
		private Label label4;
		private Button btnAddPath;
		private TextBox tbPathsAddPath;
		private Button btnBrowse;
		private CheckBox ckb3dLines;
		private TextBox tbPrefix;
		private CheckBox cbIncludeInContents;
		private Label label5;
		private Label label6;
		private ComboBox cbFishnetFilter;
		private GroupBox gbFilterSelection;
		private Label label7;
		private FeatureLayerSelector cbExtentFilterLayer;
		private CheckBox cbFilterWithFC;
		private NumericTextBox tbMinOverlap;
		private Label label8;
		private Label label14;
		private ComboBox cbYLineDir;
		private Label label15;
		private Label lbl_Info;
		private Label label16;
		private ErrorProvider errProv;
		private ComboBox cbTraceBoundaryOnline;
		private GroupBox groupBox4;
		private Label label18;
		private GroupBox groupBox5;
		private NumericTextBox centerX;
		private Label label19;
		private NumericTextBox ulX;
		private NumericTextBox centerY;
		private NumericTextBox ulY;
		private Label label20;
		private RadioButton rbCenter;
		private RadioButton rbULOrigin;
		private RadioButton rbLLOrigin;
		private string shpFilePath;
		/// <summary>
		/// Typed as object, so it can hold a value of any type.
		/// </summary>
		private object target;
		private IGxDialog fileDlg;
		private IMap map;
		private fd featuresdata;
		private IFeatureLayer fsFeatures;
		/// <summary>
		/// A bool field, so it is false until something assigns it.
		/// </summary>
		private bool mapHasFeatures;

        /// <summary>
        /// The disposing flag is true for an explicit Dispose call and false during finalization;
        /// owned components are released only in the first case, because they may already be
        /// finalized in the second.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Guards the case where no container was ever created, which would otherwise throw on
            // the Dispose call.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
