/*
 * Gathers every character chunk written to it into Buffer. On Close it pushes one vector output
 * row whose "response" attribute holds Buffer.F(), unless SetEnabled(false) was called. Text
 * writes, Open, Bind and Flush do nothing.
 */
using System;
using System.Data.CData;
using System.Data.CData.Util;
using RSSBus;

namespace SharePointConnector
{
	internal class ResponseCollector : RequestOperationBase
	{
		protected internal ChunkBuffer Buffer = new ChunkBuffer();

		/// <summary>
		/// When false, Close pushes nothing and the gathered text is not emitted.
		/// </summary>
		private bool enabled = true;

		public ResponseCollector(RSSBus.RSBContext context):base(context)
		{
		}

		public void SetEnabled(bool value)
		{
			enabled = value;
		}

		public override void WriteText(string text)
		{
		}

		public override void Open(RSSBus.RSBContext context)
		{
		}

		public override void Bind(object sink)
		{
		}

		public override void Flush()
		{
		}

		public override void WriteChars(char[] buffer, int offset, int count)
		{
			// Each chunk becomes its own string before it is added to Buffer.
			this.Buffer.l(new string(buffer, offset, count));
		}

		public override void Close()
		{
			bool push = enabled;
			if (push)
			{
				this.x.GetOutputItem().UseVectorItem(true);
				this.x.SetOutput(ResponseCollector.ResponseOutputName, Buffer.F());
				this.x.PushItem();
			}
		}

		/// <summary>
		/// This field is static and writable, so changing it changes the attribute name for every
		/// instance.
		/// </summary>
		public static string ResponseOutputName = "response";
	}
}
