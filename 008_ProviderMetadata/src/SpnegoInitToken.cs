/*
 * Builds the initiator's SPNEGO token for sending; decoding is refused. Encode puts the mechanism
 * list from BuildMechTypeList and the optional token from BuildMechToken in a tag 48 element,
 * wraps that in tag 160, and finally prefixes SpnegoOid under tag 96. Each layer's length comes
 * from WriteLength over the inner bytes already built.
 */
#nullable disable
namespace ProviderMetadata
{
  internal class SpnegoInitToken : SpnegoTokenBase
  {
    private byte[][] mechanisms;
    private byte[] mechanismToken;

    public SpnegoInitToken()
    {
    }

    public SpnegoInitToken(byte[][] mechanisms, byte[] mechanismToken)
    {
      this.mechanisms = mechanisms;
      this.mechanismToken = mechanismToken;
    }

    public override byte[] Encode()
    {
      Asn1Writer sequenceWriter = (Asn1Writer) new Asn1ByteWriter();
      byte[] buffer1 = this.BuildMechTypeList();
      byte[] buffer2 = this.BuildMechToken();
      sequenceWriter.sy(48);
      // The sequence length covers the token only when one was given.
      if (buffer2 != null)
        this.WriteLength((IAsn1Writer) sequenceWriter, buffer1.Length + buffer2.Length);
      else
        this.WriteLength((IAsn1Writer) sequenceWriter, buffer1.Length);
      sequenceWriter.vj(buffer1);
      if (buffer2 != null)
        sequenceWriter.vj(buffer2);
      byte[] buffer3 = sequenceWriter.ve();
      Asn1Writer contextWriter = (Asn1Writer) new Asn1ByteWriter();
      contextWriter.sy(160);
      this.WriteLength((IAsn1Writer) contextWriter, buffer3.Length);
      contextWriter.vj(buffer3);
      byte[] buffer4 = contextWriter.ve();
      Asn1Writer applicationWriter = (Asn1Writer) new Asn1ByteWriter();
      applicationWriter.sy(96);
      this.WriteLength((IAsn1Writer) applicationWriter, SpnegoTokenBase.SpnegoOid.Length + buffer4.Length);
      applicationWriter.vj(SpnegoTokenBase.SpnegoOid);
      applicationWriter.vj(buffer4);
      return applicationWriter.ve();
    }

    public override void Decode(byte[] data) => throw new DataAccessException("SPNEGO", "unMarshal init message is not supported.");

    private byte[] BuildMechTypeList()
    {
      Asn1Writer listWriter = (Asn1Writer) new Asn1ByteWriter();
      // Each mechanism entry is appended unchanged, so callers pass ready-encoded entries such as
      // the base class's OID arrays.
      foreach (byte[] buffer1 in this.mechanisms)
        listWriter.vj(buffer1);
      byte[] buffer2 = listWriter.ve();
      Asn1Writer sequenceWriter = (Asn1Writer) new Asn1ByteWriter();
      sequenceWriter.sy(48);
      this.WriteLength((IAsn1Writer) sequenceWriter, buffer2.Length);
      sequenceWriter.vj(buffer2);
      byte[] buffer3 = sequenceWriter.ve();
      Asn1Writer contextWriter = (Asn1Writer) new Asn1ByteWriter();
      contextWriter.sy(160);
      this.WriteLength((IAsn1Writer) contextWriter, buffer3.Length);
      contextWriter.vj(buffer3);
      return contextWriter.ve();
    }

    private byte[] BuildMechToken()
    {
      // With no token there is no tag 162 element, and Encode leaves it out of the sequence.
      if (this.mechanismToken == null)
        return (byte[]) null;
      Asn1Writer writer = (Asn1Writer) new Asn1ByteWriter();
      writer.sy(162);
      byte[] buffer = this.WrapOctetString(this.mechanismToken);
      this.WriteLength((IAsn1Writer) writer, buffer.Length);
      writer.vj(buffer);
      return writer.ve();
    }
  }
}
