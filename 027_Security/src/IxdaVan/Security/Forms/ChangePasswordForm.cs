#region Using

using System;
using System.Drawing;
using System.Windows.Forms;

#endregion

namespace IxdaVan.Security.Forms
{
    /// <summary> Форма смены пароля ключа: Ok доступна, когда старый пароль верен, а новый совпадает в обоих полях. </summary>
    public class ChangePasswordForm : Form
    {
        #region Members && Constructors

        public ChangePasswordForm()
        {
            InitializeComponent();
        }

        #endregion

        #region Public Properties

        /// <summary> The user's name. </summary>
        public String UserName
        {
            get { return this.textBoxUserName.Text; }
            set { this.textBoxUserName.Text = value; }
        }

        /// <summary> The password hint. </summary>
        public String Hint
        {
            get { return this.textBoxHint.Text; }
            set { this.textBoxHint.Text = value; }
        }

        /// <summary> The new password. </summary>
        public String NewPassword
        {
            get { return this.textBoxNewPassword.Text; }
        }

        /// <summary> Save password? </summary>
        public Boolean SavePassword
        {
            get { return this.checkboxSave.Checked; }
        }

        /// <summary> Проверяет старый пароль. </summary>
        public Func<String, Boolean> OldPasswordChecker { get; set; }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Метод, вызываемый при изменении одного из полей ввода: включает кнопку Ok, если старый
        /// пароль верен, новый совпадает в обоих полях и имя не пустое.
        /// </summary>
        private void textBoxPasswordChanged(Object sender, EventArgs e)
        {
            this.buttonOk.Enabled = this.OldPasswordChecker != null &&
                this.OldPasswordChecker(this.textBoxOldPassword.Text) &&
                this.textBoxNewPassword.Text == this.textBoxRetypePassword.Text &&
                !String.IsNullOrEmpty(this.textBoxUserName.Text);
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary> Метод, необходимый для поддержки конструктора; не изменяйте ее содержимое. </summary>
        private void InitializeComponent()
        {
            this.labelName = new Label { Name = "labelName", Text = "Пользователь:", Location = new Point(12, 15), AutoSize = true };
            this.textBoxUserName = new TextBox { Name = "tbUserName", Location = new Point(130, 12), Width = 200 };
            this.labelOldPassword = new Label { Name = "labelOldPassword", Text = "Старый пароль:", Location = new Point(12, 41), AutoSize = true };
            this.textBoxOldPassword = new TextBox { Name = "tbOldPassword", UseSystemPasswordChar = true, Location = new Point(130, 38), Width = 200 };
            this.labelNewPassword = new Label { Name = "labelNewPassword", Text = "Новый пароль:", Location = new Point(12, 67), AutoSize = true };
            this.textBoxNewPassword = new TextBox { Name = "tbNewPassword", UseSystemPasswordChar = true, Location = new Point(130, 64), Width = 200 };
            this.labelRetypePassword = new Label { Name = "labelRetypePassword", Text = "Повторите пароль:", Location = new Point(12, 93), AutoSize = true };
            this.textBoxRetypePassword = new TextBox { Name = "tbRetypePassword", UseSystemPasswordChar = true, Location = new Point(130, 90), Width = 200 };
            this.labelHint = new Label { Name = "labelHint", Text = "Подсказка:", Location = new Point(12, 119), AutoSize = true };
            this.textBoxHint = new TextBox { Name = "tbHint", Location = new Point(130, 116), Width = 200 };
            this.checkboxSave = new CheckBox { Name = "chSavePassword", Text = "Сохранить пароль", Location = new Point(130, 142), AutoSize = true };
            this.buttonOk = new Button { Name = "btnOk", Text = "OK", DialogResult = DialogResult.OK, Enabled = false, Location = new Point(174, 168) };
            this.buttonCancel = new Button { Name = "btnCancel", Text = "Отмена", DialogResult = DialogResult.Cancel, Location = new Point(255, 168) };
            this.textBoxUserName.TextChanged += new EventHandler(this.textBoxPasswordChanged);
            this.textBoxOldPassword.TextChanged += new EventHandler(this.textBoxPasswordChanged);
            this.textBoxNewPassword.TextChanged += new EventHandler(this.textBoxPasswordChanged);
            this.textBoxRetypePassword.TextChanged += new EventHandler(this.textBoxPasswordChanged);
            base.SuspendLayout();
            this.AcceptButton = this.buttonOk;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size(342, 203);
            base.Controls.AddRange(new Control[] { this.labelName, this.textBoxUserName, this.labelOldPassword, this.textBoxOldPassword,
                this.labelNewPassword, this.textBoxNewPassword, this.labelRetypePassword, this.textBoxRetypePassword,
                this.labelHint, this.textBoxHint, this.checkboxSave, this.buttonOk, this.buttonCancel });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            base.Name = "ChangePasswordForm";
            base.ShowInTaskbar = false;
            base.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Смена пароля";
            base.ResumeLayout(false);
            base.PerformLayout();
        }

        #endregion

        #region UI Controls

        private Label labelName;
        private TextBox textBoxUserName;
        private Label labelOldPassword;
        private TextBox textBoxOldPassword;
        private Label labelNewPassword;
        private TextBox textBoxNewPassword;
        private Label labelRetypePassword;
        private TextBox textBoxRetypePassword;
        private Label labelHint;
        private TextBox textBoxHint;
        private CheckBox checkboxSave;
        private Button buttonOk;
        private Button buttonCancel;

        #endregion
    }
}
