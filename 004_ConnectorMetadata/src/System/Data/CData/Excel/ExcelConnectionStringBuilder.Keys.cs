/*
 * Supplies the fixed set of connection-string keyword names that the Excel connection string
 * builder reports as its keys. The Keys getter builds a list of 128 names on its first call, wraps
 * it in a read-only collection and stores it in the class field _validKeyWords. Every later call
 * returns that same cached collection without rebuilding it.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Common;
using System.ComponentModel;

namespace System.Data.CData.Excel {
	public partial class ExcelConnectionStringBuilder : DbConnectionStringBuilder {

		/// <summary>
		/// Overrides the base builder's Keys so that callers see every recognized keyword, not only
		/// those currently set. The getter never reads the stored key/value pairs, so an empty
		/// builder still reports all 128 names, and setting a value adds no entry.
		/// </summary>
		public override ICollection Keys {
			get {
				// The null check lets the build run only while the cache is empty. Once the
				// collection is assigned below, this branch is skipped and the list is not
				// rebuilt.
				if(_validKeyWords == null) {
				  // A temporary list gathers the names in the order they will be reported. It is
				  // not kept once its contents are copied below.
				  List<string> KeyList = new List<string>();
					// Names are written with spaces and mixed case, as they appear in a connection
					// string. They run in alphabetical order when spaces are ignored, for example
					// Use Fast Insert, then User, then Use Virtual Hosting.
					KeyList.Add("Allow Formula");
					KeyList.Add("Auth Key");
					KeyList.Add("Auth Scheme");
					KeyList.Add("Auth Token");
					KeyList.Add("Auto Cache");
					KeyList.Add("AWS Access Key");
					KeyList.Add("AWS Principal Arn");
					KeyList.Add("AWS Region");
					KeyList.Add("AWS Role ARN");
					KeyList.Add("AWS Secret Key");
					KeyList.Add("AWS Session Token");
					KeyList.Add("Azure Access Key");
					KeyList.Add("Azure Environment");
					KeyList.Add("Azure Shared Access Signature");
					KeyList.Add("Azure Storage Account");
					KeyList.Add("Azure Tenant");
					KeyList.Add("Browsable Schemas");
					KeyList.Add("Buffer Changes");
					KeyList.Add("Cache Connection");
					KeyList.Add("Cache Location");
					KeyList.Add("Cache Metadata");
					KeyList.Add("Cache Provider");
					KeyList.Add("Cache Tolerance");
					KeyList.Add("Callback URL");
					KeyList.Add("Charset");
					KeyList.Add("Client Culture");
					KeyList.Add("Connection Life Time");
					KeyList.Add("Culture");
					KeyList.Add("Custom Headers");
					KeyList.Add("Custom Url Params");
					KeyList.Add("Define Tables");
					KeyList.Add("Empty Value Mode");
					KeyList.Add("Excel File");
					KeyList.Add("Firewall Password");
					KeyList.Add("Firewall Port");
					KeyList.Add("Firewall Server");
					KeyList.Add("Firewall Type");
					KeyList.Add("Firewall User");
					KeyList.Add("Has Cross Sheet References");
					KeyList.Add("Header");
					KeyList.Add("Ignore Calc Error");
					KeyList.Add("Include Dropbox Team Resources");
					KeyList.Add("Initiate OAuth");
					KeyList.Add("Kerberos Keytab File");
					KeyList.Add("Location");
					KeyList.Add("Logfile");
					KeyList.Add("Log Modules");
					KeyList.Add("Max Log File Count");
					KeyList.Add("Max Log File Size");
					KeyList.Add("Max Rows");
					KeyList.Add("MFA Serial Number");
					KeyList.Add("MFA Token");
					KeyList.Add("Null Value Mode");
					KeyList.Add("Null Values");
					KeyList.Add("OAuth Access Token");
					KeyList.Add("OAuth Access Token Secret");
					KeyList.Add("OAuth Access Token URL");
					KeyList.Add("OAuth Authorization URL");
					KeyList.Add("OAuth Client Id");
					KeyList.Add("OAuth Client Secret");
					KeyList.Add("OAuth Expires In");
					KeyList.Add("OAuth Grant Type");
					KeyList.Add("OAuth Include Callback URL");
					KeyList.Add("OAuth JWT Cert");
					KeyList.Add("OAuth JWT Cert Password");
					KeyList.Add("OAuth JWT Cert Subject");
					KeyList.Add("OAuth JWT Cert Type");
					KeyList.Add("OAuth JWT Issuer");
					KeyList.Add("OAuth JWT Subject");
					KeyList.Add("OAuth Params");
					KeyList.Add("OAuth Password Grant Mode");
					KeyList.Add("OAuth Refresh Token");
					KeyList.Add("OAuth Refresh Token URL");
					KeyList.Add("OAuth Request Token URL");
					KeyList.Add("OAuth Settings Location");
					KeyList.Add("OAuth Token Timestamp");
					KeyList.Add("OAuth Verifier");
					KeyList.Add("OAuth Version");
					KeyList.Add("Offline");
					KeyList.Add("Oracle Namespace");
					KeyList.Add("Orientation");
					KeyList.Add("Other");
					KeyList.Add("Password");
					KeyList.Add("Pool Idle Timeout");
					KeyList.Add("Pool Max Size");
					KeyList.Add("Pool Min Size");
					KeyList.Add("Pool Wait Time");
					KeyList.Add("Project Id");
					KeyList.Add("Proxy Auth Scheme");
					KeyList.Add("Proxy Auto Detect");
					KeyList.Add("Proxy Exceptions");
					KeyList.Add("Proxy Password");
					KeyList.Add("Proxy Port");
					KeyList.Add("Proxy Server");
					KeyList.Add("Proxy SSL Type");
					KeyList.Add("Proxy User");
					KeyList.Add("Pseudo Columns");
					KeyList.Add("Readonly");
					KeyList.Add("Recalculate");
					KeyList.Add("Region");
					KeyList.Add("Row Scan Depth");
					KeyList.Add("RTK");
					KeyList.Add("Share Point Edition");
					KeyList.Add("Show Empty Rows");
					KeyList.Add("SSH Auth Mode");
					KeyList.Add("SSH Client Cert");
					KeyList.Add("SSH Client Cert Password");
					KeyList.Add("SSH Client Cert Type");
					KeyList.Add("SSL Client Cert");
					KeyList.Add("SSL Client Cert Password");
					KeyList.Add("SSL Client Cert Subject");
					KeyList.Add("SSL Client Cert Type");
					KeyList.Add("SSL Mode");
					KeyList.Add("SSL Server Cert");
					KeyList.Add("SSO Login URL");
					KeyList.Add("SSO Properties");
					KeyList.Add("Storage Base URL");
					KeyList.Add("Support Enhanced SQL");
					KeyList.Add("Tables");
					KeyList.Add("Timeout");
					KeyList.Add("Type Detection Scheme");
					KeyList.Add("URI");
					KeyList.Add("Use Connection Pooling");
					KeyList.Add("Use Fast Insert");
					KeyList.Add("User");
					KeyList.Add("Use Virtual Hosting");
					KeyList.Add("Verbosity");
					KeyList.Add("Views");

					// ToArray copies the names out of the list, and ReadOnlyCollection wraps that
					// array. Callers holding the returned ICollection cannot add or remove
					// keywords, so the cached set stays the same across calls.
					_validKeyWords = new ReadOnlyCollection<string>(KeyList.ToArray());
				}
				// Returns the cached instance, so repeated reads give the same object rather than
				// a fresh copy.
				return _validKeyWords;
			}
		}

	}
}
