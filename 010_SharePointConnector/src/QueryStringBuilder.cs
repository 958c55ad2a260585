/*
 * Renders baseUrl followed by its parameters as key=value pairs. With no parameters, the base URL
 * is returned unchanged. Otherwise the first pair is joined with "&" if the URL already contains
 * "?" and with "?" if it does not, and later pairs are separated by "&". Only values, never keys,
 * pass through StringUtil.xh, and only when encodeValues is set. For example, "/items?x=1" with
 * a=b renders as "/items?x=1&a=b".
 */
using System;
using System.Data.CData;
using System.Data.CData.Util;
using RSSBus;

namespace SharePointConnector
{
	internal class QueryStringBuilder
	{
		private readonly string baseUrl;

		private bool encodeValues;

		private StringMap<string, string> parameters;

		public override string ToString()
		{
			PathBuilder builder;
			KeyEnumerator keys;
			string key, value;
			bool first;
			string result;
			bool empty = parameters.P() == 0;
			if (empty)
			{
				result = baseUrl;
			}
			else
			{
				builder = new PathBuilder(baseUrl);
				keys = parameters.M();
				builder.mA(baseUrl.Contains("?") ? "&" : "?");
				first = true;
				while (keys.mi())
				{
					key = (string)keys.mB();
					value = parameters.X(key);
					if (first)
					{
						first = false;
					}
					else
					{
						builder.mA("&");
					}

					builder.mA(key);
					builder.mA("=");
					builder.mA(encodeValues ? StringUtil.xh(value) : value);
				}

				result = builder.ToString();
			}

			return result;
		}
	}
}
