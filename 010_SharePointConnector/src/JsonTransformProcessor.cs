/*
 * Sets Transformer to a JsonTransformer when none is set and only then runs the base Open, so the
 * base keeps it instead of creating a GenericTransformer. Flush passes only cmr.
 */
using System.Data.CData;
using System.Data.CData.Util;
using RSSBus;

namespace SharePointConnector
{
	internal class JsonTransformProcessor : TransformProcessorBase
	{
		public JsonTransformProcessor()
		{
		}

		public override void Open(RSSBus.RSBContext context)
		{
			bool missing = Transformer == null;
			if (missing)
			{
				Transformer = new JsonTransformer(context);
			}

			base.Open(context);
		}

		public override void Flush()
		{
			Transformer.xE(cmr);
		}
	}
}
