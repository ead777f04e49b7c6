#region Using

using System;
using System.IO;
using System.Security.Cryptography;
using IxdaVan.Security.Properties;

#endregion

namespace IxdaVan.Security.Cryptography
{
    /// <summary> The cryptor class. </summary>
    public static class DataProtector
    {
        #region Public Methods

        /// <summary>
        /// Encrypt the string to bytes.
        /// </summary>
        /// <returns>
        /// The encrypted bytes.
        /// </returns>
        public static Byte[] Protect(String data, SymmetricAlgorithm key)
        {
            Byte[] result;
            if (key == null)
            {
                throw new ArgumentNullException(Resources.Arg_KeyAndIV_Underfined);
            }
            // Create a memory stream.
            using (var memory_stream = new MemoryStream())
            {
                // Create a CryptoStream using the MemoryStream and the passed key and initialization vector (IV).
                using (var crypto_stream = new CryptoStream(memory_stream, key.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    // Create a StreamWriter using the CryptoStream
                    using (var writer = new StreamWriter(crypto_stream))
                    {
                        writer.Write(data);
                        writer.Flush();
                        crypto_stream.FlushFinalBlock();
                        result = memory_stream.ToArray();
                    }
                }
            }

            return result;
        }

        /// <summary> Decrypt the bytes to a string. </summary>
        /// <returns> The decrypted string. </returns>
        public static String Unprotect(Byte[] data, SymmetricAlgorithm key)
        {
            if (key == null)
            {
                throw new ArgumentNullException(Resources.Arg_KeyAndIV_Underfined);
            }
            // Create a memory stream stored the encrypted array.
            using (var memory_stream = new MemoryStream(data))
            {
                // Create a CryptoStream using the MemoryStream and the passed key and initialization vector (IV).
                using (var crypto_stream = new CryptoStream(memory_stream, key.CreateDecryptor(), CryptoStreamMode.Read))
                {
                    // Create a StreamReader using the CryptoStream
                    using (var reader = new StreamReader(crypto_stream))
                    {
                        return reader.ReadToEnd();
                    }
                }
            }
        }

        #endregion
    }
}
