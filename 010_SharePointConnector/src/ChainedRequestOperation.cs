/*
 * Passes each request-operation lifecycle call (open, bind, start, text and character writes,
 * flush, close and result reading) to a single Processor object. Open builds the processor only
 * when a subclass has not already assigned one, and every other method expects Open to have run
 * first.
 */
using System.Data.CData;
using System.Data.CData.Util;
using RSSBus;

namespace SharePointConnector
{
	internal class ChainedRequestOperation : RequestOperationBase
	{
		public JsonItemParser Processor;

		/// <summary>
		/// Default constructor.
		/// 
		/// 默认构造函数。
		/// </summary>
		public ChainedRequestOperation()
		{
		}

		/// <summary>
		/// Constructor initialising by context.
		/// 
		/// 通过上下文进行初始化的构造函数。
		/// </summary>
		public ChainedRequestOperation(RSSBus.RSBContext context):base(context)
		{
		}

		public override void Start()
		{
			base.Start();
			Processor.WW(this.y);
		}

		public override void WriteText(string text)
		{
			Processor.q(text);
		}

		public override void Open(RSSBus.RSBContext context)
		{
			this.r(context);
			bool missing = Processor == null;
			if (missing)
			{
				// The concrete type is chosen by whether R.D() is 0. Because Processor is typed as
				// JsonItemParser, this assignment compiles only if JsonWriterBase derives from it.
				Processor = R.D() == 0 ? new JsonItemParser(context) : new JsonWriterBase(context);
			}
			cmr.O(T);
			// Processor.xQ receives R only when R.D() is above 0.
			bool hasEntries = R.D() > 0;
			if (hasEntries)
			{
				Processor.xQ(R);
			}
		}

		public override void Bind(object sink)
		{
			// A sink that is null or does not implement IJsonOperation is ignored without error.
			bool accepted = sink != null && sink is IJsonOperation;
			if (accepted)
			{
				Processor.b((IJsonOperation)sink);
			}
		}

		public override void Flush()
		{
			Processor.xC(cmr);
			Processor.xQ(this.G);
		}

		public override void WriteChars(char[] buffer, int offset, int count)
		{
			Processor.e(buffer, offset, count);
		}

		public override void Close()
		{
			// Close does nothing when Open never created a processor.
			bool missing = Processor == null;
			if (!missing)
			{
				Processor.s();
			}
		}

		public override string ReadResult()
		{
			return Processor.v();
		}
	}
}
