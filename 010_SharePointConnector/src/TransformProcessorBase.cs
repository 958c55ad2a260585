/*
 * Maps the request-operation lifecycle onto a GenericTransformer. Open calls r and cmr.O(T), then
 * creates the transformer only when a subclass has not already set one. Flush passes cmr through
 * xE and G through xS. Writes go to the transformer, and Close calls p() when a transformer
 * exists.
 */
using System.Data.CData;
using System.Data.CData.Util;
using RSSBus;

namespace SharePointConnector
{
	internal class TransformProcessorBase : RequestOperationBase
	{
		public GenericTransformer Transformer;

		public TransformProcessorBase()
		{
		}

		public TransformProcessorBase(RSSBus.RSBContext context):base(context)
		{
		}

		public override void Start()
		{
			base.Start();
		}

		public override void WriteText(string text)
		{
			this.Transformer.n(text);
		}

		public override void Open(RSSBus.RSBContext context)
		{
			this.r(context);
			cmr.O(T);
			// Subclasses set their own transformer before calling this method, and this check
			// keeps that transformer.
			bool missing = Transformer == null;
			if (missing)
			{
				Transformer = new GenericTransformer(context);
			}
		}

		public override void Bind(object sink)
		{
			// The sink must be an ITransformInput to be bound, yet it is cast to IJsonOperation, so
			// it has to implement both.
			bool accepted = sink != null && sink is ITransformInput && sink is IJsonOperation;
			if (accepted)
			{
				Transformer.k((IJsonOperation)sink);
			}
		}

		public override void Flush()
		{
			Transformer.xE(cmr);
			Transformer.xS(this.G);
		}

		public override void WriteChars(char[] buffer, int offset, int count)
		{
			// Characters go to the transformer as a buffer slice, without being turned into a
			// string.
			Transformer.v(buffer, offset, count);
		}

		public override void Close()
		{
			// Close does nothing when no transformer was ever set.
			bool open = Transformer != null;
			if (open)
			{
				Transformer.p();
			}
		}
	}
}
