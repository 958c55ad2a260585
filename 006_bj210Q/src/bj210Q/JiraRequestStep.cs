/*
 * Sends one Jira REST request on top of RestRequestStep and adds Jira-specific behaviour. BZ
 * chooses the authentication, Sw attaches the file for upload requests, Bd builds the JSON reply
 * reader, and Sk turns failures into connector errors. S and Sk share rateLimitDelay: an
 * X-Ratelimit-Reset header seen in S sets the wait that Sk attaches to a RateLimitException. If no
 * such header arrives before the error is handled, the delay stays at -1.
 */
using System;
using System.Data.Common;
using System.Data.SqlTypes;

namespace bj210Q
{
	class JiraRequestStep : RestRequestStep
	{
		private int rateLimitDelay=-1;
		public JiraRequestStep ()
		{
		}
		public JiraRequestStep (OperationContext op):base(op)
		{
		}
		public JiraRequestStep (OperationContext op, ReplyReader handler):base(op, handler)
		{
		}
		/// <summary>
		/// Builds an OAuth 1.0 header from the token and certificate settings, passing in the
		/// request's O() and uV() results.
		/// </summary>
		private string CreateSsoToken(OperationContext op)
		{
			OAuth1SigningSettings settings=OAuth1SigningSettings.pt(op);
			settings.iq (1);
			settings.pk (op.GetSetting ("CertificateStore"));
			settings.pz (op.GetSetting ("CertificateStoreType"));
			settings.Hq (op.GetSetting ("CertificatePassword"));
			settings.Hf (op.GetSetting ("CertificateSubject"));
			settings.t (op.GetSetting ("token"));
			string result=OAuth1Header.Build(settings, ((RestRequest)(object)this.chi).O(), this.chi.uV());
			return result;
		}
		public override void BZ()
		{
			// When usesso is set, nothing is applied here. Otherwise, OAuthVersion 1.0 with a
			// non-empty token gets the OAuth 1 header, 1.0 without a token gets no header, and any
			// other version falls back to base.BZ.
			bool useSso = Vo.ToBool(this.F.GetSetting("usesso"), false);
			bool check=useSso;
			string token;
			bool isOAuth1;
			if (!check) {
				token = this.F.GetSetting ("token");
				isOAuth1 = Vo.ao (this.F.GetSetting ("OAuthVersion"), "1.0");
				check=!isOAuth1;
				if (!check) {
					check = Vo.IsNullOrEmpty (token);
					if (!check) {
						this.chi.l (this.CreateSsoToken (this.F));
					}
				} else {
					base.BZ ();
				}
			}
		}
		public override void Sw(string value)
		{
			base.Sw (value);
			byte[] content;
			// Only UPLOAD requests get the X-Atlassian-Token header and a file part named file.
			// ContentEncoded (base64) is used before FilePath, and having neither throws before
			// any file part is added.
			bool check=!Vo.ao(((RestRequest)(object)this.chi).O(), "UPLOAD");
			if (!check) {
				this.chi.K ("X-Atlassian-Token", "nocheck");
				check=Vo.IsNullOrEmpty(this.F.GetSetting ("ContentEncoded"));
				if (!check) {
					content = Vo.FromBase64(this.F.GetSetting ("ContentEncoded"));
				} else {
					check = Vo.IsNullOrEmpty (this.F.GetSetting ("FilePath"));
					if (!check) {
						content = UploadFileReader.ReadAll (this.F, this.F.GetSetting ("FilePath"), 2);
					} else {
						string code = "500";
						string message = "Column '{0}' or '{1}' is required.";
						object[] args = new object[2];
						args [0] = "FilePath";
						args [1] = "ContentEncoded";
						throw ErrorFactory.Create (code, message, args);
					}
				}
				base.v.v ("file", this.F.GetSetting ("filename"), content);
			}
		}
		public override ReplyReader Bd()
		{
			PathReplyReader handler =new PathReplyReader(this.F, false);
			handler.F.s (kn.T);
			handler.F.l ('_');
			handler.F.a ("json");
			handler.F.X (this);
			handler.BJ ();
			ReplyReader result=handler;
			return result;
		}

		public override void Sk(System.Exception ex)
		{
			bool check=ex == null;
			if (!check) {
				string message=Vo.OrEmpty(Vo.GetMessage (ex));
				// Board errors about sprint support, mapped status columns or Rank ordering are
				// swallowed, and Sk returns without throwing.
				bool isBoardError=message.Contains("The board does not support sprints") || message.Contains("This board has no columns with a mapped status") || message.Contains("The board must be ordered by Rank in order to add a sprint");
				string table=this.F.GetSetting ("tablename");
				bool isOptionsError=Vo.ao(table, "IssueCustomFieldOptions") && base.v.I() == 400 && (Vo.Contains(message, "does not support options.", true) || Vo.Contains(message, "Global context does not exist for the field", true));
				check=isBoardError;
				if (!check) {
					check = !Vo.ao (message, "gh.epic.error.not.found.");
					if (!check) {
						string code = "404";
						string text = "The [Epic Link] must specify the Key column of an issue of type 'Epic'";
						object[] args = new object[1];
						args [0] = "";
						throw ErrorFactory.Create (code, text, args);
					}
					// Not-found is raised for the custom field options case, and for a 404 or a
					// missing-row message unless the call is a stored procedure or a connection
					// test. For example, a 404 during TestConnection skips this and goes on to the
					// checks below.
					check=((base.v.I() != 404 && !this.IsMissingRowError(message)) || (Vo.ToBool(this.F.GetSetting ("IsStoredProcedure"), false) || Vo.ToBool(this.F.GetSetting ("IsTestConnection"), false))) && !isOptionsError;
					if (!check) {
						throw new NotFoundException ("A row with that key was not found");
					}
					// Messages mentioning You cannot edit, Unauthorized or 401 become
					// authorization errors. For LDAP the cached Cookies are cleared before
					// throwing. When both IgnorePermissionsErrors and _noCriteriaSpecified are
					// set, the error is swallowed.
					check = (!message.Contains ("You cannot edit") && !message.Contains ("Unauthorized") && !message.Contains ("401"));
					if (!check) {
						check=!Vo.ToBool(this.F.GetSetting ("IsLDAP"), false);
						if (!check) {
							ConnectionMemory cache=((JiraDataConnection)(object)this.F.GetObject("connection")).GetMemory();
							kDq.n(cache, "Cookies", (object)null);
							throw new Er ("401", message);
						}
						check=Vo.ToBool(this.F.GetSetting ("IgnorePermissionsErrors"), false) && Vo.ToBool(this.F.GetSetting ("_noCriteriaSpecified"), false);
						if (!check) {
							throw ErrorFactory.Create ("401", "You are not authorized for this operation.");
						}
					} else {
						// Any other error is rethrown as a RateLimitException carrying the delay
						// from S, or else wrapped as a JIRA Exception.
						check = !(ex is RateLimitException);
						if (!check) {
							((RateLimitException)ex).j(this.rateLimitDelay);
							throw (RateLimitException)ex;
						}
						throw new Eq ("JIRA Exception", Vo.GetMessage (ex));
					}
				}
			}
		}

		public override void S(string name, string value)
		{
			bool check = !Vo.ao(name, "X-Ratelimit-Reset");
			if (!check) {
				try {
					// Example: a reset of 5000 and a current time of 3000 give a delay of 2100,
					// which is the gap plus a margin of 100. A value that fails to parse keeps the
					// previous delay.
					long resetTime = JiraDate.Parse (value, false, true).Es ();
					long delay = resetTime - JiraDate.Now ().Es ();
					this.rateLimitDelay = (int)delay + 100;
				} catch (Eq) {
				}
			}
		}

		public override void C(int code, string message)
		{
			// Only the first non-zero code is recorded; once A is set, later calls and code 0
			// leave it unchanged.
			bool check=this.A != null || code == 0;
			if (!check) {
				this.A = new RestRequestStep.sp (string.Concat (code), message);
			}
		}

		/// <summary>
		/// These message fragments are treated by Sk like a 404; they cover invalid or unknown id
		/// and key values and hidden issues.
		/// </summary>
		private bool IsMissingRowError (string message)
		{
			bool result=message.Contains ("does not exist for the field 'id'") || message.Contains ("for field 'key' is invalid") || message.Contains ("for field 'id' is invalid") || message.Contains ("does not exist for field 'key'") || message.Contains ("does not exist for field 'id'") || message.Contains ("Issue does not exist or you do not have permission to see it");
			return result;
		}
	}

}
