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
	internal class WrapperResultSetBase {
		public virtual bool Next() {
			return default(bool);
		}

		public virtual bool Absolute(int row) {
			return default(bool);
		}

		public virtual void Close() {
		}

		public virtual object GetValue(int column) {
			return default(object);
		}

		public virtual object GetValue(int column, int dataType) {
			return default(object);
		}

		public virtual bool Previous() {
			return default(bool);
		}
	}
}
