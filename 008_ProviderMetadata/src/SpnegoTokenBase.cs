/*
 * Shared base for the SPNEGO tokens. It holds ready-encoded OID byte arrays that subclasses place
 * into tokens, plus the length and octet-string helpers that Encode and Decode build on.
 */
#nullable disable
namespace ProviderMetadata
{
  internal abstract class SpnegoTokenBase
  {
    protected internal static byte[] SpnegoOid = new byte[8]
    {
      (byte) 6,
      (byte) 6,
      (byte) 43,
      (byte) 6,
      (byte) 1,
      (byte) 5,
      (byte) 5,
      (byte) 2
    };
    public static byte[] NtlmOid = new byte[12]
    {
      (byte) 6,
      (byte) 10,
      (byte) 43,
      (byte) 6,
      (byte) 1,
      (byte) 4,
      (byte) 1,
      (byte) 130,
      (byte) 55,
      (byte) 2,
      (byte) 2,
      (byte) 10
    };
    public static byte[] KerberosOid = new byte[11]
    {
      (byte) 6,
      (byte) 9,
      (byte) 42,
      (byte) 134,
      (byte) 72,
      (byte) 130,
      (byte) 247,
      (byte) 18,
      (byte) 1,
      (byte) 2,
      (byte) 2
    };
    public static byte[] KerberosLegacyOid = new byte[11]
    {
      (byte) 6,
      (byte) 9,
      (byte) 42,
      (byte) 134,
      (byte) 72,
      (byte) 134,
      (byte) 247,
      (byte) 18,
      (byte) 1,
      (byte) 2,
      (byte) 2
    };

    public abstract byte[] Encode();

    public abstract void Decode(byte[] pirInBytes);

    /// <summary>
    /// Lengths up to 127 are passed to sy as they are, lengths up to 255 after 129, and lengths up
    /// to 65535 after 130 through vX; larger lengths throw. For example, 200 gives 129 then 200.
    /// </summary>
    protected internal void WriteLength(IAsn1Writer writer, int length)
    {
      if (length <= (int) sbyte.MaxValue)
      {
        writer.sy(length);
      }
      else
      {
        if (length <= (int) byte.MaxValue)
        {
          writer.sy(129);
          writer.sy(length);
        }
        else
        {
          if (length > (int) ushort.MaxValue)
            throw new DataAccessException("SPNEGO", "Data length to large.");
          writer.sy(130);
          writer.vX(length);
        }
      }
    }

    /// <summary>
    /// Reverses WriteLength: a first value up to 127 is the length itself. Otherwise its low 7 bits
    /// give how many length bytes follow, and only 1 or 2 are accepted. Reading 129 then 200
    /// returns 200.
    /// </summary>
    protected internal int ReadLength(IAsn1Reader reader)
    {
      int num = reader.sy();
      if (num <= (int) sbyte.MaxValue)
        return num;
      switch (num & (int) sbyte.MaxValue)
      {
        case 1:
          return reader.sy();
        case 2:
          return (int) reader.vX();
        default:
          throw new DataAccessException("SPNEGO", "Data length to large.");
      }
    }

    /// <summary>
    /// Prefixes the bytes with tag 4 and their length as produced by WriteLength.
    /// </summary>
    protected internal byte[] WrapOctetString(byte[] dataIdentifierNeg)
    {
      Asn1Writer writer = (Asn1Writer) new Asn1ByteWriter();
      writer.sy(4);
      this.WriteLength((IAsn1Writer) writer, dataIdentifierNeg.Length);
      writer.vj(dataIdentifierNeg);
      return writer.ve();
    }
  }
}
