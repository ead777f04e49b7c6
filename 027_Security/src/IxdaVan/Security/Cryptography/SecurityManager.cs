#region Using

using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using IxdaVan.Security.Data;
using IxdaVan.Security.Forms;
using IxdaVan.Security.Properties;

#endregion

namespace IxdaVan.Security.Cryptography
{
    /// <summary> Менеджер безопасности. </summary>
    public class SecurityManager
    {
        #region Public Methods

        /// <summary> Creates the standart symmetric key. </summary>
        /// <param name="password"> The user password. </param>
        /// <returns> The symmetric key. </returns>
        public static SymmetricAlgorithm GenerateCryptoServiceProvider(String password)
        {
            Byte[] iv;
            Byte[] key;
            GenerateKeyFromString(password, out key, out iv);

            return new TripleDESCryptoServiceProvider
            {
                Key = key,
                IV  = iv
            };
        }

        /// <summary> Creates hash from password. </summary>
        /// <param name="password"> The user password. </param>
        /// <returns> The hashed password in Base64. </returns>
        public static String GenerateHash(String password)
        {
            using (var hash = SHA512.Create())
            {
                return Convert.ToBase64String(hash.ComputeHash(Encoding.Default.GetBytes(password)));
            }
        }

        #endregion

        #region Private Methods

        /// <summary> Проверяет, пуста ли строка или состоит только из пробельных символов. </summary>
        /// <param name="text"> Строка для проверки. </param>
        /// <returns> True - если строка пуста или состоит только из пробелов, false - в противном случае. </returns>
        private static Boolean IsBlank(String text)
        {
            if (text != null)
            {
                foreach (var symbol in text)
                {
                    if (!Char.IsWhiteSpace(symbol))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary> Generated the key and IV. </summary>
        /// <param name="password"> The user password. </param>
        /// <param name="keyString"> The generated key. </param>
        /// <param name="ivString"> The generated initialization vector. </param>
        private static void GenerateKeyFromString(String password, out Byte[] keyString, out Byte[] ivString)
        {
            using (var managed = SHA256.Create())
            {
                var result  = managed.ComputeHash(Encoding.Default.GetBytes(password));

                keyString = new Byte[24];
                ivString  = new Byte[8];

                Array.Copy(result, 0, keyString, 0, 24);
                Array.Copy(result, 24, ivString, 0, 8);
            }
        }

        /// <summary> Запрашивает у пользователя пароль и проверяет его. </summary>
        private static SecurityData GetAdvancedSecurityData(SecurityData data, String title)
        {
            var result = data.CloneWithoutPassword();

            using (var form = new AuthorizationForm())
            {
                var name = data.Name; form.UserName     = name;
                var hint = data.Hint; form.Hint         = hint;
                // Добавляем строку описания
                if (!IsBlank(title))
                {
                    form.Text = form.Text + Resources.Key + title + Resources.Affirm;
                }

                var tryNumber = 0;
                while (form.ShowDialog() == DialogResult.OK)
                {
                    if (data.Salt == GenerateHash(form.Password))
                    {
                        result.Password = form.Password;
                        result.IsPasswordSaved = form.SavePassword;
                        return result;
                    }

                    if (tryNumber++ > 2)
                    {
                        Thread.Sleep(1000);
                    }
                    MessageBox.Show(
                        Resources.ErrIncorrectPassword,
                        Resources.IncorrectPassword,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                }

                throw new PasswordIncorrectException();
            }
        }

        #endregion

        #region Members && Constructors

        /// <summary> Словарь данных ключей: "Имя" => данные ключа. </summary>
        private readonly Dictionary<String, SecurityData> trustedKeys = new Dictionary<String, SecurityData>();

        /// <summary> ctor. </summary>
        public SecurityManager()
        {
        }

        /// <summary>
        /// Метод, предоставляющий интерфейс запроса пароля из массива данных подсказки {security}
        /// и описание калькулятора {title}.
        /// </summary>
        /// <param name="data"> Массив данных подсказки для запроса пароля @see SecurityData. </param>
        public SecurityData GetPassword(SecurityData data)
        {
            return GetPassword(data, String.Empty);
        }

        /// <summary>
        /// Метод, предоставляющий интерфейс запроса пароля из массива данных подсказки {security}
        /// и описание калькулятора {title}.
        /// </summary>
        /// <param name="data"> Массив данных подсказки для запроса пароля @see SecurityData. </param>
        /// <param name="caption"> Заголовок окна ввода пароля. </param>
        public SecurityData GetPassword(SecurityData data, String caption)
        {
            SecurityData result;
            if (this.trustedKeys.TryGetValue(data.Name, out result))
            {
                if(!result.IsPasswordSaved || data.Salt != result.Salt)
                {
                    // Данные запрашиваемого ключа
                    result = GetAdvancedSecurityData(data, caption);
                    if (result.IsPasswordSaved)
                    {
                        this.trustedKeys[data.Name] = result;
                    }
                    return result;
                }
                // Данные запрашиваемого ключа
                return result;
            }

            result = GetAdvancedSecurityData(data, caption);
            this.trustedKeys.Add(
                result.Name,
                result.IsPasswordSaved ? result.Clone() : result.CloneWithoutPassword());

            return result;
        }

        /// <summary> Метод, предоставляющий доступ к смене пароля. </summary>
        /// <param name="data"> Массив данных подсказки для запроса пароля. </param>
        public SecurityData ChangePassword(SecurityData data, String caption)
        {
            if (data == null)
            {
                // Если данных безопасности не существует, то удобнее создать
                return CreateNewKey(caption);
            }

            using (var dialog = new ChangePasswordForm())
            {
                // Добавляем строку описания
                if (!IsBlank(caption))
                {
                    dialog.Text = dialog.Text + Resources.Key + caption + Resources.Affirm;
                }

                dialog.UserName             = data.Name;
                dialog.Hint                 = data.Hint;
                dialog.OldPasswordChecker   = old => String.Equals(GenerateHash(old), data.Salt);

                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return null;
                }

                this.trustedKeys.Remove(data.Name);
                data = new SecurityData();

                data.Salt = GenerateHash(dialog.NewPassword);
                data.Password = dialog.NewPassword;
                data.Hint = dialog.Hint;
                data.Name = dialog.UserName;
                data.IsPasswordSaved = dialog.SavePassword;

                this.trustedKeys.Remove(data.Name);
                if (data.IsPasswordSaved)
                {
                    this.trustedKeys.Add(data.Name, data.Clone());
                }
                else
                {
                    this.trustedKeys.Add(data.Name, data.CloneWithoutPassword());
                }

                return this.trustedKeys[data.Name];
            }
        }

        /// <summary>
        /// Метод, предоставляющий доступ к созданию нового пароля. Является
        /// статическим и поэтому может вызываться независимо в случае создания
        /// новой подсказки и пароля для нее.
        /// </summary>
        public static SecurityData CreateNewKey(String caption)
        {
            using (var form = new CreateNewUserForm())
            {
                // Добавляем строку описания
                if (!IsBlank(caption))
                {
                    form.Text = form.Text + Resources.Key + caption + Resources.Affirm;
                }

                if (form.ShowDialog() == DialogResult.OK)
                {
                    var data = new SecurityData
                    {
                        Hint                = form.Hint,
                        Name                = form.UserName,
                        Password            = form.Password
                    };
                    data.Salt = GenerateHash(data.Password);
                    data.IsPasswordSaved = form.SavePassword;
                    return data;
                }
            }
            return null;
        }

        #endregion
    }
}
