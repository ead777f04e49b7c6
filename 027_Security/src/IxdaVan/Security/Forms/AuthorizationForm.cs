#region Using

using System;
using System.Drawing;
using System.Windows.Forms;

#endregion

namespace IxdaVan.Security.Forms
{
    /// <summary> Форма запроса пароля ключа: SecurityManager сверяет введённый пароль с солью ключа. </summary>
    public class AuthorizationForm : Form
    {
        #region Members && Constructors

        public AuthorizationForm()
        {
            InitializeComponent();
        }

        #endregion

        #region Public Properties

        /// <summary> The user's name. </summary>
        public String UserName
        {
            set { this.textBoxUserName.Text = value; }
        }

        /// <summary> The entered password. </summary>
        public String Password
        {
            get { return this.textBoxPassword.Text; }
        }

        /// <summary> The password hint. </summary>
        public String Hint
        {
            set { this.textBoxHint.Text = value; }
        }

        /// <summary> Save password? </summary>
        public Boolean SavePassword
        {
            get { return this.checkboxSave.Checked; }
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary> Метод, необходимый для поддержки конструктора; не изменяйте ее содержимое. </summary>
        private void InitializeComponent()
        {
            this.labelName = new Label { Name = "labelName", Text = "Пользователь:", Location = new Point(12, 15), AutoSize = true };
            this.textBoxUserName = new TextBox { Name = "tbUserName", ReadOnly = true, Location = new Point(130, 12), Width = 200 };
            this.labelPassword = new Label { Name = "labelPassword", Text = "Пароль:", Location = new Point(12, 41), AutoSize = true };
            this.textBoxPassword = new TextBox { Name = "tbPassword", UseSystemPasswordChar = true, Location = new Point(130, 38), Width = 200 };
            this.labelHint = new Label { Name = "labelHint", Text = "Подсказка:", Location = new Point(12, 67), AutoSize = true };
            this.textBoxHint = new TextBox { Name = "tbHint", ReadOnly = true, Location = new Point(130, 64), Width = 200 };
            this.checkboxSave = new CheckBox { Name = "chSavePassword", Text = "Сохранить пароль", Location = new Point(130, 90), AutoSize = true };
            this.buttonOk = new Button { Name = "btnOk", Text = "OK", DialogResult = DialogResult.OK, Location = new Point(174, 116) };
            this.buttonCancel = new Button { Name = "btnCancel", Text = "Отмена", DialogResult = DialogResult.Cancel, Location = new Point(255, 116) };
            base.SuspendLayout();
            this.AcceptButton = this.buttonOk;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size(342, 151);
            base.Controls.AddRange(new Control[] { this.labelName, this.textBoxUserName, this.labelPassword, this.textBoxPassword,
                this.labelHint, this.textBoxHint, this.checkboxSave, this.buttonOk, this.buttonCancel });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            base.Name = "AuthorizationForm";
            base.ShowInTaskbar = false;
            base.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Ввод пароля";
            base.ResumeLayout(false);
            base.PerformLayout();
        }

        #endregion

        #region UI Controls

        private Label labelName;
        private TextBox textBoxUserName;
        private Label labelPassword;
        private TextBox textBoxPassword;
        private Label labelHint;
        private TextBox textBoxHint;
        private CheckBox checkboxSave;
        private Button buttonOk;
        private Button buttonCancel;

        #endregion
    }
}
