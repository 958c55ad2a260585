namespace SharePointConnector
{
	/// <summary>
	/// ErrorReporter: compile-level declaration; members are added from its callers.
	/// </summary>
	internal class ErrorReporter : IRowWriter
	{
		public ErrorReporter(object arg0)
		{
		}

		public void AddHandler(SharePointConnector.ResultChecker arg0)
		{
			throw new System.NotImplementedException("ErrorReporter.AddHandler");
		}

		public static string DefaultAggregateFormat;

		public static object DefaultPrimitiveCollectionMode;

		public void EndDocument()
		{
			throw new System.NotImplementedException("ErrorReporter.EndDocument");
		}

		public SharePointConnector.StringList<RSSBus.RSBItem> F()
		{
			throw new System.NotImplementedException("ErrorReporter.F");
		}

		public SharePointConnector.StringMap<string, SharePointConnector.ArnPairList<string>> GetResults()
		{
			throw new System.NotImplementedException("ErrorReporter.GetResults");
		}

		public void Parse(string arg0)
		{
			throw new System.NotImplementedException("ErrorReporter.Parse");
		}

		public void ParseData(string arg0)
		{
			throw new System.NotImplementedException("ErrorReporter.ParseData");
		}

		public void qH(bool arg0)
		{
			throw new System.NotImplementedException("ErrorReporter.qH");
		}

		public void SetAggregateFormat(object arg0)
		{
			throw new System.NotImplementedException("ErrorReporter.SetAggregateFormat");
		}

		public void SetAggregateMap(SharePointConnector.HeaderMap arg0)
		{
			throw new System.NotImplementedException("ErrorReporter.SetAggregateMap");
		}

		public void SetCallback(object arg0)
		{
			throw new System.NotImplementedException("ErrorReporter.SetCallback");
		}

		public void SetDelimitedMap(SharePointConnector.HeaderMap arg0)
		{
			throw new System.NotImplementedException("ErrorReporter.SetDelimitedMap");
		}

		public void SetElementArrayMap(SharePointConnector.HeaderMap arg0)
		{
			throw new System.NotImplementedException("ErrorReporter.SetElementArrayMap");
		}

		public void SetFieldDelimiter(object arg0)
		{
			throw new System.NotImplementedException("ErrorReporter.SetFieldDelimiter");
		}

		public void SetFlattenRepeatElementDepth(object arg0)
		{
			throw new System.NotImplementedException("ErrorReporter.SetFlattenRepeatElementDepth");
		}

		public void SetIncludeZeroIndexes(object arg0)
		{
			throw new System.NotImplementedException("ErrorReporter.SetIncludeZeroIndexes");
		}

		public void SetIndexParentNodes(object arg0)
		{
			throw new System.NotImplementedException("ErrorReporter.SetIndexParentNodes");
		}

		public void SetMappings(SharePointConnector.HeaderMap arg0, SharePointConnector.StringList<string> arg1, object arg2)
		{
			throw new System.NotImplementedException("ErrorReporter.SetMappings");
		}

		public void SetMaxArrayDepth(object arg0)
		{
			throw new System.NotImplementedException("ErrorReporter.SetMaxArrayDepth");
		}

		public void SetMimeType(string arg0)
		{
			throw new System.NotImplementedException("ErrorReporter.SetMimeType");
		}

		public void SetPageSize(object arg0)
		{
			throw new System.NotImplementedException("ErrorReporter.SetPageSize");
		}

		public void SetPathDelimiter(object arg0)
		{
			throw new System.NotImplementedException("ErrorReporter.SetPathDelimiter");
		}

		public void SetPrimitiveCollectionMode(object arg0)
		{
			throw new System.NotImplementedException("ErrorReporter.SetPrimitiveCollectionMode");
		}

		public void SetPushEmptyArrayObjects(object arg0)
		{
			throw new System.NotImplementedException("ErrorReporter.SetPushEmptyArrayObjects");
		}

		public void SetPushMissingArrayElements(object arg0)
		{
			throw new System.NotImplementedException("ErrorReporter.SetPushMissingArrayElements");
		}

		public void SetPushPrefix(object arg0)
		{
			throw new System.NotImplementedException("ErrorReporter.SetPushPrefix");
		}

		public void SetPushRepeatElementName(object arg0, object arg1)
		{
			throw new System.NotImplementedException("ErrorReporter.SetPushRepeatElementName");
		}

		public void SetPushRepeatElementOrder(object arg0)
		{
			throw new System.NotImplementedException("ErrorReporter.SetPushRepeatElementOrder");
		}

		public void SetPushRowIfMissingSubRepeat(object arg0)
		{
			throw new System.NotImplementedException("ErrorReporter.SetPushRowIfMissingSubRepeat");
		}

		public void SetSubRepeatElements(SharePointConnector.StringList<string> arg0)
		{
			throw new System.NotImplementedException("ErrorReporter.SetSubRepeatElements");
		}

		public void SetTrimStartingParentIndexes(object arg0)
		{
			throw new System.NotImplementedException("ErrorReporter.SetTrimStartingParentIndexes");
		}

		public void SetUseVectorItems(object arg0)
		{
			throw new System.NotImplementedException("ErrorReporter.SetUseVectorItems");
		}

		public void w(string arg0, string arg1)
		{
			throw new System.NotImplementedException("ErrorReporter.w");
		}
		public void b(bool arg0)
		{
			throw new System.NotImplementedException("ErrorReporter.b");
		}

		public void c(bool arg0)
		{
			throw new System.NotImplementedException("ErrorReporter.c");
		}

		public void n(bool arg0)
		{
			throw new System.NotImplementedException("ErrorReporter.n");
		}

		public StringMap<string, ArnPairList<string>> p()
		{
			throw new System.NotImplementedException("ErrorReporter.p");
		}

		public void P(bool arg0)
		{
			throw new System.NotImplementedException("ErrorReporter.P");
		}

		public void qA(char arg0)
		{
			throw new System.NotImplementedException("ErrorReporter.qA");
		}

		public void qK(int arg0)
		{
			throw new System.NotImplementedException("ErrorReporter.qK");
		}

		public void qU(SharePointConnector.XmlGetOperation2 arg0)
		{
			throw new System.NotImplementedException("ErrorReporter.qU");
		}

		public void qx(SharePointConnector.ItemList2<string> arg0)
		{
			throw new System.NotImplementedException("ErrorReporter.qx");
		}

		public void t(bool arg0)
		{
			throw new System.NotImplementedException("ErrorReporter.t");
		}

		public void U(SharePointConnector.HeaderMap arg0, SharePointConnector.ItemList2<string> arg1, bool arg2)
		{
			throw new System.NotImplementedException("ErrorReporter.U");
		}
		public void K(char[] arg0, int arg1, int arg2)
		{
			throw new System.NotImplementedException("ErrorReporter.K");
		}

		public void N()
		{
			throw new System.NotImplementedException("ErrorReporter.N");
		}
	}
}
