/*
 * Declares COM interop contracts and plain data holders. The interfaces are marked
 * InterfaceIsIUnknown with fixed GUIDs and carry only signatures. Keys, records and signatures
 * pass between them as byte arrays, and the interfaces link to each other through return and
 * parameter types: a store factory yields key stores and entries, and a service registers entries
 * against a public key. HuffmanCode is the code and bit-length pair that the deflate block writer
 * reads from its tables.
 */
using System;
using System.Runtime.InteropServices;

namespace App.Holders
{
	/// <summary>
	/// With InterfaceIsIUnknown the declaration order of members fixes the COM vtable slots, and
	/// property getters take slots too. Reordering, inserting or removing members here or in the
	/// other interfaces breaks binary compatibility with whatever implements or calls them.
	/// </summary>
	[Guid("51e4e49b-e588-49e1-8f4f-cf3c11c7fd32")] [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)] internal interface ILicenseStore
	{
		byte[] GetPublicKey();

		void TryReadRecord(string name, out byte[] data, out byte[] signature);

		string GetStorePath();

		byte[] EncryptRecord(string text, byte[] publicKey, byte[] iv);

		IDataReader OpenStream(string text, byte[] publicKey, byte[] iv);

		byte[] SignData(byte[] data, byte[] iv);

		byte[] VerifyData(byte[] data, byte[] iv);

		byte[] WrapKey(string text, byte[] publicKey, byte[] iv);

		byte[] UnwrapKey(string text, byte[] publicKey, byte[] iv);
	}

	internal struct VariantValue
	{
		public int Index;

		public object Value;
	}

	internal class ParseState
	{
		public int Start;

		public int End;

		public int Step;

		public int Repeat;

		public int Limit;

		public ResourceNode Target;

		public int Flags;
	}

	[Guid("5131ED4E-5777-45e1-81B2-B6C738EB2B41")] [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)] internal interface IStoreFactory
	{
		IKeyStore CreateStore(byte[] data);

		ILicenseEntry CreateEntry(byte[] data);
	}

	[Guid("4DC6FA78-B4A4-407a-A9EF-39748CBFFB64")] [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)] internal interface ILicenseEntry
	{
		bool IsValid
		{
			get;
		}

		void Attach(string text, byte[] key, IKeyStore store);

		object GetAttribute(int offset);

		byte[] Protect(byte[] data);

		byte[] GetSignature();

		bool IsTrusted
		{
			get;
		}

		bool Matches(ILicenseEntry other);

		Guid EntryId
		{
			get;
		}
	}

	[Guid("C08535C3-AA98-443f-9387-464A9A4403E5")] [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)] internal interface ILicenseService
	{
		object CreateHandle(byte[] data);

		IEntryProvider BeginSession(byte[] data);

		void RegisterEntry(byte[] publicKey, ILicenseEntry entry);

		void UnregisterEntry(byte[] publicKey, ILicenseEntry entry);

		int GetCount();

		byte[] ReadBlock(string content, int index);

		void ParseHeader(byte[] data, out string text, out int value);
	}

	[Guid("097EDE82-A457-4ff8-BF02-417BC8B74FCC")] [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)] internal interface IDataReader
	{
		bool IsReady
		{
			get;
		}

		int Length
		{
			get;
		}

		void Seek(int offset);

		byte ReadByte();

		int ReadInt32();

		uint ReadUInt32();

		double ReadDouble();

		string ReadString();

		byte[] ReadBytes(int count);
	}

	[Guid("C7EDF2F4-819E-4f04-897F-4D3ACB8EDE31")] [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)] internal interface IEntryProvider
	{
		ILicenseEntry GetEntry();
	}

	/// <summary>
	/// Numbering starts at 1, so default(ItemKind) is 0 and matches no named member.
	/// </summary>
	internal enum ItemKind
	{
		Standard = 1,
		Extended,
		Custom,
		Bundle,
		Legacy
	}

	/// <summary>
	/// Like ItemKind this starts at 1, so the values run from 1 to 14 and 0 is unnamed.
	/// </summary>
	internal enum ErrorCode
	{
		Unexpected = 1,
		InvalidInput,
		NotFound,
		AccessDenied,
		Expired,
		Conflict,
		Overflow,
		Truncated,
		Malformed,
		Missing,
		Duplicate,
		Locked,
		Disabled,
		Internal
	}

	[Guid("156E2436-7689-49a7-8C6E-3D4BBDB2B0B9")] [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)] internal interface IKeyStore
	{
		bool IsSealed
		{
			get;
		}

		void StoreValue(string context, byte[] key);

		ItemKind GetKind(int offset);

		object GetItem(int offset);
	}

	internal sealed class NativeCallInfo
	{
		public ResourceNode[] Parameters;

		public ResourceNode ReturnType;

		public CallingConvention Convention;
	}

	/// <summary>
	/// BitWriter writes Code bit-reversed in BitLength bits when a block uses these codes.
	/// </summary>
	internal struct HuffmanCode
	{
		public int Code;

		public int BitLength;
	}
}
