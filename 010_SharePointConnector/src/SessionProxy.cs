/*
 * Wraps four engine objects (SessionCore, ListsService, PermissionsService and StreamCore), each
 * owned by a proxy class that creates it in its constructor and releases it in Dispose. Almost
 * every public method passes its arguments straight to one engine member and rethrows a
 * CryptoException as a ConnectionException. Indexed accessors read or write elements of lists the
 * engine exposes, casting each element to a fixed row type. Each engine receives its proxy as its
 * first constructor argument, and the proxy's virtual Notify methods relay events to a listener
 * that may be null. A proxy is usable right after construction; after Dispose the engine field is
 * null, so only Dispose and the Notify methods, which never touch it, can still be called.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Security.Cryptography.X509Certificates;
using RSSBus;

namespace SharePointConnector {
	/// <summary>
	/// Owns one SessionCore and an optional ISessionListener. It exposes three indexed collections
	/// (CallParameters items, ListResponseData records, GroupItem groups), two groups of scalar
	/// setters and a set of parameterless or string operations, all routed through core.
	/// </summary>
	internal class SessionProxy : SessionBase, IConnectionOptions, System.IDisposable
	{
		/// <summary>
		/// Null until the constructor assigns it and again after Dispose. Every forwarding member
		/// dereferences it without a null check, so calls before successful construction or after
		/// Dispose fail with a NullReferenceException rather than a ConnectionException.
		/// </summary>
		private SessionCore core = null;
		/// <summary>
		/// Assigned only in the constructor and may be null. Each Notify method checks it on every
		/// call, so a proxy built without a listener drops events silently.
		/// </summary>
		private ISessionListener listener;
		
		/// <summary>
		/// Chains through the one-argument constructor to the three-argument one with no listener
		/// and no owner, so the engine receives this proxy in both of its argument positions.
		/// </summary>
		public SessionProxy() : this((ISessionListener)null)
		{
		}
		
		public SessionProxy(ISessionListener callback) : this(callback, null)
		{
		}
		
		/// <summary>
		/// Every overload ends here, so this is the one place where the listener and engine are set
		/// up.
		/// </summary>
		public SessionProxy(ISessionListener callback, object owner)
		{
			// The listener is stored before the engine is built, so it is already in place even if
			// engine setup fails below.
			listener = callback;
			
			// A CryptoException from any step in this block is caught and discarded, so the
			// constructor returns with only the defaults applied before the failure. If the
			// SessionCore constructor itself throws, core stays null.
			try {
				
				// The first argument is always this proxy. The second is the caller's owner, or
				// this proxy again when owner is null.
				core = new SessionCore(this, (owner == null ? this : owner));
				// Seeds defaults through the same members that later setters overwrite: SetLevel
				// replaces the 4, SetText the first empty string, SetTimeoutSeconds the 60,
				// SetDescription and SetHeader the last two empty strings. V(0) has no public
				// setter in this class.
				core.g(4);
				((ISessionOps)core).b("");
				core.V(0);
				core.GZ(60);
				core.a("");
				((ISessionOps)core).D("");
			} catch (CryptoException) {
				
			}
		}
		
		/// <summary>
		/// Disposes the engine once and then nulls the field, so a second Dispose skips the block
		/// instead of disposing twice.
		/// </summary>
		public void Dispose()
		{
			if (core != null)
			{
				core.Dispose();
				core = null;
			}
		}
		
		/// <summary>
		/// Reads through the ISessionOps view of core. Like every getter here it is not wrapped, so
		/// a CryptoException from it would reach the caller unchanged.
		/// </summary>
		public int GetLevel()
		{
			int level = ((ISessionOps)core).e();
			return level;
		}
		
		/// <summary>
		/// Passes the level to the member the constructor seeded with 4, with no range check. This
		/// try/catch shape repeats throughout the file: only CryptoException is wrapped into a
		/// ConnectionException, and every other exception type passes through unchanged.
		/// </summary>
		public void SetLevel(int level)
		{
			try {
				
				core.g(level);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		/// <summary>
		/// A fresh NativeAuthRequest is built on each call and handed to wB. This method keeps no
		/// reference to it.
		/// </summary>
		public void Reset()
		{
			try {
				
				core.wB(new NativeAuthRequest());
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		/// <summary>
		/// Each of the five Set...Setting methods fetches the object from core.tV() again on every
		/// call and invokes one setter on it, so no reference to that object is held between calls.
		/// </summary>
		public void SetIntSetting(int value)
		{
			try {
				
				core.tV().g(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public void SetTextSetting(string value)
		{
			try {
				
				core.tV().s(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public void SetNameSetting(string value)
		{
			try {
				
				core.tV().U(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public void SetCodeSetting(int value)
		{
			try {
				
				core.tV().P(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public void SetValueSetting(string value)
		{
			try {
				
				core.tV().e(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		/// <summary>
		/// Appends a default CallParameters to the list core.b() returns. Valid indexes then run
		/// from 0 to GetItemCount() - 1. The call is not wrapped, so any error from Add passes
		/// through as is.
		/// </summary>
		public void AddItem()
		{
			core.b().Add(new CallParameters());
		}
		
		public int GetItemCount()
		{
			return core.b().Count;
		}
		
		/// <summary>
		/// The cast assumes the element at index is a CallParameters, which holds for every entry
		/// this proxy's AddItem appended. The value returned is GetName, the same field SetItemText
		/// writes.
		/// </summary>
		public string GetItemText(int index)
		{
			string text = ((CallParameters)core.b()[index]).GetName();
			return text;
		}
		
		public void SetItemText(int index, string value)
		{
			try {
				
				((CallParameters)core.b()[index]).SetName(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		/// <summary>
		/// Returns GetTitle, the field SetItemLabel writes.
		/// </summary>
		public string GetItemLabel(int index)
		{
			return ((CallParameters)core.b()[index]).GetTitle();
		}
		
		public void SetItemLabel(int index, string value)
		{
			try {
				
				((CallParameters)core.b()[index]).SetTitle(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		/// <summary>
		/// Returns GetValue, the field SetItemTitle writes.
		/// </summary>
		public string GetItemTitle(int index)
		{
			return ((CallParameters)core.b()[index]).GetValue();
		}
		
		public void SetItemTitle(int index, string value)
		{
			try {
				
				((CallParameters)core.b()[index]).SetValue(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		/// <summary>
		/// Writes SetPath. GetItemNote does not read this field back; it returns GetKey, which
		/// SetItemTag writes.
		/// </summary>
		public void SetItemNote(int index, string value)
		{
			try {
				
				((CallParameters)core.b()[index]).SetPath(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		/// <summary>
		/// Reads GetKey, so it returns the value last given to SetItemTag for this index, not the
		/// one given to SetItemNote.
		/// </summary>
		public string GetItemNote(int index)
		{
			return ((CallParameters)core.b()[index]).GetKey();
		}
		
		public void SetItemTag(int index, string value)
		{
			try {
				
				((CallParameters)core.b()[index]).SetKey(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		/// <summary>
		/// Returns GetPosition, the value SetItemRank sets on the same element.
		/// </summary>
		public int GetItemFlag(int index)
		{
			return ((CallParameters)core.b()[index]).GetPosition();
		}
		
		public void SetItemRank(int index, int value)
		{
			try {
				
				((CallParameters)core.b()[index]).SetPosition(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		/// <summary>
		/// The ISessionOps cast sends the string to the interface's one-argument b. The no-argument
		/// core.b() used by the item accessors returns the item list instead.
		/// </summary>
		public void SetText(string value)
		{
			try {
				
				((ISessionOps)core).b(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		/// <summary>
		/// Builds a new NativeProxySettings each time and passes it to VG. Nothing else in the
		/// class refers to it.
		/// </summary>
		public void Submit()
		{
			try {
				
				core.VG(new NativeProxySettings());
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		/// <summary>
		/// The seven SetProperty methods mirror the Set...Setting group but target the object
		/// returned by core.iy(), fetched again on every call. Between them they cover int, bool
		/// and string values.
		/// </summary>
		public void SetPropertyInt(int value)
		{
			try {
				
				core.iy().q(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public void SetPropertyFlag(bool value)
		{
			try {
				
				core.iy().c(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public void SetPropertyName(string value)
		{
			try {
				
				core.iy().F(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public void SetPropertyCode(int value)
		{
			try {
				
				core.iy().e(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public void SetPropertyValue(string value)
		{
			try {
				
				core.iy().a(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public void SetPropertyRank(int value)
		{
			try {
				
				core.iy().k(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public void SetPropertyTag(string value)
		{
			try {
				
				core.iy().V(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		/// <summary>
		/// Records live in core.r(), a list separate from the items in core.b() and the groups in
		/// core.g(). Indexes in each list are independent of the other two.
		/// </summary>
		public void AddRecord()
		{
			core.r().Add(new ListResponseData());
		}
		
		/// <summary>
		/// Returns GetListId, the field SetRecordName writes.
		/// </summary>
		public string GetRecordName(int index)
		{
			return ((ListResponseData)core.r()[index]).GetListId();
		}
		
		public void SetRecordName(int index, string value)
		{
			try {
				
				((ListResponseData)core.r()[index]).SetListId(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		/// <summary>
		/// Returns GetWebId, the field SetRecordValue writes.
		/// </summary>
		public string GetRecordValue(int index)
		{
			return ((ListResponseData)core.r()[index]).GetWebId();
		}
		
		public void SetRecordValue(int index, string value)
		{
			try {
				
				((ListResponseData)core.r()[index]).SetWebId(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		/// <summary>
		/// Writes SetFileName. No getter in this class reads that field back.
		/// </summary>
		public void SetRecordKey(int index, string value)
		{
			try {
				
				((ListResponseData)core.r()[index]).SetFileName(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		/// <summary>
		/// Returns GetTotalCount as a long, matching the long that SetRecordNumber accepts, so
		/// values above int range survive a round trip through these two methods.
		/// </summary>
		public long GetRecordNumber(int index)
		{
			long total = ((ListResponseData)core.r()[index]).GetTotalCount();
			return total;
		}
		
		public void SetRecordNumber(int index, long value)
		{
			try {
				
				((ListResponseData)core.r()[index]).SetTotalCount(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		/// <summary>
		/// Packs the four arguments into a new CertificateData in the order given and passes it to
		/// EQ. This method does not check kind.
		/// </summary>
		public void AddEntry(int kind, string first, string second, string third)
		{
			try {
				
				core.EQ(new CertificateData(kind, first, second, third));
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		/// <summary>
		/// Overwrites the 60 that the constructor passed to GZ. The value is forwarded unchecked,
		/// so zero or negative numbers reach the engine as given.
		/// </summary>
		public void SetTimeoutSeconds(int seconds)
		{
			try {
				
				core.GZ(seconds);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		/// <summary>
		/// Uses the one-string overload of core.a, replacing the constructor's empty default. The
		/// two-string overload is the one Move calls.
		/// </summary>
		public void SetDescription(string value)
		{
			try {
				
				core.a(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		/// <summary>
		/// Goes through ISessionOps like the constructor's default, so a later call replaces that
		/// empty string.
		/// </summary>
		public void SetHeader(string value)
		{
			try {
				
				((ISessionOps)core).D(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		/// <summary>
		/// Calls core.g() with no argument, which returns the group list. The one-int overload is
		/// the one SetLevel and the constructor call. C# picks between them by argument count.
		/// </summary>
		public void AddGroup()
		{
			core.g().Add(new GroupItem());
		}
		
		/// <summary>
		/// Each group getter and its setter call differently named GroupItem members, so pair them
		/// by the method names here rather than by the engine calls.
		/// </summary>
		public string GetGroupName(int index)
		{
			return ((GroupItem)core.g()[index]).M();
		}
		
		public void SetGroupName(int index, string value)
		{
			try {
				
				((GroupItem)core.g()[index]).w(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public string GetGroupValue(int index)
		{
			return ((GroupItem)core.g()[index]).V();
		}
		
		public void SetGroupValue(int index, string value)
		{
			try {
				
				((GroupItem)core.g()[index]).O(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public string GetGroupTitle(int index)
		{
			return ((GroupItem)core.g()[index]).P();
		}
		
		public void SetGroupTitle(int index, string value)
		{
			try {
				
				((GroupItem)core.g()[index]).M(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public string GetGroupNote(int index)
		{
			return ((GroupItem)core.g()[index]).O();
		}
		
		public void SetGroupNote(int index, string value)
		{
			try {
				
				((GroupItem)core.g()[index]).U(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		/// <summary>
		/// Takes no input, so it acts only on state already placed in core by earlier setter and
		/// collection calls.
		/// </summary>
		public void Commit()
		{
			try {
				
				core.F();
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public void Flush()
		{
			try {
				
				core.k();
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		/// <summary>
		/// Open, Copy and Drop all call a member named U, with one, two and zero strings. C# picks
		/// the overload by argument count.
		/// </summary>
		public void Open(string value)
		{
			try {
				
				core.U(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public void Load(string value)
		{
			try {
				
				core.M(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		/// <summary>
		/// The only operation here that returns a value. The ICryptoEngine cast binds the call to
		/// that interface's w, while Write calls w directly on the class type.
		/// </summary>
		public string Query(string value)
		{
			try {
				
				return ((ICryptoEngine)this.core).w(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		/// <summary>
		/// Remove calls core.b(string) on the class type, while SetText reaches a one-string b
		/// through the ISessionOps view.
		/// </summary>
		public void Remove(string value)
		{
			try {
				
				this.core.b(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public void Delete(string value)
		{
			try {
				
				this.core.k(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public void Write(string value)
		{
			try {
				
				core.w(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		/// <summary>
		/// Passes source and target in that order. Move below uses the same order for core.a.
		/// </summary>
		public void Copy(string source, string target)
		{
			try {
				
				core.U(source, target);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public void Move(string source, string target)
		{
			try {
				
				core.a(source, target);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public void Sync()
		{
			try {
				
				core.c();
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public void Rename(string value)
		{
			try {
				
				core.D(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		/// <summary>
		/// Calls the parameterless U, distinct from the one-string U used by Open and the
		/// two-string U used by Copy.
		/// </summary>
		public void Drop()
		{
			try {
				
				core.U();
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public void Mount(string value)
		{
			try {
				
				core.O(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public void Unmount(string value)
		{
			try {
				
				core.X(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public void Save()
		{
			try {
				
				core.P();
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		/// <summary>
		/// Calls the parameterless V, not V(int), which the constructor seeded with 0.
		/// </summary>
		public void Restore()
		{
			try {
				
				core.V();
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public void Start()
		{
			try {
				
				core.e();
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public void Stop()
		{
			try {
				
				core.O();
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		/// <summary>
		/// Public and virtual, so a subclass can intercept or replace the relay. With no listener
		/// the event is dropped and nothing is thrown.
		/// </summary>
		public virtual void NotifyItemChanged(int code, string message)
		{
			if (listener != null)
			{
				listener.Qv(code, message);
			}
		}
		
		/// <summary>
		/// Forwards all five strings in their received order. Like every Notify method here, it
		/// does not touch core, so it still works after Dispose.
		/// </summary>
		public virtual void NotifyRecordUpdated(string first, string second, string third, string fourth, string fifth)
		{
			if (listener != null)
			{
				listener.xx(first, second, third, fourth, fifth);
			}
		}
		
		/// <summary>
		/// The long size and bool flag pass through unchanged, in the order received.
		/// </summary>
		public virtual void NotifyFileSaved(string name, bool flag, string first, string second, long size, string third)
		{
			if (listener != null)
			{
				listener.p(name, flag, first, second, size, third);
			}
		}
		
		/// <summary>
		/// The listener receives the same byte and bool array references, not copies, so changes it
		/// makes to them are visible to whoever raised the event.
		/// </summary>
		public virtual void NotifyBlobReceived(byte[] data, string first, string second, string third, bool[] flags)
		{
			if (listener != null)
			{
				listener.xd(data, first, second, third, flags);
			}
		}
		
		public virtual void NotifyErrorText(string message)
		{
			if (listener != null)
			{
				listener.pf(message);
			}
		}
		
		/// <summary>
		/// Eight positional arguments are forwarded in their received order. A subclass override
		/// must keep that order if it still calls the listener.
		/// </summary>
		public virtual void NotifyTransferDone(string first, string second, bool flag, bool option, string third, string fourth, string fifth, string sixth)
		{
			if (listener != null)
			{
				listener.d(first, second, flag, option, third, fourth, fifth, sixth);
			}
		}
	}

	/// <summary>
	/// Same proxy pattern around a ListsService with an IAttachmentSink listener. It adds four list
	/// settings reached under generic method names and maps its operations onto named service calls
	/// such as CreateItem and UpdateItem.
	/// </summary>
	internal class ConnectionProxy : ConnectionBase, IConnectionOptions, System.IDisposable
	{
		/// <summary>
		/// Null before construction succeeds and after Dispose. Every forwarding member
		/// dereferences it unchecked.
		/// </summary>
		private ListsService service = null;
		private IAttachmentSink listener;
		
		public ConnectionProxy() : this((IAttachmentSink)null)
		{
		}
		
		public ConnectionProxy(IAttachmentSink callback) : this(callback, null)
		{
		}
		
		/// <summary>
		/// Same flow as SessionProxy's constructor, but it seeds more defaults, and a
		/// CryptoException is again swallowed after partial setup.
		/// </summary>
		public ConnectionProxy(IAttachmentSink callback, object owner)
		{
			listener = callback;
			
			try {
				
				// The first argument is always this proxy. The second is owner, or this proxy when
				// owner is null.
				service = new ListsService(this, (owner == null ? this : owner));
				// Defaults are 4 for g, empty strings for SetNextPosition, SetListName,
				// SetServiceUrl, SetQuery and the three text members, and 60 for GZ.
				// SetHeaderText, SetPrefix, SetSuffix, SetOption, SetLabelText, SetDescription,
				// SetHeader and SetTimeoutSeconds later overwrite them.
				service.g(4);
				service.SetNextPosition("");
				service.SetListName("");
				service.SetServiceUrl("");
				((ISessionOps)service).b("");
				service.SetQuery("");
				service.GZ(60);
				service.a("");
				service.D("");
			} catch (CryptoException) {
				
			}
		}
		
		/// <summary>
		/// Disposes the service once and nulls it, so a repeated call is a no-op.
		/// </summary>
		public void Dispose()
		{
			if (service != null)
			{
				service.Dispose();
				service = null;
			}
		}
		
		/// <summary>
		/// Unwrapped read through ISessionOps, so a CryptoException here is not turned into a
		/// ConnectionException.
		/// </summary>
		public int GetLevel()
		{
			return ((ISessionOps)service).e();
		}
		
		public void SetLevel(int level)
		{
			try {
				
				service.g(level);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public void Reset()
		{
			try {
				
				service.wB(new NativeAuthRequest());
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public void SetIntSetting(int value)
		{
			try {
				
				service.tV().g(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public void SetTextSetting(string value)
		{
			try {
				
				service.tV().s(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public void SetNameSetting(string value)
		{
			try {
				
				service.tV().U(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public void SetCodeSetting(int value)
		{
			try {
				
				service.tV().P(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public void SetValueSetting(string value)
		{
			try {
				
				service.tV().e(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		/// <summary>
		/// Despite its name, this writes the service's SetNextPosition, the value seeded empty in
		/// the constructor.
		/// </summary>
		public void SetHeaderText(string value)
		{
			try {
				
				service.SetNextPosition(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		/// <summary>
		/// Rows come from GetResponseRows() and are ItemRowSet objects. Every indexed accessor
		/// below casts to that type.
		/// </summary>
		public void AddItem()
		{
			service.GetResponseRows().Add(new ItemRowSet());
		}
		
		public int GetItemCount()
		{
			return service.GetResponseRows().Count;
		}
		
		/// <summary>
		/// Returns GetCount. SetItemNumber passes its value to Resize rather than to a setter named
		/// for the count.
		/// </summary>
		public int GetItemNumber(int index)
		{
			int count = ((ItemRowSet)service.GetResponseRows()[index]).GetCount();
			return count;
		}
		
		public void SetItemNumber(int index, int value)
		{
			try {
				
				((ItemRowSet)service.GetResponseRows()[index]).Resize(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		/// <summary>
		/// Writes SetIndex. No getter in this class reads it back.
		/// </summary>
		public void SetItemRank(int index, int value)
		{
			try {
				
				((ItemRowSet)service.GetResponseRows()[index]).SetIndex(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		/// <summary>
		/// Returns GetId, the field SetItemText writes.
		/// </summary>
		public string GetItemText(int index)
		{
			return ((ItemRowSet)service.GetResponseRows()[index]).GetId();
		}
		
		public void SetItemText(int index, string value)
		{
			try {
				
				((ItemRowSet)service.GetResponseRows()[index]).SetId(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		/// <summary>
		/// Returns GetValue, the field SetItemKey writes, so these two form a pair despite their
		/// names.
		/// </summary>
		public string GetItemTitle(int index)
		{
			return ((ItemRowSet)service.GetResponseRows()[index]).GetValue();
		}
		
		public void SetItemKey(int index, string value)
		{
			try {
				
				((ItemRowSet)service.GetResponseRows()[index]).SetValue(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		/// <summary>
		/// Writes SetListName. SetSuffix below writes SetServiceUrl. Both replace empty defaults
		/// from the constructor.
		/// </summary>
		public void SetPrefix(string value)
		{
			try {
				
				service.SetListName(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public void SetSuffix(string value)
		{
			try {
				
				service.SetServiceUrl(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		/// <summary>
		/// Casts to ISessionOps, matching the constructor's default for b.
		/// </summary>
		public void SetLabelText(string value)
		{
			try {
				
				((ISessionOps)service).b(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public void Submit()
		{
			try {
				
				service.VG(new NativeProxySettings());
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public void SetPropertyInt(int value)
		{
			try {
				
				service.iy().q(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public void SetPropertyFlag(bool value)
		{
			try {
				
				service.iy().c(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public void SetPropertyName(string value)
		{
			try {
				
				service.iy().F(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public void SetPropertyCode(int value)
		{
			try {
				
				service.iy().e(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public void SetPropertyValue(string value)
		{
			try {
				
				service.iy().a(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public void SetPropertyRank(int value)
		{
			try {
				
				service.iy().k(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public void SetPropertyTag(string value)
		{
			try {
				
				service.iy().V(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		/// <summary>
		/// Writes SetQuery, replacing the constructor's empty default.
		/// </summary>
		public void SetOption(string value)
		{
			try {
				
				service.SetQuery(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public void AddEntry(int kind, string first, string second, string third)
		{
			try {
				
				service.EQ(new CertificateData(kind, first, second, third));
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public void SetTimeoutSeconds(int seconds)
		{
			try {
				
				service.GZ(seconds);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public void SetDescription(string value)
		{
			try {
				
				service.a(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public void SetHeader(string value)
		{
			try {
				
				service.D(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		/// <summary>
		/// Passes name and value to AddAttachment. Insert passes the same two kinds of argument to
		/// RemoveAttachment, so the method names here do not match the service calls.
		/// </summary>
		public void SetPair(string name, string value)
		{
			try {
				
				service.AddAttachment(name, value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		/// <summary>
		/// Commit, Close, Flush and Finish each call one parameterless service method: CreateItem,
		/// DeleteItem, UpdateItem and GetListItems.
		/// </summary>
		public void Commit()
		{
			try {
				
				service.CreateItem();
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		/// <summary>
		/// The ICryptoEngine cast binds this to that interface's w, as in the other proxies.
		/// </summary>
		public string Query(string value)
		{
			try {
				
				return ((ICryptoEngine)this.service).w(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public void Insert(string name, string value)
		{
			try {
				
				service.RemoveAttachment(name, value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public void Close()
		{
			try {
				
				service.DeleteItem();
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		/// <summary>
		/// Hands the string to UploadFile unchanged. This method does not check whether it is empty
		/// or null.
		/// </summary>
		public void Load(string value)
		{
			try {
				
				service.UploadFile(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		/// <summary>
		/// The only method here that takes both a row index and a name. It returns the string from
		/// FindValueByName and wraps only CryptoException.
		/// </summary>
		public string ReadValue(int index, string name)
		{
			try {
				
				return service.FindValueByName(index, name);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		/// <summary>
		/// Forwards all three strings to GetVersions in the order given.
		/// </summary>
		public void Replace(string first, string second, string third)
		{
			try {
				
				service.GetVersions(first, second, third);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		/// <summary>
		/// Returns whatever WU returns, with only CryptoException wrapped.
		/// </summary>
		public string Find(string value)
		{
			try {
				
				return service.WU(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		/// <summary>
		/// Calls GetAttachments with the string. The name Remove does not describe that service
		/// call.
		/// </summary>
		public void Remove(string value)
		{
			try {
				
				service.GetAttachments(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public void Finish()
		{
			try {
				
				service.GetListItems();
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public void Flush()
		{
			try {
				
				service.UpdateItem();
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		/// <summary>
		/// Relay with no counterpart in the other proxies. It passes the single string to pB when a
		/// listener is set.
		/// </summary>
		public virtual void NotifyMessage(string message)
		{
			if (listener != null)
			{
				listener.pB(message);
			}
		}
		
		public virtual void NotifyItemChanged(int code, string message)
		{
			if (listener != null)
			{
				listener.QT(code, message);
			}
		}
		
		/// <summary>
		/// Its signature (an int code plus three strings) differs from SessionProxy's method of the
		/// same name, so overrides are not interchangeable between the two classes.
		/// </summary>
		public virtual void NotifyRecordUpdated(int code, string first, string second, string third)
		{
			if (listener != null)
			{
				listener.xZ(code, first, second, third);
			}
		}
		
		/// <summary>
		/// Array arguments reach the listener by reference, so the listener and the caller share
		/// the same arrays.
		/// </summary>
		public virtual void NotifyBlobReceived(byte[] data, string first, string second, string third, bool[] flags)
		{
			if (listener != null)
			{
				listener.u(data, first, second, third, flags);
			}
		}
		
		public virtual void NotifyErrorText(string message)
		{
			if (listener != null)
			{
				listener.pi(message);
			}
		}
	}

	/// <summary>
	/// Proxy around a PermissionsService with an IChannelListener. It has no indexed collections;
	/// apart from the shared setters its only operations are Query and SetPair.
	/// </summary>
	internal class ChannelProxy : ChannelBase, IConnectionOptions, System.IDisposable
	{
		private PermissionsService service = null;
		private IChannelListener listener;
		
		public ChannelProxy() : this((IChannelListener)null)
		{
		}
		
		public ChannelProxy(IChannelListener callback) : this(callback, null)
		{
		}
		
		/// <summary>
		/// Seeds five defaults and swallows a CryptoException during setup, like the other proxies.
		/// </summary>
		public ChannelProxy(IChannelListener callback, object owner)
		{
			listener = callback;
			
			try {
				
				// The owner rule is the same as elsewhere: this proxy is passed when owner is
				// null.
				service = new PermissionsService(this, (owner == null ? this : owner));
				// Calls b directly on the service rather than through ISessionOps. SetHeaderText
				// later overwrites that empty string through the same call.
				service.g(4);
				service.b("");
				service.GZ(60);
				service.a("");
				service.D("");
			} catch (CryptoException) {
				
			}
		}
		
		public void Dispose()
		{
			if (service != null)
			{
				service.Dispose();
				service = null;
			}
		}
		
		/// <summary>
		/// Calls e directly on the service. It is not wrapped.
		/// </summary>
		public int GetLevel()
		{
			return service.e();
		}
		
		public void SetLevel(int level)
		{
			try {
				
				service.g(level);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public void Reset()
		{
			try {
				
				service.wB(new NativeAuthRequest());
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public void SetIntSetting(int value)
		{
			try {
				
				service.tV().g(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public void SetTextSetting(string value)
		{
			try {
				
				service.tV().s(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public void SetNameSetting(string value)
		{
			try {
				
				service.tV().U(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public void SetCodeSetting(int value)
		{
			try {
				
				service.tV().P(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public void SetValueSetting(string value)
		{
			try {
				
				service.tV().e(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		/// <summary>
		/// Writes the string through service.b, the member the constructor seeded empty.
		/// </summary>
		public void SetHeaderText(string value)
		{
			try {
				
				service.b(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public void Submit()
		{
			try {
				
				service.VG(new NativeProxySettings());
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public void SetPropertyInt(int value)
		{
			try {
				
				service.iy().q(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public void SetPropertyFlag(bool value)
		{
			try {
				
				service.iy().c(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public void SetPropertyName(string value)
		{
			try {
				
				service.iy().F(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public void SetPropertyCode(int value)
		{
			try {
				
				service.iy().e(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public void SetPropertyValue(string value)
		{
			try {
				
				service.iy().a(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public void SetPropertyRank(int value)
		{
			try {
				
				service.iy().k(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public void SetPropertyTag(string value)
		{
			try {
				
				service.iy().V(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public void AddEntry(int kind, string first, string second, string third)
		{
			try {
				
				service.EQ(new CertificateData(kind, first, second, third));
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public void SetTimeoutSeconds(int seconds)
		{
			try {
				
				service.GZ(seconds);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public void SetDescription(string value)
		{
			try {
				
				service.a(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public void SetHeader(string value)
		{
			try {
				
				service.D(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public string Query(string value)
		{
			try {
				
				return ((ICryptoEngine)this.service).w(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		/// <summary>
		/// Passes name and value to GetPermissions. It returns nothing, so any result must arrive
		/// through the Notify relays or other service state.
		/// </summary>
		public void SetPair(string name, string value)
		{
			try {
				
				service.GetPermissions(name, value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public virtual void NotifyItemChanged(int code, string message)
		{
			if (listener != null)
			{
				listener.BH(code, message);
			}
		}
		
		/// <summary>
		/// Carries an int mask and two bools alongside two strings, all forwarded to xj in their
		/// received order.
		/// </summary>
		public virtual void NotifyRecordUpdated(string name, int mask, bool flag, bool option, string text)
		{
			if (listener != null)
			{
				listener.xj(name, mask, flag, option, text);
			}
		}
		
		/// <summary>
		/// The same array-by-reference relay as in the other proxies.
		/// </summary>
		public virtual void NotifyBlobReceived(byte[] data, string first, string second, string third, bool[] flags)
		{
			if (listener != null)
			{
				listener.xC(data, first, second, third, flags);
			}
		}
		
		public virtual void NotifyErrorText(string message)
		{
			if (listener != null)
			{
				listener.pp(message);
			}
		}
	}

	/// <summary>
	/// Proxy around a StreamCore with an IListCallback. It has one indexed collection of FlagItem
	/// elements from core.g(), and RemoveItemAt is the only removal method in any of the four
	/// proxies.
	/// </summary>
	internal class StreamProxy : StreamBase, IConnectionOptions, System.IDisposable
	{
		private StreamCore core = null;
		private IListCallback listener;
		
		public StreamProxy() : this((IListCallback)null)
		{
		}
		
		public StreamProxy(IListCallback callback) : this(callback, null)
		{
		}
		
		/// <summary>
		/// Seeds 4, empty strings and 60 as the other constructors do, and swallows a
		/// CryptoException.
		/// </summary>
		public StreamProxy(IListCallback callback, object owner)
		{
			listener = callback;
			
			try {
				
				// The first argument is always this proxy. The second is owner, or this proxy when
				// owner is null.
				core = new StreamCore(this, (owner == null ? this : owner));
				core.g(4);
				core.b("");
				core.GZ(60);
				core.a("");
				core.D("");
			} catch (CryptoException) {
				
			}
		}
		
		public void Dispose()
		{
			if (core != null)
			{
				core.Dispose();
				core = null;
			}
		}
		
		public int GetLevel()
		{
			return core.e();
		}
		
		public void SetLevel(int level)
		{
			try {
				
				core.g(level);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		/// <summary>
		/// Not wrapped, like AddItem, so any error from the list passes through unchanged.
		/// </summary>
		public void RemoveItemAt(int index)
		{
			core.g().RemoveAt(index);
		}
		
		/// <summary>
		/// Appends a default FlagItem. Each indexed accessor below casts the element at index to
		/// FlagItem.
		/// </summary>
		public void AddItem()
		{
			core.g().Add(new FlagItem());
		}
		
		public int GetItemCount()
		{
			return core.g().Count;
		}
		
		/// <summary>
		/// Each FlagItem getter and setter pair calls differently named members. IsItemHidden and
		/// IsItemChecked have no setter here, and SetItemVisible and SetItemWeight have no getter.
		/// </summary>
		public void SetItemText(int index, string value)
		{
			try {
				
				((FlagItem)core.g()[index]).c(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public void SetItemTitle(int index, string value)
		{
			try {
				
				((FlagItem)core.g()[index]).jk(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public void SetItemLabel(int index, string value)
		{
			try {
				
				((FlagItem)core.g()[index]).V(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public string GetItemText(int index)
		{
			string text = ((FlagItem)core.g()[index]).EG();
			return text;
		}
		
		public bool IsItemEnabled(int index)
		{
			return ((FlagItem)core.g()[index]).Ej();
		}
		
		public bool IsItemHidden(int index)
		{
			return ((FlagItem)core.g()[index]).Em();
		}
		
		/// <summary>
		/// Returns the int from EC. It is not wrapped, unlike SetItemRank.
		/// </summary>
		public int GetItemRank(int index)
		{
			return ((FlagItem)core.g()[index]).EC();
		}
		
		public void SetItemRank(int index, int value)
		{
			try {
				
				((FlagItem)core.g()[index]).b(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public void SetItemKey(int index, string value)
		{
			try {
				
				((FlagItem)core.g()[index]).P(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public bool IsItemChecked(int index)
		{
			return ((FlagItem)core.g()[index]).EB();
		}
		
		public void SetItemEnabled(int index, bool value)
		{
			try {
				
				((FlagItem)core.g()[index]).h(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public bool IsItemLocked(int index)
		{
			return ((FlagItem)core.g()[index]).EN();
		}
		
		public void SetItemLocked(int index, bool value)
		{
			try {
				
				((FlagItem)core.g()[index]).U(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public void SetItemVisible(int index, bool value)
		{
			try {
				
				((FlagItem)core.g()[index]).jc(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public void SetItemWeight(int index, int value)
		{
			try {
				
				((FlagItem)core.g()[index]).jV(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public void Reset()
		{
			try {
				
				core.wB(new NativeAuthRequest());
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public void SetIntSetting(int value)
		{
			try {
				
				core.tV().g(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public void SetTextSetting(string value)
		{
			try {
				
				core.tV().s(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public void SetNameSetting(string value)
		{
			try {
				
				core.tV().U(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public void SetCodeSetting(int value)
		{
			try {
				
				core.tV().P(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public void SetValueSetting(string value)
		{
			try {
				
				core.tV().e(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		/// <summary>
		/// Writes through core.b directly, replacing the empty string the constructor seeded.
		/// </summary>
		public void SetHeaderText(string value)
		{
			try {
				
				core.b(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public void Submit()
		{
			try {
				
				core.VG(new NativeProxySettings());
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public void SetPropertyInt(int value)
		{
			try {
				
				core.iy().q(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public void SetPropertyFlag(bool value)
		{
			try {
				
				core.iy().c(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public void SetPropertyName(string value)
		{
			try {
				
				core.iy().F(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public void SetPropertyCode(int value)
		{
			try {
				
				core.iy().e(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public void SetPropertyValue(string value)
		{
			try {
				
				core.iy().a(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public void SetPropertyRank(int value)
		{
			try {
				
				core.iy().k(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public void SetPropertyTag(string value)
		{
			try {
				
				core.iy().V(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public void AddEntry(int kind, string first, string second, string third)
		{
			try {
				
				core.EQ(new CertificateData(kind, first, second, third));
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public void SetTimeoutSeconds(int seconds)
		{
			try {
				
				core.GZ(seconds);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public void SetDescription(string value)
		{
			try {
				
				core.a(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public void SetHeader(string value)
		{
			try {
				
				core.D(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		/// <summary>
		/// Forwards both strings and count to l in the order given. This method does not check
		/// count.
		/// </summary>
		public void Update(string first, string second, int count)
		{
			try {
				
				core.l(first, second, count);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		/// <summary>
		/// The ICryptoEngine cast binds the call to that interface's w.
		/// </summary>
		public string Query(string value)
		{
			try {
				
				return ((ICryptoEngine)this.core).w(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public void Erase(string value)
		{
			try {
				
				core.O(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		/// <summary>
		/// Delete calls s with a string, while Begin calls the parameterless s. C# chooses the
		/// overload by argument count.
		/// </summary>
		public void Delete(string value)
		{
			try {
				
				core.s(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public string Find(string value)
		{
			try {
				
				return core.WU(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public void Begin()
		{
			try {
				
				core.s();
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public void Flush()
		{
			try {
				
				core.U();
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		/// <summary>
		/// Calls the parameterless P. Nothing else in this class reaches it.
		/// </summary>
		public void Close()
		{
			try {
				
				core.P();
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		/// <summary>
		/// Forwards all three strings to X in their received order.
		/// </summary>
		public void Insert(string first, string second, string third)
		{
			try {
				
				core.X(first, second, third);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		public void Remove(string value)
		{
			try {
				
				core.J(value);
			} catch (CryptoException ex) {
				
				throw new ConnectionException(ex);
			}
		}
		
		/// <summary>
		/// Forwards three strings, a bool and a fourth string to R in their received order, or does
		/// nothing when no listener was given.
		/// </summary>
		public virtual void NotifyRecordUpdated(string first, string second, string third, bool flag, string fourth)
		{
			if (listener != null)
			{
				listener.R(first, second, third, flag, fourth);
			}
		}
		
		public virtual void NotifyEntryAdded(string first, string second, string third, string fourth, string fifth)
		{
			if (listener != null)
			{
				listener.v(first, second, third, fourth, fifth);
			}
		}
		
		public virtual void NotifyEntryChanged(string first, string second, string third, string fourth, int value)
		{
			if (listener != null)
			{
				listener.Z(first, second, third, fourth, value);
			}
		}
		
		public virtual void NotifyItemChanged(int code, string message)
		{
			if (listener != null)
			{
				listener.Qu(code, message);
			}
		}
		
		/// <summary>
		/// Nine positional arguments of mixed int and string types go to H unchanged. An override
		/// that still relays must keep that order.
		/// </summary>
		public virtual void NotifyBatchDone(string name, int first, int second, string third, string fourth, string fifth, string sixth, int seventh, string eighth)
		{
			if (listener != null)
			{
				listener.H(name, first, second, third, fourth, fifth, sixth, seventh, eighth);
			}
		}
		
		/// <summary>
		/// The listener receives the same array references, not copies.
		/// </summary>
		public virtual void NotifyBlobReceived(byte[] data, string first, string second, string third, bool[] flags)
		{
			if (listener != null)
			{
				listener.xH(data, first, second, third, flags);
			}
		}
		
		public virtual void NotifyErrorText(string message)
		{
			if (listener != null)
			{
				listener.pN(message);
			}
		}
		
		/// <summary>
		/// Relays a name and value pair to QR. It is one of two relays unique to this class, along
		/// with NotifyStatusChanged.
		/// </summary>
		public virtual void NotifyPairChanged(string name, string value)
		{
			if (listener != null)
			{
				listener.QR(name, value);
			}
		}
		
		public virtual void NotifyStatusChanged(string first, string second, string third, string fourth)
		{
			if (listener != null)
			{
				listener.dH(first, second, third, fourth);
			}
		}
	}
}
