using System;
using System.Linq;
using System.Security.Cryptography;
using System.Windows.Forms;
using IxdaVan.Security.Cryptography;
using IxdaVan.Security.Data;
using Xunit;

namespace IxdaVan.Tests.Security
{
    [Collection("WinForms")]
    public class SecurityTests
    {
        [Fact]
        public void ProtectedDataComesBackOnlyWithTheSamePassword()
        {
            var data = DataProtector.Protect("секретные данные", SecurityManager.GenerateCryptoServiceProvider("пароль"));

            Assert.Equal("секретные данные", DataProtector.Unprotect(data, SecurityManager.GenerateCryptoServiceProvider("пароль")));
            Assert.ThrowsAny<CryptographicException>(() => DataProtector.Unprotect(data, SecurityManager.GenerateCryptoServiceProvider("другой")));
            Assert.Throws<ArgumentNullException>(() => DataProtector.Protect("данные", null));
        }

        [Fact]
        public void CreatesAUserOnlyOnceTheNameIsGivenAndThePasswordRetyped()
        {
            bool atFirst = true, withoutName = true, mistyped = true;
            var user = Answer(() => SecurityManager.CreateNewKey("карта"), form =>
            {
                var create = form.Controls["btnCreate"];
                atFirst = create.Enabled;
                Type(form, "tbPassword", "пароль");
                Type(form, "tbRetypePassword", "пароль");
                withoutName = create.Enabled;
                Type(form, "tbUserName", "Иванов");
                Type(form, "tbRetypePassword", "пароли");
                mistyped = create.Enabled;
                Type(form, "tbRetypePassword", "пароль");
                Type(form, "tbHint", "подсказка");
                ((CheckBox)form.Controls["chSavePassword"]).Checked = true;
                ((Button)create).PerformClick();
            });

            Assert.False(atFirst || withoutName || mistyped);
            Assert.Equal(new object[] { "Иванов", "пароль", "подсказка", SecurityManager.GenerateHash("пароль"), true },
                new object[] { user.Name, user.Password, user.Hint, user.Salt, user.IsPasswordSaved });
        }

        [Fact]
        public void AWrongPasswordIsRefusedAndASavedOneIsNotAskedAgain()
        {
            var key = new SecurityData { Name = "Иванов", Salt = SecurityManager.GenerateHash("пароль") };
            var manager = new SecurityManager();

            Assert.Throws<PasswordIncorrectException>(() => Answer(() => manager.GetPassword(key, "карта"),
                form => { Type(form, "tbPassword", "другой"); form.AcceptButton.PerformClick(); },
                message => message.Close(),
                form => form.CancelButton.PerformClick()));
            var given = Answer(() => manager.GetPassword(key), form =>
            {
                Type(form, "tbPassword", "пароль");
                ((CheckBox)form.Controls["chSavePassword"]).Checked = true;
                form.AcceptButton.PerformClick();
            });

            Assert.Equal("пароль", given.Password);
            Assert.Equal("пароль", Answer(() => manager.GetPassword(key)).Password);
        }

        [Fact]
        public void ChangesThePasswordOnlyAfterTheOldOneIsGiven()
        {
            var key = new SecurityData { Name = "Иванов", Salt = SecurityManager.GenerateHash("пароль") };
            var wrongOld = true;
            var changed = Answer(() => new SecurityManager().ChangePassword(key, "карта"), form =>
            {
                Type(form, "tbOldPassword", "другой");
                Type(form, "tbNewPassword", "новый");
                Type(form, "tbRetypePassword", "новый");
                wrongOld = form.Controls["btnOk"].Enabled;
                Type(form, "tbOldPassword", "пароль");
                form.AcceptButton.PerformClick();
            });

            Assert.False(wrongOld);
            Assert.Equal(SecurityManager.GenerateHash("новый"), changed.Salt);
        }

        internal static void Type(Form form, string box, string text)
        {
            form.Controls[box].Text = text;
        }

        /// <summary> Runs a job that shows dialogs and answers each dialog that comes up with the next step. </summary>
        internal static T Answer<T>(Func<T> job, params Action<Form>[] steps)
        {
            var next = 0;
            Form last = null;
            Exception error = null;
            EventHandler idle = (sender, e) =>
            {
                var form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible);
                if (form == null || form == last) return;
                last = form;
                try { steps[next++](form); }
                catch (Exception ex) { error = ex; form.Close(); }
            };
            Application.Idle += idle;
            try { return job(); }
            finally
            {
                Application.Idle -= idle;
                Assert.Null(error);
            }
        }
    }
}
