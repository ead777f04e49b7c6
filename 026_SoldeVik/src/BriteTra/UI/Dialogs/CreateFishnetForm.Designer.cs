using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using SoldeVik.Common.UI;
using ObriNo.UI.Controls;

using BriteTra.UI.Controls;

using BriteTra.Utils;
using BriteTra.Utils.WPF;

using BriteTra.Properties;

namespace BriteTra.UI.Dialogs
{
    partial class CreateFishnetForm : CommandDialogBase
    {

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this._components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CreateFishnetForm));
            this._grpExistingLayer = new System.Windows.Forms.GroupBox();
            this._nudExLayerHeight = new ObriNo.UI.Controls.NumericTextBox();
            this._cmbExLayerSR = new System.Windows.Forms.ComboBox();
            this._chkExLayerBalance = new System.Windows.Forms.CheckBox();
            this._chkExLayerSR = new System.Windows.Forms.CheckBox();
            this._btnExFcSelect = new System.Windows.Forms.Button();
            this._txtExLayerPath = new System.Windows.Forms.TextBox();
            this._lblExLayerHeight = new System.Windows.Forms.Label();
            this._lblExLayerSR = new System.Windows.Forms.Label();
            this._lblExLayerPath = new System.Windows.Forms.Label();
            this._lblExLayerPath2 = new System.Windows.Forms.Label();
            this._grpOrigin = new System.Windows.Forms.GroupBox();
            this._lblSelectFc2 = new System.Windows.Forms.Label();
            this._txtOriginLayer = new System.Windows.Forms.TextBox();
            this._btnSelectOriginFc = new System.Windows.Forms.Button();
            this._cmbOriginLevel = new System.Windows.Forms.ComboBox();
            this._lblLevel = new System.Windows.Forms.Label();
            this._lblSelectFc = new System.Windows.Forms.Label();
            this._cmbSceneLevel = new ObriNo.UI.Controls.SmartComboBox();
            this._tlpExtent = new System.Windows.Forms.TableLayoutPanel();
            this._nudExtentXmax = new ObriNo.UI.Controls.NumericTextBox();
            this._nudExtentXmin = new ObriNo.UI.Controls.NumericTextBox();
            this._nudExtentYmax = new ObriNo.UI.Controls.NumericTextBox();
            this._nudExtentYmin = new ObriNo.UI.Controls.NumericTextBox();
            this._lblExtentXmax = new System.Windows.Forms.Label();
            this._lblExtentYmin = new System.Windows.Forms.Label();
            this._lblExtentYmax = new System.Windows.Forms.Label();
            this._lblExtentXmin = new System.Windows.Forms.Label();
            this._lblExtent = new System.Windows.Forms.Label();
            this._grpEx = new System.Windows.Forms.GroupBox();
            this._txtExLayerUnit = new System.Windows.Forms.TextBox();
            this._lblExLayerUnit = new System.Windows.Forms.Label();
            this._lblExLayerHeight2 = new System.Windows.Forms.Label();
            this._cmbExLayerUnit = new System.Windows.Forms.ComboBox();
            this._chkUnitMeter = new System.Windows.Forms.CheckBox();
            this._chkExLayerHeight = new System.Windows.Forms.CheckBox();
            this._nudExLayerCellNum = new ObriNo.UI.Controls.NumericTextBox();
            this._nudExLayerCellSize = new ObriNo.UI.Controls.NumericTextBox();
            this._radExLayerCellNum = new System.Windows.Forms.RadioButton();
            this._radExLayerCellSize = new System.Windows.Forms.RadioButton();
            this._tlpEx = new System.Windows.Forms.TableLayoutPanel();
            this._grpSa = new System.Windows.Forms.GroupBox();
            this._txtCustomSrType = new System.Windows.Forms.TextBox();
            this._lblCustomSrType = new System.Windows.Forms.Label();
            this._lblSrSa = new System.Windows.Forms.Label();
            this._cmbSrSa = new System.Windows.Forms.ComboBox();
            this._chkExLayerSaBalance = new System.Windows.Forms.CheckBox();
            this._chkSaBalance = new System.Windows.Forms.CheckBox();
            this._nudExLayerSaHeight = new ObriNo.UI.Controls.NumericTextBox();
            this._nudSaHeight = new ObriNo.UI.Controls.NumericTextBox();
            this._radExLayerSaOrigin = new System.Windows.Forms.RadioButton();
            this._radSaOrigin = new System.Windows.Forms.RadioButton();
            this._grpOriginLayer = new System.Windows.Forms.GroupBox();
            this._lblSelectFc3 = new System.Windows.Forms.Label();
            this._cmbOriginLayer = new BriteTra.UI.Controls.FeatureLayerSelector();
            this._chkUseSelection = new System.Windows.Forms.CheckBox();
            this._lblOriginLayer = new System.Windows.Forms.Label();
            this._errorProvider1 = new System.Windows.Forms.ErrorProvider(this._components);
            this._nudLeftLowerX = new ObriNo.UI.Controls.NumericTextBox();
            this._nudLeftLowerY = new ObriNo.UI.Controls.NumericTextBox();
            this._nudYieldOffset = new ObriNo.UI.Controls.NumericTextBox();
            this._nudYieldResult = new ObriNo.UI.Controls.NumericTextBox();
            this._cmbDataSource = new System.Windows.Forms.ComboBox();
            this._grpDataSource = new System.Windows.Forms.GroupBox();
            this._lblDataSource = new System.Windows.Forms.Label();
            this._grpYield = new System.Windows.Forms.GroupBox();
            this._radYieldRight = new System.Windows.Forms.RadioButton();
            this._radYieldLeft = new System.Windows.Forms.RadioButton();
            this._radYieldTop = new System.Windows.Forms.RadioButton();
            this._lblYield = new System.Windows.Forms.Label();
            this._lblMark = new System.Windows.Forms.Label();
            this._grpExistingLayer.SuspendLayout();
            this._grpOrigin.SuspendLayout();
            this._tlpExtent.SuspendLayout();
            this._grpEx.SuspendLayout();
            this._tlpEx.SuspendLayout();
            this._grpSa.SuspendLayout();
            this._grpOriginLayer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider1)).BeginInit();
            this._grpDataSource.SuspendLayout();
            this._grpYield.SuspendLayout();
            this.SuspendLayout();
            // 
            // _helpProvider
            // 
            resources.ApplyResources(this._helpProvider, "_helpProvider");
            // 
            // _helpButton
            // 
            resources.ApplyResources(this._helpButton, "_helpButton");
            this._errorProvider1.SetError(this._helpButton, resources.GetString("_helpButton.Error"));
            this._helpProvider.SetHelpKeyword(this._helpButton, resources.GetString("_helpButton.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._helpButton, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_helpButton.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._helpButton, resources.GetString("_helpButton.HelpString"));
            this._errorProvider1.SetIconAlignment(this._helpButton, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_helpButton.IconAlignment"))));
            this._errorProvider1.SetIconPadding(this._helpButton, ((int)(resources.GetObject("_helpButton.IconPadding"))));
            // 
            // _okButton
            // 
            resources.ApplyResources(this._okButton, "_okButton");
            this._errorProvider1.SetError(this._okButton, resources.GetString("_okButton.Error"));
            this._helpProvider.SetHelpKeyword(this._okButton, resources.GetString("_okButton.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._okButton, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_okButton.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._okButton, resources.GetString("_okButton.HelpString"));
            this._errorProvider1.SetIconAlignment(this._okButton, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_okButton.IconAlignment"))));
            this._errorProvider1.SetIconPadding(this._okButton, ((int)(resources.GetObject("_okButton.IconPadding"))));
            // 
            // _cancelButton
            // 
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.CausesValidation = false;
            this._errorProvider1.SetError(this._cancelButton, resources.GetString("_cancelButton.Error"));
            this._helpProvider.SetHelpKeyword(this._cancelButton, resources.GetString("_cancelButton.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._cancelButton, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_cancelButton.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._cancelButton, resources.GetString("_cancelButton.HelpString"));
            this._errorProvider1.SetIconAlignment(this._cancelButton, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_cancelButton.IconAlignment"))));
            this._errorProvider1.SetIconPadding(this._cancelButton, ((int)(resources.GetObject("_cancelButton.IconPadding"))));
            // 
            // _grpExistingLayer
            // 
            resources.ApplyResources(this._grpExistingLayer, "_grpExistingLayer");
            this._grpExistingLayer.Controls.Add(this._nudExLayerHeight);
            this._grpExistingLayer.Controls.Add(this._cmbExLayerSR);
            this._grpExistingLayer.Controls.Add(this._chkExLayerBalance);
            this._grpExistingLayer.Controls.Add(this._chkExLayerSR);
            this._grpExistingLayer.Controls.Add(this._btnExFcSelect);
            this._grpExistingLayer.Controls.Add(this._txtExLayerPath);
            this._grpExistingLayer.Controls.Add(this._lblExLayerHeight);
            this._grpExistingLayer.Controls.Add(this._lblExLayerSR);
            this._grpExistingLayer.Controls.Add(this._lblExLayerPath);
            this._grpExistingLayer.Controls.Add(this._lblExLayerPath2);
            this._errorProvider1.SetError(this._grpExistingLayer, resources.GetString("_grpExistingLayer.Error"));
            this._helpProvider.SetHelpKeyword(this._grpExistingLayer, resources.GetString("_grpExistingLayer.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._grpExistingLayer, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_grpExistingLayer.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._grpExistingLayer, resources.GetString("_grpExistingLayer.HelpString"));
            this._errorProvider1.SetIconAlignment(this._grpExistingLayer, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_grpExistingLayer.IconAlignment"))));
            this._errorProvider1.SetIconPadding(this._grpExistingLayer, ((int)(resources.GetObject("_grpExistingLayer.IconPadding"))));
            this._grpExistingLayer.Name = "_grpExistingLayer";
            this._grpExistingLayer.TabStop = false;
            // 
            // _nudExLayerHeight
            // 
            resources.ApplyResources(this._nudExLayerHeight, "_nudExLayerHeight");
            this._errorProvider1.SetError(this._nudExLayerHeight, resources.GetString("_nudExLayerHeight.Error"));
            this._helpProvider.SetHelpKeyword(this._nudExLayerHeight, resources.GetString("_nudExLayerHeight.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._nudExLayerHeight, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_nudExLayerHeight.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._nudExLayerHeight, resources.GetString("_nudExLayerHeight.HelpString"));
            this._errorProvider1.SetIconAlignment(this._nudExLayerHeight, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_nudExLayerHeight.IconAlignment"))));
            this._errorProvider1.SetIconPadding(this._nudExLayerHeight, ((int)(resources.GetObject("_nudExLayerHeight.IconPadding"))));
            this._nudExLayerHeight.Name = "_nudExLayerHeight";
            this._nudExLayerHeight.Value = 0D;
            // 
            // _cmbExLayerSR
            // 
            resources.ApplyResources(this._cmbExLayerSR, "_cmbExLayerSR");
            this._cmbExLayerSR.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this._cmbExLayerSR.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this._cmbExLayerSR.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._errorProvider1.SetError(this._cmbExLayerSR, resources.GetString("_cmbExLayerSR.Error"));
            this._cmbExLayerSR.FormattingEnabled = true;
            this._helpProvider.SetHelpKeyword(this._cmbExLayerSR, resources.GetString("_cmbExLayerSR.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._cmbExLayerSR, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_cmbExLayerSR.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._cmbExLayerSR, resources.GetString("_cmbExLayerSR.HelpString"));
            this._errorProvider1.SetIconAlignment(this._cmbExLayerSR, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_cmbExLayerSR.IconAlignment"))));
            this._errorProvider1.SetIconPadding(this._cmbExLayerSR, ((int)(resources.GetObject("_cmbExLayerSR.IconPadding"))));
            this._cmbExLayerSR.Name = "_cmbExLayerSR";
            this._cmbExLayerSR.SelectedIndexChanged += new System.EventHandler(this.CmbExLayerSR_SelectedIndexChanged);
            // 
            // _chkExLayerBalance
            // 
            resources.ApplyResources(this._chkExLayerBalance, "_chkExLayerBalance");
            this._chkExLayerBalance.Checked = true;
            this._chkExLayerBalance.CheckState = System.Windows.Forms.CheckState.Checked;
            this._errorProvider1.SetError(this._chkExLayerBalance, resources.GetString("_chkExLayerBalance.Error"));
            this._helpProvider.SetHelpKeyword(this._chkExLayerBalance, resources.GetString("_chkExLayerBalance.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._chkExLayerBalance, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_chkExLayerBalance.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._chkExLayerBalance, resources.GetString("_chkExLayerBalance.HelpString"));
            this._errorProvider1.SetIconAlignment(this._chkExLayerBalance, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_chkExLayerBalance.IconAlignment"))));
            this._errorProvider1.SetIconPadding(this._chkExLayerBalance, ((int)(resources.GetObject("_chkExLayerBalance.IconPadding"))));
            this._chkExLayerBalance.Name = "_chkExLayerBalance";
            this._chkExLayerBalance.UseVisualStyleBackColor = true;
            // 
            // _chkExLayerSR
            // 
            resources.ApplyResources(this._chkExLayerSR, "_chkExLayerSR");
            this._chkExLayerSR.Checked = true;
            this._chkExLayerSR.CheckState = System.Windows.Forms.CheckState.Checked;
            this._errorProvider1.SetError(this._chkExLayerSR, resources.GetString("_chkExLayerSR.Error"));
            this._helpProvider.SetHelpKeyword(this._chkExLayerSR, resources.GetString("_chkExLayerSR.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._chkExLayerSR, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_chkExLayerSR.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._chkExLayerSR, resources.GetString("_chkExLayerSR.HelpString"));
            this._errorProvider1.SetIconAlignment(this._chkExLayerSR, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_chkExLayerSR.IconAlignment"))));
            this._errorProvider1.SetIconPadding(this._chkExLayerSR, ((int)(resources.GetObject("_chkExLayerSR.IconPadding"))));
            this._chkExLayerSR.Name = "_chkExLayerSR";
            this._chkExLayerSR.UseVisualStyleBackColor = true;
            // 
            // _btnExFcSelect
            // 
            resources.ApplyResources(this._btnExFcSelect, "_btnExFcSelect");
            this._btnExFcSelect.Cursor = System.Windows.Forms.Cursors.Default;
            this._errorProvider1.SetError(this._btnExFcSelect, resources.GetString("_btnExFcSelect.Error"));
            this._helpProvider.SetHelpKeyword(this._btnExFcSelect, resources.GetString("_btnExFcSelect.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._btnExFcSelect, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_btnExFcSelect.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._btnExFcSelect, resources.GetString("_btnExFcSelect.HelpString"));
            this._errorProvider1.SetIconAlignment(this._btnExFcSelect, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_btnExFcSelect.IconAlignment"))));
            this._errorProvider1.SetIconPadding(this._btnExFcSelect, ((int)(resources.GetObject("_btnExFcSelect.IconPadding"))));
            this._btnExFcSelect.Image = global::BriteTra.Properties.Resources.dcm;
            this._btnExFcSelect.Name = "_btnExFcSelect";
            this._btnExFcSelect.UseVisualStyleBackColor = true;
            this._btnExFcSelect.Click += new System.EventHandler(this.BtnExFcSelect_Click);
            // 
            // _txtExLayerPath
            // 
            resources.ApplyResources(this._txtExLayerPath, "_txtExLayerPath");
            this._errorProvider1.SetError(this._txtExLayerPath, resources.GetString("_txtExLayerPath.Error"));
            this._helpProvider.SetHelpKeyword(this._txtExLayerPath, resources.GetString("_txtExLayerPath.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._txtExLayerPath, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_txtExLayerPath.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._txtExLayerPath, resources.GetString("_txtExLayerPath.HelpString"));
            this._errorProvider1.SetIconAlignment(this._txtExLayerPath, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_txtExLayerPath.IconAlignment"))));
            this._errorProvider1.SetIconPadding(this._txtExLayerPath, ((int)(resources.GetObject("_txtExLayerPath.IconPadding"))));
            this._txtExLayerPath.Name = "_txtExLayerPath";
            this._txtExLayerPath.ReadOnly = true;
            // 
            // _lblExLayerHeight
            // 
            resources.ApplyResources(this._lblExLayerHeight, "_lblExLayerHeight");
            this._errorProvider1.SetError(this._lblExLayerHeight, resources.GetString("_lblExLayerHeight.Error"));
            this._helpProvider.SetHelpKeyword(this._lblExLayerHeight, resources.GetString("_lblExLayerHeight.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._lblExLayerHeight, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_lblExLayerHeight.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._lblExLayerHeight, resources.GetString("_lblExLayerHeight.HelpString"));
            this._errorProvider1.SetIconAlignment(this._lblExLayerHeight, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_lblExLayerHeight.IconAlignment"))));
            this._errorProvider1.SetIconPadding(this._lblExLayerHeight, ((int)(resources.GetObject("_lblExLayerHeight.IconPadding"))));
            this._lblExLayerHeight.Name = "_lblExLayerHeight";
            // 
            // _lblExLayerSR
            // 
            resources.ApplyResources(this._lblExLayerSR, "_lblExLayerSR");
            this._errorProvider1.SetError(this._lblExLayerSR, resources.GetString("_lblExLayerSR.Error"));
            this._helpProvider.SetHelpKeyword(this._lblExLayerSR, resources.GetString("_lblExLayerSR.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._lblExLayerSR, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_lblExLayerSR.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._lblExLayerSR, resources.GetString("_lblExLayerSR.HelpString"));
            this._errorProvider1.SetIconAlignment(this._lblExLayerSR, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_lblExLayerSR.IconAlignment"))));
            this._errorProvider1.SetIconPadding(this._lblExLayerSR, ((int)(resources.GetObject("_lblExLayerSR.IconPadding"))));
            this._lblExLayerSR.Name = "_lblExLayerSR";
            // 
            // _lblExLayerPath
            // 
            resources.ApplyResources(this._lblExLayerPath, "_lblExLayerPath");
            this._errorProvider1.SetError(this._lblExLayerPath, resources.GetString("_lblExLayerPath.Error"));
            this._helpProvider.SetHelpKeyword(this._lblExLayerPath, resources.GetString("_lblExLayerPath.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._lblExLayerPath, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_lblExLayerPath.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._lblExLayerPath, resources.GetString("_lblExLayerPath.HelpString"));
            this._errorProvider1.SetIconAlignment(this._lblExLayerPath, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_lblExLayerPath.IconAlignment"))));
            this._errorProvider1.SetIconPadding(this._lblExLayerPath, ((int)(resources.GetObject("_lblExLayerPath.IconPadding"))));
            this._lblExLayerPath.Name = "_lblExLayerPath";
            // 
            // _lblExLayerPath2
            // 
            resources.ApplyResources(this._lblExLayerPath2, "_lblExLayerPath2");
            this._errorProvider1.SetError(this._lblExLayerPath2, resources.GetString("_lblExLayerPath2.Error"));
            this._helpProvider.SetHelpKeyword(this._lblExLayerPath2, resources.GetString("_lblExLayerPath2.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._lblExLayerPath2, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_lblExLayerPath2.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._lblExLayerPath2, resources.GetString("_lblExLayerPath2.HelpString"));
            this._errorProvider1.SetIconAlignment(this._lblExLayerPath2, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_lblExLayerPath2.IconAlignment"))));
            this._errorProvider1.SetIconPadding(this._lblExLayerPath2, ((int)(resources.GetObject("_lblExLayerPath2.IconPadding"))));
            this._lblExLayerPath2.Name = "_lblExLayerPath2";
            // 
            // _grpOrigin
            // 
            resources.ApplyResources(this._grpOrigin, "_grpOrigin");
            this._grpOrigin.Controls.Add(this._lblSelectFc2);
            this._grpOrigin.Controls.Add(this._txtOriginLayer);
            this._grpOrigin.Controls.Add(this._btnSelectOriginFc);
            this._grpOrigin.Controls.Add(this._cmbOriginLevel);
            this._grpOrigin.Controls.Add(this._lblLevel);
            this._grpOrigin.Controls.Add(this._lblSelectFc);
            this._grpOrigin.Controls.Add(this._cmbSceneLevel);
            this._grpOrigin.Controls.Add(this._tlpExtent);
            this._grpOrigin.Controls.Add(this._lblExtent);
            this._errorProvider1.SetError(this._grpOrigin, resources.GetString("_grpOrigin.Error"));
            this._helpProvider.SetHelpKeyword(this._grpOrigin, resources.GetString("_grpOrigin.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._grpOrigin, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_grpOrigin.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._grpOrigin, resources.GetString("_grpOrigin.HelpString"));
            this._errorProvider1.SetIconAlignment(this._grpOrigin, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_grpOrigin.IconAlignment"))));
            this._errorProvider1.SetIconPadding(this._grpOrigin, ((int)(resources.GetObject("_grpOrigin.IconPadding"))));
            this._grpOrigin.Name = "_grpOrigin";
            this._grpOrigin.TabStop = false;
            // 
            // _lblSelectFc2
            // 
            resources.ApplyResources(this._lblSelectFc2, "_lblSelectFc2");
            this._errorProvider1.SetError(this._lblSelectFc2, resources.GetString("_lblSelectFc2.Error"));
            this._helpProvider.SetHelpKeyword(this._lblSelectFc2, resources.GetString("_lblSelectFc2.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._lblSelectFc2, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_lblSelectFc2.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._lblSelectFc2, resources.GetString("_lblSelectFc2.HelpString"));
            this._errorProvider1.SetIconAlignment(this._lblSelectFc2, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_lblSelectFc2.IconAlignment"))));
            this._errorProvider1.SetIconPadding(this._lblSelectFc2, ((int)(resources.GetObject("_lblSelectFc2.IconPadding"))));
            this._lblSelectFc2.Name = "_lblSelectFc2";
            // 
            // _txtOriginLayer
            // 
            resources.ApplyResources(this._txtOriginLayer, "_txtOriginLayer");
            this._errorProvider1.SetError(this._txtOriginLayer, resources.GetString("_txtOriginLayer.Error"));
            this._helpProvider.SetHelpKeyword(this._txtOriginLayer, resources.GetString("_txtOriginLayer.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._txtOriginLayer, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_txtOriginLayer.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._txtOriginLayer, resources.GetString("_txtOriginLayer.HelpString"));
            this._errorProvider1.SetIconAlignment(this._txtOriginLayer, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_txtOriginLayer.IconAlignment"))));
            this._errorProvider1.SetIconPadding(this._txtOriginLayer, ((int)(resources.GetObject("_txtOriginLayer.IconPadding"))));
            this._txtOriginLayer.Name = "_txtOriginLayer";
            this._txtOriginLayer.ReadOnly = true;
            // 
            // _btnSelectOriginFc
            // 
            resources.ApplyResources(this._btnSelectOriginFc, "_btnSelectOriginFc");
            this._errorProvider1.SetError(this._btnSelectOriginFc, resources.GetString("_btnSelectOriginFc.Error"));
            this._helpProvider.SetHelpKeyword(this._btnSelectOriginFc, resources.GetString("_btnSelectOriginFc.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._btnSelectOriginFc, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_btnSelectOriginFc.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._btnSelectOriginFc, resources.GetString("_btnSelectOriginFc.HelpString"));
            this._errorProvider1.SetIconAlignment(this._btnSelectOriginFc, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_btnSelectOriginFc.IconAlignment"))));
            this._errorProvider1.SetIconPadding(this._btnSelectOriginFc, ((int)(resources.GetObject("_btnSelectOriginFc.IconPadding"))));
            this._btnSelectOriginFc.Name = "_btnSelectOriginFc";
            this._btnSelectOriginFc.UseVisualStyleBackColor = true;
            // 
            // _cmbOriginLevel
            // 
            resources.ApplyResources(this._cmbOriginLevel, "_cmbOriginLevel");
            this._cmbOriginLevel.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this._cmbOriginLevel.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this._cmbOriginLevel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._errorProvider1.SetError(this._cmbOriginLevel, resources.GetString("_cmbOriginLevel.Error"));
            this._cmbOriginLevel.FormattingEnabled = true;
            this._helpProvider.SetHelpKeyword(this._cmbOriginLevel, resources.GetString("_cmbOriginLevel.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._cmbOriginLevel, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_cmbOriginLevel.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._cmbOriginLevel, resources.GetString("_cmbOriginLevel.HelpString"));
            this._errorProvider1.SetIconAlignment(this._cmbOriginLevel, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_cmbOriginLevel.IconAlignment"))));
            this._errorProvider1.SetIconPadding(this._cmbOriginLevel, ((int)(resources.GetObject("_cmbOriginLevel.IconPadding"))));
            this._cmbOriginLevel.Name = "_cmbOriginLevel";
            this._cmbOriginLevel.SelectedIndexChanged += new System.EventHandler(this.CmbOriginLevel_SelectedIndexChanged);
            // 
            // _lblLevel
            // 
            resources.ApplyResources(this._lblLevel, "_lblLevel");
            this._errorProvider1.SetError(this._lblLevel, resources.GetString("_lblLevel.Error"));
            this._helpProvider.SetHelpKeyword(this._lblLevel, resources.GetString("_lblLevel.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._lblLevel, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_lblLevel.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._lblLevel, resources.GetString("_lblLevel.HelpString"));
            this._errorProvider1.SetIconAlignment(this._lblLevel, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_lblLevel.IconAlignment"))));
            this._errorProvider1.SetIconPadding(this._lblLevel, ((int)(resources.GetObject("_lblLevel.IconPadding"))));
            this._lblLevel.Name = "_lblLevel";
            // 
            // _lblSelectFc
            // 
            resources.ApplyResources(this._lblSelectFc, "_lblSelectFc");
            this._errorProvider1.SetError(this._lblSelectFc, resources.GetString("_lblSelectFc.Error"));
            this._helpProvider.SetHelpKeyword(this._lblSelectFc, resources.GetString("_lblSelectFc.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._lblSelectFc, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_lblSelectFc.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._lblSelectFc, resources.GetString("_lblSelectFc.HelpString"));
            this._errorProvider1.SetIconAlignment(this._lblSelectFc, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_lblSelectFc.IconAlignment"))));
            this._errorProvider1.SetIconPadding(this._lblSelectFc, ((int)(resources.GetObject("_lblSelectFc.IconPadding"))));
            this._lblSelectFc.Name = "_lblSelectFc";
            // 
            // _cmbSceneLevel
            // 
            resources.ApplyResources(this._cmbSceneLevel, "_cmbSceneLevel");
            this._cmbSceneLevel.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this._cmbSceneLevel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._errorProvider1.SetError(this._cmbSceneLevel, resources.GetString("_cmbSceneLevel.Error"));
            this._cmbSceneLevel.FormattingEnabled = true;
            this._helpProvider.SetHelpKeyword(this._cmbSceneLevel, resources.GetString("_cmbSceneLevel.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._cmbSceneLevel, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_cmbSceneLevel.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._cmbSceneLevel, resources.GetString("_cmbSceneLevel.HelpString"));
            this._errorProvider1.SetIconAlignment(this._cmbSceneLevel, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_cmbSceneLevel.IconAlignment"))));
            this._errorProvider1.SetIconPadding(this._cmbSceneLevel, ((int)(resources.GetObject("_cmbSceneLevel.IconPadding"))));
            this._cmbSceneLevel.Name = "_cmbSceneLevel";
            this._cmbSceneLevel.UseLevel = true;
            // 
            // _tlpExtent
            // 
            resources.ApplyResources(this._tlpExtent, "_tlpExtent");
            this._tlpExtent.Controls.Add(this._nudExtentXmax, 1, 1);
            this._tlpExtent.Controls.Add(this._nudExtentXmin, 0, 3);
            this._tlpExtent.Controls.Add(this._nudExtentYmax, 2, 3);
            this._tlpExtent.Controls.Add(this._nudExtentYmin, 1, 5);
            this._tlpExtent.Controls.Add(this._lblExtentXmax, 1, 0);
            this._tlpExtent.Controls.Add(this._lblExtentYmin, 0, 2);
            this._tlpExtent.Controls.Add(this._lblExtentYmax, 2, 2);
            this._tlpExtent.Controls.Add(this._lblExtentXmin, 1, 4);
            this._errorProvider1.SetError(this._tlpExtent, resources.GetString("_tlpExtent.Error"));
            this._helpProvider.SetHelpKeyword(this._tlpExtent, resources.GetString("_tlpExtent.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._tlpExtent, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_tlpExtent.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._tlpExtent, resources.GetString("_tlpExtent.HelpString"));
            this._errorProvider1.SetIconAlignment(this._tlpExtent, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_tlpExtent.IconAlignment"))));
            this._errorProvider1.SetIconPadding(this._tlpExtent, ((int)(resources.GetObject("_tlpExtent.IconPadding"))));
            this._tlpExtent.Name = "_tlpExtent";
            // 
            // _nudExtentXmax
            // 
            resources.ApplyResources(this._nudExtentXmax, "_nudExtentXmax");
            this._errorProvider1.SetError(this._nudExtentXmax, resources.GetString("_nudExtentXmax.Error"));
            this._helpProvider.SetHelpKeyword(this._nudExtentXmax, resources.GetString("_nudExtentXmax.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._nudExtentXmax, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_nudExtentXmax.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._nudExtentXmax, resources.GetString("_nudExtentXmax.HelpString"));
            this._errorProvider1.SetIconAlignment(this._nudExtentXmax, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_nudExtentXmax.IconAlignment"))));
            this._errorProvider1.SetIconPadding(this._nudExtentXmax, ((int)(resources.GetObject("_nudExtentXmax.IconPadding"))));
            this._nudExtentXmax.Name = "_nudExtentXmax";
            this._nudExtentXmax.ReadOnly = true;
            this._nudExtentXmax.Value = 0D;
            // 
            // _nudExtentXmin
            // 
            resources.ApplyResources(this._nudExtentXmin, "_nudExtentXmin");
            this._errorProvider1.SetError(this._nudExtentXmin, resources.GetString("_nudExtentXmin.Error"));
            this._helpProvider.SetHelpKeyword(this._nudExtentXmin, resources.GetString("_nudExtentXmin.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._nudExtentXmin, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_nudExtentXmin.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._nudExtentXmin, resources.GetString("_nudExtentXmin.HelpString"));
            this._errorProvider1.SetIconAlignment(this._nudExtentXmin, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_nudExtentXmin.IconAlignment"))));
            this._errorProvider1.SetIconPadding(this._nudExtentXmin, ((int)(resources.GetObject("_nudExtentXmin.IconPadding"))));
            this._nudExtentXmin.Name = "_nudExtentXmin";
            this._nudExtentXmin.ReadOnly = true;
            this._nudExtentXmin.Value = 0D;
            // 
            // _nudExtentYmax
            // 
            resources.ApplyResources(this._nudExtentYmax, "_nudExtentYmax");
            this._errorProvider1.SetError(this._nudExtentYmax, resources.GetString("_nudExtentYmax.Error"));
            this._helpProvider.SetHelpKeyword(this._nudExtentYmax, resources.GetString("_nudExtentYmax.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._nudExtentYmax, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_nudExtentYmax.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._nudExtentYmax, resources.GetString("_nudExtentYmax.HelpString"));
            this._errorProvider1.SetIconAlignment(this._nudExtentYmax, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_nudExtentYmax.IconAlignment"))));
            this._errorProvider1.SetIconPadding(this._nudExtentYmax, ((int)(resources.GetObject("_nudExtentYmax.IconPadding"))));
            this._nudExtentYmax.Name = "_nudExtentYmax";
            this._nudExtentYmax.ReadOnly = true;
            this._nudExtentYmax.Value = 0D;
            // 
            // _nudExtentYmin
            // 
            resources.ApplyResources(this._nudExtentYmin, "_nudExtentYmin");
            this._errorProvider1.SetError(this._nudExtentYmin, resources.GetString("_nudExtentYmin.Error"));
            this._helpProvider.SetHelpKeyword(this._nudExtentYmin, resources.GetString("_nudExtentYmin.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._nudExtentYmin, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_nudExtentYmin.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._nudExtentYmin, resources.GetString("_nudExtentYmin.HelpString"));
            this._errorProvider1.SetIconAlignment(this._nudExtentYmin, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_nudExtentYmin.IconAlignment"))));
            this._errorProvider1.SetIconPadding(this._nudExtentYmin, ((int)(resources.GetObject("_nudExtentYmin.IconPadding"))));
            this._nudExtentYmin.Name = "_nudExtentYmin";
            this._nudExtentYmin.ReadOnly = true;
            this._nudExtentYmin.Value = 0D;
            // 
            // _lblExtentXmax
            // 
            resources.ApplyResources(this._lblExtentXmax, "_lblExtentXmax");
            this._errorProvider1.SetError(this._lblExtentXmax, resources.GetString("_lblExtentXmax.Error"));
            this._helpProvider.SetHelpKeyword(this._lblExtentXmax, resources.GetString("_lblExtentXmax.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._lblExtentXmax, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_lblExtentXmax.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._lblExtentXmax, resources.GetString("_lblExtentXmax.HelpString"));
            this._errorProvider1.SetIconAlignment(this._lblExtentXmax, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_lblExtentXmax.IconAlignment"))));
            this._errorProvider1.SetIconPadding(this._lblExtentXmax, ((int)(resources.GetObject("_lblExtentXmax.IconPadding"))));
            this._lblExtentXmax.Name = "_lblExtentXmax";
            // 
            // _lblExtentYmin
            // 
            resources.ApplyResources(this._lblExtentYmin, "_lblExtentYmin");
            this._errorProvider1.SetError(this._lblExtentYmin, resources.GetString("_lblExtentYmin.Error"));
            this._helpProvider.SetHelpKeyword(this._lblExtentYmin, resources.GetString("_lblExtentYmin.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._lblExtentYmin, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_lblExtentYmin.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._lblExtentYmin, resources.GetString("_lblExtentYmin.HelpString"));
            this._errorProvider1.SetIconAlignment(this._lblExtentYmin, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_lblExtentYmin.IconAlignment"))));
            this._errorProvider1.SetIconPadding(this._lblExtentYmin, ((int)(resources.GetObject("_lblExtentYmin.IconPadding"))));
            this._lblExtentYmin.Name = "_lblExtentYmin";
            // 
            // _lblExtentYmax
            // 
            resources.ApplyResources(this._lblExtentYmax, "_lblExtentYmax");
            this._errorProvider1.SetError(this._lblExtentYmax, resources.GetString("_lblExtentYmax.Error"));
            this._helpProvider.SetHelpKeyword(this._lblExtentYmax, resources.GetString("_lblExtentYmax.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._lblExtentYmax, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_lblExtentYmax.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._lblExtentYmax, resources.GetString("_lblExtentYmax.HelpString"));
            this._errorProvider1.SetIconAlignment(this._lblExtentYmax, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_lblExtentYmax.IconAlignment"))));
            this._errorProvider1.SetIconPadding(this._lblExtentYmax, ((int)(resources.GetObject("_lblExtentYmax.IconPadding"))));
            this._lblExtentYmax.Name = "_lblExtentYmax";
            // 
            // _lblExtentXmin
            // 
            resources.ApplyResources(this._lblExtentXmin, "_lblExtentXmin");
            this._errorProvider1.SetError(this._lblExtentXmin, resources.GetString("_lblExtentXmin.Error"));
            this._helpProvider.SetHelpKeyword(this._lblExtentXmin, resources.GetString("_lblExtentXmin.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._lblExtentXmin, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_lblExtentXmin.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._lblExtentXmin, resources.GetString("_lblExtentXmin.HelpString"));
            this._errorProvider1.SetIconAlignment(this._lblExtentXmin, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_lblExtentXmin.IconAlignment"))));
            this._errorProvider1.SetIconPadding(this._lblExtentXmin, ((int)(resources.GetObject("_lblExtentXmin.IconPadding"))));
            this._lblExtentXmin.Name = "_lblExtentXmin";
            // 
            // _lblExtent
            // 
            resources.ApplyResources(this._lblExtent, "_lblExtent");
            this._errorProvider1.SetError(this._lblExtent, resources.GetString("_lblExtent.Error"));
            this._helpProvider.SetHelpKeyword(this._lblExtent, resources.GetString("_lblExtent.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._lblExtent, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_lblExtent.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._lblExtent, resources.GetString("_lblExtent.HelpString"));
            this._errorProvider1.SetIconAlignment(this._lblExtent, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_lblExtent.IconAlignment"))));
            this._errorProvider1.SetIconPadding(this._lblExtent, ((int)(resources.GetObject("_lblExtent.IconPadding"))));
            this._lblExtent.Name = "_lblExtent";
            // 
            // _grpEx
            // 
            resources.ApplyResources(this._grpEx, "_grpEx");
            this._grpEx.Controls.Add(this._txtExLayerUnit);
            this._grpEx.Controls.Add(this._lblExLayerUnit);
            this._grpEx.Controls.Add(this._lblExLayerHeight2);
            this._grpEx.Controls.Add(this._cmbExLayerUnit);
            this._grpEx.Controls.Add(this._chkUnitMeter);
            this._grpEx.Controls.Add(this._chkExLayerHeight);
            this._grpEx.Controls.Add(this._nudExLayerCellNum);
            this._grpEx.Controls.Add(this._nudExLayerCellSize);
            this._grpEx.Controls.Add(this._radExLayerCellNum);
            this._grpEx.Controls.Add(this._radExLayerCellSize);
            this._errorProvider1.SetError(this._grpEx, resources.GetString("_grpEx.Error"));
            this._helpProvider.SetHelpKeyword(this._grpEx, resources.GetString("_grpEx.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._grpEx, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_grpEx.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._grpEx, resources.GetString("_grpEx.HelpString"));
            this._errorProvider1.SetIconAlignment(this._grpEx, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_grpEx.IconAlignment"))));
            this._errorProvider1.SetIconPadding(this._grpEx, ((int)(resources.GetObject("_grpEx.IconPadding"))));
            this._grpEx.Name = "_grpEx";
            this._grpEx.TabStop = false;
            // 
            // _txtExLayerUnit
            // 
            resources.ApplyResources(this._txtExLayerUnit, "_txtExLayerUnit");
            this._errorProvider1.SetError(this._txtExLayerUnit, resources.GetString("_txtExLayerUnit.Error"));
            this._helpProvider.SetHelpKeyword(this._txtExLayerUnit, resources.GetString("_txtExLayerUnit.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._txtExLayerUnit, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_txtExLayerUnit.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._txtExLayerUnit, resources.GetString("_txtExLayerUnit.HelpString"));
            this._errorProvider1.SetIconAlignment(this._txtExLayerUnit, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_txtExLayerUnit.IconAlignment"))));
            this._errorProvider1.SetIconPadding(this._txtExLayerUnit, ((int)(resources.GetObject("_txtExLayerUnit.IconPadding"))));
            this._txtExLayerUnit.Name = "_txtExLayerUnit";
            // 
            // _lblExLayerUnit
            // 
            resources.ApplyResources(this._lblExLayerUnit, "_lblExLayerUnit");
            this._errorProvider1.SetError(this._lblExLayerUnit, resources.GetString("_lblExLayerUnit.Error"));
            this._helpProvider.SetHelpKeyword(this._lblExLayerUnit, resources.GetString("_lblExLayerUnit.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._lblExLayerUnit, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_lblExLayerUnit.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._lblExLayerUnit, resources.GetString("_lblExLayerUnit.HelpString"));
            this._errorProvider1.SetIconAlignment(this._lblExLayerUnit, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_lblExLayerUnit.IconAlignment"))));
            this._errorProvider1.SetIconPadding(this._lblExLayerUnit, ((int)(resources.GetObject("_lblExLayerUnit.IconPadding"))));
            this._lblExLayerUnit.Name = "_lblExLayerUnit";
            // 
            // _lblExLayerHeight2
            // 
            resources.ApplyResources(this._lblExLayerHeight2, "_lblExLayerHeight2");
            this._errorProvider1.SetError(this._lblExLayerHeight2, resources.GetString("_lblExLayerHeight2.Error"));
            this._helpProvider.SetHelpKeyword(this._lblExLayerHeight2, resources.GetString("_lblExLayerHeight2.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._lblExLayerHeight2, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_lblExLayerHeight2.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._lblExLayerHeight2, resources.GetString("_lblExLayerHeight2.HelpString"));
            this._errorProvider1.SetIconAlignment(this._lblExLayerHeight2, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_lblExLayerHeight2.IconAlignment"))));
            this._errorProvider1.SetIconPadding(this._lblExLayerHeight2, ((int)(resources.GetObject("_lblExLayerHeight2.IconPadding"))));
            this._lblExLayerHeight2.Name = "_lblExLayerHeight2";
            // 
            // _cmbExLayerUnit
            // 
            resources.ApplyResources(this._cmbExLayerUnit, "_cmbExLayerUnit");
            this._cmbExLayerUnit.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this._cmbExLayerUnit.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this._cmbExLayerUnit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._errorProvider1.SetError(this._cmbExLayerUnit, resources.GetString("_cmbExLayerUnit.Error"));
            this._cmbExLayerUnit.FormattingEnabled = true;
            this._helpProvider.SetHelpKeyword(this._cmbExLayerUnit, resources.GetString("_cmbExLayerUnit.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._cmbExLayerUnit, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_cmbExLayerUnit.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._cmbExLayerUnit, resources.GetString("_cmbExLayerUnit.HelpString"));
            this._errorProvider1.SetIconAlignment(this._cmbExLayerUnit, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_cmbExLayerUnit.IconAlignment"))));
            this._errorProvider1.SetIconPadding(this._cmbExLayerUnit, ((int)(resources.GetObject("_cmbExLayerUnit.IconPadding"))));
            this._cmbExLayerUnit.Name = "_cmbExLayerUnit";
            // 
            // _chkUnitMeter
            // 
            resources.ApplyResources(this._chkUnitMeter, "_chkUnitMeter");
            this._chkUnitMeter.Checked = true;
            this._chkUnitMeter.CheckState = System.Windows.Forms.CheckState.Checked;
            this._errorProvider1.SetError(this._chkUnitMeter, resources.GetString("_chkUnitMeter.Error"));
            this._helpProvider.SetHelpKeyword(this._chkUnitMeter, resources.GetString("_chkUnitMeter.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._chkUnitMeter, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_chkUnitMeter.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._chkUnitMeter, resources.GetString("_chkUnitMeter.HelpString"));
            this._errorProvider1.SetIconAlignment(this._chkUnitMeter, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_chkUnitMeter.IconAlignment"))));
            this._errorProvider1.SetIconPadding(this._chkUnitMeter, ((int)(resources.GetObject("_chkUnitMeter.IconPadding"))));
            this._chkUnitMeter.Name = "_chkUnitMeter";
            this._chkUnitMeter.UseVisualStyleBackColor = true;
            // 
            // _chkExLayerHeight
            // 
            resources.ApplyResources(this._chkExLayerHeight, "_chkExLayerHeight");
            this._errorProvider1.SetError(this._chkExLayerHeight, resources.GetString("_chkExLayerHeight.Error"));
            this._helpProvider.SetHelpKeyword(this._chkExLayerHeight, resources.GetString("_chkExLayerHeight.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._chkExLayerHeight, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_chkExLayerHeight.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._chkExLayerHeight, resources.GetString("_chkExLayerHeight.HelpString"));
            this._errorProvider1.SetIconAlignment(this._chkExLayerHeight, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_chkExLayerHeight.IconAlignment"))));
            this._errorProvider1.SetIconPadding(this._chkExLayerHeight, ((int)(resources.GetObject("_chkExLayerHeight.IconPadding"))));
            this._chkExLayerHeight.Name = "_chkExLayerHeight";
            this._chkExLayerHeight.UseVisualStyleBackColor = true;
            // 
            // _nudExLayerCellNum
            // 
            resources.ApplyResources(this._nudExLayerCellNum, "_nudExLayerCellNum");
            this._nudExLayerCellNum.MaxValue = 9.2233720368547758E+18D;
            this._nudExLayerCellNum.MinValue = 0D;
            this._errorProvider1.SetError(this._nudExLayerCellNum, resources.GetString("_nudExLayerCellNum.Error"));
            this._helpProvider.SetHelpKeyword(this._nudExLayerCellNum, resources.GetString("_nudExLayerCellNum.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._nudExLayerCellNum, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_nudExLayerCellNum.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._nudExLayerCellNum, resources.GetString("_nudExLayerCellNum.HelpString"));
            this._errorProvider1.SetIconAlignment(this._nudExLayerCellNum, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_nudExLayerCellNum.IconAlignment"))));
            this._errorProvider1.SetIconPadding(this._nudExLayerCellNum, ((int)(resources.GetObject("_nudExLayerCellNum.IconPadding"))));
            this._nudExLayerCellNum.Name = "_nudExLayerCellNum";
            this._nudExLayerCellNum.Value = 1D;
            this._nudExLayerCellNum.ValueChanged += new System.EventHandler<System.EventArgs>(this.NudExLayerCell_ValueChanged);
            // 
            // _nudExLayerCellSize
            // 
            resources.ApplyResources(this._nudExLayerCellSize, "_nudExLayerCellSize");
            this._nudExLayerCellSize.IntegerOnly = true;
            this._nudExLayerCellSize.MaxValue = 9.2233720368547758E+18D;
            this._nudExLayerCellSize.MinValue = 0D;
            this._errorProvider1.SetError(this._nudExLayerCellSize, resources.GetString("_nudExLayerCellSize.Error"));
            this._helpProvider.SetHelpKeyword(this._nudExLayerCellSize, resources.GetString("_nudExLayerCellSize.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._nudExLayerCellSize, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_nudExLayerCellSize.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._nudExLayerCellSize, resources.GetString("_nudExLayerCellSize.HelpString"));
            this._errorProvider1.SetIconAlignment(this._nudExLayerCellSize, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_nudExLayerCellSize.IconAlignment"))));
            this._errorProvider1.SetIconPadding(this._nudExLayerCellSize, ((int)(resources.GetObject("_nudExLayerCellSize.IconPadding"))));
            this._nudExLayerCellSize.Name = "_nudExLayerCellSize";
            this._nudExLayerCellSize.Value = 10D;
            this._nudExLayerCellSize.ValueChanged += new System.EventHandler<System.EventArgs>(this.NudExLayerCell_ValueChanged);
            // 
            // _radExLayerCellNum
            // 
            resources.ApplyResources(this._radExLayerCellNum, "_radExLayerCellNum");
            this._errorProvider1.SetError(this._radExLayerCellNum, resources.GetString("_radExLayerCellNum.Error"));
            this._helpProvider.SetHelpKeyword(this._radExLayerCellNum, resources.GetString("_radExLayerCellNum.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._radExLayerCellNum, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_radExLayerCellNum.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._radExLayerCellNum, resources.GetString("_radExLayerCellNum.HelpString"));
            this._errorProvider1.SetIconAlignment(this._radExLayerCellNum, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_radExLayerCellNum.IconAlignment"))));
            this._errorProvider1.SetIconPadding(this._radExLayerCellNum, ((int)(resources.GetObject("_radExLayerCellNum.IconPadding"))));
            this._radExLayerCellNum.Name = "_radExLayerCellNum";
            this._radExLayerCellNum.UseVisualStyleBackColor = true;
            // 
            // _radExLayerCellSize
            // 
            resources.ApplyResources(this._radExLayerCellSize, "_radExLayerCellSize");
            this._radExLayerCellSize.Checked = true;
            this._errorProvider1.SetError(this._radExLayerCellSize, resources.GetString("_radExLayerCellSize.Error"));
            this._helpProvider.SetHelpKeyword(this._radExLayerCellSize, resources.GetString("_radExLayerCellSize.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._radExLayerCellSize, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_radExLayerCellSize.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._radExLayerCellSize, resources.GetString("_radExLayerCellSize.HelpString"));
            this._errorProvider1.SetIconAlignment(this._radExLayerCellSize, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_radExLayerCellSize.IconAlignment"))));
            this._errorProvider1.SetIconPadding(this._radExLayerCellSize, ((int)(resources.GetObject("_radExLayerCellSize.IconPadding"))));
            this._radExLayerCellSize.Name = "_radExLayerCellSize";
            this._radExLayerCellSize.TabStop = true;
            this._radExLayerCellSize.UseVisualStyleBackColor = true;
            // 
            // _tlpEx
            // 
            resources.ApplyResources(this._tlpEx, "_tlpEx");
            this._tlpEx.Controls.Add(this._grpEx, 0, 0);
            this._tlpEx.Controls.Add(this._grpSa, 1, 0);
            this._errorProvider1.SetError(this._tlpEx, resources.GetString("_tlpEx.Error"));
            this._helpProvider.SetHelpKeyword(this._tlpEx, resources.GetString("_tlpEx.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._tlpEx, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_tlpEx.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._tlpEx, resources.GetString("_tlpEx.HelpString"));
            this._errorProvider1.SetIconAlignment(this._tlpEx, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_tlpEx.IconAlignment"))));
            this._errorProvider1.SetIconPadding(this._tlpEx, ((int)(resources.GetObject("_tlpEx.IconPadding"))));
            this._tlpEx.Name = "_tlpEx";
            // 
            // _grpSa
            // 
            resources.ApplyResources(this._grpSa, "_grpSa");
            this._grpSa.Controls.Add(this._txtCustomSrType);
            this._grpSa.Controls.Add(this._lblCustomSrType);
            this._grpSa.Controls.Add(this._lblSrSa);
            this._grpSa.Controls.Add(this._cmbSrSa);
            this._grpSa.Controls.Add(this._chkExLayerSaBalance);
            this._grpSa.Controls.Add(this._chkSaBalance);
            this._grpSa.Controls.Add(this._nudExLayerSaHeight);
            this._grpSa.Controls.Add(this._nudSaHeight);
            this._grpSa.Controls.Add(this._radExLayerSaOrigin);
            this._grpSa.Controls.Add(this._radSaOrigin);
            this._errorProvider1.SetError(this._grpSa, resources.GetString("_grpSa.Error"));
            this._helpProvider.SetHelpKeyword(this._grpSa, resources.GetString("_grpSa.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._grpSa, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_grpSa.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._grpSa, resources.GetString("_grpSa.HelpString"));
            this._errorProvider1.SetIconAlignment(this._grpSa, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_grpSa.IconAlignment"))));
            this._errorProvider1.SetIconPadding(this._grpSa, ((int)(resources.GetObject("_grpSa.IconPadding"))));
            this._grpSa.Name = "_grpSa";
            this._grpSa.TabStop = false;
            // 
            // _txtCustomSrType
            // 
            resources.ApplyResources(this._txtCustomSrType, "_txtCustomSrType");
            this._errorProvider1.SetError(this._txtCustomSrType, resources.GetString("_txtCustomSrType.Error"));
            this._helpProvider.SetHelpKeyword(this._txtCustomSrType, resources.GetString("_txtCustomSrType.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._txtCustomSrType, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_txtCustomSrType.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._txtCustomSrType, resources.GetString("_txtCustomSrType.HelpString"));
            this._errorProvider1.SetIconAlignment(this._txtCustomSrType, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_txtCustomSrType.IconAlignment"))));
            this._errorProvider1.SetIconPadding(this._txtCustomSrType, ((int)(resources.GetObject("_txtCustomSrType.IconPadding"))));
            this._txtCustomSrType.Name = "_txtCustomSrType";
            // 
            // _lblCustomSrType
            // 
            resources.ApplyResources(this._lblCustomSrType, "_lblCustomSrType");
            this._errorProvider1.SetError(this._lblCustomSrType, resources.GetString("_lblCustomSrType.Error"));
            this._helpProvider.SetHelpKeyword(this._lblCustomSrType, resources.GetString("_lblCustomSrType.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._lblCustomSrType, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_lblCustomSrType.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._lblCustomSrType, resources.GetString("_lblCustomSrType.HelpString"));
            this._errorProvider1.SetIconAlignment(this._lblCustomSrType, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_lblCustomSrType.IconAlignment"))));
            this._errorProvider1.SetIconPadding(this._lblCustomSrType, ((int)(resources.GetObject("_lblCustomSrType.IconPadding"))));
            this._lblCustomSrType.Name = "_lblCustomSrType";
            // 
            // _lblSrSa
            // 
            resources.ApplyResources(this._lblSrSa, "_lblSrSa");
            this._errorProvider1.SetError(this._lblSrSa, resources.GetString("_lblSrSa.Error"));
            this._helpProvider.SetHelpKeyword(this._lblSrSa, resources.GetString("_lblSrSa.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._lblSrSa, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_lblSrSa.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._lblSrSa, resources.GetString("_lblSrSa.HelpString"));
            this._errorProvider1.SetIconAlignment(this._lblSrSa, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_lblSrSa.IconAlignment"))));
            this._errorProvider1.SetIconPadding(this._lblSrSa, ((int)(resources.GetObject("_lblSrSa.IconPadding"))));
            this._lblSrSa.Name = "_lblSrSa";
            // 
            // _cmbSrSa
            // 
            resources.ApplyResources(this._cmbSrSa, "_cmbSrSa");
            this._cmbSrSa.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this._cmbSrSa.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this._cmbSrSa.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._errorProvider1.SetError(this._cmbSrSa, resources.GetString("_cmbSrSa.Error"));
            this._cmbSrSa.FormattingEnabled = true;
            this._helpProvider.SetHelpKeyword(this._cmbSrSa, resources.GetString("_cmbSrSa.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._cmbSrSa, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_cmbSrSa.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._cmbSrSa, resources.GetString("_cmbSrSa.HelpString"));
            this._errorProvider1.SetIconAlignment(this._cmbSrSa, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_cmbSrSa.IconAlignment"))));
            this._errorProvider1.SetIconPadding(this._cmbSrSa, ((int)(resources.GetObject("_cmbSrSa.IconPadding"))));
            this._cmbSrSa.Name = "_cmbSrSa";
            // 
            // _chkExLayerSaBalance
            // 
            resources.ApplyResources(this._chkExLayerSaBalance, "_chkExLayerSaBalance");
            this._errorProvider1.SetError(this._chkExLayerSaBalance, resources.GetString("_chkExLayerSaBalance.Error"));
            this._helpProvider.SetHelpKeyword(this._chkExLayerSaBalance, resources.GetString("_chkExLayerSaBalance.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._chkExLayerSaBalance, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_chkExLayerSaBalance.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._chkExLayerSaBalance, resources.GetString("_chkExLayerSaBalance.HelpString"));
            this._errorProvider1.SetIconAlignment(this._chkExLayerSaBalance, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_chkExLayerSaBalance.IconAlignment"))));
            this._errorProvider1.SetIconPadding(this._chkExLayerSaBalance, ((int)(resources.GetObject("_chkExLayerSaBalance.IconPadding"))));
            this._chkExLayerSaBalance.Name = "_chkExLayerSaBalance";
            this._chkExLayerSaBalance.UseVisualStyleBackColor = true;
            // 
            // _chkSaBalance
            // 
            resources.ApplyResources(this._chkSaBalance, "_chkSaBalance");
            this._errorProvider1.SetError(this._chkSaBalance, resources.GetString("_chkSaBalance.Error"));
            this._helpProvider.SetHelpKeyword(this._chkSaBalance, resources.GetString("_chkSaBalance.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._chkSaBalance, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_chkSaBalance.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._chkSaBalance, resources.GetString("_chkSaBalance.HelpString"));
            this._errorProvider1.SetIconAlignment(this._chkSaBalance, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_chkSaBalance.IconAlignment"))));
            this._errorProvider1.SetIconPadding(this._chkSaBalance, ((int)(resources.GetObject("_chkSaBalance.IconPadding"))));
            this._chkSaBalance.Name = "_chkSaBalance";
            this._chkSaBalance.UseVisualStyleBackColor = true;
            // 
            // _nudExLayerSaHeight
            // 
            resources.ApplyResources(this._nudExLayerSaHeight, "_nudExLayerSaHeight");
            this._nudExLayerSaHeight.MaxValue = 9.2233720368547758E+18D;
            this._nudExLayerSaHeight.MinValue = 0D;
            this._errorProvider1.SetError(this._nudExLayerSaHeight, resources.GetString("_nudExLayerSaHeight.Error"));
            this._helpProvider.SetHelpKeyword(this._nudExLayerSaHeight, resources.GetString("_nudExLayerSaHeight.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._nudExLayerSaHeight, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_nudExLayerSaHeight.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._nudExLayerSaHeight, resources.GetString("_nudExLayerSaHeight.HelpString"));
            this._errorProvider1.SetIconAlignment(this._nudExLayerSaHeight, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_nudExLayerSaHeight.IconAlignment"))));
            this._errorProvider1.SetIconPadding(this._nudExLayerSaHeight, ((int)(resources.GetObject("_nudExLayerSaHeight.IconPadding"))));
            this._nudExLayerSaHeight.Name = "_nudExLayerSaHeight";
            this._nudExLayerSaHeight.Value = 1D;
            this._nudExLayerSaHeight.ValueChanged += new System.EventHandler<System.EventArgs>(this.NudSa_ValueChanged);
            // 
            // _nudSaHeight
            // 
            resources.ApplyResources(this._nudSaHeight, "_nudSaHeight");
            this._nudSaHeight.IntegerOnly = true;
            this._nudSaHeight.MaxValue = 9.2233720368547758E+18D;
            this._nudSaHeight.MinValue = 0D;
            this._errorProvider1.SetError(this._nudSaHeight, resources.GetString("_nudSaHeight.Error"));
            this._helpProvider.SetHelpKeyword(this._nudSaHeight, resources.GetString("_nudSaHeight.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._nudSaHeight, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_nudSaHeight.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._nudSaHeight, resources.GetString("_nudSaHeight.HelpString"));
            this._errorProvider1.SetIconAlignment(this._nudSaHeight, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_nudSaHeight.IconAlignment"))));
            this._errorProvider1.SetIconPadding(this._nudSaHeight, ((int)(resources.GetObject("_nudSaHeight.IconPadding"))));
            this._nudSaHeight.Name = "_nudSaHeight";
            this._nudSaHeight.Value = 10D;
            this._nudSaHeight.ValueChanged += new System.EventHandler<System.EventArgs>(this.NudSa_ValueChanged);
            // 
            // _radExLayerSaOrigin
            // 
            resources.ApplyResources(this._radExLayerSaOrigin, "_radExLayerSaOrigin");
            this._errorProvider1.SetError(this._radExLayerSaOrigin, resources.GetString("_radExLayerSaOrigin.Error"));
            this._helpProvider.SetHelpKeyword(this._radExLayerSaOrigin, resources.GetString("_radExLayerSaOrigin.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._radExLayerSaOrigin, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_radExLayerSaOrigin.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._radExLayerSaOrigin, resources.GetString("_radExLayerSaOrigin.HelpString"));
            this._errorProvider1.SetIconAlignment(this._radExLayerSaOrigin, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_radExLayerSaOrigin.IconAlignment"))));
            this._errorProvider1.SetIconPadding(this._radExLayerSaOrigin, ((int)(resources.GetObject("_radExLayerSaOrigin.IconPadding"))));
            this._radExLayerSaOrigin.Name = "_radExLayerSaOrigin";
            this._radExLayerSaOrigin.UseVisualStyleBackColor = true;
            // 
            // _radSaOrigin
            // 
            resources.ApplyResources(this._radSaOrigin, "_radSaOrigin");
            this._radSaOrigin.Checked = true;
            this._errorProvider1.SetError(this._radSaOrigin, resources.GetString("_radSaOrigin.Error"));
            this._helpProvider.SetHelpKeyword(this._radSaOrigin, resources.GetString("_radSaOrigin.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._radSaOrigin, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_radSaOrigin.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._radSaOrigin, resources.GetString("_radSaOrigin.HelpString"));
            this._errorProvider1.SetIconAlignment(this._radSaOrigin, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_radSaOrigin.IconAlignment"))));
            this._errorProvider1.SetIconPadding(this._radSaOrigin, ((int)(resources.GetObject("_radSaOrigin.IconPadding"))));
            this._radSaOrigin.Name = "_radSaOrigin";
            this._radSaOrigin.TabStop = true;
            this._radSaOrigin.UseVisualStyleBackColor = true;
            // 
            // _grpOriginLayer
            // 
            resources.ApplyResources(this._grpOriginLayer, "_grpOriginLayer");
            this._grpOriginLayer.Controls.Add(this._lblSelectFc3);
            this._grpOriginLayer.Controls.Add(this._cmbOriginLayer);
            this._grpOriginLayer.Controls.Add(this._chkUseSelection);
            this._grpOriginLayer.Controls.Add(this._lblOriginLayer);
            this._errorProvider1.SetError(this._grpOriginLayer, resources.GetString("_grpOriginLayer.Error"));
            this._helpProvider.SetHelpKeyword(this._grpOriginLayer, resources.GetString("_grpOriginLayer.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._grpOriginLayer, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_grpOriginLayer.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._grpOriginLayer, resources.GetString("_grpOriginLayer.HelpString"));
            this._errorProvider1.SetIconAlignment(this._grpOriginLayer, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_grpOriginLayer.IconAlignment"))));
            this._errorProvider1.SetIconPadding(this._grpOriginLayer, ((int)(resources.GetObject("_grpOriginLayer.IconPadding"))));
            this._grpOriginLayer.Name = "_grpOriginLayer";
            this._grpOriginLayer.TabStop = false;
            // 
            // _lblSelectFc3
            // 
            resources.ApplyResources(this._lblSelectFc3, "_lblSelectFc3");
            this._errorProvider1.SetError(this._lblSelectFc3, resources.GetString("_lblSelectFc3.Error"));
            this._helpProvider.SetHelpKeyword(this._lblSelectFc3, resources.GetString("_lblSelectFc3.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._lblSelectFc3, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_lblSelectFc3.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._lblSelectFc3, resources.GetString("_lblSelectFc3.HelpString"));
            this._errorProvider1.SetIconAlignment(this._lblSelectFc3, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_lblSelectFc3.IconAlignment"))));
            this._errorProvider1.SetIconPadding(this._lblSelectFc3, ((int)(resources.GetObject("_lblSelectFc3.IconPadding"))));
            this._lblSelectFc3.Name = "_lblSelectFc3";
            // 
            // _cmbOriginLayer
            // 
            resources.ApplyResources(this._cmbOriginLayer, "_cmbOriginLayer");
            this._cmbOriginLayer.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this._errorProvider1.SetError(this._cmbOriginLayer, resources.GetString("_cmbOriginLayer.Error"));
            this._helpProvider.SetHelpKeyword(this._cmbOriginLayer, resources.GetString("_cmbOriginLayer.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._cmbOriginLayer, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_cmbOriginLayer.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._cmbOriginLayer, resources.GetString("_cmbOriginLayer.HelpString"));
            this._errorProvider1.SetIconAlignment(this._cmbOriginLayer, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_cmbOriginLayer.IconAlignment"))));
            this._errorProvider1.SetIconPadding(this._cmbOriginLayer, ((int)(resources.GetObject("_cmbOriginLayer.IconPadding"))));
            this._cmbOriginLayer.Name = "_cmbOriginLayer";
            this._cmbOriginLayer.ShowEmptyLine = true;
            this._cmbOriginLayer.SelectedItemChanged += new System.EventHandler(this.CmbOriginLayer_SelectedItemChanged);
            // 
            // _chkUseSelection
            // 
            resources.ApplyResources(this._chkUseSelection, "_chkUseSelection");
            this._errorProvider1.SetError(this._chkUseSelection, resources.GetString("_chkUseSelection.Error"));
            this._helpProvider.SetHelpKeyword(this._chkUseSelection, resources.GetString("_chkUseSelection.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._chkUseSelection, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_chkUseSelection.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._chkUseSelection, resources.GetString("_chkUseSelection.HelpString"));
            this._errorProvider1.SetIconAlignment(this._chkUseSelection, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_chkUseSelection.IconAlignment"))));
            this._errorProvider1.SetIconPadding(this._chkUseSelection, ((int)(resources.GetObject("_chkUseSelection.IconPadding"))));
            this._chkUseSelection.Name = "_chkUseSelection";
            this._chkUseSelection.UseVisualStyleBackColor = true;
            // 
            // _lblOriginLayer
            // 
            resources.ApplyResources(this._lblOriginLayer, "_lblOriginLayer");
            this._errorProvider1.SetError(this._lblOriginLayer, resources.GetString("_lblOriginLayer.Error"));
            this._helpProvider.SetHelpKeyword(this._lblOriginLayer, resources.GetString("_lblOriginLayer.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._lblOriginLayer, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_lblOriginLayer.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._lblOriginLayer, resources.GetString("_lblOriginLayer.HelpString"));
            this._errorProvider1.SetIconAlignment(this._lblOriginLayer, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_lblOriginLayer.IconAlignment"))));
            this._errorProvider1.SetIconPadding(this._lblOriginLayer, ((int)(resources.GetObject("_lblOriginLayer.IconPadding"))));
            this._lblOriginLayer.Name = "_lblOriginLayer";
            // 
            // _errorProvider1
            // 
            this._errorProvider1.ContainerControl = this;
            resources.ApplyResources(this._errorProvider1, "_errorProvider1");
            // 
            // _nudLeftLowerX
            // 
            resources.ApplyResources(this._nudLeftLowerX, "_nudLeftLowerX");
            this._nudLeftLowerX.MinValue = 0D;
            this._errorProvider1.SetError(this._nudLeftLowerX, resources.GetString("_nudLeftLowerX.Error"));
            this._helpProvider.SetHelpKeyword(this._nudLeftLowerX, resources.GetString("_nudLeftLowerX.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._nudLeftLowerX, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_nudLeftLowerX.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._nudLeftLowerX, resources.GetString("_nudLeftLowerX.HelpString"));
            this._errorProvider1.SetIconAlignment(this._nudLeftLowerX, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_nudLeftLowerX.IconAlignment"))));
            this._errorProvider1.SetIconPadding(this._nudLeftLowerX, ((int)(resources.GetObject("_nudLeftLowerX.IconPadding"))));
            this._nudLeftLowerX.Name = "_nudLeftLowerX";
            this._nudLeftLowerX.Value = 0D;
            this._nudLeftLowerX.ValueChanged += new System.EventHandler<System.EventArgs>(this.Nud_ValueChanged);
            // 
            // _nudLeftLowerY
            // 
            resources.ApplyResources(this._nudLeftLowerY, "_nudLeftLowerY");
            this._nudLeftLowerY.MinValue = 0D;
            this._errorProvider1.SetError(this._nudLeftLowerY, resources.GetString("_nudLeftLowerY.Error"));
            this._helpProvider.SetHelpKeyword(this._nudLeftLowerY, resources.GetString("_nudLeftLowerY.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._nudLeftLowerY, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_nudLeftLowerY.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._nudLeftLowerY, resources.GetString("_nudLeftLowerY.HelpString"));
            this._errorProvider1.SetIconAlignment(this._nudLeftLowerY, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_nudLeftLowerY.IconAlignment"))));
            this._errorProvider1.SetIconPadding(this._nudLeftLowerY, ((int)(resources.GetObject("_nudLeftLowerY.IconPadding"))));
            this._nudLeftLowerY.Name = "_nudLeftLowerY";
            this._nudLeftLowerY.Value = 0D;
            this._nudLeftLowerY.ValueChanged += new System.EventHandler<System.EventArgs>(this.Nud_ValueChanged);
            // 
            // _nudYieldOffset
            // 
            resources.ApplyResources(this._nudYieldOffset, "_nudYieldOffset");
            this._nudYieldOffset.MinValue = 0D;
            this._errorProvider1.SetError(this._nudYieldOffset, resources.GetString("_nudYieldOffset.Error"));
            this._helpProvider.SetHelpKeyword(this._nudYieldOffset, resources.GetString("_nudYieldOffset.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._nudYieldOffset, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_nudYieldOffset.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._nudYieldOffset, resources.GetString("_nudYieldOffset.HelpString"));
            this._errorProvider1.SetIconAlignment(this._nudYieldOffset, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_nudYieldOffset.IconAlignment"))));
            this._errorProvider1.SetIconPadding(this._nudYieldOffset, ((int)(resources.GetObject("_nudYieldOffset.IconPadding"))));
            this._nudYieldOffset.Name = "_nudYieldOffset";
            this._nudYieldOffset.Value = 0D;
            this._nudYieldOffset.ValueChanged += new System.EventHandler<System.EventArgs>(this.Nud_ValueChanged);
            // 
            // _nudYieldResult
            // 
            resources.ApplyResources(this._nudYieldResult, "_nudYieldResult");
            this._errorProvider1.SetError(this._nudYieldResult, resources.GetString("_nudYieldResult.Error"));
            this._helpProvider.SetHelpKeyword(this._nudYieldResult, resources.GetString("_nudYieldResult.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._nudYieldResult, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_nudYieldResult.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._nudYieldResult, resources.GetString("_nudYieldResult.HelpString"));
            this._errorProvider1.SetIconAlignment(this._nudYieldResult, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_nudYieldResult.IconAlignment"))));
            this._errorProvider1.SetIconPadding(this._nudYieldResult, ((int)(resources.GetObject("_nudYieldResult.IconPadding"))));
            this._nudYieldResult.Name = "_nudYieldResult";
            this._nudYieldResult.Value = 0D;
            // 
            // _cmbDataSource
            // 
            resources.ApplyResources(this._cmbDataSource, "_cmbDataSource");
            this._cmbDataSource.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._errorProvider1.SetError(this._cmbDataSource, resources.GetString("_cmbDataSource.Error"));
            this._cmbDataSource.FormattingEnabled = true;
            this._helpProvider.SetHelpKeyword(this._cmbDataSource, resources.GetString("_cmbDataSource.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._cmbDataSource, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_cmbDataSource.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._cmbDataSource, resources.GetString("_cmbDataSource.HelpString"));
            this._errorProvider1.SetIconAlignment(this._cmbDataSource, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_cmbDataSource.IconAlignment"))));
            this._errorProvider1.SetIconPadding(this._cmbDataSource, ((int)(resources.GetObject("_cmbDataSource.IconPadding"))));
            this._cmbDataSource.Name = "_cmbDataSource";
            this._cmbDataSource.SelectedIndexChanged += new System.EventHandler(this.CmbDataSource_SelectedIndexChanged);
            // 
            // _grpDataSource
            // 
            resources.ApplyResources(this._grpDataSource, "_grpDataSource");
            this._grpDataSource.Controls.Add(this._lblDataSource);
            this._grpDataSource.Controls.Add(this._cmbDataSource);
            this._errorProvider1.SetError(this._grpDataSource, resources.GetString("_grpDataSource.Error"));
            this._helpProvider.SetHelpKeyword(this._grpDataSource, resources.GetString("_grpDataSource.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._grpDataSource, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_grpDataSource.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._grpDataSource, resources.GetString("_grpDataSource.HelpString"));
            this._errorProvider1.SetIconAlignment(this._grpDataSource, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_grpDataSource.IconAlignment"))));
            this._errorProvider1.SetIconPadding(this._grpDataSource, ((int)(resources.GetObject("_grpDataSource.IconPadding"))));
            this._grpDataSource.Name = "_grpDataSource";
            this._grpDataSource.TabStop = false;
            // 
            // _lblDataSource
            // 
            resources.ApplyResources(this._lblDataSource, "_lblDataSource");
            this._errorProvider1.SetError(this._lblDataSource, resources.GetString("_lblDataSource.Error"));
            this._helpProvider.SetHelpKeyword(this._lblDataSource, resources.GetString("_lblDataSource.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._lblDataSource, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_lblDataSource.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._lblDataSource, resources.GetString("_lblDataSource.HelpString"));
            this._errorProvider1.SetIconAlignment(this._lblDataSource, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_lblDataSource.IconAlignment"))));
            this._errorProvider1.SetIconPadding(this._lblDataSource, ((int)(resources.GetObject("_lblDataSource.IconPadding"))));
            this._lblDataSource.Name = "_lblDataSource";
            // 
            // _grpYield
            // 
            resources.ApplyResources(this._grpYield, "_grpYield");
            this._grpYield.Controls.Add(this._nudYieldOffset);
            this._grpYield.Controls.Add(this._radYieldRight);
            this._grpYield.Controls.Add(this._radYieldLeft);
            this._grpYield.Controls.Add(this._radYieldTop);
            this._grpYield.Controls.Add(this._lblYield);
            this._grpYield.Controls.Add(this._lblMark);
            this._grpYield.Controls.Add(this._nudYieldResult);
            this._grpYield.Controls.Add(this._nudLeftLowerY);
            this._grpYield.Controls.Add(this._nudLeftLowerX);
            this._errorProvider1.SetError(this._grpYield, resources.GetString("_grpYield.Error"));
            this._helpProvider.SetHelpKeyword(this._grpYield, resources.GetString("_grpYield.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._grpYield, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_grpYield.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._grpYield, resources.GetString("_grpYield.HelpString"));
            this._errorProvider1.SetIconAlignment(this._grpYield, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_grpYield.IconAlignment"))));
            this._errorProvider1.SetIconPadding(this._grpYield, ((int)(resources.GetObject("_grpYield.IconPadding"))));
            this._grpYield.Name = "_grpYield";
            this._grpYield.TabStop = false;
            // 
            // _radYieldRight
            // 
            resources.ApplyResources(this._radYieldRight, "_radYieldRight");
            this._errorProvider1.SetError(this._radYieldRight, resources.GetString("_radYieldRight.Error"));
            this._helpProvider.SetHelpKeyword(this._radYieldRight, resources.GetString("_radYieldRight.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._radYieldRight, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_radYieldRight.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._radYieldRight, resources.GetString("_radYieldRight.HelpString"));
            this._errorProvider1.SetIconAlignment(this._radYieldRight, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_radYieldRight.IconAlignment"))));
            this._errorProvider1.SetIconPadding(this._radYieldRight, ((int)(resources.GetObject("_radYieldRight.IconPadding"))));
            this._radYieldRight.Name = "_radYieldRight";
            this._radYieldRight.UseVisualStyleBackColor = true;
            // 
            // _radYieldLeft
            // 
            resources.ApplyResources(this._radYieldLeft, "_radYieldLeft");
            this._errorProvider1.SetError(this._radYieldLeft, resources.GetString("_radYieldLeft.Error"));
            this._helpProvider.SetHelpKeyword(this._radYieldLeft, resources.GetString("_radYieldLeft.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._radYieldLeft, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_radYieldLeft.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._radYieldLeft, resources.GetString("_radYieldLeft.HelpString"));
            this._errorProvider1.SetIconAlignment(this._radYieldLeft, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_radYieldLeft.IconAlignment"))));
            this._errorProvider1.SetIconPadding(this._radYieldLeft, ((int)(resources.GetObject("_radYieldLeft.IconPadding"))));
            this._radYieldLeft.Name = "_radYieldLeft";
            this._radYieldLeft.UseVisualStyleBackColor = true;
            // 
            // _radYieldTop
            // 
            resources.ApplyResources(this._radYieldTop, "_radYieldTop");
            this._radYieldTop.Checked = true;
            this._errorProvider1.SetError(this._radYieldTop, resources.GetString("_radYieldTop.Error"));
            this._helpProvider.SetHelpKeyword(this._radYieldTop, resources.GetString("_radYieldTop.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._radYieldTop, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_radYieldTop.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._radYieldTop, resources.GetString("_radYieldTop.HelpString"));
            this._errorProvider1.SetIconAlignment(this._radYieldTop, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_radYieldTop.IconAlignment"))));
            this._errorProvider1.SetIconPadding(this._radYieldTop, ((int)(resources.GetObject("_radYieldTop.IconPadding"))));
            this._radYieldTop.Name = "_radYieldTop";
            this._radYieldTop.TabStop = true;
            this._radYieldTop.UseVisualStyleBackColor = true;
            // 
            // _lblYield
            // 
            resources.ApplyResources(this._lblYield, "_lblYield");
            this._errorProvider1.SetError(this._lblYield, resources.GetString("_lblYield.Error"));
            this._helpProvider.SetHelpKeyword(this._lblYield, resources.GetString("_lblYield.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._lblYield, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_lblYield.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._lblYield, resources.GetString("_lblYield.HelpString"));
            this._errorProvider1.SetIconAlignment(this._lblYield, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_lblYield.IconAlignment"))));
            this._errorProvider1.SetIconPadding(this._lblYield, ((int)(resources.GetObject("_lblYield.IconPadding"))));
            this._lblYield.Name = "_lblYield";
            // 
            // _lblMark
            // 
            resources.ApplyResources(this._lblMark, "_lblMark");
            this._errorProvider1.SetError(this._lblMark, resources.GetString("_lblMark.Error"));
            this._helpProvider.SetHelpKeyword(this._lblMark, resources.GetString("_lblMark.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this._lblMark, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("_lblMark.HelpNavigator"))));
            this._helpProvider.SetHelpString(this._lblMark, resources.GetString("_lblMark.HelpString"));
            this._errorProvider1.SetIconAlignment(this._lblMark, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_lblMark.IconAlignment"))));
            this._errorProvider1.SetIconPadding(this._lblMark, ((int)(resources.GetObject("_lblMark.IconPadding"))));
            this._lblMark.Name = "_lblMark";
            // 
            // CreateFishnetForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.CancelButton = this._cancelButton;
            this.Controls.Add(this._grpYield);
            this.Controls.Add(this._grpDataSource);
            this.Controls.Add(this._grpOriginLayer);
            this.Controls.Add(this._tlpEx);
            this.Controls.Add(this._grpOrigin);
            this.Controls.Add(this._grpExistingLayer);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.HelpButton = false;
            this._helpProvider.SetHelpKeyword(this, resources.GetString("$this.HelpKeyword"));
            this._helpProvider.SetHelpNavigator(this, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("$this.HelpNavigator"))));
            this._helpProvider.SetHelpString(this, resources.GetString("$this.HelpString"));
            this.Name = "CreateFishnetForm";
            this.ShowInTaskbar = false;
            this.Controls.SetChildIndex(this._grpExistingLayer, 0);
            this.Controls.SetChildIndex(this._cancelButton, 0);
            this.Controls.SetChildIndex(this._okButton, 0);
            this.Controls.SetChildIndex(this._helpButton, 0);
            this.Controls.SetChildIndex(this._grpOrigin, 0);
            this.Controls.SetChildIndex(this._tlpEx, 0);
            this.Controls.SetChildIndex(this._grpOriginLayer, 0);
            this.Controls.SetChildIndex(this._grpDataSource, 0);
            this.Controls.SetChildIndex(this._grpYield, 0);
            this._grpExistingLayer.ResumeLayout(false);
            this._grpExistingLayer.PerformLayout();
            this._grpOrigin.ResumeLayout(false);
            this._grpOrigin.PerformLayout();
            this._tlpExtent.ResumeLayout(false);
            this._tlpExtent.PerformLayout();
            this._grpEx.ResumeLayout(false);
            this._grpEx.PerformLayout();
            this._tlpEx.ResumeLayout(false);
            this._grpSa.ResumeLayout(false);
            this._grpSa.PerformLayout();
            this._grpOriginLayer.ResumeLayout(false);
            this._grpOriginLayer.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider1)).EndInit();
            this._grpDataSource.ResumeLayout(false);
            this._grpDataSource.PerformLayout();
            this._grpYield.ResumeLayout(false);
            this._grpYield.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private GroupBox _grpExistingLayer;
        private NumericTextBox _nudExLayerHeight;
        private ComboBox _cmbExLayerSR;
        private CheckBox _chkExLayerBalance;
        private CheckBox _chkExLayerSR;
        private Button _btnExFcSelect;
        private TextBox _txtExLayerPath;
        private Label _lblExLayerHeight;
        private Label _lblExLayerSR;
        private Label _lblExLayerPath;
        private Label _lblExLayerPath2;
        private GroupBox _grpOrigin;
        private Label _lblLevel;
        private Label _lblSelectFc;
        private SmartComboBox _cmbSceneLevel;
        private TableLayoutPanel _tlpExtent;
        private NumericTextBox _nudExtentXmax;
        private NumericTextBox _nudExtentXmin;
        private NumericTextBox _nudExtentYmax;
        private NumericTextBox _nudExtentYmin;
        private Label _lblExtentXmax;
        private Label _lblExtentYmin;
        private Label _lblExtentYmax;
        private Label _lblExtentXmin;
        private Label _lblExtent;
        private Label _lblSelectFc2;
        private TextBox _txtOriginLayer;
        private Button _btnSelectOriginFc;
        private ComboBox _cmbOriginLevel;
        private GroupBox _grpEx;
        private ComboBox _cmbExLayerUnit;
        private CheckBox _chkUnitMeter;
        private CheckBox _chkExLayerHeight;
        private NumericTextBox _nudExLayerCellNum;
        private NumericTextBox _nudExLayerCellSize;
        private RadioButton _radExLayerCellNum;
        private RadioButton _radExLayerCellSize;
        private TextBox _txtExLayerUnit;
        private Label _lblExLayerUnit;
        private Label _lblExLayerHeight2;

        private TableLayoutPanel _tlpEx;
        private GroupBox _grpSa;
        private TextBox _txtCustomSrType;
        private Label _lblCustomSrType;
        private Label _lblSrSa;
        private ComboBox _cmbSrSa;
        private CheckBox _chkExLayerSaBalance;
        private CheckBox _chkSaBalance;
        private NumericTextBox _nudExLayerSaHeight;
        private NumericTextBox _nudSaHeight;
        private RadioButton _radExLayerSaOrigin;
        private RadioButton _radSaOrigin;
        private ErrorProvider _errorProvider1;
        private GroupBox _grpOriginLayer;
        private Label _lblSelectFc3;
        private FeatureLayerSelector _cmbOriginLayer;
        private CheckBox _chkUseSelection;
        private Label _lblOriginLayer;
        private NumericTextBox _nudLeftLowerX;
        private NumericTextBox _nudLeftLowerY;
        private NumericTextBox _nudYieldOffset;
        private NumericTextBox _nudYieldResult;
        private ComboBox _cmbDataSource;
        private GroupBox _grpDataSource;
        private Label _lblDataSource;
        private GroupBox _grpYield;
        private RadioButton _radYieldRight;
        private RadioButton _radYieldLeft;
        private RadioButton _radYieldTop;
        private Label _lblYield;
        private Label _lblMark;
    }
}
