/*
 * Always assigns a new IParserContext to Processor before the base Open, so the base skips its own
 * type choice. Flush passes only cmr to the processor.
 */
using System.Data.CData;
using System.Data.CData.Util;
using RSSBus;

namespace SharePointConnector
{
	internal class SecondaryRequestOperation : ChainedRequestOperation
	{
		public SecondaryRequestOperation(RSSBus.RSBContext context):base(context)
		{
		}

		public override void Open(RSSBus.RSBContext context)
		{
			this.Processor = new IParserContext(context);
			base.Open(context);
		}

		public override void Flush()
		{
			Processor.xC(cmr);
		}
	}
}
