/*
 * Checks for an installed license and, only when that check throws, shows an OK/Cancel dialog;
 * choosing OK opens a web page whose query carries the error letter, the node value and the
 * serial.
 */
using System;
using System.Management;
using System.Windows.Forms;
using System.Diagnostics;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Data.Odbc;
using System.Data.CData.MicrosoftProject;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Reflection.Emit;
using cos210O;
namespace System.Data.CData.MicrosoftProject
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	[Browsable(false)]
	[ComVisible(false)]
	public class Nuget
	{
		public static void CheckNugetLicense(string plat)
		{
			string caption = "CData ADO.NET Provider for Microsoft Project 2021";
			int lerr = 0;
			string serial = null;
			try
			{
				// lerr and serial are passed by reference, so whatever they hold when the call
				// throws feeds the message and the query.
				UBI.X(0, (Type)null, ref lerr, ref serial, false);
			}
			catch (Exception)
			{
				// The error number maps to a letter counting from 'A': 0 gives 'A', 3 gives 'D'.
				char ch = (char)(65 + lerr);
				string message = "A valid license must be installed before using this product. Click OK below to visit our site and obtain trial keys. [Code {0}: NodeId: {1}]";
				bool flag = MessageBox.Show(string.Format(message, ch, jAm.G()), caption, MessageBoxButtons.OKCancel) == DialogResult.OK;
				if (flag)
				{
					string text = "http://www.vendor.example/lic/?prod=CORGA";
					// A null or empty plat leaves the platform out of the query.
					bool flag2 = !string.IsNullOrEmpty(plat);
					if (flag2)
					{
						text = text + "&a=" + plat;
					}
					text += string.Concat(new string[]
					{
						"&code=",
						ch.ToString(),
						"&bld=8091&nodeid=",
						jAm.G(),
						"&sno=",
						serial
					});
					Process.Start(text);
				}
			}
		}
	}
}
