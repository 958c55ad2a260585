/*
 * Encodes and decodes the SPNEGO response token, which holds negState and a response token. Encode
 * places BuildNegState's five bytes and BuildResponseToken's tag 162 element in a tag 48 sequence
 * under tag 161. Decode walks the elements of a received token, picks out the tag 160 and tag 162
 * fields and skips any other.
 */
#nullable disable
namespace ProviderMetadata
{
  internal class SpnegoTargetToken : SpnegoTokenBase
  {
    private int negState;
    private byte[] mechanismToken;

    public SpnegoTargetToken()
    {
    }

    public SpnegoTargetToken(int selectedMechIndex, byte[] mechanismToken)
    {
      this.negState = selectedMechIndex;
      this.mechanismToken = mechanismToken;
    }

    public override byte[] Encode()
    {
      byte[] buffer1 = this.BuildNegState();
      // mechanismToken must be set, because WrapOctetString reads its length.
      byte[] buffer2 = this.BuildResponseToken();
      Asn1Writer sequenceWriter = (Asn1Writer) new Asn1ByteWriter();
      sequenceWriter.sy(48);
      this.WriteLength((IAsn1Writer) sequenceWriter, buffer1.Length + buffer2.Length);
      sequenceWriter.vj(buffer1);
      sequenceWriter.vj(buffer2);
      Asn1Writer contextWriter = (Asn1Writer) new Asn1ByteWriter();
      byte[] buffer3 = sequenceWriter.ve();
      contextWriter.sy(161);
      this.WriteLength((IAsn1Writer) contextWriter, buffer3.Length);
      contextWriter.vj(buffer3);
      return contextWriter.ve();
    }

    public override void Decode(byte[] data)
    {
      // The outer two tag and length headers are read and dropped; the loop then reads one element
      // per pass.
      Asn1Reader reader = (Asn1Reader) new PacketReader(data);
      reader.sy();
      this.ReadLength((IAsn1Reader) reader);
      reader.sy();
      this.ReadLength((IAsn1Reader) reader);
      while (reader.si())
      {
        int num1 = reader.sy();
        int num2 = this.ReadLength((IAsn1Reader) reader);
        // For tag 160, after si(2) the next single value becomes negState, so only a one-byte
        // state is read.
        if (num1 == 160)
        {
          reader.si(2);
          this.negState = reader.sy();
        }
        else if (num1 == 162)
        {
          reader.sy();
          int count = this.ReadLength((IAsn1Reader) reader);
          this.mechanismToken = reader.sN(count);
        }
        else
          reader.si(num2);
      }
    }

    public int GetNegState() => this.negState;

    public byte[] GetResponseToken() => this.mechanismToken;

    private byte[] BuildNegState()
    {
      byte[] numArray = new byte[5]
      {
        (byte) 160,
        (byte) 3,
        (byte) 10,
        (byte) 1,
        (byte) 0
      };
      // Only the last byte varies. negState is cast to byte, so values above 255 keep only their
      // low 8 bits.
      numArray[4] = (byte) this.negState;
      return numArray;
    }

    private byte[] BuildResponseToken()
    {
      Asn1Writer writer = (Asn1Writer) new Asn1ByteWriter();
      byte[] buffer1 = this.WrapOctetString(this.mechanismToken);
      writer.sy(162);
      this.WriteLength((IAsn1Writer) writer, buffer1.Length);
      writer.vj(buffer1);
      byte[] buffer2 = writer.ve();
      return buffer2;
    }
  }
}
