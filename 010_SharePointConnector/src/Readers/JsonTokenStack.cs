using System.Collections.Generic;

namespace SharePointConnector
{
	/// <summary>
	/// The open tokens of the JSON reader (JsonItemParser.x): the root name, member names, "{" and
	/// "[". G is the count, k(i) the token at i (bottom is 0), m the kind of the last token read:
	/// 1 structure or name, 2 string, 3 number, 4 boolean, 5 null.
	/// </summary>
	internal class JsonTokenStack
	{
		private readonly List<string> tokens = new List<string>();
		private int kind;

		public int G()
		{
			return tokens.Count;
		}

		/// <summary>The token at index; "" when index is outside the stack.</summary>
		public string k(int index)
		{
			if (index < 0 || index >= tokens.Count)
			{
				return "";
			}
			return tokens[index];
		}

		public int m()
		{
			return kind;
		}

		internal void Push(string token)
		{
			tokens.Add(token);
			kind = 1;
		}

		internal string Pop()
		{
			string top = tokens[tokens.Count - 1];
			tokens.RemoveAt(tokens.Count - 1);
			return top;
		}

		internal string Top()
		{
			return k(tokens.Count - 1);
		}

		internal void SetKind(int value)
		{
			kind = value;
		}

		internal void Clear()
		{
			tokens.Clear();
			kind = 0;
		}
	}
}
