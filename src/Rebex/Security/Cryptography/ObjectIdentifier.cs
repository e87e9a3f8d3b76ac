/*
 * Holds an OID string with a friendly name and converts between that string and its ASN.1
 * encoding. A string is checked by encoding it once when the object is built. Parse decodes
 * encoded bytes, and ToArray encodes the stored value either as bare content or as a full DER
 * element.
 */
using pelletro;

namespace Rebex.Security.Cryptography;

public sealed class ObjectIdentifier
{
    private string oidValue;

    private string friendlyNameValue;

    internal ObjectIdentifier()
    {
    }

    public ObjectIdentifier(ObjectIdentifier oid)
    {
        if (oid == null)
        {
            throw new System.ArgumentNullException("ArgumentNull_OID");
        }

        oidValue = oid.oidValue;
        friendlyNameValue = oid.friendlyNameValue;
    }

    public ObjectIdentifier(string oid)
        : this(oid, (string)null)
    {
    }

    /// <summary>
    /// Unlike the string constructor, which turns null into an empty OID, the implicit conversion
    /// rejects null.
    /// </summary>
    public static implicit operator ObjectIdentifier(string oid)
    {
        if (oid == null)
        {
            throw new System.ArgumentNullException("ArgumentNull_OID");
        }

        return new ObjectIdentifier(oid);
    }

    public static ObjectIdentifier Parse(byte[] buffer)
    {
        return Asn1ObjectIdentifier.Decode(buffer).Oid;
    }

    internal ObjectIdentifier(string oid, string friendlyName)
    {
        // Null and "" both give an empty value and friendly name without validation, while any
        // other string must get through ValidateOid first.
        if (oid != null && oid.Length != 0)
        {
            ValidateOid(oid);
            SetOid(oid, friendlyName);
        }
        else
        {
            oidValue = "";
            friendlyNameValue = "";
        }
    }

    internal void SetOid(string oid, string friendlyName)
    {
        // When no name is given, the lookup runs and the OID string is the fallback, so
        // SetOid("1.2.3", null) stores "1.2.3" as both the value and the friendly name.
        if (friendlyName == null || friendlyName.Length == 0)
        {
            friendlyNameValue = FindFriendlyName(oid);
            if (friendlyNameValue == null)
            {
                friendlyNameValue = oid;
            }
        }
        else
        {
            friendlyNameValue = friendlyName;
        }

        oidValue = oid;
    }

    public string Value
    {
        get
        {
            return oidValue;
        }
    }

    public byte[] ToArray()
    {
        return ToArray(false);
    }

    /// <summary>
    /// The useDer flag chooses between Asn1ObjectIdentifier.EncodeContent and DerWriter.Encode wrapped around a Asn1ObjectIdentifier.
    /// </summary>
    public byte[] ToArray(bool useDer)
    {
        if (!useDer)
        {
            return Asn1ObjectIdentifier.EncodeContent(oidValue);
        }

        return DerWriter.Encode(new Asn1ObjectIdentifier(oidValue));
    }

    private static void ValidateOid(string oid)
    {
        // The encoded bytes are thrown away; the call is made only for any exception the encoder
        // raises on a malformed string.
        Asn1ObjectIdentifier.EncodeContent(oid);
    }

    public override string ToString()
    {
        return oidValue;
    }

    private static string FindFriendlyName(string oid)
    {
        return oid;
    }
}
