/*
 * Requests the permission collection of one object, given its name and type, and reports each
 * entry to the owning ChannelBase. GetPermissions walks the response at
 * /GetPermissionCollection/Permissions and reads a member id, a login, a mask and two flags per
 * element, then hands them to NotifyPermission. Errors go to OnError. Both forward only when the
 * owner given to the constructor is a ChannelBase, and ReadOption adds no options of its own.
 */
namespace SharePointConnector {
    internal sealed class PermissionsService : ISessionOps {
        /// <summary>
        /// channel stays null unless owner is a ChannelBase; a CryptoException from Init is
        /// swallowed.
        /// </summary>
        public PermissionsService(object owner, object context) : base(owner, context) {
            bool notChannel = !(owner is ChannelBase);

            if (!notChannel) {
                this.channel = (ChannelBase)owner;
            }

            try {
                this.Init();
            }
            catch (CryptoException) {}
        }

        public void Init() {}

        public void GetPermissions(string objectName, string objectType) {
            TextBuffer response = new TextBuffer();
            TextBuffer path = new TextBuffer();
            TextBuffer memberId = new TextBuffer();
            TextBuffer login = new TextBuffer();
            int mask = 0;
            bool isUser = false, isGlobal = false;
            this.P();
            // The operation is named through r with a directory/ argument, and the request is sent
            // with B.M().
            this.r("GetPermissionCollection", "directory/", response);
            base.P("objectName", objectName);
            base.P("objectType", objectType);
            this.h(this.B.M());
            path.D(response.M());
            path.V("/GetPermissionCollection/Permissions");
            this.r(path.M());
            int count = this.r();
            int index = 0;

            while (index < count) {
                // The mask and flags are reset and t() is called on both buffers at the start of
                // each pass, before V receives the current element's values, so each notification
                // uses only that element.
                memberId.t();
                login.t();
                mask = 0;
                isUser = false;
                isGlobal = false;
                path.D(response.M());
                path.V("/GetPermissionCollection/Permissions/[");
                // Elements are addressed one-based: index 0 reads Permissions/[1].
                path.M(index + 1);
                path.V("]");
                this.r(path.M());
                memberId.V(this.F("MemberID"));
                login.V(this.F("UserLogin"));
                mask = this.n("Mask");
                isUser = this.q("MemberIsUser");
                isGlobal = this.q("MemberGlobal");
                // When login.h() is 0 after reading UserLogin, the GroupName value is used as the
                // login, so group entries still report a name.
                bool hasLogin = login.h() != 0;

                if (!hasLogin) {
                    login.V(this.F("GroupName"));
                }

                this.NotifyPermission(memberId.M(), mask, isUser, isGlobal, login.M());
                index++;
            }

            ((ICryptoEngine)this).O();
        }

        /// <summary>
        /// Dropped when channel is null; otherwise forwarded to channel.xS.
        /// </summary>
        public void NotifyPermission(string memberId, int mask, bool isUser, bool isGlobal, string login) {
            bool noChannel = this.channel == null;

            if (!noChannel) {
                this.channel.xS(memberId, mask, isUser, isGlobal, login);
            }
        }

        /// <summary>
        /// Dropped when channel is null; otherwise forwarded to channel.BS.
        /// </summary>
        public override void OnError(int code, string message) {
            bool noChannel = this.channel == null;

            if (!noChannel) {
                this.channel.BS(code, message);
            }
        }

        protected internal override string ReadOption(ClientOption option) {
            return base.ReadOption(option);
        }

        private ChannelBase channel = null;
    }
}
