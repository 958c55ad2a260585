using System.Collections;
using System.Collections.Generic;
using EvdeFen.Sql;
using System;
using System.Data;
using System.Data.Common;

namespace cos210O {
	/// <summary>
	/// Base of MicrosoftProjectParameter: holds the parameter's fields, which the public properties
	/// of the derived class read and write through the accessors below.
	/// </summary>
	public abstract class oz : DbParameter {
		internal DbType _db;
		internal bool _dbset;
		internal ParameterDirection _dir;
		internal bool _null;
		internal string _parm;
		internal int _size;
		internal string _srcCol;
		internal object _val;
		internal DataRowVersion _version;
		bool srcColNull;

		/// <summary>A name that starts with @, : or ? names a parameter.</summary>
		internal static bool IsParameter(string name) {
			return !string.IsNullOrEmpty(name) && (name[0] == '@' || name[0] == ':' || name[0] == '?');
		}

		internal DbType DB() { return _db; }
		internal void SetDB(DbType value) { _db = value; _dbset = true; }
		internal ParameterDirection GetDir() { return _dir; }
		internal void SetDir(ParameterDirection value) { _dir = value; }
		internal bool IsNull() { return _null; }
		internal void SetNull(bool value) { _null = value; }
		internal string GetParm() { return _parm; }
		internal void SetParm(string value) { _parm = value; }
		internal int GetSize() { return _size; }
		internal void SetSize(int value) { _size = value; }
		internal string GetSrcCol() { return _srcCol; }
		internal void SetSrcCol(string value) { _srcCol = value; }
		internal bool IsSrcColNull() { return srcColNull; }
		internal void SetSrcColNull(bool value) { srcColNull = value; }
		internal DataRowVersion GetVersion() { return _version; }
		internal void SetVersion(DataRowVersion value) { _version = value; }
		internal object GetVal() { return _val; }

		/// <summary>The parameter's name.</summary>
		internal string f() { return _parm; }

		/// <summary>The name a cursor parameter's reader gives its schema table.</summary>
		internal string J() { return _parm; }

		public override void ResetDbType() {
			_db = DbType.Object;
			_dbset = false;
		}
		internal void SetValue(object value) { _val = value; }
}
}
