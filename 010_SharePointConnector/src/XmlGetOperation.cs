/*
 * Reads an XML resource and turns it into output rows. Exec collects settings from the inputs and
 * configures a DatabaseWriter as Consumer with paging, mappings and aggregates. It then calls
 * LoadResource and checks the result-code or error-message paths. ProcessItems takes batches of
 * items, applies the Limit, adds optional row numbers and response headers, joins aggregate values
 * and pushes each row. Exec stores the context and the row settings in fields that ProcessItems
 * reads, so Exec must run first on the same instance.
 */
using System;
using RSSBus;

#pragma warning disable 1591

namespace SharePointConnector {
/// <summary> An operation class that provide execute XMLGet. </summary>
internal class XmlGetOperation : ResourceLoader, RSSBus.RSBOperation, IXmlOperation {
      #region "Fields"

	/// <summary>
	/// When set, each pushed row gets a rows@next attribute holding the running RowCount.
	/// </summary>
	internal bool pushRowsNext = false;
	internal bool HasResponseHeaders = false;
	internal int Limit = 0;
	/// <summary>
	/// Running count of rows seen by ProcessItems; Exec does not reset it, so it carries across
	/// batches on the same instance.
	/// </summary>
	internal int RowCount = 0;
	    /// <summary>
	    /// Set by Exec; ProcessItems uses it to read inputs and push rows.
	    /// </summary>
	    internal  RSBContext Context;
    #endregion

    public string Info() {
      return "";

  }

	    internal HeaderMap AggregatePaths;
    
    /// <summary>
    /// Maps an aggregate name, or name[index] for a single value, to the output attribute that
    /// receives it.
    /// </summary>
    internal StringMap<string, string> SplitAggregateMap;

    public void Exec(RSBContext rssbContext) {
			Context = rssbContext;
			bool flag;
      bool parseData = StringUtil.ToBool(rssbContext.GetInput("parsedata"), true);
      // With parsedata false, the resource is loaded without any of the row configuration below.
      if (!parseData) {
        LoadResource(rssbContext);
        return;
      }
      HasResponseHeaders = rssbContext.GetInputCount("pushresponseheader") > 0;

		pushRowsNext = StringUtil.ToBool(rssbContext.GetInput("pushrowsnext"), false);
		Limit = StringUtil.ParseInt(rssbContext.GetInput("Limit"), 0);

		int pageSize;
		pageSize = StringUtil.ParseInt(rssbContext.GetInput("PageSize"), 1000);
		// A positive Limit below the page size shrinks the page: Limit 50 with PageSize 1000 gives
		// 50, while Limit 0 keeps 1000.
		flag = !((Limit > 0 && Limit < pageSize));
		if (!flag) {
			pageSize = Limit;
		}

		TextFormat = StringUtil.IfEmpty(rssbContext.GetInput("decoding"), "NONE").ToUpper();
		// ShouldFetch is false only when StringSlicer.b matches the decoding against NONE, which
		// is the default.
		flag = !((StringSlicer.b(TextFormat, "NONE")));
		if (!flag) {
			ShouldFetch = false;
		} else {
			ShouldFetch = true;
		}

		  Consumer = new DatabaseWriter(rssbContext);
		  Consumer.ds(this);
			  Consumer.dV(pageSize);
			  Consumer.X(StringUtil.ToBool(rssbContext.GetInput("usevectoritems"), false));
			  Consumer.O(StringUtil.IfEmpty(rssbContext.GetInput("pushprefix"), ""));
			  Consumer.F(StringUtil.ToBool(rssbContext.GetInput("outputprefix"), false));
			  Consumer.dQ(StringUtil.ToBool(rssbContext.GetInput("pushrepeatelementorder"), false));
			  Consumer.dX(StringUtil.ToBool(rssbContext.GetInput("pushrowifmissingsubrepeat"), true));
			  HeaderMap elementMapping = new HeaderMap();
			  // Each path/name list pair must have equal counts, because the i-th path is paired
			  // with the i-th name.
			  flag = !((rssbContext.GetInputCount("elementmappath") != rssbContext.GetInputCount("elementmapname")));
			  if (!(flag)) {
				  throw new RSBException("XMLGetOps", "You must specify an elementmappath for each elementmapname, and vice versa.");
			  }
			  for (int i = 0;
			  i < rssbContext.GetInputItem().GetAttrCount("elementmappath");
			  i++) {
				  elementMapping.D((object)rssbContext.GetInput("elementmappath", i), (object)rssbContext.GetInput("elementmapname", i));
			  }
			  HeaderMap elementArrayMapping = new HeaderMap();
			  flag = !((rssbContext.GetInputCount("elementarraymappath") != rssbContext.GetInputCount("elementarraymapname")));
			  if (!(flag)) {
				  throw new RSBException("XMLGetOps", "You must specify an elementarraymappath for each elementarraymapname, and vice versa.");
			  }
			  for (int i = 0;
			  i < rssbContext.GetInputCount("elementarraymappath");
			  i++) {
				  elementArrayMapping.D((object)rssbContext.GetInput("elementarraymappath", i), (object)rssbContext.GetInput("elementarraymapname", i));
			  }
			  Consumer.z(elementArrayMapping);
			  AggregatePaths = new HeaderMap();
			  flag = !((rssbContext.GetInputCount("aggregatepath") != rssbContext.GetInputCount("aggregatename")));
			  if (!(flag)) {
				  throw new RSBException("XMLGetOps", "You must specify an aggregatepath for each aggregatename, and vice versa.");
			  }
			  for (int i = 0;
			  i < rssbContext.GetInputCount("aggregatepath");
			  i++) {
				  AggregatePaths.D((object)rssbContext.GetInput("aggregatepath", i), (object)rssbContext.GetInput("aggregatename", i));
			  }
			  Consumer.dc(AggregatePaths);
			  Consumer.dK(StringUtil.IfEmpty(rssbContext.GetInput("aggregateformat"), DatabaseWriter.M));
			  HeaderMap delimitedCollection = new HeaderMap();
			  flag = !((rssbContext.GetInputCount("delimitedpath") != rssbContext.GetInputCount("delimitedname")));
			  if (!(flag)) {
				  throw new RSBException("XMLGetOps", "You must specify a delimitedpath for each delimitedname, and vice versa.");
			  }
			  for (int i = 0;
			  i < rssbContext.GetInputCount("delimitedpath");
			  i++) {
				  delimitedCollection.D((object)rssbContext.GetInput("delimitedpath", i), (object)rssbContext.GetInput("delimitedname", i));
			  }
			  Consumer.dd(delimitedCollection);
			  Consumer.dY(StringUtil.IfEmpty(rssbContext.GetInput("fielddelimiter"), ","));
			  SplitAggregateMap = new StringMap<string, string>();
			  flag = !((rssbContext.GetInputCount("splitaggregatepath") != rssbContext.GetInputCount("splitaggregatename")));
			  if (!(flag)) {
				  throw new RSBException("XMLGetOps", "You must specify a splitaggregatepath for each splitaggregatename, and vice versa.");
			  }
			  for (int i = 0;
			  i < rssbContext.GetInputCount("splitaggregatepath");
			  i++) {
				  // For a repeated splitaggregatepath, only the first name is kept.
				  if (!(SplitAggregateMap.ContainsKey((object)rssbContext.GetInput("splitaggregatepath", i)))) {
					  SplitAggregateMap.Wu(rssbContext.GetInput("splitaggregatepath", i), rssbContext.GetInput("splitaggregatename", i));
				  }
			  }
			  // These lookup paths are added to the element map under fixed names, so their values
			  // can be read back from Consumer.c() by the same names after loading.
			  flag = !((StringUtil.IsNullOrEmpty(rssbContext.GetInput("resultcodexpath"))));
			  if (!(flag)) {
				  elementMapping.D((object)rssbContext.GetInput("resultcodexpath"), (object)"resultcodexpath");
			  }
			  flag = !((StringUtil.IsNullOrEmpty(rssbContext.GetInput("resultsuccesscode"))));
			  if (!(flag)) {
				  elementMapping.D((object)rssbContext.GetInput("resultsuccesscode"), (object)"resultsuccesscode");
			  }
			  flag = !((StringUtil.IsNullOrEmpty(rssbContext.GetInput("errormsgxpath"))));
			  if (!(flag)) {
				  elementMapping.D((object)rssbContext.GetInput("errormsgxpath"), (object)"errormsgxpath");
			  }
			  StringList<string> repeatElements = new StringList<string>();
			  for (int i = 0;
			  i < rssbContext.GetInputItem().GetAttrCount("repeatelement");
			  i++) {
				  repeatElements.Add(rssbContext.GetInput("repeatelement", i));
			  }
			  Consumer.J(StringUtil.ToBool(rssbContext.GetInput("indexparentnodes"), true));
			  StringList<string> subRepeatElements = new StringList<string>();
			  for (int i = 0;
			  i < rssbContext.GetInputItem().GetAttrCount("subrepeatelement");
			  i++) {
				  subRepeatElements.Add(rssbContext.GetInput("subrepeatelement", i));
			  }
			  Consumer.n(subRepeatElements);
			  Consumer.y(elementMapping, repeatElements, StringUtil.ToBool(rssbContext.GetInput("getallrepeatelementtags"), true));
			  // Exec
			  LoadResource(rssbContext);
			  // An exception recorded during loading is rethrown only after LoadResource returns.
			  flag = !((PendingException != null));
			  if (!(flag)) {
				  throw PendingException;
			  }
			  // Check Result Code in the response
			  StringMap<string, ArnPairList<string>> resultCode = Consumer.c();
			  flag = !((resultCode.ContainsKey((object)"resultcodexpath")));
			  if (!flag) {
				  // The first value found is compared with resultsuccesscode, ignoring case; a
				  // mismatch fails with that value as the message.
				  flag = (((resultCode.X("resultcodexpath").s(0).ToLower()).Equals((object)rssbContext.GetInput("resultsuccesscode").ToLower())));
				  if (!(flag)) {
					  throw new RSBException("XMLGetOps", resultCode.X("resultcodexpath").s(0));
				  }
			  } else {
				  // The error message path is used only when no result-code value was found, and
				  // only its first value is reported.
				  flag = !((resultCode.ContainsKey((object)"errormsgxpath")));
				  if (!flag) {
					  throw new RSBException("XMLGetOps", resultCode.X("errormsgxpath").s(0));
				  }
			  }
	}

    public void FinishExec(RSBContext rssbContext) {
    }
	public void ProcessItems(StringList<RSBItem> items) {
		bool flag;
		ItemEnumerator<RSBItem> enumerator = items.c();
		try {
			while (enumerator.MoveNext()) {
				RSBItem item = enumerator.Current;
				RowCount++;
				// Once RowCount passes a positive Limit, the load is cancelled and the rest of the
				// batch is dropped; with Limit 2, the third row triggers Cancel.
				flag = !((Limit > 0 && RowCount > Limit));
				if (!(flag)) {
					Cancel();
					return;
				}
				bool useVectorItems = StringUtil.ToBool(Context.GetInput("usevectoritems"), false);
				flag = !((pushRowsNext));
				if (!(flag)) {
					item.AppendAttr("rows@next", StringUtil.xg(RowCount));
				}
				RSBItem outputItem = Context.GetOutputItem();
				outputItem.UseVectorItem(useVectorItems);
				// The shared output item is cleared before copying, so attributes from the
				// previous row do not carry over.
				outputItem.ClearAttrs("*");
				outputItem.CopyFrom(item);
				flag = !((ResponseHandler != null && HasResponseHeaders));
				if (!(flag)) {
					StringMap<string, string> responseheaders = ResponseHandler.w();
					for (int i = 0;
					i < Context.GetInputCount("pushresponseheader");
					i++) {
						string header = Context.GetInput("pushresponseheader", i).ToLower();
						// Header names are lowercased both for the lookup and for the header:name
						// attribute.
						outputItem.SetAttr("header:" + header, responseheaders.X(header));
					}
				}
				int n = Context.GetInputCount("aggregatename");
				for (int i = 0;
				i < n;
				i++) {
					string name = StringUtil.IfEmpty(Context.GetInput("aggregatename", i), "").ToLower();
					bool parseColumnVector = false;
					int parseColumnIndex = -1;
					// With vector items, the aggregate is located by attribute index; otherwise it
					// is located by how many values the name has.
					flag = !((useVectorItems));
					if (!(flag)) {
						parseColumnIndex = outputItem.GetAttrIndex(name);
						flag = !((parseColumnIndex >= 0));
						if (!(flag)) {
							parseColumnVector = true;
						}
					} else {
						flag = !((outputItem.GetAttrCount(name) > 0));
						if (!(flag)) {
							parseColumnVector = true;
						}
					}
					flag = !((parseColumnVector));
					if (!(flag)) {
						string aggregateName = Context.GetInput("aggregatename", i).ToLower();
						PathBuilder aggregateBuilder = new PathBuilder();
						int nAttrCount = (useVectorItems ? outputItem.GetAttrCount(parseColumnIndex) : outputItem.GetAttrCount(name));
						for (int j = 0;
						j < nAttrCount;
						j++) {
							flag = !((aggregateBuilder.b() > 0));
							if (!(flag)) {
								// Values are joined with CRLF, so an aggregate with values x and y
								// becomes x, CRLF, y.
								aggregateBuilder.mA("\r\n");
							}
							flag = !((useVectorItems));
							if (!(flag)) {
								aggregateBuilder.mA(outputItem.GetAttr(parseColumnIndex, j));
							} else {
								aggregateBuilder.mA(outputItem.GetAttr(name, j));
							}
							// A key such as tags[1] copies only the second value to its mapped
							// attribute; lookups use the lowercased aggregate name.
							string aggregatenamecombo = aggregateName + "[" + j + "]";
							flag = !((SplitAggregateMap.ContainsKey((object)aggregatenamecombo)));
							if (!(flag)) {
								outputItem.SetAttr(SplitAggregateMap.X(aggregatenamecombo), (useVectorItems ? outputItem.GetAttr(parseColumnIndex, j) : outputItem.GetAttr(name, j)));
							}
						}
						flag = !((SplitAggregateMap.ContainsKey((object)aggregateName)));
						if (!(flag)) {
							// Using the plain aggregate name as the key sends the whole joined
							// text to the mapped attribute.
							outputItem.SetAttr(SplitAggregateMap.X(aggregateName), aggregateBuilder.ToString());
						}
					}
				}
				Context.PushItem();
			}
		} finally {
			// The enumerator is disposed even when Cancel ends the loop early.
			if (enumerator != null) {
				((IDisposable)enumerator).Dispose();
			}
		}
	}
}
}
