/*
 * Maps the request-operation lifecycle onto a DatabaseWriter that Open builds anew each time. Open
 * configures the writer and passes it T through the single-entry call when T holds exactly one
 * entry, and through the list call otherwise. Flush makes the same split on cmr. Bind accepts only
 * IXmlOperation sinks, and Close stores the writer's k() result in f before calling L().
 */
using System.Data.CData;
using System.Data.CData.Util;
using RSSBus;

namespace SharePointConnector
{
	internal class DatabaseRequestProcessor : RequestOperationBase
	{
		public DatabaseWriter Database;

		/// <summary>
		/// Constructor without parameters.
		/// 
		/// 构造函数无参数。
		/// </summary>
		public DatabaseRequestProcessor()
		{
		}

		/// <summary>
		/// Parameterized constructor.
		/// 
		/// 参数化构造函数。
		/// </summary>
		public DatabaseRequestProcessor(RSSBus.RSBContext context):base(context)
		{
		}

		public override void Open(RSSBus.RSBContext context)
		{
			// Each Open replaces any earlier writer, so nothing carries over from a previous open.
			Database = new DatabaseWriter(context);
			Database.X(true);
			Database.dQ(false);
			this.r(context);
			// With exactly one entry, w gets that entry alone. With zero or several, n gets the
			// whole list.
			bool single = T.QG() == 1;
			if (single)
			{
				Database.w(T.Cf(0));
			}
			else
			{
				Database.n(T);
			}

			Database.dc(R);
			Database.dd(F);
		}

		public override void Bind(object sink)
		{
			bool accepted = sink != null && sink is IXmlOperation;
			if (accepted)
			{
				Database.ds((IXmlOperation)sink);
			}
		}

		public override void WriteText(string text)
		{
			Database.s(text);
		}

		public override void Flush()
		{
			// Flush uses the same one-entry test as Open, applied to cmr and passing G along in
			// both branches.
			bool single = cmr.QG() == 1;
			if (single)
			{
				Database.X(this.G, cmr.Cf(0), true);
			}
			else
			{
				Database.y(this.G, cmr, true);
			}
		}

		public override void WriteChars(char[] buffer, int offset, int count)
		{
			// The character slice is turned into a string before it reaches the writer.
			Database.c(new string(buffer, offset, count));
		}

		public override void Close()
		{
			// Close does nothing when Open never ran.
			bool open = Database != null;
			if (open)
			{
				f = Database.k();
				Database.L();
			}
		}
	}
}
