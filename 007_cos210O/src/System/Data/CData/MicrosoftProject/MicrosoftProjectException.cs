/*
 * Defines the provider's DbException subtype, which carries a numeric error code, an error kind
 * and an SQL state. The message gets the code in square brackets as a prefix. Kind and SQL state
 * are also copied into the exception's Data dictionary, so handlers that only know DbException can
 * still read them. Of the three fields, only code is written and read back by the serialization
 * members.
 */
#region Using directives

using System;
using System.Data;
using System.Data.Common;
using System.Runtime.Serialization;

#endregion

namespace System.Data.CData.MicrosoftProject
{
	[Serializable]
	public class MicrosoftProjectException : DbException
	{
		// constructors
		public MicrosoftProjectException(int code, string message)
			: this(code ,0, "", message, null)
		{
		}

		public MicrosoftProjectException(int code, string message, Exception innerException)
			: this(code, 0, "", message, innerException)
		{
		}

		/// <summary>
		/// Both shorter constructors chain here with kind 0 and an empty SQL state. Example: code
		/// 500 with message "Timeout" gives the base message "[500] Timeout".
		/// </summary>
		public MicrosoftProjectException(int code, int kind, String sqlState, string message, Exception innerException)
			: base("[" + code + "] " + message, innerException)
		{
			this.code = code;
			this.kind = kind;
			this.sqlState = sqlState;
			Data["ErrorKind"] = kind;
			Data["SqlState"] = sqlState;
		}

		// properties


		public ExceptionKind Kind
		{
			get 
			{
				// Any kind value that ExceptionKind does not define maps to OtherError, so callers
				// never receive an undefined enum value.
				if (Enum.IsDefined(typeof(ExceptionKind), kind))
					return (ExceptionKind)kind;
				else
					return ExceptionKind.OtherError; 
			}
		}

		// protected members

		protected MicrosoftProjectException(SerializationInfo info, StreamingContext ctxt)
			: base(info, ctxt)
		{

			// Only code is read back here; kind and sqlState keep their default values after
			// deserialization.
			code = (int)info.GetValue("code", typeof(int));
		}

		// overrides
		[System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Written under the same "code" key that the deserializing constructor reads.
			info.AddValue("code", code);
			base.GetObjectData(info, context);
		}

		// data members

		internal int code;
		internal int kind;
		internal string sqlState;
	}

}
