/*
 * Tracks row starts in a JSON stream: an object whose entry two below the top of x is "[" begins a
 * row, and its path is added to ajw once. While AtStart is true, EmitValue keeps selected values
 * in PendingValues, and FlushPendingValues writes them through akf when the first such row begins.
 * Started is set only when Begin gets an empty list; until then ProcessToken just hands tokens to
 * the base class. Errors are stored in field i and stop further token handling.
 */
using System;
namespace SharePointConnector
{
	internal class JsonRowReader : JsonWriterBase
	{
		internal bool Started = false;
		internal bool AtStart = true;
		internal StringMap<string, string> PendingValues = new StringMap<string, string>();
		public JsonRowReader(RSSBus.RSBContext context) : base(context)
		{
		}
		public override void Begin(StringList<string> list)
		{
			base.Begin(list);
			if (list.QG() == 0)
			{
				ajw.Clear();
				Started = true;
			}
		}
		public override void ProcessToken(string token)
		{
			if (((ConverterCore)this).i != null)
			{
				return;
			}
			try
			{
				if (Started)
				{
					if (ajz == ConverterCore.p && token.Equals("json"))
					{
						akf.I("/json");
						if (!ajw.Contains("/json"))
						{
							ajw.Add("/json");
						}
						AtStart = false;
					}
					else if (AtStart && token.Equals("json"))
					{
						akf.I("/json");
					}
					else if (token.Equals("{"))
					{
						int index = this.x.G() - 2;
						if (this.x.k(index).Equals("["))
						{
							// Only the first row flushes pending values; AtStart is cleared right
							// after, so later rows skip the flush.
							if (AtStart)
							{
								akf.K();
								FlushPendingValues();
							}
							if (!(T == 0 && akf.F()))
							{
								string path = akj.ToString();
								if (!ajw.Contains(path))
								{
									ajw.Add(path);
								}
							}
							AtStart = false;
						}
					}
				}
				base.ProcessToken(token);
			}
			catch (Exception ex)
			{
				((ConverterCore)this).i = ex;
			}
		}
		protected internal override void EmitValue(string value)
		{
			if (Started && AtStart && akg != null)
			{
				string path = akj.ToString();
				if (this.V && X.ContainsKey(path))
				{
					PendingValues.Wu(path, akg);
				}
				else if (ajv && akf.F())
				{
					PendingValues.Wu(path, akg);
				}
			}
			base.EmitValue(value);
		}
		private void FlushPendingValues()
		{
			KeyEnumerator enumerator = PendingValues.M();
			while (enumerator.mi())
			{
				string key = (string)enumerator.mB();
				// Keys present in X are written with their mapped name through akf.R; every other
				// key goes through akf.D, and the map is emptied afterwards.
				if (this.V && X.ContainsKey(key))
				{
					akf.R(key, (string)X.w(key), PendingValues.X(key));
				}
				else
				{
					akf.D(key, PendingValues.X(key));
				}
			}
			PendingValues.Clear();
		}
		public string LookupValue(string name)
		{
			if (akf.a().ContainsKey(name))
			{
				ItemList values = akf.l();
				if (values.mB() > 0)
				{
					// The position comes from akf.a(); an entry that is itself an ItemList yields
					// its first element, and a missing name or an out-of-range position returns
					// null.
					int index = (int)akf.a().w(name);
					if (index < values.mB())
					{
						if (values.F(index) is ItemList)
						{
							return (string)((ItemList)values.F(index)).F(0);
						}
						return (string)values.F(index);
					}
				}
			}
			return null;
		}
	}
}
