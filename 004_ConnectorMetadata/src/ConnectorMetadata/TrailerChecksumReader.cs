/*
 * Checks a CRC-32 trailer against the running checksum and then finishes the wrapped stream.
 * Finish compares ExpectedCrc only when it is nonzero and Crc exists, and later calls do nothing.
 */
using System.Data.CData.Excel;

namespace ConnectorMetadata {
  internal sealed class TrailerChecksumReader : ChecksumStreamBase {
    // Methods
    protected internal override void VerifyChecksumBlock() {
      byte[] buffer1 = ReadBytes(TrailerSize);
      // The mask keeps the first four trailer bytes unsigned, so a CRC with its top bit set still
      // equals GetResult.
      long num1 = ((long)this.ReadInt32(buffer1, 0, 4)) & ((long)0xffffffffL);

      bool flag1 = num1 == this.Crc.GetResult();
      if (!flag1) {
        throw new ChecksumException(0x7f, "The CRC-32 checksum is incorrect.");
      }
    }
    public override void Finish() {
      bool flag1 = this.IsFinished;
      if (!flag1) {
        bool flag2 = this.ExpectedCrc != 0;
        if (flag2) {
          flag2 = (this.Crc != null);
          if (flag2) {
            flag2 = (((long)(uint)this.ExpectedCrc) != this.Crc.GetResult());
            if (flag2) {
              throw new ChecksumException(0x7f, "The CRC checksum is incorrect.");
            }
          }
        }
        flag2 = this.FinishInnerStream;
        if (flag2) {
          this.InnerStream.Finish();
        }
        // Set last, after any checksum exception, so a failed call can be retried.
        this.IsFinished = true;
      }
    }

    static TrailerChecksumReader() {
      TrailerSize = 8;
    }
  }
}
