/*
 * Small shared licensing helpers: a setting string, a crypto provider created once through the
 * resource loader, machine identity helpers, a status event argument type, and CompKey, which
 * applies that provider to data with its own key. MachineIdentity reads a machine number from the
 * backend and formats it as an id such as 1234-5678; ParseId turns the id back into the number.
 */
using System;
using System.Text;
using ObriNo.Licensing.Core;

namespace IxdaVan
{
    static class ConfigConstants
    {
        public static readonly string DefaultSetting = "S-1-5-32-544";
    }

    static class ProtectionCodec
    {
        /// <summary>
        /// Created on first use of the class and shared by every CompKey; as a public field it can
        /// also be replaced.
        /// </summary>
        public static ICryptoProvider Instance = ResourceLoader.Instance.CreateCryptoProvider();
    }

    static class MachineIdentity
    {
        public static int MachineCode
        {
            get
            {
                Diagnostics2.Log("XBL048");
                var ret = LicenseBackend.Instance.GetCurrentMachineTick();
                Diagnostics2.Log("XBL049");
                return ret;
            }
        }

        public static string MachineId
        {
            get
            {
                return FormatId(MachineCode);
            }
        }

        public static string FormatId(int tick)
        {
            byte[] b = BitConverter.GetBytes(tick);
            // Bytes print from b[3] down to b[0], which on little-endian hardware is most
            // significant first, so tick 0x12345678 gives 1234-5678 and -1 gives FFFF-FFFF.
            return String.Format("{0:X2}{1:X2}-{2:X2}{3:X2}", b[3], b[2], b[1], b[0]);
        }

        public static int ParseId(string date)
        {
            string[] parts = date.Split('-');
            // Inverse of FormatId: 1234-5678 gives 0x1234 << 16 | 0x5678 = 0x12345678, and
            // FFFF-FFFF gives -1 again; an id without a hyphen makes parts[1] throw.
            return (Int32.Parse(parts[0], System.Globalization.NumberStyles.AllowHexSpecifier) << 16) |
                    Int32.Parse(parts[1], System.Globalization.NumberStyles.AllowHexSpecifier);
        }
    }

    class StatusEventArgs : EventArgs
    {
        internal StatusEventArgs(string status, string message, string detail)
        {
            Status = status;
            Message = message;
            Detail = detail;
        }

        public string Status { get; private set; }
        public string Message { get; private set; }
        public string Detail { get; private set; }
    }
}

namespace ObriNo.Licensing.Core
{
    public class CompKey
    {
        public CompKey(byte[] key)
        {
            this.Key = key;
        }

        public byte[] Key { get; private set; }

        public byte[] Encode(byte[] data)
        {
            return IxdaVan.ProtectionCodec.Instance.Xor(data, Key);
        }

        public byte[] Decode(byte[] data)
        {
            return IxdaVan.ProtectionCodec.Instance.Decrypt(data, Key);
        }
    }
}
