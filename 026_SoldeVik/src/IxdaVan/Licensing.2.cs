/*
 * Declares the licensing contracts. An engine hands out a record store and a crypto provider, and
 * it also allocates and frees raw memory. The store, record, bundle and reader interfaces read and
 * write license data through byte arrays and names. Each method carries a Code attribute holding a
 * small integer, numbered from zero within each interface. A session holder is disposable, so its
 * lifetime can be bounded with using.
 */
using System;

namespace IxdaVan
{
    /// <summary>
    /// Being IDisposable, the holder bounds how long the engine exposed through Session is in use.
    /// </summary>
    internal interface ILicenseSessionHolder : IDisposable
    {
        INativeLicenseEngine Session { get; }
    }

    public enum LicenseType2
    {
        Type1 = 1,
        Type2 = 2,
        Type3 = 3,
        Type4 = 4,
        Type5 = 5,
        Type6 = 6,
    }

    public enum LicenseStatus
    {
        Status0 = 0,
        Status1 = 1,
        Status2 = 2,
    }

    public enum LicenseMode
    {
        Mode0 = 0,
        Mode1 = 1,
        Mode2 = 2,
        Mode3 = 3,
    }

    public interface ILicenseStore
    {
        [Code(0)]
        bool IsAvailable();

        [Code(1)]
        void Store(string name, byte[] data);

        /// <summary>
        /// GetType(int) is an overload, not a replacement: GetType() with no argument still returns
        /// the runtime type.
        /// </summary>
        [Code(2)]
        LicenseType2 GetType(int index);

        [Code(3)]
        object GetValue(int index);
    }

    public interface ILicenseRecord
    {
        [Code(0)]
        bool IsValid();

        [Code(1)]
        void Write(string name, byte[] data, ILicenseStore store);

        [Code(2)]
        object ReadValue(int index);

        [Code(3)]
        byte[] Encrypt(byte[] data);

        [Code(4)]
        byte[] GetKey();

        [Code(5)]
        bool IsExpired();

        /// <summary>
        /// This overloads object.Equals instead of overriding it, so a call with an argument typed
        /// as object binds to object.Equals.
        /// </summary>
        [Code(6)]
        bool Equals(ILicenseRecord other);

        [Code(7)]
        Guid GetId();

        [Code(8)]
        LicenseStatus GetStatus(string name);

        [Code(9)]
        LicenseMode GetMode();

        [Code(9)]
        object ReadText(string name);
    }

    public interface ILicenseRecordProvider
    {
        [Code(0)]
        ILicenseRecord GetRecord();
    }

    public interface ILicenseService
    {
        [Code(0)]
        DateTime GetDate(byte[] data);

        [Code(1)]
        ILicenseRecordProvider GetBundle(byte[] data);

        [Code(2)]
        void Save(byte[] data, ILicenseRecord record, LicenseMode mode);

        [Code(3)]
        void SaveRecord(byte[] data, ILicenseRecord record);

        [Code(4)]
        int GetCount();

        [Code(5)]
        byte[] ReadBytes(string name, int length);

        [Code(6)]
        ProductInfo GetInfo(byte[] data);

        [Code(7)]
        int Register(string productId, ILicenseRecord record, string userName, string company, string email, string serial, double version);

        [Code(8)]
        ObriNo.Licensing.Core.ActivationInfo Activate(string productId, string serial, string machineId, string userName, int count);

        [Code(9)]
        ProductLicense[] GetItems(string productId, string serial, int count);

        [Code(10)]
        ILicenseStore GetStore(byte[] data);

        [Code(11)]
        ILicenseRecord GetRecordFromBytes(byte[] data);

        [Code(12)]
        string Lookup(string key);

        [Code(13)]
        void Update(string key, string value);
    }

    public interface IPrimitiveReader
    {
        [Code(0)]
        bool ReadBool();

        [Code(1)]
        int ReadLength();

        [Code(2)]
        void SkipInt(int count);

        [Code(3)]
        byte ReadByte();

        [Code(4)]
        int ReadInt32();

        [Code(5)]
        uint ReadUInt();

        [Code(6)]
        double ReadDouble();

        [Code(7)]
        string ReadString();

        [Code(8)]
        byte[] ReadBytes(int count);
    }

    public interface ICryptoProvider
    {
        [Code(0)]
        byte[] GetKey();

        [Code(1)]
        LicenseBlobs GetCipher(string name);

        [Code(2)]
        string GetIV();

        [Code(3)]
        byte[] Encrypt(string name, byte[] data, byte[] key);

        [Code(4)]
        IPrimitiveReader CreateReader(string name, byte[] data, byte[] key);

        [Code(5)]
        byte[] Xor(byte[] data, byte[] key);

        [Code(6)]
        byte[] Decrypt(byte[] data, byte[] key);

        [Code(7)]
        byte[] Sign(string name, byte[] data, byte[] key);

        [Code(8)]
        byte[] DecryptWith(string name, byte[] data, byte[] key);
    }

    /// <summary>
    /// None is 0, so a default CryptoMode means no error; every other member is a distinct failure
    /// kind.
    /// </summary>
    public enum CryptoMode
    {
        None = 0,
        Failure = 1,
        InvalidArgument = 2,
        InvalidState = 3,
        Violation = 4,
    }

    public interface INativeLicenseEngine
    {
        [Code(0)]
        ILicenseService GetRecordStore();

        [Code(1)]
        ICryptoProvider GetCrypto();

        /// <summary>
        /// The IntPtr is not tracked by the garbage collector, so memory obtained here must be
        /// released explicitly through Free.
        /// </summary>
        [Code(2)]
        IntPtr Allocate(int size);

        [Code(3)]
        void Free(IntPtr pointer);

        /// <summary>
        /// Returns a CryptoMode, so a result of None (0) is the state to test for before using the
        /// record store or the crypto provider.
        /// </summary>
        [Code(4)]
        CryptoMode GetState();

        [Code(5)]
        int GetVersion();
    }
}
