using System;
using DD = System.Object;
using NN = System.Int32;
using NNx = System.Nullable<System.Double>;
using cos210O;
using System.Data;
using System.Data.Common;
using System.Data.CData.MicrosoftProject;

namespace System.Data.CData.MicrosoftProject
{
	/// <summary>
	/// 	Represents a parameter to a <see cref="MicrosoftProjectCommand"/>, and optionally, its mapping to <see cref="DataSet"/> columns.
	/// </summary>
	public class MicrosoftProjectParameter : oz, ICloneable
	{
		/// <summary>
		/// 	Initializes a new instance of the <see cref="MicrosoftProjectParameter"/>.
		/// </summary>
		public MicrosoftProjectParameter()
			: this(null)
		{
		}

		/// <summary>
		/// 	Initializes a new instance of the <see cref="MicrosoftProjectParameter"/>.
		/// </summary>
		/// <param name="value">The value of the <see cref="MicrosoftProjectParameter"/>.</param>
		public MicrosoftProjectParameter(string name, object value)
			: this(name)
		{
			// Routes through SetValue rather than assigning the field so any base-class handling
			// of the value applies.
			SetValue(value);
		}

		/// <summary>
		/// 	Initializes a new instance of the <see cref="MicrosoftProjectParameter"/>.
		/// </summary>
		/// <param name="value">The value of the <see cref="MicrosoftProjectParameter"/>.</param>
		public MicrosoftProjectParameter(string name, int value)
			: this(name)
		{
			// Boxes the int so the object overload of SetValue is chosen.
			SetValue((object)value);
		}

		/// <summary>
		/// 	Initializes a new instance of the <see cref="MicrosoftProjectParameter"/>.
		/// </summary>
		/// <param name="dbType">One of the <see cref="System.Data.DbType"/> values. </param>
		public MicrosoftProjectParameter(string name, DbType dbType)
			: this(name)
		{
			// Setting the flag records that the type was chosen explicitly rather than left at the
			// default.
			_db = dbType;
			_dbset = true;
		}

		/// <summary>
		/// 	Initializes a new instance of the <see cref="MicrosoftProjectParameter"/>.
		/// </summary>
		/// <param name="value">The value of the <see cref="MicrosoftProjectParameter"/>.</param>
		/// <param name="dbType">One of the <see cref="System.Data.DbType"/> values. </param>
		public MicrosoftProjectParameter(string name, object value, DbType dbType)
			: this(name)
		{
			_db = dbType;
			_dbset = true;
			// The type is set before the value so SetValue sees the explicit type.
			SetValue(value);
		}

		/// <summary>
		/// 	Initializes a new instance of the <see cref="MicrosoftProjectParameter"/>.
		/// </summary>
		/// <param name="dbType">One of the <see cref="System.Data.DbType"/> values. </param>
		/// <param name="size">The length of the parameter. </param>
		public MicrosoftProjectParameter(string name, DbType dbType, int size)
			: this(name)
		{
			_db = dbType;
			_dbset = true;
			_size = size;
		}

		/// <summary>
		/// 	Initializes a new instance of the <see cref="MicrosoftProjectParameter"/>.
		/// </summary>
		/// <param name="dbType">One of the <see cref="System.Data.DbType"/> values. </param>
		/// <param name="size">The length of the parameter. </param>
		/// <param name="sourceColumn">The name of the source column. </param>
		public MicrosoftProjectParameter(string name, DbType dbType, int size, string sourceColumn)
			: this(name)
		{
			_db = dbType;
			_dbset = true;
			_size = size;
			_srcCol = sourceColumn;
		}

		/// <summary>
		/// 	Initializes a new instance of the <see cref="MicrosoftProjectParameter"/>.
		/// </summary>
		/// <param name="dbType">One of the <see cref="System.Data.DbType"/> values. </param>
		/// <param name="sourceColumn">The name of the source column. </param>
		public MicrosoftProjectParameter(string name, DbType dbType, string sourceColumn)
			: this(name)
		{
			_db = dbType;
			_dbset = true;
			_srcCol = sourceColumn;
		}

		/// <summary>
		/// Every public constructor chains here, so these are the defaults: input direction,
		/// current row version, DbType.Object not marked as explicit, size -1, and the value
		/// treated as null.
		/// </summary>
		MicrosoftProjectParameter(string name)
		{
			_parm = name;
			_val = null;
			_srcCol = null;
			_null = true;
			_version = DataRowVersion.Current;
			_dir = ParameterDirection.Input;
			_db = DbType.Object;
			_dbset = false;
			// A size of -1 means no size was given.
			_size = -1;
		}

		/// <summary>
		/// 	Determines if a named parameter is a valid parameter.
		/// </summary>
		/// <returns>True if named parameter is a valid parameter. False otherwise. </returns>
		/// <param name="name">The name of the parameter.</param>
		public static Boolean IsParam(string name)
		{
			return IsParameter(name);
		}

		/// <summary>
		/// 	Creates a copy of this object.
		/// </summary>
		/// <returns>The cloned object. </returns>
		public virtual MicrosoftProjectParameter Clone()
		{
			// Shallow copy: the clone shares the same value object, so a mutable value changed
			// through one parameter shows in the other.
			MicrosoftProjectParameter clone = new MicrosoftProjectParameter(_parm);
			clone._val = _val;
			clone._srcCol = _srcCol;
			clone._null = _null;
			clone._version = _version;
			clone._dir = _dir;
			clone._db = _db;
			clone._dbset = _dbset;
			clone._size = _size;
			return clone;
		}

		Object ICloneable.Clone()
		{
			return Clone();
		}

		/// <summary>
		/// 	Gets or sets the <see cref="DbType"/> of the parameter.
		/// </summary>
		/// <value>An DbType representing the .NET datatype of the parameter.</value>
		public override DbType DbType
		{
			get { return DB(); }
			set { SetDB(value); }
		}

		/// <summary>
		/// 	Gets or sets whether this parameter is input-only, output-only, bidirectional, or a return value parameter.
		/// </summary>
		/// <returns>One of the <see cref="System.Data.ParameterDirection"/> values.</returns>
		public override ParameterDirection Direction
		{
			get { return GetDir(); }
			set { SetDir(value); }
		}

		/// <summary>
		/// 	Gets or sets whether the parameter accepts <see langword="null"/> values.
		/// </summary>
		/// <returns>True if <see langword="null"/> values are accepted; False otherwise.</returns>
		public override Boolean IsNullable
		{
			get { return IsNull(); }
			set { SetNull(value); }
		}

		/// <summary>
		/// 	Gets or sets the name of the parameter.
		/// </summary>
		/// <returns>
		///    A string representing the name of the parameter. The default value is an empty string ("").
		/// </returns>
		public override string ParameterName
		{
			get { return GetParm(); }
			set { SetParm(value); }
		}

		/// <summary>
		/// 	Gets or sets the maximum size.
		/// </summary>
		/// <returns>The maximum size of the parameter.</returns>
		public override Int32 Size
		{
			get { return GetSize(); }
			set { SetSize(value); }
		}

		/// <summary>
		/// 	Gets or sets the source column name.
		/// </summary>
		/// <returns>A string representing the name of the source column.</returns>
		public override string SourceColumn
		{
			get { return GetSrcCol(); }
			set { SetSrcCol(value); }
		}

		/// <summary>
		///    Gets or sets a value indicating whether the source column is nullable.  A <see langword="true" /> value indicates that null values are allowed.
		///    <para>This allows <see cref="System.Data.Common.DbDataAdapter.Update(DataSet).">DbDataAdapter.Update</see> to set source column values to null if the value in the <see cref="DataSet"></see> is <strong>DBNull</strong>; otherwise, <strong>Update</strong> will raise an exception.</para>
		/// </summary>
		public override bool SourceColumnNullMapping
		{
			get { return IsSrcColNull(); }
			set { SetSrcColNull(value); }
		}

		/// <summary>
		/// 	Gets or sets the <see cref="DataRowVersion"/> to use when loading <see cref="MicrosoftProjectParameter.Value"/>.
		/// </summary>
		/// <returns>One of the <see cref="System.Data.DataRowVersion"/> values. </returns>
		public override DataRowVersion SourceVersion
		{
			get { return GetVersion(); }
			set { SetVersion(value); }
		}

		/// <summary>
		/// 	Gets or sets the value of the parameter.
		/// </summary>
		/// <returns>A <see cref="object"/> that is the value of the parameter. The default value is null.</returns>
		public override object Value
		{
			get { return GetVal(); }
			set
			{
				SetValue(value);
			}
		}

		
	}
}
