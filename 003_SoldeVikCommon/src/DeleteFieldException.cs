using System;
using System.Runtime.Serialization;
using System.Security;

namespace SoldeVik.Common
{
    /// <summary>
    /// Генерируется при попытке удаления поля.
    /// </summary>
    [Serializable]
    public class DeleteFieldException : Exception
    {
        /// <summary>
        /// Key under which FieldName is serialized; the writer in GetObjectData and the
        /// deserialization constructor must use the same string, or FieldName comes back unset.
        /// </summary>
        private const string FieldNameValueName = "FieldName";

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="DeleteFieldException"/>.
        /// </summary>
        public DeleteFieldException() : base(Properties.Resources.anyFieldDeletingErrFormat) { }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="DeleteFieldException"/>.
        /// </summary>
        public DeleteFieldException(string fieldName) : base(String.Format(Properties.Resources.anyFieldDeletingErrFormat, fieldName))
        {
            // The resource string is used as a format with the field name as its argument, and the
            // name is also kept in FieldName so callers need not parse the message.
            this.FieldName = fieldName;
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="DeleteFieldException"/>.
        /// </summary>
        public DeleteFieldException(string fieldName, string message) : base(message)
        {
            // Here the message is used as given and is not formatted.
            this.FieldName = fieldName;
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="DeleteFieldException"/>.
        /// </summary>
        public DeleteFieldException(string message, Exception innerException) : base(message, innerException) { }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="DeleteFieldException"/>.
        /// </summary>
        public DeleteFieldException(string message, string fieldName, Exception innerException) : base(message, innerException)
        {
            // Argument order is message first, then fieldName, the reverse of the two-string
            // overload; swapping them stores the message as the field name.
            this.FieldName = fieldName;
        }

        /// <summary>
        /// Deserialization constructor; it must keep this signature for the formatter to find it.
        /// </summary>
        [SecurityCritical]
        protected DeleteFieldException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            // "as string" leaves FieldName null instead of throwing when the stored value is not a
            // string.
            this.FieldName = info.GetValue(FieldNameValueName, typeof(string)) as string;
        }

        /// <summary>
        /// Получает имя не удалённого поля.
        /// </summary>
        public string FieldName { get; private set; }

        /// <summary>
        /// Устанавливает объект SerializationInfo со сведениями об исключении.
        /// </summary>
        /// <param name="info">
        /// Объект,
        /// который содержит сериализованные данные об исключении.
        /// </param>
        /// <param name="context">
        /// Контекст назначения потока.</param>
        [SecurityCritical]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            // Base data is written first, then FieldName is added under the same key the
            // deserialization constructor reads.
            base.GetObjectData(info, context);

            info.AddValue(FieldNameValueName, this.FieldName, typeof(string));
        }

        /// <summary>
        /// Create an instance of DeleteFieldException for
        /// same field did not deleted, because it's last field in table.
        /// </summary>
        public static DeleteFieldException CreateDeleteLastFieldException(string fieldName, Exception innerException = null)
        {
            // The factory methods differ only in the resource format they pass; each sets
            // FieldName and keeps innerException when one is given.
            return GetException(fieldName, Properties.Resources.anyLastFieldDelettingErrFormat, innerException);
        }

        /// <summary>
        /// Create an instance of DeleteFieldException for
        /// same field did not deleted, because it's a part of keys of relationship table.
        /// </summary>
        public static DeleteFieldException CreateDeleteRelKeyFieldException(string fieldName, Exception innerException = null)
        {
            return GetException(fieldName, Properties.Resources.anyRelKeyFieldDelettingErrFormat, innerException);
        }

        /// <summary>
        /// Create an instance of DeleteFieldException for
        /// same field did not deleted, because it's required field.
        /// </summary>
        public static DeleteFieldException CreateDeleteRequiredFieldException(string fieldName, Exception innerException = null)
        {
            return GetException(fieldName, Properties.Resources.anyRequiredFieldDelettingErrFormat, innerException);
        }

        /// <summary>
        /// Create an instance of DeleteFieldException for
        /// same field did not deleted, because it's field SUBYPE.
        /// </summary>
        public static DeleteFieldException CreateDeleteSubtypeFieldException(string fieldName, Exception innerException = null)
        {
            return GetException(fieldName, Properties.Resources.anySubtypeFieldDelettingErrFormat, innerException);
        }

        /// <summary>
        /// Create an instance of DeleteFieldException for
        /// same field did not deleted, because it's field WEIGHT.
        /// </summary>
        public static DeleteFieldException CreateDeleteWeightFieldException(string fieldName, Exception innerException = null)
        {
            return GetException(fieldName, Properties.Resources.anyWeightFieldDelettingErrFormat, innerException);
        }

        /// <summary>
        /// Создаёт экземпляр <see cref="DeleteFieldException"/>
        /// с сообщением о том, что невозможно удалить поле, так как СУБД не поддерживает соответствующие
        /// SQL-команды.
        /// </summary>
        /// <param name="fieldName">Имя поля, которое не удалось удалить.</param>
        /// <param name="innerException">Внутреннее исключение.</param>
        /// <returns>Экземпляр <see cref="DeleteFieldException"/>.</returns>
        public static DeleteFieldException CreateDbmsNotSupportDeleteFieldException(string fieldName, Exception innerException = null)
        {
            return GetException(fieldName, Properties.Resources.anyFieldDelettingErrorDbmsNotSupport, innerException);
        }

        /// <summary>
        /// Создаёт экземпляр <see cref="DeleteFieldException"/>
        /// с сообщением о том, что невозможно удалить поле, так как для этого необходима
        /// лицензия ArcGis Typ Engine Schema.
        /// </summary>
        /// <param name="fieldName">Имя поля, которое не удалось удалить.</param>
        /// <param name="innerException">Внутреннее исключение.</param>
        /// <returns>Экземпляр <see cref="DeleteFieldException"/>.</returns>
        public static DeleteFieldException CreateNoSchemaLicenseDeleteFieldException(string fieldName,
                                                                                     Exception innerException = null)
        {
            return GetException(fieldName, Properties.Resources.anyFieldDelettingErrorNotSchemaLicense, innerException);
        }

        /// <summary>
        /// Стандартный экземпляр <see cref="DeleteFieldException"/>.
        /// </summary>
        /// <param name="fieldName">Имя поля, которое не удалось удалить.</param>
        /// <param name="innerException">Внутреннее исключение.</param>
        /// <returns>Экземпляр <see cref="DeleteFieldException"/>.</returns>
        public static DeleteFieldException CreateDefaultDeleteFieldException(string fieldName,
    Exception innerException = null)
        {
            return GetException(fieldName, Properties.Resources.anyFieldDeletingErrFormat, innerException);
        }

        /// <summary>
        /// messageFormat goes to string.Format with fieldName as its only argument, so a format
        /// that refers to any index above zero throws FormatException.
        /// </summary>
        private static DeleteFieldException GetException(string fieldName, string messageFormat,
            Exception innerException = null)
        {
            string message = string.Format(messageFormat, fieldName);

            // Both branches set FieldName; they call overloads whose string arguments come in
            // opposite order.
            return innerException != null
                ? new DeleteFieldException(message, fieldName, innerException)
                : new DeleteFieldException(fieldName, message);
        }
    }
}
