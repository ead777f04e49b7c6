namespace SoldeVik.Common.UI
{
	partial class FieldsSelectorControl
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FieldsSelectorControl));
            this._layoutActions = new System.Windows.Forms.TableLayoutPanel();
            this._lblFieldsCount = new System.Windows.Forms.Label();
            this._btnInverteSelection = new System.Windows.Forms.Button();
            this._btnSelectNone = new System.Windows.Forms.Button();
            this._btnSelectAll = new System.Windows.Forms.Button();
            this._lvwFields = new System.Windows.Forms.ListView();
            this._columnFieldName = new System.Windows.Forms.ColumnHeader();
            this._columnFieldType = new System.Windows.Forms.ColumnHeader();
            this._columnFieldAlias = new System.Windows.Forms.ColumnHeader();
            this._helpProvider = new ObriNo.UI.Controls.SmartHelpProvider();
            this._layoutActions.SuspendLayout();
            this.SuspendLayout();
            // 
            // _layoutActions
            // 
            resources.ApplyResources(this._layoutActions, "_layoutActions");
            this._layoutActions.Controls.Add(this._lblFieldsCount, 0, 0);
            this._layoutActions.Controls.Add(this._btnInverteSelection, 2, 1);
            this._layoutActions.Controls.Add(this._btnSelectNone, 1, 1);
            this._layoutActions.Controls.Add(this._btnSelectAll, 0, 1);
            this._layoutActions.Name = "_layoutActions";
            // 
            // _lblFieldsCount
            // 
            this._layoutActions.SetColumnSpan(this._lblFieldsCount, 3);
            resources.ApplyResources(this._lblFieldsCount, "_lblFieldsCount");
            this._lblFieldsCount.AutoEllipsis = true;
            this._helpProvider.SetHelpString(this._lblFieldsCount, resources.GetString("_lblFieldsCount.HelpString"));
            this._lblFieldsCount.Name = "_lblFieldsCount";
            // 
            // _btnInverteSelection
            // 
            resources.ApplyResources(this._btnInverteSelection, "_btnInverteSelection");
            this._helpProvider.SetHelpString(this._btnInverteSelection, resources.GetString("_btnInverteSelection.HelpString"));
            this._btnInverteSelection.Name = "_btnInverteSelection";
            this._btnInverteSelection.UseVisualStyleBackColor = true;
            this._btnInverteSelection.Click += new System.EventHandler(this.OnInverteSelectionClick);
            // 
            // _btnSelectNone
            // 
            resources.ApplyResources(this._btnSelectNone, "_btnSelectNone");
            this._helpProvider.SetHelpString(this._btnSelectNone, resources.GetString("_btnSelectNone.HelpString"));
            this._btnSelectNone.Name = "_btnSelectNone";
            this._btnSelectNone.UseVisualStyleBackColor = true;
            this._btnSelectNone.Click += new System.EventHandler(this.OnSelectNoneClick);
            // 
            // _btnSelectAll
            // 
            resources.ApplyResources(this._btnSelectAll, "_btnSelectAll");
            this._helpProvider.SetHelpString(this._btnSelectAll, resources.GetString("_btnSelectAll.HelpString"));
            this._btnSelectAll.Name = "_btnSelectAll";
            this._btnSelectAll.UseVisualStyleBackColor = true;
            this._btnSelectAll.Click += new System.EventHandler(this.OnSelectAllClick);
            // 
            // _lvwFields
            // 
            this._lvwFields.AllowColumnReorder = true;
            resources.ApplyResources(this._lvwFields, "_lvwFields");
            this._lvwFields.CheckBoxes = true;
            this._lvwFields.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this._columnFieldName,
            this._columnFieldType,
            this._columnFieldAlias});
            this._lvwFields.FullRowSelect = true;
            this._helpProvider.SetHelpString(this._lvwFields, resources.GetString("_lvwFields.HelpString"));
            this._lvwFields.HideSelection = false;
            this._lvwFields.Name = "_lvwFields";
            this._lvwFields.UseCompatibleStateImageBehavior = false;
            this._lvwFields.View = System.Windows.Forms.View.Details;
            this._lvwFields.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.OnColumnClick);
            this._lvwFields.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.OnItemCheck);
            // 
            // _columnFieldName
            // 
            resources.ApplyResources(this._columnFieldName, "_columnFieldName");
            // 
            // _columnFieldType
            // 
            resources.ApplyResources(this._columnFieldType, "_columnFieldType");
            // 
            // _columnFieldAlias
            // 
            resources.ApplyResources(this._columnFieldAlias, "_columnFieldAlias");
            // 
            // FieldsSelectorControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this._layoutActions);
            this.Controls.Add(this._lvwFields);
            this.Name = "FieldsSelectorControl";
            resources.ApplyResources(this, "$this");
            this._layoutActions.ResumeLayout(false);
            this._layoutActions.PerformLayout();
            this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.TableLayoutPanel _layoutActions;
		private System.Windows.Forms.Label _lblFieldsCount;
		private System.Windows.Forms.Button _btnInverteSelection;
		private System.Windows.Forms.Button _btnSelectNone;
		private System.Windows.Forms.Button _btnSelectAll;
		private System.Windows.Forms.ListView _lvwFields;
		private System.Windows.Forms.ColumnHeader _columnFieldName;
		private System.Windows.Forms.ColumnHeader _columnFieldType;
		private System.Windows.Forms.ColumnHeader _columnFieldAlias;
		protected ObriNo.UI.Controls.SmartHelpProvider _helpProvider;
	}
}
