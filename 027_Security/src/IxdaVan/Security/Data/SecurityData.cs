#region Using

using System;

#endregion

namespace IxdaVan.Security.Data
{
    /// <summary> Класс, полностью описывающий данные ключа. </summary>
    public class SecurityData
    {
        #region Members

        /// <summary> Сохранен ли в данном экземпляре пароль? </summary>
        private Boolean password_saved = false;
        /// <summary> Имя пользователя. </summary>
        private String name             = String.Empty;
        /// <summary> Пароль пользователя. </summary>
        private String password         = String.Empty;
        /// <summary> Подсказка пользователя. </summary>
        private String hint             = String.Empty;
        /// <summary> Соль пользователя. </summary>
        private String salt             = String.Empty;

        #endregion

        #region Public Properties

        /// <summary> Имя пользователя. </summary>
        public String Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary> Пароль пользователя. </summary>
        public String Password
        {
            get { return password; }
            set { password = value; }
        }

        /// <summary> Подсказка пользователя. </summary>
        public String Hint
        {
            get { return hint; }
            set { hint = value; }
        }

        /// <summary> Случайные данные, используемые для генерации ключа. </summary>
        public String Salt
        {
            get { return salt; }
            set { salt = value; }
        }

        /// <summary> Сохранен ли в данном экземпляре пароль? </summary>
        public Boolean IsPasswordSaved
        {
            get { return password_saved; }
            set { password_saved = value; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Метод, осуществляющий фактическое клонирование экземпляра данного класса.
        /// Захватывает все данные.
        /// </summary>
        public SecurityData Clone()
        {
            var result = this.CloneWithoutPassword();
            result.Password = Password;
            return result;
        }

        /// <summary>
        /// Метод, осуществляющий фактическое клонирование экземпляра данного класса.
        /// Захватывает все данные, кроме пароля.
        /// </summary>
        public SecurityData CloneWithoutPassword()
        {
            return new SecurityData
            {
                Name = this.Name,
                Hint = this.Hint,
                Salt = this.Salt,
                IsPasswordSaved = this.IsPasswordSaved
            };
        }

        #endregion
    }
}
