/*
 * Holds the settings of one request (method, post data, base and full URL, a transform-sink flag,
 * and several path and name collections) and fills them from an item's attributes. LoadFrom only
 * sets a value that is still empty, so when it is called on several items in turn, the first item
 * to supply each setting wins.
 */
using System.Data.CData;
using System.Data.CData.Util;
using RSSBus;

namespace SharePointConnector
{
	internal class RequestDescriptor : HttpRequestConfig
	{
		private string requestType = "";

		private string baseUrl = "";

		private string postData = "";

		private bool useTransformSink = false;

		private StringMap<string, string> elementPaths = new StringMap<string, string>();

		private StringMap<string, string> aggregatePaths = new StringMap<string, string>();

		private StringMap<string, string> delimitedPaths = new StringMap<string, string>();

		private StringList<string> subRepeatElements = new StringList<string>();

		private StringList<string> repeatElementPaths = new StringList<string>();

		protected internal ProcessingMode Mode = ProcessingMode.eW;

		private string extraText = "";

		private StringMap<string, string> extraValues = new StringMap<string, string>();

		public RequestDescriptor()
		{
		}

		public string GetRequestMethod()
		{
			return requestType;
		}

		public StringMap<string, string> GetElementPaths()
		{
			return elementPaths;
		}

		/// <summary>
		/// Returns aggregatePaths, keyed by aggregatepath with aggregatename as the value.
		/// </summary>
		public StringMap<string, string> GetAuthScheme()
		{
			return aggregatePaths;
		}

		public StringMap<string, string> GetDelimitedPaths()
		{
			return delimitedPaths;
		}

		/// <summary>
		/// Returns subRepeatElements, the subrepeatelement values.
		/// </summary>
		public StringList<string> GetFirewallServer()
		{
			return subRepeatElements;
		}

		/// <summary>
		/// Returns repeatElementPaths, the repeatelementxpath values.
		/// </summary>
		public StringList<string> GetEncodingSensitiveAttributes()
		{
			return repeatElementPaths;
		}

		public string GetPostData()
		{
			return this.postData;
		}

		public bool UsesTransformSink()
		{
			return useTransformSink;
		}

		/// <summary>
		/// Returns Mode, as set by SetMode or left at the field's initial value.
		/// </summary>
		public ProcessingMode GetContentType()
		{
			return this.Mode;
		}

		public void SetMode(ProcessingMode mode)
		{
			this.Mode = mode;
		}

		public void LoadFrom(RSSBus.RSBItem item)
		{
			int index;
			// requestType is taken only when it is still empty and the item has a non-empty
			// requesttype; the same rule applies to postdata, baseurl and url.
			bool skip = !StringUtil.IsNullOrEmpty(requestType) || StringUtil.IsNullOrEmpty(item.GetAttr("requesttype"));
			if (!skip)
			{
				requestType = item.GetAttr("requesttype");
			}

			skip = !StringUtil.IsNullOrEmpty(this.postData) || StringUtil.IsNullOrEmpty(item.GetAttr("postdata"));
			if (!skip)
			{
				this.postData = item.GetAttr("postdata");
			}

			skip = !StringUtil.IsNullOrEmpty(baseUrl) || StringUtil.IsNullOrEmpty(item.GetAttr("baseurl"));
			if (!skip)
			{
				baseUrl = item.GetAttr("baseurl");
			}

			// url is inherited from HttpRequestConfig and follows the same first-value rule.
			skip = !StringUtil.IsNullOrEmpty(url) || StringUtil.IsNullOrEmpty(item.GetAttr("url"));
			if (!skip)
			{
				url = item.GetAttr("url");
			}

			// Once the flag is true it is never reloaded. A false value, however, can still be
			// turned true by a later item.
			skip = useTransformSink || StringUtil.IsNullOrEmpty(item.GetAttr("usetransformsink"));
			if (!skip)
			{
				useTransformSink = StringUtil.ToBool(item.GetAttr("usetransformsink"), false);
			}

			// Each collection is filled only while it is empty, and then takes every indexed value
			// of its attribute from one item, so values are never merged across items.
			skip = repeatElementPaths.QG() != 0;
			if (!skip)
			{
				for (index = 0; index < item.GetAttrCount("repeatelementxpath"); index++)
				{
					repeatElementPaths.Add(item.GetAttr("repeatelementxpath", index));
				}
			}

			skip = subRepeatElements.QG() != 0;
			if (!skip)
			{
				for (index = 0; index < item.GetAttrCount("subrepeatelement"); index++)
				{
					subRepeatElements.Add(item.GetAttr("subrepeatelement", index));
				}
			}

			skip = elementPaths.P() != 0;
			if (!skip)
			{
				// The loop runs over the elementname count, and each name is stored under the
				// elementpath at the same index, keyed by path.
				for (index = 0; index < item.GetAttrCount("elementname"); index++)
				{
					elementPaths.Wu(item.GetAttr("elementpath", index), item.GetAttr("elementname", index));
				}
			}

			skip = aggregatePaths.P() != 0;
			if (!skip)
			{
				for (index = 0; index < item.GetAttrCount("aggregatepath"); index++)
				{
					aggregatePaths.Wu(item.GetAttr("aggregatepath", index), item.GetAttr("aggregatename", index));
				}
			}

			skip = delimitedPaths.P() != 0;
			if (!skip)
			{
				for (index = 0; index < item.GetAttrCount("delimitedpath"); index++)
				{
					// This map is keyed the other way round from the other two: by delimitedname,
					// with delimitedpath as the value.
					delimitedPaths.Wu(item.GetAttr("delimitedname", index), item.GetAttr("delimitedpath", index));
				}
			}
		}
	}
}
