/*
 * Wraps an inner sink and passes each call straight to it; only Flush and Close add their own
 * steps. Close handles a nonzero Handle before it closes the inner sink, and no other member here
 * reads or changes Handle.
 */
namespace SharePointConnector {
	internal sealed class ForwardingSink : BaseSink, ISink {
		public void SetEnabled(bool enabled) {
			this.Inner.SetEnabled(enabled);
		}

		public void SetVisible(bool visible) {
			this.Inner.SetVisible(visible);
		}

		public override void Flush() {
			// The base flush runs first, and only then the inner sink's flush.
			base.Flush();
			this.Inner.Flush();
		}

		public void Close(CloseMode mode) {
			// A Handle of zero means there is no native handle, so the release and pool steps are
			// skipped.
			bool noHandle = this.Handle == 0L;
			if (!noHandle) {
				NativeHandle.Release(this.Handle);
				HandlePool.Remove(this.Handle);
				this.Inner.SetHandle(this.Handle);
				this.Inner.Reset();
				// Setting Handle to zero makes a later Close skip the release and pool removal.
				this.Handle = 0L;
			}
			this.Inner.Close(mode);
		}

		public void Write(byte[] buffer, int offset, int count) {
			this.Inner.Write(buffer, offset, count);
		}

		public void SetLength(int length) {
			this.Inner.SetLength(length);
		}

		public void SetPosition(int position) {
			this.Inner.SetPosition(position);
		}

		public void Open() {
			this.Inner.Open();
		}

		public void Start() {
			this.Inner.Start();
		}

		public void SetName(string name) {
			this.Inner.SetName(name);
		}

		public void SetHandle(long handle) {
			this.Inner.SetHandle(handle);
		}
	}
}
