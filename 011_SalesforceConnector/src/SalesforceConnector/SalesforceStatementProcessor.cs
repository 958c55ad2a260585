/*
 * Translates parsed SQL statements into Salesforce requests and runs them through a command
 * context. Initialize must run first: it resolves the connection and the parsed statement and
 * fills the shared RequestParams row, which every later step reads and overwrites. Execute
 * dispatches one command and retries it once after a session refresh, while CreateOperation maps
 * operation names to command objects. RunBulkDml sends SOAP bodies in row batches, and
 * ExecuteBulkStatement builds XML or CSV batches for bulk jobs, keeps several running at a time
 * and records batch ids or results in the connection's audit session. Builders for report-filter
 * JSON and custom-field metadata XML, plus name-resolution helpers, complete the class.
 */
using System;

namespace SalesforceConnector
{
	internal class SalesforceStatementProcessor
	{
		/// <summary>
		/// Index 0 of each path array addresses a SOAP fault and index 1 a JSON error array.
		/// Initialize passes these arrays, the retryable codes and the response format "xml" or
		/// "json" to StringUtil.y.
		/// </summary>
		public static string[] FaultMessagePaths = new string[]{"/Envelope/Body/Fault/faultstring", "/json/[1]/message"};
		public static string[] FaultCodePaths = new string[]{"/Envelope/Body/Fault/faultcode", "/json/[1]/errorCode"};
		public static string[] FaultCodeFallbackPaths = new string[]{"/Envelope/Body/Fault/faultcode", "/Envelope/Body/Fault/faultcode", "/Envelope/Body/Fault/faultcode"};
		public static string[] RetryableErrorCodes = new string[]{"QUERY_TIMEOUT", "REQUEST_RUNNING_TOO_LONG", "SERVER_UNAVAILABLE"};
		/// <summary>
		/// Set by StartBulkQuery or taken from a stored IteratorHandle by RestoreIterator;
		/// FetchNextPage and CloseIterator use it, so one of those must run first.
		/// </summary>
		protected internal BulkJobRequest CurrentOperation = null;
		protected internal bool AggregateCompoundFields = false;
		protected internal EvdeFen.Sql.ILogger Logger = null;
		/// <summary>
		/// Commands are expected to leave response records here; RunBulkDml and
		/// ExecuteBulkStatement clear it first, and CreateJob reads the job id from record 0.
		/// </summary>
		protected internal IRecordList ResultRows = new IRecordList();
		protected internal CommandContext ExecutionContext = null;
		/// <summary>
		/// One parameter row shared by every command this instance runs. Keys such as soapbody,
		/// jobid and batchid are overwritten per call, so a value from an earlier call stays until
		/// something replaces it.
		/// </summary>
		protected internal DataRow2 RequestParams = null;
		/// <summary>
		/// Passed to every BatchListRequest made by CreateBatchJob, and to FormatValueForBulk for
		/// ZIP content types, where base64 fields add entries to it.
		/// </summary>
		protected internal ItemList<string> BatchIds = new ItemList<string>();
		protected internal EvdeFen.Sql.SqlParser ParsedStatement = null;
		protected internal EvdeFen.Sql.IDataConnection Connection = null;
		protected internal SoqlBuilder BulkStatement = null;
		protected internal string ConnectionObject = null;
		/// <summary>
		/// Default rows per bulk page, replaced in Initialize by the bulkpagesize input when that
		/// input is set.
		/// </summary>
		protected internal int BulkPageSize = 2000;
		protected internal bool StripCustomSuffix = false;
		protected internal bool UseDisplayNames = false;

		/// <summary>
		/// Step order matters: Connection is needed to read properties and parse the view,
		/// RequestParams must exist before the fault settings and connection properties are
		/// applied, and the flags it yields are then copied into BulkStatement.
		/// </summary>
		protected internal void Initialize(CommandContext a)
		{
			ExecutionContext = a;
			Connection = (EvdeFen.Sql.IDataConnection)a.GetObject("connection");
			ConnectionObject = Connection.GetConnectionProperty("connectionobject");
			Logger = Connection.GetLogger();
			// OnView receives both the raw Query input and the query object the context already
			// holds, and may return null, which the checks below allow.
			ParsedStatement = ((NativeConnection)Connection).OnView(a.GetInput("Query"), (EvdeFen.Sql.SqlParser)ExecutionContext.GetObject("query"));
			EvdeFen.Sql.IDataStatement d = (EvdeFen.Sql.IDataStatement)a.GetObject("statement");
			bool e = false;
			if (d != null)
			{
				e = d.GetQueryPassThrough();
			}

			// Pass-through is on when StringUtil.QY reports the QueryPassthrough property as true;
			// otherwise the statement's own pass-through flag decides. With pass-through on, no
			// SOQL builder is made and the statement is not rewritten.
			bool h = StringUtil.QY(Connection.GetConnectionProperty("QueryPassthrough"), false) ? true : e;
			if (ParsedStatement != null && !h)
			{
				// A SELECT * is expanded into explicit columns before building SOQL;
				// ExpandAsterisk returns the parser unchanged if expansion throws.
				if (ParsedStatement.GetStatementType() == EvdeFen.Sql.StatementType.SELECT && ParsedStatement.GetSelect().IsAsteriskQuery())
				{
					ParsedStatement = this.ExpandAsterisk(ParsedStatement);
				}

				this.BulkStatement = new SoqlBuilder(Connection, ParsedStatement.GetStatement());
			}

			// The request row starts as a copy of the command's input item, made through
			// StringUtil.NC.
			RequestParams = a.CreateRow();
			StringUtil.NC(a.GetInputItem(), RequestParams, false);
			// The UseReportAPI input switches the response format to json, which pairs with the
			// /json entries of the fault path arrays.
			string m = "xml";
			if (StringUtil.GetBoolean(a.GetInput("UseReportAPI"), false))
			{
				m = "json";
			}

			StringUtil.y(RequestParams, FaultMessagePaths, FaultCodePaths, FaultCodeFallbackPaths, RetryableErrorCodes, "EQUALS", null, null, m);
			// Applied after the fault settings; Execute applies it again after a session refresh
			// so the new session values reach RequestParams.
			SessionConfigurator.ApplyConnectionProperties(a, RequestParams);
			// The current field values serve as defaults, so an absent bulkpagesize keeps 2000 and
			// absent flags stay false.
			BulkPageSize = StringUtil.GetInteger(RequestParams.GetValue("bulkpagesize"), BulkPageSize);
			StripCustomSuffix = StringUtil.GetBoolean(RequestParams.GetValue("stripcustomsuffix"), false);
			UseDisplayNames = StringUtil.GetBoolean(RequestParams.GetValue("usedisplaynames"), false);
			AggregateCompoundFields = StringUtil.GetBoolean(RequestParams.GetValue("aggregatecompoundfields"), false);
			// BulkStatement is null under pass-through or when nothing was parsed, so the naming
			// flags are applied only when a builder exists.
			if (this.BulkStatement != null)
			{
				this.BulkStatement.SetFullNames(StripCustomSuffix);
				this.BulkStatement.SetRawNames(UseDisplayNames);
			}

			// PushTableNameAs names a parameter key; when TableName was not supplied, that key
			// receives the value ConnectionStringParser2.wn extracts from the statement's criteria
			// for TableName. The criteria may be null when the parser has no statement.
			if (!StringUtil.IsNullOrEmpty(RequestParams.GetValue("PushTableNameAs")))
			{
				string q = RequestParams.GetValue("PushTableNameAs");
				if (ParsedStatement != null && !h)
				{
					EvdeFen.Sql.SqlConditionNode r = ParsedStatement.GetStatement() != null ? ParsedStatement.GetStatement().GetCriteria() : null;
					if (StringUtil.IsNullOrEmpty(RequestParams.GetValue("TableName")))
					{
						RequestParams.SetValue(q, ConnectionStringParser2.wn(r, "TableName"));
					}
				}
			}
		}

		/// <summary>
		/// Matching is exact and case-sensitive, and a null name throws NullReferenceException from
		/// Equals. Both salesforceAuth and salesforceRefreshSession give an OAuthHelper, and
		/// salesforceCreateBatch gives a BatchListRequest while salesforceCreateJob gives a
		/// BatchCreateRequest. An unmapped name throws ApiException rather than returning null.
		/// </summary>
		public static ICommand CreateOperation(string a)
		{
			ICommand d = null;
			if (a.Equals("salesforceQuery"))
			{
				d = new QueryRequestHandler();
			}
			else
			{
				if (a.Equals("salesforceQueryMore"))
				{
					d = new QueryLocatorHandler();
				}
				else
				{
					if (a.Equals("salesforceQueryBulk"))
					{
						d = new BulkQueryOperation();
					}
					else
					{
						if (a.Equals("salesforceUpdateRow"))
						{
							d = new UpdateOperation();
						}
						else
						{
							if (a.Equals("salesforceDeleteRow"))
							{
								d = new DeleteRowHandler();
							}
							else
							{
								if (a.Equals("salesforceAddRow"))
								{
									d = new AddRecordOperation();
								}
								else
								{
									if (a.Equals("salesforceUpsertRow"))
									{
										d = new UpsertOperation();
									}
									else
									{
										if (a.Equals("salesforceGetUserInfo"))
										{
											d = new UserInfoRequest();
										}
										else
										{
											if (a.Equals("salesforceAuth"))
											{
												d = new OAuthHelper();
											}
											else
											{
												if (a.Equals("salesforceGetCustomReport"))
												{
													d = new ReportSchemaOperation();
												}
												else
												{
													if (a.Equals("salesforceGetUserAuthorizationURL"))
													{
														d = new AuthorizationUrlRequest();
													}
													else
													{
														if (a.Equals("salesforceAbortJob"))
														{
															d = new AbortJobOperation();
														}
														else
														{
															if (a.Equals("salesforceCloseJob"))
															{
																d = new JobCloseRequest();
															}
															else
															{
																if (a.Equals("salesforceCloseJobV2"))
																{
																	d = new CloseJobV2Request();
																}
																else
																{
																	if (a.Equals("salesforceDeleteJobV2"))
																	{
																		d = new DeleteJobV2Request();
																	}
																	else
																	{
																		if (a.Equals("salesforceCreateBatch"))
																		{
																			d = new BatchListRequest();
																		}
																		else
																		{
																			if (a.Equals("salesforceCreateJob"))
																			{
																				d = new BatchCreateRequest();
																			}
																			else
																			{
																				if (a.Equals("salesforceCreateJobV2"))
																				{
																					d = new CreateJobV2Request();
																				}
																				else
																				{
																					if (a.Equals("salesforceUploadJobDataV2"))
																					{
																						d = new BulkCsvUploadOperation();
																					}
																					else
																					{
																						if (a.Equals("salesforceJobRecordResultsV2"))
																						{
																							d = new JobRecordResultsV2Request();
																						}
																						else
																						{
																							if (a.Equals("salesforceGetBatch"))
																							{
																								d = new BatchStatusRequest();
																							}
																							else
																							{
																								if (a.Equals("salesforceGetBatchResults"))
																								{
																									d = new BatchResultRequest();
																								}
																								else
																								{
																									if (a.Equals("salesforceGetJob"))
																									{
																										d = new JobLookupRequest();
																									}
																									else
																									{
																										if (a.Equals("salesforceRefreshSession"))
																										{
																											d = new OAuthHelper();
																										}
																										else
																										{
																											if (a.Equals("salesforceadoDownloadAttachment"))
																											{
																												d = new AttachmentDownloadCommand();
																											}
																											else
																											{
																												if (a.Equals("salesforceDescribeObject"))
																												{
																													d = new ColumnNameHandler();
																												}
																												else
																												{
																													if (a.Equals("salesforceadoQueryBatch"))
																													{
																														d = new QueryBatchProcessor();
																													}
																													else
																													{
																														if (a.Equals("salesforceGetJobBatchIds"))
																														{
																															d = new JobBatchIdsRequest();
																														}
																														else
																														{
																															if (a.Equals("salesforceConvertLead"))
																															{
																																d = new ConvertLeadOperation();
																															}
																															else
																															{
																																if (a.Equals("salesforceGetDeleted"))
																																{
																																	d = new GetDeletedOperation();
																																}
																																else
																																{
																																	if (a.Equals("salesforceGetUpdated"))
																																	{
																																		d = new GetUpdatedOperation();
																																	}
																																	else
																																	{
																																		if (a.Equals("salesforceUploadDocument"))
																																		{
																																			d = new DocumentUploadOperation();
																																		}
																																		else
																																		{
																																			if (a.Equals("salesforceMerge"))
																																			{
																																				d = new MergeOperation();
																																			}
																																			else
																																			{
																																				if (a.Equals("salesforceUndelete"))
																																				{
																																					d = new UndeleteOperation();
																																				}
																																				else
																																				{
																																					if (a.Equals("salesforceGetLimitInfo"))
																																					{
																																						d = new LimitInfoReporter();
																																					}
																																					else
																																					{
																																						if (a.Equals("salesforceGetPolymorphicColumnsRelations"))
																																						{
																																							d = new ReferenceFieldMapper();
																																						}
																																						else
																																						{
																																							throw new ApiException("operation", "The operation [" + a + "] has not been mapped.");
																																						}
																																					}
																																				}
																																			}
																																		}
																																	}
																																}
																															}
																														}
																													}
																												}
																											}
																										}
																									}
																								}
																							}
																						}
																					}
																				}
																			}
																		}
																	}
																}
															}
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}

			return d;
		}

		/// <summary>
		/// Reads field d of row a as a boolean with default e and returns lowercase "true" or
		/// "false", so "1" or a missing value can be normalized for a request body.
		/// </summary>
		public static string ToBoolText(DataRow2 a, string d, bool e)
		{
			bool h = StringUtil.GetBoolean(a.GetValue(d), e);
			string m = h ? "true" : "false";
			return m;
		}

		/// <summary>
		/// Public entry point; the retry counter starts at 0.
		/// </summary>
		public void Execute(ICommand a, IExecutionContext d)
		{
			this.Execute(a, d, 0);
		}

		/// <summary>
		/// Parameter e counts session retries. A BulkQueryOperation starts a bulk job and fetches
		/// page 0; any other command runs through the context, with the extra execution context d
		/// when one is given.
		/// </summary>
		private void Execute(ICommand a, IExecutionContext d, int e)
		{
			try
			{
				if (a is BulkQueryOperation)
				{
					StartBulkQuery(a);
					this.FetchNextPage(0);
				}
				else
				{
					if (d == null)
					{
						ExecutionContext.ExecuteCommand(a, RequestParams);
					}
					else
					{
						ExecutionContext.Execute(a, RequestParams, d);
					}
				}
			}
			catch (ApiException h)
			{
				string m = StringUtil.GetErrorMessage(h);
				bool q = false;
				// Only the first failure whose message contains INVALID_SESSION_ID triggers a
				// refresh; with e at 1 the retried call cannot refresh again, which bounds the
				// recursion at one retry.
				if (m.Contains("INVALID_SESSION_ID") && e < 1)
				{
					q = SessionConfigurator.EnsureSession(0, (EvdeFen.Sql.IDataConnection)ExecutionContext.GetObject("connection"), ExecutionContext, RequestParams);
					if (q)
					{
						// Connection properties are reapplied so the refreshed session reaches
						// RequestParams before the command is repeated.
						SessionConfigurator.ApplyConnectionProperties(ExecutionContext, RequestParams);
						this.Execute(a, d, e + 1);
					}
				}

				// When no refresh happened or the refresh failed, the original exception is
				// rethrown with its stack trace intact; an exception from the retry itself
				// propagates from inside this catch.
				if (!q)
				{
					throw;
				}
			}
		}

		/// <summary>
		/// Builds a fresh SoqlBuilder over the statement and copies each relationship-field entry
		/// it returns into RequestParams under the key "new:" plus the map key, for commands that
		/// read those keys.
		/// </summary>
		protected internal void StoreInsertedKeys()
		{
			SoqlBuilder a = new SoqlBuilder(Connection, ParsedStatement.GetStatement());
			NameDictionary<string, string> d = a.BuildRelationshipFieldMap();
			KeyEnumerator e = d.D();
			while (e.dB())
			{
				string h = (string)e.dN();
				string m = d.U(h);
				RequestParams.SetValue("new:" + h, m);
			}
		}

		/// <summary>
		/// For each polymorphic relation, the three "new:" keys for its query are passed to
		/// RequestParams.dr and four polymorphic keys are set through Ih. The QueryParameters
		/// fields are reused: Action carries the relationship name, JobId the field value,
		/// ObjectName the type and ContentType the external field name, as the keys they are stored
		/// under show.
		/// </summary>
		protected internal void StorePolymorphicFields()
		{
			SoqlBuilder a = new SoqlBuilder(Connection, ParsedStatement.GetStatement());
			ItemList<QueryParameters> d = a.BuildPolymorphicRelations();
			foreach (QueryParameters e in d.o())
			{
				RequestParams.dr("new:" + e.Query);
				RequestParams.dr("new:" + e.Query + "Type");
				RequestParams.dr("new:" + e.Query + "ExternalFieldName");
				RequestParams.Ih("polymorphicRelationshipName", e.Action);
				RequestParams.Ih("polymorphicFieldValue", e.JobId);
				RequestParams.Ih("polymorphicFieldType", e.ObjectName);
				RequestParams.Ih("polymorphicExternalFieldName", e.ContentType);
			}
		}

		/// <summary>
		/// Returns true only when the statement has a known DML type and a source table name, and
		/// in that case the work is done by RunBulkDml. An INSERT whose original text contains
		/// [externalidcolumn] in any letter case is sent as an upsert, replacing the operation name
		/// a.
		/// </summary>
		public bool ExecuteDml(string a, IExecutionContext d)
		{
			bool e = false;
			EvdeFen.Sql.StatementType h = GetStatementType();
			string m = this.GetStatementTableName();
			if (h != EvdeFen.Sql.StatementType.UNKNOWN && !StringUtil.IsNullOrEmpty(m))
			{
				e = true;
				if (h == EvdeFen.Sql.StatementType.INSERT)
				{
					string q = ParsedStatement.GetOriginal();
					if (q.ToLower().Contains("[externalidcolumn]"))
					{
						a = "salesforceUpsertRow";
						h = EvdeFen.Sql.StatementType.UPSERT;
					}
				}

				this.RunBulkDml(m, h, a, d);
			}

			return e;
		}

		/// <summary>
		/// Parameter a is the source table whose rows are sent and e is the operation name for
		/// CreateOperation. m is the verb used in the AllOrNone message and q is the SOAP element
		/// name; they differ only for INSERT, where the element is create. For any other type both
		/// stay empty.
		/// </summary>
		public void RunBulkDml(string a, EvdeFen.Sql.StatementType d, string e, IExecutionContext h)
		{
			string m = "";
			string q = "";
			if (d == EvdeFen.Sql.StatementType.INSERT)
			{
				m = "insert";
				q = "create";
			}
			else
			{
				if (d == EvdeFen.Sql.StatementType.UPDATE)
				{
					q = m = "update";
				}
				else
				{
					if (d == EvdeFen.Sql.StatementType.UPSERT)
					{
						q = m = "upsert";
					}
					else
					{
						if (d == EvdeFen.Sql.StatementType.DELETE)
						{
							q = m = "delete";
						}
					}
				}
			}

			// The rows to send come from the audit session's table for a; a failure while opening
			// it is wrapped in ApiException.
			AuditSession r = ((IAuditContext)Connection).Kd();
			SalesforceTable u = null;
			try
			{
				u = r.W(new EvdeFen.Sql.SqlTable(a));
			}
			catch (Exception v)
			{
				throw new ApiException("", ExceptionMessages.j(v));
			}

			// Rows per SOAP call default to 200; the batchsize property is used only when it is
			// between 1 and 199, so 50 gives 50-row calls while 500 or 0 keeps 200.
			bool w = StringUtil.GetBoolean(Connection.GetConnectionProperty("allornone"), false);
			int z = 0;
			int ac = 200;
			if (!StringUtil.IsNullOrEmpty(Connection.GetConnectionProperty("batchsize")))
			{
				int ad = StringUtil.cX(Connection.GetConnectionProperty("batchsize"));
				if (ad > 0 && ad < 200)
				{
					ac = ad;
				}
			}

			int ah = 0;
			// string.Concat on a bool gives "True" or "False", so ToLower yields the lowercase
			// text the parameter carries.
			RequestParams.SetValue("throwsoaperrors", string.Concat(w).ToLower());
			ResultRows.Clear();
			// One command object is created and reused for every batch of this statement.
			ICommand ao = CreateOperation(e);
			if (u.mB() > 0)
			{
				string au = "";
				SalesforceStatementProcessor.ColumnValueMapper av = new SalesforceStatementProcessor.ColumnValueMapper(u, ParsedStatement, Connection);
				TextBuilder aw = new TextBuilder();
				TextBuilder ax = new TextBuilder();
				// ay is the sObject type written into each xsi:type, resolved from the statement's
				// target table, which can differ from the source table a.
				string ay = ResolveTableName(StripCustomSuffix, Connection, ParsedStatement.GetStatement().GetTableName());
				// az records whether the current batch body already has its externalIDFieldName
				// element; it is reset after each send so every batch gets one.
				bool az = false;
				while (u.mm())
				{
					// With AllOrNone on, the whole statement fails with ConnectorException once
					// u.mB() exceeds 200, before any row of this pass is sent.
					if (w && u.mB() > 200)
					{
						throw new ConnectorException("The AllOrNone connection property cannot be used when " + m + "ing more than 200 records at a time. Please set AllOrNone to false.");
					}

					// The external id field for an upsert is read once, from the externalidcolumn
					// value of the first row, and then used for every batch; an empty value falls
					// back to id.
					if (d == EvdeFen.Sql.StatementType.UPSERT && au.Equals(""))
					{
						int bc = u.Ke("externalidcolumn");
						string bo = null;
						try
						{
							bo = u.Ku(bc);
						}
						catch (Exception v)
						{
							throw new ApiException("BulkRowsManger", StringUtil.GetErrorMessage(v), v);
						}

						if (!StringUtil.IsNullOrEmpty(bo))
						{
							au = bo;
						}
						else
						{
							au = "id";
						}
					}

					// A new body starts with the operation element in the enterprise namespace
					// whenever ax.x() is 0, which is the case at the first row and after each
					// flush.
					if (ax.x() == 0)
					{
						ax.du("<").du(q).du(" xmlns=\"urn:enterprise.soap.sforce.com\"").du(">");
					}

					// Update and delete need an id in every row; the first row without one aborts
					// the statement, though batches already sent are not undone.
					if (m.Equals("update") || m.Equals("delete"))
					{
						int bc = u.Ke("id");
						string bo = null;
						try
						{
							bo = u.Ku(bc);
						}
						catch (Exception v)
						{
							throw new ApiException("BulkRowsManager", StringUtil.GetErrorMessage(v), v);
						}

						if (StringUtil.IsNullOrEmpty(bo))
						{
							throw new ApiException("IdNotFound", "The Id column was not specified for all the rows to be updated or deleted.");
						}
					}

					// A delete row contributes only its id in an ids element, while the other
					// types contribute a full sObjects element through AppendSObject.
					if (d == EvdeFen.Sql.StatementType.DELETE)
					{
						int bu = u.Ke("id");
						string bv;
						try
						{
							bv = u.Ku(bu);
						}
						catch (Exception v)
						{
							throw new ApiException("BulkRowsManager", StringUtil.GetErrorMessage(v), v);
						}

						ax.du("<ids>").du(bv).du("</ids>");
					}
					else
					{
						if (!az && d == EvdeFen.Sql.StatementType.UPSERT && !au.Equals(""))
						{
							ax.du("<externalIDFieldName>").du(au).du("</externalIDFieldName>");
							az = true;
						}

						AppendSObject(ax, aw, ay, u, d, av);
					}

					// ah counts rows in the current batch only.
					ah++;
					z++;
					// A full batch is closed, stored under soapbody and executed, and the counters
					// reset. With 450 rows and ac 200 the calls carry 200, 200 and then 50 rows,
					// the last sent by the block after the loop.
					if (ah == ac)
					{
						ax.du("</").du(q).du(">");
						RequestParams.SetValue("soapbody", ax.ToString());
						this.Execute(ao, h);
						ax.f(0);
						ah = 0;
						az = false;
					}
				}

				// Sends the remainder when the row count is not a multiple of ac; a count that is
				// an exact multiple leaves ah at 0 and sends nothing more.
				if (ah > 0)
				{
					ax.du("</").du(q).du(">");
					RequestParams.SetValue("soapbody", ax.ToString());
					this.Execute(ao, h);
				}
			}
		}

		/// <summary>
		/// Parameter a collects the sObject XML and d the fieldsToNull entries for this row; d is
		/// kept apart so the null list follows all field values, and d.f(0) runs first so no
		/// entries carry over from the previous row.
		/// </summary>
		private static void AppendSObject(TextBuilder a, TextBuilder d, string e, SalesforceTable h, EvdeFen.Sql.StatementType m, SalesforceStatementProcessor.ColumnValueMapper q)
		{
			d.f(0);
			a.du("<sObjects xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance' xsi:type='ns:" + e + "' xmlns:ns='urn:sobject.enterprise.soap.sforce.com'>");
			for (int r = 0; r < q.L.Length; r++)
			{
				// A column is written when it is known or a relationship path, is not read-only
				// unless it is a key, is createable for inserts (default true when the
				// iscreateable info is absent), and is not the externalidcolumn pseudo column.
				if ((q.h[r] != null || q.RelationshipParts[r] != null) && (q.h[r] == null || !q.h[r].GetIsReadonly() || q.h[r].GetIsKey()) && (m != EvdeFen.Sql.StatementType.INSERT || q.h[r] == null || StringUtil.GetBoolean(q.h[r].GetExtraInfo("iscreateable"), true)) && !q.FieldNames[r].Equals("externalidcolumn"))
				{
					string u;
					try
					{
						u = h.Ku(q.Q[r]);
					}
					catch (Exception v)
					{
						throw new ApiException("BulkRowsManager", StringUtil.GetErrorMessage(v), v);
					}

					// An empty value becomes a fieldsToNull entry instead of an empty element.
					if (StringUtil.IsNullOrEmpty(u))
					{
						d.du("<ns:fieldsToNull>").du(q.FieldNames[r]).du("</ns:fieldsToNull>");
					}
					else
					{
						if (q.RelationshipParts[r] == null && q.h[r] != null)
						{
							// Direct columns are formatted through FormatTimeValue with no
							// attachment list, so base64 values are not turned into attachment
							// references here, and the result is XML-escaped.
							a.du("<ns:").du(q.FieldNames[r]).du(">").du(StringUtil.XmlEscape(FormatTimeValue(q.h[r], u, (ItemList<string>)null))).du("</ns:").du(q.FieldNames[r]).du(">");
						}
						else
						{
							if (q.RelationshipParts[r] != null)
							{
								// A relationship column nests the referenced field inside the
								// relationship element: a column Account.ExtKey__c with value 42
								// gives <ns:Account><ExtKey__c>42</ExtKey__c></ns:Account>.
								a.du(StringUtil.dV("<ns:{0}><{1}>{2}</{1}></ns:{0}>", q.RelationshipParts[r][0], q.RelationshipParts[r][1], StringUtil.XmlEscape(u)));
							}
						}
					}
				}
			}

			if (d.x() > 0)
			{
				a.du(d.ToString());
			}

			a.du("</sObjects>");
		}

		/// <summary>
		/// The operation name d picks the status word: CREATED, UPDATED or DELETED, while for
		/// upserts each record's created flag chooses between CREATED and UPDATED, with CREATED
		/// when the flag is missing. For other names the status stays null.
		/// </summary>
		public void ProcessBulkResults(IRecordList a, string d)
		{
			AuditSession e = ((IAuditContext)Connection).Kd();
			string h = null;
			if (StringUtil.EqualsIgnoreCase("salesforceAddRow", d))
			{
				h = "CREATED";
			}
			else
			{
				if (StringUtil.EqualsIgnoreCase("salesforceUpdateRow", d))
				{
					h = "UPDATED";
				}
				else
				{
					if (StringUtil.EqualsIgnoreCase("salesforceDeleteRow", d))
					{
						h = "DELETED";
					}
				}
			}

			// Each response record becomes a seven-value list: success text, status code, error
			// message, status word or error code, 1 or 0, status word and record id, which is
			// passed to e.S under AuditSession.O.
			for (int m = 0; m < a.n(); m++)
			{
				IRecordList q = new IRecordList();
				IResponseRecord r = (IResponseRecord)a.M(m);
				if (StringUtil.EqualsIgnoreCase("salesforceUpsertRow", d))
				{
					h = StringUtil.GetBoolean(r.o("created"), true) ? "CREATED" : "UPDATED";
				}

				bool u = StringUtil.GetBoolean(r.o("success"), false);
				string v = r.o("id");
				q.Add(u ? "True" : "False");
				q.Add(r.o("errors_statuscode"));
				q.Add(r.o("errors_message"));
				if (u)
				{
					q.Add(h);
				}
				else
				{
					q.Add(r.o("errors_statuscode"));
				}

				q.Add(u ? "1" : "0");
				q.Add(h);
				q.Add(v);
				try
				{
					e.S(AuditSession.O, q);
				}
				catch (Exception w)
				{
					throw new ApiException("BulkRowsManager", StringUtil.GetErrorMessage(w), w);
				}
			}
		}

		/// <summary>
		/// Each column becomes a custom field named table.column__c with the column name
		/// lowercased, so column Amount on table Foo gives Foo.amount__c. Names of nullable fields
		/// are also added to e, in the form BuildUpdateProfileXml takes.
		/// </summary>
		public string BuildCreateMetadataXml(EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumnDefinition> a, string d, ItemList<string> e)
		{
			TextBuilder h = new TextBuilder();
			h.du("<createMetadata xmlns=\"http://soap.sforce.com/2006/04/metadata\">");
			foreach (EvdeFen.Sql.SqlColumnDefinition m in a)
			{
				h.du("<metadata xsi:type=\"CustomField\">");
				string q = d + "." + m.ColumnName.ToLower() + "__c";
				if (m.IsNullable)
				{
					e.Add(q);
				}

				this.WriteFieldMetadata(q, m, h);
				h.du("</metadata>");
			}

			h.du("</createMetadata>");
			string r = h.ToString();
			return r;
		}

		/// <summary>
		/// Grants the Admin profile editable and readable permission on every field name in a, in
		/// list order.
		/// </summary>
		public string BuildUpdateProfileXml(ItemList<string> a)
		{
			TextBuilder d = new TextBuilder();
			d.du("<updateMetadata xmlns=\"http://soap.sforce.com/2006/04/metadata\">");
			d.du("<metadata xsi:type=\"Profile\">");
			d.du("<fullName>Admin</fullName>");
			foreach (string e in a.o())
			{
				d.du("<fieldPermissions>");
				d.du("<editable>true</editable>");
				d.du("<field>" + e + "</field>");
				d.du("<readable>true</readable>");
				d.du("</fieldPermissions>");
			}

			d.du("</metadata>");
			d.du("</updateMetadata>");
			string h = d.ToString();
			return h;
		}

		/// <summary>
		/// Key columns are rejected because a custom object uses the Id column generated by
		/// Salesforce. The SQL type is mapped first, and any failure in that mapping is rewrapped
		/// as ApiException with code 500.
		/// </summary>
		public void WriteFieldMetadata(string a, EvdeFen.Sql.SqlColumnDefinition d, TextBuilder e)
		{
			if (d.IsKey)
			{
				throw new ApiException("500", "You can not deifine a column as Primary Key for a custom object.Instead you can use the 'Id column autogenerated by Salesforce.");
			}

			string h = "";
			try
			{
				h = this.MapSqlTypeToSalesforce(d.DataType);
			}
			catch (Exception m)
			{
				throw new ApiException("500", StringUtil.GetErrorMessage(m));
			}

			e.du("<fullName>" + a + "</fullName>");
			e.du("<label>" + d.ColumnName + "</label>");
			e.du("<type>" + h + "</type>");
			// Long text areas get a fixed display height of 10 lines.
			if (StringUtil.EqualsIgnoreCase(h, "LongTextArea"))
			{
				e.du("<visibleLines>10</visibleLines>");
			}

			if (!StringUtil.IsNullOrEmpty(d.DefaultValue))
			{
				e.du("<defaultValue>" + d.DefaultValue + "</defaultValue>");
			}

			// A NOT NULL column becomes a required field.
			if (!d.IsNullable)
			{
				e.du("<required>true</required>");
			}

			if (d.IsKey)
			{
				e.du("<externalId>true</externalId>");
			}

			// Number fields get precision and scale, with 18 and 0 when no column size is given;
			// DECIMAL(10,2) gives precision 10 and scale 2. Other types get a length element only
			// when a size is set.
			if (h.Equals("Number"))
			{
				string q = StringUtil.IsNullOrEmpty(d.ColumnSize) ? "18" : d.ColumnSize;
				string r = StringUtil.IsNullOrEmpty(d.ColumnSize) ? "0" : d.Scale;
				e.du("<precision>" + q + "</precision>");
				e.du("<scale>" + r + "</scale>");
			}
			else
			{
				if (!StringUtil.IsNullOrEmpty(d.ColumnSize))
				{
					e.du("<length>" + d.ColumnSize + "</length>");
				}
			}
		}

		/// <summary>
		/// Comparison ignores case; any type not listed, such as varchar or bit, becomes Text, and
		/// longtext is the only source of LongTextArea.
		/// </summary>
		public string MapSqlTypeToSalesforce(string a)
		{
			string d;
			if (StringUtil.EqualsIgnoreCase(a, "tinyint") || StringUtil.EqualsIgnoreCase(a, "smallint") || StringUtil.EqualsIgnoreCase(a, "int") || StringUtil.EqualsIgnoreCase(a, "integer") || StringUtil.EqualsIgnoreCase(a, "long") || StringUtil.EqualsIgnoreCase(a, "double") || StringUtil.EqualsIgnoreCase(a, "float") || StringUtil.EqualsIgnoreCase(a, "bigint") || StringUtil.EqualsIgnoreCase(a, "decimal") || StringUtil.EqualsIgnoreCase(a, "numeric"))
			{
				d = "Number";
			}
			else
			{
				if (StringUtil.EqualsIgnoreCase(a, "date"))
				{
					d = "Date";
				}
				else
				{
					if (StringUtil.EqualsIgnoreCase(a, "time"))
					{
						d = "Time";
					}
					else
					{
						if (StringUtil.EqualsIgnoreCase(a, "timestamp") || StringUtil.EqualsIgnoreCase(a, "datetime"))
						{
							d = "DateTime";
						}
						else
						{
							if (StringUtil.EqualsIgnoreCase(a, "longtext"))
							{
								d = "LongTextArea";
							}
							else
							{
								d = "Text";
							}
						}
					}
				}
			}

			return d;
		}

		/// <summary>
		/// Passes no table metadata, so column names go into the filter unchanged.
		/// </summary>
		public string BuildReportFilter(string a)
		{
			string d = this.BuildReportFilterJson(a, (TableMetadata)null);
			return d;
		}

		/// <summary>
		/// Parameter a is the filter clause text, such as WHERE Stage='Won'; it is parsed by
		/// prefixing a dummy SELECT, and a clause that yields no criteria is rejected. The
		/// one-element counter array is shared through the recursion so filters are numbered in
		/// clause order: WHERE A='x' AND B='y' gives reportFilters[0] on A, reportFilters[1] on B
		/// and the boolean filter (1 AND 2).
		/// </summary>
		public string BuildReportFilterJson(string a, TableMetadata d)
		{
			JsonBodyBuilder e = new JsonBodyBuilder();
			TextBuilder h = new TextBuilder();
			EvdeFen.Sql.SqlParser m = EvdeFen.Sql.SqlParser.Parse("Select * from foo " + a);
			if (m.GetStatement() == null || m.GetSelect().GetCriteria() == null)
			{
				throw ErrorFactory2.L("500", "Failed to parse report filter [{0}].", a);
			}

			EvdeFen.Sql.SqlQueryStatement q = m.GetSelect();
			this.AppendReportFilters(d, q.GetCriteria(), e, h, new int[]{1});
			e.x("/json/reportMetadata/hasDetailRows", "true", JsonFieldType<JsonToken>.C);
			e.x("/json/reportMetadata/hasRecordCount", "true", JsonFieldType<JsonToken>.C);
			// Each ORDER BY item becomes a sortBy entry at the same index; an item that is not a
			// plain column gets a null sortColumn.
			if (q.GetOrderBy().Size() > 0)
			{
				for (int r = 0; r < q.GetOrderBy().Size(); r++)
				{
					e.x("/json/reportMetadata/sortBy[" + r + "]/sortColumn", (q.GetOrderBy().Get(r).GetExpr() is EvdeFen.Sql.SqlColumn sortColumn ? BuildReportColumn(d, sortColumn) : null), JsonFieldType<JsonToken>.g);
					e.x("/json/reportMetadata/sortBy[" + r + "]/sortOrder", ConnectionStringParser2.KU(q.GetOrderBy().Get(r).GetOrder()), JsonFieldType<JsonToken>.g);
				}
			}

			e.x("/json/reportMetadata/reportBooleanFilter", h.ToString(), JsonFieldType<JsonToken>.g);
			string u = e.ToString();
			return u;
		}

		/// <summary>
		/// AND and OR nodes are wrapped in parentheses with the uppercased operator text between
		/// their two sides; a condition with any other logical operator adds nothing. A criteria
		/// node needs a column on the left, or the cast throws, and a literal value on the right.
		/// </summary>
		protected internal void AppendReportFilters(TableMetadata a, EvdeFen.Sql.SqlExpression d, JsonBodyBuilder e, TextBuilder h, int[] m)
		{
			if (d is EvdeFen.Sql.SqlCondition)
			{
				EvdeFen.Sql.SqlCondition q = (EvdeFen.Sql.SqlCondition)d;
				EvdeFen.Sql.SqlLogicalOperator r = q.GetLogicOp();
				if (r == EvdeFen.Sql.SqlLogicalOperator.And || r == EvdeFen.Sql.SqlLogicalOperator.Or)
				{
					h.du("(");
					this.AppendReportFilters(a, q.GetLeft(), e, h, m);
					h.du(" ").du(ConnectionStringParser2.KQ(q).ToUpper()).du(" ");
					this.AppendReportFilters(a, q.GetRight(), e, h, m);
					h.du(")");
				}
			}
			else
			{
				if (d is EvdeFen.Sql.SqlCriteria)
				{
					EvdeFen.Sql.SqlCriteria u = (EvdeFen.Sql.SqlCriteria)d;
					EvdeFen.Sql.SqlColumn v = (EvdeFen.Sql.SqlColumn)u.GetLeft();
					if (u.GetRight() is EvdeFen.Sql.SqlValueExpression)
					{
						EvdeFen.Sql.SqlValueExpression w = (EvdeFen.Sql.SqlValueExpression)u.GetRight();
						string z = this.MapOperator(u.GetOperatorAsString());
						string ac = w.Evaluate().GetValueAsString((string)null);
						// m[0] is the 1-based filter number used in the boolean expression, while
						// the JSON array index is m[0] minus 1.
						e.x("/json/reportMetadata/reportFilters[" + (m[0] - 1) + "]/column", BuildReportColumn(a, v), JsonFieldType<JsonToken>.g);
						e.x("/json/reportMetadata/reportFilters[" + (m[0] - 1) + "]/operator", z, JsonFieldType<JsonToken>.g);
						// A null literal is written with a different JSON field type than a text
						// value.
						e.x("/json/reportMetadata/reportFilters[" + (m[0] - 1) + "]/value", ac, ac == null ? JsonFieldType<JsonToken>.apv : JsonFieldType<JsonToken>.g);
						h.du(m[0]);
						m[0] = m[0] + 1;
					}
					else
					{
						throw new ApiException("SalesforceReportException", "Invalid filter criteria in ReportFilter parameter. Criteria must be in the format: WHERE ColumnName='value'.");
					}
				}
			}
		}

		/// <summary>
		/// Produces Table.column when the column has a table qualifier, otherwise the bare name,
		/// with the column part translated by GetInternalName.
		/// </summary>
		private static string BuildReportColumn(TableMetadata a, EvdeFen.Sql.SqlColumn d)
		{
			TextBuilder e = new TextBuilder();
			if (d.GetTable() != null)
			{
				e.du(d.GetTable().GetName()).du(".");
			}

			e.du(GetInternalName(a, d.GetColumnName()));
			string h = e.ToString();
			return h;
		}

		/// <summary>
		/// The other:internalName extra info is used only when the metadata is present, the column
		/// is found at an index above -1 and the value is set; otherwise the name is returned as
		/// given.
		/// </summary>
		private static string GetInternalName(TableMetadata a, string d)
		{
			string e;
			if (a != null)
			{
				int h = a.W(d, (string)null);
				if (h > -1 && a.Q(h).GetExtraInfo("other:internalName") != null)
				{
					e = a.Q(h).GetExtraInfo("other:internalName");
					return e;
				}
			}

			e = d;
			return e;
		}

		/// <summary>
		/// SQL comparison operators map to report API operator names; both != and &lt;&gt; give
		/// notEqual, and any other operator such as LIKE passes through unchanged.
		/// </summary>
		protected internal string MapOperator(string a)
		{
			string d;
			if (a.Equals("="))
			{
				d = "equals";
			}
			else
			{
				if (a.Equals("!=") || a.Equals("<>"))
				{
					d = "notEqual";
				}
				else
				{
					if (a.Equals("<"))
					{
						d = "lessThan";
					}
					else
					{
						if (a.Equals(">"))
						{
							d = "greaterThan";
						}
						else
						{
							if (a.Equals("<="))
							{
								d = "lessOrEqual";
							}
							else
							{
								if (a.Equals(">="))
								{
									d = "greaterOrEqual";
								}
								else
								{
									d = a;
								}
							}
						}
					}
				}
			}

			return d;
		}

		/// <summary>
		/// Each batch gets its own copy of RequestParams, so later changes to the shared row do not
		/// affect it. Parameter a is the job id, d the batch body, e the content type, h the
		/// temporary directory and q the logging id. The Timeout parameter defaults to 60, and when
		/// r is true w.dw(0) is also called.
		/// </summary>
		private BulkJobRequest CreateBatchJob(string a, string d, string e, string h, int m, string q, bool r)
		{
			DataRow2 u = ExecutionContext.CreateRow();
			StringUtil.NC(RequestParams, u, true);
			u.SetValue("id", a);
			u.SetValue("aggregate", d);
			u.SetValue("contenttype", e);
			u.SetValue("temporarydirectory", h);
			u.SetValue("loggingbatchid", q);
			int v = StringUtil.GetInteger(RequestParams.GetValue("Timeout"), 60);
			BulkJobRequest w = ExecutionContext.BJ(new BatchListRequest(BatchIds), u);
			w.dP(m);
			w.dl(1);
			w.dd(v);
			if (r)
			{
				w.dw(0);
			}

			return w;
		}

		/// <summary>
		/// The job runs in Parallel unless BulkAPIConcurrencyMode reads serial in any letter case.
		/// The request asks to reuse a job, and the returned id is taken from the first result row,
		/// with ConnectorException when none came back.
		/// </summary>
		private string CreateJob(EvdeFen.Sql.IDataConnection a, IExecutionContext d, string e, string h, string m, string q)
		{
			string r = "Parallel";
			if (!StringUtil.IsNullOrEmpty(a.GetConnectionProperty("BulkAPIConcurrencyMode")) && "serial".Equals(a.GetConnectionProperty("BulkAPIConcurrencyMode").ToLower()))
			{
				r = "Serial";
			}

			RequestParams.SetValue("ObjectName", ResolveTableName(StripCustomSuffix, Connection, e));
			RequestParams.SetValue("Action", h);
			RequestParams.SetValue("ConcurrencyMode", r);
			RequestParams.SetValue("ContentType", m);
			RequestParams.SetValue("ExternalIdColumn", q);
			RequestParams.SetValue("ReuseJob", "true");
			ResultRows.Clear();
			this.Execute(new BatchCreateRequest(), d);
			if (ResultRows.n() == 0)
			{
				throw new ConnectorException("Unable to create a job for the batch!");
			}

			string u = ((IResponseRecord)ResultRows.V(0)).o("id");
			return u;
		}

		/// <summary>
		/// Scans the slots in order, skipping null ones, until a handle reports true from dw(10).
		/// That handle's id value is stored in the same slot of d, its slot in a is set to null and
		/// lJ is called on it, so slot positions keep matching the id and row-count lists of the
		/// caller.
		/// </summary>
		private void WaitForAnyBatch(ItemList<BulkJobRequest> a, ItemList<string> d)
		{
			while (true)
			{
				for (int e = 0; e < a.Ih(); e++)
				{
					BulkJobRequest h = a.Bh(e);
					if (h == null)
					{
						continue;
					}

					if (h.dw(10))
					{
						DataRow2 m = h.lq();
						d.p(e, m.GetValue("id"));
						a.p(e, (BulkJobRequest)null);
						h.lJ();
						return;
					}
				}
			}
		}

		/// <summary>
		/// Records batch a of job e and table h in Info#TEMP; when q is true it also adds a
		/// nine-value result entry with row count d to AuditSession.O. An ApiException passes
		/// through unchanged and any other exception is wrapped.
		/// </summary>
		private void RecordBatch(string a, int d, string e, string h, AuditSession m, bool q)
		{
			try
			{
				DataRow2 r = ExecutionContext.CreateRow();
				r.SetValue("batchid", a);
				r.SetValue("jobid", e);
				r.SetValue("TableName", h);
				m.x("Info#TEMP", r);
				if (q)
				{
					IRecordList u = new IRecordList();
					u.Add("true");
					u.Add(null);
					u.Add(null);
					u.Add(null);
					u.Add(string.Concat(d));
					u.Add(a);
					u.Add(e);
					u.Add(h);
					u.Add(null);
					m.S(AuditSession.O, u);
				}
			}
			catch (ApiException)
			{
				throw;
			}
			catch (Exception v)
			{
				throw new ApiException("Salesforce", StringUtil.GetErrorMessage(v), v);
			}
		}

		/// <summary>
		/// For each batch id, logs the batch in Info#TEMP, fetches its per-row results and counts
		/// rows whose success value is "true" in any letter case. The returned count covers
		/// successes only, so failed rows are not included in affected rows.
		/// </summary>
		private int CollectBatchResults(ItemList<string> a, string d, string e, string h, AuditSession m, bool q)
		{
			int r = 0;
			foreach (string u in a.o())
			{
				DataRow2 v = ExecutionContext.CreateRow();
				v.SetValue("batchid", u);
				v.SetValue("jobid", d);
				v.SetValue("TableName", h);
				m.x("Info#TEMP", v);
				RequestParams.SetValue("jobid", d);
				RequestParams.SetValue("batchid", u);
				RequestParams.SetValue("contenttype", e);
				DataRow2[] w = ExecutionContext.ExecuteForRows(new BatchResultRequest(), RequestParams);
				foreach (DataRow2 z in w)
				{
					IRecordList ac = new IRecordList();
					bool ad = StringUtil.EqualsIgnoreCase(z.GetValue("success"), "true");
					if (ad)
					{
						r++;
					}

					if (q)
					{
						ac.Add(ad ? "true" : "false");
						ac.Add(ad ? "1" : "0");
						ac.Add(z.GetValue("errors_statuscode"));
						ac.Add(z.GetValue("errors_message"));
						ac.Add(ad ? "1" : "0");
						ac.Add(u);
						ac.Add(d);
						ac.Add(h);
						ac.Add(z.GetValue("id"));
						m.S(AuditSession.O, ac);
					}
				}
			}

			int ah = r;
			return ah;
		}

		/// <summary>
		/// Returns true when the statement has a known DML type and a source table, in which case
		/// its rows are sent as bulk job batches. The job is created only when the first batch is
		/// ready, at most MaxThreads batches run at once, and finished batch ids are recorded in
		/// submission order. With WaitForBulkResults, all batches are instead polled to a final
		/// state and their per-row results counted.
		/// </summary>
		protected internal bool ExecuteBulkStatement(IExecutionContext a)
		{
			bool d = false;
			string e = ParsedStatement.GetOriginal();
			string h = "";
			EvdeFen.Sql.StatementType m = GetStatementType();
			string q = this.GetStatementTableName();
			if (m != EvdeFen.Sql.StatementType.UNKNOWN && !StringUtil.IsNullOrEmpty(q))
			{
				if (m == EvdeFen.Sql.StatementType.INSERT)
				{
					h = "insert";
					// As in ExecuteDml, an INSERT mentioning [externalidcolumn] becomes an upsert.
					if (e.ToLower().Contains("[externalidcolumn]"))
					{
						h = "upsert";
					}
				}
				else
				{
					if (m == EvdeFen.Sql.StatementType.UPDATE)
					{
						h = "update";
					}
					else
					{
						if (m == EvdeFen.Sql.StatementType.DELETE)
						{
							h = "delete";
						}
						else
						{
							if (m == EvdeFen.Sql.StatementType.UPSERT)
							{
								h = "upsert";
							}
						}
					}
				}

				EvdeFen.Sql.IDataConnection r = (EvdeFen.Sql.IDataConnection)ExecutionContext.GetObject("connection");
				AuditSession u = ((IAuditContext)Connection).Kd();
				bool v;
				try
				{
					// v decides two things: whether batch and row details go to AuditSession.O,
					// and, when it is false, that an @affectedrows row is emitted instead.
					v = u.Z("LastResultInfo");
				}
				catch (Exception w)
				{
					throw new ApiException("Salesforce", StringUtil.GetErrorMessage(w), w);
				}

				// Rows per bulk batch default to 10000; the batchsize property is used only when
				// it is between 1 and 9999.
				int z = 10000;
				if (!StringUtil.IsNullOrEmpty(r.GetConnectionProperty("batchsize")))
				{
					int ac = StringUtil.cX(r.GetConnectionProperty("batchsize"));
					if (ac > 0 && ac < 10000)
					{
						z = ac;
					}
				}

				d = true;
				string ad = ParsedStatement.GetStatement().GetTableName();
				string ah = "";
				// ah is the external id field passed to the job; it starts as id for upserts and
				// is replaced by the externalidcolumn value of the first row reached.
				if (h.Equals("upsert"))
				{
					ah = "id";
				}

				SalesforceTable ao = null;
				try
				{
					ao = u.W(new EvdeFen.Sql.SqlTable(q));
				}
				catch (Exception au)
				{
					throw new ApiException("", ExceptionMessages.j(au));
				}

				SalesforceStatementProcessor.ColumnValueMapper av = new SalesforceStatementProcessor.ColumnValueMapper(ao, ParsedStatement, r);
				TextBuilder aw = new TextBuilder();
				// ax is the content type sent with the job and ay the body format: xml gives XML
				// and XML, zip_xml gives ZIP_XML and XML, csv gives CSV and CSV, and zip_csv gives
				// ZIP_CSV and CSV. An empty or unrecognized property keeps ZIP_XML with XML
				// bodies.
				string ax = "ZIP_XML";
				string ay = "XML";
				if (!StringUtil.IsNullOrEmpty(r.GetConnectionProperty("BulkAPIContentType")))
				{
					if (r.GetConnectionProperty("BulkAPIContentType").ToLower().Equals("xml"))
					{
						ax = "XML";
						ay = "XML";
					}
					else
					{
						if (r.GetConnectionProperty("BulkAPIContentType").ToLower().Equals("zip_xml"))
						{
							ax = "ZIP_XML";
							ay = "XML";
						}
						else
						{
							if (r.GetConnectionProperty("BulkAPIContentType").ToLower().Equals("csv"))
							{
								ax = "CSV";
								ay = "CSV";
							}
							else
							{
								if (r.GetConnectionProperty("BulkAPIContentType").ToLower().Equals("zip_csv"))
								{
									ax = "ZIP_CSV";
									ay = "CSV";
								}
							}
						}
					}
				}

				bool az = StringUtil.GetBoolean(RequestParams.GetValue("WaitForBulkResults"), false);
				TextBuilder bc = new TextBuilder();
				// The CSV header applies the same column filter as the data rows, so header and
				// values line up; it is kept in bc so each later batch can start with it again.
				if (ay.Equals("CSV"))
				{
					for (int bo = 0; bo < av.L.Length; bo++)
					{
						EvdeFen.Sql.ColumnInfo bu = av.h[bo];
						if (bu == null && av.RelationshipParts[bo] == null)
						{
							continue;
						}

						if (bu != null && !((!bu.GetIsReadonly() || bu.GetIsKey()) && (m != EvdeFen.Sql.StatementType.INSERT || StringUtil.GetBoolean(bu.GetExtraInfo("iscreateable"), true))))
						{
							continue;
						}

						if (bo > 0 && bc.x() != 0)
						{
							bc.du(",");
						}

						bc.du(ResolveFieldName(StripCustomSuffix, bu, av.FieldNames[bo]));
					}

					aw.du(bc);
					aw.du("\r\n");
				}

				ResultRows.Clear();
				string bv = r.GetConnectionProperty("temporarydirectory");
				string bw = null;
				// bx, by and ca are parallel lists indexed by batch slot: job handle, finished
				// batch id and row count. cf is the next slot to record, cg the number of batches
				// running, cd the batch number and cc the total rows submitted.
				ItemList<BulkJobRequest> bx = new ItemList<BulkJobRequest>();
				ItemList<string> by = new ItemList<string>();
				ItemList<int> ca = new ItemList<int>();
				int cc = 0, cd = 0;
				string ce = r.GetConnectionProperty("_userconnection") + ":batch-";
				int cf = 0, cg = 0;
				// MaxThreads defaults to 5; serial mode limits to one running batch and passes
				// false to CreateBatchJob.
				int ch = StringUtil.GetInteger(r.GetConnectionProperty("MaxThreads"), 5);
				bool ci = true;
				if (!StringUtil.IsNullOrEmpty(r.GetConnectionProperty("BulkAPIConcurrencyMode")) && "serial".Equals(r.GetConnectionProperty("BulkAPIConcurrencyMode").ToLower()))
				{
					ci = false;
					ch = 1;
				}

				// Info#TEMP receives one BatchId, JobId and TableName row per batch, from
				// RecordBatch or CollectBatchResults.
				EvdeFen.Sql.ColumnInfo[] cj = new EvdeFen.Sql.ColumnInfo[]{new EvdeFen.Sql.ColumnInfo("BatchId", 16, 30), new EvdeFen.Sql.ColumnInfo("JobId", 16, 30), new EvdeFen.Sql.ColumnInfo("TableName", 16, 255)};
				CreateTempTable("Info#TEMP", cj, u);
				if (ao.mB() > 0)
				{
					int ck = 0;
					if (ay.Equals("XML"))
					{
						aw.du("<?xml version=\"1.0\" encoding=\"UTF-8\"?><sObjects xmlns=\"http://www.force.com/2009/06/asyncapi/dataload\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\">");
					}

					bool cl = false;
					// cm holds the body length just after the preamble or header of a refilled
					// batch, so the final flush runs only when rows were added. It starts at -1 so
					// the first batch is flushed even when no full batch was reached.
					int cm = -1;
					while (ao.mm())
					{
						ck++;
						cl = false;
						if (ay.Equals("XML"))
						{
							aw.du("<sObject>");
						}

						for (int cn = 0; cn < av.L.Length; cn++)
						{
							// For upserts the externalidcolumn pseudo column is never written as a
							// field; it only supplies the external id field name.
							if (m == EvdeFen.Sql.StatementType.UPSERT && av.FieldNames[cn] != null && av.FieldNames[cn].ToLower().Equals("externalidcolumn"))
							{
								if (ah.Equals("id"))
								{
									ah = ao.Ku(ao.Ke("externalidcolumn"));
								}

								continue;
							}

							if (av.h[cn] == null && av.RelationshipParts[cn] == null)
							{
								continue;
							}

							if (av.h[cn] != null && !((!av.h[cn].GetIsReadonly() || av.h[cn].GetIsKey()) && (m != EvdeFen.Sql.StatementType.INSERT || StringUtil.GetBoolean(av.h[cn].GetExtraInfo("iscreateable"), true))))
							{
								continue;
							}

							string co = null;
							try
							{
								co = ao.Ku(av.Q[cn]);
							}
							catch (Exception du)
							{
								throw new ApiException("BulkRowsManager", StringUtil.GetErrorMessage(du), du);
							}

							if (!StringUtil.IsNullOrEmpty(co))
							{
								// ZIP content types pass BatchIds, so base64 fields become #
								// references to attachment entries; other types format dates and
								// times only.
								co = ax.Contains("ZIP") ? FormatTimeValue(av.h[cn], co, BatchIds) : FormatTimeValue(av.h[cn], co, (ItemList<string>)null);
							}
							else
							{
								co = null;
							}

							bool cp = co == null && av.RelationshipParts[cn] != null && av.h[cn] == null;
							if (cp)
							{
								// A CSV row keeps the field empty, so the fields after it stay under their header.
								aw.du(ay.Equals("CSV") && cl ? "," : "");
								cl = true;
								continue;
							}

							// A non-nullable column of data type 3 with no value is left empty
							// rather than marked null.
							bool cq = co == null && !av.h[cn].GetIsNullable() && av.h[cn].GetDataType() == 3;
							if (cq)
							{
								aw.du(ay.Equals("CSV") && cl ? "," : "");
								cl = true;
								continue;
							}

							// In XML a missing value is written with xsi:nil and a relationship
							// value nests the referenced field inside an sObject element.
							if (ay.Equals("XML"))
							{
								if (co == null)
								{
									aw.du("<").du(av.FieldNames[cn]).du(" xsi:nil=\"true\"/>");
								}
								else
								{
									if (!StringUtil.IsNullOrEmpty(co))
									{
										if (av.RelationshipParts[cn] != null)
										{
											aw.du("<").du(av.RelationshipParts[cn][0]).du("><sObject><").du(av.RelationshipParts[cn][1]).du(">").du(StringUtil.XmlEscape(co)).du("</").du(av.RelationshipParts[cn][1]).du("></sObject></").du(av.RelationshipParts[cn][0]).du(">");
										}
										else
										{
											string cr = av.FieldNames[cn];
											aw.du("<").du(cr).du(">").du(StringUtil.XmlEscape(co)).du("</").du(cr).du(">");
										}
									}
								}
							}
							else
							{
								// In CSV a missing value is written as #N/A, and other values pass
								// through CsvFormatter.y.
								if (ay.Equals("CSV"))
								{
									if (cn > 0 && cl)
									{
										aw.du(",");
									}

									if (co == null)
									{
										aw.du("#N/A");
									}
									else
									{
										if (!StringUtil.IsNullOrEmpty(co))
										{
											aw.du(CsvFormatter.y(co));
										}
									}

									cl = true;
								}
							}
						}

						if (ay.Equals("XML"))
						{
							aw.du("</sObject>");
						}
						else
						{
							aw.du("\r\n");
						}

						// When the batch reaches z rows it is closed and submitted; the job is
						// created on the first submission only.
						if (ck == z)
						{
							if (ay.Equals("XML"))
							{
								aw.du("</sObjects>");
							}

							if (bw == null)
							{
								bw = CreateJob(r, a, ad, h, ax, ah);
							}

							// At the concurrency limit the loop waits for one batch to finish.
							// Unless results are awaited, finished ids are then recorded from slot
							// cf onward, stopping at the first slot still null, so records stay in
							// submission order even when later batches finish first.
							if (cg == ch)
							{
								this.WaitForAnyBatch(bx, by);
								cg--;
								while (!az && cf < cd && by.Bh(cf) != null)
								{
									string cs = by.Bh(cf);
									RecordBatch(cs, ca.Bh(cf), bw, ad, u, v);
									by.p(cf, (string)null);
									cf++;
								}
							}

							cd++;
							// The logging id is the _userconnection value followed by :batch- and
							// the batch number, so a prefix value u1 gives u1:batch-3 for the
							// third batch.
							BulkJobRequest ct = CreateBatchJob(bw, aw.ToString(), ax, bv, z, ce + cd, ci);
							bx.Add(ct);
							by.Add(null);
							ca.Add(ck);
							cc += ck;
							cg++;
							// The body is restarted with the preamble or the CSV header, and cm
							// marks where rows of the next batch begin.
							aw.f(0);
							if (ay.Equals("XML"))
							{
								aw.du("<?xml version=\"1.0\" encoding=\"UTF-8\"?><sObjects xmlns=\"http://www.force.com/2009/06/asyncapi/dataload\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\">");
								cm = aw.x();
							}
							else
							{
								if (ay.Equals("CSV"))
								{
									aw.du(bc).du("\n");
									cm = aw.x();
								}
							}

							ck = 0;
						}
					}

					// Submits the partial last batch: 25000 rows with z at 10000 give two full
					// batches in the loop and a 5000-row batch here.
					if (ay.Equals("XML") && aw.x() > cm)
					{
						aw.du("</sObjects>");
						if (bw == null)
						{
							bw = CreateJob(r, a, ad, h, ax, ah);
						}

						if (cg == ch)
						{
							this.WaitForAnyBatch(bx, by);
							cg--;
							while (!az && cf < cd && by.Bh(cf) != null)
							{
								string cs = by.Bh(cf);
								RecordBatch(cs, ca.Bh(cf), bw, ad, u, v);
								by.p(cf, (string)null);
								cf++;
							}
						}

						cd++;
						BulkJobRequest ct = CreateBatchJob(bw, aw.ToString(), ax, bv, z, ce + cd, ci);
						bx.Add(ct);
						by.Add(null);
						ca.Add(ck);
						cc += ck;
						cg++;
					}
					else
					{
						if (ay.Equals("CSV") && aw.x() > cm)
						{
							if (bw == null)
							{
								bw = CreateJob(r, a, ad, h, ax, ah);
							}

							if (cg == ch)
							{
								this.WaitForAnyBatch(bx, by);
								cg--;
								while (!az && cf < cd && by.Bh(cf) != null)
								{
									string cs = by.Bh(cf);
									RecordBatch(cs, ca.Bh(cf), bw, ad, u, v);
									by.p(cf, (string)null);
									cf++;
								}
							}

							cd++;
							BulkJobRequest ct = CreateBatchJob(bw, aw.ToString(), ax, bv, z, ce + cd, ci);
							bx.Add(ct);
							by.Add(null);
							ca.Add(ck);
							cc += ck;
							cg++;
						}
					}
				}

				// Waits for every batch still running before anything is recorded or counted.
				while (cg > 0)
				{
					this.WaitForAnyBatch(bx, by);
					cg--;
				}

				// Records the ids not yet recorded, from slot cf to the end, and reports the
				// submitted row count cc as affected rows when v is false.
				if (!az)
				{
					try
					{
						for (; cf < by.Ih(); cf++)
						{
							string cs = by.Bh(cf);
							RecordBatch(cs, ca.Bh(cf), bw, ad, u, v);
							by.p(cf, (string)null);
						}
					}
					catch (Exception ev)
					{
						throw new ApiException("Salesforce", StringUtil.GetErrorMessage(ev), ev);
					}

					ResultRows.Clear();
					if (!v)
					{
						ExecutionContext.AddColumn("@affectedrows", string.Concat(cc));
						ExecutionContext.EndRow();
					}
				}
				else
				{
					// Polls the job's batch list every BulkPollingInterval milliseconds, default
					// 500, until each submitted batch is Completed, Failed or Not Processed; ids
					// returned for other batches are ignored. The affected row count then becomes
					// the number of successful rows.
					int cu = StringUtil.GetInteger(r.GetConnectionProperty("BulkPollingInterval"), 500);
					NameDictionary<string, string> cv = new NameDictionary<string, string>();
					foreach (string cw in by.o())
					{
						cv.Nv(cw, cw);
					}

					RequestParams.SetValue("jobid", bw);
					while (cv.j() > 0)
					{
						WaitMilliseconds(cu);
						DataRow2[] cx = ExecutionContext.ExecuteForRows(new JobBatchIdsRequest(), RequestParams);
						DataRow2[] dh = cx;
						int di = dh.Length;
						for (int dj = 0; dj < di; dj++)
						{
							DataRow2 cy = dh[dj];
							string da = cy.GetValue("id");
							if (!cv.ContainsKey(da))
							{
								continue;
							}

							string dc = cy.GetValue("state");
							bool dd = dc.Equals("Completed") || dc.Equals("Failed") || dc.Equals("Not Processed");
							if (dd)
							{
								cv.k(da);
							}
						}
					}

					try
					{
						cc = CollectBatchResults(by, bw, ay, ad, u, v);
					}
					catch (Exception ex)
					{
						throw new ApiException("Salesforce", StringUtil.GetErrorMessage(ex), ex);
					}

					ResultRows.Clear();
					if (!v)
					{
						ExecutionContext.AddColumn("@affectedrows", string.Concat(cc));
						ExecutionContext.EndRow();
					}
				}
			}

			bool de = d;
			return de;
		}

		/// <summary>
		/// Runs e.GG and then e.k for table a with columns d, wrapping a failure of either step in
		/// ApiException.
		/// </summary>
		private static void CreateTempTable(string a, EvdeFen.Sql.ColumnInfo[] d, AuditSession e)
		{
			try
			{
				e.GG(a);
			}
			catch (Exception m)
			{
				throw new ApiException("", ExceptionMessages.j(m));
			}

			try
			{
				e.k(a, d);
			}
			catch (Exception q)
			{
				throw new ApiException("", ExceptionMessages.j(q));
			}
		}

		/// <summary>
		/// True for a name with __r. whose first dot closes the __r part and is followed by more
		/// text: Owner__r.Name has __r. at index 5 and its first dot at 8, so it qualifies. It is
		/// also true when StringUtil.YJ gives two parts for '.' and the first part differs from
		/// table name d ignoring case. A null name is false.
		/// </summary>
		public static bool IsRelationshipField(string a, string d)
		{
			bool m;
			if (a == null)
			{
				m = false;
			}
			else
			{
				string[] e = StringUtil.YJ(a, true, '.');
				bool h = a.IndexOf("__r.") > 0 && a.IndexOf("__r.") + 3 == a.IndexOf(".") && a.Length > a.IndexOf(".") + 1;
				h = h || e.Length == 2 && !StringUtil.EqualsIgnoreCase(e[0], d);
				m = h;
			}

			return m;
		}

		/// <summary>
		/// Only statements that carry a SELECT part count as DML here; insert, delete, update and
		/// upsert are tested in that order, and anything else is UNKNOWN.
		/// </summary>
		protected internal EvdeFen.Sql.StatementType GetStatementType()
		{
			EvdeFen.Sql.StatementType a = EvdeFen.Sql.StatementType.UNKNOWN;
			if (ParsedStatement.GetInsert() != null && ParsedStatement.GetInsert().GetSelect() != null)
			{
				a = EvdeFen.Sql.StatementType.INSERT;
			}
			else
			{
				if (ParsedStatement.GetDelete() != null && ParsedStatement.GetDelete().GetSelect() != null)
				{
					a = EvdeFen.Sql.StatementType.DELETE;
				}
				else
				{
					if (ParsedStatement.GetUpdate() != null && ParsedStatement.GetUpdate().GetSelect() != null)
					{
						a = EvdeFen.Sql.StatementType.UPDATE;
					}
					else
					{
						if (ParsedStatement.GetUpsert() != null && ParsedStatement.GetUpsert().GetSelect() != null)
						{
							a = EvdeFen.Sql.StatementType.UPSERT;
						}
					}
				}
			}

			EvdeFen.Sql.StatementType d = a;
			return d;
		}

		/// <summary>
		/// Returns the table of the same SELECT part, which RunBulkDml and ExecuteBulkStatement
		/// open as the row source; the target object comes from the statement's own table name.
		/// </summary>
		protected internal string GetStatementTableName()
		{
			string a = null;
			if (ParsedStatement.GetInsert() != null && ParsedStatement.GetInsert().GetSelect() != null)
			{
				a = ParsedStatement.GetInsert().GetSelect().GetTableName();
			}
			else
			{
				if (ParsedStatement.GetDelete() != null && ParsedStatement.GetDelete().GetSelect() != null)
				{
					a = ParsedStatement.GetDelete().GetSelect().GetTableName();
				}
				else
				{
					if (ParsedStatement.GetUpdate() != null && ParsedStatement.GetUpdate().GetSelect() != null)
					{
						a = ParsedStatement.GetUpdate().GetSelect().GetTableName();
					}
					else
					{
						if (ParsedStatement.GetUpsert() != null && ParsedStatement.GetUpsert().GetSelect() != null)
						{
							a = ParsedStatement.GetUpsert().GetSelect().GetTableName();
						}
					}
				}
			}

			string d = a;
			return d;
		}

		protected internal EvdeFen.Sql.ColumnInfo[] GetColumnInfos(string a)
		{
			EvdeFen.Sql.ColumnInfo[] d = ConnectionStringParser2.j(Connection, a);
			return d;
		}

		protected internal string GetConnectionObjectName()
		{
			string a = Connection.GetConnectionProperty("connectionobject");
			return a;
		}

		/// <summary>
		/// Uses HH:mm:ss as the pattern for type code 17 values.
		/// </summary>
		protected internal static string FormatTimeValue(EvdeFen.Sql.ColumnInfo a, string d, ItemList<string> e)
		{
			string h = FormatValueForBulk(a, d, "HH:mm:ss", e);
			return h;
		}

		/// <summary>
		/// Type code 6 values are reformatted with an empty pattern, 5 with yyyy-MM-dd and 17 with
		/// pattern e. When a list h is given, base64 fields become # references: a value for which
		/// StringUtil.cc is true is added as is and referenced by its file name, so C:/tmp/a.pdf
		/// gives #a.pdf; otherwise requestN.txt, with N the list count before adding, is added with
		/// the value after ||. A null column leaves the value unchanged.
		/// </summary>
		protected internal static string FormatValueForBulk(EvdeFen.Sql.ColumnInfo a, string d, string e, ItemList<string> h)
		{
			if (a != null)
			{
				int m = a.GetDataType();
				if (m == 6)
				{
					DateValue q = DateValue.j(d, false, true);
					d = q.ae("");
				}
				else
				{
					if (m == 5)
					{
						DateValue q = DateValue.j(d, false, true);
						d = q.ae("yyyy-MM-dd");
					}
					else
					{
						if (m == 17)
						{
							DateValue q = DateValue.j(d, false, true);
							d = q.ae(e);
						}
						else
						{
							if (h != null && a.GetExtraInfo("int_dstype").Equals("xsd:base64Binary"))
							{
								if (StringUtil.cc(d))
								{
									h.Add(d);
									string p = d.Replace("/", "\\");
									d = "#" + p.Substring(p.LastIndexOf("\\") + 1);
								}
								else
								{
									StringUtil.Ac(d);
									string r = "request" + h.Ih() + ".txt";
									h.Add(r + "||" + d);
									d = "#" + r;
								}
							}
						}
					}
				}
			}

			string u = d;
			return u;
		}

		protected internal bool HasJoins()
		{
			bool a;
			if (ParsedStatement.GetSelect() != null && ParsedStatement.GetSelect().GetJoins() != null && ParsedStatement.GetSelect().GetJoins().Size() > 0)
			{
				a = true;
			}
			else
			{
				a = false;
			}

			return a;
		}

		/// <summary>
		/// Returns the LIMIT as text for SELECT statements with a limit of 0 or more, such as "10"
		/// for LIMIT 10, and an empty string otherwise.
		/// </summary>
		protected internal string GetQueryLimit()
		{
			string a = "";
			if (ParsedStatement.GetStatement() is EvdeFen.Sql.SqlQueryStatement)
			{
				if (ParsedStatement.GetStatement() is EvdeFen.Sql.SqlSelectStatement && ((EvdeFen.Sql.SqlQueryStatement)ParsedStatement.GetStatement()).GetLimit() >= 0)
				{
					a = string.Concat(((EvdeFen.Sql.SqlQueryStatement)ParsedStatement.GetStatement()).GetLimit());
				}
			}

			string d = a;
			return d;
		}

		/// <summary>
		/// Falls back to the OTHER: prefixed key when the plain key has no value.
		/// </summary>
		public static string GetExtraInfoOrOther(EvdeFen.Sql.ColumnInfo a, string d)
		{
			string e = a.GetExtraInfo(d);
			if (e == null)
			{
				e = a.GetExtraInfo("OTHER:" + d);
			}

			string h = e;
			return h;
		}

		/// <summary>
		/// Any failure while expanding the asterisk keeps the original parser, so the query still
		/// runs with SELECT *.
		/// </summary>
		private EvdeFen.Sql.SqlParser ExpandAsterisk(EvdeFen.Sql.SqlParser a)
		{
			EvdeFen.Sql.SqlParser e;
			try
			{
				e = QueryRewriter.g(a, new AsteriskColumnExpander().V((IAuditContext)Connection, a));
			}
			catch (Exception)
			{
				e = a;
			}

			return e;
		}

		/// <summary>
		/// Repeats StringUtil.x(this, 50, true) until Clock.M() reaches the deadline of its
		/// starting value plus a.
		/// </summary>
		public void WaitMilliseconds(int a)
		{
			long d = Clock.M() + a;
			while (Clock.M() < d)
			{
				StringUtil.x(this, 50, true);
			}
		}

		/// <summary>
		/// The internal table name is looked up only when a is true, or phantom tables are enabled
		/// and e is a phantom table; otherwise, and when no internal info exists, e is returned
		/// unchanged.
		/// </summary>
		public static string ResolveTableName(bool a, EvdeFen.Sql.IDataConnection d, string e)
		{
			bool h = StringUtil.QY(d.GetConnectionProperty("PhantomTables"), false);
			if (a || h && PhantomTableProvider.IsPhantomTable(e))
			{
				EvdeFen.Sql.TableInfo m = ConnectionStringParser2.O(d, (string)null, (string)null, e, true, false);
				if (m != null && m.GetExtraInfo("internal") != null)
				{
					string q = m.GetExtraInfo("internal");
					return q;
				}
			}

			return e;
		}

		/// <summary>
		/// Only when a is true is the column looked up in the table metadata, and its internal name
		/// replaces h when present.
		/// </summary>
		public static string ResolveColumnName(bool a, EvdeFen.Sql.IDataConnection d, string e, string h)
		{
			if (a)
			{
				TableMetadata m = ConnectionStringParser2.p(d, (string)null, (string)null, e);
				int q = m.W(h, (string)null);
				if (q > -1)
				{
					EvdeFen.Sql.ColumnInfo r = m.W(h);
					if (r.GetExtraInfo("internal") != null)
					{
						string u = r.GetExtraInfo("internal");
						return u;
					}
				}
			}

			return h;
		}

		/// <summary>
		/// Like ResolveColumnName but on metadata already loaded; null metadata returns the name
		/// unchanged.
		/// </summary>
		public static string ResolveReportColumn(bool a, TableMetadata d, string e)
		{
			if (a && d != null)
			{
				int h = d.W(e, (string)null);
				if (h > -1)
				{
					EvdeFen.Sql.ColumnInfo m = d.Q(h);
					if (m.GetExtraInfo("internal") != null)
					{
						string q = m.GetExtraInfo("internal");
						return q;
					}
				}
			}

			return e;
		}

		/// <summary>
		/// With column info, the internal name is used only when a is true and the value is set,
		/// otherwise the column's own name; without info, such as for relationship paths, the given
		/// name e is used.
		/// </summary>
		public static string ResolveFieldName(bool a, EvdeFen.Sql.ColumnInfo d, string e)
		{
			string h;
			if (d != null)
			{
				if (a && d.GetExtraInfo("internal") != null)
				{
					h = d.GetExtraInfo("internal");
				}
				else
				{
					h = d.GetColumnName();
				}
			}
			else
			{
				h = e;
			}

			return h;
		}

		/// <summary>
		/// The suffix test is case-sensitive, so Amount__c is custom while Amount__C is not; null
		/// is false.
		/// </summary>
		public static bool IsCustomFieldName(string a)
		{
			string[] d = new string[]{"__c", "__s", "__r"};
			if (a != null)
			{
				foreach (string e in d)
				{
					if (a.EndsWith(e))
					{
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// The exact text "true" in isaddresscompoundfield marks an address; otherwise the
		/// compoundfieldtype info is returned, possibly null.
		/// </summary>
		public static string GetCompoundFieldType(EvdeFen.Sql.ColumnInfo a)
		{
			string d = a.GetExtraInfo("isaddresscompoundfield");
			string e;
			if ("true".Equals(d))
			{
				e = "address";
			}
			else
			{
				e = a.GetExtraInfo("compoundfieldtype");
			}

			return e;
		}

		public static string GetUniqueName(ItemList<string> a, string d)
		{
			string e = GetUniqueNameWithSuffix(a, d, d);
			return e;
		}

		/// <summary>
		/// The list is searched with lowercased names, so it must hold lowercase entries. The
		/// fallback e is tried first, then the original name plus 1, 2 and so on: with name and
		/// name1 taken, Name with fallback Name gives Name2.
		/// </summary>
		public static string GetUniqueNameWithSuffix(ItemList<string> a, string d, string e)
		{
			int h = 1;
			string m = d;
			if (a.Contains(d.ToLower()))
			{
				d = e;
				while (a.Contains(d.ToLower()))
				{
					d = m + h++;
				}
			}

			string q = d;
			return q;
		}

		/// <summary>
		/// Keys are lowercased column names. A NULL literal maps to an empty string, an evaluatable
		/// expression to its text and any other expression to null, so callers can tell an explicit
		/// null from a computed value.
		/// </summary>
		protected internal NameDictionary<string, string> GetColumnValues(EvdeFen.Sql.SqlStatement a)
		{
			NameDictionary<string, string> d = new NameDictionary<string, string>();
			foreach (EvdeFen.Sql.SqlColumn e in a.GetColumns())
			{
				string h = e.GetColumnName().ToLower();
				if (!e.IsValueNull())
				{
					if (e.GetValueExpr() != null)
					{
						if (e.GetValueExpr().IsEvaluatable())
						{
							d.Nv(h, e.GetValueExpr().Evaluate().GetValueAsString(""));
						}
						else
						{
							d.Nv(h, null);
						}
					}
					else
					{
						d.Nv(h, null);
					}
				}
				else
				{
					d.Nv(h, "");
				}
			}

			NameDictionary<string, string> m = d;
			return m;
		}

		/// <summary>
		/// Descends only through AND conditions, so ids under an OR are not collected. Only IN and
		/// equality criteria on the id column, ignoring case, add values to list a.
		/// </summary>
		protected internal void CollectIdFilters(ItemList<string> a, string d, EvdeFen.Sql.SqlExpression e)
		{
			if (e is EvdeFen.Sql.SqlCondition)
			{
				EvdeFen.Sql.SqlCondition h = (EvdeFen.Sql.SqlCondition)e;
				EvdeFen.Sql.SqlLogicalOperator m = h.GetLogicOp();
				if (m == EvdeFen.Sql.SqlLogicalOperator.And)
				{
					CollectIdFilters(a, d, h.GetLeft());
					CollectIdFilters(a, d, h.GetRight());
				}
			}
			else
			{
				if (e is EvdeFen.Sql.SqlCriteria)
				{
					EvdeFen.Sql.SqlCriteria q = (EvdeFen.Sql.SqlCriteria)e;
					EvdeFen.Sql.ComparisonType r = q.GetOperator();
					if (r == EvdeFen.Sql.ComparisonType.IN || r == EvdeFen.Sql.ComparisonType.EQUAL)
					{
						ColumnNameHolder u = new ColumnNameHolder();
						ColumnNameHolder v = new ColumnNameHolder();
						if (ConnectionStringParser2.X(q, (ColumnRef)u, (ColumnRef)v, ConnectionStringParser2.V(ExecutionContext, d), r, "") && StringUtil.EqualsIgnoreCase(u.Na().GetColumnName(), "id"))
						{
							if (r == EvdeFen.Sql.ComparisonType.IN)
							{
								a.x(v.Nr());
							}
							else
							{
								string[] w = StringUtil.dL(v.mz(), ",");
								if (a != null && w.Length > 0)
								{
									StringUtil.dC(a, w);
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// The iterator id is computed and stored in RequestParams, where StartBulkQuery and
		/// CloseIterator read it; when a handle is already stored under it, its job becomes
		/// CurrentOperation, otherwise CurrentOperation is left as it was.
		/// </summary>
		protected internal void RestoreIterator()
		{
			IteratorStateStore a = (IteratorStateStore)ExecutionContext.GetObject("statestore");
			string d = ConnectionStringParser2.wx(ExecutionContext, RequestParams);
			RequestParams.SetValue("iteratorid", d);
			SalesforceStatementProcessor.IteratorHandle e = (SalesforceStatementProcessor.IteratorHandle)a.NF(d);
			if (e != null)
			{
				this.CurrentOperation = e.Job;
			}
		}

		/// <summary>
		/// BulkQueryTimeout is read in minutes, default 20, and converted to seconds, so 20 becomes
		/// 1200. The new handle is stored under the current iteratorid so later calls can find the
		/// running job.
		/// </summary>
		protected internal void StartBulkQuery(ICommand a)
		{
			string d = RequestParams.GetValue("batchdownloaddir");
			this.CurrentOperation = ExecutionContext.BJ(a, RequestParams);
			this.CurrentOperation.dl(1);
			int e = StringUtil.GetInteger(ExecutionContext.GetInput("BulkQueryTimeout"), 20) * 60;
			this.CurrentOperation.dd(e);
			this.CurrentOperation.dP(15);
			ConnectionStore h = (IteratorStateStore)ExecutionContext.GetObject("statestore");
			SalesforceStatementProcessor.IteratorHandle m = new SalesforceStatementProcessor.IteratorHandle(this.CurrentOperation, d);
			h.KP(RequestParams.GetValue("iteratorid"), m);
		}

		/// <summary>
		/// When CurrentOperation.lY() is true, lq is called and a row is ended. An ApiException
		/// there triggers iterator cleanup and removal of the stored handle, each ignoring its own
		/// ApiException, before the original error is rethrown. The page provider then receives the
		/// next page number as text, so page 0 gives "1".
		/// </summary>
		protected internal void FetchNextPage(int a)
		{
			if (this.CurrentOperation.lY())
			{
				try
				{
					this.CurrentOperation.lq();
				}
				catch (ApiException)
				{
					try
					{
						this.CloseIterator();
					}
					catch (ApiException)
					{
					}

					try
					{
						string h = RequestParams.GetValue("iteratorid");
						((ConnectionStore)ExecutionContext.GetObject("statestore")).Nt(h);
					}
					catch (ApiException)
					{
					}

					throw;
				}

				ExecutionContext.EndRow();
			}

			PageProvider m = (PageProvider)ExecutionContext.GetObject("pageprovider");
			m.au(string.Concat(a + 1));
		}

		/// <summary>
		/// A stored handle releases the job and its download directory, ignoring any error; without
		/// one only CurrentOperation.lJ() is called.
		/// </summary>
		protected internal void CloseIterator()
		{
			ConnectionStore a = (IteratorStateStore)ExecutionContext.GetObject("statestore");
			SalesforceStatementProcessor.IteratorHandle d = (SalesforceStatementProcessor.IteratorHandle)a.NF(RequestParams.GetValue("iteratorid"));
			if (d != null)
			{
				try
				{
					d.Release();
				}
				catch (Exception)
				{
				}
			}
			else
			{
				this.CurrentOperation.lJ();
			}
		}

		/// <summary>
		/// FieldNames and RelationshipParts are sized by InitializeArrays from h.Length and filled
		/// per index by MapColumn, then read by AppendSObject and ExecuteBulkStatement. An index
		/// where both h and RelationshipParts are null is skipped by those readers.
		/// </summary>
		private sealed class ColumnValueMapper : ColumnMapping
		{
			public string[] FieldNames;

			public string[][] RelationshipParts;

			public string StatementTableName;

			public ColumnValueMapper(SalesforceTable a, EvdeFen.Sql.SqlParser d, EvdeFen.Sql.IDataConnection e)
				: base(a, d, e, true)
			{
				// Kept so IsRelationshipField can tell Contact.Name on table Contact, a qualified
				// own column, from a path into another object.
				StatementTableName = d.GetStatement().GetTableName();
			}

			public override void InitializeArrays()
			{
				FieldNames = new string[h.Length];
				RelationshipParts = new string[h.Length][];
			}

			/// <summary>
			/// A known column maps to its internal name or, failing that, L[a]. A relationship path
			/// is split at its first dot into relationship and field, and externalidcolumn keeps
			/// its name; any other name leaves FieldNames[a] null.
			/// </summary>
			public override void MapColumn(int a)
			{
				string d = L[a];
				if (h[a] != null)
				{
					RelationshipParts[a] = null;
					FieldNames[a] = h[a].GetExtraInfo("internal") != null ? h[a].GetExtraInfo("internal") : d;
				}
				else
				{
					if (SalesforceStatementProcessor.IsRelationshipField(d, StatementTableName))
					{
						RelationshipParts[a] = new string[2];
						RelationshipParts[a][0] = StringHelper.S(d, 0, d.IndexOf('.'));
						RelationshipParts[a][1] = StringHelper.W(d, RelationshipParts[a][0].Length + 1);
						FieldNames[a] = d;
					}
					else
					{
						if (d.ToLower().Equals("externalidcolumn"))
						{
							RelationshipParts[a] = null;
							FieldNames[a] = d;
						}
						else
						{
							RelationshipParts[a] = null;
						}
					}
				}
			}
		}

		/// <summary>
		/// Stored under an iterator id so a bulk query job can be resumed across calls; Release
		/// calls the job's lJ and then StringUtil.cs on the download directory.
		/// </summary>
		private sealed class IteratorHandle : IIteratorState
		{
			public readonly BulkJobRequest Job;

			public readonly string DownloadDirectory;

			public IteratorHandle(BulkJobRequest a, string d)
			{
				Job = a;
				DownloadDirectory = d;
			}

			public void Release()
			{
				Job.lJ();
				StringUtil.cs(DownloadDirectory);
			}
		}
	}
}
