using Microsoft.VisualBasic;
using System.Data.Common;
using System.Data.SqlTypes;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Net.Security;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Transactions;
using System.Windows.Forms;
using System;
using EvdeFen.Sql;

namespace DevOpsConnector {
	/// <summary>
	/// A result set over another one (the inner result set): every call goes to the inner one
	/// unless a subclass answers it. It keeps the connection and its logger, the column metadata
	/// once built (columnInfos, looked up by name through columnLookup), whether it is closed, and
	/// how failed conversions are handled: date and time values that do not convert read as null
	/// (IsLenientConversion); other failures are reported with the column named unless the
	/// connection's IgnoreTypeErrors is set.
	/// </summary>
	internal class WrapperResultSetBase : IResultSet {
		protected internal DataConnection connection;
		protected internal IResultSet _innerRS;
		protected internal bool closed;
		protected internal ColumnInfo[] columnInfos;
		protected internal CacheDictionary<string, int> columnLookup;
		protected internal ILogger logger;
		protected internal bool reportConversionErrors = true;

		public WrapperResultSetBase(DataConnection connection, IResultSet innerRS) {
			this.connection = connection;
			this._innerRS = innerRS;
			this.logger = connection == null ? null : connection.GetLogger();
		}

		public IResultSet GetInnerRS() {
			return _innerRS;
		}

		/// <summary>
		/// "true" turns the reporting of conversion errors off.
		/// </summary>
		public void SetIgnoreTypeErrors(string ignore) {
			reportConversionErrors = !StringUtil.yc(ignore, false);
		}

		protected internal bool IsLenientConversion(int dataType) {
			return dataType == 5 || dataType == 6 || dataType == 17;
		}

		public virtual bool Next() {
			return _innerRS != null && _innerRS.Next();
		}

		public virtual bool Absolute(int row) {
			return _innerRS != null && _innerRS.Absolute(row);
		}

		public virtual void Close() {
			if (!closed) {
				closed = true;
				if (_innerRS != null) {
					_innerRS.Close();
				}
			}
		}

		public virtual object GetValue(int column) {
			return _innerRS.GetValue(column);
		}

		public virtual object GetValue(int column, int dataType) {
			return _innerRS.GetValue(column, dataType);
		}

		public virtual bool Previous() {
			return _innerRS != null && _innerRS.Previous();
		}

		public virtual ColumnInfo[] GetMetadata() {
			return columnInfos ?? (_innerRS == null ? new ColumnInfo[0] : _innerRS.GetMetadata());
		}

		public virtual int GetColumnCount() {
			return GetMetadata().Length;
		}

		public virtual int GetRowsAffected() {
			return _innerRS == null ? -1 : _innerRS.GetRowsAffected();
		}

		public virtual void AddNextPageWatcher(INextPageWatcher watcher) {
			if (_innerRS != null) {
				_innerRS.AddNextPageWatcher(watcher);
			}
		}
	}
}
