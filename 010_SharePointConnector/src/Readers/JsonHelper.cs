using System.Collections.Generic;

namespace SharePointConnector
{
	/// <summary>
	/// Names taken from the JSON readers' element paths ("/json/orders/items").
	/// </summary>
	internal static class JsonHelper
	{
		/// <summary>
		/// The element's name: its last step ("items"), or with qualify (a true arg2) every step
		/// below the root joined by the separator ("orders.items"); "json" for the root.
		/// </summary>
		public static string F(object arg0, string arg1, object arg2)
		{
			List<string> steps = Steps(System.Convert.ToString(arg0));
			if (steps.Count == 0)
			{
				return "json";
			}
			return arg2 is bool && (bool)arg2 ? string.Join(arg1, steps.ToArray()) : steps[steps.Count - 1];
		}

		/// <summary>As F, after dropping a last step that names an array's elements (arg3).</summary>
		public static string L(string arg0, string arg1, object arg2, bool arg3)
		{
			string path = arg0 ?? "";
			if (arg3 && path.EndsWith("/" + NameUtilities.W))
			{
				path = path.Substring(0, path.Length - NameUtilities.W.Length - 1);
			}
			return F(path, arg1, arg2);
		}

		/// <summary>The path with its last arg1 steps removed, never above the root ("/json").</summary>
		public static object q(object arg0, int arg1)
		{
			List<string> steps = Steps(System.Convert.ToString(arg0));
			int keep = System.Math.Max(0, steps.Count - System.Math.Max(0, arg1));
			return "/json" + (keep == 0 ? "" : "/" + string.Join("/", steps.GetRange(0, keep).ToArray()));
		}

		/// <summary>The steps of the path below its root.</summary>
		private static List<string> Steps(string path)
		{
			List<string> steps = new List<string>();
			foreach (string step in (path ?? "").Split('/'))
			{
				if (step.Length > 0)
				{
					steps.Add(step);
				}
			}
			if (steps.Count > 0 && steps[0] == "json")
			{
				steps.RemoveAt(0);
			}
			return steps;
		}
	}
}
