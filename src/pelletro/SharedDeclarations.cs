/*
 * Gathers the namespace's shared contracts in one place. These are interfaces for byte sources,
 * data and async channels, packet readers, and cipher, signer and hash roles; enums for states,
 * options and bit sets; delegates over array segments; and constant tables of curve names, SSH
 * algorithm names and AEAD sizes. None of these types holds logic: each fixes only signatures and
 * values. Several enums use bit values whose combined members equal the OR of single bits. Others
 * skip values or have no zero member, which matters when integers or default values are cast to
 * them.
 */
namespace pelletro
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Runtime.InteropServices;
    using Rebex.Security.Cryptography;
    using Rebex.Security.Cryptography.Pkcs;

    internal interface IByteSource
    {
        byte[] GetBytes();
    }

    internal static class HashDefaults
    {
        /// <summary>
        /// Written as a cast of 9 to HashingAlgorithmId, so it names no enum member; being const,
        /// the value is copied into each use site at compile time.
        /// </summary>
        public const HashingAlgorithmId DefaultAlgorithm = (HashingAlgorithmId)9;
    }

    internal enum CompletionState
    {
        None = 0,
        Partial = 1,
        Complete = 2,
    }

    /// <summary>
    /// ArraySegment is a struct holding the array, offset and count, so the reader gets the window
    /// by value and sees only the bounds it was given.
    /// </summary>
    internal delegate int SegmentReader<T>(ArraySegment<T> segment);

    internal interface IChannelControl
    {
        void SetActive(bool value);
        void Attach(juuex target);
    }

    internal interface IPropertyBag
    {
        object GetValue(string name);
        void SetValue(string name, object value);
    }

    /// <summary>
    /// Asynchronous form of SegmentReader: the int comes back through a WorkTask&lt;int&gt; instead
    /// of directly.
    /// </summary>
    internal delegate WorkTask<int> AsyncSegmentReader<T>(ArraySegment<T> segment);

    /// <summary>
    /// Lowercase identifiers; C# string equality is ordinal and case-sensitive, so "NISTP256" does
    /// not equal NistP256. NistP256 and Secp256R1 name the same curve in public standards but are
    /// different strings here, and the same holds for the 384 and 521 pairs.
    /// </summary>
    internal static class CurveNames
    {
        public const string None = "none";
        public const string NistP256 = "nistp256";
        public const string NistP384 = "nistp384";
        public const string NistP521 = "nistp521";
        public const string BrainpoolP256R1 = "brainpoolp256r1";
        public const string BrainpoolP384R1 = "brainpoolp384r1";
        public const string BrainpoolP512R1 = "brainpoolp512r1";
        public const string Secp256K1 = "secp256k1";
        public const string Secp256R1 = "secp256r1";
        public const string Secp384R1 = "secp384r1";
        public const string Secp521R1 = "secp521r1";
        public const string Curve25519 = "curve25519";
        /// <summary>
        /// X25519 and Curve25519 are separate strings, so a name match that should accept either
        /// has to test both.
        /// </summary>
        public const string X25519 = "x25519";
        public const string Ed25519 = "ed25519";
    }

    /// <summary>
    /// No member is 0, so default(KeyPurpose), for example in an unset field, is neither Signature
    /// nor Encryption.
    /// </summary>
    internal enum KeyPurpose
    {
        Signature = 1,
        Encryption = 2,
    }

    internal interface IKeyDeriverFactory
    {
        KeyMaterialDeriver CreateDeriver(byte[] secret);
    }

    /// <summary>
    /// Unknown is 0, so an unassigned SettingState reads as Unknown rather than Enabled or
    /// Disabled.
    /// </summary>
    internal enum SettingState
    {
        Unknown = 0,
        Enabled = 1,
        Disabled = 2,
    }

    internal interface ICloseable
    {
        WorkTask CloseAsync();
    }

    internal delegate int SegmentWriter<T>(ArraySegment<T> segment);

    /// <summary>
    /// Extends IChannelControl, so every data channel also exposes SetActive and Attach; CopyTo
    /// takes and returns long, which allows lengths above int.MaxValue.
    /// </summary>
    internal interface IDataChannel : IChannelControl
    {
        int Read(byte[] buffer, int offset, int count);
        void Write(byte[] buffer, int offset, int count);
        long CopyTo(zocwh target, long length);
        void Flush();
    }

    internal interface IByteTransform
    {
        byte[] Transform(byte[] input);
    }

    /// <summary>
    /// Each operation has a Try form that returns bool and a Set form that returns nothing; every
    /// method receives the completion source to act on, so one implementation can serve many tasks.
    /// </summary>
    internal interface ICompletionSource<T>
    {
        bool TrySetResult(T result, WorkTaskCompletionSource<T> task);
        void SetResult(T result, WorkTaskCompletionSource<T> task);
        bool TrySetExceptions(IEnumerable<Exception> exceptions, WorkTaskCompletionSource<T> task);
        bool TrySetException(Exception exception, WorkTaskCompletionSource<T> task);
        void SetExceptions(IEnumerable<Exception> exceptions, WorkTaskCompletionSource<T> task);
        void SetException(Exception exception, WorkTaskCompletionSource<T> task);
        bool TrySetCanceled(WorkTaskCompletionSource<T> task);
        void SetCanceled(WorkTaskCompletionSource<T> task);
    }

    internal enum RunState
    {
        Idle = 0,
        Running = 1,
        Stopped = 2,
    }

    internal enum CheckLevel
    {
        Default = 0,
        Strict = 1,
        Relaxed = 2,
    }

    /// <summary>
    /// The fields are array references, so copying a KeyEntry copies only the references, and both
    /// copies then share the same byte arrays.
    /// </summary>
    internal struct KeyEntry
    {
        public string Name;
        public byte[] PublicData;
        public byte[] PrivateData;
        public byte[] ExtraData;
    }

    internal interface ICipherFactory
    {
        ICipherTransform CreateEncryptor(byte[] key, tkavs options);
        vxoin CreateDecryptor(byte[] key, tkavs options);
    }

    internal interface IObserverSink<T>
    {
        void OnCompleted();
        void OnError(Exception error);
        void OnNext(T value);
    }

    /// <summary>
    /// Values are not contiguous: 2 and 7 to 14 have no name, so casting such an integer gives a
    /// SessionState that Enum.IsDefined rejects and ToString prints as a number.
    /// </summary>
    internal enum SessionState
    {
        None = 0,
        Connected = 1,
        Authenticated = 3,
        Ready = 4,
        Closing = 5,
        Closed = 6,
        Failed = 15,
    }

    /// <summary>
    /// Not marked [Flags], yet ReadWrite (3) equals Read | Write (1 | 2), so (kind &amp;
    /// AccessKind.Write) != 0 holds for both Write and ReadWrite.
    /// </summary>
    internal enum AccessKind
    {
        None = 0,
        Read = 1,
        Write = 2,
        ReadWrite = 3,
    }

    internal interface IItemHandler
    {
        void Handle(ttysr item);
    }

    [StructLayout(LayoutKind.Explicit)]
    internal struct ArrayUnion
    {
        [FieldOffset(0)]
        public byte[] Bytes;
        [FieldOffset(0)]
        public ulong[] UInt64s;
        [FieldOffset(0)]
        public uint[] UInt32s;
    }

    internal interface IAvailability
    {
        bool IsAvailable { get; }
    }

    internal enum EndpointRole
    {
        Client = 0,
        Server = 1,
    }

    internal enum KeyVisibility
    {
        Unknown = 0,
        Public = 2,
        Private = 3,
    }

    internal interface IObservableSource<T>
    {
        IDisposable Subscribe(IObserverSink<T> observer);
    }

    /// <summary>
    /// CreateChild returns another IMessageWriter, so writers can nest Asn1Tag elements, and each
    /// one is given its tag, final flag and length when it is created.
    /// </summary>
    internal interface IMessageWriter
    {
        void WriteHeader(Asn1Tag header, bool final, int length);
        IMessageWriter CreateChild(Asn1Tag header, bool final, int length);
        void WriteBytes(byte[] buffer, int offset, int count);
        void Finish();
        void SetContext(DerWriter context);
    }

    /// <summary>
    /// All is 31, the OR of the five single bits (1 | 2 | 4 | 8 | 16); a new bit would not be part
    /// of All unless its value is raised.
    /// </summary>
    [Flags]
    internal enum ProcessingOptions
    {
        None = 0,
        Compress = 1,
        Encrypt = 2,
        Sign = 4,
        Verify = 8,
        Cache = 16,
        All = 31,
    }

    /// <summary>
    /// Invalid is -1 and 4 has no name; a comparison such as severity &gt;= Severity.High follows
    /// these numbers, so High (3) is below Critical (5) and Fatal (6).
    /// </summary>
    internal enum Severity
    {
        Invalid = -1,
        None = 0,
        Low = 1,
        Medium = 2,
        High = 3,
        Critical = 5,
        Fatal = 6,
    }

    internal interface IKeyInfo
    {
        string Name { get; }
        AsymmetricKeyAlgorithmId Algorithm { get; }
        int KeySize { get; }
    }

    internal interface ISigner
    {
        bool Supports(sdpbi parameters);
        byte[] Sign(byte[] data, sdpbi parameters);
        bool Verify(byte[] data, byte[] signature, sdpbi parameters);
    }

    /// <summary>
    /// ReadByte returns int rather than byte, so its result is not limited to 0–255.
    /// </summary>
    internal interface IPacketReader
    {
        CoderState State { get; }
        void BeginRead(byte[] buffer, int offset, int count, FlushMode callback);
        int Read(byte[] buffer, int offset, int count);
        int ReadByte();
    }

    /// <summary>
    /// Combines jhraq, IDisposable and ICloseable with async read and flush, so one object offers
    /// both Dispose and CloseAsync.
    /// </summary>
    internal interface IAsyncChannel : jhraq, IDisposable, ICloseable
    {
        WorkTask<int> ReadAsync(ArraySegment<byte> buffer);
        WorkTask FlushAsync();
    }

    internal interface IHashAlgorithmInfo
    {
        AlgorithmIdentifier Algorithm { get; }
        byte[] ComputeHash(byte[] data);
    }

    /// <summary>
    /// Takes a hash computed beforehand together with the id of its algorithm, where ISigner takes
    /// the raw data instead.
    /// </summary>
    internal interface IHashSigner
    {
        byte[] SignHash(byte[] hash, HashingAlgorithmId algorithm);
        bool VerifyHash(byte[] hash, HashingAlgorithmId algorithm, byte[] signature);
    }

    /// <summary>
    /// No member is 0, so default(ByteOrder) is an unnamed value that differs from Undefined (-1).
    /// </summary>
    internal enum ByteOrder
    {
        Undefined = -1,
        BigEndian = 1,
        LittleEndian = 2,
    }

    internal interface IDispatcher
    {
        void Post(Action action);
    }

    /// <summary>
    /// Both equals Inbound | Outbound (1 | 2 = 3).
    /// </summary>
    [Flags]
    internal enum Direction
    {
        Inbound = 1,
        Outbound = 2,
        Both = 3,
    }

    internal interface IBufferedPacketReader : IPacketReader
    {
        bool HasData { get; }
    }

    internal interface IByteBuffer
    {
        byte[] ToArray();
        void WriteTo(Stream output);
        byte GetByte(long index);
        long Length { get; }
    }

    internal enum OperationResult
    {
        Pending = 0,
        Success = 1,
        Failure = 2,
    }

    internal enum Priority
    {
        None = 0,
        Low = 1,
        High = 2,
    }

    internal interface ILinkable
    {
        void Unlink();
        void Link(ILinkable other);
    }

    internal enum RetryMode
    {
        Default = 0,
        Always = 1,
        Never = 2,
    }

    internal delegate TResult Func5<T1, T2, T3, T4, T5, TResult>(T1 arg1, T2 arg2, T3 arg3, T4 arg4, T5 arg5);

    internal delegate WorkTask<int> AsyncSegmentWriter<T>(ArraySegment<T> segment);

    /// <summary>
    /// Not marked [Flags], though Bit0 to Bit12 are single powers of two; Any is 2147483647, which
    /// is int.MaxValue with all 31 non-sign bits set.
    /// </summary>
    internal enum FeatureBits
    {
        Bit0 = 1,
        Bit1 = 2,
        Bit2 = 4,
        Bit3 = 8,
        Bit4 = 16,
        Bit5 = 32,
        Bit6 = 64,
        Bit7 = 128,
        Bit8 = 256,
        Bit9 = 512,
        Bit10 = 1024,
        Bit11 = 2048,
        Bit12 = 4096,
        MaskA = 15728816,
        MaskB = 251658296,
        Any = 2147483647,
    }

    internal interface IAsymmetricCipher
    {
        bool Supports(ltnpf parameters);
        byte[] Encrypt(byte[] data, ltnpf parameters);
        byte[] Decrypt(byte[] data, ltnpf parameters);
    }

    /// <summary>
    /// Values follow the X.509 KeyUsage bit string read as big-endian bytes. DigitalSignature is
    /// the top bit of the first byte (128) and EncipherOnly its lowest bit (1). DecipherOnly, the
    /// ninth bit, is the top bit of the second byte, which gives 32768 when both bytes form one
    /// 16-bit value.
    /// </summary>
    [Flags]
    internal enum KeyUsageFlags
    {
        DigitalSignature = 128,
        NonRepudiation = 64,
        KeyEncipherment = 32,
        DataEncipherment = 16,
        KeyAgreement = 8,
        KeyCertSign = 4,
        CrlSign = 2,
        EncipherOnly = 1,
        DecipherOnly = 32768,
    }

    /// <summary>
    /// Curve-based names end in a CurveNames value: EcdhNistP256 is EcdhPrefix + Sha2 + Separator +
    /// CurveNames.NistP256, that is "ecdh-" + "sha2" + "-" + "nistp256". Each ECDH name starts with
    /// EcdhPrefix, and no ECDSA name does.
    /// </summary>
    internal static class SshAlgorithmNames
    {
        public const string EcdsaNistP256 = "ecdsa-sha2-nistp256";
        public const string EcdsaNistP384 = "ecdsa-sha2-nistp384";
        public const string EcdsaNistP521 = "ecdsa-sha2-nistp521";
        public const string EcdsaBrainpoolP256R1 = "ecdsa-sha2-brainpoolp256r1";
        public const string EcdsaBrainpoolP384R1 = "ecdsa-sha2-brainpoolp384r1";
        public const string EcdsaBrainpoolP512R1 = "ecdsa-sha2-brainpoolp512r1";
        public const string EcdsaSecp256K1 = "ecdsa-sha2-secp256k1";
        public const string EcdsaCurve25519 = "ecdsa-sha2-curve25519";
        public const string EcdhPrefix = "ecdh-";
        public const string EcdhNistP256 = "ecdh-sha2-nistp256";
        public const string EcdhNistP384 = "ecdh-sha2-nistp384";
        public const string EcdhNistP521 = "ecdh-sha2-nistp521";
        public const string EcdhBrainpoolP256R1 = "ecdh-sha2-brainpoolp256r1";
        public const string EcdhBrainpoolP384R1 = "ecdh-sha2-brainpoolp384r1";
        public const string EcdhBrainpoolP512R1 = "ecdh-sha2-brainpoolp512r1";
        public const string EcdhSecp256K1 = "ecdh-sha2-secp256k1";
        public const string EcdhCurve25519 = "ecdh-sha2-curve25519";
        public const string SshEd25519 = "ssh-ed25519";
        public const string Curve25519Sha256 = "curve25519-sha256";
        public const string SshDss = "ssh-dss";
        public const string SshRsa = "ssh-rsa";
        public const string Ed25519Sha512 = "ed25519-sha512";
        /// <summary>
        /// Rsa, Dsa and DiffieHellman are short family names with no hash or curve part.
        /// </summary>
        public const string Rsa = "rsa";
        public const string Dsa = "dsa";
        public const string DiffieHellman = "dh";
        public const string Sha2 = "sha2";
        public const string Separator = "-";
        public const string X509SignDss = "x509v3-sign-dss";
        public const string X509SignRsa = "x509v3-sign-rsa";
    }

    /// <summary>
    /// Position has a setter, so callers may move back or ahead within Length; ReadBlob, ReadMpint
    /// and ReadBytes each have a variant that returns ArrayView&lt;byte&gt; instead of byte[].
    /// </summary>
    internal interface IPacketDataReader : IDisposable
    {
        int Length { get; }
        int Position { get; set; }
        void Skip(int count);
        byte ReadByte();
        void Read(byte[] buffer, int offset, int count);
        byte[] ReadBytes(int count);
        ArrayView<byte> ReadSegment(int count);
        byte[] ReadRemaining();
        bool ReadBoolean();
        long ReadInt64();
        ulong ReadUInt64();
        int ReadInt32();
        uint ReadUInt32();
        short ReadInt16();
        ushort ReadUInt16();
        byte[] ReadBlob();
        string ReadString();
        string ReadAsciiString();
        string[] ReadNameList();
        byte[] ReadMpint();
        string ReadUtf8String();
        ArrayView<byte> ReadBlobSegment();
        ArrayView<byte> ReadMpintSegment();
        ArrayView<byte> ReadInto(ArrayView<byte> target);
    }

    internal interface ICipherTransform : tukgr, IDisposable
    {
        int Finish(byte[] buffer, int offset);
    }

    /// <summary>
    /// Covers exactly 0 to 15, every 4-bit value, so any 4-bit integer cast to MessageCode has a
    /// name.
    /// </summary>
    internal enum MessageCode
    {
        Code0 = 0,
        Code1 = 1,
        Code2 = 2,
        Code3 = 3,
        Code4 = 4,
        Code5 = 5,
        Code6 = 6,
        Code7 = 7,
        Code8 = 8,
        Code9 = 9,
        Code10 = 10,
        Code11 = 11,
        Code12 = 12,
        Code13 = 13,
        Code14 = 14,
        Code15 = 15,
    }

    /// <summary>
    /// Items can be added with Enqueue or EnqueueAsync, but only DequeueAsync takes a
    /// WorkCancellationToken.
    /// </summary>
    internal interface IAsyncQueue<T> : IDisposable
    {
        void Enqueue(T item);
        WorkTask EnqueueAsync(T item);
        WorkTask<T> DequeueAsync(WorkCancellationToken cancellation);
        T[] ToArray();
    }

    /// <summary>
    /// Combined members are ORs of the bits above: 33 = Bit0 | Bit5, 65 = Bit0 | Bit6, 97 = Bit0 |
    /// Bit5 | Bit6, 193 = Bit0 | Bit6 | Bit7, and 1052 = Bit2 | Bit3 | Bit4 | Bit10 (4 + 8 + 16 +
    /// 1024). Bits 11 to 14 have no member.
    /// </summary>
    [Flags]
    internal enum OptionBits
    {
        Bit0 = 1,
        Bit1 = 2,
        Bit2 = 4,
        Bit3 = 8,
        Bit4 = 16,
        Bit5 = 32,
        Bit6 = 64,
        Bit7 = 128,
        Bit8 = 256,
        Bit9 = 512,
        Bit10 = 1024,
        Bit15 = 32768,
        Combined33 = 33,
        Combined65 = 65,
        Combined97 = 97,
        Combined193 = 193,
        Combined1052 = 1052,
    }

    internal enum TransferDirection
    {
        None = 0,
        Inbound = 1,
        Outbound = 2,
    }

    internal interface IKeyExporter
    {
        System.Security.Cryptography.CspParameters GetCspParameters();
        PublicKeyInfo GetPublicKeyInfo();
        PrivateKeyInfo GetPrivateKeyInfo(bool includeParameters);
    }

    /// <summary>
    /// Plain int sizes: a 12-byte nonce, a 16-byte tag and block, and 8 as the smallest tag size.
    /// </summary>
    internal static class AeadConstants
    {
        public const int MinTagSize = 8;
        public const int NonceSize = 12;
        public const int TagSize = 16;
        public const int BlockSize = 16;
        public const string TagMismatchMessage = "Authentication tag check failed.";
    }

    internal static class LengthLimits
    {
        /// <summary>
        /// MaxShortLength is BlockLength - 1, so 15 is the largest length that stays below one
        /// 16-byte block.
        /// </summary>
        internal const int MaxShortLength = 15;
        internal const int BlockLength = 16;
    }
}
