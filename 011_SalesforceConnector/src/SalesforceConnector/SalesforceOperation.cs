/*
 * Runs a named operation with the input item copied into RequestParams, and requires a non-empty
 * operationname. For salesforceGetCustomReport it builds customReportPostData from a reportFilter
 * input, or else from a ReportFilter criterion in the statement. Under JDBC authentication only
 * the auth, refresh-session and authorization-URL operations get a command. Otherwise the
 * ConstraintType input and operation name go to the connection, and the command is created by
 * name, with GrantType set for auth and refresh.
 */
using System;
using EvdeFen.Sql;

namespace SalesforceConnector
{
	internal class SalesforceOperation : SalesforceStatementProcessor, ICommand
	{

		private string operationName = "";

		public virtual void Execute(CommandContext proc)
		{
			Initialize(proc);
			StringUtil.NC(proc.GetInputItem(), RequestParams, false);

			operationName = proc.GetInput("operationname");
			bool skip = !StringUtil.IsNullOrEmpty(operationName);
			if (!skip)
			{
				throw ErrorFactory2.L("300", "The attribute {0} is required by {1}.", "OperationName", "ExecuteOperation");
			}

			RequestParams.SetValue("connectionobject", this.ConnectionObject);

			// make sure the current columns are cleared.
			ResultRows.Clear();

			// Matched case-sensitively, unlike the other operation names, so any other casing
			// skips report filter handling.
			skip = !operationName.Equals("salesforceGetCustomReport");
			if (!skip)
			{
				skip = StringUtil.IsNullOrEmpty(RequestParams.GetValue("reportFilter"));
				if (!skip)
				{
					RequestParams.SetValue("customReportPostData", (BuildReportFilter(RequestParams.GetValue("reportFilter"))));
				}
				else
				{
					EvdeFen.Sql.SqlConditionNode scr = null;
					if (ParsedStatement.GetStatement() != null)
					{
						scr = ParsedStatement.GetStatement().GetCriteria();
					}

					TableMetadata tableMetadata = null;
					// Metadata loads only when there is a statement and allcolumns is set. A load
					// failure is logged and leaves tableMetadata null, and BuildReportFilterJson
					// then receives that null.
					skip = ParsedStatement.GetStatement() == null || RequestParams.GetValue("allcolumns") == null;
					if (!skip)
					{
						try
						{
							tableMetadata = ConnectionStringParser2.V(proc, ParsedStatement.GetStatement().GetTableName());
						}
						catch (Exception exception1)
						{
							Logger.LogException(2, "300", exception1);
						}
					}

					string expression;
					expression = ConnectionStringParser2.wn(scr, "ReportFilter");
					skip = StringUtil.IsNullOrEmpty(expression);
					if (!skip)
					{
						RequestParams.SetValue("ReportFilter", expression);
						RequestParams.SetValue("customReportPostData", (BuildReportFilterJson(expression, tableMetadata)));
					}
				}
			}

			// Stays null under JDBC authentication for any operation name other than the three
			// handled there.
			ICommand value = null;

			skip = !(AuthTypeResolver.y(Connection) == AuthType.JDBC);
			if (!skip)
			{
				// if current command instance is SalesforceAuth or SalesforceRefreshSession
				skip = !StringUtil.EqualsIgnoreCase(operationName, "SalesforceAuth") && !StringUtil.EqualsIgnoreCase(operationName, "SalesforceRefreshSession");
				if (!skip)
				{
					// "SalesforceRefreshSession" set AuthMode as "WEB" and GrantType as "REFRESH"
					skip = !StringUtil.EqualsIgnoreCase(operationName, "SalesforceRefreshSession");
					if (!skip)
					{
						RequestParams.SetValue("AuthMode", "WEB");
						RequestParams.SetValue("GrantType", "REFRESH");
					}
					value = new RefreshSessionCommand();
				}
				else
				{
					skip = !StringUtil.EqualsIgnoreCase(operationName, "SalesforceGetUserAuthorizationURL");
					if (!skip) // if command instance is GetUserAuthorizationURL
					{
						value = new AuthorizationUrlCommand();
					}
				}
			}
			else
			{
				skip = !(Connection is IAuditContext);
				if (!skip)
				{
					((IAuditContext)Connection).i(proc.GetInput("ConstraintType"), operationName);
				}

				skip = !StringUtil.EqualsIgnoreCase(operationName, "SalesforceRefreshSession");
				if (!skip)
				{
					RequestParams.SetValue("AuthMode", "WEB");
					RequestParams.SetValue("GrantType", "REFRESH");
				}

				skip = !StringUtil.EqualsIgnoreCase(operationName, "salesforceAuth");
				if (!skip)
				{
					string GrantType;
					// Uses the first of the GrantType input, the OAuthGrantType connection
					// property, and CODE.
					GrantType = StringUtil.Coalesce(proc.GetInput("GrantType"), StringUtil.Coalesce(Connection.GetConnectionProperty("OAuthGrantType"), "CODE"));
					RequestParams.SetValue("GrantType", GrantType);
				}
				value = SalesforceStatementProcessor.CreateOperation(operationName);
			}
			proc.ExecuteCommand(value, RequestParams);
		}

		public virtual string GetName4()
		{
			string csa = null;
			return csa;
		}

	}
}
