/*
 * Runs a SQL SELECT or stored-procedure call against HubSpot's REST API and streams the JSON
 * results out as rows. Select records the request on the shared start object (url, repeat paths,
 * paired parameter names and values) and sends it with this object as the callback target. It then
 * keeps following offsets while no row has been produced yet. ProcessRow handles each record it
 * receives: it adds column-name aliases, copies in constant criteria values, writes the row and
 * stores the next-page marker as rows@next or as a queued page. Counters and offsets such as rows,
 * limit, nextOffset and propertyData are shared between request building and the row callbacks, so
 * Select must set them before records arrive.
 */
using System;
using System.Text;
using EvdeFen.Sql;
namespace EvdeFen.Sql.HubSpot {
using HubSpotActionKeys=ActionLookup.HubSpotActionKeys;

 class HubSpotSelect : HubSpotBase, IRequestHandler, Tracker {

	/// <summary>
	/// Query columns from the query builder; for property-history tables,
	/// ProcessPropertiesHistoryTables appends the parent table's property columns to this list.
	/// </summary>
	private ArrayList<ColumnInfo> columns;
	/// <summary>
	/// Name-to-index map of a record; on mapping passes, lowercase column-name keys are added that
	/// point at the same indexes as the JSON-derived keys.
	/// </summary>
	private NameIndexMap outerNames;
	/// <summary>
	/// Column that receives each analytics breakdown value. Only BuildAnalyticsUrl sets it, and
	/// ProcessRow writes breakdown columns only when it is non-null.
	/// </summary>
	private string propertyName;
	private bool isBreakDownDate;
	private PageProvider pageProvider;
	/// <summary>
	/// Last deal id seen. History records without a dealId inherit it, so each version row stays
	/// tied to its deal; lastCompanyId does the same for companies.
	/// </summary>
	private string lastDealId;
	private string lastCompanyId;
	/// <summary>
	/// Criteria values, such as list id, form guid or email, that ApplyAllProperties copies into
	/// every output row.
	/// </summary>
	private HashMap<string,string> constantValues=new HashMap<string,string>();
	/// <summary>
	/// True until the first record has had its column aliases added; CompanyContacts remaps every
	/// record regardless of this flag.
	/// </summary>
	private bool mapColumnsPending=true;
	/// <summary>
	/// Row cap from the SQL LIMIT. Zero or less means no cap, which is why the checks read
	/// rows&lt;limit || limit&lt;=0.
	/// </summary>
	private int limit=0;
	/// <summary>
	/// Rows emitted during this call. The follow-up offset loop in Select continues only while this
	/// is still 0.
	/// </summary>
	private int processedCount=0;
	/// <summary>
	/// Running row total across pages; on continued requests it is seeded from the first token of
	/// rows@next.
	/// </summary>
	private int rows=0;
	/// <summary>
	/// Value of the response's total field, read once while still 0. When it is positive,
	/// ProcessRow can queue the next page even without has-more.
	/// </summary>
	private int totalCount=0;
	/// <summary>
	/// Page size for the action from ActionLookup. A negative value means no limit parameter is
	/// sent.
	/// </summary>
	private int pageSize=0;
	/// <summary>
	/// List id taken from the query row for ListMemberships; ProcessRow drops records that belong
	/// to other lists.
	/// </summary>
	private string listId="";
	/// <summary>
	/// Offset for the next follow-up request, set from a response. Null or empty ends the loop in
	/// Select.
	/// </summary>
	private string nextOffset="";
	private HubSpotActionKeys action=HubSpotActionKeys.None;
	/// <summary>
	/// Full metadata column set for the table. It is used to add column aliases, to collect batch
	/// property names and to wrap picklist values.
	/// </summary>
	private ColumnInfo[] allColumns=null;
	/// <summary>
	/// Maps a property's select name to its column name so that SetColumnData can rewrite
	/// propertyname values in history rows.
	/// </summary>
	protected internal HashMap<string,string> propertyData=new HashMap<string,string>();
	/// <summary>
	/// Limits on the encoded property-list length and on the column count; exceeding either one
	/// sends Select down the split-request path.
	/// </summary>
	private int maxUrlLength=7500;
	private int maxProperties=250;
	/// <summary>
	/// Text that each property chunk starts with in SplitPropertyParameters.
	/// </summary>
	private string propertiesPrefix="";

 /// <summary>
 /// For SELECT, builds and sends the request, then re-sends with each new offset. For a stored
 /// procedure, it handles only ContactStatistics and writes at most one row. Several branches
 /// return early after delegating to HubSpotGetSelector or SplitProperties, which skips all the
 /// later setup.
 /// </summary>
 public void Select(IResponseWrapper responseWrapper) {
	// Runs before anything reads the inherited members such as start, row, table and queryBuilder.
	Initialize(responseWrapper);
	this.SetWrappers();
	this.pageProvider=(PageProvider)responseWrapper.GetWrapper("pageprovider");
	string pageAndContactProperties;
	string dealProperties;
	string companyProperties;
	string ticketProperties;
	bool isSelect=this.statement.GetStatementType()==StatementType.SELECT;
	if(isSelect){
		ValidateTable();
		// A non-empty rows@next means a continuation request; below it is split on "|" into the
		// rows so far and the offset.
		bool hasNextRows=!StringUtility.IsNullOrEmpty(responseWrapper.Get("rows@next"));
		if(hasNextRows){
			queryBuilder.SetNextRows(responseWrapper.Get("rows@next"));
		}
		queryBuilder.SetCriteria(sqlQuery);
		bool membership=this.connection.GetConnectionPropertyBool("ShowListMemberships",true);
		queryBuilder.SetShowListMemberships(membership);
		// The criteria, the next-rows marker and the membership flag are all set before this call,
		// which produces the url and the action read next.
		queryBuilder.SetCriteriaAndUrl();
		url=queryBuilder.GetUrl();
		action=queryBuilder.GetAction();
		// Optional per-object property files. When one is set for the matching action, its names
		// replace the list derived from the selected columns.
		pageAndContactProperties=this.connection.GetConnectionProperty("ContactPropertiesFile");
		dealProperties=this.connection.GetConnectionProperty("DealPropertiesFile");
		companyProperties=this.connection.GetConnectionProperty("CompanyPropertiesFile");
		ticketProperties=this.connection.GetConnectionProperty("TicketPropertiesFile");
		bool isNone=action==HubSpotActionKeys.None;
		if(!isNone){
			// ValidateID is true only for Owners or Workflows with no query criteria; such queries
			// are handed wholly to HubSpotGetSelector.
			bool criteriaIsID=ValidateID(action,url,this.statement.GetStatement());
			if(criteriaIsID){
				new HubSpotGetSelector().Select(action,row,start,table,queryBuilder.GetQueryColumns());
				return;
			}
			string offsetName=ActionLookup.GetOffsetParameter(action);
			SetFormSubmissionMode(table,this.connection,start,queryBuilder.HasFormSubmissionColumns());
			string repeat=ActionLookup.GetRepeatCollection(action);
			this.columns=queryBuilder.GetColumns();
			// Property-history tables build their own per-property repeat paths. If no property
			// column qualifies, nothing is requested.
			bool history=JavaString.EqualsIgnoreCase(table,"ContactPropertiesHistory") || JavaString.EqualsIgnoreCase(table,"dealpropertieshistory") || JavaString.EqualsIgnoreCase(table,"companypropertieshistory");
			if(history){
				ProcessPropertiesHistoryTables(repeat);
				if(start.GetCount("propertyrepeatelement")==0){
					return;
				}
			}
			else{
				start.Set("repeatelement",repeat);
			}
			allColumns=HubSpotMetadata.GetColumns(responseWrapper,table);
			foreach(ColumnInfo col in columns) {
				// Each aggregate column registers its repeat-relative path and its name as a pair;
				// CompanyContacts uses the alternative path.
				string xpath=action==HubSpotActionKeys.CompanyContacts?col.GetExtraInfo("other:alternativerelativexpath"):col.GetExtraInfo("other:relativexpath");
				bool isAggregate=StringUtility.ToBool(col.GetExtraInfo("other:isaggregate"),false);
				if(isAggregate){
					start.Set("aggregatexpaths#",repeat+xpath);
					start.Set("aggregatenames#",col.GetColumnName());
				}
			}
			// DealStages asks for dealstage both as a property and with its history, and turns
			// associations off.
			bool propertiesSelected=StringUtility.EqualsIC(table,"DealStages");
			if(propertiesSelected){
				start.Set("paramnames#","includeAssociations");
				start.Set("paramvalues#","false");
				start.Set("paramnames#","propertiesWithHistory");
				start.Set("paramvalues#","dealstage");
				start.Set("paramnames#","property");
				start.Set("paramvalues#","dealstage");
			}
			else{
				bool isContactAction=action==HubSpotActionKeys.AllContacts || action==HubSpotActionKeys.RecentContacts || action==HubSpotActionKeys.SearchContacts
				 || action==HubSpotActionKeys.RecentlyCreatedContacts || action==HubSpotActionKeys.ContactsByUtk || action==HubSpotActionKeys.ListContacts;
				// Actions that take a property list. All other actions go to the batch, pipeline
				// or analytics handling further down.
				bool timeframe=isContactAction
				 || action==HubSpotActionKeys.AllDeals || action==HubSpotActionKeys.AllCompanies || action==HubSpotActionKeys.RecentlyModifiedDeals
				 || action==HubSpotActionKeys.RecentlyCreatedDeals || action==HubSpotActionKeys.CompanyContacts || action==HubSpotActionKeys.LineItems
				 || action==HubSpotActionKeys.RecentlyModifiedCompanies || action==HubSpotActionKeys.RecentlyCreatedCompanies || action==HubSpotActionKeys.DealsWithHistory
				 || action==HubSpotActionKeys.AllTickets || action==HubSpotActionKeys.SearchDeals || action==HubSpotActionKeys.BatchReadObjects
				 || action==HubSpotActionKeys.CompaniesWithHistory;
				if(timeframe){
					// Only these actions also request associations.
					bool propLimit=action==HubSpotActionKeys.AllDeals || action==HubSpotActionKeys.AllTickets || action==HubSpotActionKeys.SearchDeals
					 || action==HubSpotActionKeys.BatchReadObjects;
					if(propLimit){
						start.Set("paramnames#","includeAssociations");
						start.Set("paramvalues#","true");
					}
					// Name of the repeated property parameter: "properties" for the All*, search
					// and batch actions, "propertiesWithHistory" for the with-history actions,
					// otherwise "property". The recently modified or created deal and company
					// actions switch to "properties" further down.
					string proplisttype="property";
					if(action==HubSpotActionKeys.AllDeals || action==HubSpotActionKeys.AllCompanies || action==HubSpotActionKeys.AllTickets
						|| action==HubSpotActionKeys.SearchDeals || action==HubSpotActionKeys.BatchReadObjects){
						proplisttype="properties";
					}
					else{
						if(action==HubSpotActionKeys.DealsWithHistory || action==HubSpotActionKeys.CompaniesWithHistory){
							proplisttype="propertiesWithHistory";
						}
					}
					if(queryBuilder.IsShowMemberships()){
						start.Set("paramnames#","showListMemberships");
						start.Set("paramvalues#","true");
					}
					// A properties file takes precedence over the selected columns, and only the
					// first matching object type applies.
					if(!StringUtility.IsNullOrEmpty(pageAndContactProperties) && isContactAction){
						ProcessPropertiesList(pageAndContactProperties,proplisttype);
					}
					else if(!StringUtility.IsNullOrEmpty(dealProperties) && action==HubSpotActionKeys.AllDeals){
						ProcessPropertiesList(dealProperties,proplisttype);
					}
					else if(!StringUtility.IsNullOrEmpty(companyProperties) && action==HubSpotActionKeys.AllCompanies){
						ProcessPropertiesList(companyProperties,proplisttype);
					}
					else if(!StringUtility.IsNullOrEmpty(ticketProperties) && action==HubSpotActionKeys.AllTickets){
						ProcessPropertiesList(ticketProperties,proplisttype);
					}
					else{
						bool isMultiTimeFrameDataRequest=action==HubSpotActionKeys.RecentlyModifiedDeals || action==HubSpotActionKeys.RecentlyCreatedDeals
						 || action==HubSpotActionKeys.RecentlyModifiedCompanies || action==HubSpotActionKeys.RecentlyCreatedCompanies;
						if(isMultiTimeFrameDataRequest){
							proplisttype="properties";
						}
						// The full encoded list is built first just to measure it. Any column with
						// a select name contributes "&name=value", and more than maxProperties
						// columns forces the split even when the text is short.
						StringBuilder output=new StringBuilder();
						ArrayList<ColumnInfo> outputLookup=new ArrayList<ColumnInfo>();
						foreach(ColumnInfo column in columns){
							bool hasSelectName=!StringUtility.IsNullOrEmpty(column.GetExtraInfo("other:selectname"));
							if(hasSelectName){
								output.Append("&"+proplisttype+"="+column.GetExtraInfo("other:selectname"));
								outputLookup.Add(column);
							}
						}
						bool shouldSplit=output.Length>=maxUrlLength || this.columns.Size()>maxProperties;
						if(!shouldSplit){
							// The list is small enough, so each selected property becomes its own
							// parameter pair on a single request.
							foreach(ColumnInfo column in columns){
								bool hasSelectName=!StringUtility.IsNullOrEmpty(column.GetExtraInfo("other:selectname"));
								if(hasSelectName){
									start.Set("paramnames#",proplisttype);
									start.Set("paramvalues#",column.GetExtraInfo("other:selectname"));
								}
							}
						}
						else{
							// Deal and company history split the list across several URLs; other
							// tables hand off to HubSpotGetSelector along with propertyData.
							// Either way, Select returns at this point.
							bool isHistory=StringUtility.EqualsIC(table,"DealPropertiesHistory") || StringUtility.EqualsIC(table,"CompanyPropertiesHistory");
							if(isHistory){
								SplitProperties(responseWrapper,url,outputLookup,proplisttype);
							}
							else{
								new HubSpotGetSelector().Select(action,row,start,table,queryBuilder.GetQueryColumns(),propertyData);
							}
							return;
						}
					}
				}
				else{
					bool isBatch=action==HubSpotActionKeys.ContactsBatchById || action==HubSpotActionKeys.ListMemberships
					 || action==HubSpotActionKeys.ContactsByEmailBatch;
					// Batch actions derive property names from the static paths of all metadata
					// columns, not only the selected ones.
					if(isBatch){
						start.Set("paramnames#","showListMemberships");
						start.Set("paramvalues#","true");
						foreach(ColumnInfo column in allColumns) {
							bool hasStaticXpath=!StringUtility.IsNullOrEmpty(column.GetExtraInfo("other:staticxpath"));
							if(hasStaticXpath){
								string staticXpath=column.GetExtraInfo("other:staticxpath");
								bool isContactToCompanyStaticXpath=action==HubSpotActionKeys.ContactsByEmailBatch && staticXpath.StartsWith("/json/contacts");
								if(isContactToCompanyStaticXpath){
									// Drops the leading "/json/contacts" (14 characters) and keeps
									// the rest under "/json"; for example
									// "/json/contacts/properties/email/value" becomes
									// "/json/properties/email/value".
									staticXpath="/json"+JavaString.Substring(staticXpath,14);
								}
								bool hasNonIdStaticXpath=staticXpath.Contains("/properties");
								if(hasNonIdStaticXpath){
									start.Set("paramnames#","property");
									// Takes the text between "/properties/" and the last slash;
									// "/json/properties/email/value" yields "email".
									start.Set("paramvalues#",JavaString.Substring(staticXpath,staticXpath.IndexOf("/properties")+12,staticXpath.LastIndexOf('/')));
								}
							}
						}
						bool isListMemberships=action==HubSpotActionKeys.ListMemberships;
						if(isListMemberships){
							// Remembered so ProcessRow can skip records from other lists.
							listId=row.Get("listid");
						}
					}
					else{
						bool isCloseableDealsWithProps=action==HubSpotActionKeys.DealPipelines;
						if(isCloseableDealsWithProps){
							start.Set("paramnames#","includeProperties");
							start.Set("paramvalues#","true");
						}
						else{
							if(action==HubSpotActionKeys.Analytics){
								url=BuildAnalyticsUrl(this.statement,url);
							}
						}
					}
				}
			}
			// Comma-separated name=value pairs, each URL-decoded and added as a parameter;
			// "a=1,b=x%20y" adds a=1 and b=x y. A pair with no '=' or with '=' first or last
			// raises an error. The raw text is also stored so every row repeats it.
			string extraUrlParams=(string)queryBuilder.GetCriteria().Get("ExtraUrlParameters");
			if(!StringUtility.IsNullOrEmpty(extraUrlParams)){
				constantValues.Put("ExtraUrlParameters",extraUrlParams);
				string[] nameValuePairs=StringUtility.Split(extraUrlParams,',');
				foreach(string nameValuePair in nameValuePairs) {
					int indexOfEquals=nameValuePair.IndexOf('=');
					bool isValidPair=indexOfEquals!=-1 && indexOfEquals!=nameValuePair.Length-1 && indexOfEquals!=0;
					if(!isValidPair){
						throw SqlErrors.Create("HubSpotSelect","The input for ExtraUrlParameters is incorrect. The input '{0}' is not a valid name=value pair.",nameValuePair);
					}
					string name=JavaString.Substring(nameValuePair,0,indexOfEquals);
					string value=JavaString.Substring(nameValuePair,indexOfEquals+1,nameValuePair.Length);
					start.Set("paramnames#",StringUtility.UrlDecode(name));
					start.Set("paramvalues#",StringUtility.UrlDecode(value));
				}
			}
			// Offset precedence: the query builder value, then the SQL OFFSET when the action's
			// offset parameter is named "offset", then the offset token of rows@next, which wins.
			string offsetVal=queryBuilder.GetOffset();
			bool updateLimit=queryBuilder.IsLimitApplicable()
			   && statement.GetSelect().GetLimit() > 0
			   && !StringUtility.ToBool(tableInfo.GetExtraInfo("other:childtable"),false);
			if(updateLimit){
				limit=statement.GetSelect().GetLimit();
			}
			if(statement.GetSelect().GetOffset()>0 && offsetName.Equals("offset")){
				offsetVal=statement.GetSelect().GetOffset().ToString();
			}
			string offsetBreakdown=responseWrapper.Get("rows@next");
			if(!StringUtility.IsNullOrEmpty(offsetBreakdown)){
				string[] offsetTokens=StringUtility.Split(offsetBreakdown,"|");
				bool tableNameIsDealPropertiesHistoryOrCompanyPropertiesHistory=StringUtility.EqualsIC(table,"dealpropertieshistory") || StringUtility.EqualsIC(table,"companypropertieshistory");
				// For deal and company history the row count is not restored; only the offset
				// token is used.
				if(!tableNameIsDealPropertiesHistoryOrCompanyPropertiesHistory){
					rows=StringUtility.ToInt(offsetTokens[0]);
				}
				offsetVal=offsetTokens[1];
			}
			if(!StringUtility.IsNullOrEmpty(offsetVal) && !StringUtility.IsNullOrEmpty(offsetName)){
				start.Set("paramnames#",offsetName);
				start.Set("paramvalues#",offsetVal?? "");
			}
			// Example: pageSize 100 with LIMIT 50 sends 50; pageSize 0 sends 100; DealAssociations
			// always sends the page size unchanged.
			pageSize=ActionLookup.GetLimit(action);
			if(pageSize >= 0){
				start.Set("paramnames#",ActionLookup.GetLimitParam(action));
				int limitToBeApplied=pageSize;
				bool dealAssociation=JavaString.EqualsIgnoreCase(table,"DealAssociations");
				if(!dealAssociation){
					if(this.limit>0 && this.limit<pageSize){
						limitToBeApplied=this.limit;
					}
					else{
						bool pullAll=pageSize==0;
						if(pullAll){
							limitToBeApplied=100;
						}
					}
				}
				start.Set("paramvalues#",limitToBeApplied.ToString());
			}
			// Copies the criteria value each action needs into constantValues so that
			// ApplyAllProperties repeats it on every row; only the first matching action applies.
			bool tableNameIsListContacts=action==HubSpotActionKeys.ListContacts;
			if(tableNameIsListContacts){
				constantValues.Put("listid",(string)queryBuilder.GetCriteria().Get("listid"));
			}
			else{
				bool tableNameIsForm=action==HubSpotActionKeys.FormFields;
				if(tableNameIsForm){
					constantValues.Put("formguid",(string)queryBuilder.GetCriteria().Get("formguid"));
				}
			else{
				bool tableNameIsFormSubmissions=action==HubSpotActionKeys.FormSubmissions;
				if(tableNameIsFormSubmissions){
					constantValues.Put("formguid",(string)queryBuilder.GetCriteria().Get("formguid"));
				}
			else{
				bool tableNameIsCompanyContacts=action==HubSpotActionKeys.CompanyContacts;
				if(tableNameIsCompanyContacts){
					// The company id is accepted under either spelling, and the spelling with a
					// space is preferred when it is present.
					string input=!StringUtility.IsNullOrEmpty((string)queryBuilder.GetCriteria().Get("associated company id"))?"associated company id":"associatedcompanyid";
					constantValues.Put(input,(string)queryBuilder.GetCriteria().Get(input));
					start.Set("setUseSink","true");
					start.Set("matchProperties","true");
				}
			else{
				bool tableNameIsEmailEvents=action==HubSpotActionKeys.EmailSubscriptionStatus;
				if(tableNameIsEmailEvents){
					constantValues.Put("email",(string)queryBuilder.GetCriteria().Get("email"));
				}
			else{
				bool tableNameIsSearchEngagements=action==HubSpotActionKeys.SearchEngagements;
				if(tableNameIsSearchEngagements){
					constantValues.Put("searchterms",(string)queryBuilder.GetCriteria().Get("searchterms"));
				}
			else{
				bool tableNameIsEmailPreferences=action==HubSpotActionKeys.EmailSubscriptionTypes;
				if(tableNameIsEmailPreferences){
					// includeinactive defaults to "false" when the criteria lacks it.
					constantValues.Put("includeinactive",StringUtility.IfNullOrEmpty((string)queryBuilder.GetCriteria().Get("includeinactive"),"false"));
				}
			else{
				if(action==HubSpotActionKeys.CrmAssociations){
					constantValues.Put("DefinitionId",queryBuilder.GetUpdatedFilters().Get("definitionid"));
					constantValues.Put("FromObjectId",queryBuilder.GetUpdatedFilters().Get("fromobjectid"));
				}
			}
			}
			}
			}
			}
			}
			}
			start.Set("url",url);
			// A later subrepeatpath set here or below replaces the one from the response wrapper.
			bool offsetPath=!StringUtility.IsNullOrEmpty(responseWrapper.Get("subrepeatpath"));
			if(offsetPath){
				start.Set("subrepeatpath",repeat+responseWrapper.Get("subrepeatpath"));
			}
			string actualListPath=ActionLookup.GetListPath(action);
			bool actualListPathExists=!StringUtility.IsNullOrEmpty(actualListPath);
			if(actualListPathExists){
				start.Set("subrepeatpath",repeat+actualListPath);
			}
			bool isFormSubmission=StringUtility.EqualsIC(table,"FormSubmissions");
			if(isFormSubmission){
				// FormSubmissions puts the paging object in the second subrepeatpath slot.
				start.SetAt("subrepeatpath","/json/paging",1);
			}
			bool isPageCatalog=JavaString.EqualsIgnoreCase(table,"EcommerceSettings");
			if(isPageCatalog){
				// EcommerceSettings reads four settings groups, one in each of the four slots.
				start.SetAt("subrepeatpath",repeat+"/productSyncSettings/properties",0);
				start.SetAt("subrepeatpath",repeat+"/lineItemSyncSettings/properties",1);
				start.SetAt("subrepeatpath",repeat+"/dealSyncSettings/properties",2);
				start.SetAt("subrepeatpath",repeat+"/contactSyncSettings/properties",3);
			}
			bool isBatchRead=action==HubSpotActionKeys.BatchReadObjects;
			// BatchReadObjects is sent as a POST with a body built by the query builder.
			if(isBatchRead){
				start.Set("requesttype","POST");
				start.Set("postdata",queryBuilder.GetBatchRequestBody());
			}
			// First request. Records flow to ProcessRow, which may set nextOffset.
			responseWrapper.sendHTTPRequest(new HttpRequestWrapper(),start,this,responseWrapper.GetCancellationToken());
			string urlRequested=null;
			// Follows offsets only while no row has been emitted; once rows exist, paging
			// continues through rows@next instead. The loop also stops if a response returns the
			// same offset as the previous request, so it cannot loop forever.
			while(!StringUtility.IsNullOrEmpty(nextOffset) && processedCount == 0){
				if(nextOffset.Equals(urlRequested)){
					break;
				}
				urlRequested=nextOffset;
				bool offsetReferenceAdded=false;
				// Overwrites the existing offset parameter in place, or appends one if none exists
				// yet.
				for(int index=0; index<start.GetCount("paramnames"); index++) {
					bool inputExistsInParameterName=start.GetAt("paramnames",index).Equals(offsetName);
					if(inputExistsInParameterName){
						start.SetAt("paramvalues",nextOffset,index);
						offsetReferenceAdded=true;
						break;
					}
				}
				if(!offsetReferenceAdded){
					start.Add("paramnames",offsetName);
					start.Add("paramvalues",nextOffset);
				}
				// Cleared so that only an offset set by the next response keeps the loop going.
				nextOffset=null;
				responseWrapper.sendHTTPRequest(new HttpRequestWrapper(),start,this,responseWrapper.GetCancellationToken());
			}
		}
	}
	else{
		bool isStoredProcedure=this.statement.IsStoredProcedure();
		if(isStoredProcedure){
			start.Set("subrepeatpath",responseWrapper.Get("subrepeatpath"));
			string tableName=responseWrapper.Get("tablename");
			bool isNullTableName=StringUtility.IsNullOrEmpty(tableName);
			if(isNullTableName){
				// A stored procedure must name its table, and ContactStatistics is the only table
				// accepted.
				throw SqlErrors.Create("Select","There is a problem with the stored procedure. Expected a table name to be specified but instead found none for stored procedure [{0}].",this.statement.GetOriginal());
			}
			string repeat="";
			string method="";
			HubSpotActionKeys procedureAction=HubSpotActionKeys.None;
			bool paramExists=JavaString.EqualsIgnoreCase(tableName,"ContactStatistics");
			if(paramExists){
				procedureAction=HubSpotActionKeys.ContactStatistics;
				method=ActionLookup.GetUrl(procedureAction);
			}
			bool isNotContactStatistics=(procedureAction==HubSpotActionKeys.None);
			if(isNotContactStatistics){
				throw SqlErrors.Create("Select","Unable to execute the stored procedure {0}. There is a problem with the defined table name.",this.statement.GetOriginal());
			}
			repeat=ActionLookup.GetRepeatCollection(procedureAction);
			start.Set("url",method);
			start.Set("repeatelement",repeat);
			// This overload returns all results at once instead of calling back per record.
			FPF[] results=responseWrapper.sendHTTPRequest(new HttpRequestWrapper(),start,responseWrapper.GetCancellationToken());
			if(procedureAction==HubSpotActionKeys.ContactStatistics){
				bool hasResult=results.Length>0;
				if(hasResult){
					FPF result=results[0];
					// A missing lastnewcontactat becomes an empty value.
					row.Set("lastnewcontactat",GetWithEmptyIfNull(result.Get("lastnewcontactat")));
					row.Set("contacts",result.Get("contacts"));
					row.Output();
				}
			}
		}
	}
}

/// <summary>
/// Requests a property list that is too long for one URL. On the first call, the first chunk is
/// sent with core right away and each other chunk is queued as core+chunk+"| 0". On a continued
/// call, rows@next holds url|offset, so the stored URL is reused along with that offset.
/// </summary>
private void  SplitProperties(IResponseWrapper responseWrapper, string core, ArrayList<ColumnInfo> outputLookup, string proplisttype){
	string remainingUrl=core;
	string[] twoParts;
	bool urlHasBeenRequested=!StringUtility.IsNullOrEmpty(queryBuilder.GetNextRows());
	if(urlHasBeenRequested){
		twoParts=StringUtility.Split(responseWrapper.Get("rows@next"),"|");
		remainingUrl=twoParts[0];
		start.Set("paramnames#","offset");
		start.Set("paramvalues#",twoParts[1]?? "");
	}
	else{
		twoParts=StringUtility.ToArray(SplitPropertyParameters(outputLookup,maxUrlLength,maxProperties,proplisttype));
		remainingUrl+=twoParts[0];
		for(int index=1;index<twoParts.Length; index++) {
			this.pageProvider.AddPage(core+twoParts[index]+"| 0");
		}
	}
	start.Set("url",remainingUrl);
	responseWrapper.sendHTTPRequest(new HttpRequestWrapper(),start,this,responseWrapper.GetCancellationToken());
}

/// <summary>
/// Turns each qualifying parent property into its own repeat element over the version history, and
/// records select name to column name in propertyData.
/// </summary>
private void  ProcessPropertiesHistoryTables(string repeat){
	TableInfo historyTable=HubSpotMetadata.GetTableInfo(row,table,true);
	TableDefinition parent=HubSpotMetadata.GetTable(row,historyTable.GetExtraInfo("other:parent"));
	start.Set("setUseSink","true");
	start.Set("paramnames#","propertyMode");
	start.Set("paramvalues#","value_and_history");
	ArrayList<string> selectedColumns=queryBuilder.GetSelectedColumnNames();
	ArrayList<string> uniqueColumns=queryBuilder.GetUniqueColumnNames();
	foreach(ColumnInfo info in parent.GetColumns()) {
		string relXpath=info.GetExtraInfo("other:relativexpath");
		string selectname=info.GetExtraInfo("other:selectname");
		string columnName=info.GetColumnName();
		bool isProperty=!StringUtility.IsNullOrEmpty(relXpath) && relXpath.StartsWith("/properties/");
		if(isProperty){
			// A property column is skipped when it was not selected and either there are no unique
			// columns or it is one of them.
			bool continueToNext=!selectedColumns.Contains(columnName) && (uniqueColumns.Size()<=0 || uniqueColumns.Contains(columnName));
			if(continueToNext){
				continue;
			}
			bool hasSelectName=!StringUtility.IsNullOrEmpty(selectname);
			if(hasSelectName){
				propertyData.Put(selectname,columnName);
			}
			// With repeat R, "/properties/email/value" becomes "R/properties/email/versions", so
			// each version is a repeated element.
			relXpath=repeat+StringUtility.Replace(relXpath,"/value","/versions");
			this.columns.Add(info);
			start.Set("propertyrepeatelement#",relXpath);
		}
	}
	// Every requested id is added to idlist.
	ArrayList<string> ids=queryBuilder.GetIds();
	foreach(string eachValue in ids) {
		start.Set("idlist#",eachValue);
	}
}

public string ToBase64(){
	return "";
}

/// <summary>
/// Returns true only when core has no query criteria and the action is Owners or Workflows. The
/// exception is Owners with a single plain column named id, which returns false.
/// </summary>
public static bool ValidateID(HubSpotActionKeys action,string core,SqlStatement statement){
	bool isValid=false;
	// Criteria means a '?' followed by at least one more character; a trailing '?' counts as none.
	bool hasCriteria=core.IndexOf('?')!=-1 && !(core.IndexOf('?')==core.Length-1);
	if(!hasCriteria){
		bool isOnlyIdColumn=action==HubSpotActionKeys.Owners && statement.GetColumns().Size()==1 && (statement.GetColumns().Get(0) is SqlGeneralColumn) && StringUtility.EqualsIC(statement.GetColumns().Get(0).GetColumnName(), "id");
		if(isOnlyIdColumn){
			isValid = false;
		}
		else{
			bool isByOffsetAndLimit=action==HubSpotActionKeys.Owners || action==HubSpotActionKeys.Workflows;
			if(isByOffsetAndLimit){
				isValid= true;
			}
		}
	}
	return isValid;
}

/// <summary>
/// Fetches core and is true when the first record's totalcount is 10000 or less; a missing count
/// reads as 0, and a SqlException gives false.
/// </summary>
public static bool validateBatchURL(string core ,HubSpotConnection connection){
	bool isValid;
	try{
		FPF[] outer=HubSpotHelper.GetJsonData(core,connection);
		isValid=StringUtility.ToInt(outer[0].Get("totalcount"),0)<= 10000;
	}
	catch(SqlException){
		isValid = false;
	}
	return isValid;
}

/// <summary>
/// Emits one row per associated company id and then one per contact id for a deal, respecting the
/// limit and storing the paging offset.
/// </summary>
private void  GetAssociations(FPF outer){
	string companyIds=outer.Get("associations_AssociatedCompanyIds");
	string contactIds=outer.Get("associations_AssociatedVids");
	string dealId=outer.Get("dealid");
	// Both the has-more and hasMore spellings are checked.
	bool hasMore=!StringUtility.IsNullOrEmpty(outer.Get("has-more")) && StringUtility.ToBool(outer.Get("has-more"),false);
	if(!hasMore){
		hasMore=!StringUtility.IsNullOrEmpty(outer.Get("hasMore")) && StringUtility.ToBool(outer.Get("hasMore"),false);
	}
	bool shouldAssignOffset=hasMore && (rows<limit || limit<=0);
	if(shouldAssignOffset){
		bool noOffset=StringUtility.IsNullOrEmpty(outer.Get("offset"));
		if(!noOffset){
			nextOffset=outer.Get("offset");
		}
	}
	bool companyIdIsNotNullAndEmpty=!StringUtility.IsNullOrEmpty(companyIds);
	if(companyIdIsNotNullAndEmpty){
		string[] idsArray=StringUtility.SplitList(companyIds,true);
		foreach(string eachId in idsArray) {
			row.Set("dealid",dealId);
			row.Set("AssociatedId",eachId);
			row.Set("AssociationType","COMPANY");
			bool withinLimit=rows<limit || limit<=0;
			if(withinLimit){
				rows++;
				processedCount++;
				bool offsetExists=hasMore && (rows<limit || limit<=0);
				if(offsetExists){
					// Each row carries rows|offset so the next request can resume at the right
					// count.
					row.Set("rows@next",rows+"|"+outer.Get("offset"));
				}
				row.Output();
			}
			else{
				// Once past the limit, clearing nextOffset stops Select from requesting more
				// pages.
				nextOffset="";
			}
		}
	}
	bool contactIdIsNotNullAndEmpty=!StringUtility.IsNullOrEmpty(contactIds);
	if(contactIdIsNotNullAndEmpty){
		string[] idsArray=StringUtility.SplitList(contactIds,true);
		foreach(string eachId in idsArray) {
			row.Set("dealid",dealId);
			row.Set("AssociatedId",eachId);
			row.Set("AssociationType","CONTACT");
			bool withinLimit=rows<limit || limit<=0;
			if(withinLimit){
				rows++;
				processedCount++;
				bool offsetExists=hasMore && (rows<limit || limit<=0);
				if(offsetExists){
					row.Set("rows@next",rows+"|"+outer.Get("offset"));
				}
				row.Output();
			}
			else{
				nextOffset="";
			}
		}
	}
}

/// <summary>
/// Handles one parsed record: it applies table-specific fixes, writes the row when within the
/// limit, and stores any next-page marker.
/// </summary>
public void  ProcessRow(FPF outer){
	// A child paging row carries only the next offset; it is kept for Select's loop and is not
	// output.
	string childPagingRow=outer.Get("childpagingrow");
	bool hasRows=!StringUtility.IsNullOrEmpty(childPagingRow);
	if(hasRows){
		nextOffset=childPagingRow;
	}
	else{
		bool hasToMapColumns=mapColumnsPending || action==HubSpotActionKeys.CompanyContacts;
		if(hasToMapColumns){
			outerNames=(NameIndexMap)outer.GetNames();
			bool proceed=allColumns != null;
			if(proceed){
				foreach(ColumnInfo col in allColumns) {
					string relXpath=col.GetExtraInfo("other:relativexpath");
					bool useAlternativeXpath=action==HubSpotActionKeys.CompanyContacts && !StringUtility.IsNullOrEmpty(relXpath) && !relXpath.StartsWith("/properties/");
					if(useAlternativeXpath){
						relXpath=col.GetExtraInfo("other:alternativerelativexpath");
					}
					bool isAggregate=StringUtility.ToBool(col.GetExtraInfo("other:isaggregate"),false);
					if(isAggregate){
						continue;
					}
					bool relXpathExists=!StringUtility.IsNullOrEmpty(relXpath);
					if(relXpathExists){
						string keyStr=col.GetColumnName().ToLower();
						// Example: column "Email" with path "/properties/email/value" gets the key
						// "email" pointing at the index of "properties_email_value", provided that
						// key exists.
						string json=relXpath.ToLower();
						json=JavaString.Substring(json,1);
						json=json.Replace("/","_");
						bool shouldGetResult=!StringUtility.EqualsIC(keyStr,json) && outerNames.ContainsKey(json);
						if(shouldGetResult){
							outerNames.Put(keyStr,outerNames.Get(json));
						}
					}
				}
			}
			mapColumnsPending=false;
		}
		bool tableNameIsDealAssociations=JavaString.EqualsIgnoreCase(table,"DealAssociations");
		if(tableNameIsDealAssociations){
			GetAssociations(outer);
		}
		else{
			bool isEcommerceSettings=JavaString.EqualsIgnoreCase(table,"EcommerceSettings");
			if(isEcommerceSettings){
				GetPropertyNamesFromCurrentResponse(outer,row);
				return;
			}

			bool accessingPropertyHistory=JavaString.EqualsIgnoreCase(table,"ContactPropertiesHistory") || JavaString.EqualsIgnoreCase(table,"dealpropertieshistory");
			if(accessingPropertyHistory){
				// History records without their own id inherit the last one seen, and property
				// names are then rewritten to column names.
				bool hasDealId=!StringUtility.IsNullOrEmpty(outer.Get("dealId"));
				if(hasDealId){
					lastDealId=outer.Get("dealId");
				}
				outer.Set("dealId",lastDealId);
				SetColumnData(outer,propertyData);
			}
			else{
				bool accessingCompanyPropertyHistory=JavaString.EqualsIgnoreCase(table,"CompanyPropertiesHistory");
				if(accessingCompanyPropertyHistory){
					bool hasCompanyId=!StringUtility.IsNullOrEmpty(outer.Get("companyId"));
					if(hasCompanyId){
						lastCompanyId=outer.Get("companyId");
					}
					outer.Set("companyId",lastCompanyId);
					SetColumnData(outer,propertyData);
				}
			}
			// The record's values and names become the current row, and the later Set calls
			// override single columns.
			row.GetCurrentRow().SetNullable(true);
			row.GetCurrentRow().SetValues(outer.GetValues());
			row.GetCurrentRow().SetNames(outer.GetNames());
			// A Pages record with DeletedAt "0" has that column set to null.
			bool isDeletedPage=StringUtility.EqualsIC(table,"Pages") && "0".Equals(outer.Get("DeletedAt"));
			if(isDeletedPage){
				row.Set("DeletedAt",null);
			}
			else{
				bool isAppIdTable=StringUtility.EqualsIC(table,"EcommerceSyncErrors");
				if(isAppIdTable){
					string appIdCriteria=(string)queryBuilder.GetCriteria().Get("appid");
					bool shouldSetAppId=!StringUtility.IsNullOrEmpty(appIdCriteria);
					if(shouldSetAppId){
						row.Set("AppId",appIdCriteria);
					}
				}
				else{
					bool tableNameIsCrmAssociations=JavaString.EqualsIgnoreCase(table,"CrmAssociations");
					if(tableNameIsCrmAssociations){
						// CrmAssociations writes one row per result id and queues its own next
						// page, and then returns before the common output path.
						WriteResultRows(outer);
						bool moreRows=StringUtility.ToBool(outer.Get("has-more"),false);
						bool hasToContinueToNextPage=moreRows && (rows<limit || limit<=0) && !StringUtility.IsNullOrEmpty(outer.Get("offset"));
						if(hasToContinueToNextPage){
							pageProvider.AddPage(rows+"|"+outer.Get("offset"));
						}
						return;
					}
				}
			}
			bool hasToCheckListId=action==HubSpotActionKeys.ListMemberships;
			if(hasToCheckListId){
				string currentListid=row.GetCurrentRow().Get("listid");
				bool isSameList=listId.Equals(currentListid);
				if(!isSameList){
					return;
				}
			}
			// Contact picklist values are wrapped according to the column's option values.
			bool tableNameIsContact=StringUtility.EqualsIC(table,"Contacts") || StringUtility.EqualsIC(table,"ContactsInList");
			if(tableNameIsContact){
				bool hasColumnInfo=allColumns!=null;
				if(hasColumnInfo){
					foreach(ColumnInfo col in allColumns) {
						string selectName=StringUtility.ToSafePropertyName(col.GetColumnName());
						bool shouldSetProperties=!StringUtility.IsNullOrEmpty(outer.Get(selectName)) && !StringUtility.IsNullOrEmpty(col.GetExtraInfo("other:optionvalues"));
						if(shouldSetProperties){
							row.Set(selectName,GetWrappedStringForPicklist(outer.Get(selectName),col,true));
						}
					}
				}
			}
			bool hasPropertyName=propertyName!=null;
			if(hasPropertyName){
				HashMap<string,string> paramMap=queryBuilder.GetUpdatedFilters();
				string breakdownValue=outer.Get("breakdown");
				row.Set(this.propertyName,breakdownValue);
				if(this.isBreakDownDate){
					row.Set("breakdowndate",breakdownValue);
				}
				// Breakdown rows also echo the drilldown filters.
				row.Set("FirstDrilldown",paramMap.Get("firstdrilldown"));
				row.Set("SecondDrilldown",paramMap.Get("seconddrilldown"));
			}
			ApplyAllProperties();
			processedCount++;
			rows++;
			// With has-more and room under the limit, the offset becomes rows@next; deal and
			// company history queue the URL with the offset instead.
			bool moreResults=StringUtility.ToBool(outer.Get("has-more"),false);
			bool isExpectingCount=totalCount==0;
			if(isExpectingCount){
				bool shouldAssignTotalCount=!StringUtility.IsNullOrEmpty(outer.Get("total"));
				if(shouldAssignTotalCount){
					this.totalCount=StringUtility.ToInt(outer.Get("total"),0);
				}
			}
			bool hasToProceedToNextPage=moreResults && (rows<limit || limit<=0);
			if(hasToProceedToNextPage){
				bool hasOffset=!StringUtility.IsNullOrEmpty(outer.Get("offset"));
				if(hasOffset){
					bool tableNameIsDealPropertiesHistoryOrCompanyPropertiesHistory=StringUtility.EqualsIC(table,"DealPropertiesHistory") || StringUtility.EqualsIC(table,"CompanyPropertiesHistory");
					if(tableNameIsDealPropertiesHistoryOrCompanyPropertiesHistory){
						pageProvider.AddPage(start.Get("url")+"|"+outer.Get("offset"));
					}
					else{
						row.Set("rows@next",rows+"|"+outer.Get("offset"));
					}
				}
			}else{
				bool hasTotalCount=this.totalCount > 0;
				if(hasTotalCount){
					// Example: pageSize 100, offset 0 and 100 records processed queue "100|100".
					bool limitIsApplicableButNextRecordsAreAvailable=pageSize==processedCount && (limit <= 0 || limit > rows);
					if(limitIsApplicableButNextRecordsAreAvailable){
						pageProvider.AddPage(rows+"|"+(StringUtility.ToInt(outer.Get("offset"),0) + pageSize));
					}
				}
				else{
					// Every full page of SocialMediaMessages sets rows@next to pageLimit|offset,
					// where the offset grows by the page limit from the previous marker or starts
					// at 100.
					bool shouldWriteLastRowWithBreakdown=StringUtility.EqualsIC(table,"SocialMediaMessages") && action == HubSpotActionKeys.SocialMediaMessages && rows % ActionLookup.GetLimit(action) == 0;
					if(shouldWriteLastRowWithBreakdown){
						int socialMediaMessageUpdateRate=ActionLookup.GetLimit(action);
						int nextOffsetCount=100;
						bool hasNextBatchUrl=!StringUtility.IsNullOrEmpty(row.Get("rows@next"));
						if(hasNextBatchUrl){
							nextOffsetCount=StringUtility.ToInt(StringUtility.Split(row.Get("rows@next"),"|")[1])+socialMediaMessageUpdateRate;
						}
						row.Set("rows@next",socialMediaMessageUpdateRate+"|"+nextOffsetCount);
					}
				}
			}
			bool hasToContinueFormSubmissionsPaging=StringUtility.EqualsIC(table,"FormSubmissions");
			if(hasToContinueFormSubmissionsPaging){
				bool itemsLeft=!StringUtility.IsNullOrEmpty(outer.Get("offset"));
				if(itemsLeft){
					row.Set("rows@next",rows+"|"+outer.Get("offset"));
				}
			}
			bool hasToContinueTaskPaging=StringUtility.EqualsIC(table,"Tasks");
			if(hasToContinueTaskPaging){
				// Tasks resume after the last event date: eventDate 1000 at the limit gives
				// "rows|1001|false".
				bool hasReachedLimitForNextCriteria=rows==limit || rows == ActionLookup.GetLimit(action);
				if(hasReachedLimitForNextCriteria){
					row.Set("rows@next",rows+"|"+(StringUtility.ToLong(outer.Get("eventDate"),0L)+1L)+"|false");
				}
			}
			// A DealPropertiesHistory DealID record without a timestamp is not output.
			bool isStreamingRecordsAvailable=StringUtility.EqualsIC(table,"DealPropertiesHistory") && StringUtility.EqualsIC(outer.Get("propertyname"),"DealID") && StringUtility.IsNullOrEmpty(outer.Get("timestamp"));
			if(isStreamingRecordsAvailable){
				return;
			}
			// rows already counts this record, so <= lets the limit-th row through.
			bool withinLimit=rows <= limit || limit <= 0;
			if(withinLimit){
				row.Output();
			}
		}
	}
}

/// <summary>
/// Replaces the propertyname value with the mapped column name; with dealstage mapped to DealStage,
/// "dealstage" becomes "DealStage". Names that are absent or not in the map are left unchanged.
/// </summary>
public static void SetColumnData(FPF outer, HashMap<string,string> columnValues){
	NameIndexMap selectedData=(NameIndexMap)outer.GetNames();
	ValueList outerData=(ValueList)outer.GetValues();
	int indexOfPropertyName;
	string propertyValue;
	bool doesExistProperty=selectedData.ContainsKey("propertyname");
	if(doesExistProperty){
		indexOfPropertyName=(int)selectedData.Get("propertyname");
		bool isInRange=indexOfPropertyName < outerData.Size();
		if(isInRange){
			propertyValue=(string)outerData.Get(indexOfPropertyName);
			bool isExistingProperty=!StringUtility.IsNullOrEmpty(propertyValue) && columnValues.ContainsKey(propertyValue);
			if(isExistingProperty){
				outerData.Set(indexOfPropertyName, columnValues.Get(propertyValue));
			}
		}
	}
}

/// <summary>
/// Reads the comma-separated names from the file and adds each one, URL-decoded, under
/// proplisttype.
/// </summary>
private void  ProcessPropertiesList(string propertiesFile, string proplisttype){
	string properties=PropertyFileReader.Read(row,propertiesFile,2);
	string[] propertyNames=StringUtility.Split(properties,',');
	foreach(string propertyName in propertyNames) {
		start.Set("paramnames#",proplisttype);
		start.Set("paramvalues#",StringUtility.UrlDecode(propertyName));
	}
}

/// <summary>
/// Contacts get "none" when no form-submission columns are queried, and otherwise the connection's
/// mode or "newest". ContactFormSubmissions gets the mode or "all". Other tables get nothing.
/// </summary>
public static void SetFormSubmissionMode(string table, HubSpotConnection connection, FPF input, bool includeFormSubmissions){
	string mode;
	bool isContacts=JavaString.EqualsIgnoreCase(table,"Contacts") || JavaString.EqualsIgnoreCase(table,"ContactsInList");
	if(isContacts){
		if(!includeFormSubmissions){
			input.Set("paramnames#","formSubmissionMode");
			input.Set("paramvalues#","none");
		}
		else{
			mode=connection.GetConnectionProperty("FormSubmissionMode");
			if(StringUtility.IsNullOrEmpty(mode)){
				mode="newest";
			}
			input.Set("paramnames#","formSubmissionMode");
			input.Set("paramvalues#",mode);
		}
	}
	else{
		bool isContactFormSubmissions=JavaString.EqualsIgnoreCase(table,"ContactFormSubmissions");
		if(isContactFormSubmissions){
			mode=connection.GetConnectionProperty("FormSubmissionMode");
			if(StringUtility.IsNullOrEmpty(mode)){
				mode="all";
			}
			input.Set("paramnames#","formSubmissionMode");
			input.Set("paramvalues#",mode);
		}
	}
}

/// <summary>
/// Packs the "&amp;type=name" segments in order into chunks, starting a new chunk when adding a
/// segment would exceed maxLength or when the count passes maxCount.
/// </summary>
private ArrayList<string> SplitPropertyParameters(ArrayList<ColumnInfo> properties, int maxLength, int maxCount, string proplisttype){
	ArrayList<string> parts=new ArrayList<string>();
	string parameter="";
	StringBuilder current=new StringBuilder(propertiesPrefix);
	int count=0;
	for(int index=0; index<properties.Size(); index++){
		ColumnInfo column=properties.Get(index);
		parameter="&"+proplisttype+"="+column.GetExtraInfo("other:selectname");
		bool fits=count<=maxCount && !((current+parameter).Length>maxLength);
		if(!fits){
			parts.Add(current.ToString());
			current=new StringBuilder(propertiesPrefix);
			count=1;
		}
		current.Append(parameter);
		count++;
	}
	bool hasRemaining=current.Length>0;
	if(hasRemaining){
		parts.Add(current.ToString());
	}
	return parts;
}

/// <summary>
/// Chooses the analytics dimension and granularity, fills the URL template, and adds sort and date
/// parameters on start.
/// </summary>
private string BuildAnalyticsUrl(SqlParser parser, string core){
	string dimension="";
	int dimensionIndex=-1;
	TableDefinition tableDefinition=HubSpotMetadata.GetTable(row,table);
	bool hasWildcard=false;
	int dimensionCount=0;
	foreach(SqlColumn column in parser.GetSelect().GetColumns()){
		if(column is SqlWildcardColumn){
			hasWildcard=true;
			break;
		}
		bool isDimension=StringUtility.ToBool(tableDefinition.GetColumnExtraInfo(column.GetColumnName(),"other:isdimension"),false);
		if(isDimension){
			// Naming a second dimension column raises an error.
			if(dimensionCount++ > 0){
				throw new SqlException("500","You have to specify only one dimension.");
			}
			this.propertyName=column.GetColumnName();
			dimension=tableDefinition.GetColumnExtraInfo(column.GetColumnName(),"other:dimensionname");
		}
	}
	// Without a granularity criterion, "total" is used.
	string granularity=HubSpotMetadata.GetCriteriaValue(parser.GetStatement().GetCriteria(),"granularity");
	if(StringUtility.IsNullOrEmpty(granularity)){
		granularity="total";
	}
	HashMap<string,string> filters=queryBuilder.GetUpdatedFilters();
	ArrayList<string> filterNames=new ArrayList<string>();
	Iterator filterKeys=filters.KeyIterator();
	while(filterKeys.HasNext()){
		filterNames.Add(filterKeys.Next().ToString());
	}
	bool isTotal=StringUtility.EqualsIC(granularity,"total");
	if(!isTotal){
		// Any granularity other than total makes every child of the JSON root a repeated element.
		isBreakDownDate=granularity.ToLower().StartsWith("summarize/");
		start.Set("repeatelement","/json/*");
		start.Set("pushrepeatelementname",isBreakDownDate ? "breakdown" : "breakdowndate");
	}
	// Each analytics table has a fixed dimension index; contents and breakdowns fall back to a
	// default dimension only when no dimension column was chosen or a wildcard is present.
	bool isContentsOrBreakdowns=JavaString.EqualsIgnoreCase(table,"AnalyticsContents") || JavaString.EqualsIgnoreCase(table,"AnalyticsBreakdowns");
	if(isContentsOrBreakdowns){
		if(JavaString.EqualsIgnoreCase(table,"AnalyticsBreakdowns")){
			dimensionIndex=1;
			if(dimensionCount==0 || hasWildcard){
				dimension="totals";
				this.propertyName="Totals";
			}
		}
		else{
			dimensionIndex=0;
			if(dimensionCount==0 || hasWildcard){
				dimension="standard-pages";
				this.propertyName="StandardPages";
			}
		}
	}
	else if(JavaString.EqualsIgnoreCase(table,"AnalyticsSessions")){
		dimensionIndex=2;
		dimension="sessions";
		this.propertyName="Sessions";
	}
	else if(JavaString.EqualsIgnoreCase(table,"AnalyticsEventCompletions")){
		dimensionIndex=3;
		dimension="event-completions";
		this.propertyName="EventCompletions";
	}
	else if(JavaString.EqualsIgnoreCase(table,"AnalyticsForms")){
		dimensionIndex=4;
		dimension="forms";
		this.propertyName="Forms";
	}
	else if(JavaString.EqualsIgnoreCase(table,"AnalyticsSocialAssists")){
		dimensionIndex=5;
		dimension="social-assists";
		this.propertyName="SocialAssists";
	}
	if(StringUtility.IsNullOrEmpty(dimension)){
		throw new SqlException("500","You have to specify the dimension.");
	}
	// The builder is reset before its dimension and filters are set for this query.
	AnalyticsUrlBuilder.Reset();
	int granularityIndex=AnalyticsUrlBuilder.GetGranularityIndex(granularity);
	AnalyticsUrlBuilder.SetDimension(dimensionIndex,dimension);
	AnalyticsUrlBuilder.SetFilters(dimensionIndex,granularityIndex,filterNames);
	string analyticsUrl=StringUtility.Format(core,new string[]{dimension,granularity});
	SqlCollection<SqlOrderSpec> orderBy=parser.GetSelect().GetOrderBy();
	// Only a single ORDER BY column becomes sort and sortDir; the column's path has its slashes
	// removed.
	if(orderBy.Size()==1){
		start.Set("paramnames#","sort");
		SqlOrderSpec order=orderBy.Get(0);
		start.Set("paramvalues#",tableDefinition.GetColumnExtraInfo(order.GetResolvedColumnName(),"other:relativexpath").Replace("/",""));
		start.Set("paramnames#","sortDir");
		start.Set("paramvalues#",order.GetOrder()==SqlSortOrder.Ascending ? "ASC" : "DESC");
	}
	string startDate=filters.Get("startdate");
	string endDate=filters.Get("enddate");
	bool noStartDate=StringUtility.IsNullOrEmpty(startDate);
	bool noEndDate=StringUtility.IsNullOrEmpty(endDate);
	HubSpotDate referenceDate=null;
	// With no start, the start is the day before the end, or the day before today. With no end,
	// the end is the day after the start. Example: end on day D alone gives start D-1; start on
	// day D alone gives end D+1.
	if(noStartDate){
		if(noEndDate){
			referenceDate=new HubSpotDate();
		}
		else{
			referenceDate=HubSpotDate.Parse(endDate,false,true);
		}
		referenceDate.AddDays(-1);
		startDate=HubSpotDate.Parse(referenceDate.ToString(),false,true).Format("yyyyMMdd");
		start.Set("paramnames#","start");
		start.Set("paramvalues#",startDate);
	}
	else{
		referenceDate=HubSpotDate.Parse(startDate,false,true);
	}
	if(noEndDate){
		HubSpotDate endDay=HubSpotDate.Parse(referenceDate.ToString(),false,true);
		endDay.AddDays(1);
		endDate=HubSpotDate.Parse(endDay.ToString(),true,true).Format("yyyyMMdd");
		start.Set("paramnames#","end");
		start.Set("paramvalues#",endDate);
	}
	return analyticsUrl;
}

/// <summary>
/// Writes one row per comma-separated result id, and each row also gets the constant values.
/// </summary>
private void  WriteResultRows(FPF outer){
	bool hasResults=outer.Get("results") != null;
	if(hasResults){
		string[] results=StringUtility.Split(outer.Get("results"),",");
		foreach(string result in results){
			row.Set("results",result);
			row.Set("ToObjectId",result);
			ApplyAllProperties();
			row.Output();
		}
	}
}

/// <summary>
/// Copies every stored criteria value onto the current row before output.
/// </summary>
private void  ApplyAllProperties(){
	Iterator names=constantValues.KeyIterator();
	while(names.HasNext()){
		string name=(string)names.Next();
		row.Set(name,constantValues.Get(name));
	}
}
	}
}
