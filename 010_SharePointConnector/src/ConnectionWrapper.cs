/*
 * Wraps native core objects in managed facades and turns failures into REST exceptions.
 * ConnectionWrapper, AttachmentWrapper, SchemaWrapper, FileWrapper and BinaryWrapper each create
 * one core object in their constructor, forward calls to it, and relay events to an optional
 * listener through virtual On* methods. Calls that change or drive the core catch CryptoException
 * and rethrow it as ConnectionException. Getters, the list accessors, AddAttachment and AddFile
 * call the core directly and let exceptions through. ErrorCatalog builds RESTException values from
 * numeric codes and inner-exception chains, and ProductLinkEditor is a design-time editor that can
 * open a web page built from a code lookup.
 */
using System;

namespace SharePointConnector
{
	/// <summary>
	/// Facade over one NativeConnection. The three constructors chain down to the (callback, owner)
	/// one, so a null callback or owner is the default. The virtual On* methods forward to
	/// viewCallback when one was given and do nothing otherwise.
	/// </summary>
	internal class ConnectionWrapper : ProxyBase, IConnectionOptions, System.IDisposable
	{
		public ConnectionWrapper() : this((IViewCallback)null)
		{
		}
		public ConnectionWrapper(IViewCallback callback) : this(callback, (object)null)
		{
		}
		/// <summary>
		/// Assigned in the constructor and set back to null by Dispose. Every other member
		/// dereferences it without a null check, so none of them may be called after Dispose, or
		/// when the NativeConnection constructor itself threw.
		/// </summary>
		private NativeConnection connection = null;
		private IViewCallback viewCallback = null;
		public ConnectionWrapper(IViewCallback callback, object owner)
		{
			viewCallback = callback;
			// A CryptoException anywhere in this setup is discarded, so construction still
			// succeeds. If it came from the NativeConnection constructor, connection stays null;
			// if it came from a later call, the remaining starting values are not applied.
			try
			{
				// The wrapper passes itself as the first argument, and again as the second when no
				// owner is supplied, so the native object never receives a null owner.
				connection = new NativeConnection(this, owner == null ? this : owner);
				// These starting values use the same calls that SetTimeout (g), SetBaseUrl (b),
				// SetBatchSize (GZ), SetCatalog (a) and SetSchema (D) make later. So those setters
				// replace 4, the empty strings and 60.
				connection.g(4);
				connection.b("");
				connection.GZ(60);
				connection.a("");
				connection.D("");
			}
			catch (CryptoException)
			{
			}
		}
		/// <summary>
		/// After the first call connection is null, so further calls find the flag true and do
		/// nothing.
		/// </summary>
		public void Dispose()
		{
			bool flag = connection == null;
			if (!flag)
			{
				connection.Dispose();
				connection = null;
			}
		}
		/// <summary>
		/// Reaches e() through the ISessionOps view. Like the other getters it has no try block, so
		/// a CryptoException reaches the caller unwrapped.
		/// </summary>
		public int GetStatus()
		{
			return ((ISessionOps)connection).e();
		}
		/// <summary>
		/// Every wrapped call follows this pattern: a CryptoException from the native call is
		/// rethrown as ConnectionException with the original as inner exception, so callers handle
		/// one type.
		/// </summary>
		public void SetTimeout(int timeout)
		{
			try
			{
				connection.g(timeout);
			}
			catch (CryptoException inner)
			{
				throw new ConnectionException(inner);
			}
		}
		/// <summary>
		/// Builds a new NativeAuthRequest on each call and hands it to wB.
		/// </summary>
		public void ResetState()
		{
			try
			{
				connection.wB(new NativeAuthRequest());
			}
			catch (CryptoException inner)
			{
				throw new ConnectionException(inner);
			}
		}
		/// <summary>
		/// This setter and the ones through SetHeader act on the object returned by tV(), which is
		/// fetched again on every call rather than cached.
		/// </summary>
		public void SetPageSize(int pageSize)
		{
			try
			{
				connection.tV().g(pageSize);
			}
			catch (CryptoException inner)
			{
				throw new ConnectionException(inner);
			}
		}
		public void SetFilter(string buffer)
		{
			try
			{
				connection.tV().s(buffer);
			}
			catch (CryptoException inner)
			{
				throw new ConnectionException(inner);
			}
		}
		public void SetSort(string buffer)
		{
			try
			{
				connection.tV().U(buffer);
			}
			catch (CryptoException inner)
			{
				throw new ConnectionException(inner);
			}
		}
		public void SetOffset(int buffer)
		{
			try
			{
				connection.tV().P(buffer);
			}
			catch (CryptoException inner)
			{
				throw new ConnectionException(inner);
			}
		}
		public void SetHeader(string buffer)
		{
			try
			{
				connection.tV().e(buffer);
			}
			catch (CryptoException inner)
			{
				throw new ConnectionException(inner);
			}
		}
		public string GetSelection()
		{
			return connection.P();
		}
		public void SetUrl(string buffer)
		{
			try
			{
				connection.y(buffer);
			}
			catch (CryptoException inner)
			{
				throw new ConnectionException(inner);
			}
		}
		public void SetBaseUrl(string buffer)
		{
			try
			{
				connection.b(buffer);
			}
			catch (CryptoException inner)
			{
				throw new ConnectionException(inner);
			}
		}
		/// <summary>
		/// Creates a new NativeProxySettings for each execution and hands it to VG.
		/// </summary>
		public void ExecuteQuery()
		{
			try
			{
				connection.VG(new NativeProxySettings());
			}
			catch (CryptoException inner)
			{
				throw new ConnectionException(inner);
			}
		}
		/// <summary>
		/// SetMaxResults through SetAlias act on the object returned by iy(), fetched anew per
		/// call. The parameter names are passed through as they stand.
		/// </summary>
		public void SetMaxResults(int timeout)
		{
			try
			{
				connection.iy().q(timeout);
			}
			catch (CryptoException inner)
			{
				throw new ConnectionException(inner);
			}
		}
		public void SetIncludeNulls(bool pooling)
		{
			try
			{
				connection.iy().c(pooling);
			}
			catch (CryptoException inner)
			{
				throw new ConnectionException(inner);
			}
		}
		public void SetLabel(string label)
		{
			try
			{
				connection.iy().F(label);
			}
			catch (CryptoException inner)
			{
				throw new ConnectionException(inner);
			}
		}
		public void SetIndex(int index)
		{
			try
			{
				connection.iy().e(index);
			}
			catch (CryptoException inner)
			{
				throw new ConnectionException(inner);
			}
		}
		public void SetName(string name)
		{
			try
			{
				connection.iy().a(name);
			}
			catch (CryptoException inner)
			{
				throw new ConnectionException(inner);
			}
		}
		public void SetCount(int count)
		{
			try
			{
				connection.iy().k(count);
			}
			catch (CryptoException inner)
			{
				throw new ConnectionException(inner);
			}
		}
		public void SetAlias(string alias)
		{
			try
			{
				connection.iy().V(alias);
			}
			catch (CryptoException inner)
			{
				throw new ConnectionException(inner);
			}
		}
		/// <summary>
		/// The four arguments are packed, in this order, into one CertificateData before being
		/// passed to EQ.
		/// </summary>
		public void AddParameter(int loginTimeout, string isolationLevel, string browsableConnect, string transactionMode)
		{
			try
			{
				connection.EQ(new CertificateData(loginTimeout, isolationLevel, browsableConnect, transactionMode));
			}
			catch (CryptoException inner)
			{
				throw new ConnectionException(inner);
			}
		}
		/// <summary>
		/// Uses GZ, the same call the constructor makes with 60.
		/// </summary>
		public void SetBatchSize(int buffer)
		{
			try
			{
				connection.GZ(buffer);
			}
			catch (CryptoException inner)
			{
				throw new ConnectionException(inner);
			}
		}
		public void SetCatalog(string buffer)
		{
			try
			{
				connection.a(buffer);
			}
			catch (CryptoException inner)
			{
				throw new ConnectionException(inner);
			}
		}
		public void SetSchema(string buffer)
		{
			try
			{
				connection.D(buffer);
			}
			catch (CryptoException inner)
			{
				throw new ConnectionException(inner);
			}
		}
		public string GetServerName()
		{
			return connection.U();
		}
		public void SetUserName(string buffer)
		{
			try
			{
				connection.w(buffer);
			}
			catch (CryptoException inner)
			{
				throw new ConnectionException(inner);
			}
		}
		public string GetConnectionString()
		{
			return connection.l();
		}
		public void SetPassword(string buffer)
		{
			try
			{
				connection.s(buffer);
			}
			catch (CryptoException inner)
			{
				throw new ConnectionException(inner);
			}
		}
		public bool IsReadOnly()
		{
			return connection.F();
		}
		public void SetAutoCommit(bool buffer)
		{
			try
			{
				connection.J(buffer);
			}
			catch (CryptoException inner)
			{
				throw new ConnectionException(inner);
			}
		}
		public string GetUserAgent()
		{
			return connection.c();
		}
		public void SetProxyServer(string buffer)
		{
			try
			{
				connection.V(buffer);
			}
			catch (CryptoException inner)
			{
				throw new ConnectionException(inner);
			}
		}
		public string GetAuthScheme()
		{
			return connection.J();
		}
		/// <summary>
		/// SetCulture and SetTimeout both call g and differ only in using the string overload
		/// versus the int overload.
		/// </summary>
		public void SetCulture(string buffer)
		{
			try
			{
				connection.g(buffer);
			}
			catch (CryptoException inner)
			{
				throw new ConnectionException(inner);
			}
		}
		public string GetCulture()
		{
			return connection.X();
		}
		public void SetEncoding(string v)
		{
			try
			{
				connection.F(v);
			}
			catch (CryptoException inner)
			{
				throw new ConnectionException(inner);
			}
		}
		/// <summary>
		/// BeginTransaction, CommitTransaction, RollbackTransaction, SaveChanges and ClearCache
		/// only forward to PJ, PS, PW, Pc and Pv. This class keeps no state between them, so
		/// nothing here checks the order in which they are called.
		/// </summary>
		public void BeginTransaction()
		{
			try
			{
				connection.PJ();
			}
			catch (CryptoException e)
			{
				throw new ConnectionException(e);
			}
		}
		/// <summary>
		/// Returns the string produced through the ICryptoEngine view of the connection and wraps
		/// CryptoException the same way the setters do.
		/// </summary>
		public string Translate(string sql)
		{
			try
			{
				return ((ICryptoEngine)connection).w(sql);
			}
			catch (CryptoException e)
			{
				throw new ConnectionException(e);
			}
		}
		public void CommitTransaction()
		{
			try
			{
				connection.PS();
			}
			catch (CryptoException e)
			{
				throw new ConnectionException(e);
			}
		}
		public void RollbackTransaction()
		{
			try
			{
				connection.PW();
			}
			catch (CryptoException e)
			{
				throw new ConnectionException(e);
			}
		}
		public void SaveChanges()
		{
			try
			{
				connection.Pc();
			}
			catch (CryptoException e)
			{
				throw new ConnectionException(e);
			}
		}
		public void ClearCache()
		{
			try
			{
				connection.Pv();
			}
			catch (CryptoException e)
			{
				throw new ConnectionException(e);
			}
		}
		/// <summary>
		/// Each On* method is a null-guarded relay: with no callback it returns silently, otherwise
		/// the arguments pass unchanged to the matching viewCallback member. Because the methods
		/// are virtual, a subclass can intercept them.
		/// </summary>
		public virtual void OnProgress(int kind, string sqlState)
		{
			bool flag = viewCallback == null;
			if (!flag)
			{
				viewCallback.QZ(kind, sqlState);
			}
		}
		public virtual void OnBinaryData(byte[] data, string accessPath, string rsPath, string server, bool[] isGdbMode)
		{
			bool flag = viewCallback == null;
			if (!flag)
			{
				viewCallback.xA(data, accessPath, rsPath, server, isGdbMode);
			}
		}
		public virtual void OnMessage(string schemaName)
		{
			bool flag = viewCallback == null;
			if (!flag)
			{
				viewCallback.pm(schemaName);
			}
		}
		public virtual void OnRecordReady(string url, string user, string password, string token, bool useSsl)
		{
			bool flag = viewCallback == null;
			if (!flag)
			{
				viewCallback.xW(url, user, password, token, useSsl);
			}
		}
	}
}



namespace SharePointConnector
{
	/// <summary>
	/// Same wrapper shape as ConnectionWrapper around an AttachmentCore. It adds access by index to
	/// the item list returned by a().
	/// </summary>
	internal class AttachmentWrapper : AttachmentBase, IArchiveEvents, System.IDisposable
	{
		public AttachmentWrapper() : this((IAttachmentListener)null)
		{
		}
		public AttachmentWrapper(IAttachmentListener listener) : this(listener, (object)null)
		{
		}
		/// <summary>
		/// Nulled by Dispose; the members below use it without checking, so they must not run after
		/// disposal.
		/// </summary>
		private AttachmentCore core = null;
		private IAttachmentListener attachmentListener = null;
		public AttachmentWrapper(IAttachmentListener listener, object owner)
		{
			attachmentListener = listener;
			// As in ConnectionWrapper, a CryptoException during setup is discarded and the object
			// is still built.
			try
			{
				// The IWriterSettings X(true) and the class-level X(false) are distinct calls.
				// SetBuffered repeats the IWriterSettings w and SetEnabled the class-level X, so
				// their values start as true and false. SetSource repeats of, so it starts empty.
				core = new AttachmentCore(this, owner == null ? this : owner);
				core.of("");
				core.a("");
				core.y("");
				((IWriterSettings)core).X(true);
				((IWriterSettings)core).w(true);
				core.X(false);
			}
			catch (CryptoException)
			{
			}
		}
		public void Dispose()
		{
			bool flag = core == null;
			if (!flag)
			{
				core.Dispose();
				core = null;
			}
		}
		public void SetSource(string sqlQuery)
		{
			try
			{
				core.of(sqlQuery);
			}
			catch (CryptoException e)
			{
				throw new ConnectionException(e);
			}
		}
		/// <summary>
		/// Appends to the list from a() without a try block. The stream goes through an explicit
		/// cast to NativeStream, so it must be one that the cast accepts. Items are addressed later
		/// by position, starting at 0.
		/// </summary>
		public void AddAttachment(string str, System.IO.Stream val)
		{
			core.a().Add(new AttachmentItem(str, (NativeStream)val));
		}
		public int GetAttachmentCount()
		{
			return core.a().Count;
		}
		/// <summary>
		/// Each index accessor reads the item at that position and casts it to AttachmentItem. An
		/// index outside 0 to GetAttachmentCount() minus 1 fails in the list's indexer, not here.
		/// </summary>
		public long GetAttachmentSize(int buffer)
		{
			return ((AttachmentItem)core.a()[buffer]).q();
		}
		public long GetAttachmentCrc(int buffer)
		{
			return ((AttachmentItem)core.a()[buffer]).D();
		}
		public string GetAttachmentName(int buffer)
		{
			return ((AttachmentItem)core.a()[buffer]).M();
		}
		public void SetAttachmentType(int buffer, string str)
		{
			try
			{
				((AttachmentItem)core.a()[buffer]).I(str);
			}
			catch (CryptoException e)
			{
				throw new ConnectionException(e);
			}
		}
		public long GetAttachmentId(int buffer)
		{
			return ((AttachmentItem)core.a()[buffer]).l();
		}
		/// <summary>
		/// Goes through the IWriterSettings view, the same one the constructor set to true with w.
		/// </summary>
		public void SetBuffered(bool b)
		{
			try
			{
				((IWriterSettings)core).w(b);
			}
			catch (CryptoException e)
			{
				throw new ConnectionException(e);
			}
		}
		/// <summary>
		/// Calls the class-level X, which the constructor set to false, not the IWriterSettings X
		/// it set to true.
		/// </summary>
		public void SetEnabled(bool b)
		{
			try
			{
				core.X(b);
			}
			catch (CryptoException e)
			{
				throw new ConnectionException(e);
			}
		}
		public void FlushBuffers()
		{
			try
			{
				core.Km();
			}
			catch (CryptoException e)
			{
				throw new ConnectionException(e);
			}
		}
		/// <summary>
		/// Returns whatever the string overload core.w produces; the conversion happens in the
		/// core.
		/// </summary>
		public string Evaluate(string a)
		{
			try
			{
				return core.w(a);
			}
			catch (CryptoException e)
			{
				throw new ConnectionException(e);
			}
		}
		public void ResetValue(string str)
		{
			try
			{
				core.U(str);
			}
			catch (CryptoException e)
			{
				throw new ConnectionException(e);
			}
		}
		public void OpenStream()
		{
			try
			{
				core.V();
			}
			catch (CryptoException e)
			{
				throw new ConnectionException(e);
			}
		}
		public void AddHeader(string str)
		{
			try
			{
				core.ia(str);
			}
			catch (CryptoException e)
			{
				throw new ConnectionException(e);
			}
		}
		public void CloseStream()
		{
			try
			{
				core.KY();
			}
			catch (CryptoException e)
			{
				throw new ConnectionException(e);
			}
		}
		/// <summary>
		/// WriteStream and ReadStream cast to NativeStream the same way AddAttachment does and use
		/// core.I and core.q.
		/// </summary>
		public void WriteStream(System.IO.Stream buffer)
		{
			try
			{
				core.I((NativeStream)buffer);
			}
			catch (CryptoException e)
			{
				throw new ConnectionException(e);
			}
		}
		public void ReadStream(System.IO.Stream buffer)
		{
			try
			{
				core.q((NativeStream)buffer);
			}
			catch (CryptoException e)
			{
				throw new ConnectionException(e);
			}
		}
		/// <summary>
		/// The listener relays follow the ConnectionWrapper pattern: they return silently when no
		/// listener was given.
		/// </summary>
		public virtual void OnColumnsChanged(int count, bool[] isDynamics)
		{
			bool flag = attachmentListener == null;
			if (!flag)
			{
				attachmentListener.AY(count, isDynamics);
			}
		}
		public virtual void OnRowAffected(int discoveredCapabilities)
		{
			bool flag = attachmentListener == null;
			if (!flag)
			{
				attachmentListener.jS(discoveredCapabilities);
			}
		}
		public virtual void OnCommandExecuted(string paramName, int i2, int i3, string typeName, bool[] isOutputParam)
		{
			bool flag = attachmentListener == null;
			if (!flag)
			{
				attachmentListener.f(paramName, i2, i3, typeName, isOutputParam);
			}
		}
		public virtual void OnSchemaLoaded(string[] unsupportedSchemaNames, bool[] preparedQuerySupported)
		{
			bool flag = attachmentListener == null;
			if (!flag)
			{
				attachmentListener.Am(unsupportedSchemaNames, preparedQuerySupported);
			}
		}
		public virtual void OnDataReceived(byte[] buffer, string fileName, long i3, int i4)
		{
			bool flag = attachmentListener == null;
			if (!flag)
			{
				attachmentListener.xW(buffer, fileName, i3, i4);
			}
		}
	}
}



namespace SharePointConnector
{
	/// <summary>
	/// Wrapper around a SchemaCore with the same constructor chain and Dispose as the other
	/// wrappers. It offers column access by index and relays thirteen listener events.
	/// </summary>
	internal class SchemaWrapper : SchemaBase, System.IDisposable
	{
		public SchemaWrapper() : this((ISchemaListener)null)
		{
		}
		public SchemaWrapper(ISchemaListener listener) : this(listener, (object)null)
		{
		}
		private SchemaCore core = null;
		private ISchemaListener schemaListener = null;
		public SchemaWrapper(ISchemaListener listener, object owner)
		{
			schemaListener = listener;
			try
			{
				// Twelve starting calls: O(true), k(false), I(true), and empty strings for the
				// rest. SetAutoClose repeats O, SetTableName repeats P and SetDatabase repeats c,
				// so these start as true, empty and empty.
				this.core = new SchemaCore(this, owner == null ? this : owner);
				this.core.O(true);
				this.core.P("");
				this.core.q("");
				this.core.U("");
				this.core.h("");
				this.core.k(false);
				this.core.I(true);
				this.core.r("");
				this.core.X("");
				this.core.c("");
				this.core.PO("");
				this.core.F("");
			}
			catch (CryptoException)
			{
			}
		}
		public void Dispose()
		{
			bool flag = core == null;
			if (!flag)
			{
				core.Dispose();
				core = null;
			}
		}
		public void SetAutoClose(bool buffer)
		{
			try
			{
				core.O(buffer);
			}
			catch (CryptoException e)
			{
				throw new ConnectionException(e);
			}
		}
		public void SetTableName(string buffer)
		{
			try
			{
				core.P(buffer);
			}
			catch (CryptoException e)
			{
				throw new ConnectionException(e);
			}
		}
		/// <summary>
		/// Columns come from the list returned by the argument-less q(), which differs from the
		/// q(string) the constructor used. Index i must be in 0 to GetColumnCount() minus 1, and
		/// each item is cast to ElementNode.
		/// </summary>
		public int GetColumnCount()
		{
			return core.q().Count;
		}
		public string GetColumnName(int i)
		{
			return ((ElementNode)core.q()[i]).P();
		}
		public string GetColumnType(int i)
		{
			return ((ElementNode)core.q()[i]).l();
		}
		public string GetDefaultSchema()
		{
			return core.b();
		}
		public void SetDatabase(string q)
		{
			try
			{
				core.c(q);
			}
			catch (CryptoException e)
			{
				throw new ConnectionException(e);
			}
		}
		public string GetSchemaName()
		{
			return core.I();
		}
		/// <summary>
		/// Calls the argument-less r(), not the r(string) overload the constructor used.
		/// </summary>
		public void ResetSchema()
		{
			try
			{
				core.r();
			}
			catch (CryptoException e)
			{
				throw new ConnectionException(e);
			}
		}
		/// <summary>
		/// Each relay below returns silently when schemaListener is null and otherwise forwards its
		/// arguments unchanged.
		/// </summary>
		public virtual void OnStartElement(string article)
		{
			bool flag = schemaListener == null;
			if (!flag)
			{
				schemaListener.F(article);
			}
		}
		public virtual void OnEndElement(string body)
		{
			bool flag = schemaListener == null;
			if (!flag)
			{
				schemaListener.i(body);
			}
		}
		public virtual void OnTextContent(string file, string data, string boundary, bool custom)
		{
			bool flag = schemaListener == null;
			if (!flag)
			{
				schemaListener.e(file, data, boundary, custom);
			}
		}
		public virtual void OnComment(string article)
		{
			bool flag = schemaListener == null;
			if (!flag)
			{
				schemaListener.P(article);
			}
		}
		public virtual void OnAttribute(int status, string respHeader)
		{
			bool flag = schemaListener == null;
			if (!flag)
			{
				schemaListener.q(status, respHeader);
			}
		}
		public virtual void OnNamespaceDeclared(string respHeader, string[] created_r)
		{
			bool flag = schemaListener == null;
			if (!flag)
			{
				schemaListener.a(respHeader, created_r);
			}
		}
		public virtual void OnProcessingInstruction(string data)
		{
			bool flag = schemaListener == null;
			if (!flag)
			{
				schemaListener.X(data);
			}
		}
		public virtual void OnDocumentType(string body)
		{
			bool flag = schemaListener == null;
			if (!flag)
			{
				schemaListener.W(body);
			}
		}
		public virtual void OnEntityReference(string data)
		{
			bool flag = schemaListener == null;
			if (!flag)
			{
				schemaListener.s(data);
			}
		}
		public virtual void OnWhitespace(string header, string reqURL)
		{
			bool flag = schemaListener == null;
			if (!flag)
			{
				schemaListener.L(header, reqURL);
			}
		}
		public virtual void OnCData(string method, string reqURL, string body, bool isGdbMode)
		{
			bool flag = schemaListener == null;
			if (!flag)
			{
				schemaListener.g(method, reqURL, body, isGdbMode);
			}
		}
		public virtual void OnXmlDeclaration(string header, string body)
		{
			bool flag = schemaListener == null;
			if (!flag)
			{
				schemaListener.e(header, body);
			}
		}
		public virtual void OnEndDocument(string respHeader)
		{
			bool flag = schemaListener == null;
			if (!flag)
			{
				schemaListener.K(respHeader);
			}
		}
	}
}



namespace SharePointConnector
{
	/// <summary>
	/// Wrapper around a FileCore shaped like AttachmentWrapper: it has an item list from M(),
	/// stream calls and listener relays, plus one extra relay, OnNamesResolved.
	/// </summary>
	internal class FileWrapper : FileBase, IArchiveEvents, System.IDisposable
	{
		public FileWrapper() : this((IFileListener)null)
		{
		}
		public FileWrapper(IFileListener listener) : this(listener, (object)null)
		{
		}
		private FileCore core = null;
		private IFileListener fileListener = null;
		public FileWrapper(IFileListener listener, object owner)
		{
			fileListener = listener;
			try
			{
				// Starting calls mix the class methods with the IFileSettings and IWriterSettings
				// views. SetQueryText shares the IWriterSettings a call, so it starts empty, and
				// SetStreaming shares w, so it starts true. SetOutputPath uses the IWriterSettings
				// U, not the class-level U called here.
				core = new FileCore(this, owner == null ? this : owner);
				core.of("");
				((IFileSettings)core).h(4);
				core.X(0);
				core.l(0);
				((IWriterSettings)core).a("");
				core.y("");
				((IWriterSettings)core).X(true);
				core.U("");
				core.w(true);
				core.a("");
			}
			catch (CryptoException)
			{
			}
		}
		public void Dispose()
		{
			bool flag = core == null;
			if (!flag)
			{
				core.Dispose();
				core = null;
			}
		}
		public void SetQueryText(string buffer)
		{
			try
			{
				((IWriterSettings)core).a(buffer);
			}
			catch (CryptoException e)
			{
				throw new ConnectionException(e);
			}
		}
		/// <summary>
		/// Not wrapped in try; the explicit NativeStream cast applies as in AttachmentWrapper.
		/// Items are indexed from 0 in the order they were added.
		/// </summary>
		public void AddFile(string str, System.IO.Stream val)
		{
			core.M().Add(new FileItem2(str, (NativeStream)val));
		}
		public int GetFileCount()
		{
			return core.M().Count;
		}
		/// <summary>
		/// Index getters cast the list item to FileItem2. Valid indexes run from 0 to
		/// GetFileCount() minus 1.
		/// </summary>
		public long GetFileSize(int buffer)
		{
			return ((FileItem2)core.M()[buffer]).q();
		}
		public long GetFileOffset(int buffer)
		{
			return ((FileItem2)core.M()[buffer]).D();
		}
		public string GetFileName(int buffer)
		{
			return ((FileItem2)core.M()[buffer]).M();
		}
		public void SetFileContentType(int buffer, string str)
		{
			try
			{
				((FileItem2)core.M()[buffer]).I(str);
			}
			catch (CryptoException e)
			{
				throw new ConnectionException(e);
			}
		}
		public long GetFileLength(int buffer)
		{
			return ((FileItem2)core.M()[buffer]).l();
		}
		public void SetStreaming(bool b)
		{
			try
			{
				core.w(b);
			}
			catch (CryptoException e)
			{
				throw new ConnectionException(e);
			}
		}
		public void FlushStream()
		{
			try
			{
				core.Km();
			}
			catch (CryptoException e)
			{
				throw new ConnectionException(e);
			}
		}
		/// <summary>
		/// Uses the string overload of w; SetStreaming uses the bool overload.
		/// </summary>
		public string Compile(string a)
		{
			try
			{
				return core.w(a);
			}
			catch (CryptoException e)
			{
				throw new ConnectionException(e);
			}
		}
		public void SetOutputPath(string str)
		{
			try
			{
				((IWriterSettings)core).U(str);
			}
			catch (CryptoException e)
			{
				throw new ConnectionException(e);
			}
		}
		public void OpenFile()
		{
			try
			{
				core.V();
			}
			catch (CryptoException e)
			{
				throw new ConnectionException(e);
			}
		}
		public void AddPart(string str)
		{
			try
			{
				core.ia(str);
			}
			catch (CryptoException e)
			{
				throw new ConnectionException(e);
			}
		}
		public void CloseFile()
		{
			try
			{
				core.KY();
			}
			catch (CryptoException e)
			{
				throw new ConnectionException(e);
			}
		}
		public void WriteFile(System.IO.Stream buffer)
		{
			try
			{
				core.b((NativeStream)buffer);
			}
			catch (CryptoException e)
			{
				throw new ConnectionException(e);
			}
		}
		public void ReadFile(System.IO.Stream buffer)
		{
			try
			{
				core.hf((NativeStream)buffer);
			}
			catch (CryptoException e)
			{
				throw new ConnectionException(e);
			}
		}
		public virtual void OnRowsUpdated(int count, bool[] isDynamics)
		{
			bool flag = fileListener == null;
			if (!flag)
			{
				fileListener.AY(count, isDynamics);
			}
		}
		public virtual void OnRowsDeleted(int discoveredCapabilities)
		{
			bool flag = fileListener == null;
			if (!flag)
			{
				fileListener.jS(discoveredCapabilities);
			}
		}
		public virtual void OnFileCommitted(string paramName, int i2, int i3, string typeName, bool[] isOutputParam)
		{
			bool flag = fileListener == null;
			if (!flag)
			{
				fileListener.f(paramName, i2, i3, typeName, isOutputParam);
			}
		}
		public virtual void OnFileNamesLoaded(string[] unsupportedSchemaNames, bool[] preparedQuerySupported)
		{
			bool flag = fileListener == null;
			if (!flag)
			{
				fileListener.Am(unsupportedSchemaNames, preparedQuerySupported);
			}
		}
		/// <summary>
		/// This relay has no counterpart in AttachmentWrapper; it forwards to BW.
		/// </summary>
		public virtual void OnNamesResolved(int count, string[] cols)
		{
			bool flag = fileListener == null;
			if (!flag)
			{
				fileListener.BW(count, cols);
			}
		}
		public virtual void OnFileDataReceived(byte[] buffer, string fileName, long i3, int i4)
		{
			bool flag = fileListener == null;
			if (!flag)
			{
				fileListener.xW(buffer, fileName, i3, i4);
			}
		}
	}
}



namespace SharePointConnector
{
	/// <summary>
	/// Design-time editor hidden from COM. GetEditStyle picks the edit style, and OpenProductPage
	/// separately opens a web page.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public class ProductLinkEditor : System.Drawing.Design.UITypeEditor
	{
		public ProductLinkEditor()
		{
		}
		/// <summary>
		/// Looks up the code through ErrorCodeMapper.s, which can also set num through ref. If the
		/// lookup throws, num stays 0 and serial stays null. Because serial is assigned the return
		/// value after the call, the return value replaces anything written through the ref
		/// argument.
		/// </summary>
		public object OpenProductPage(int code, System.ComponentModel.ITypeDescriptorContext context, System.IServiceProvider provider, object value)
		{
			int num = 0;
			string serial = null;
			try
			{
				serial = ErrorCodeMapper.s(code, null, ref num, ref serial, false);
			}
			catch (System.Exception)
			{
			}
			string text = "http://www.vendor.example/about/?prod=DWN21A";
			// num becomes a letter by offset from 'A': 0 gives 'A' and 3 gives 'D'. A null serial
			// concatenates as an empty string, so the text then ends with sno=.
			text = text + "&code=" + (char)(65 + num) + "&bld=8091&nodeid=" + VersionInfo.e() + "&sno=" + serial;
			// Runs on every call. Unlike the lookup above, any exception from Process.Start is not
			// caught here.
			System.Diagnostics.Process.Start(text);
			// The returned value is a fixed string, whatever the code, context or value.
			object result = "CData ADO.NET Provider for REST 2021 [Build 8091]";
			return result;
		}
		/// <summary>
		/// Returns Modal only when both the context and its Instance are present; otherwise it
		/// defers to the UITypeEditor default.
		/// </summary>
		public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context)
		{
			System.Drawing.Design.UITypeEditorEditStyle result;
			bool flag = context == null || context.Instance == null;
			if (flag)
			{
				result = base.GetEditStyle(context);
			}
			else
			{
				result = System.Drawing.Design.UITypeEditorEditStyle.Modal;
			}
			return result;
		}
	}
}


namespace SharePointConnector
{
	/// <summary>
	/// Wrapper around a BinaryCore with the usual constructor chain, Dispose and null-guarded
	/// relays to an optional IBinaryListener.
	/// </summary>
	internal class BinaryWrapper : BinaryBase, System.IDisposable
	{
		public BinaryWrapper() : this((IBinaryListener)null)
		{
		}
		public BinaryWrapper(IBinaryListener listener) : this(listener, (object)null)
		{
		}
		private BinaryCore core = null;
		private IBinaryListener binaryListener = null;
		public BinaryWrapper(IBinaryListener listener, object owner)
		{
			binaryListener = listener;
			try
			{
				// Starting calls are s(true), O(4), y with an empty array, and J(0).
				// SetEncodedValue ends in y and SetBufferSize calls J(int), so their values start
				// as an empty array and 0.
				core = new BinaryCore(this, owner == null ? this : owner);
				core.s(true);
				core.O(4);
				core.y(new byte[0]);
				core.J(0);
			}
			catch (CryptoException)
			{
			}
		}
		public void Dispose()
		{
			bool flag = core == null;
			if (!flag)
			{
				core.Dispose();
				core = null;
			}
		}
		/// <summary>
		/// Converts the string with EncodingHelper.M, passing whatever core.J() returns at that
		/// moment, then stores the result through y. GetBinaryValue returns core.k(), which is a
		/// separate call.
		/// </summary>
		public void SetEncodedValue(string b)
		{
			try
			{
				core.y(EncodingHelper.M(b, core.J()));
			}
			catch (CryptoException e)
			{
				throw new ConnectionException(e);
			}
		}
		public byte[] GetBinaryValue()
		{
			return core.k();
		}
		public void SetBufferSize(int size)
		{
			try
			{
				core.J(size);
			}
			catch (CryptoException e)
			{
				throw new ConnectionException(e);
			}
		}
		public void FlushBuffer()
		{
			try
			{
				core.b();
			}
			catch (CryptoException e)
			{
				throw new ConnectionException(e);
			}
		}
		public virtual void OnBlockRead(byte[] buffer)
		{
			bool flag = binaryListener == null;
			if (!flag)
			{
				binaryListener.d(buffer);
			}
		}
		public virtual void OnBlockWritten(byte[] buf)
		{
			bool flag = binaryListener == null;
			if (!flag)
			{
				binaryListener.x(buf);
			}
		}
		public virtual void OnErrorRaised(int index, string name)
		{
			bool flag = binaryListener == null;
			if (!flag)
			{
				binaryListener.L(index, name);
			}
		}
	}
}


namespace SharePointConnector
{
	/// <summary>
	/// Builds RESTException values from codes and exception chains. One shared instance holds the
	/// message map for FormatMessage; the other helpers are static and use no instance state.
	/// </summary>
	internal class ErrorCatalog : ConnectorBase4
	{
		/// <summary>
		/// Created once when the type initializes; FormatMessage passes it to ErrorFormatter.w.
		/// </summary>
		private static ErrorCatalog instance = new ErrorCatalog();

		/// <summary>
		/// Maps a message text to the text LookupMessage substitutes for it.
		/// </summary>
		private StringMap<string, string> messages = null;

		public ErrorCatalog()
		{
			// Sixteen entries with distinct keys, one of them the empty string, all sharing the
			// same value. Every text GetDefaultMessage returns is among the keys.
			this.messages = new StringMap<string, string>();
			this.messages.Wu("More restrictions were provided than the requested schema ('{0}') supports.", "TBD");
			this.messages.Wu("The command could not be executed within the specified timeout.", "TBD");
			this.messages.Wu("The connection is already open.", "TBD");
			this.messages.Wu("Cannot execute a command on a closed connection.", "TBD");
			this.messages.Wu("You must specify a connection object before executing the command.", "TBD");
			this.messages.Wu("Cannot read a closed data reader.", "TBD");
			this.messages.Wu("Cannot access values on result set without calling Read() at least once.", "TBD");
			this.messages.Wu("Cannot read past the last record in the result set.", "TBD");
			this.messages.Wu("This method or property cannot be called on Null values.", "TBD");
			this.messages.Wu("The specified command cannot be executed when offline.", "TBD");
			this.messages.Wu("", "TBD");
			this.messages.Wu("A connection must be opened before it can be tested.", "TBD");
			this.messages.Wu("Invalid attempt to call NextResult when reader is closed.", "TBD");
			this.messages.Wu("The requested collection ({0}) is not defined.", "TBD");
			this.messages.Wu("The provider does not support bytes type now.", "TBD");
			this.messages.Wu("Invalid parameters.", "TBD");
		}
		/// <summary>
		/// The two switches split at 240. Any code without a case, such as 250 or 402, falls
		/// through to the empty string, and 500 maps to the empty string explicitly. Example: 301
		/// returns the Read() message.
		/// </summary>
		private static string GetDefaultMessage(int code)
		{
			string result;
			int num = code;
			if (num <= 240)
			{
				switch (num)
				{
				case 101:
					result = "The command could not be executed within the specified timeout.";
					return result;
				case 200:
					result = "The connection is already open.";
					return result;
				case 201:
					result = "Cannot execute a command on a closed connection.";
					return result;
				case 240:
					result = "You must specify a connection object before executing the command.";
					return result;
				}
			}
			else
			{
				switch (num)
				{
				case 300:
					result = "Cannot read a closed data reader.";
					return result;
				case 301:
					result = "Cannot access values on result set without calling Read() at least once.";
					return result;
				case 302:
					result = "Cannot read past the last record in the result set.";
					return result;
				case 401:
					result = "This method or property cannot be called on Null values.";
					return result;
				case 450:
					result = "The specified command cannot be executed when offline.";
					return result;
				case 500:
					result = "";
					return result;
				}
			}
			result = "";
			return result;
		}
		/// <summary>
		/// Walks a and its InnerException chain to the first exception that implements IErrorInfo
		/// and takes its D() and s() as kind and SQL state; if none is found they stay 0 and empty.
		/// The result always uses code 500 and the message of a, so a must not be null.
		/// </summary>
		public static System.Exception WrapException(System.Exception a)
		{
			int sc = 0;
			string ss = "";
			System.Exception ex = a;
			while (ex != null)
			{
				if (ex is IErrorInfo)
				{
					sc = ((IErrorInfo)ex).D();
					ss = ((IErrorInfo)ex).s();
					break;
				}
				ex = ex.InnerException;
			}
			Exception result = new System.Data.CData.REST.RESTException(500, sc, ss, a.Message, a);
			return result;
		}
		/// <summary>
		/// Substitutes the mapped text only when a equals ErrorFormatter.q and the map returns
		/// non-null for b. Otherwise b comes back unchanged.
		/// </summary>
		public string LookupMessage(string a, string b)
		{
			string text = b;
			bool flag = a.Equals(ErrorFormatter.q);
			if (flag)
			{
				string text2 = this.messages.X(b);
				bool flag2 = text2 != null;
				if (flag2)
				{
					text = text2;
				}
			}
			return text;
		}
		public static string FormatMessage(string A_0, params object[] A_1)
		{
			return ErrorFormatter.w(ErrorCatalog.instance, A_0, A_1);
		}
		/// <summary>
		/// The message is the default text for A_0, then "--", then A_1: code 200 with "x" gives
		/// "The connection is already open.--x", and an unmapped code gives "--x". Only A_2[0] is
		/// used, and only as the inner exception when it is an Exception.
		/// </summary>
		public static System.Data.Common.DbException CreateDbException(int A_0, string A_1, params object[] A_2)
		{
			System.Data.Common.DbException result = ErrorCatalog.CreateRestException(A_0, ErrorCatalog.GetDefaultMessage(A_0) + "--" + A_1, (A_2 != null && A_2.Length > 0) ? (A_2[0] as System.Exception) : null);
			return result;
		}
		/// <summary>
		/// Uses the default text alone, so an unmapped code such as 250 produces the message "[250]
		/// " with nothing after the prefix.
		/// </summary>
		public static System.Data.CData.REST.RESTException CreateError(int A_0)
		{
			return ErrorCatalog.CreateRestException(A_0, ErrorCatalog.GetDefaultMessage(A_0), null);
		}
		public static System.Data.CData.REST.RESTException CreateErrorMessage(int A_0, string A_1)
		{
			return ErrorCatalog.CreateRestException(A_0, A_1, null);
		}
		/// <summary>
		/// Uses the same inner-chain search as WrapException but keeps the caller's code. A_2 may
		/// be null, in which case kind is 0 and the SQL state is empty.
		/// </summary>
		public static System.Data.CData.REST.RESTException CreateRestException(int A_0, string A_1, System.Exception A_2)
		{
			int sQLCODE = 0;
			string sQLSTATE = "";
			System.Exception ex = A_2;
			while (ex != null)
			{
				bool flag = ex is IErrorInfo;
				if (flag)
				{
					sQLCODE = ((IErrorInfo)ex).D();
					sQLSTATE = ((IErrorInfo)ex).s();
					break;
				}
				ex = ex.InnerException;
			}
			System.Data.CData.REST.RESTException result = new System.Data.CData.REST.RESTException(A_0, sQLCODE, sQLSTATE, A_1, A_2);
			return result;
		}
	}
}



namespace System.Data.CData.REST
{
	/// <summary>
	/// DbException that carries a numeric code, a kind and a SQL state. The code is also embedded
	/// in the message as a bracketed prefix.
	/// </summary>
	[System.Serializable]
	public class RESTException : System.Data.Common.DbException
	{
		internal int code;

		/// <summary>
		/// Raw integer from IErrorInfo or the caller; Kind maps it to ExceptionKind.
		/// </summary>
		internal int kind;

		internal string sqlState;

		/// <summary>
		/// The shorter constructors supply kind 0 and an empty SQL state.
		/// </summary>
		public RESTException(int code, string message) : this(code, 0, "", message, (Exception)null)
		{
		}
		public RESTException(int code, string message, Exception innerException) : this(code, 0, "", message, innerException)
		{
		}
		/// <summary>
		/// The message becomes "[code] message"; code 201 gives "[201] Cannot execute a command on
		/// a closed connection." Kind and SQL state are also copied into Data under ErrorKind and
		/// SqlState.
		/// </summary>
		public RESTException(int code, int kind, string sqlState, string message, Exception innerException) : base("[" + code + "] " + message, innerException)
		{
			this.code = code;
			this.kind = kind;
			this.sqlState = sqlState;
			Data["ErrorKind"] = kind;
			Data["SqlState"] = sqlState;
		}

		/// <summary>
		/// A kind value not defined in ExceptionKind is reported as OtherError instead of being
		/// cast to an undefined member.
		/// </summary>
		public ExceptionKind Kind
		{
			get
			{
				ExceptionKind result;
				bool flag = Enum.IsDefined(typeof(ExceptionKind), kind);
				if (flag)
				{
					result = (ExceptionKind)kind;
				}
				else
				{
					result = ExceptionKind.OtherError;
				}
				return result;
			}
		}
		/// <summary>
		/// Only code is restored here. GetObjectData does not write kind or sqlState, so after
		/// deserialization they hold 0 and null, while the Data entries travel with the base
		/// Exception state.
		/// </summary>
		protected RESTException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt) : base(info, ctxt)
		{
			code = (int)info.GetValue("code", typeof(int));
		}
		/// <summary>
		/// Adds code before the base data, under the same name the deserializing constructor reads.
		/// </summary>
		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
		public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			info.AddValue("code", code);
			base.GetObjectData(info, context);
		}
	}
}
