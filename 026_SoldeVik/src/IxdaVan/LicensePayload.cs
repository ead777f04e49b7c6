/*
 * Holds a license key and a version number and writes them as a binary record; a subclass adds a
 * label and an optional comment. Serialize writes the fields through WriteTo and returns the bytes
 * encrypted by the given LicenseRecord. Deserialize reads bytes that are already plain through
 * ReadFrom. Read order must match write order.
 */
using System;
using System.IO;
using System.Text;

namespace IxdaVan
{
    internal class LicensePayload
    {
        public LicensePayload()
        {
        }

        /// <summary>
        /// Takes the version from the current machine code, which queries the backend each time
        /// this constructor runs.
        /// </summary>
        public LicensePayload(string key)
            : this(key, MachineIdentity.MachineCode)
        {
        }

        public LicensePayload(string key, int version)
        {
            Key = key;
            Version = version;
        }

        public string Key { get; set; }
        public int Version { get; set; }

        public int KeyNumber
        {
            get
            {
                int number;
                // Gives the key as a number only when it starts with the looked-up prefix and the
                // whole key parses as an int, otherwise 0; a null Key throws.
                if (Key.StartsWith(StringLookup.Lookup("", 61489)) && int.TryParse(Key, out number))
                    return number;
                return 0;
            }
        }

        public void Deserialize(byte[] data)
        {
            using (var stream = new MemoryStream(data))
            using (var reader = new BinaryReader(stream, Encoding.UTF8))
            {
                ReadFrom(reader);
            }
        }

        public byte[] Serialize(LicenseRecord record)
        {
            using (var stream = new MemoryStream())
            {
                // Disposing the writer first puts all buffered data into the stream; ToArray still
                // works on the closed MemoryStream.
                using (var writer = new BinaryWriter(stream, Encoding.UTF8))
                {
                    WriteTo(writer);
                }
                return record.Encrypt(stream.ToArray());
            }
        }

        protected internal virtual void WriteTo(BinaryWriter writer)
        {
            writer.Write(Key);
            writer.Write(Version);
        }

        protected internal virtual void ReadFrom(BinaryReader reader)
        {
            Key = reader.ReadString();
            Version = reader.ReadInt32();
        }
    }

    internal class ExtendedLicensePayload : LicensePayload
    {
        public ExtendedLicensePayload()
        {
        }

        public ExtendedLicensePayload(string key, string label)
            : base(key)
        {
            Label = label;
        }

        public ExtendedLicensePayload(string key, int version, string label)
            : base(key, version)
        {
            Label = label;
        }

        public string Label { get; set; }
        public string Comment { get; set; }

        protected internal override void WriteTo(BinaryWriter writer)
        {
            base.WriteTo(writer);
            writer.Write(Label);
            // ReadFrom makes the same KeyNumber check after base.ReadFrom has restored Key, so
            // both sides agree on whether a comment is present; a null Label or written Comment
            // makes BinaryWriter throw.
            if (KeyNumber > 0)
                writer.Write(Comment);
        }

        protected internal override void ReadFrom(BinaryReader reader)
        {
            base.ReadFrom(reader);
            Label = reader.ReadString();
            if (KeyNumber > 0)
                Comment = reader.ReadString();
        }
    }
}
