/*
 * Runs a query over XML data, choosing a route by BackwardsCompatibilityMode in the same way as
 * the column listing. Both routes build an iterator id from TableLookup.Lg, set L from the
 * enablepaging attribute, and look up a CursorState in the context's statestore by that id. When a
 * stored iterator exists and L is false, they continue it. Otherwise they configure the request,
 * take the columns from either a stored procedure's ".rsb" feed outputs or the table's ColumnInfo
 * set, record aggregate column paths, and call n or a with this object as callback. FireItem
 * relays each row, and write statements get one extra affected-rows item before the first row.
 */
using System;
using System.Data;
using System.Data.Common;
using RSSBus;
using EvdeFen.Sql;
using System.Xml.Xsl;
using System.IO.Compression;
using Microsoft.Win32;
using System.Net.Sockets;

namespace SharePointConnector {
    class XmlSelectOperation : DataModelNames
                , RSSBus.RSBOperation
                , RSSBus.RSBCallback
          { 
        /// <summary>
        /// Assigned only on the table route; while it is null, AddAggregatePaths reads columnItems
        /// instead.
        /// </summary>
        private ColumnSet columns;
        /// <summary>
        /// Starts true for reads and false for INSERT, UPDATE, UPSERT and DELETE; FireItem sets it
        /// true on its first call, and the route checks it afterward to decide whether a fallback
        /// affected-rows item is needed.
        /// </summary>
        private bool affectedRowsPushed;
        /// <summary>
        /// Holds only the feed items whose info:type is "output", in feed order, for stored
        /// procedure calls.
        /// </summary>
        internal RSSBus.RSBItem[] columnItems;
        public string Info() { string
            info= "";
          return info;
        }
        public void Exec( RSSBus.RSBContext context) { 
          h(context);
          // A value that parses true selects ExecuteStatement, and a missing or false value
          // selects ExecuteLegacy.
          bool compatibilityOff = ! StringUtil.ToBool(
            cre.GetAttr("BackwardsCompatibilityMode"), false);
          if (!compatibilityOff) {ExecuteStatement(context);}else { 
          ExecuteLegacy(context);}
        }
        public void ExecuteStatement( RSSBus.RSBContext context) { string iteratorId=
          "XML-" + TableLookup.Lg(context,cre);
          cre.SetAttr("iteratorid",iteratorId);
          // The default for paging is true only when A is set and the statement is neither SELECT
          // nor SELECTINTO nor a stored procedure; a plain SELECT therefore pages only if
          // enablepaging parses true.
          bool pagingDefault = A !=null&& A.GetStatementType()!= EvdeFen.Sql.StatementType.SELECT&& A.GetStatementType() != EvdeFen.Sql.StatementType.SELECTINTO&& ! A.IsStoredProcedure();
          L= StringUtil.ToBool(cre.GetAttr("enablepaging"),pagingDefault);  StateStore store= (StateStore)context.GetObject("statestore");
          CursorState state = (CursorState)store.jp(iteratorId);
          crg=
            state!=null?state.Iterator:null;
          // A stored iterator is continued only while L is false: it goes to DataModelNames.a if
          // HasNext reports more, otherwise it is ended, and no new read starts in either case.
          if (crg !=null && ! L) { 
            if (crg.HasNext())
              DataModelNames.a(B, cre,crg);else 
              crg.End();
          }else { 
            cre.SetAttr("usevectoritems","TRUE");
            // An explicit getallrepeatelementtags on the request is kept; only a missing one
            // becomes "FALSE".
            cre.SetAttr("getallrepeatelementtags",StringUtil.IfEmpty(
              cre.GetAttr("getallrepeatelementtags"),"FALSE"));
            // On this route pushrowsnext mirrors L, "TRUE" with paging on and "FALSE" with it off.
            if (! L)
              cre.SetAttr("pushrowsnext","FALSE");else 
              cre.SetAttr("pushrowsnext","TRUE");
            // The xpath list is split into indexed repeatelement values only when none are set
            // yet, so values already supplied take priority.
            if
              (cre.GetAttrCount("repeatelement")==0 && ! StringUtil.IsNullOrEmpty(
              cre.GetAttr("xpath"))) { 
              int index= 0;
              string [] paths = StringUtil.wU(cre.GetAttr("xpath"), true, ";");
              int i= 0, count =paths.Length;
              while (i < count) { 
                  string
                    path = paths[i];
                  cre.SetAttr("repeatelement", path, index);
                  index++;i++;
              }
              ;
            }
            
            if (A.IsStoredProcedure()) { 
              string
                script;
              // The script name comes from the EXEC statement's table name when there is one,
              // otherwise from the original text; ".rsb" is appended, so "GetOrders" becomes
              // "GetOrders.rsb".
              if (A.GetExec() !=null&& A.GetExec().GetTable()!=null) 
                script = A.
                  GetExec().GetTable().GetName();else
                script = A.
                  GetOriginal();
              script+= ".rsb";
              if (! StringUtil.IsNullOrEmpty(script)) { 
                cre.SetAttr("@info","");
                RSSBus.RSBItem[] feed = B.GetFeed(script,cre, null);
                ItemList outputs = new ItemList();
                RSSBus.RSBItem[] items = feed;
                int itemIndex = 0, itemCount = items.Length;
                while (itemIndex < itemCount) {
                    RSSBus.RSBItem 
                      feedItem =items[itemIndex];
                    // The match on info:type is case-sensitive, so only items typed exactly
                    // "output" become columns.
                    if (feedItem.GetAttr("info:type")!=null&&
                      feedItem.GetAttr("info:type").Equals("output"))
                      outputs.Add(feedItem);
                    itemIndex++;
                }
                ;columnItems=new 
                  RSSBus.RSBItem[outputs.mB()];
                int position = 0;
                while (position < outputs.mB()) {columnItems[position]= (RSSBus.RSBItem)outputs.F(position);position++;}
                // columns has not been assigned on this route, so aggregate paths come from the
                // procedure's output items.
                AddAggregatePaths(cre);
              }else 
                throw new RSSBus.RSBException("XMLProviderError",
                  "Failed to get columns for table.");
              n(B,columnItems,cre,this,! L);
            }else { 
              EvdeFen.Sql.SqlStatement statement = A.GetStatement();
              EvdeFen.Sql.SqlTable table =statement.GetTable();
              string tableName =table.GetName();
              if (PathResolver.IsRemoteUri(
                cre.GetAttr("uri"))){ string
                  uri = PathResolver.GetInputOrTableUri(B, tableName);
                if (! StringUtil.IsNullOrEmpty(uri))
                  cre.SetAttr("uri",uri);
              }
              EvdeFen.Sql.ColumnInfo[] columnInfos = TableLookup.l(crf,table.GetCatalog(),
                table.GetSchema(),table.GetName());
              // The ColumnSet has to exist before AddAggregatePaths, which reads it in place of
              // columnItems once it is set.
              columns=new ColumnSet(columnInfos);
              AddAggregatePaths(cre);
              cre.SetAttr("query:table",
                table.GetName());
              bool isWrite = A.GetStatementType()== EvdeFen.Sql.StatementType.INSERT || A.GetStatementType()== EvdeFen.Sql.StatementType.UPDATE || A.GetStatementType()== EvdeFen.Sql.StatementType.UPSERT || A.GetStatementType()== EvdeFen.Sql.StatementType.DELETE;
              // For a write that sends nothing through FireItem, the check below still pushes one
              // item with @affectedrows = "1" after n returns.
              affectedRowsPushed = ! isWrite; n(B,columns,cre,this,
                ! L);
              if (! affectedRowsPushed) { 
                B.SetOutput("@affectedrows",
                  "1");
                B.PushItem();
              }
            }
          }
        }
        /// <summary>
        /// For each column whose other:valueformat equals "aggregate" in any case, appends its
        /// lowercased other:xPath to splitaggregatepath and its lowercased name to
        /// splitaggregatename, so the two lists stay aligned by position. For example, a column
        /// "Total" with xPath "/Order/Total" adds "/order/total" and "total". The source is columns
        /// when set, otherwise columnItems.
        /// </summary>
        private void AddAggregatePaths( RSSBus.RSBItem item) { int count =
          0;
          if (columns !=null) { 
            count=
            columns.t();
          }else 
            count = columnItems.Length;
          int i = 0;
          while (i < count) { 
              string
                format = "";
              // Table route: format, path and name all come from the ColumnSet by index.
              if (columns !=null) { 
                format=
                StringUtil.IfEmpty(columns.dp(i,"other:valueformat"),"");
                if (format.ToLower().Equals(
                  "aggregate")) { 
                  string path=
                  columns !=null? StringUtil.IfEmpty(columns.dp(i, "other:xPath"),"").ToLower(
                  ):StringUtil.IfEmpty(columnItems[i].GetAttr(
                  "other:xPath"),"").ToLower();
                  string name = "";
                  if (columns !=null)name= columns.w(i);
                  else {name=
                    columnItems[i].GetAttr("columnname");
                  if (name==null)
                    name=columnItems[i].GetAttr(
                    "info:name");}
                  item.AppendAttr("splitaggregatepath",path);item.AppendAttr(
                   "splitaggregatename",name.ToLower());
                  
                }
                
              }else { 
                // Procedure route: each output item supplies its own format and xPath, and the
                // name is columnname, falling back to info:name.
                format =
                StringUtil.IfEmpty(columnItems[i].GetAttr("other:valueformat"),"");
                if (format.ToLower().Equals(
                  "aggregate")) { 
                  string path=
                  columns !=null? StringUtil.IfEmpty(columns.dp(i, "other:xPath"),"").ToLower(
                  ):StringUtil.IfEmpty(columnItems[i].GetAttr(
                  "other:xPath"),"").ToLower();
                  string name = "";
                  if (columns !=null)name= columns.w(i);
                  else {name=
                    columnItems[i].GetAttr("columnname");
                  if (name==null)
                    name=columnItems[i].GetAttr(
                    "info:name");}
                  item.AppendAttr("splitaggregatepath",path);item.AppendAttr(
                   "splitaggregatename",name.ToLower());
                  
                }
              }
            i++;
          }
        }
        public void ExecuteLegacy( RSSBus.RSBContext context) {
          string iteratorId = "XML-" + TableLookup.Lg(context,cre);
          cre.SetAttr("iteratorid",iteratorId);
          bool pagingDefault = A !=null&& A.GetStatementType()!= EvdeFen.Sql.StatementType.SELECT&& A.GetStatementType() != EvdeFen.Sql.StatementType.SELECTINTO&& ! A.IsStoredProcedure();
          L= StringUtil.ToBool(cre.GetAttr("enablepaging"),pagingDefault);  StateStore store= (StateStore)context.GetObject("statestore");
          CursorState state = (CursorState)store.jp(iteratorId);
          crg=
            state!=null?state.Iterator:null;
          // Continuing a stored iterator works as in ExecuteStatement, except that once it is
          // exhausted the state's CurrentOperation, when present, is passed to g after End.
          if (crg !=null && ! L) { 
            if (crg.HasNext())
              DataModelNames.a(B, cre,crg);else { 
              crg.End();
                PassThroughOperation operation = state.CurrentOperation;
                if (operation != null) {
                  g(operation);
                }
            }
          }else { 
            // Here pushrowsnext is the inverse of L: "FALSE" with paging on, "TRUE" with paging
            // off.
            if (L)
              cre.SetAttr("pushrowsnext","FALSE");else { 
              cre.SetAttr("pushrowsnext","TRUE");
              // URI validation runs when rows are pushed straight away (paging off), as in the
              // JSON get: a folder or wildcard URI becomes its files. Any errors it finds are
              // flagged so they are reported inside the result set.
              bool hasErrors  =PathResolver.ValidateUris(B,cre,R,this.G);
              if (hasErrors) { 
                cre.SetAttr("pusherrorsinresultset",
                  "TRUE");
              }
            }
            
            // When A is null, the request goes straight to PassThroughOperation with no column or
            // path setup.
            if (A == null) {
              B.Call(new PassThroughOperation(), cre, this);
            } else if (A.IsStoredProcedure()) { 
              if (cre.GetAttrCount("repeatelement")==0 && ! StringUtil.IsNullOrEmpty(
                cre.GetAttr("xpath"))) { 
                int index = 0;
                string [] paths = StringUtil.wU(cre.GetAttr("xpath"), true, ";");
                int i= 0, count =paths.Length;
                while (i < count) { 
                    string
                      path = paths[i];
                    cre.SetAttr("repeatelement", path, index);
                    index++;i++;
                }
                ;
              }
              
              string
                script;
              if (A.GetExec() !=null&& A.GetExec().GetTable()!=null) 
                script = A.
                  GetExec().GetTable().GetName();else
                script = A.
                  GetOriginal();
              script+= ".rsb";
              if (! StringUtil.IsNullOrEmpty(script)) { 
                cre.SetAttr("@info","");
                RSSBus.RSBItem[] feed = B.GetFeed(script,cre, null);
                ItemList outputs = new ItemList();
                RSSBus.RSBItem[] items = feed;
                int itemIndex = 0, itemCount = items.Length;
                while (itemIndex < itemCount) {
                    RSSBus.RSBItem 
                      feedItem =items[itemIndex];
                    if (feedItem.GetAttr("info:type")!=null&&
                      feedItem.GetAttr("info:type").Equals("output"))
                      outputs.Add(feedItem);
                    itemIndex++;
                }
                ;columnItems=new 
                  RSSBus.RSBItem[outputs.mB()];
                int position = 0;
                while (position < outputs.mB()) {columnItems[position]= (RSSBus.RSBItem)outputs.F(position);position++;}
                AddAggregatePaths(cre);
              }else 
                throw new RSSBus.RSBException("XMLProviderError",
                  "Failed to get columns for table.");
              n(B,columnItems,cre,this,! L);
            }else { 
              // A datamodel attribute on the request overrides the connection's DataModel, and
              // both fall back to DataModelNames.crb; isDocument compares the result with
              // DataModelNames.X without regard to case.
              string dataModel;
              bool isDocument;
              if (! StringUtil.IsNullOrEmpty(
                cre.GetAttr("datamodel"))){ dataModel = StringUtil.IfEmpty(
                  cre.GetAttr("datamodel"),DataModelNames.crb);
                isDocument = dataModel.ToUpperInvariant().Equals(DataModelNames.X);}else { 
                dataModel = StringUtil.IfEmpty(crf.GetConnectionProperty(
                  "DataModel"),DataModelNames.crb);
                isDocument = dataModel.ToUpperInvariant().Equals(DataModelNames.X);
              }
              ;
              EvdeFen.Sql.SqlStatement statement = A.GetStatement();
              EvdeFen.Sql.SqlTable table =statement.GetTable();
              cre.SetAttr("query:table",table.GetName());
              // Unlike the column listing, lookup failures here are not ignored: RSBException is
              // rethrown as it is, and any other exception is wrapped in AzureConfigException
              // before DataModelNames.F runs.
              if
                (StringUtil.IfEmpty(cre.GetAttr("xmlformat"),"XML").ToUpper(
                ).Equals("XMLTABLE")) { EvdeFen.Sql.TableInfo
                  tableInfo = null; try { tableInfo = TableLookup.F(context, table.GetName(),true);}
                catch (RSSBus.RSBException){throw;}
                catch(Exception ex){ throw new AzureConfigException(ex); }DataModelNames.F(cre,tableInfo);
              }else { 
                if (isDocument) { 
                  string parentName = "";
                  string lastName = "";
                  string childName = "";
                  string middleName= "";
                  // For "orders.items.sku": lastDot = 12 gives lastName "sku", firstDot = 6 gives
                  // parentName "orders" and childName "items.sku", and Substring(7, 5) gives
                  // middleName "items". For "a.b" middleName stays "".
                  int lastDot = table.GetName().LastIndexOf('.');
                  if (lastDot > 0) { 
                    lastName= table.GetName().Substring(lastDot + 1);
                    int firstDot = table.GetName().IndexOf('.');
                    parentName= table.GetName().Substring(0, firstDot);
                    childName= table.GetName().Substring(firstDot + 1);
                    if (firstDot < lastDot) { 
                      middleName= table.GetName().Substring(firstDot + 1, lastDot - firstDot - 1);
                    }
                  }
                  string xpath= null, parentTablePath= null;
                  try
                  { 
                    EvdeFen.Sql.TableInfo
                      lastInfo = TableLookup.F(context, !StringUtil.IsNullOrEmpty(lastName)?lastName:table.GetName(),
                      true);
                    xpath = 
                      lastInfo.GetExtraInfo("xpath");
                    parentTablePath =lastInfo.GetExtraInfo("parenttablepath");
                    // A stored xpath ending in the last name part, such as "/orders/items/sku" for
                    // "sku", marks the table as standalone, and clearing parentName skips the
                    // parent fallback below.
                    if (xpath != null && ! StringUtil.IsNullOrEmpty(lastName)&& xpath.EndsWith(lastName)) { 
                      parentName = "";
                      childName = "";
                    }
                    
                  }
                  catch (Exception)
                  { 
                    ;
                    
                  }
                  
                  // The parent fallback tries the parent's stored xpath, then the request's, and
                  // fails when both are empty.
                  if (! StringUtil.IsNullOrEmpty(parentName) && StringUtil.IsNullOrEmpty(xpath)) { 
                    try
                    { 
                      EvdeFen.Sql.TableInfo parentInfo = TableLookup.F(context, parentName,
                        false);
                      xpath= parentInfo.GetExtraInfo("xpath");
                    }
                    catch (Exception)
                    {
                        ; }
                    

                    if (StringUtil.IsNullOrEmpty(xpath))
                    { 
                      xpath = cre.GetAttr("xpath");
                    }
                    

                    if (StringUtil.IsNullOrEmpty(xpath))
                    { 
                      throw new RSSBus.RSBException("XMLGet",
                        "Vertically flattening tables defined in RSD files is not permitted.  A XPath must be specified to vertically flatten this table."
                        );
                    }
                    

                    string path = DataModelNames.q(cre, xpath, parentName, childName, dataModel);
                    // As in the column listing, middleName is appended after the path from q.
                    cre.SetAttr("parenttablepath", StringUtil.IsNullOrEmpty(middleName) ? path : path + "." + middleName);
                  }
                  else { 
                    // Otherwise the request's xpath fills any gap, and a stored parenttablepath is
                    // copied onto the request only when it is non-empty; q's return value is not
                    // used.
                    if (StringUtil.IsNullOrEmpty(xpath))
                    { 
                      xpath = cre.GetAttr("xpath");
                    }
                    if (!StringUtil.IsNullOrEmpty(parentTablePath))
                    { 
                      cre.SetAttr("parenttablepath", parentTablePath);
                    }
                    DataModelNames.q(cre, xpath, parentName, childName, dataModel);
                  }
                  
                }else { 
                  string parentName ="";
                  string childName ="";
                  // Relational names are split only at the first dot; found records whether the
                  // lookup of the parent part, or of the whole name, finished.
                  int dot = table.GetName().IndexOf('.');
                  if (dot > 0) { 
                    parentName=table.GetName().Substring(0,dot);
                    childName= table.GetName().Substring(dot + 1);
                  }
                  bool found = false;
                  string
                    xpath = null;
                  try { 
                    EvdeFen.Sql.TableInfo
                      parentInfo = TableLookup.F(context, !StringUtil.IsNullOrEmpty(parentName)?parentName:table.GetName(),
                      false);
                    xpath = 
                    parentInfo.GetExtraInfo("xpath");found = true;
                  }catch(Exception){;
                  }
                    
                  if (StringUtil.IsNullOrEmpty(xpath)){
                    xpath = cre.GetAttr("xpath");
                  }
                    
                  // Only dotted names are checked. A failed lookup with no request xpath gives the
                  // "must start with the last element" error, and a successful lookup that still
                  // yields no xpath gives the flattening error.
                  if (!StringUtil.IsNullOrEmpty(parentName))
                  { 
                    if (!found && StringUtil.IsNullOrEmpty(xpath))
                    { 
                      throw new RSSBus.RSBException("XMLGet", "Invalid vertical table specified for the provided XPaths.  The vertical table must start with the last element in the XPath."
                        );
                    }
                    

                    if (StringUtil.IsNullOrEmpty(xpath))
                    { 
                      throw new RSSBus.RSBException("XMLGet",
                        "Vertically flattening tables defined in RSD files is not permitted.  A XPath must be specified to vertically flatten this table."
                        );
                    }
                    
                  }
                  
                  DataModelNames.q(cre, xpath, parentName, childName, dataModel);
                }
                
              }
              // For SELECT only, selected column names with a dot after position 0, such as
              // "address.city", are collected and passed to a with the ColumnSet.
              StringList<string> dottedColumns=new StringList<string>();
              if (A.GetStatementType()== EvdeFen.Sql.StatementType.SELECT) { 
                EvdeFen.Sql.SqlSelectStatement selectStatement= (EvdeFen.Sql.SqlSelectStatement)A.GetSelect();
                EvdeFen.Sql.SqlCollection<EvdeFen.Sql.SqlColumn>
                  selectColumns= selectStatement.GetColumns();
                foreach(
                  EvdeFen.Sql.SqlColumn column in selectColumns)
                { 
                  if (column.GetColumnName().IndexOf('.')>0) { 
                    dottedColumns.Add(column.GetColumnName());
                  }
                  
                }
                
              }
              EvdeFen.Sql.ColumnInfo[] columnInfos = TableLookup.l(crf,
                table.GetCatalog(),table.GetSchema(),
                table.GetName());
              columns=new ColumnSet(columnInfos);
              bool isWrite = A.GetStatementType() == EvdeFen.Sql.StatementType.INSERT || A.GetStatementType() == EvdeFen.Sql.StatementType.UPDATE || A.GetStatementType() == EvdeFen.Sql.StatementType.UPSERT || A.GetStatementType() == EvdeFen.Sql.StatementType.DELETE;
              // Same affected-rows fallback as the table route: a write that sends nothing through
              // FireItem gets one item with "1".
              affectedRowsPushed = ! isWrite;
              a(B, dottedColumns, columns, cre, this,
                ! L);
              if (!
                affectedRowsPushed) { 
                B.SetOutput("@affectedrows",
                  "1");
                B.PushItem();
              }
            }
          }
        }
          public void FireItem( RSSBus.RSBItem
          item) { 
            string affectedRows;
            RSSBus.RSBItem copy;
            
            // With paging on and crh set, the item goes to crh.U only when crh.a returns true for
            // it.
            if (L) { 
              if (crh !=null) { 
                if (crh.a(item)) { 
                  crh.U(item);
                }
              }
            }if (! affectedRowsPushed) { 
              affectedRows=
                item.GetAttr("@affectedrows");
              if (! StringUtil.IsNullOrEmpty(affectedRows)) { 
                copy=
                  B.CreateItem();
                // The copy takes vector mode from the incoming item so both are handled alike.
                if (item.IsVectorItem()) { 
                  copy.UseVectorItem(true);
                }
                StringUtil.wK(item, copy,false);
                B.SetOutput("@affectedrows",
                  affectedRows);
                B.PushItem();
                StringUtil.wK(copy, B.GetOutputItem(),
                  false);
              }
              affectedRowsPushed = true;
            }
            
            // Each item is pushed here, whether or not paging or an affected-rows item applied.
            B.PushItem();
        }
    }
}
