/*
 * Edits one SV_OperationMetadata in a WinForms panel: text boxes for name, invocation name and
 * description, a checked drop-down of DCPList codes, and three single-column grids for connect
 * points, dependencies and parameters. SetMetadata clears the panel and loads an object; each grid
 * row shows a name and keeps the source object in its Tag. GetMetadata builds a new object from
 * the controls and those Tags. Clicking a grid cell opens a modal editor for that row's object;
 * the dependency editor is this same panel type, so dependencies can be edited in nested dialogs.
 * SubscribeToChangeData hooks one handler to control edits, and the click handlers raise it after
 * an accepted dialog edit.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Metadata.Standards.NAP.AL;
using Metadata.Standards.NAP.General;
using MetadataEditor.Common.Utils;
using SoldeVik.IxdaVan;
using SoldeVik.IxdaVan.UI.Common;
using SoldeVik.IxdaVan.UI.WinFormsControls;
using IxdaVan;
namespace Metadata.Standards.NAP.UI.Panels
{
    public class SV_OperationMetadataPanel
        : UserControl
    {
        /// <summary>
        /// Holds the handler from the latest SubscribeToChangeData call and is null until then; the
        /// three CellContentClick handlers invoke it, because replacing a row's Tag and cell value
        /// raises no event the grids are subscribed to.
        /// </summary>
        private EventHandler _onChangeData;
        private System.ComponentModel.IContainer components;
        private ErrorProvider errorProvider;
        private Label lbl_operationName;
        private TextBox txt_operationName;
        private TextBox txt_invocationName;
        private Label lbl_invocationName;
        private Label lbl_operationDescription;
        private TextBox txt_operationDescription;
        private DataGridView gv_connectPoint;
        private DataGridViewTextButtonColumn col_names;
        private DataGridView gv_dependsOn;
        private DataGridView gv_parameters;
        private DataGridViewTextButtonColumn col_parameters;
        private DataGridViewTextButtonColumn col_dependsOn;
        private StringComposerBox cb_dcp;
        private Label lbl_DCP;

        public SV_OperationMetadataPanel()
        {
            InitializeComponent();
            // Adds one item per DCPList.Codes value, with display text from DCPList.GetName;
            // SetMetadata and GetMetadata work on these items.
            StringComposerBox.FillByEnum<DCPList.Codes>(cb_dcp, DCPList.GetName);
        }

        /// <summary>
        /// If a handler is subscribed, clearing the rows and text here raises RowsRemoved and
        /// TextChanged, so the handler fires.
        /// </summary>
        public void Cleanup()
        {

            txt_operationName.Text = string.Empty;
            txt_invocationName.Text = string.Empty;
            txt_operationDescription.Text = string.Empty;
            gv_parameters.Rows.Clear();
            gv_connectPoint.Rows.Clear();
            cb_dcp.SetAllItemCheck(false);
            gv_dependsOn.Rows.Clear();
        }

        /// <summary>
        /// Cleanup runs first so rows from a previous object don't accumulate. Each loaded row
        /// keeps the loaded object in its Tag, so GetMetadata hands back those same references
        /// unless a dialog replaced them.
        /// </summary>
        public void SetMetadata(SV_OperationMetadata data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            Cleanup();
            txt_operationName.Text = data.OperationName;
            foreach (DCPList dcpList in data.DCP)
            {
                // A new ComboBoxItem wrapping the code is passed, so whether a box gets checked
                // depends on how StringComposerBox matches it against the items added in the
                // constructor.
                cb_dcp.SetItemChecked(new ComboBoxItem<DCPList.Codes>(dcpList.Code), true);
            }
            txt_operationDescription.Text = data.OperationDescription;
            txt_invocationName.Text = data.InvocationName;
            foreach (CI_OnlineResource result in data.ConnectPoint)
            {
                int index = gv_connectPoint.Rows.Add(result.Name);
                gv_connectPoint.Rows[index].Tag = result;
            }
            foreach (SV_OperationMetadata omd in data.DependsOn)
            {
                int index = gv_dependsOn.Rows.Add(omd.OperationName);
                gv_dependsOn.Rows[index].Tag = omd;
            }
            foreach (SV_Parameter parameter in data.Parameters)
            {
                int index = gv_parameters.Rows.Add(parameter.Name.AName);
                gv_parameters.Rows[index].Tag = parameter;
            }
        }

        /// <summary>
        /// Returns a fresh object on every call; only its three lists are filled from row Tags,
        /// which are the objects loaded or produced by the row dialogs.
        /// </summary>
        public SV_OperationMetadata GetMetadata()
        {
            SV_OperationMetadata result = new SV_OperationMetadata();

            result.OperationName = txt_operationName.Text;
            foreach (object obj in cb_dcp.CheckedItems)
            {
                // The cast holds for the items the constructor adds through FillByEnum.
                ComboBoxItem<DCPList.Codes> cbItem = (ComboBoxItem<DCPList.Codes>)obj;
                result.DCP.Add(new DCPList(cbItem.Value));
            }
            result.OperationDescription = txt_operationDescription.Text;
            result.InvocationName = txt_invocationName.Text;

            foreach (DataGridViewRow row in gv_connectPoint.Rows)
            {
                // The grid's placeholder row for new entries has no Tag and is skipped; rows added
                // by the click handlers do carry a Tag.
                if (!row.IsNewRow)
                {
                    result.ConnectPoint.Add((CI_OnlineResource)row.Tag);
                }
            }
            foreach (DataGridViewRow row in gv_dependsOn.Rows)
            {
                if (!row.IsNewRow)
                {
                    result.DependsOn.Add((SV_OperationMetadata)row.Tag);
                }
            }
            foreach (DataGridViewRow row in gv_parameters.Rows)
            {
                if (!row.IsNewRow)
                {
                    result.Parameters.Add((SV_Parameter)row.Tag);
                }
            }
            return result;
        }

        /// <summary>
        /// Pairs each label with its input under one tooltip resource; each grid gets its text both
        /// as the main help and as the single entry of the array.
        /// </summary>
        public void InitHelpProvider(HelpProvider helper)
        {
            Gui.InitHelpText(helper, lbl_operationName, txt_operationName, Resources.panel_toolTip_name);
            Gui.InitHelpText(helper, lbl_operationDescription, txt_operationDescription, Resources.panel_toolTip_description);
            Gui.InitHelpText(helper, lbl_invocationName, txt_invocationName, Resources.panel_toolTip_invocationName);
            Gui.InitHelpText(helper, lbl_DCP, cb_dcp, Resources.panel_toolTip_dcp);

            //---- Kontextová nápověda pro tabulky
            Gui.InitHelpText(helper, gv_parameters, Resources.panel_toolTip_parameters, new[] { Resources.panel_toolTip_parameters });
            Gui.InitHelpText(helper, gv_connectPoint, Resources.panel_toolTip_connectPoint, new[] { Resources.panel_toolTip_connectPoint });
            Gui.InitHelpText(helper, gv_dependsOn, Resources.panel_toolTip_dependsOn, new[] { Resources.panel_toolTip_dependsOn });
        }

        /// <summary>
        /// Each call replaces _onChangeData, but the event hookups use +=, so a second call leaves
        /// both handlers on the control events. Only the latest handler gets the notifications
        /// raised after dialog edits.
        /// </summary>
        public void SubscribeToChangeData(EventHandler handler)
        {
            _onChangeData = handler;
            txt_operationName.TextChanged += handler;
            txt_operationDescription.TextChanged += handler;
            txt_invocationName.TextChanged += handler;
            // Converts the EventHandler to the ItemCheck delegate type; ItemCheck fires before the
            // check state actually changes.
            cb_dcp.ItemCheck += new ItemCheckEventHandler(handler);
            addRemoveRowsCheck(gv_connectPoint, handler);
            addRemoveRowsCheck(gv_dependsOn, handler);
            addRemoveRowsCheck(gv_parameters, handler);
        }

        /// <summary>
        /// Wired to txt_operationName.Validating in InitializeComponent; e.Cancel is never set, so
        /// focus can leave the box whatever the check finds.
        /// </summary>
        private void operationName_Validating(object sender, CancelEventArgs e)
        {
            Validators.ValidateEmptyString(sender as Control, errorProvider);
        }

        /// <summary>
        /// Despite its name, InitializeComponent wires this handler only to
        /// gv_connectPoint.Validating.
        /// </summary>
        private void gv_dependsOn_Validating(object sender, CancelEventArgs e)
        {
            Validators.ValidateEmptyDataGridView(sender as DataGridView, errorProvider);
        }

        /// <summary>
        /// Negative indices come from header cells (row -1 or column -1), which have no row object
        /// to edit.
        /// </summary>
        private void gv_connectPoint_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            int index = e.RowIndex;
            if (index < 0)
            {
                return;
            }
            if (e.ColumnIndex < 0)
            {
                return;
            }
            DataGridViewRow row = gv_connectPoint.Rows[e.RowIndex];
            // Clicking the placeholder row first adds a real row with empty text and a new empty
            // CI_OnlineResource, so the dialog has an object to edit. Rows.Add raises RowsAdded,
            // and the row stays, blank, if the dialog is cancelled.
            if (row.IsNewRow)
            {
                row = gv_connectPoint.Rows[gv_connectPoint.Rows.Add(string.Empty)];
                row.Tag = new CI_OnlineResource();
                gv_connectPoint.ClearSelection();
                row.Selected = true;
            }

            CI_OnlineResource data = row.Tag as CI_OnlineResource;
            OnlineResourcePanel editor = new OnlineResourcePanel();
            using (var form = DialogFactory.nq(editor))
            {
                form.Text = Resources.panel_OnlineResource_title;
                editor.SetMetadata(data);
                // The counter is subscribed after editor.SetMetadata, so events raised while
                // loading the dialog don't count; only the user's edits inside the dialog raise it
                // above zero.
                int onChangeIteration = 0;
                editor.SubscribeToChangeData((o, evArgs) =>
                {
                    onChangeIteration++;
                });
                // The row is updated only when OK is pressed and at least one edit happened;
                // otherwise it keeps its current Tag, including the empty object created above.
                if (form.ShowDialog() == DialogResult.OK)
                {
                    if (onChangeIteration > 0)
                    {
                        // GetMetadata returns a new object, so the row's Tag is replaced, not
                        // changed in place, and the cell text is refreshed from the new Name.
                        data = editor.GetMetadata();
                        row.Cells[0].Value = data.Name;
                        row.Tag = data;
                        if (_onChangeData != null)
                        {
                            _onChangeData(this, EventArgs.Empty);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same flow as the connect-point handler, but for dependency rows holding
        /// SV_OperationMetadata.
        /// </summary>
        private void gv_dependsOn_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            int rowIndex = e.RowIndex;
            if (rowIndex < 0)
            {
                return;
            }
            if (e.ColumnIndex < 0)
            {
                return;
            }
            DataGridViewRow row = gv_dependsOn.Rows[e.RowIndex];
            if (row.IsNewRow)
            {
                row = gv_dependsOn.Rows[gv_dependsOn.Rows.Add(string.Empty)];
                row.Tag = new SV_OperationMetadata();
                gv_dependsOn.ClearSelection();
                row.Selected = true;
            }

            SV_OperationMetadata data = row.Tag as SV_OperationMetadata;
            // The dependency editor is another instance of this panel, so its own dependsOn grid
            // can open further nested dialogs.
            SV_OperationMetadataPanel editor = new SV_OperationMetadataPanel();
            using (var form = DialogFactory.nq(editor))
            {
                form.Text = Resources.panel_SV_OperationMetadata_title;
                editor.SetMetadata(data);
                int onChangeIteration = 0;
                editor.SubscribeToChangeData((o, evArgs) =>
                {
                    onChangeIteration++;
                });
                if (form.ShowDialog() == DialogResult.OK)
                {
                    if (onChangeIteration > 0)
                    {
                        data = editor.GetMetadata();
                        row.Cells[0].Value = data.OperationName;
                        row.Tag = data;
                        if (_onChangeData != null)
                        {
                            _onChangeData(this, EventArgs.Empty);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same flow again for parameter rows holding SV_Parameter; the cell shows Name.AName.
        /// </summary>
        private void gv_parameters_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            int rowIndex = e.RowIndex;
            if (rowIndex < 0)
            {
                return;
            }
            if (e.ColumnIndex < 0)
            {
                return;
            }
            DataGridViewRow row = gv_parameters.Rows[e.RowIndex];
            if (row.IsNewRow)
            {
                row = gv_parameters.Rows[gv_parameters.Rows.Add(string.Empty)];
                row.Tag = new SV_Parameter();
                gv_parameters.ClearSelection();
                row.Selected = true;
            }

            SV_Parameter data = row.Tag as SV_Parameter;
            SV_ParameterPanel editor = new SV_ParameterPanel();
            using (var form = DialogFactory.nq(editor))
            {
                form.Text = Resources.panel_SV_Parameter_title;
                editor.SetMetadata(data);
                int onChangeIteration = 0;
                editor.SubscribeToChangeData((o, evArgs) =>
                {
                    onChangeIteration++;
                });
                if (form.ShowDialog() == DialogResult.OK)
                {
                    if (onChangeIteration > 0)
                    {
                        data = editor.GetMetadata();
                        row.Cells[0].Value = data.Name.AName;
                        row.Tag = data;
                        if (_onChangeData != null)
                        {
                            _onChangeData(this, EventArgs.Empty);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Wraps the EventHandler in the row-added and row-removed delegate types, so that adding
        /// or removing grid rows raises the change handler.
        /// </summary>
        private static void addRemoveRowsCheck(DataGridView dgv, EventHandler onChangeData)
        {
            dgv.RowsAdded += new DataGridViewRowsAddedEventHandler(onChangeData);
            dgv.RowsRemoved += new DataGridViewRowsRemovedEventHandler(onChangeData);
        }
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The designer container owns errorProvider; disposing it here releases that component
            // together with the panel.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(SV_OperationMetadataPanel));
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.txt_operationName = new System.Windows.Forms.TextBox();
            this.txt_invocationName = new System.Windows.Forms.TextBox();
            this.gv_connectPoint = new System.Windows.Forms.DataGridView();
            this.col_names = new SoldeVik.IxdaVan.UI.WinFormsControls.DataGridViewTextButtonColumn();
            this.lbl_operationName = new System.Windows.Forms.Label();
            this.lbl_invocationName = new System.Windows.Forms.Label();
            this.txt_operationDescription = new System.Windows.Forms.TextBox();
            this.lbl_operationDescription = new System.Windows.Forms.Label();
            this.gv_dependsOn = new System.Windows.Forms.DataGridView();
            this.col_dependsOn = new SoldeVik.IxdaVan.UI.WinFormsControls.DataGridViewTextButtonColumn();
            this.gv_parameters = new System.Windows.Forms.DataGridView();
            this.col_parameters = new SoldeVik.IxdaVan.UI.WinFormsControls.DataGridViewTextButtonColumn();
            this.lbl_DCP = new System.Windows.Forms.Label();
            this.cb_dcp = new SoldeVik.IxdaVan.UI.WinFormsControls.StringComposerBox();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gv_connectPoint)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gv_dependsOn)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gv_parameters)).BeginInit();
            this.SuspendLayout();
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // txt_operationName
            // 
            resources.ApplyResources(this.txt_operationName, "txt_operationName");
            this.errorProvider.SetIconAlignment(this.txt_operationName, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("errorProvider.IconAlignment"))));
            this.txt_operationName.Name = "txt_operationName";
            this.txt_operationName.Validating += new System.ComponentModel.CancelEventHandler(this.operationName_Validating);
            // 
            // txt_invocationName
            // 
            resources.ApplyResources(this.txt_invocationName, "txt_invocationName");
            this.errorProvider.SetIconAlignment(this.txt_invocationName, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("txt_invocationName.IconAlignment"))));
            this.txt_invocationName.Name = "txt_invocationName";
            // 
            // gv_connectPoint
            // 
            resources.ApplyResources(this.gv_connectPoint, "gv_connectPoint");
            this.gv_connectPoint.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.gv_connectPoint.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.col_names});
            this.errorProvider.SetIconAlignment(this.gv_connectPoint, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("gv_connectPoint.IconAlignment"))));
            this.gv_connectPoint.MultiSelect = false;
            this.gv_connectPoint.Name = "gv_connectPoint";
            this.gv_connectPoint.Validating += new System.ComponentModel.CancelEventHandler(this.gv_dependsOn_Validating);
            this.gv_connectPoint.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.gv_connectPoint_CellContentClick);
            // 
            // col_names
            // 
            this.col_names.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.col_names, "col_names");
            this.col_names.Name = "col_names";
            // 
            // lbl_operationName
            // 
            resources.ApplyResources(this.lbl_operationName, "lbl_operationName");
            this.lbl_operationName.Name = "lbl_operationName";
            // 
            // lbl_invocationName
            // 
            resources.ApplyResources(this.lbl_invocationName, "lbl_invocationName");
            this.lbl_invocationName.Name = "lbl_invocationName";
            // 
            // txt_operationDescription
            // 
            resources.ApplyResources(this.txt_operationDescription, "txt_operationDescription");
            this.txt_operationDescription.Name = "txt_operationDescription";
            // 
            // lbl_operationDescription
            // 
            resources.ApplyResources(this.lbl_operationDescription, "lbl_operationDescription");
            this.lbl_operationDescription.Name = "lbl_operationDescription";
            // 
            // gv_dependsOn
            // 
            resources.ApplyResources(this.gv_dependsOn, "gv_dependsOn");
            this.gv_dependsOn.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.gv_dependsOn.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.col_dependsOn});
            this.gv_dependsOn.MultiSelect = false;
            this.gv_dependsOn.Name = "gv_dependsOn";
            this.gv_dependsOn.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.gv_dependsOn_CellContentClick);
            // 
            // col_dependsOn
            // 
            this.col_dependsOn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.col_dependsOn, "col_dependsOn");
            this.col_dependsOn.Name = "col_dependsOn";
            // 
            // gv_parameters
            // 
            resources.ApplyResources(this.gv_parameters, "gv_parameters");
            this.gv_parameters.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.gv_parameters.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.col_parameters});
            this.gv_parameters.MultiSelect = false;
            this.gv_parameters.Name = "gv_parameters";
            this.gv_parameters.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.gv_parameters_CellContentClick);
            // 
            // col_parameters
            // 
            this.col_parameters.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.col_parameters, "col_parameters");
            this.col_parameters.Name = "col_parameters";
            // 
            // lbl_DCP
            // 
            resources.ApplyResources(this.lbl_DCP, "lbl_DCP");
            this.lbl_DCP.Name = "lbl_DCP";
            // 
            // cb_dcp
            // 
            resources.ApplyResources(this.cb_dcp, "cb_dcp");
            this.cb_dcp.DropDownHeight = 1;
            this.cb_dcp.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cb_dcp.FormattingEnabled = true;
            this.cb_dcp.Name = "cb_dcp";
            this.cb_dcp.Separator = ", ";
            // 
            // SV_OperationMetadataPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.cb_dcp);
            this.Controls.Add(this.lbl_DCP);
            this.Controls.Add(this.gv_parameters);
            this.Controls.Add(this.gv_dependsOn);
            this.Controls.Add(this.gv_connectPoint);
            this.Controls.Add(this.txt_invocationName);
            this.Controls.Add(this.lbl_operationDescription);
            this.Controls.Add(this.lbl_invocationName);
            this.Controls.Add(this.txt_operationDescription);
            this.Controls.Add(this.txt_operationName);
            this.Controls.Add(this.lbl_operationName);
            this.Name = "SV_OperationMetadataPanel";
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gv_connectPoint)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gv_dependsOn)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gv_parameters)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
