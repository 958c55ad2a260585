/*
 * A design-time type editor that shows as modal when a property instance is present. Its E method
 * gets a product identifier and a level through UBI.X and ignores any failure there. It then
 * builds a query string from those values, the build number and jAm.G(), opens it with
 * Process.Start, and returns a fixed description string.
 */
namespace cos210O
{
	using System;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.Drawing.Design;
	using System.Resources;
	using System.Runtime.InteropServices;


	[ComVisible(false)]
	public class UBh : UITypeEditor
	{
		public object E(int productIndex, ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			int level = 0;
			string productId = null;
			try
			{
				// If UBI.X throws, productId stays null and level stays 0. The code letter is then
				// 'A', and the sno value concatenates as empty.
				productId = UBI.X(productIndex, null, ref level, ref productId, false);
			}
			catch (Exception)
			{
			}
			// Turns the level into a letter: level 0 gives 'A' and level 2 gives 'C'.
			char code = (char)(65 + level);
			string requestUriString = "http://www.provider.example/about/?prod=CON21A";
			requestUriString = requestUriString + "&code=" + Convert.ToString(code) + "&bld=8091&nodeid=" + jAm.G() + "&sno=" + productId;
			Process.Start(requestUriString);
			return "CData ADO.NET Provider for Microsoft Project 2021 [Build 8091]";
		}

		/// <summary>
		/// Modal editing is offered only when the context has an instance; otherwise the base class
		/// decides the style.
		/// </summary>
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			UITypeEditorEditStyle result;
			if (context != null && context.Instance != null)
			{
				result = UITypeEditorEditStyle.Modal;
			}
			else
			{
				result = base.GetEditStyle(context);
			}
			return result;
		}
	}
}
