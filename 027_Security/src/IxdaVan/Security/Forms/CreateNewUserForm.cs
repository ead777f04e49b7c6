/*
 * Defines a modal dialog that collects a user name, a password typed twice, a hint and a
 * save-password choice. SecurityManager.CreateNewKey shows it and, only after an OK result, reads
 * the values through the public properties. It hashes the password into a new SecurityData. The
 * name box and both password boxes share one TextChanged handler, which enables the create button
 * only while the two passwords match and the name is non-empty. The cancel button closes with
 * Cancel, and CreateNewKey then returns null.
 */
#region Using

using System;
using System.Drawing;
using System.Windows.Forms;
using IxdaVan.Security.Properties;

#endregion

namespace IxdaVan.Security.Forms
{
    public class CreateNewUserForm : Form
    {
        #region Members && Constructors

        public CreateNewUserForm()
        {
            // Creates the text boxes and wires their handlers, so it must run before any property
            // below is used.
            InitializeComponent();
        }

        #endregion

        #region Public Properties

        /// <summary> The user's name. </summary>
        public String UserName
        {
            // The name is read as typed, without trimming, so a name made only of spaces still
            // passes the enable check.
            get { return this.textBoxUserName.Text; }
            set { this.textBoxUserName.Text = value; }
        }

        /// <summary> Saved password. </summary>
        public String Password
        {
            // Only the first password box is exposed. Setting it raises TextChanged, which
            // re-checks it against the retype box.
            get { return this.textBoxPassword.Text; }
            set { this.textBoxPassword.Text = value; }
        }

        /// <summary> The password hint. </summary>
        public String Hint
        {
            // Nothing checks the hint, so it may be empty.
            get { return this.textBoxHint.Text; }
            set { this.textBoxHint.Text = value; }
        }

        /// <summary> Save password? </summary>
        public Boolean SavePassword
        {
            get { return this.checkboxSave.Checked; }
            set { this.checkboxSave.Checked = value; }
        }

        #endregion

        #region Event Handlers

        /// <summary> Метод, вызываемый по нажатию на кнопку Ok. </summary>
        private void buttonCreate_Click(Object sender, EventArgs e)
        {
            // This makes ShowDialog return OK, the result CreateNewKey tests before building key
            // data.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// Метод, вызываемый при изменении одного из полей ввода (пароль или имя): проверяет,
        /// что пароль совпадает в обоих полях и имя не пустое. В зависимости от результата
        /// включает или выключает кнопку Ok.
        /// </summary>
        private void textBoxPasswordChanged(Object sender, EventArgs e)
        {
            // For example, with password "abc", retype "abc" and an empty name, the button stays
            // off. Typing "x" as the name turns it on. Two empty password boxes also match, so an
            // empty password can be accepted.
            if (this.textBoxPassword.Text == this.textBoxRetypePassword.Text &&
                !String.IsNullOrEmpty(this.textBoxUserName.Text))
            {
                this.buttonCreate.Enabled = true;
            }
            else
            {
                this.buttonCreate.Enabled = false;
            }
        }

        #endregion

        #region Protected Methods

        /// <see cref="System.Windows.Forms.Form.Dispose(Boolean)"/>
        protected override void Dispose(Boolean disposing)
        {
            // The null check stops Dispose from throwing when no container was ever assigned.
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            // The base Form disposes the child controls added in InitializeComponent.
            base.Dispose(disposing);
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary> Required designer variable. </summary>
        private System.ComponentModel.IContainer components;

        /// <summary> Метод, необходимый для поддержки конструктора; не изменяйте ее содержимое. </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(CreateNewUserForm));
            this.logo = new System.Windows.Forms.PictureBox();
            this.labelPassword = new System.Windows.Forms.Label();
            this.labelName = new System.Windows.Forms.Label();
            this.textBoxUserName = new System.Windows.Forms.TextBox();
            this.textBoxPassword = new System.Windows.Forms.TextBox();
            this.buttonCreate = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.labelHint = new System.Windows.Forms.Label();
            this.labelPasswordRetype = new System.Windows.Forms.Label();
            this.textBoxHint = new System.Windows.Forms.TextBox();
            this.checkboxSave = new System.Windows.Forms.CheckBox();
            this.textBoxRetypePassword = new System.Windows.Forms.TextBox();
            this.labelReTypePassword = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.logo)).BeginInit();
            base.SuspendLayout();
            resources.ApplyResources(this.logo, "pbLogo");
            this.logo.Name = "pbLogo";
            this.logo.TabStop = false;
            resources.ApplyResources(this.labelPassword, "labelPassword");
            this.labelPassword.Name = "labelPassword";
            resources.ApplyResources(this.labelName, "labelName");
            this.labelName.Name = "labelName";
            resources.ApplyResources(this.textBoxUserName, "tbUserName");
            this.textBoxUserName.Name = "tbUserName";
            this.textBoxUserName.TextChanged += new System.EventHandler(this.textBoxPasswordChanged);
            resources.ApplyResources(this.textBoxPassword, "tbPassword");
            this.textBoxPassword.Name = "tbPassword";
            this.textBoxPassword.UseSystemPasswordChar = true;
            this.textBoxPassword.TextChanged += new System.EventHandler(this.textBoxPasswordChanged);
            resources.ApplyResources(this.buttonCreate, "btnCreate");
            this.buttonCreate.Name = "btnCreate";
            this.buttonCreate.UseVisualStyleBackColor = true;
            this.buttonCreate.Click += new System.EventHandler(this.buttonCreate_Click);
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            resources.ApplyResources(this.buttonCancel, "btnCancel");
            this.buttonCancel.Name = "btnCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            resources.ApplyResources(this.labelHint, "labelHint");
            this.labelHint.Name = "labelHint";
            resources.ApplyResources(this.labelPasswordRetype, "labelPasswordRetype");
            this.labelPasswordRetype.Name = "labelPasswordRetype";
            resources.ApplyResources(this.textBoxHint, "tbHint");
            this.textBoxHint.Name = "tbHint";
            resources.ApplyResources(this.checkboxSave, "chSavePassword");
            this.checkboxSave.Name = "chSavePassword";
            this.checkboxSave.UseVisualStyleBackColor = true;
            resources.ApplyResources(this.textBoxRetypePassword, "tbRetypePassword");
            this.textBoxRetypePassword.Name = "tbRetypePassword";
            this.textBoxRetypePassword.UseSystemPasswordChar = true;
            this.textBoxRetypePassword.TextChanged += new System.EventHandler(this.textBoxPasswordChanged);
            resources.ApplyResources(this.labelReTypePassword, "labelReTypePassword");
            this.labelReTypePassword.Name = "labelReTypePassword";
            this.AcceptButton = this.buttonCreate;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            base.Controls.Add(this.textBoxRetypePassword);
            base.Controls.Add(this.labelReTypePassword);
            base.Controls.Add(this.checkboxSave);
            base.Controls.Add(this.textBoxHint);
            base.Controls.Add(this.labelPasswordRetype);
            base.Controls.Add(this.labelHint);
            base.Controls.Add(this.buttonCancel);
            base.Controls.Add(this.buttonCreate);
            base.Controls.Add(this.textBoxPassword);
            base.Controls.Add(this.textBoxUserName);
            base.Controls.Add(this.labelName);
            base.Controls.Add(this.labelPassword);
            base.Controls.Add(this.logo);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.HelpButton = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            base.Name = "CreateNewUserForm";
            base.ShowInTaskbar = false;
            base.TopMost = true;
            ((System.ComponentModel.ISupportInitialize)(this.logo)).EndInit();
            base.ResumeLayout(false);
            base.PerformLayout();
        }

        #endregion

        #region UI Controls

        /// <summary> Логотип. </summary>
        private PictureBox logo;
        /// <summary> Текстовая метка, описывающая поле для ввода пароля. </summary>
        private Label labelPassword;
        /// <summary> Текстовая метка, описывающая поле для ввода имени пользователя. </summary>
        private Label labelName;
        /// <summary> Поле для ввода имени пользователя. </summary>
        private TextBox textBoxUserName;
        /// <summary> Поле для ввода пароля. </summary>
        private TextBox textBoxPassword;
        /// <summary> Кнопка создания. </summary>
        private Button buttonCreate;
        /// <summary> Кнопка отмены. </summary>
        private Button buttonCancel;
        /// <summary> Текстовая метка, описывающая поле с подсказкой. </summary>
        private Label labelHint;
        /// <summary> Текстовая метка, описывающая поле для подтверждения пароля. </summary>
        private Label labelPasswordRetype;
        /// <summary> Поле для ввода подсказки. </summary>
        private TextBox textBoxHint;
        /// <summary> Галочка, отвечающая за сохранение пароля. </summary>
        private CheckBox checkboxSave;
        /// <summary> Поле для повторного ввода пароля. </summary>
        private TextBox textBoxRetypePassword;
        /// <summary> Текстовая метка, описывающая поле для повторного ввода пароля. </summary>
        private Label labelReTypePassword;

        #endregion
    }
}
