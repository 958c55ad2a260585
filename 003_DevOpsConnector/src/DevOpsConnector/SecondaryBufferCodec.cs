/*
 * Mirrors PrimaryBufferCodec's shape, but routes writes and reads through a different pair of
 * BufferAccess helpers.
 */
namespace DevOpsConnector
{
	internal sealed class SecondaryBufferCodec : BufferCodecBase
	{
		public override void Write(long value, byte[] buffer, int offset, int count)
		{
			BufferAccess.M(value, buffer, offset, count);
		}

		public override long Read(byte[] buffer, int offset, int count)
		{
			return BufferAccess.Z(buffer, offset, count);
		}
	}
}
