/*
 * Implements BufferCodecBase by handing each long write and read over a buffer range straight to
 * BufferAccess helpers.
 */
namespace DevOpsConnector
{
	internal sealed class PrimaryBufferCodec : BufferCodecBase
	{
		public override void Write(long value, byte[] buffer, int offset, int count)
		{
			BufferAccess.b(value, buffer, offset, count);
		}

		public override long Read(byte[] buffer, int offset, int count)
		{
			return BufferAccess.I(buffer, offset, count);
		}
	}
}
