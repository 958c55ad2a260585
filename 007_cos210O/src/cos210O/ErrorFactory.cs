/*
 * Builds provider exceptions from numeric error codes and formats messages. A switch maps known
 * codes to fixed English text. The factories a, o and X all funnel into D, which walks an
 * exception's InnerException chain and copies kind and SQL state from the first EngineException it
 * finds. A single static instance holds a message table in which every entry maps to "TBD". q
 * consults that table only when the plugin name equals BR.j, and H passes the shared instance to
 * BR.a.
 */
namespace cos210O
{
	using System;
	using System.Data.CData.MicrosoftProject;
	using System.Data.Common;

	internal class ErrorFactory : gD
	{
		/// <summary>
		/// Runs before any static member is used, so H never passes a null instance to BR.a.
		/// </summary>
		static ErrorFactory()
		{
			ErrorFactory.I = new ErrorFactory();
		}

		private static ErrorFactory I;

		/// <summary>
		/// Filled in the constructor and looked up with n in q.
		/// </summary>
		private gcY<string, string> fst = null;

		public ErrorFactory() : base()
		{
			this.fst = new gcY<string, string>();
			this.fst.T("More restrictions were provided than the requested schema ('{0}') supports.", "TBD");
			this.fst.T("The command could not be executed within the specified timeout.", "TBD");
			this.fst.T("The connection is already open.", "TBD");
			this.fst.T("Cannot execute a command on a closed connection.", "TBD");
			this.fst.T("You must specify a connection object before executing the command.", "TBD");
			this.fst.T("Cannot read a closed data reader.", "TBD");
			this.fst.T("Cannot access values on result set without calling Read() at least once.", "TBD");
			this.fst.T("Cannot read past the last record in the result set.", "TBD");
			this.fst.T("This method or property cannot be called on Null values.", "TBD");
			this.fst.T("The specified command cannot be executed when offline.", "TBD");
			this.fst.T("", "TBD");
			this.fst.T("A connection must be opened before it can be tested.", "TBD");
			this.fst.T("Invalid attempt to call NextResult when reader is closed.", "TBD");
			this.fst.T("The requested collection ({0}) is not defined.", "TBD");
			this.fst.T("The provider does not support bytes type now.", "TBD");
			this.fst.T("Invalid parameters.", "TBD");
		}

		/// <summary>
		/// Maps an error code to its fixed message. Codes 101, 200, 201, 240, 300, 301, 302, 401
		/// and 450 have text; 500 and every other code give an empty string. For example, f(301)
		/// returns the Read() message.
		/// </summary>
		private static string f(int b)
		{
			string result;
			switch (b)
			{
			case 101:
				result = "The command could not be executed within the specified timeout.";
				break;
			case 200:
				result = "The connection is already open.";
				break;
			case 201:
				result = "Cannot execute a command on a closed connection.";
				break;
			default:
				// These nested checks act as further switch cases for 240, 300, 301, 302, 401 and
				// 450.
				if (b != 240)
				{
					if (b != 300)
					{
						if (b != 301)
						{
							if (b != 302)
							{
								if (b != 401)
								{
									if (b != 450)
									{
										if (b != 500)
										{
											result = "";
										}
										else
										{
											result = "";
										}
									}
									else
									{
										result = "The specified command cannot be executed when offline.";
									}
								}
								else
								{
									result = "This method or property cannot be called on Null values.";
								}
							}
							else
							{
								result = "Cannot read past the last record in the result set.";
							}
						}
						else
						{
							result = "Cannot access values on result set without calling Read() at least once.";
						}
					}
					else
					{
						result = "Cannot read a closed data reader.";
					}
				}
				else
				{
					result = "You must specify a connection object before executing the command.";
				}
				break;
			}
			return result;
		}

		/// <summary>
		/// Walks the InnerException chain to the first EngineException and takes its kind and SQL state from
		/// it. If none is found, the defaults are 0 and "". The code is always 500. cause must not
		/// be null, because cause.Message is read.
		/// </summary>
		public static Exception E(Exception cause)
		{
			int errKind = 0;
			string sqlState = "";
			Exception ex = cause;
			Exception wrapped;
			while (true)
			{
				if (ex == null)
				{
					break;
				}
				if (ex is EngineException)
				{
					errKind = ((EngineException)ex).a();
					sqlState = ((EngineException)ex).U();
					break;
				}
				ex = ex.InnerException;
				if (ex == null)
				{
					break;
				}
			}
			// The cause's message is used as-is and is not run through f, so the final text is
			// "[500] " followed by that message.
			wrapped = new MicrosoftProjectException(500, errKind, sqlState, cause.Message, cause);
			return wrapped;
		}

		/// <summary>
		/// Returns capabilityString unchanged unless pluginName equals BR.j and the table lookup
		/// returns non-null, in which case the looked-up value replaces it. pluginName must not be
		/// null, because Equals is called on it.
		/// </summary>
		public string q(string pluginName, string capabilityString)
		{
			string target = capabilityString;
			if (pluginName.Equals(BR.j))
			{
				string value = this.fst.n(capabilityString);
				if (value != null)
				{
					target = value;
				}
			}
			return target;
		}

		public static string H(string b, params object[] d)
		{
			string result = BR.a(ErrorFactory.I, b, d);
			return result;
		}

		/// <summary>
		/// Joins the fixed text for code b to the detail d with "--". Code 200 with "x" becomes
		/// "The connection is already open.--x", and the constructor then prefixes "[200] ". Of the
		/// extra arguments, only the first is used, and only as the inner exception when it is an
		/// Exception.
		/// </summary>
		public static DbException a(int b, string d, params object[] e)
		{
			DbException result = ErrorFactory.D(b, ErrorFactory.f(b) + "--" + d, (e != null && e.Length > 0) ? (e[0] as Exception) : null);
			return result;
		}

		/// <summary>
		/// Uses the fixed text alone, so a code that f does not know yields just the bracketed
		/// prefix, for example "[999] ".
		/// </summary>
		public static MicrosoftProjectException o(int b)
		{
			MicrosoftProjectException result = ErrorFactory.D(b, ErrorFactory.f(b), null);
			return result;
		}

		/// <summary>
		/// Keeps the caller's message in place of the fixed text for the code.
		/// </summary>
		public static MicrosoftProjectException X(int b, string d)
		{
			MicrosoftProjectException result = ErrorFactory.D(b, d, null);
			return result;
		}

		/// <summary>
		/// The builder shared by a, o and X. With no inner exception, or no EngineException in the
		/// chain, kind stays 0 and the SQL state empty. Unlike E, this accepts a null e.
		/// </summary>
		public static MicrosoftProjectException D(int b, string d, Exception e)
		{
			int errKind = 0;
			string sqlState = "";
			Exception ex = e;
			MicrosoftProjectException result;
			while (true)
			{
				if (ex == null)
				{
					break;
				}
				if (ex is EngineException)
				{
					errKind = ((EngineException)ex).a();
					sqlState = ((EngineException)ex).U();
					break;
				}
				ex = ex.InnerException;
				if (ex == null)
				{
					break;
				}
			}
			result = new MicrosoftProjectException(b, errKind, sqlState, d, e);
			return result;
		}
	}
}
