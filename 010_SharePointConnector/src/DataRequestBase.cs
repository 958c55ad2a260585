/*
 * Runs one data request: ExecuteRequest either downloads a URI through a storage provider or feeds
 * literal text to whichever parser is set, then validates what was parsed. A JSON row parser or a
 * stream columns parser is attached to the download as its row handler. HTTP and HTTPS downloads
 * go through HeaderCapturingResponse, which records response headers and cookies for the caller to
 * read. Errors raised while parsing or validating are kept in PendingError instead of being thrown
 * at once, and ExecuteRequest rethrows them after the connection is closed. Cancel validates early
 * and flushes the active download, and ResponseBufferWatcher calls it once its character budget is
 * used up.
 */
using System;
using EvdeFen.Sql;

namespace SharePointConnector {
  internal partial class DataRequestBase {
    /// <summary>
    /// Assigned only when the download is HTTP or HTTPS; other downloads leave whatever value it
    /// already held.
    /// </summary>
    internal HeaderCapturingResponse ResponseHandler = null;
    protected internal JsonItemParser Parser;
    protected internal StreamColumnsParser StreamParser;
    /// <summary>
    /// Created for each URI download when Parser is set; ValidateResult asks it for an error before
    /// making any other check.
    /// </summary>
    private ResultChecker visitor;
    protected internal IFileStore ActiveOperation = null;
    /// <summary>
    /// Holds only the first error recorded; ParseText and ValidateResult ignore later errors while
    /// this is non-null.
    /// </summary>
    protected internal RSSBus.RSBException PendingError = null;
    /// <summary>
    /// Set by Cancel and reset at the start of each ExecuteRequest, so Cancel does its work at most
    /// once per request; while set, exceptions from the download are suppressed.
    /// </summary>
    private bool doFinishCalled = false;
    /// <summary>
    /// When true, the parser is the download's handler directly and each request validates itself;
    /// when false, the parser is wrapped in a SinkAdapter and the caller must call ValidateResult.
    /// </summary>
    protected internal bool AutoValidate = true;

    /// <summary>
    /// Needs either inputText (a URI) or the text input. A URI is downloaded, and the parser or
    /// buffer watcher receives the data; otherwise the text is parsed in place and no connection is
    /// opened.
    /// </summary>
    protected internal void ExecuteRequest(RSSBus.RSBContext ctxt, string inputText) {
      IDataConnection conn = (IDataConnection)ctxt.GetObject("connection");
      doFinishCalled = false;

      string filelocation = ctxt.GetInput("filelocation");
      string reqtext = ctxt.GetInput("text");
      bool ignorecontenttype = StringUtil.ToBool(ctxt.GetInput("ignorecontenttype"), false);
      // Inverted, so b_parse is true only when parsedata is explicitly false; with no parser set,
      // that case installs a ResponseBufferWatcher as the handler.
      bool b_parse = !StringUtil.ToBool(ctxt.GetInput("parsedata"), true);

      if (StringUtil.IsNullOrEmpty(inputText) && StringUtil.IsNullOrEmpty(reqtext)) {
        throw new AzureConfigException("The uri or text attribute must be specified.");
      }

      if (!StringUtil.IsNullOrEmpty(inputText)) {
        bool threadFinished = false;
        try {
          EntryKind uriInfo = ConnectionStringParser.DetectStorageType(inputText, conn);
          if (uriInfo == EntryKind.Unknown) {
            throw new AzureConfigException("Could not resolve URI " + inputText + ", check that a file exists there");
          }

          // A relative path is combined with the filelocation input before it is stored as the URI
          // attribute below.
          if (uriInfo == EntryKind.RelativePath) {
            inputText = StringUtil.e(filelocation, StringUtil.e(inputText));
          }

          RSSBus.RSBItem propItem = ctxt.CreateItem();
          // Copies the request's input attributes into propItem so every input setting reaches the
          // connection settings; URI is then overwritten with the resolved location.
          StringUtil.wK(ctxt.GetInputItem(), propItem, false);
          propItem.SetAttr("URI", inputText);

          TableLookup.b(propItem, conn);
          PathResolver.ConfigureConnection(ctxt, propItem, conn);
          ConnectionSettings request = new ConnectionSettings(ctxt, propItem);

          if (Parser != null) {
            // Adds the configured result code, success code and error message paths under the
            // names that ResultChecker receives through propItem.
            propItem.AppendAttr("errorcodepath", propItem.GetAttr("resultcodexpath"));
            propItem.AppendAttr("successcodepath", propItem.GetAttr("resultsuccesscode"));
            propItem.AppendAttr("errormessagepath", propItem.GetAttr("errormsgxpath"));
            visitor = new ResultChecker(propItem);
            Parser.WW(visitor);
            if (AutoValidate) {
              request.SetHandler((IRowWriter)Parser);
            } else {
              request.SetHandler((IRowWriter)new SinkAdapter(Parser));
            }
          } else if (StreamParser != null) {
            if (AutoValidate) {
              request.SetHandler((IRowWriter)StreamParser);
            } else {
              request.SetHandler((IRowWriter)new SinkAdapter(StreamParser));
            }
          } else if (b_parse) {
            request.SetHandler(new ResponseBufferWatcher(this));
          }

          // Only HTTP(S) gets the header-capturing wrapper; Content-Type and headers go to Parser
          // if set, otherwise to StreamParser.
          if (uriInfo == EntryKind.Http || uriInfo == EntryKind.Https) {
            if (Parser != null) {
              ResponseHandler = new HeaderCapturingResponse(request, Parser);
            } else {
              ResponseHandler = new HeaderCapturingResponse(request, StreamParser);
            }
            ResponseHandler.SetIgnoreContentType(ignorecontenttype);
            ActiveOperation = StorageFactory.GetInstance().CreateProvider(request, ResponseHandler);
          } else {
            ActiveOperation = StorageFactory.GetInstance().Create(request);
          }

          RemoteFileInfo tmr = new RemoteFileInfo(request.GetStorageType(), request.GetRemotePath());
          ActiveOperation.Download(tmr);
          if (AutoValidate) {
            ValidateResult();
          }
        } catch (System.Exception e) {
          threadFinished = true;
          if (doFinishCalled) {
            threadFinished = false;
          } else if (e is RSSBus.RSBException) {
            throw;
          } else {
            throw new AzureConfigException(e);
          }
        } finally {
          // The connection is closed on every path. PendingError is thrown here only when the
          // catch block is not already propagating an exception.
          CloseConnection();
          // hit it if we did not before in a catch
          if (!threadFinished && (PendingError != null)) {
            throw PendingError;
          }
        }
      } else {
        ParseText(reqtext);
        if (AutoValidate) {
          ValidateResult();
        }
      }
    }

    private void CloseConnection() {
      if (ActiveOperation != null) {
        ActiveOperation.Close();
      }
    }

    /// <summary>
    /// Any exception from validation or flushing is discarded, so calling Cancel never throws.
    /// </summary>
    public void Cancel() {
      if (doFinishCalled) {
        return;
      }

      try {
        doFinishCalled = true;
        ValidateResult();
        if (ActiveOperation != null) {
          ActiveOperation.Flush();
        }
      } catch (System.Exception) {
      }
    }

    /// <summary>
    /// Feeds the same text to both parsers when both are set; a parse failure is stored in
    /// PendingError rather than thrown.
    /// </summary>
    public void ParseText(string responseString) {
      try {
        if (Parser != null) {
          Parser.D(responseString);
        }
        if (StreamParser != null) {
          StreamParser.P(responseString);
        }
      } catch (RSSBus.RSBException rssex) {
        if (PendingError == null) {
          PendingError = rssex;
        }
      }
    }

    /// <summary>
    /// Validation runs in a fixed order: ResultChecker first, then for a JsonRowReader the
    /// looked-up result code is compared case-insensitively with the success code. For example,
    /// "ERR" against "OK" raises an error carrying the errormsgxpath value, and an error message
    /// with no result code also raises one. Every exception ends in PendingError and none escapes.
    /// </summary>
    public void ValidateResult() {
      try {
        if (Parser != null) {
          if (PendingError == null) {
            if (visitor != null) {
              RSSBus.RSBException xmlexception = visitor.l();
              if (xmlexception != null) {
                throw xmlexception;
              }
            } else if (Parser is JsonRowReader) {
              if (!StringUtil.IsNullOrEmpty(((JsonRowReader)Parser).LookupValue("resultcodexpath"))) {
                if (!StringUtil.EqualsIgnoreCase(((JsonRowReader)Parser).LookupValue("resultcodexpath"), ((JsonRowReader)Parser).LookupValue("resultsuccesscode"))) {
                  throw new RSSBus.RSBException("JSONGetOps", ((JsonRowReader)Parser).LookupValue("errormsgxpath"));
                }
              } else if (!StringUtil.IsNullOrEmpty(((JsonRowReader)Parser).LookupValue("errormsgxpath"))) {
                throw new RSSBus.RSBException("JSONGetOps", ((JsonRowReader)Parser).LookupValue("errormsgxpath"));
              }
            }
          }
          Parser.s();
        }
        if (StreamParser != null) {
          StreamParser.S();
        }
      } catch (RSSBus.RSBException rssex) {
        if (PendingError == null) {
          PendingError = rssex;
        }
      } catch (System.Exception e) {
        if (PendingError == null) {
          PendingError = new AzureConfigException(e);
        }
      }
    }
  }

  /// <summary>
  /// Wraps a download to keep response headers and cookies for later reads and to pass Content-Type
  /// to the attached parser.
  /// </summary>
  internal sealed class HeaderCapturingResponse : StorageArgs {
    private readonly NameUtilities xmlHandler;
    private bool b_ignoreContentType;
    private readonly KeyValueMap<string, string> cookieValMap = new KeyValueMap<string, string>();
    private readonly KeyValueMap<string, string> headerValMap = new KeyValueMap<string, string>();
    
    public HeaderCapturingResponse(ConnectionSettings req, NameUtilities handler) : base(req) {
      this.xmlHandler = handler;
    }

    public void SetIgnoreContentType(bool b_ignoreContentType) {
      this.b_ignoreContentType = b_ignoreContentType;
    }

    /// <summary>
    /// Header names are stored lower-cased, and a repeated header is joined with commas, so "Vary:
    /// a" then "Vary: b" gives "a,b". Set-Cookie is excluded because OnCookie handles cookies.
    /// </summary>
    public override void OnHeader(string name, string val) {
      base.OnHeader(name, val);
      if (!StringUtil.EqualsIgnoreCase(name, "Set-Cookie")) {
        if (headerValMap.ContainsKey(name.ToLower())) {
          val = headerValMap.X(name.ToLower()) + "," + val;
        }
        headerValMap.Wu(name.ToLower(), val);
      }

      if ((xmlHandler != null) && !b_ignoreContentType && StringUtil.EqualsIgnoreCase(name, "Content-Type")) {
        xmlHandler.q(val);
      }
    }

    /// <summary>
    /// Cookie names are kept exactly as received, not lower-cased.
    /// </summary>
    public override void OnCookie(string name, string val, string expires, string path, string domain, bool secure) {
      base.OnCookie(name, val, expires, path, domain, secure);

      cookieValMap.Wu(name, val);
    }

    public KeyValueMap<string, string> GetCookies() {
      return cookieValMap;
    }

    public KeyValueMap<string, string> GetHeaders() {
      return headerValMap;
    }
  }
  
  /// <summary>
  /// Counts characters received and cancels the parent request once the 4096-character budget is
  /// used, but only while checking is switched on.
  /// </summary>
  internal sealed class ResponseBufferWatcher : IRowWriter {
    private DataRequestBase parent;
    private bool b_doCheckForTimeOut = false;
    private int charsToGo = 4096;

    internal ResponseBufferWatcher(DataRequestBase parent) {
      this.parent = parent;
    }

    public void ConsumeChars(char[] c) {
      if (!b_doCheckForTimeOut) {
        // no need
        return;
      }
      // With the budget at 4096, chunks of 3000 and then 1500 characters leave -404, so Cancel is
      // called on the second chunk.
      charsToGo -= c.Length;
      if (charsToGo <= 0)
      {
        parent.Cancel();
      }
    }

    /// <summary>The end of the data: a watcher has nothing to finish.</summary>
    public void N() { }

    public void K(char[] c, int start, int length) {
      if (!b_doCheckForTimeOut) {
        // no need
        return;
      }
      charsToGo -= length;
      if (charsToGo <= 0)
      {
        parent.Cancel();
      }
    }

    /// <summary>
    /// Switches checking off and restores the full 4096-character budget.
    /// </summary>
    public void Reset() {
      b_doCheckForTimeOut = false;
      charsToGo = 4096;
    }

    public void Close() {
    }
  }
}
