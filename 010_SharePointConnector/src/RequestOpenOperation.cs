/*
 * Passes the request-operation lifecycle to a JsonWriterBase Worker, which Open creates unless one
 * is already set. Flush hands cmr to the worker, calls G.D with each key and value of R, and then
 * gives G to the worker through xQ. Bind accepts a sink only when it implements both IAuthCallback
 * and IJsonOperation.
 */
using System.Data.CData;
using System.Data.CData.Util;
using RSSBus;

namespace SharePointConnector
{
	internal class RequestOpenOperation : RequestOperationBase
	{
		public JsonWriterBase Worker;

		/// <summary>
		/// Default constructor.
		/// 
		/// 默认构造函数。
		/// </summary>
		public RequestOpenOperation()
		{
		}

		/// <summary>
		/// Constructor initialising by context.
		/// 
		/// 通过上下文进行初始化的构造函数。
		/// </summary>
		public RequestOpenOperation(RSSBus.RSBContext context):base(context)
		{
		}

		public override void Start()
		{
			base.Start();
			Worker.WW(this.y);
		}

		public override void WriteText(string text)
		{
			Worker.q(text);
		}

		public override void Open(RSSBus.RSBContext context)
		{
			this.r(context);
			bool missing = Worker == null;
			if (missing)
			{
				Worker = new JsonWriterBase(context);
			}
			cmr.O(T);
		}

		public override void Bind(object sink)
		{
			bool accepted = sink != null && sink is IAuthCallback && sink is IJsonOperation;
			if (accepted)
			{
				((JsonItemParser)Worker).b((IJsonOperation)sink);
			}
		}

		public override void Flush()
		{
			Worker.xC(cmr);
			KeyEnumerator keys;
			string key, value;

			// R is read only when R.D() is above 0. Each value is cast to string, so a value of
			// any other type throws.
			bool hasEntries = R.D() > 0;
			if (hasEntries)
			{
				keys = R.s();
				while (keys.mi())
				{
					key = (string)keys.mB();
					value = (string)R.w(key);
					this.G.D(key, value);
				}
			}
			Worker.xQ(this.G);
		}

		public override void WriteChars(char[] buffer, int offset, int count)
		{
			Worker.e(buffer, offset, count);
		}

		public override void Close()
		{
			bool missing = Worker == null;
			if (!missing)
			{
				Worker.s();
			}
		}

		public override string ReadResult()
		{
			// The worker is read through the JsonItemParser type, which JsonWriterBase derives
			// from.
			string result = ((JsonItemParser)Worker).v();
			return result;
		}
	}
}
