namespace BriteTra.UI.Controls
{
    partial class SetFileName
    {
        /// <summary> 
        /// Требуется переменная конструктора.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Освободить все используемые ресурсы.
        /// </summary>
        /// <param name="disposing">Истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Код, автоматически созданный конструктором компонентов

        /// <summary> 
        /// Обязательный метод для поддержки конструктора - не изменяйте 
        /// содержимое данного метода при помощи редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SetFileName));
            this.label1 = new System.Windows.Forms.Label();
            this.fileNameTextBox = new System.Windows.Forms.TextBox();
            this.fileOpenButton = new System.Windows.Forms.Button();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.typeOnlyNameCheckBox = new System.Windows.Forms.CheckBox();
            this.smartHelpProvider1 = new ObriNo.UI.Controls.SmartHelpProvider();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // fileNameTextBox
            // 
            resources.ApplyResources(this.fileNameTextBox, "fileNameTextBox");
            this.fileNameTextBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.fileNameTextBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.FileSystem;
            this.smartHelpProvider1.SetHelpString(this.fileNameTextBox, resources.GetString("fileNameTextBox.HelpString"));
            this.fileNameTextBox.Name = "fileNameTextBox";
            // 
            // fileOpenButton
            // 
            resources.ApplyResources(this.fileOpenButton, "fileOpenButton");
            this.fileOpenButton.BackgroundImage = global::BriteTra.Properties.Resources.dcm;
            this.smartHelpProvider1.SetHelpString(this.fileOpenButton, resources.GetString("fileOpenButton.HelpString"));
            this.fileOpenButton.Name = "fileOpenButton";
            this.fileOpenButton.UseVisualStyleBackColor = true;
            this.fileOpenButton.Click += new System.EventHandler(this.OnFileOpenButtonClick);
            // 
            // saveFileDialog1
            // 
            resources.ApplyResources(this.saveFileDialog1, "saveFileDialog1");
            this.saveFileDialog1.SupportMultiDottedExtensions = true;
            // 
            // typeOnlyNameCheckBox
            // 
            resources.ApplyResources(this.typeOnlyNameCheckBox, "typeOnlyNameCheckBox");
            this.typeOnlyNameCheckBox.AutoEllipsis = true;
            this.smartHelpProvider1.SetHelpString(this.typeOnlyNameCheckBox, resources.GetString("typeOnlyNameCheckBox.HelpString"));
            this.typeOnlyNameCheckBox.Name = "typeOnlyNameCheckBox";
            this.typeOnlyNameCheckBox.UseVisualStyleBackColor = true;
            // 
            // SetFileName
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.typeOnlyNameCheckBox);
            this.Controls.Add(this.fileOpenButton);
            this.Controls.Add(this.fileNameTextBox);
            this.Controls.Add(this.label1);
            this.Name = "SetFileName";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox fileNameTextBox;
        private System.Windows.Forms.Button fileOpenButton;
        internal System.Windows.Forms.SaveFileDialog saveFileDialog1;
        private System.Windows.Forms.CheckBox typeOnlyNameCheckBox;
        protected ObriNo.UI.Controls.SmartHelpProvider smartHelpProvider1;

    }
}
