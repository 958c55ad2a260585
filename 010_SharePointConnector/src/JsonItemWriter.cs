/*
 * Turns a JSON token stream into output items, one per selected path, each carrying only that path
 * string as its single value under a key index that maps "repeatelement" to position 0.
 * ProcessToken and OnEndToken let the base parser advance first and then decide from its state
 * whether to emit, while OnText and EmitLeaf are left empty so leaf values produce nothing.
 * SetOutputModes picks which structures qualify, and Begin resets the remembered path and the key
 * index before a run. Any exception is stored in the inherited field i, after which both token
 * handlers return without doing work.
 */
using System;
namespace SharePointConnector
{
	internal class JsonItemWriter : JsonItemParser
	{
		/// <summary>
		/// OBJECTS and OBJECTSWITHVALUES exclude each other: SetOutputModes clears one whenever it
		/// sets the other.
		/// </summary>
		private bool includeObjects = false;
		private bool includeObjectsWithValues = false;
		private bool includeArrays = false;
		private ColumnIndexMap keyIndex = new ColumnIndexMap();
		/// <summary>
		/// Last path matched in OnEndToken under OBJECTSWITHVALUES, so repeated end tokens under
		/// the same path yield a single item.
		/// </summary>
		private string lastPath = "";
		public JsonItemWriter(RSSBus.RSBContext context) : base(context)
		{
		}
		public override void Begin(StringList<string> list)
		{
			base.Begin(list);
			ajw.Clear();
			lastPath = "";
			keyIndex = new ColumnIndexMap();
			keyIndex.D("repeatelement", 0);
		}
		public void SetOutputModes(string modes)
		{
			includeObjects = false;
			includeObjectsWithValues = false;
			includeArrays = false;
			if (modes != null)
			{
				// Matching is case-insensitive because the list is upper-cased first; for
				// "objects,objectswithvalues" the later entry wins, and unknown entries are
				// ignored.
				foreach (string mode in StringUtil.Split(modes.ToUpper(), ","))
				{
					if (mode.Equals("OBJECTS"))
					{
						includeObjects = true;
						includeObjectsWithValues = false;
					}
					else if (mode.Equals("OBJECTSWITHVALUES"))
					{
						includeObjectsWithValues = true;
						includeObjects = false;
					}
					else if (mode.Equals("ARRAYS"))
					{
						includeArrays = true;
					}
				}
			}
		}
		public override void OnText(string text)
		{
		}
		public override void ProcessToken(string token)
		{
			if (((ConverterCore)this).i != null)
			{
				return;
			}
			try
			{
				base.ProcessToken(token);
				if (ajz == ConverterCore.p && this.x.G() == 1)
				{
					EmitCurrent();
				}
				else if (aku)
				{
					int index = this.x.G() - 2;
					if (this.x.k(index).Equals("["))
					{
						EmitCurrent();
					}
					else if (includeObjects)
					{
						EmitCurrent();
					}
				}
				else if (akv && includeArrays)
				{
					EmitCurrent();
				}
			}
			catch (Exception ex)
			{
				((ConverterCore)this).i = ex;
			}
		}
		public override void OnEndToken(string token)
		{
			if (((ConverterCore)this).i != null)
			{
				return;
			}
			try
			{
				base.OnEndToken(token);
				if (includeObjectsWithValues && this.x.m() > 1)
				{
					int index = this.x.G() - 2;
					if (index >= 0 && (this.x.k(index).Equals("[") || this.x.k(index).Equals("{")))
					{
						string path = akj.ToString();
						if (!lastPath.Equals(path))
						{
							EmitItem(path);
						}
						lastPath = path;
					}
				}
			}
			catch (Exception ex)
			{
				((ConverterCore)this).i = ex;
			}
		}
		protected internal override void EmitLeaf(string value)
		{
		}
		private void EmitCurrent()
		{
			EmitItem(akj.ToString());
		}
		private void EmitItem(string path)
		{
			ItemList values = new ItemList();
			values.Add(path);
			RSSBus.RSBItem item = akt.GetOutputItem();
			item.UseVectorItem(true);
			item.SetValues((System.Collections.ArrayList)values);
			item.SetKeyIndex((System.Collections.Hashtable)keyIndex);
			if (this.y == null)
			{
				akt.PushItem();
			}
			else
			{
				this.y.xH(akt);
			}
		}
	}
}
