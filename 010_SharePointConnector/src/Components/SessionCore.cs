namespace SharePointConnector
{
	/// <summary>
	/// The UserGroup service client under SessionProxy, on the SOAP client ISessionOps (site,
	/// sign-in, settings): r() holds the role records (ListResponseData: WebId the role's name,
	/// ListId its description, TotalCount its permission mask, FileName a new name), e() updates
	/// each role (UserGroup UpdateRoleDefInfo). V(int) keeps a setting.
	/// </summary>
	internal class SessionCore : ISessionOps
	{
		/// <summary>
		/// r() returns this list itself, so callers fill it in place. e() sends one
		/// UpdateRoleDefInfo call per entry, and an empty list sends none.
		/// </summary>
		private readonly System.Collections.ArrayList roles = new System.Collections.ArrayList();
		private int mode;

		public SessionCore(SharePointConnector.SessionProxy arg0, object arg1) : base(arg0, arg1)
		{
			// Set here so that a(site) posts to _vti_bin/UserGroup.asmx rather than to a name
			// derived from the class name.
			service = "UserGroup";
		}

		public void a(string arg0, string arg1)
		{
			throw new System.NotImplementedException("SessionCore.a");
		}

		public System.Collections.ArrayList b()
		{
			throw new System.NotImplementedException("SessionCore.b");
		}

		public void c()
		{
			throw new System.NotImplementedException("SessionCore.c");
		}

		public void e()
		{
			// Each role is its own SOAP call. A failing call throws out of the loop, so the roles
			// after it are not sent.
			foreach (ListResponseData role in roles)
			{
				// b fills this with the result path of the call. Nothing here reads it.
				TextBuffer response = new TextBuffer();
				// base.P() is needed because this class declares its own P(). It clears the
				// previous role's parameters and the success flag before the next call is built.
				base.P();
				// The "directory/" sub-namespace gives the SOAPAction
				// ".../soap/directory/UpdateRoleDefInfo".
				r("UpdateRoleDefInfo", "directory/", response);
				// The old name identifies the role. The new name below falls back to it, so an
				// empty FileName keeps the name unchanged.
				P("oldRoleName", role.GetWebId());
				P("roleName", string.IsNullOrEmpty(role.GetFileName()) ? role.GetWebId() : role.GetFileName());
				P("description", role.GetListId());
				// Invariant culture keeps the mask a plain integer, for example -1 stays "-1"
				// whatever the thread's culture.
				P("permissionMask", role.GetTotalCount().ToString(System.Globalization.CultureInfo.InvariantCulture));
				// Post throws CryptoException on any non-OK or unparsable answer. The cast on the
				// next line calls the interface's O rather than the O declared in this class.
				h(E.M());
				((ICryptoEngine)this).O();
			}
		}

		public void F()
		{
			throw new System.NotImplementedException("SessionCore.F");
		}

		public System.Collections.ArrayList g()
		{
			throw new System.NotImplementedException("SessionCore.g");
		}

		public void k()
		{
			throw new System.NotImplementedException("SessionCore.k");
		}

		public void k(string arg0)
		{
			throw new System.NotImplementedException("SessionCore.k");
		}

		public void M(string arg0)
		{
			throw new System.NotImplementedException("SessionCore.M");
		}

		public void O()
		{
			throw new System.NotImplementedException("SessionCore.O");
		}

		public void O(string arg0)
		{
			throw new System.NotImplementedException("SessionCore.O");
		}

		public void P()
		{
			throw new System.NotImplementedException("SessionCore.P");
		}

		public System.Collections.ArrayList r()
		{
			return roles;
		}

		public void U()
		{
			throw new System.NotImplementedException("SessionCore.U");
		}

		public void U(string arg0)
		{
			throw new System.NotImplementedException("SessionCore.U");
		}

		public void U(string arg0, string arg1)
		{
			throw new System.NotImplementedException("SessionCore.U");
		}

		public void V()
		{
			throw new System.NotImplementedException("SessionCore.V");
		}

		public void V(int arg0)
		{
			mode = arg0;
		}

		public void w(string arg0)
		{
			throw new System.NotImplementedException("SessionCore.w");
		}

		public void X(string arg0)
		{
			throw new System.NotImplementedException("SessionCore.X");
		}
	}
}
