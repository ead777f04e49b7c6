/*
 * Encrypts a string to bytes and decrypts such bytes back to a string, using a symmetric algorithm
 * that the caller supplies and keeps. Both calls must use the same key and IV. Text goes through a
 * stream writer into an encrypting stream that fills memory, and comes back through a decrypting
 * stream read as text.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;

namespace IxdaVan.Security.Cryptography
{
    public static class DataEncrypter
    {
        public static byte[] Encrypt(string data, SymmetricAlgorithm key)
        {
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }

            using (MemoryStream mStream = new MemoryStream())
            {
                using (CryptoStream cStream = new CryptoStream(mStream, key.CreateEncryptor(),
                CryptoStreamMode.Write))
                {
                    using (StreamWriter sWriter = new StreamWriter(cStream))
                    {
                        sWriter.Write(data);
                        sWriter.Flush();
                        // Writes the last padded block. Without this, the array returned next
                        // would lack its final block, and decrypting it would fail.
                        cStream.FlushFinalBlock();
                        return mStream.ToArray();
                    }
                }
            }
        }
        public static string Decrypt(byte[] data, SymmetricAlgorithm key)
        {
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }

            using (MemoryStream mStream = new MemoryStream(data))
            {
                using (CryptoStream cStream = new CryptoStream(mStream, key.CreateDecryptor(),
                        CryptoStreamMode.Read))
                {
                    using (StreamReader sReader = new StreamReader(cStream))
                    {
                        // Reading to the end pulls every block through the decryptor, the final
                        // one included, before the text is decoded.
                        return sReader.ReadToEnd();
                    }
                }
            }
        }
    }
}
